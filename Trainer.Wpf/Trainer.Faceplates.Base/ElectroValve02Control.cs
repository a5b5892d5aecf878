/*
 * Holds the settings of a compact electro valve faceplate. It extends the first valve variant with
 * per-state text and text colours, a detached state, command text colours, and bindings for
 * full-stroke and power-off times. The constructor sets every default, including the base command
 * colours and the mode descriptors. GetAllBindings adds this type's nine bindings to the base
 * list. Copy fills a new instance through an initializer and then passes it to the base CopyTo.
 * Columns run from 40 to 66, so the limit and binding columns sit at different numbers than in the
 * first variant.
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
    public sealed class ElectroValve02Control : BaseControlProcess
    {
        public const string DESCRIPTION = "Electro Valve 02";
        /// <summary>
        /// Copy does not list this field, so a copy starts from the constructor's 35 by 40 size.
        /// </summary>
        public Size ItemSize;

        [XLSheetColumn(40, Header = "Привязка STT")]
        [Tag]
        public string STTSource { get; set; }

        [XLSheetColumn(41, Header = "Цвет Закрыт")]
        public Color ClosedColor { get; set; }
        [XLSheetColumn(42, Header = "Цвет Промежуточное")]
        public Color IntermediateColor { get; set; }
        [XLSheetColumn(43, Header = "Цвет Открыт")]
        public Color OpenedColor { get; set; }

        /// <summary>
        /// Text colours for the closed, intermediate and opened states, plus a fourth colour for
        /// the detached state. The background colours above have no detached entry.
        /// </summary>
        [XLSheetColumn(44, Header = "Цвет текста Закрыт")]
        public Color ClosedTextColor { get; set; }
        [XLSheetColumn(45, Header = "Цвет текста Промежуточное")]
        public Color IntermediateTextColor { get; set; }
        [XLSheetColumn(46, Header = "Цвет текста Открыт")]
        public Color OpenedTextColor { get; set; }
        [XLSheetColumn(47, Header = "Цвет текста Отключен")]
        public Color DetachedTextColor { get; set; }

        /// <summary>
        /// State captions are plain strings, not bindings. Their defaults are Russian for closed,
        /// intermediate, opened and detached.
        /// </summary>
        [XLSheetColumn(48, Header = "Состояние Закрыт")]
        public string ClosedText { get; set; }

        [XLSheetColumn(49, Header = "Состояние Промежуточное")]
        public string IntermediateText { get; set; }

        [XLSheetColumn(50, Header = "Состояние Открыт")]
        public string OpenedText { get; set; }

        [XLSheetColumn(51, Header = "Состояние Отключен")]
        public string DetachedText { get; set; }

        /// <summary>
        /// Both limits are enabled by default and only stored, exported and copied here. Their
        /// defaults are 2 and 98, not the 4.9 and 94.9 of the first variant.
        /// </summary>
        [XLSheetColumn(52)]
        public double CloseLimit { get; set; }
        [XLSheetColumn(53)]
        public double OpenLimit { get; set; }
        [XLSheetColumn(54)]
        public bool IsEnabledCloseLimit { get; set; }
        [XLSheetColumn(55)]
        public bool IsEnabledOpenLimit { get; set; }

        [XLSheetColumn(56, Header = "Привязка CmdOn")]
        [Tag]
        public string CmdOnSource { get; set; }

        [XLSheetColumn(57, Header = "Привязка CmdOff")]
        [Tag]
        public string CmdOffSource { get; set; }

        [XLSheetColumn(58, Header = "Привязка CmdStop")]
        [Tag]
        public string CmdStopSource { get; set; }
        [XLSheetColumn(59, Header = "Привязка Set")]
        [Tag]
        public string SetSource { get; set; }

        [XLSheetColumn(60, Header = "Привязка ErrorClose")]
        [Tag]
        public string ErrorCloseSource { get; set; }

        [XLSheetColumn(61, Header = "Привязка ErrorOpen")]
        [Tag]
        public string ErrorOpenSource { get; set; }

        /// <summary>
        /// These two time bindings exist only in this variant. GetAllBindings appends them last.
        /// </summary>
        [XLSheetColumn(62, Header = "Привязка FullStrokeTime")]
        [Tag]
        public string FullStrokeTimeSource { get; set; }

        [XLSheetColumn(63, Header = "Привязка PowerOffTime")]
        [Tag]
        public string PowerOffTimeSource { get; set; }

        /// <summary>
        /// Only the text colours of the three commands live in this class. The matching background
        /// colours are base members that the constructor sets.
        /// </summary>
        [XLSheetColumn(64, Header = "OpenCommandTextColor")]
        public Color OpenCommandTextColor { get; set; }

        [XLSheetColumn(65, Header = "CloseCommandTextColor")]
        public Color CloseCommandTextColor { get; set; }

        [XLSheetColumn(66, Header = "StopCommandTextColor")]
        public Color StopCommandTextColor { get; set; }

        public ModeMessages ModeMessages { get; set; }
        public ValveCommandMessages ValveCommandMessages { get; set; }

        [XmlIgnore] public override bool IsNone => false;
        /// <summary>
        /// XmlIgnore keeps these computed flags out of XML. The base-class overrides report the
        /// kind as this valve variant.
        /// </summary>
        [XmlIgnore] public override bool IsElectroValve02 => true;

        public ElectroValve02Control()
        {
            ItemSize = new Size(35, 40);
            Name = ElectroValve02Control.DESCRIPTION;
            Description = "Описание величины";

            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Lime;

            // Closed pairs a black background with yellow text. The other states pair lighter
            // backgrounds with black text.
            ClosedTextColor = Colors.Yellow;
            IntermediateTextColor = Colors.Black;
            OpenedTextColor = Colors.Black;
            DetachedTextColor = Colors.Black;

            ClosedText = "Закрыт";
            IntermediateText = "Промежуточное";
            OpenedText = "Открыт";
            DetachedText = "Отключен";

            CloseLimit = 2;
            OpenLimit = 98;

            IsEnabledCloseLimit = true;
            IsEnabledOpenLimit = true;

            // Manual mode is code 1 and auto (PID) mode is code 2, and both are enabled.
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

            // These are base-class command background colours. Copy does not list them in its
            // initializer, so whether a copy keeps changed values depends on CopyTo.
            OpenCommandColor = Colors.LimeGreen;
            CloseCommandColor = Colors.Black;
            StopCommandColor = Colors.Gray;
            DetachCommandColor = Colors.LightGray;

            // Each command text colour is chosen to contrast with the matching background above:
            // yellow on black for close, black on lime green and on gray.
            CloseCommandTextColor = Colors.Yellow;
            StopCommandTextColor = Colors.Black;
            OpenCommandTextColor = Colors.Black;
            
            ModeMessages = new ModeMessages();
            ValveCommandMessages = new ValveCommandMessages();
        }

        public override List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            // Starts from the base list and appends all nine [Tag] bindings of this class. CmdOff
            // comes before CmdOn, and the two time bindings come last.
            List<DataAccess.CommonBinding.TagBinding> result = base.GetAllBindings();

            result.Add(STTSource.GetBinding());
            result.Add(CmdOffSource.GetBinding());
            result.Add(CmdOnSource.GetBinding());
            result.Add(CmdStopSource.GetBinding());
            result.Add(SetSource.GetBinding());
            result.Add(ErrorCloseSource.GetBinding());
            result.Add(ErrorOpenSource.GetBinding());
            result.Add(FullStrokeTimeSource.GetBinding());
            result.Add(PowerOffTimeSource.GetBinding());
            return result;
        }

        public override BaseControlProcess Copy()
        {
            // Every member declared in this class except ItemSize is set here. Unlike the first
            // variant, BlockCommandSource is not among them. The message sets go through their own
            // Copy method, and null stays null.
            ElectroValve02Control controlProcess = new()
            {
                STTSource = this.STTSource,
                ClosedColor = this.ClosedColor,
                IntermediateColor = this.IntermediateColor,
                OpenedColor = this.OpenedColor,
                ClosedTextColor = this.ClosedTextColor,
                IntermediateTextColor = this.IntermediateTextColor,
                OpenedTextColor = this.OpenedTextColor,
                DetachedTextColor = this.DetachedTextColor,
                ClosedText = this.ClosedText,
                IntermediateText = this.IntermediateText,
                OpenedText = this.OpenedText,
                DetachedText = this.DetachedText,
                CloseLimit = this.CloseLimit,
                OpenLimit = this.OpenLimit,
                IsEnabledCloseLimit = this.IsEnabledCloseLimit,
                IsEnabledOpenLimit = this.IsEnabledOpenLimit,
                CmdOffSource = this.CmdOffSource,
                CmdOnSource = this.CmdOnSource,
                CmdStopSource = this.CmdStopSource,
                SetSource = this.SetSource,
                ErrorCloseSource = this.ErrorCloseSource,
                ErrorOpenSource = this.ErrorOpenSource,
                FullStrokeTimeSource = this.FullStrokeTimeSource,
                PowerOffTimeSource = this.PowerOffTimeSource,
                CloseCommandTextColor = this.CloseCommandTextColor,
                StopCommandTextColor = this.StopCommandTextColor,
                OpenCommandTextColor = this.OpenCommandTextColor,

                ModeMessages = ModeMessages?.Copy(),
                ValveCommandMessages = ValveCommandMessages?.Copy()
            };
            // CopyTo runs last, so for any member it assigns, its value replaces the one from the
            // initializer.
            this.CopyTo(controlProcess);
            return controlProcess;
        }

        public override string ToString() => DESCRIPTION;
    }
}
