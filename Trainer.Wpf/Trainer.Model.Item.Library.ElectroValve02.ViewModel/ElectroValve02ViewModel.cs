/*
 * Runtime view model for the second electro valve that adds per-state text colours to the valve
 * base and keeps them consistent with the fill colour. The text colour properties and Variant pass
 * straight through to the item, while CurrentStateTextColor exists only in the view model.
 * SwitchValveState and ResetState set fill and text colours together from the valve state. The
 * SelectedRMode override switches both to the detached colours when detach mode is chosen and
 * calls the initialisers again when any other mode is chosen. While detached, state changes are
 * still recorded but do not repaint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;
using Trainer.Model.Valves;
using Trainer.Model.Item.Valves.ViewModel;

namespace Trainer.Model.Item.Library.ElectroValve02.ViewModel
{
    /// <summary>
    /// ViewModel для ElectroValve02Item.
    /// </summary>
    public sealed class ElectroValve02ViewModel : ValveCmdStateItemViewModel
	{
        #region Private fields.
        private readonly ElectroValve02Item _model;
        private ElectroValve02VariantViewModel _selectedVariant;
        #endregion

        #region Public properties.
        public Color ClosedTextColor
        {
            get => _model.ClosedTextColor;
            set
            {
                _model.ClosedTextColor = value;
                OnPropertyChanged(nameof(ClosedTextColor));
            }
        }

        public Color IntermediateTextColor
        {
            get => _model.IntermediateTextColor;
            set
            {
                _model.IntermediateTextColor = value;
                OnPropertyChanged(nameof(IntermediateTextColor));
            }
        }

        public Color OpenedTextColor
        {
            get => _model.OpenedTextColor;
            set
            {
                _model.OpenedTextColor = value;
                OnPropertyChanged(nameof(OpenedTextColor));
            }
        }

        public Color DetachedTextColor
        {
            get => _model.DetachedTextColor;
            set
            {
                _model.DetachedTextColor = value;
                OnPropertyChanged(nameof(DetachedTextColor));
            }
        }
        public int Variant
        {
            get => _model.Variant;
            set
            {
                _model.Variant = value;
                OnPropertyChanged(nameof(Variant));
            }
        }

        public List<ElectroValve02VariantViewModel> Variants { get; private set; }

        /// <summary>
        /// Выбранный клиентом вариант отображения.
        /// </summary>
        public ElectroValve02VariantViewModel SelectedVariant
        {
            get => _selectedVariant;
            set
            {
                _selectedVariant = value;
                OnPropertyChanged(nameof(SelectedVariant));
                if (_selectedVariant != null)
                    Variant = _selectedVariant.Variant;
            }
        }

        public override TextDiscreteStateViewModel SelectedRMode
        {
            get => _selectedRMode;
            set
            {
                // Assigning the mode that is already selected does nothing, so no notices are
                // raised and no colours are reset.
                if (value != _selectedRMode)
                {
                    SetValue(ref _selectedRMode, value, nameof(SelectedRMode));
                    // The three mode flags are derived from the selected mode, so bindings to them
                    // are told they changed.
                    OnPropertyChanged(nameof(IsRemoteModeSelected));
                    OnPropertyChanged(nameof(IsLocalModeSelected));
                    OnPropertyChanged(nameof(IsDetachModeSelected));

                    if (IsDetachModeSelected)
                    {
                        // In detach mode the state fill and the command colour both take
                        // DetachCommandColor and the text takes DetachedTextColor, overriding
                        // whatever the valve state showed.
                        CurrentStateColor = DetachCommandColor;
                        CurrentStateTextColor = DetachedTextColor;
                        CurrentCommandColor = DetachCommandColor;
                    }
                    else
                    {
                        // Choosing any mode other than detach calls InitState and InitCommand
                        // again instead of restoring colours here.
                        InitState();
                        InitCommand();
                    }
                }
            }
        }

        public Color CurrentStateTextColor
        {
            get => _currentStateTextColor;
            private set
            {
                _currentStateTextColor = value;
                OnPropertyChanged(nameof(CurrentStateTextColor));
            }
        }
        /// <summary>
        /// Stays black until the editor path, a reset or a state switch assigns a text colour.
        /// </summary>
        private Color _currentStateTextColor = Colors.Black;
        #endregion

        #region Constructor.
        public ElectroValve02ViewModel(ElectroValve02Item model) : base(model)
        {
            // Must be set before the variant lookup below, which reads Variant through the item.
            _model = model ?? throw new ArgumentNullException("ElectroValve02ViewModel argument model is null.");

            Variants = ElectroValve02VariantViewModel.GetVariants();
            SelectedVariant = Variants.FirstOrDefault(variant => variant.Variant == Variant);

            // Outside the editor this step is skipped and the text colour keeps its initial black.
            if (BaseViewModel.UsedInEditor)
                CurrentStateTextColor = ClosedTextColor;

            InitState();
            InitCommand();
        }
        #endregion

        #region Public methods.
        public override void ResetState()
        {
            // The base reset runs first, then the text colour becomes ClosedTextColor.
            base.ResetState();
            CurrentStateTextColor = ClosedTextColor;
        }

        protected override void SwitchValveState(ValveStates processingState)
        {
            // The state is stored before the mode check, so it stays current even while colours
            // are frozen in detach mode.
            SetValue(ref _currentState, processingState, nameof(CurrentState));

            if (!IsDetachModeSelected)
            {
                // With the item's default colours, Opened gives a lime fill with black text and
                // Closed gives a black fill with yellow text.
                switch (processingState)
                {
                    case ValveStates.Closed:
                        CurrentStateColor = ClosedColor;
                        CurrentStateTextColor = ClosedTextColor;
                        break;

                    case ValveStates.Opened:
                        CurrentStateColor = OpenedColor;
                        CurrentStateTextColor = OpenedTextColor;
                        break;

                    case ValveStates.Intermediate:
                        CurrentStateColor = IntermediateColor;
                        CurrentStateTextColor = IntermediateTextColor;
                        break;

                    // Any state other than the three listed falls back to the intermediate
                    // colours.
                    default:
                        CurrentStateColor = IntermediateColor;
                        CurrentStateTextColor = IntermediateTextColor;
                        break;
                }
            }
        }
        #endregion

        #region Base class methods.
        public override BaseFormItemViewModel Copy()
        {
            // The item is copied first and a new view model wraps the copy, so the new view model
            // edits a separate item.
            return new ElectroValve02ViewModel(_model.Copy() as ElectroValve02Item);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory part of formFileName is used, so the new item is placed in the
            // folder that holds the form file.
            return ModelFormItem.New<ElectroValve02Item>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return _model.ItemName;
        }
        #endregion
    }
}
