/*
 * Backs a valve command dialog with three mutually exclusive choices, Open, Close and Stop, and
 * two commands. Checking one choice clears the other two through their property setters, so at
 * most one stays true, and unchecking can leave all three false. Apply is enabled only while a
 * choice is checked. It first clears the faceplate's ChangeCommand and then, only inside the
 * viewer, writes the matching ValveCommands value through the faceplate. Cancel only clears
 * ChangeCommand.
 */
using DataAccess.CommonBinding;
using Shared.MvvmHelpers;
using System.Windows.Input;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;
using Trainer.Model.Valves;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel
{
    public sealed class ChangeCommandViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Faceplate that receives the chosen command; its ChangeCommand property is reset on both
        /// apply and cancel.
        /// </summary>
        private readonly BaseControlProcessViewModel _faceplate;
        private bool _isOpenChecked;
        private bool _isCloseChecked;
        private bool _isStopChecked;

        #endregion

        #region Properties

        public bool IsOpenChecked
        {
            get { return _isOpenChecked; }
            set
            {
                _isOpenChecked = value;
                OnPropertyChanged("IsOpenChecked");

                // The other flags are cleared through their setters, which raise their own
                // notifications. Those setters receive false, so they skip their clearing block
                // and the chain ends after one level. For example, IsOpenChecked = true sets
                // IsCloseChecked and IsStopChecked to false, and each notifies once.
                if (_isOpenChecked)
                {
                    IsCloseChecked = false;
                    IsStopChecked = false;
                }
            }
        }
        public bool IsCloseChecked
        {
            get { return _isCloseChecked; }
            set
            {
                _isCloseChecked = value;
                OnPropertyChanged("IsCloseChecked");

                if (_isCloseChecked)
                {
                    IsOpenChecked = false;
                    IsStopChecked = false;
                }
            }
        }
        public bool IsStopChecked
        {
            get { return _isStopChecked; }
            set
            {
                _isStopChecked = value;
                OnPropertyChanged("IsStopChecked");

                if (_isStopChecked)
                {
                    IsOpenChecked = false;
                    IsCloseChecked = false;
                }
            }
        }

        public ICommand ApplyCommandCommand { get; private set; }
        public ICommand CancelChangeCommandCommand { get; private set; }

        #endregion

        #region Constructors

        public ChangeCommandViewModel(BaseControlProcessViewModel faceplate)
        {
            _faceplate = faceplate;

            ApplyCommandCommand = new ViewCommand(ApplyCommand, CanApplyCommand);
            CancelChangeCommandCommand = new ViewCommand(CancelChangeCommand, CanCancelChangeCommand);
        }

        #endregion

        private void ApplyCommand(object parameter)
        {
            // The reset comes before the viewer check, so outside the viewer Apply still clears
            // ChangeCommand but writes nothing.
            _faceplate.ChangeCommand = null;

            if (BaseViewModel.UsedInViewer)
            {
                // The else-if chain writes at most one command; the setters already keep only one
                // flag true.
                if (IsOpenChecked)
                {
                    _faceplate.WriteValveCommand(ValveCommands.Open);
                }
                else if (IsCloseChecked)
                {
                    _faceplate.WriteValveCommand(ValveCommands.Close);
                }
                else if (IsStopChecked)
                {
                    _faceplate.WriteValveCommand(ValveCommands.Stop);
                }
            }
        }
        private bool CanApplyCommand(object parameter)
        {
            return IsOpenChecked || IsCloseChecked || IsStopChecked;
        }
        private void CancelChangeCommand(object parameter)
        {
            _faceplate.ChangeCommand = null;
        }
        private bool CanCancelChangeCommand(object parameter)
        {
            return true;
        }
    }
}
