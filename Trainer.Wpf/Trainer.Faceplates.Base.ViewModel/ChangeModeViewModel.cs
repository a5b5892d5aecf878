/*
 * Backs a mode dialog in which MAN and AUTO are mutually exclusive choices, and Apply sets the
 * faceplate's SelectedMode to the matching mode object. Apply clears the faceplate's ChangeMode
 * first and changes the mode only inside the viewer, while Cancel just clears ChangeMode. The
 * setters, ApplyMode and CanApplyMode are virtual so a subclass can add choices, and the protected
 * fields let it update flags without going through the properties.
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
    public class ChangeModeViewModel : ViewModelBase
    {
        #region Fields

        protected readonly BaseControlProcessViewModel _faceplate;

        protected bool _isManModeChecked;
        protected bool _isAutoModeChecked;

        #endregion

        #region Properties

        public virtual bool IsManModeChecked
        {
            get
            {
                return _isManModeChecked;
            }
            set
            {
                _isManModeChecked = value;
                OnPropertyChanged("IsManModeChecked");

                if (_isManModeChecked)
                {
                    // SetValue writes the backing field rather than the IsAutoModeChecked
                    // property, so the other setter's clearing logic is not re-entered.
                    SetValue(ref _isAutoModeChecked, false, "IsAutoModeChecked");
                }
            }
        }
        public virtual bool IsAutoModeChecked
        {
            get
            {
                return _isAutoModeChecked;
            }
            set
            {
                _isAutoModeChecked = value;
                OnPropertyChanged("IsAutoModeChecked");

                if (_isAutoModeChecked)
                {
                    SetValue(ref _isManModeChecked, false, "IsManModeChecked");
                }
            }
        }
        /// <summary>
        /// These are plain auto-properties with no notification or exclusivity. This class's
        /// ApplyMode and CanApplyMode ignore them, and a subclass may override them.
        /// </summary>
        public virtual bool IsLocalModeChecked { get; set; }
        public virtual bool IsDetachModeChecked { get; set; }

        public ICommand ApplyModeCommand { get; private set; }
        public ICommand CancelChangeModeCommand { get; private set; }

        #endregion

        #region Constructors

        public ChangeModeViewModel(BaseControlProcessViewModel faceplate)
        {
            _faceplate = faceplate;

            ApplyModeCommand = new ViewCommand(ApplyMode, CanApplyMode);
            CancelChangeModeCommand = new ViewCommand(CancelChangeMode, CanCancelChangeMode);
        }

        #endregion

        protected virtual void ApplyMode(object parameter)
        {
            // Cleared even outside the viewer, where no mode is written.
            _faceplate.ChangeMode = null;

            if (BaseViewModel.UsedInViewer)
            {
                if (IsManModeChecked)
                {
                    _faceplate.SelectedMode = _faceplate.MANMode;
                }
                else if (IsAutoModeChecked)
                {
                    _faceplate.SelectedMode = _faceplate.AUTOMode;
                }
            }
        }
        protected virtual bool CanApplyMode(object parameter)
        {
            // && binds tighter than ||, so Apply needs a checked choice whose mode object is also
            // enabled. For example, MAN checked with MANMode disabled gives false.
            return IsManModeChecked && _faceplate.MANMode.IsEnabled || IsAutoModeChecked && _faceplate.AUTOMode.IsEnabled;
        }
        private void CancelChangeMode(object parameter)
        {
            _faceplate.ChangeMode = null;
        }
        private bool CanCancelChangeMode(object parameter)
        {
            return true;
        }
    }
}
