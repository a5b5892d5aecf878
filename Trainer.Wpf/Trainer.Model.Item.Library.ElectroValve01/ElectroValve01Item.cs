/*
 * Serializable model of the first electro valve: size, name and display-variant defaults on top of
 * the valve base type, plus lazy view-model creation, XML saving and copying. The item owns its
 * view model and creates it on first read, passing itself so the view model edits this same
 * instance. Variant is the only data this type adds to what is saved, since ItemName and the
 * view-model field are marked XmlIgnore.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ElectroValve01.ViewModel;
using Trainer.Model.Item.Valves;
using Shared.Other;

namespace Trainer.Model.Item.Library.ElectroValve01
{
    /// <summary>
    /// Представляет элемент, задвижку с электроприводом и командами «Открыть», «Закрыть», «Стоп».
    /// </summary>
    [Serializable]
    public sealed class ElectroValve01Item : ValveCmdStateItem
    {
        /// <summary>
        /// Наименование элемента.
        /// </summary>
        public const string DESCRIPTION = "Electro Valve 01";

        #region Public properties.
        [XmlIgnore]
        public override string ItemName { get; } = DESCRIPTION;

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
        public ElectroValve01Item()
        {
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
            get => _viewModel ?? (_viewModel = new ElectroValve01ViewModel(this));
            set => _viewModel = value;
        }

        public override void Save()
        {
            // Without a file name nothing is written and no error is raised.
            if (!string.IsNullOrEmpty(this.FileName))
            {
                // The item is serialized under the base ModelFormItem type.
                SerializeHelperXML.Serialize(this, typeof(ModelFormItem), this.FileName);
            }
        }

        public override ModelFormItem Copy()
        {
            var target = new ElectroValve01Item()
            {
                Variant = Variant,
            };

            // Only Variant is set in the initializer; all remaining state is left to CopyTo on the
            // fresh target.
            CopyTo(target);
            return target;
        }
        #endregion
    }
}
