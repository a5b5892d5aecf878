/*
 * Runtime view model that binds the first electro valve item to the UI and keeps the chosen
 * display variant and the item's stored Variant number in step. Variant reads and writes the item
 * directly, while SelectedVariant holds the chosen list entry and pushes its number back into the
 * item whenever a non-null entry is set. The constructor has to assign _model before matching the
 * selection, because that lookup reads Variant through the item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;
using Trainer.Model.Item.Valves.ViewModel;

namespace Trainer.Model.Item.Library.ElectroValve01.ViewModel
{
    /// <summary>
    /// ViewModel для ElectroValve01Item.
    /// </summary>
    public sealed class ElectroValve01ViewModel : ValveCmdStateItemViewModel
    {
        #region Private fields.
        private readonly ElectroValve01Item _model;
        private ElectroValve01VariantViewModel _selectedVariant;
        #endregion

        #region Public properties.
        public int Variant
        {
            get => _model.Variant;
            set
            {
                _model.Variant = value;
                OnPropertyChanged(nameof(Variant));
            }
        }

        public List<ElectroValve01VariantViewModel> Variants { get; private set; }

        /// <summary>
        /// Выбранный клиентом вариант отображения.
        /// </summary>
        public ElectroValve01VariantViewModel SelectedVariant
        {
            get => _selectedVariant;
            set
            {
                _selectedVariant = value;
                OnPropertyChanged(nameof(SelectedVariant));
                // A null selection, for example when the stored number is 7 and no list entry
                // matches, leaves the item's Variant untouched.
                if (_selectedVariant != null)
                    Variant = _selectedVariant.Variant;
            }
        }
        #endregion

        #region Constructor.
        public ElectroValve01ViewModel(ElectroValve01Item model) : base(model)
        {
            _model = model ?? throw new ArgumentNullException("ElectroValve01ViewModel argument model is null.");

            Variants = ElectroValve01VariantViewModel.GetVariants();
            SelectedVariant = Variants.FirstOrDefault(variant => variant.Variant == Variant);

            InitState();
            InitCommand();
        }
        #endregion

        #region Base class methods.
        public override BaseFormItemViewModel Copy()
        {
            // The item is copied first and a new view model wraps the copy, so the new view model
            // edits a separate item.
            return new ElectroValve01ViewModel(_model.Copy() as ElectroValve01Item);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory part of formFileName is used, so the new item is placed in the
            // folder that holds the form file.
            return ModelFormItem.New<ElectroValve01Item>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _model.ItemName;
        }
        #endregion
    }
}
