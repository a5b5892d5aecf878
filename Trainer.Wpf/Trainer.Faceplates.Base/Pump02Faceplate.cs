/*
 * Serializable settings for a second pump faceplate on BaseControlProcess. It has the same tag
 * bindings, colours, modes and message sets as the first pump type but carries no bottom button
 * text. GetAllBindings adds the STT, CmdSet and Alarm bindings to the base list. Copy fills those
 * members on a new instance and then calls CopyTo for the base part.
 */
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.Extensions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Faceplates.MessageInfo;

#nullable enable
namespace Trainer.Faceplates.Base
{
    [Serializable]
    public sealed class Pump02Faceplate : BaseControlProcess
    {
        public const string DESCRIPTION = "Pump 02";
        
        /// <summary>
        /// Public field set only by the constructor; the Copy initializer does not list it.
        /// </summary>
        public Size ItemSize;

        /// <summary>
        /// Привязка STT
        /// </summary>
        [Tag]
        [XLSheetColumn(40, Header = "Привязка STT")]
        public string STTSource { get; set; }

        /// <summary>
        /// Цвет State Working == false
        /// </summary>
        [XLSheetColumn(41, Header = "Цвет Работает")]
        public Color WorkingColor { get; set; }

        /// <summary>
        /// Цвет State Working == true
        /// </summary>
        [XLSheetColumn(42, Header = "Цвет Остановлен")]
        public Color StoppedColor { get; set; }

        /// <summary>
        /// Привязка CmdSet
        /// </summary>
        [Tag]
        [XLSheetColumn(43, Header = "Привязка CmdSet")]
        public string CmdSetSource { get; set; }

        /// <summary>
        /// Привязка Alarm
        /// </summary>
        [Tag]
        [XLSheetColumn(44, Header = "Привязка Alarm")]
        public string AlarmSource { get; set; }

        /// <summary>
        /// Сообщения для изменения ManualMode/AutoMode
        /// </summary>
        public ModeMessages ModeMessages { get; set; }

        /// <summary>
        /// Сообщения для изменения команд насоса
        /// </summary>
        public PumpCommandMessages PumpCommandMessages { get; set; }

        /// <summary>
        /// The flags are computed from the type, so XmlIgnore keeps them out of the serialized
        /// form.
        /// </summary>
        [XmlIgnore]
        public override bool IsNone => false;

        [XmlIgnore]
        public override bool IsPump02 => true;

        /// <summary>
        /// Unlike the first pump type, this constructor sets neither
        /// MaxPercentageStepInChangeValuePanel nor IsPercentageChangeValuePanel, so both keep the
        /// values the base gives them.
        /// </summary>
        public Pump02Faceplate()
        {
            // Item size is 90 by 85; working is green and stopped is gray.
            ItemSize = new Size(90, 85);
            Name = DESCRIPTION;
            Description = "Описание величины";
            WorkingColor = Colors.Green;
            StoppedColor = Colors.Gray;
            OpeningText = "Включить";
            ClosingText = "Отключить";
            // Manual mode uses code 1 and automatic mode uses code 2, and both are enabled.
            MANMode = new TextDiscreteState
            {
                IsEnabled = true,
                Text = "Ручной",
                Code = 1,
            };
            AUTOMode = new TextDiscreteState
            {
                IsEnabled = true,
                Text = "Авт.(ПИД)",
                Code = 2,
            };
            // Fresh message sets mean a new instance starts with no null messages.
            ModeMessages = new ModeMessages();
            PumpCommandMessages = new PumpCommandMessages();
        }

        /// <summary>
        /// The base bindings come first, then STT, CmdSet and Alarm, matching the order of sheet
        /// columns 40, 43 and 44.
        /// </summary>
        public override List<TagBinding> GetAllBindings()
        {
            var tags = base.GetAllBindings();
            tags.Add(STTSource.GetBinding());
            tags.Add(CmdSetSource.GetBinding());
            tags.Add(AlarmSource.GetBinding());

            return tags;
        }

        public override BaseControlProcess Copy()
        {
            // Message sets are duplicated through their own Copy, and a null set stays null.
            // Strings and colour structs are assigned as they are.
            var clone = new Pump02Faceplate
            {
                STTSource = STTSource,
                WorkingColor = WorkingColor,
                StoppedColor = StoppedColor,
                CmdSetSource = CmdSetSource,
                AlarmSource = AlarmSource,
                ModeMessages = ModeMessages?.Copy(),
                PumpCommandMessages = PumpCommandMessages?.Copy(),
            };

            // CopyTo runs last and takes care of the base-class part of the clone.
            CopyTo(clone);

            return clone;
        }

        /// <summary>
        /// Always returns the constant, whatever Name holds.
        /// </summary>
        public override string ToString() => DESCRIPTION;
    }
}
