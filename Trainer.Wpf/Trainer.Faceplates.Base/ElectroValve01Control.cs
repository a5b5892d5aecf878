/*
 * Holds the settings of an electro valve faceplate: tag bindings for state, commands and errors,
 * three state colours, and two limits that can each be switched on or off. The constructor fills
 * in defaults, including the manual and auto mode descriptors and two message sets. GetAllBindings
 * adds this type's bindings to the base list. Copy builds a fresh instance from these settings and
 * then passes it to the base CopyTo. XLSheetColumn attributes number the settings from column 40
 * to 53.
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
    public sealed class ElectroValve01Control : BaseControlProcess
    {
        public const string DESCRIPTION = "Electro Valve 01";
        /// <summary>
        /// A public field rather than a property. Copy does not list it in its initializer, so a
        /// copy starts from the constructor's 75 by 85 size.
        /// </summary>
        public Size ItemSize;

        /// <summary>
        /// Every [Tag] string in this class, this one included, is turned into a TagBinding by
        /// GetAllBindings.
        /// </summary>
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
        /// This class only stores, exports and copies the limits and never compares anything
        /// against them. Each limit has its own enable flag in columns 46 and 47.
        /// </summary>
        [XLSheetColumn(44)]
        public double CloseLimit { get; set; }
        [XLSheetColumn(45)]
        public double OpenLimit { get; set; }
        [XLSheetColumn(46)]
        public bool IsEnabledCloseLimit { get; set; }
        [XLSheetColumn(47)]
        public bool IsEnabledOpenLimit { get; set; }

        [XLSheetColumn(48, Header = "Привязка CmdOn")]
        [Tag]
        public string CmdOnSource { get; set; }

        [XLSheetColumn(49, Header = "Привязка CmdOff")]
        [Tag]
        public string CmdOffSource { get; set; }

        [XLSheetColumn(50, Header = "Привязка CmdStop")]
        [Tag]
        public string CmdStopSource { get; set; }
        [XLSheetColumn(51, Header = "Привязка Set")]
        [Tag]
        public string SetSource { get; set; }

        [XLSheetColumn(52, Header = "Привязка ErrorClose")]
        [Tag]
        public string ErrorCloseSource { get; set; }

        [XLSheetColumn(53, Header = "Привязка ErrorOpen")]
        [Tag]
        public string ErrorOpenSource { get; set; }

        public ModeMessages ModeMessages { get; set; }
        public ValveCommandMessages ValveCommandMessages { get; set; }

        /// <summary>
        /// XmlIgnore keeps these computed flags out of XML. They only report the concrete kind
        /// through the base-class overrides.
        /// </summary>
        [XmlIgnore] public override bool IsNone => false;
        [XmlIgnore] public override bool IsElectroValve01 => true;

        public ElectroValve01Control()
        {
            ItemSize = new Size(75, 85);
            Name = ElectroValve01Control.DESCRIPTION;
            Description = "Описание величины";

            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;

            CloseLimit = 4.9;
            OpenLimit = 94.9;

            IsEnabledCloseLimit = true;
            IsEnabledOpenLimit = true;

            // Manual mode gets code 1 and auto (PID) mode gets code 2, and both are enabled. These
            // assignments overwrite any values set earlier.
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

            // Both message sets start non-null. Copy still uses ?., so a set later cleared to null
            // is copied as null.
            ModeMessages = new ModeMessages();
            ValveCommandMessages = new ValveCommandMessages();
        }

        public override List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            // Starts from the base list and appends all seven [Tag] bindings of this class. The
            // order is fixed and differs from the column order, because CmdOff comes before CmdOn.
            List<DataAccess.CommonBinding.TagBinding> result = base.GetAllBindings();

            result.Add(STTSource.GetBinding());
            result.Add(CmdOffSource.GetBinding());
            result.Add(CmdOnSource.GetBinding());
            result.Add(CmdStopSource.GetBinding());
            result.Add(SetSource.GetBinding());
            result.Add(ErrorCloseSource.GetBinding());
            result.Add(ErrorOpenSource.GetBinding());
            return result;
        }

        public override BaseControlProcess Copy()
        {
            // Values and binding strings are assigned as they are, including BlockCommandSource
            // from the base. The two message sets go through their own Copy method instead of
            // being assigned directly.
            ElectroValve01Control controlProcess = new()
            {
                STTSource = this.STTSource,
                ClosedColor = this.ClosedColor,
                IntermediateColor = this.IntermediateColor,
                OpenedColor = this.OpenedColor,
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
                BlockCommandSource = this.BlockCommandSource,

                ModeMessages = ModeMessages?.Copy(),
                ValveCommandMessages = ValveCommandMessages?.Copy()
            };
            // CopyTo runs after the initializer, so any member it also assigns ends up with the
            // value CopyTo gives it.
            this.CopyTo(controlProcess);
            return controlProcess;
        }

        public override string ToString() => DESCRIPTION;
    }
}
