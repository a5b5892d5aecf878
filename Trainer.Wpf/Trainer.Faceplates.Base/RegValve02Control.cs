/*
 * Serializable settings for a second regulating valve faceplate on BaseControlProcess. It has the
 * same bindings, colours, opening limits with enable flags, modes and message sets as the first
 * valve type, and differs only in its description and type flag. The constructor sets the
 * defaults. GetAllBindings adds the status binding and three command bindings to the base list.
 * Copy fills the derived members on a new instance and then hands it to CopyTo.
 */
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Faceplates.MessageInfo;

namespace Trainer.Faceplates.Base
{
    /// <summary>
    /// Sheet columns 40 through 50 map one to one onto this type's members.
    /// </summary>
    [Serializable]
    public sealed class RegValve02Control : BaseControlProcess
    {
        public const string DESCRIPTION = "Reg Valve 02";
        /// <summary>
        /// Public field assigned only by the constructor; the Copy initializer leaves it out.
        /// </summary>
        public Size ItemSize;

        /// <summary>
        /// Привязка STT
        /// </summary>
        [Tag]
        [XLSheetColumn(40, Header = "Привязка STT")]
        public string STTSource { get; set; }

        /// <summary>
        /// Цвет State == Closed_Closing
        /// </summary>
        [XLSheetColumn(41, Header = "Цвет Закрыт")]
        public Color ClosedColor { get; set; }

        /// <summary>
        /// Цвет State == Intermediate_Opening
        /// </summary>
        [XLSheetColumn(42, Header = "Цвет Промежуточное")]
        public Color IntermediateColor { get; set; }

        /// <summary>
        /// Цвет State == Opened
        /// </summary>
        [XLSheetColumn(43, Header = "Цвет Открыт")]
        public Color OpenedColor { get; set; }

        /// <summary>
        /// Задвижка закрыта по показанию датчика концевика
        /// <para>если значение процент открытия меньше заданого то State = Closed_Closing</para>
        /// </summary>
        [XLSheetColumn(44)]
        public double CloseLimit { get; set; }

        /// <summary>
        /// Задвижка открыта по показанию датчика концевика
        /// <para>если значение процент открытия больше заданого то State = Opened</para>
        /// </summary>
        [XLSheetColumn(45)]
        public double OpenLimit { get; set; }

        /// <summary>
        /// The enable flags occupy columns 46 and 47 with no header text.
        /// </summary>
        [XLSheetColumn(46)]
        public bool IsEnabledCloseLimit { get; set; }

        [XLSheetColumn(47)]
        public bool IsEnabledOpenLimit { get; set; }

        /// <summary>
        /// Привязка CmdOn
        /// </summary>
        [Tag]
        [XLSheetColumn(48, Header = "Привязка CmdOn")]
        public string CmdOnSource { get; set; }

        /// <summary>
        /// Привязка CmdOff
        /// </summary>
        [Tag]
        [XLSheetColumn(49, Header = "Привязка CmdOff")]
        public string CmdOffSource { get; set; }

        /// <summary>
        /// Привязка CmdStop
        /// </summary>
        [Tag]
        [XLSheetColumn(50, Header = "Привязка CmdStop")]
        public string CmdStopSource { get; set; }

        /// <summary>
        /// Сообщения для изменения ManualMode/AutoMode
        /// </summary>
        public ModeMessages ModeMessages { get; set; }

        /// <summary>
        /// Сообщения для изменения команд задвижки
        /// </summary>
        public ValveCommandMessages ValveCommandMessages { get; set; }

        /// <summary>
        /// Computed flags are excluded from serialization by XmlIgnore, because they follow from
        /// the type itself.
        /// </summary>
        [XmlIgnore]
        public override bool IsNone => false;

        [XmlIgnore]
        public override bool IsRegValve02 => true;

        /// <summary>
        /// Item size defaults to 75 by 85.
        /// </summary>
        public RegValve02Control()
        {
            ItemSize = new Size(75, 85);
            Name = DESCRIPTION;
            Description = "Описание величины";
            // Black, yellow and green are used for closed, intermediate and opened.
            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;
            // The limits default to 4.9 and 94.9 and are both enabled. By the doc comments above,
            // an opening of 2 counts as closed, 50 sits in between, and 96 counts as opened.
            CloseLimit = 4.9;
            OpenLimit = 94.9;
            IsEnabledCloseLimit = true;
            IsEnabledOpenLimit = true;
            // Manual uses code 1 and automatic uses code 2, and both are enabled.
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
            // The change-value panel works in percent with a step of 2.5.
            MaxPercentageStepInChangeValuePanel = 2.5;
            IsPercentageChangeValuePanel = true;
            // Message sets start as new instances, so they are not null on a fresh valve.
            ModeMessages = new ModeMessages();
            ValveCommandMessages = new ValveCommandMessages();
        }

        /// <summary>
        /// Base bindings come first, then STT, CmdOff, CmdOn and CmdStop. The list order differs
        /// from the sheet-column order, where On (48) comes before Off (49).
        /// </summary>
        public override List<TagBinding> GetAllBindings()
        {
            var tags = base.GetAllBindings();
            tags.Add(STTSource.GetBinding());
            tags.Add(CmdOffSource.GetBinding());
            tags.Add(CmdOnSource.GetBinding());
            tags.Add(CmdStopSource.GetBinding());

            return tags;
        }

        public override BaseControlProcess Copy()
        {
            // Values and strings are assigned directly. Message sets are copied through their own
            // Copy, and a null set stays null.
            var clone = new RegValve02Control
            {
                STTSource = STTSource,
                ClosedColor = ClosedColor,
                IntermediateColor = IntermediateColor,
                OpenedColor = OpenedColor,
                CloseLimit = CloseLimit,
                OpenLimit = OpenLimit,
                IsEnabledCloseLimit = IsEnabledCloseLimit,
                IsEnabledOpenLimit = IsEnabledOpenLimit,
                CmdOffSource = CmdOffSource,
                CmdOnSource = CmdOnSource,
                CmdStopSource = CmdStopSource,
                ModeMessages = ModeMessages?.Copy(),
                ValveCommandMessages = ValveCommandMessages?.Copy()
            };


            // CopyTo handles the base part after the derived members are set.
            CopyTo(clone);

            return clone;
        }

        /// <summary>
        /// Fixed text from the constant, whatever Name holds.
        /// </summary>
        public override string ToString() => DESCRIPTION;
    }
}
