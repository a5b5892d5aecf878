/*
 * Form item with on and off colors and a switch state. The constructor sets only an empty main
 * binding, and Copy copies the colors and the state before CopyTo copies the base fields.
 */
using DataAccess.CommonBinding.ViewModel;
using Trainer.Model.Item.Interfaces;
using System.Windows;
using System.Windows.Media;

namespace Trainer.Model.Item.ViewModel
{
    public class BaseFormSwitchItemViewModel : BaseFormItemViewModel, IFormSwitchItemViewModel
    {
        /// <summary>
        /// Neither color gets a constructor default, so both start as default(Color) unless
        /// assigned.
        /// </summary>
        public virtual Color OnColor { get; set; }
        public virtual Color OffColor { get; set; }

        public virtual SwitchState ItemSwitchState { get; set; }

        public BaseFormSwitchItemViewModel() : base()
        {
            MainBinding = new TagBindingViewModel(string.Empty);
        }

        public override BaseFormItemViewModel Copy()
        {
            BaseFormSwitchItemViewModel item = new BaseFormSwitchItemViewModel
            {
                OnColor = OnColor,
                OffColor = OffColor,

                ItemSwitchState = ItemSwitchState
            };

            CopyTo(item);

            return item;
        }

    }
}
