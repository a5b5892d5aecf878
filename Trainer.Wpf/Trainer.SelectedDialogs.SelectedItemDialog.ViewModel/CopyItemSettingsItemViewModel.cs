using Trainer.Model.Item.Interfaces;

namespace Trainer.SelectedDialogs.SelectedItemDialog.ViewModel
{
    /// <summary>
    /// Элемент-получатель в диалоге копирования настроек.
    /// </summary>
    public sealed class CopyItemSettingsItemViewModel : SelectedItemViewModel
    {
        private bool _isChecked;

        /// <summary>
        /// Копировать настройки в этот элемент.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set => SetValue(ref _isChecked, value);
        }

        public CopyItemSettingsItemViewModel(IFormItemViewModel item)
            : base(item)
        {
        }
    }
}
