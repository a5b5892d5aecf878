/*
 * Serializable settings for a PID controller faceplate on BaseControlProcess. It adds MVCAS and CV
 * bindings, label texts for the PV, SP, MV and CV values, a bottom button, row positions for eight
 * values in ProcessParameterTablePanel, and mode messages. The constructor marks the group
 * indicator as PID and defines three modes, including cascade. GetAllBindings adds the two
 * bindings to the base list. Copy rebuilds every derived member on a new instance and then calls
 * CopyTo for the base part.
 */
using DataAccess.CommonBinding;
using DataAccess.CommonBinding.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Trainer.CustomAttributes;
using Trainer.Faceplates.MessageInfo;

namespace Trainer.Faceplates.Base
{
    /// <summary>
    /// The type has no DESCRIPTION constant; the name "SPID" appears as a literal in both the
    /// constructor and ToString.
    /// </summary>
    [Serializable]
    public sealed class SPID : BaseControlProcess
    {
        /// <summary>
        /// Привязка MVCAS
        /// </summary>
        [XLSheetColumn(40, Header = "MVCAS")]
        [Tag]
        public string MVCASSource { get; set; }

        /// <summary>
        /// Привязка CV
        /// </summary>
        [XLSheetColumn(41, Header = "CV")]
        [Tag]
        public string CVSource { get; set; }

        /// <summary>
        /// Надпись (РV) Параметр
        /// </summary>
        public string PVText { get; set; }

        /// <summary>
        /// Надпись (SP) Задания
        /// </summary>
        public string SPText { get; set; }

        /// <summary>
        /// Надпись (MV) Положение
        /// </summary>
        public string MVText { get; set; }

        /// <summary>
        /// Надпись (CV) Команда
        /// </summary>
        public string CVText { get; set; }

        /// <summary>
        /// Копка внизу - которая вызывает основную форму
        /// </summary>
        public bool ShowBottomButton { get; set; }

        /// <summary>
        /// Текст в BottomButton
        /// </summary>
        public string BottomButtonText { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int PVMaximumViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int PVValueViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int SPValueViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int PVMinimumViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int MVMaximumViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int CVValueViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int MVValueViewRow { get; set; }

        /// <summary>
        /// Номер строки в ProcessParameterTablePanel
        /// </summary>
        public int MVMinimumViewRow { get; set; }

        /// <summary>
        /// Сообщения для изменения ManualMode/AutoMode
        /// </summary>
        public ModeMessages ModeMessages { get; set; }

        /// <summary>
        /// Computed type flags, kept out of XML by XmlIgnore.
        /// </summary>
        [XmlIgnore]
        public override bool IsNone => false;

        [XmlIgnore]
        public override bool IsSPID => true;

        /// <summary>
        /// The body uses base members such as GroupIndicator, so they must already be set up when
        /// it runs.
        /// </summary>
        public SPID()
        {
            Name = "SPID";
            Description = "Описание величины";
            // GroupIndicator is dereferenced here, so the base must have created it before this
            // line. A null value would throw during construction.
            GroupIndicator.IsPidIndicator = true;
            // The mode codes here are 0, 1 and 2, one lower than the manual and automatic codes on
            // the pump and valve faceplates. Cascade mode is added as code 2.
            MANMode = new TextDiscreteState { IsEnabled = true, Text = "Ручной", Code = 0 };
            AUTOMode = new TextDiscreteState { IsEnabled = true, Text = "Автоматический", Code = 1 };
            CASMode = new TextDiscreteState { IsEnabled = true, Text = "Каскадный", Code = 2 };
            PVText = "(PV) Параметр";
            SPText = "(SP) Задание";
            MVText = "(MV) Положение";
            CVText = "(CV) Команда";

            // The button starts visible, and its text copies Name, so it reads "SPID".
            ShowBottomButton = true;
            BottomButtonText = Name;

            // The default rows run 0 to 7 with no repeats: PV maximum, PV value, SP value, PV
            // minimum, MV maximum, CV value, MV value and MV minimum, from top to bottom.
            PVMaximumViewRow = 0;
            PVValueViewRow = 1;
            SPValueViewRow = 2;
            PVMinimumViewRow = 3;
            MVMaximumViewRow = 4;
            CVValueViewRow = 5;
            MVValueViewRow = 6;
            MVMinimumViewRow = 7;
            // The change-value panel uses percent steps of 2.5, the same as the regulating valves.
            MaxPercentageStepInChangeValuePanel = 2.5;
            IsPercentageChangeValuePanel = true;
            // Only mode messages are created here; this type has no command message set.
            ModeMessages = new ModeMessages();
        }

        /// <summary>
        /// Returns the base list followed by the MVCAS and CV bindings, in sheet-column order 40
        /// then 41.
        /// </summary>
        public override List<TagBinding> GetAllBindings()
        {
            var tags = base.GetAllBindings();
            tags.Add(MVCASSource.GetBinding());
            tags.Add(CVSource.GetBinding());

            return tags;
        }

        public override BaseControlProcess Copy()
        {
            // Labels, the button flag and text, and all eight row numbers are assigned directly.
            // Mode messages are copied through their own Copy, and null stays null.
            // GroupIndicator.IsPidIndicator is not in the list, because the clone's own
            // constructor has already set it.
            var clone = new SPID
            {
                MVCASSource = MVCASSource,
                CVSource = CVSource,
                PVText = PVText,
                SPText = SPText,
                MVText = MVText,
                CVText = CVText,
                ShowBottomButton = ShowBottomButton,
                BottomButtonText = BottomButtonText,
                PVMaximumViewRow = PVMaximumViewRow,
                PVValueViewRow = PVValueViewRow,
                SPValueViewRow = SPValueViewRow,
                PVMinimumViewRow = PVMinimumViewRow,
                MVMaximumViewRow = MVMaximumViewRow,
                CVValueViewRow = CVValueViewRow,
                MVValueViewRow = MVValueViewRow,
                MVMinimumViewRow = MVMinimumViewRow,
                ModeMessages = ModeMessages?.Copy()
            };

            // CopyTo then fills in the base-class state on the clone.
            CopyTo(clone);

            return clone;
        }

        /// <summary>
        /// Returns the same literal the constructor gives Name, whatever Name later becomes.
        /// </summary>
        public override string ToString() => "SPID";
    }
}
