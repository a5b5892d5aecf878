/*
 * Holds the settings of an analog monitoring faceplate. It has its own alarm switches, bindings
 * for acknowledgement, alarm state, six threshold values and imitation, a set of integer codes for
 * outer alarm levels with per-level enable flags, and limit messages. The constructor sets
 * defaults and marks the mode as not changeable. GetAllBindings adds the ten bindings to the base
 * list. Copy builds a new instance from these settings and then passes it to the base CopyTo.
 * Columns run from 40 to 64.
 */
using DataAccess.CommonBinding.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Faceplates.MessageInfo;

namespace Trainer.Faceplates.Base
{
    [Serializable]
    public sealed class MonAnSControl : BaseControlProcess
    {
        public const string DESCRIPTION = "Analog Control";

        /// <summary>
        /// Self alarms are on by default, while their export is off. These flags are only stored
        /// and copied here.
        /// </summary>
        [XLSheetColumn(40, Header = "IsEnabledSelfAlarms")]
        public bool IsEnabledSelfAlarms { get; set; }
        [XLSheetColumn(41, Header = "IsEnabledExportSelfAlarms")]
        public bool IsEnabledExportSelfAlarms { get; set; }

        [XLSheetColumn(42, Header = "ACK_CMD")]
        [Tag]
        public string AckCmdSource { get; set; }

        [XLSheetColumn(43, Header = "ALM")]
        [Tag]
        public string AlmSource { get; set; }

        /// <summary>
        /// The six threshold bindings below run from Maximum through HiHi, Hi, Lo and LoLo to
        /// Minimum, in column order 45 to 50. GetAllBindings keeps that same order.
        /// </summary>
        [XLSheetColumn(44, Header = "IsEnabledSendThresholds")]
        public bool IsEnabledSendThresholds { get; set; }

        [XLSheetColumn(45, Header = "MaximumBinding")]
        [Tag]
        public string MaximumSource { get; set; }

        [XLSheetColumn(46, Header = "HiHiBinding")]
        [Tag]
        public string HiHiSource { get; set; }

        [XLSheetColumn(47, Header = "HiBinding")]
        [Tag]
        public string HiSource { get; set; }

        [XLSheetColumn(48, Header = "LoBinding")]
        [Tag]
        public string LoSource { get; set; }

        [XLSheetColumn(49, Header = "LoLoBinding")]
        [Tag]
        public string LoLoSource { get; set; }

        [XLSheetColumn(50, Header = "MinimumBinding")]
        [Tag]
        public string MinimumSource { get; set; }
        
        /// <summary>
        /// This switch gates the outer alarm settings that follow. It defaults to false, so the
        /// outer codes are inactive unless enabled.
        /// </summary>
        [XLSheetColumn(51, Header = "IsEnabledOuterAlarms")]
        public bool IsEnabledOuterAlarms { get; set; }

        /// <summary>
        /// These integer codes are compared elsewhere, not in this class. The defaults give each
        /// level a distinct value: NR 0, LoLo 1, Lo 2, Hi 3, HiHi 4.
        /// </summary>
        [XLSheetColumn(52, Header = "NROuter")]
        public int NROuter { get; set; }

        [XLSheetColumn(53, Header = "HiHiOuter")]
        public int HiHiOuter { get; set; }

        [XLSheetColumn(54, Header = "HiOuter")]
        public int HiOuter { get; set; }

        [XLSheetColumn(55, Header = "LoOuter")]
        public int LoOuter { get; set; }

        [XLSheetColumn(56, Header = "LoLoOuter")]
        public int LoLoOuter { get; set; }
        /// <summary>
        /// Each outer level has its own enable flag. All four default to true, so they take effect
        /// once IsEnabledOuterAlarms is set.
        /// </summary>
        [XLSheetColumn(57, Header = "HiHiOuterEnabled")]
        public bool HiHiOuterEnabled { get; set; }

        [XLSheetColumn(58, Header = "HiOuterEnabled")]
        public bool HiOuterEnabled { get; set; }

        [XLSheetColumn(59, Header = "LoOuterEnabled")]
        public bool LoOuterEnabled { get; set; }

        [XLSheetColumn(60, Header = "LoLoOuterEnabled")]
        public bool LoLoOuterEnabled { get; set; }

        /// <summary>
        /// Outer imitation defaults to denied and inner imitation to granted. The two imitation
        /// bindings sit between these flags in the columns.
        /// </summary>
        [XLSheetColumn(61, Header = "OuterImitationGranted")]
        public bool OuterImitationGranted { get; set; }

        [XLSheetColumn(62, Header = "Imitation")]
        [Tag]
        public string ImitationSource { get; set; }
        [XLSheetColumn(63, Header = "PVImitation")]
        [Tag]
        public string PVImitationSource { get; set; }

        [XLSheetColumn(64, Header = "InnerImitationGranted")]
        public bool InnerImitationGranted { get; set; }
        
        
        /// <summary>
        /// This is the only message set this faceplate carries. Unlike the valve and louvers types,
        /// it has no mode or command messages.
        /// </summary>
        public LimitsMessages LimitsMessages { get; set; }

        /// <summary>
        /// XmlIgnore keeps these computed flags out of XML. The override reports the control as
        /// analog.
        /// </summary>
        [XmlIgnore] public override bool IsNone => false;
        [XmlIgnore] public override bool IsAnalog => true;

        public MonAnSControl()
        {
            Name = DESCRIPTION;
            Description = "Описание величины";
            // Unlike the valve and louvers types, this constructor sets no MANMode or AUTOMode.
            // Instead it marks the mode as not changeable.
            IsModeChangable = false;
            IsEnabledSelfAlarms = true;
            IsEnabledExportSelfAlarms = false;
            IsEnabledSendThresholds = false;
            IsEnabledOuterAlarms = false;

            NROuter = 0;
            HiHiOuter = 4;
            HiOuter = 3;
            LoOuter = 2;
            LoLoOuter = 1;
            HiHiOuterEnabled = true;
            HiOuterEnabled = true;
            LoOuterEnabled = true;
            LoLoOuterEnabled = true;
            OuterImitationGranted = false;
            InnerImitationGranted = true;

            LimitsMessages = new LimitsMessages();
        }

        public override List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            // Starts from the base list and appends all ten [Tag] bindings of this class:
            // acknowledgement and alarm first, then the six thresholds, then the two imitation
            // bindings.
            List<DataAccess.CommonBinding.TagBinding> result = base.GetAllBindings();

            result.Add(AckCmdSource.GetBinding());
            result.Add(AlmSource.GetBinding());
            result.Add(MaximumSource.GetBinding());
            result.Add(HiHiSource.GetBinding());
            result.Add(HiSource.GetBinding());
            result.Add(LoSource.GetBinding());
            result.Add(LoLoSource.GetBinding());
            result.Add(MinimumSource.GetBinding());
            result.Add(ImitationSource.GetBinding());
            result.Add(PVImitationSource.GetBinding());
            return result;
        }

        public override BaseControlProcess Copy()
        {
            // Every property declared in this class is set here. LimitsMessages goes through its
            // own Copy method, so a null set stays null.
            MonAnSControl controlProcess = new()
            {
                IsEnabledSelfAlarms = this.IsEnabledSelfAlarms,
                IsEnabledExportSelfAlarms = this.IsEnabledExportSelfAlarms,
                AckCmdSource = this.AckCmdSource,
                AlmSource = this.AlmSource,
                IsEnabledSendThresholds = this.IsEnabledSendThresholds,
                MaximumSource = this.MaximumSource,
                HiHiSource = this.HiHiSource,
                HiSource = this.HiSource,
                LoSource = this.LoSource,
                LoLoSource = this.LoLoSource,
                MinimumSource = this.MinimumSource,
                IsEnabledOuterAlarms = this.IsEnabledOuterAlarms,
                NROuter = this.NROuter,
                HiHiOuter = this.HiHiOuter,
                HiOuter = this.HiOuter,
                LoOuter = this.LoOuter,
                LoLoOuter = this.LoLoOuter,
                HiHiOuterEnabled = this.HiHiOuterEnabled,
                HiOuterEnabled = this.HiOuterEnabled,
                LoOuterEnabled = this.LoOuterEnabled,
                LoLoOuterEnabled = this.LoLoOuterEnabled,
                OuterImitationGranted = this.OuterImitationGranted,
                ImitationSource = this.ImitationSource,
                PVImitationSource = this.PVImitationSource,
                InnerImitationGranted = this.InnerImitationGranted,
                LimitsMessages = LimitsMessages?.Copy()
            };
            // CopyTo runs after the initializer, so for any member it also assigns, its value is
            // the one that remains.
            this.CopyTo(controlProcess);

            return controlProcess;
        }

        public override string ToString() => DESCRIPTION;
    }
}
