/*
 * Holds the configurable settings of an abstract valve item: three position colours, closed and
 * open limits with their enable flags, two tag sources, four command colours and three mode
 * descriptions, each mapped to a spreadsheet column by its attribute. The protected constructor
 * fills in defaults, and CopyTo pushes every setting onto another valve item before letting the
 * base class copy the shared part.
 */
using System;
using System.Windows.Media;

using Trainer.CustomAttributes;
using Trainer.Faceplates.Base;

namespace Trainer.Model.Item.Valves
{
    /// <summary>
    /// Модель элемента-задвижки: состояние (закрыт, промежуточное, открыт) по положению (основная привязка)
    /// и концевым границам, цвет команды по привязке MV, режим (дистанционный, местный, отключен) по привязке RMode.
    /// </summary>
    [Serializable]
    public abstract class ValveCmdStateItem : ModelFormItem
    {
        [XLSheetColumn(14, Header = "Цвет Закрыт")]
        public Color ClosedColor { get; set; }

        [XLSheetColumn(15, Header = "Цвет Промежуточное")]
        public Color IntermediateColor { get; set; }

        [XLSheetColumn(16, Header = "Цвет Открыт")]
        public Color OpenedColor { get; set; }

        /// <summary>
        /// The defaults are 2 and 98, and nothing here checks that the closed limit stays below the
        /// open one.
        /// </summary>
        [XLSheetColumn(17, Header = "Граница Закрыт")]
        public double CloseLimit { get; set; }

        [XLSheetColumn(18, Header = "Граница Открыт")]
        public double OpenLimit { get; set; }

        /// <summary>
        /// The constructor leaves both enable flags unset, so a new item starts with each of them
        /// false.
        /// </summary>
        [XLSheetColumn(19, Header = "Граница Закрыт включена")]
        public bool IsEnabledCloseLimit { get; set; }

        [XLSheetColumn(20, Header = "Граница Открыт включена")]
        public bool IsEnabledOpenLimit { get; set; }

        /// <summary>
        /// The two tag sources stay null until assigned and are copied as plain strings.
        /// </summary>
        [XLSheetColumn(21, Header = "Привязка MV"), Tag]
        public string MVSource { get; set; }

        [XLSheetColumn(22, Header = "Привязка RMode"), Tag]
        public string RModeSource { get; set; }

        [XLSheetColumn(23, Header = "Цвет команды Открыть")]
        public Color OpenCommandColor { get; set; }

        [XLSheetColumn(24, Header = "Цвет команды Закрыть")]
        public Color CloseCommandColor { get; set; }

        [XLSheetColumn(25, Header = "Цвет команды Стоп")]
        public Color StopCommandColor { get; set; }

        [XLSheetColumn(26, Header = "Цвет Отключен")]
        public Color DetachCommandColor { get; set; }

        /// <summary>
        /// The three mode entries use ranges starting at columns 27, 30 and 33, after the single
        /// columns end at 26.
        /// </summary>
        [XLSheetColumnsRange(1, 27, Header = "RemoteMode")]
        public TextDiscreteState RemoteMode { get; set; }

        [XLSheetColumnsRange(2, 30, Header = "LocalMode")]
        public TextDiscreteState LocalMode { get; set; }

        [XLSheetColumnsRange(3, 33, Header = "DetachMode")]
        public TextDiscreteState DetachMode { get; set; }

        protected ValveCmdStateItem()
        {
            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Green;
            CloseLimit = 2;
            OpenLimit = 98;
            OpenCommandColor = Colors.Green;
            CloseCommandColor = Colors.Black;
            StopCommandColor = Colors.Gray;
            DetachCommandColor = Colors.LightGray;
            // Every mode starts enabled, with codes 0, 1 and 3 and its own caption.
            RemoteMode = new TextDiscreteState { IsEnabled = true, Text = "Дист", Code = 0 };
            LocalMode = new TextDiscreteState { IsEnabled = true, Text = "Местный", Code = 1 };
            DetachMode = new TextDiscreteState { IsEnabled = true, Text = "Откл. из техпроц", Code = 3 };
        }

        public override void CopyTo(ModelFormItem item)
        {
            // The valve settings are copied only when the target is a valve item; any other item
            // gets just the base part.
            if (item is ValveCmdStateItem valve)
            {
                valve.ClosedColor = ClosedColor;
                valve.IntermediateColor = IntermediateColor;
                valve.OpenedColor = OpenedColor;
                valve.CloseLimit = CloseLimit;
                valve.OpenLimit = OpenLimit;
                valve.IsEnabledCloseLimit = IsEnabledCloseLimit;
                valve.IsEnabledOpenLimit = IsEnabledOpenLimit;
                valve.MVSource = MVSource;
                valve.RModeSource = RModeSource;
                valve.OpenCommandColor = OpenCommandColor;
                valve.CloseCommandColor = CloseCommandColor;
                valve.StopCommandColor = StopCommandColor;
                valve.DetachCommandColor = DetachCommandColor;
                // The modes take the result of Copy() instead of the source's own references.
                valve.RemoteMode = RemoteMode.Copy();
                valve.LocalMode = LocalMode.Copy();
                valve.DetachMode = DetachMode.Copy();
            }
            // The base copy runs last and for every target, valve or not.
            base.CopyTo(item);
        }
    }
}
