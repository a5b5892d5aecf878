/*
 * Holds the settings shared by every faceplate kind: descriptive text, tag binding sources, mode
 * states, command colors and texts, and change-value panel limits. Each of these is mapped to
 * spreadsheet columns by XLSheetColumn or XLSheetColumnsRange. Derived faceplates are registered
 * with XmlInclude so the serializer can read and write them through this base type. Virtual Is*
 * flags identify the concrete kind: GetFaceplateType reads them, and GetFaceplate goes the other
 * way, from a FaceplateTypes value to a new default instance. Copy and CopyTo duplicate the shared
 * members, and derived Copy overrides call CopyTo to finish their own copies.
 */
namespace Trainer.Faceplates.Base
{
    using DataAccess.CommonBinding.Extensions;
    using GroupIndicator;
    using Shared.Reflection.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Windows;
    using System.Windows.Media;
    using Trainer.CustomAttributes;
    using Faceplates.Base.ViewModel;

    /// <summary>
    /// Each derived type serialized through a BaseControlProcess reference must appear in this
    /// list, otherwise XmlSerializer rejects it as a type it did not expect.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(MonAnSControl))]
    [XmlInclude(typeof(ElectroValve01Control))]
    [XmlInclude(typeof(ElectroValve02Control))]
    [XmlInclude(typeof(RegValve01Control))]
    [XmlInclude(typeof(RegValve02Control))]
    [XmlInclude(typeof(SPID))]
    [XmlInclude(typeof(Pump01Faceplate))]
    [XmlInclude(typeof(Pump02Faceplate))]
    [XmlInclude(typeof(AVO01Faceplate))]
    [XmlInclude(typeof(CustomValve01Faceplate))]
    [XmlInclude(typeof(Louvers01Faceplate))]
    public class BaseControlProcess
    {
        /// <summary>
        /// Single columns 1 to 9 come first. The derived faceplates shown continue at column 40,
        /// after this class's last column, 39.
        /// </summary>
        [XLSheetColumn(1, Header = "Параметр")]
        public string Name { get; set; }

        [XLSheetColumn(2, Header = "Описание")]
        public string Description { get; set; }

        public GroupIndicatorModel GroupIndicator { get; set; }

        [XLSheetColumn(3, Header = "IsModeChangable")]
        public bool IsModeChangable { get; set; }

        [XLSheetColumn(4, Header = "IsEnabledAlarmsLog")]
        public bool IsEnabledAlarmsLog { get; set; }

        /// <summary>
        /// Members marked Tag hold binding source strings. Every Tag-marked property of this class
        /// is also listed in GetAllBindings, so a new one has to be added there as well.
        /// </summary>
        [XLSheetColumn(5, Header = "PV"), Tag]
        public string PVSource { get; set; }

        [XLSheetColumn(6, Header = "SV"), Tag]
        public string SVSource { get; set; }

        [XLSheetColumn(7, Header = "MV"), Tag]
        public string MVSource { get; set; }

        [XLSheetColumn(8, Header = "MD"), Tag]
        public string MDSource { get; set; }

        [XLSheetColumn(9, Header = "MOS"), Tag]
        public string MOSSource { get; set; }

        /// <summary>
        /// The range starts 10, 13 and 16 are three apart, and the next single column after CAS is
        /// 19. The later ranges at 28, 31 and 34 keep the same spacing and end before column 37.
        /// </summary>
        [XLSheetColumnsRange(2, 10, Header = "MAN")]
        public TextDiscreteState MANMode { get; set; }

        [XLSheetColumnsRange(3, 13, Header = "AUTO")]
        public TextDiscreteState AUTOMode { get; set; }

        [XLSheetColumnsRange(4, 16, Header = "CAS")]
        public TextDiscreteState CASMode { get; set; }

        [XLSheetColumn(19, Header = "OpenCommandColor")]
        public Color OpenCommandColor { get; set; }

        [XLSheetColumn(20, Header = "CloseCommandColor")]
        public Color CloseCommandColor { get; set; }

        [XLSheetColumn(21, Header = "StopCommandColor")]
        public Color StopCommandColor { get; set; }

        [XLSheetColumn(22, Header = "DetachCommandColor")]
        public Color DetachCommandColor { get; set; }

        [XLSheetColumn(23, Header = "OpeningText")]
        public string OpeningText { get; set; }

        [XLSheetColumn(24, Header = "ClosingText")]
        public string ClosingText { get; set; }

        [XLSheetColumn(25, Header = "StoppingText")]
        public string StoppingText { get; set; }

        [XLSheetColumn(26, Header = "NoCommandText")]
        public string NoCommandText { get; set; }

        [XLSheetColumn(27, Header = "Привязка RMode"), Tag]
        public string RModeSource { get; set; }

        /// <summary>
        /// Remote, Local and Detach use codes 0, 1 and 3. These are separate from the MAN, AUTO and
        /// CAS codes 1, 2 and 3 set in the constructor.
        /// </summary>
        [XLSheetColumnsRange(5, 28, Header = "RemoteMode")]
        public TextDiscreteState RemoteMode { get; set; }

        [XLSheetColumnsRange(6, 31, Header = "LocalMode")]
        public TextDiscreteState LocalMode { get; set; }

        [XLSheetColumnsRange(7, 34, Header = "DetachMode")]
        public TextDiscreteState DetachMode { get; set; }

        [XLSheetColumn(37, Header = "Привязка OUT"), Tag]
        public string OutSource { get; set; }

        public double MaxPercentageStepInChangeValuePanel { get; set; }

        public bool IsPercentageChangeValuePanel { get; set; }

        [XLSheetColumn(38, Header = "Привязка BlockCommand"), Tag]
        public string BlockCommandSource { get; set; }

        [XLSheetColumn(39, Header = "Привязка Power"), Tag]
        public string PowerSource { get; set; }

        /// <summary>
        /// Runtime-only member: XmlIgnore keeps it out of the XML, and neither Copy nor CopyTo
        /// carries it to the new object.
        /// </summary>
        [XmlIgnore]
        public BaseControlProcessViewModel ViewModel { get; set; }


        /// <summary>
        /// Creates the group indicator and all six mode states, so Copy and CopyTo can call Copy on
        /// them without null checks. CAS is the only mode created disabled.
        /// </summary>
        public BaseControlProcess()
        {
            GroupIndicator = new GroupIndicatorModel();
            IsModeChangable = true;
            IsEnabledAlarmsLog = true;

            MANMode = new TextDiscreteState() { IsEnabled = true, Text = "MAN", Code = 1 };
            AUTOMode = new TextDiscreteState() { IsEnabled = true, Text = "AUTO", Code = 2 };
            CASMode = new TextDiscreteState() { IsEnabled = false, Text = "CAS", Code = 3 };

            OpenCommandColor = Colors.Green;
            CloseCommandColor = Colors.Black;
            StopCommandColor = Colors.Gray;
            DetachCommandColor = Colors.LightGray;

            OpeningText = "Открытие";
            ClosingText = "Закрытие";
            StoppingText = "Останов";
            NoCommandText = "Нет команды";

            RemoteMode = new TextDiscreteState() { IsEnabled = true, Text = "Дист", Code = 0 };
            LocalMode = new TextDiscreteState() { IsEnabled = true, Text = "Местный", Code = 1 };
            DetachMode = new TextDiscreteState() { IsEnabled = true, Text = "Откл. из техпроц", Code = 3 };

            MaxPercentageStepInChangeValuePanel = 2.5;
        }

        /// <summary>
        /// The base is the only kind here reporting IsNone. Each derived faceplate shown overrides
        /// it to false and sets exactly one kind flag to true.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsNone => true;

        [XmlIgnore]
        public virtual bool IsSPID => false;

        [XmlIgnore]
        public virtual bool IsAnalog => false;

        [XmlIgnore]
        public virtual bool IsElectroValve01 => false;

        [XmlIgnore]
        public virtual bool IsElectroValve02 => false;

        [XmlIgnore]
        public virtual bool IsRegValve01 => false;

        [XmlIgnore]
        public virtual bool IsRegValve02 => false;

        [XmlIgnore]
        public virtual bool IsDiscrete => false;

        [XmlIgnore]
        public virtual bool IsPump01 => false;

        [XmlIgnore]
        public virtual bool IsPump02 => false;

        [XmlIgnore]
        public virtual bool IsAVO01 => false;

        [XmlIgnore]
        public virtual bool IsCustomValve01 => false;

        [XmlIgnore]
        public virtual bool IsLouvers01 => false;

        /// <summary>
        /// Returns the nine base bindings in a fixed order. The overrides shown append their own
        /// bindings to this list, so the base entries come first.
        /// </summary>
        public virtual List<DataAccess.CommonBinding.TagBinding> GetAllBindings()
        {
            return new List<DataAccess.CommonBinding.TagBinding>()
            {
                PVSource.GetBinding(),
                SVSource.GetBinding(),
                MVSource.GetBinding(),
                MDSource.GetBinding(),
                MOSSource.GetBinding(),
                RModeSource.GetBinding(),
                OutSource.GetBinding(),
                BlockCommandSource.GetBinding(),
                PowerSource.GetBinding(),
            };
        }

        /// <summary>
        /// Finds subclasses through the Types helper and keeps only created objects that are
        /// BaseControlProcess instances. A null result fails the pattern match and is not added.
        /// </summary>
        public static List<BaseControlProcess> GetAllControlProcessTypes()
        {
            var result = new List<BaseControlProcess>();
            var controlProcessTypes = Types.GetAllSubclassOf(typeof(BaseControlProcess));
            foreach (var type in controlProcessTypes)
            {
                if (Types.GetInstanceOf(type) is BaseControlProcess controlProcess)
                    result.Add(controlProcess);
            }
            return result;
        }

        /// <summary>
        /// Builds a plain BaseControlProcess when called on a derived object that does not override
        /// it. Strings and Color structs are assigned directly, while the group indicator and the
        /// six mode states are duplicated through their own Copy. A null in any of those seven
        /// throws NullReferenceException here.
        /// </summary>
        public virtual BaseControlProcess Copy()
        {
            return new BaseControlProcess()
            {
                Name = Name,
                Description = Description,
                GroupIndicator = this.GroupIndicator.Copy(),
                IsModeChangable = IsModeChangable,
                IsEnabledAlarmsLog = IsEnabledAlarmsLog,
                PVSource = PVSource,
                SVSource = SVSource,
                MVSource = MVSource,
                MDSource = MDSource,
                MOSSource = MOSSource,
                MANMode = MANMode.Copy(),
                AUTOMode = AUTOMode.Copy(),
                CASMode = CASMode.Copy(),
                OpenCommandColor = OpenCommandColor,
                CloseCommandColor = CloseCommandColor,
                StopCommandColor = StopCommandColor,
                DetachCommandColor = DetachCommandColor,
                OpeningText = OpeningText,
                ClosingText = ClosingText,
                StoppingText = StoppingText,
                NoCommandText = NoCommandText,
                RModeSource = RModeSource,
                RemoteMode = RemoteMode.Copy(),
                LocalMode = LocalMode.Copy(),
                DetachMode = DetachMode.Copy(),
                OutSource = OutSource,
                MaxPercentageStepInChangeValuePanel = MaxPercentageStepInChangeValuePanel,
                IsPercentageChangeValuePanel = IsPercentageChangeValuePanel,
                BlockCommandSource = BlockCommandSource,
                PowerSource = PowerSource,
            };
        }
        /// <summary>
        /// Writes the same member list as Copy into an existing object, so the two must be changed
        /// together when a shared member is added. Derived Copy overrides call this after their
        /// initializer, so it overwrites any inherited value set there or by the constructor. The
        /// target's ViewModel and derived-only members are left untouched.
        /// </summary>
        public virtual void CopyTo(BaseControlProcess faceplate)
        {
            faceplate.Name = Name;
            faceplate.Description = Description;
            faceplate.GroupIndicator = this.GroupIndicator.Copy();
            faceplate.IsModeChangable = IsModeChangable;
            faceplate.IsEnabledAlarmsLog = IsEnabledAlarmsLog;
            faceplate.PVSource = PVSource;
            faceplate.SVSource = SVSource;
            faceplate.MVSource = MVSource;
            faceplate.MDSource = MDSource;
            faceplate.MOSSource = MOSSource;
            faceplate.MANMode = MANMode.Copy();
            faceplate.AUTOMode = AUTOMode.Copy();
            faceplate.CASMode = CASMode.Copy();
            faceplate.OpenCommandColor = OpenCommandColor;
            faceplate.CloseCommandColor = CloseCommandColor;
            faceplate.StopCommandColor = StopCommandColor;
            faceplate.DetachCommandColor = DetachCommandColor;
            faceplate.OpeningText = OpeningText;
            faceplate.ClosingText = ClosingText;
            faceplate.StoppingText = StoppingText;
            faceplate.NoCommandText = NoCommandText;
            faceplate.RModeSource = RModeSource;
            faceplate.RemoteMode = RemoteMode.Copy();
            faceplate.LocalMode = LocalMode.Copy();
            faceplate.DetachMode = DetachMode.Copy();
            faceplate.OutSource = OutSource;
            faceplate.MaxPercentageStepInChangeValuePanel = MaxPercentageStepInChangeValuePanel;
            faceplate.IsPercentageChangeValuePanel = IsPercentageChangeValuePanel;
            faceplate.BlockCommandSource = BlockCommandSource;
            faceplate.PowerSource = PowerSource;
        }

        /// <summary>
        /// Maps a kind to a fresh default instance. None and any value not listed fall to the
        /// default arm and get a plain BaseControlProcess.
        /// </summary>
        public static BaseControlProcess GetFaceplate(FaceplateTypes faceplateType)
        {
            return faceplateType switch
            {
                FaceplateTypes.MonAnS => new MonAnSControl(),
                FaceplateTypes.ElectroValve01 => new ElectroValve01Control(),
                FaceplateTypes.ElectroValve02 => new ElectroValve02Control(),
                FaceplateTypes.RegValve01 => new RegValve01Control(),
                FaceplateTypes.RegValve02 => new RegValve02Control(),
                FaceplateTypes.SPID => new SPID(),
                FaceplateTypes.Pump01 => new Pump01Faceplate(),
                FaceplateTypes.Pump02 => new Pump02Faceplate(),
                FaceplateTypes.AVO01 => new AVO01Faceplate(),
                FaceplateTypes.CustomValve01 => new CustomValve01Faceplate(),
                FaceplateTypes.Louvers01 => new Louvers01Faceplate(),
                _ => new BaseControlProcess()
            };
        }

        /// <summary>
        /// Checks the flags in a fixed order and returns the first one that is true, so the order
        /// decides the result if an object ever reports two kinds; with no flag set it returns
        /// None. For an AVO01Faceplate only IsAVO01 is true, so the result is AVO01, the same value
        /// GetFaceplate used to create it.
        /// </summary>
        public FaceplateTypes GetFaceplateType()
        {
            if (IsAnalog) return FaceplateTypes.MonAnS;
            if (IsElectroValve01) return FaceplateTypes.ElectroValve01;
            if (IsElectroValve02) return FaceplateTypes.ElectroValve02;
            if (IsRegValve01) return FaceplateTypes.RegValve01;
            if (IsRegValve02) return FaceplateTypes.RegValve02;
            if (IsSPID) return FaceplateTypes.SPID;
            if (IsPump01) return FaceplateTypes.Pump01;
            if (IsPump02) return FaceplateTypes.Pump02;
            if (IsAVO01) return FaceplateTypes.AVO01;
            if (IsCustomValve01) return FaceplateTypes.CustomValve01;
            if (IsLouvers01) return FaceplateTypes.Louvers01;

            return FaceplateTypes.None;
        }

        /// <summary>
        /// Fixed label; the derived faceplates shown return their DESCRIPTION constant instead.
        /// </summary>
        public override string ToString()
        {
            return "Base";
        }
    }
}
