/*
 * Backs a setpoint-source dialog with two mutually exclusive choices, inner and outer, which Apply
 * turns into a mode change on the faceplate: inner selects AUTOMode and outer selects CASMode.
 * Apply is enabled only when the target mode of the checked choice is enabled. It clears the
 * faceplate's ChangeSetpoint first and switches the mode only inside the viewer. Cancel only
 * clears ChangeSetpoint.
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
    public sealed class ChangeSetpointViewModel : ViewModelBase
    {
        #region Fields

        private readonly BaseControlProcessViewModel _faceplate;
        private bool _isInnerSetpointChecked;
        private bool _isOuterSetpointChecked;

        #endregion

        #region Properties

        public bool IsInnerSetpointChecked
        {
            get { return _isInnerSetpointChecked; }
            set
            {
                _isInnerSetpointChecked = value;
                OnPropertyChanged("IsInnerSetpointChecked");

                // Setting the other flag through its property raises its notification. It receives
                // false, so it does not clear back, and the exchange stops there.
                if (_isInnerSetpointChecked)
                {
                    IsOuterSetpointChecked = false;
                }
            }
        }
        public bool IsOuterSetpointChecked
        {
            get { return _isOuterSetpointChecked; }
            set
            {
                _isOuterSetpointChecked = value;
                OnPropertyChanged("IsOuterSetpointChecked");

                if (_isOuterSetpointChecked)
                {
                    IsInnerSetpointChecked = false;
                }
            }
        }

        public ICommand ApplySetpointCommand { get; private set; }
        public ICommand CancelChangeSetpointCommand { get; private set; }

        #endregion

        #region Constructors

        public ChangeSetpointViewModel(BaseControlProcessViewModel faceplate)
        {
            _faceplate = faceplate;

            ApplySetpointCommand = new ViewCommand(ApplySetpoint, CanApplySetpoint);
            CancelChangeSetpointCommand = new ViewCommand(CancelChangeSetpoint, CanCancelChangeSetpoint);
        }

        #endregion

        private void ApplySetpoint(object parameter)
        {
            // Cleared even outside the viewer, where no mode is written.
            _faceplate.ChangeSetpoint = null;

            if (BaseViewModel.UsedInViewer)
            {
                if (IsInnerSetpointChecked)
                {
                    _faceplate.SelectedMode = _faceplate.AUTOMode;
                }
                else if (IsOuterSetpointChecked)
                {
                    _faceplate.SelectedMode = _faceplate.CASMode;
                }
            }
        }
        private bool CanApplySetpoint(object parameter)
        {
            // Each choice is paired with its own target mode. Inner checked while AUTOMode is
            // disabled yields false even though a choice is made.
            return IsInnerSetpointChecked && _faceplate.AUTOMode.IsEnabled || IsOuterSetpointChecked && _faceplate.CASMode.IsEnabled;
        }
        private void CancelChangeSetpoint(object parameter)
        {
            _faceplate.ChangeSetpoint = null;
        }
        private bool CanCancelChangeSetpoint(object parameter)
        {
            return true;
        }
    }
}
