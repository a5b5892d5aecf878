/*
 * Serializable model of the second electro valve: the valve base plus four text colours and a
 * display variant. Three of the text colours belong to the closed, intermediate and opened states,
 * and the fourth is used in detached mode. The constructor sets the default palette, limits, size,
 * name and variant. The item lazily owns its view model, saves itself as XML and copies itself,
 * with the four text colours tagged with XLSheetColumn numbers 43 to 46 in order.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Valves;
using Trainer.Model.Item.Library.ElectroValve02.ViewModel;
using Trainer.CustomAttributes;
using Shared.Other;

namespace Trainer.Model.Item.Library.ElectroValve02
{
    /// <summary>
    /// Представляет элемент, задвижку с электроприводом и командами «Открыть», «Закрыть», «Стоп».
    /// </summary>
    [Serializable]
    public sealed class ElectroValve02Item : ValveCmdStateItem
    {
        /// <summary>
        /// Наименование элемента.
        /// </summary>
        public const string DESCRIPTION = "Electro Valve 02";

        #region Public properties.
        [XmlIgnore]
        public override string ItemName { get; } = DESCRIPTION;

        /// <summary>
        /// Цвет текста «Закрыт».
        /// </summary>
        [XLSheetColumn(43, Header = "Цвет текста Закрыт")]
        public Color ClosedTextColor { get; set; }

        /// <summary>
        /// Цвет текста «Промежуточное».
        /// </summary>
        [XLSheetColumn(44, Header = "Цвет текста Промежуточное")]
        public Color IntermediateTextColor { get; set; }

        /// <summary>
        /// Цвет текста «Открыт».
        /// </summary>
        [XLSheetColumn(45, Header = "Цвет текста Открыт")]
        public Color OpenedTextColor { get; set; }

        /// <summary>
        /// Цвет текста «Отключен».
        /// </summary>
        [XLSheetColumn(46, Header = "Цвет текста Отключен")]
        public Color DetachedTextColor { get; set; }

        /// <summary>
        /// Вариант отображения.
        /// </summary>
        public int Variant { get; set; } //1
        #endregion

        #region Private fields.
        [XmlIgnore]
        private IFormItemViewModel _viewModel;
        #endregion

        #region Constructor.
        public ElectroValve02Item()
        {
            // Default fills are black for closed, yellow for intermediate and lime for opened;
            // each text colour set below differs from its state's fill.
            ClosedColor = Colors.Black;
            IntermediateColor = Colors.Yellow;
            OpenedColor = Colors.Lime;

            ClosedTextColor = Colors.Yellow;
            IntermediateTextColor = Colors.Black;
            OpenedTextColor = Colors.Black;
            DetachedTextColor = Colors.Black;

            // Every new item starts with limits of 2 and 98, the same numbers the design-time view
            // model shows.
            CloseLimit = 2;
            OpenLimit = 98;

            ItemSize = new Size(75, 85);

            Name = ItemName;

            Variant = 1;
        }
        #endregion

        #region Public methods.
        [XmlIgnore]
        public override IFormItemViewModel ViewModel
        {
            // Built on first access and then cached; the setter replaces the cached instance, and
            // assigning null makes the next read build a new one.
            get => _viewModel ?? (_viewModel = new ElectroValve02ViewModel(this));
            set => _viewModel = value;
        }

        public override void Save()
        {
            // Without a file name nothing is written and no error is raised; the item is
            // serialized under the base ModelFormItem type.
            if (!string.IsNullOrEmpty(this.FileName))
            {
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), this.FileName);
            }
        }

        public override ModelFormItem Copy()
        {
            // The four text colours and Variant are declared on this type, so they are copied
            // explicitly here; everything else is left to CopyTo.
            var target = new ElectroValve02Item()
            {
                ClosedTextColor = ClosedTextColor,
                IntermediateTextColor = IntermediateTextColor,
                OpenedTextColor = OpenedTextColor,
                DetachedTextColor = DetachedTextColor,

                Variant = Variant,
            };

            CopyTo(target);
            return target;
        }
        #endregion
    }
}
