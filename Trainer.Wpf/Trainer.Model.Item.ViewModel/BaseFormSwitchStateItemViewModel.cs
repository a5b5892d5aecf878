/*
 * Form item with colors and tag bindings for four conditions (on, off, switching on and switching
 * off), plus a switch state and a switch-change state. The constructor sets default colors and
 * empty bindings. Copy clones all of them before CopyTo copies the base fields.
 */
using DataAccess.CommonBinding.ViewModel;
using Trainer.Model.Item.Interfaces;
using System.Windows;
using System.Windows.Media;

namespace Trainer.Model.Item.ViewModel
{
    public class BaseFormSwitchStateItemViewModel : BaseFormItemViewModel, IFormSwitchStateItemViewModel
    {
        public virtual Color ColorOn { get; set; }
        public virtual Color ColorOff { get; set; }
        public virtual Color ColorSwitchOn { get; set; }
        public virtual Color ColorSwitchOff { get; set; }

        public virtual TagBindingViewModel BindingOn { get; set; }
        public virtual TagBindingViewModel BindingOff { get; set; }
        public virtual TagBindingViewModel BindingSwitchOn { get; set; }
        public virtual TagBindingViewModel BindingSwitchOff { get; set; }

        public virtual SwitchState ItemSwitchState { get; set; }
        /// <summary>
        /// Copied together with ItemSwitchState, so a clone keeps both values of its source.
        /// </summary>
        public virtual SwitchChangeState ItemSwitchChangeState { get; set; }

        public BaseFormSwitchStateItemViewModel() : base()
        {
            ColorOn = Colors.Green;
            ColorOff = Colors.Black;
            // Both switching colors default to yellow, so the two transitions look the same until
            // one of them is changed.
            ColorSwitchOn = Colors.Yellow;
            ColorSwitchOff = Colors.Yellow;

            // Every binding starts non-null. Copy duplicates each one through its own Copy method,
            // and a null binding stays null on the clone.
            MainBinding = new TagBindingViewModel(string.Empty);
            BindingOn = new TagBindingViewModel(string.Empty);
            BindingOff = new TagBindingViewModel(string.Empty);
            BindingSwitchOn = new TagBindingViewModel(string.Empty);
            BindingSwitchOff = new TagBindingViewModel(string.Empty);
        }

        public override BaseFormItemViewModel Copy()
        {
            BaseFormSwitchStateItemViewModel item = new BaseFormSwitchStateItemViewModel
            {
                ColorOn = ColorOn,
                ColorOff = ColorOff,
                ColorSwitchOn = ColorSwitchOn,
                ColorSwitchOff = ColorSwitchOff,

                BindingOn = BindingOn?.Copy(),
                BindingOff = BindingOff?.Copy(),
                BindingSwitchOn = BindingSwitchOn?.Copy(),
                BindingSwitchOff = BindingSwitchOff?.Copy(),

                ItemSwitchState = ItemSwitchState,
                ItemSwitchChangeState = ItemSwitchChangeState
            };

            CopyTo(item);

            return item;
        }

    }
}
