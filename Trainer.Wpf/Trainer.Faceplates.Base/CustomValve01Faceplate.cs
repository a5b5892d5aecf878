/*
 * Defines a valve faceplate that extends the shared control-process settings. It adds a state
 * binding, on, off, stop, set and alarm bindings, colors and texts for the closed, intermediate,
 * opened and detached states, and two limits, each with an enable flag. The constructor fills
 * these with defaults and replaces the base MAN and AUTO states with its own texts under the same
 * codes 1 and 2. GetAllBindings appends six bindings to the base nine. Copy fills the members
 * declared here before CopyTo overwrites the inherited ones.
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
    using Trainer.Faceplates.MessageInfo;


    [Serializable]
    public sealed class CustomValve01Faceplate : BaseControlProcess
    {
        public const string DESCRIPTION = "Custom Valve 01";

        /// <summary>
        /// Plain field set to 100 by 70 in the constructor. Copy does not carry it, so a copy keeps
        /// that default.
        /// </summary>
        public Size ItemSize;

        [XLSheetColumn(40, Header = "Привязка STT"), Tag]
        public string STTSource { get; set; }

        [XLSheetColumn(41, Header = "Цвет Закрыт")]
        public Color ClosedColor { get; set; }

        [XLSheetColumn(42, Header = "Цвет Промежуточное")]
        public Color IntermediateColor { get; set; }

        [XLSheetColumn(43, Header = "Цвет Открыт")]
        public Color OpenedColor { get; set; }

        [XLSheetColumn(44, Header = "Цвет текста Закрыт")]
        public Color ClosedTextColor { get; set; }

        [XLSheetColumn(45, Header = "Цвет текста Промежуточное")]
        public Color IntermediateTextColor { get; set; }

        [XLSheetColumn(46, Header = "Цвет текста Открыт")]
        public Color OpenedTextColor { get; set; }

        [XLSheetColumn(47, Header = "Цвет текста Отключен")]
        public Color DetachedTextColor { get; set; }

        [XLSheetColumn(48, Header = "Состояние Закрыт")]
        public string ClosedText { get; set; }

        [XLSheetColumn(49, Header = "Состояние Промежуточное")]
        public string IntermediateText { get; set; }

        [XLSheetColumn(50, Header = "Состояние Открыт")]
        public string OpenedText { get; set; }

        [XLSheetColumn(51, Header = "Состояние Отключен")]
        public string DetachedText { get; set; }

        /// <summary>
        /// Columns 52 to 55 have no Header, unlike every other column in this class.
        /// </summary>
        [XLSheetColumn(52)]
        public double CloseLimit { get; set; }

        [XLSheetColumn(53)]
        public double OpenLimit { get; set; }

        [XLSheetColumn(54)]
        public bool IsEnabledCloseLimit { get; set; }

        [XLSheetColumn(55)]
        public bool IsEnabledOpenLimit { get; set; }


        /// <summary>
        /// The command bindings continue the column numbering at 56 to 60, so columns 40 through 60
        /// follow each other without gaps.
        /// </summary>
        [XLSheetColumn(56, Header = "Привязка CmdOn"), Tag]
        public string CmdOnSource { get; set; }

        [XLSheetColumn(57, Header = "Привязка CmdOff"), Tag]
        public string CmdOffSource { get; set; }

        [XLSheetColumn(58, Header = "Привязка CmdStop"), Tag]
        public string CmdStopSource { get; set; }

        [XLSheetColumn(59, Header = "Привязка Set"), Tag]
        public string SetSource { get; set; }

        [XLSheetColumn(60, Header = "Привязка Alarm"), Tag]
        public string AlarmSource { get; set; }

        /// <summary>
        /// Valve command messages take the place of the pump command messages used by
        /// AVO01Faceplate, alongside the same kind of mode messages.
        /// </summary>
        public ModeMessages ModeMessages { get; set; }
        public ValveCommandMessages ValveCommandMessages { get; set; }


        [XmlIgnore]
        public override bool IsNone => false;
        [XmlIgnore]
        public override bool IsCustomValve01 => true;
        public CustomValve01Faceplate()
            : base()
        {
            ItemSize = new Size(100, 70);
            Name = DESCRIPTION;
            Description = "Описание величины";

            // ConvertFromString returns object, hence the cast to Color.
            ClosedColor = (Color)ColorConverter.ConvertFromString("#b5b5b5");
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;

            ClosedTextColor = Colors.Yellow;
            IntermediateTextColor = Colors.Black;
            OpenedTextColor = Colors.Black;
            DetachedTextColor = Colors.Black;

            ClosedText = "Закрыт";
            IntermediateText = "Промежуточное";
            OpenedText = "Открыт";
            DetachedText = "Отключен";


            // The limits default to 4.9 and 94.9 with both enable flags on, and Copy carries all
            // four values.
            CloseLimit = 4.9;
            OpenLimit = 94.9;
            IsEnabledCloseLimit = true;
            IsEnabledOpenLimit = true;


            // CASMode is not replaced, so it keeps the base default: disabled, with code 3.
            // MaxPercentageStepInChangeValuePanel likewise stays at the base 2.5.
            MANMode = new TextDiscreteState() { IsEnabled = true, Text = "Ручной", Code = 1 };
            AUTOMode = new TextDiscreteState() { IsEnabled = true, Text = "Автоматический", Code = 2 };

            ModeMessages = new ModeMessages();
            ValveCommandMessages = new ValveCommandMessages();
        }

        /// <summary>
        /// The result holds fifteen entries: the nine base bindings, then these six. CmdOff is
        /// added before CmdOn, unlike their declaration order.
        /// </summary>
        public override List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            List<DataAccess.CommonBinding.TagBinding> result = base.GetAllBindings();
            result.Add(STTSource.GetBinding());
            result.Add(CmdOffSource.GetBinding());
            result.Add(CmdOnSource.GetBinding());
            result.Add(CmdStopSource.GetBinding());
            result.Add(SetSource.GetBinding());
            result.Add(AlarmSource.GetBinding());
            return result;
        }

       
        public override BaseControlProcess Copy()
        {
            // The parameterless constructor runs first, so every default, including new message
            // objects, exists before the initializer replaces it. Null message sets in the source
            // become null in the copy.
            var faceplate = new CustomValve01Faceplate()
            {
                STTSource = STTSource,
                ClosedColor = ClosedColor,
                IntermediateColor = IntermediateColor,
                OpenedColor = OpenedColor,
                ClosedTextColor = ClosedTextColor,
                IntermediateTextColor = IntermediateTextColor,
                OpenedTextColor = OpenedTextColor,
                DetachedTextColor = DetachedTextColor,
                ClosedText = ClosedText,
                IntermediateText = IntermediateText,
                OpenedText = OpenedText,
                DetachedText = DetachedText,
                CloseLimit = CloseLimit,
                OpenLimit = OpenLimit,
                IsEnabledCloseLimit = IsEnabledCloseLimit, 
                IsEnabledOpenLimit = IsEnabledOpenLimit,
                CmdOffSource = CmdOffSource,
                CmdOnSource = CmdOnSource,
                CmdStopSource = CmdStopSource,
                SetSource = SetSource,
                AlarmSource = AlarmSource,
                ModeMessages = ModeMessages?.Copy(),
                ValveCommandMessages = ValveCommandMessages?.Copy(),
            };
            // Must come after the initializer: it copies the inherited members, including the MAN
            // and AUTO states, from this instance onto the copy.
            this.CopyTo(faceplate);
            return faceplate;
        }

        public override string ToString()
        {
            return DESCRIPTION;
        }
    }
}
