/*
 * Defines a faceplate kind that adds a state binding, a set-command binding, an alarm binding,
 * running and stopped colors, and its own message sets to the shared control-process settings. The
 * constructor replaces several base defaults. GetAllBindings appends its three bindings after the
 * base list. Copy builds a fresh instance, fills the members declared here, and then lets the base
 * CopyTo overwrite the inherited ones.
 */
namespace Trainer.Faceplates.Base
{
    using DataAccess.CommonBinding.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using Trainer.CustomAttributes;
    using Faceplates.MessageInfo;


    [Serializable]
    public sealed class AVO01Faceplate : BaseControlProcess
    {
        public const string DESCRIPTION = "AVO 01";

        /// <summary>
        /// Plain field that Copy does not carry over, so a copy keeps the constructor's 90 by 85.
        /// </summary>
        public Size ItemSize;

        [XLSheetColumn(40, Header = "Привязка STT"), Tag]
        public string STTSource { get; set; }

        [XLSheetColumn(41, Header = "Цвет Работает")]
        public Color WorkingColor { get; set; }

        [XLSheetColumn(42, Header = "Цвет Остановлен")]
        public Color StoppedColor { get; set; }

        [XLSheetColumn(43, Header = "Привязка CmdSet"), Tag]
        public string CmdSetSource { get; set; }

        [XLSheetColumn(44, Header = "Привязка Alarm"), Tag]
        public string AlarmSource { get; set; }

        [XLSheetColumn(45, Header = "Цвет NoAlarm")]
        public string LocalModeMessage { get; set; }
        public ModeMessages ModeMessages { get; set; }
        public PumpCommandMessages PumpCommandMessages { get; set; }


        /// <summary>
        /// The type flags are computed, and XmlIgnore keeps them out of the XML. IsAVO01 being true
        /// is what makes GetFaceplateType return FaceplateTypes.AVO01.
        /// </summary>
        [XmlIgnore]
        public override bool IsNone => false;
        [XmlIgnore]
        public override bool IsAVO01 => true;
        public AVO01Faceplate()
            : base()
        {
            ItemSize = new Size(90, 85);
            Name = DESCRIPTION;
            Description = "Описание величины";

            WorkingColor = Colors.Green;
            StoppedColor = Colors.Gray;

            OpeningText = "Управление";
            ClosingText = "Отключить";

            MANMode = new TextDiscreteState() { IsEnabled = true, Text = "Ручной", Code = 1 };
            AUTOMode = new TextDiscreteState() { IsEnabled = true, Text = "Авт.(ПИД)", Code = 2 };

            // Replaces the base step of 2.5. The percentage flag is set to false, which is also
            // the bool default.
            MaxPercentageStepInChangeValuePanel = 5;
            IsPercentageChangeValuePanel = false;

            ModeMessages = new ModeMessages();
            PumpCommandMessages = new PumpCommandMessages();
        }

        public override List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            List<DataAccess.CommonBinding.TagBinding> result = base.GetAllBindings();
            // These three come after the nine base bindings, so the list has twelve entries with
            // these last.
            result.Add(STTSource.GetBinding());
            result.Add(CmdSetSource.GetBinding());
            result.Add(AlarmSource.GetBinding());
            return result;
        }

       
        public override BaseControlProcess Copy()
        {
            var faceplate = new AVO01Faceplate()
            {
                STTSource = STTSource,
                WorkingColor = WorkingColor,
                StoppedColor = StoppedColor,
                CmdSetSource = CmdSetSource,
                AlarmSource = AlarmSource,
                LocalModeMessage = LocalModeMessage,
                ModeMessages = ModeMessages?.Copy(),
                PumpCommandMessages = PumpCommandMessages?.Copy(),
            };
            // Runs after the initializer, so it fills every inherited member from this instance,
            // including MANMode and AUTOMode whose texts the constructor had just set. Null
            // message sets stay null because of the ?. above.
            this.CopyTo(faceplate);
            return faceplate;
        }

        public override string ToString()
        {
            return DESCRIPTION;
        }
    }
}
