using System;
using Shared.MvvmHelpers;

namespace Trainer.Alarm.Controls.ViewModel
{
    /// <summary>
    /// Место (описание формы) в фильтре сообщений: показывать его сообщения или нет.
    /// </summary>
    public class LocationFilterViewModel : ViewModelBase
    {
        private readonly Action _changed;
        private bool _isChecked = true;

        public LocationFilterViewModel(string name, Action changed)
        {
            Name = name;
            _changed = changed;
        }

        /// <summary>
        /// Название места.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// <c>true</c>, если сообщения этого места показываются.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    SetValue(ref _isChecked, value);
                    _changed();
                }
            }
        }
    }
}
