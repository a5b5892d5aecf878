/*
 * Keeps a two-state switch view model in step with its model. The On and Off colors are read from
 * and written to the wrapped ModelFormSwitchItem, while the current state is held only in the view
 * model. Init, ResetState and a read of the main binding all change the state through
 * ItemSwitchState, and that setter also picks ItemColor, so the displayed color follows the state.
 */
using System;
using System.Windows.Media;

using Trainer.CustomEventArgs;
using Trainer.Model.Item.Interfaces;

namespace Trainer.Model.Item.ViewModel
{
    /// <summary>
    /// Модель представления элемента-переключателя: ненулевое значение основной привязки — «Вкл» (OnColor),
    /// ноль — «Выкл» (OffColor).
    /// </summary>
    public class FormSwitchItemViewModel : FormItemViewModel, IFormSwitchItemViewModel
    {
        protected readonly ModelFormSwitchItem _modelSwitchItem;
        protected SwitchState _itemSwitchState;

        public FormSwitchItemViewModel(ModelFormSwitchItem modelSwitchItem) : base(modelSwitchItem)
        {
            _modelSwitchItem = modelSwitchItem ?? throw new ArgumentNullException(nameof(modelSwitchItem));
        }

        public virtual Color OnColor
        {
            get => _modelSwitchItem.OnColor;
            set
            {
                _modelSwitchItem.OnColor = value;
                OnPropertyChanged(nameof(OnColor));
            }
        }

        public virtual Color OffColor
        {
            get => _modelSwitchItem.OffColor;
            set
            {
                _modelSwitchItem.OffColor = value;
                OnPropertyChanged(nameof(OffColor));
            }
        }

        public virtual SwitchState ItemSwitchState
        {
            get => _itemSwitchState;
            set
            {
                SetValue(ref _itemSwitchState, value);
                // ItemColor is assigned on every call to this setter, using the On or Off color
                // current at that moment.
                ItemColor = _itemSwitchState == SwitchState.On ? OnColor : OffColor;
            }
        }

        /// <summary>
        /// Ставит состояние по текущему значению основной привязки.
        /// </summary>
        protected void Init()
        {
            // An unset binding counts as Off, and a set one is On for any nonzero integer, such as
            // 2 or -1. The constructor doesn't call this, so derived classes decide when the state
            // first follows the binding.
            ItemSwitchState = MainBinding.IsSet && MainBinding.ToInt() != 0 ? SwitchState.On : SwitchState.Off;
        }

        public override void ResetState()
        {
            base.ResetState();
            ItemSwitchState = SwitchState.Off;
        }

        protected override void MainBindingReadedHandler(object sender, ValueReadedEventArgs args)
        {
            // Replaces the base handler without calling it, and any nonzero read value switches
            // the item On.
            ItemSwitchState = args.ToInt() != 0 ? SwitchState.On : SwitchState.Off;
        }
    }
}
