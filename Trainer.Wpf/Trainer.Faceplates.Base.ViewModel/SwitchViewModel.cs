/*
 * Abstract base for an enable/disable switch dialog. It holds two mutually exclusive check flags
 * and the Apply and Cancel commands. Subclasses report the current state through IsEnabledSelected
 * and IsDisabledSelected and do the actual work in ApplySwitch and CancelSwitch. Apply is enabled
 * only while one flag is checked, and Cancel is always enabled.
 */
using DataAccess.CommonBinding;
using Shared.MvvmHelpers;
using System.Windows.Input;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel
{
    public abstract class SwitchViewModel : ViewModelBase
    {
        #region Fields

        private bool _isEnabledChecked;
        private bool _isDisabledChecked;

        #endregion

        #region Properties

        public string Header { get; }
        /// <summary>
        /// Read-only state reported by the subclass, separate from the user's checked choice below.
        /// </summary>
        public abstract bool IsEnabledSelected { get; }
        public abstract bool IsDisabledSelected { get; }
        public bool IsEnabledChecked
        {
            get { return _isEnabledChecked; }
            set
            {
                _isEnabledChecked = value;
                OnPropertyChanged("IsEnabledChecked");

                // Clears the other flag through its setter, which receives false and does not
                // clear back.
                if (_isEnabledChecked)
                {
                    IsDisabledChecked = false;
                }
            }
        }
        public bool IsDisabledChecked
        {
            get { return _isDisabledChecked; }
            set
            {
                _isDisabledChecked = value;
                OnPropertyChanged("IsDisabledChecked");

                if (_isDisabledChecked)
                {
                    IsEnabledChecked = false;
                }
            }
        }

        public ICommand ApplySwitchCommand { get; private set; }
        public ICommand CancelSwitchCommand { get; private set; }

        #endregion

        #region Constructors

        public SwitchViewModel(string header)
        {
            Header = header;
            // The commands are bound to the abstract methods, so each one executes the subclass
            // override.
            ApplySwitchCommand = new ViewCommand(ApplySwitch, CanApplySwitch);
            CancelSwitchCommand = new ViewCommand(CancelSwitch, CanCancelSwitch);
        }

        #endregion

        protected abstract void ApplySwitch(object parameter);
        protected abstract void CancelSwitch(object parameter);
        private bool CanApplySwitch(object parameter)
        {
            return IsEnabledChecked || IsDisabledChecked;
        }
        private bool CanCancelSwitch(object parameter)
        {
            return true;
        }
    }
}
