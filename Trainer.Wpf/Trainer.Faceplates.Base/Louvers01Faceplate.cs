/*
 * Holds the settings of a louvers faceplate: a state binding, a set-command binding, an alarm
 * binding, four colours, and three message sets. The constructor fills in defaults and configures
 * the base change-value panel. GetAllBindings adds the three bindings to the base list. Copy
 * builds a new instance from these settings and then passes it to the base CopyTo.
 */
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
    [Serializable]
    public sealed class Louvers01Faceplate : BaseControlProcess
    {
        public const string DESCRIPTION = "Louvers 01";
        public Size ItemSize;

        [XLSheetColumn(40, Header = "Привязка STT")]
        [Tag]
        public string STTSource { get; set; }

        /// <summary>
        /// These two colours have no XLSheetColumn attribute, so they get no spreadsheet column.
        /// The constructor never sets them, so they start as default(Color).
        /// </summary>
        public Color WorkingColor { get; set; }
        public Color StoppedColor { get; set; }

        [XLSheetColumn(41, Header = "Цвет Закрыт")]
        public Color ClosedColor { get; set; }
        [XLSheetColumn(42, Header = "Цвет Открыт")]
        public Color OpenedColor { get; set; }

        [XLSheetColumn(43, Header = "Привязка CmdSet")]
        [Tag]
        public string CmdSetSource { get; set; }

        [XLSheetColumn(44, Header = "Привязка Alarm")]
        [Tag]
        public string AlarmSource { get; set; }

        public ModeMessages ModeMessages { get; set; }
        public PumpCommandMessages PumpCommandMessages { get; set; }
        public ValveCommandMessages ValveCommandMessages { get; set; }

        [XmlIgnore] public override bool IsNone => false;
        [XmlIgnore] public override bool IsLouvers01 => true;

        /// <summary>
        /// Here Description is set to the same text as Name instead of a separate caption.
        /// </summary>
        public Louvers01Faceplate()
        {
            ItemSize = new Size(130, 55);
            Name = Louvers01Faceplate.DESCRIPTION;
            Description = Louvers01Faceplate.DESCRIPTION;

            OpenedColor = Colors.Green;
            ClosedColor = Colors.Gray;

            MANMode = new TextDiscreteState()
            {
                IsEnabled = true,
                Text = "Ручной",
                Code = 1
            };

            AUTOMode = new TextDiscreteState()
            {
                IsEnabled = true,
                Text = "Авт.(ПИД)",
                Code = 2
            };

            // Base-class settings for the change-value panel. The maximum percentage step is 5,
            // but percentage mode is turned off.
            MaxPercentageStepInChangeValuePanel = 5;
            IsPercentageChangeValuePanel = false;
            ModeMessages = new ModeMessages();
            // Pump command messages are kept alongside valve command messages. Copy duplicates all
            // three sets through their own Copy method.
            PumpCommandMessages = new PumpCommandMessages();
            ValveCommandMessages = new ValveCommandMessages();
        }

        public override List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            // Appends the three [Tag] bindings in column order after the base list.
            List<DataAccess.CommonBinding.TagBinding> result = base.GetAllBindings();

            result.Add(STTSource.GetBinding());
            result.Add(CmdSetSource.GetBinding());
            result.Add(AlarmSource.GetBinding());
            return result;
        }

        public override BaseControlProcess Copy()
        {
            Louvers01Faceplate controlProcess = new()
            {
                STTSource = this.STTSource,
                OpenedColor = this.OpenedColor,
                ClosedColor = this.ClosedColor,
                WorkingColor = this.WorkingColor,
                StoppedColor = this.StoppedColor,
                CmdSetSource = this.CmdSetSource,
                AlarmSource = this.AlarmSource,
                ModeMessages = ModeMessages?.Copy(),
                PumpCommandMessages = PumpCommandMessages?.Copy(),
                ValveCommandMessages = ValveCommandMessages?.Copy()
            };
            // Runs after the initializer, so members that CopyTo assigns take its values.
            this.CopyTo(controlProcess);
            return controlProcess;
        }

        public override string ToString() => DESCRIPTION;
    }
}
