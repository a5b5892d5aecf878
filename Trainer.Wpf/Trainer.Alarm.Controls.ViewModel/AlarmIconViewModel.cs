/*
 * Holds the three flags an alarm icon is drawn from: active, acknowledged and blink. Each setter
 * stores its value through the base class's SetValue, and Blink and the other two setters skip
 * nothing except that Blink calls SetValue only when the value actually changes.
 */
using Shared.MvvmHelpers;

namespace Trainer.Alarm.Controls.ViewModel
{
    public class AlarmIconViewModel : ViewModelBase
    {
        #region Private Fields

        private bool _isAcknowledged;

        private bool _isActive;

        private bool _blink;

        #endregion

        public bool IsAcknowledged
        {
            get => _isAcknowledged;
            set => SetValue(ref _isAcknowledged, value);
        }

        public bool IsActive
        {
            get => _isActive;
            set => SetValue(ref _isActive, value);
        }

        public bool Blink
        {
            get => _blink;
            set
            {
                if (_blink != value)
                {
                    SetValue(ref _blink, value);
                }
            }
        }
    }
}
