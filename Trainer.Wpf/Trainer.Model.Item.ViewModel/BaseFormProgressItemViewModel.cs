/*
 * Form item that holds one numeric Value on top of the base fields; its constructor gives it an
 * empty main binding, and Copy copies Value before CopyTo copies the shared fields.
 */
using DataAccess.CommonBinding.ViewModel;
using Trainer.Model.Item.Interfaces;
using System.Windows;

namespace Trainer.Model.Item.ViewModel
{
    public class BaseFormProgressItemViewModel : BaseFormItemViewModel, IFormProgressItemViewModel
    {
        public virtual double Value { get; set; }

        public BaseFormProgressItemViewModel() : base()
        {
            MainBinding = new TagBindingViewModel(string.Empty);
        }

        public override BaseFormItemViewModel Copy()
        {
            BaseFormProgressItemViewModel item = new BaseFormProgressItemViewModel
            {
                Value = Value
            };

            CopyTo(item);

            return item;
        }

    }
}
