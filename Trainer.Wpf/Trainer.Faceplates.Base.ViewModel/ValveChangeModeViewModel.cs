/*
 * Extends the mode dialog for valves with two more choices, local and detach, giving four mutually
 * exclusive options. Each setter clears the other three through SetValue on their backing fields,
 * so no other setter's logic reruns. Apply clears the faceplate's ChangeMode. Inside the viewer it
 * sets SelectedRMode, and for MAN or AUTO it also sets SelectedMode. Apply is enabled only when
 * the mode object of the checked choice is enabled.
 */
using DataAccess.CommonBinding;
using Shared.MvvmHelpers;
using Trainer.Faceplates.Base;
using Trainer.Faceplates.Base.ViewModel;
using Trainer.Model;
using Trainer.Model.ViewModel;

namespace Trainer.Faceplates.Base.ViewModel
{
    public sealed class ValveChangeModeViewModel : ChangeModeViewModel
    {
        #region Fields

        /// <summary>
        /// Backing fields for the overridden local and detach flags, which replace the base class's
        /// auto-properties.
        /// </summary>
        private bool _isLocalModeChecked;
        private bool _isDetachModeChecked;

        #endregion

        #region Properties

        public override bool IsManModeChecked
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
                    // The fields are written via SetValue instead of the properties, so clearing
                    // three flags raises notifications without running their setters' clearing
                    // blocks.
                    SetValue(ref _isAutoModeChecked, false, "IsAutoModeChecked");
                    SetValue(ref _isLocalModeChecked, false, "IsLocalModeChecked");
                    SetValue(ref _isDetachModeChecked, false, "IsDetachModeChecked");
                }
            }
        }
        public override bool IsAutoModeChecked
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
                    SetValue(ref _isLocalModeChecked, false, "IsLocalModeChecked");
                    SetValue(ref _isDetachModeChecked, false, "IsDetachModeChecked");
                }
            }
        }
        public override bool IsLocalModeChecked
        {
            get
            {
                return _isLocalModeChecked;
            }
            set
            {
                _isLocalModeChecked = value;
                OnPropertyChanged("IsLocalModeChecked");

                if (_isLocalModeChecked)
                {
                    SetValue(ref _isManModeChecked, false, "IsManModeChecked");
                    SetValue(ref _isAutoModeChecked, false, "IsAutoModeChecked");
                    SetValue(ref _isDetachModeChecked, false, "IsDetachModeChecked");
                }
            }
        }
        public override bool IsDetachModeChecked
        {
            get
            {
                return _isDetachModeChecked;
            }
            set
            {
                _isDetachModeChecked = value;
                OnPropertyChanged("IsDetachModeChecked");

                if (_isDetachModeChecked)
                {
                    SetValue(ref _isManModeChecked, false, "IsManModeChecked");
                    SetValue(ref _isAutoModeChecked, false, "IsAutoModeChecked");
                    SetValue(ref _isLocalModeChecked, false, "IsLocalModeChecked");
                }
            }
        }

        #endregion

        #region Constructors

        public ValveChangeModeViewModel(BaseControlProcessViewModel faceplate) : base(faceplate)
        {
        }

        #endregion

        protected override void ApplyMode(object parameter)
        {
            _faceplate.ChangeMode = null;

            if (BaseViewModel.UsedInViewer)
            {
                // MAN and AUTO set SelectedRMode to RemoteMode first and then SelectedMode, in
                // that order.
                if (IsManModeChecked)
                {
                    _faceplate.SelectedRMode = _faceplate.RemoteMode;
                    _faceplate.SelectedMode = _faceplate.MANMode;
                }
                else if (IsAutoModeChecked)
                {
                    _faceplate.SelectedRMode = _faceplate.RemoteMode;
                    _faceplate.SelectedMode = _faceplate.AUTOMode;
                }
                else if (IsLocalModeChecked)
                {
                    // Local and detach change only SelectedRMode; SelectedMode keeps its previous
                    // value.
                    _faceplate.SelectedRMode = _faceplate.LocalMode;
                }
                else if (IsDetachModeChecked)
                {
                    _faceplate.SelectedRMode = _faceplate.DetachMode;
                }
            }
        }
        protected override bool CanApplyMode(object parameter)
        {
            // && binds tighter than ||, so Apply needs the checked choice and its own mode object
            // enabled. For example, Local checked with LocalMode disabled gives false.
            return IsManModeChecked && _faceplate.MANMode.IsEnabled || IsAutoModeChecked && _faceplate.AUTOMode.IsEnabled ||
                IsLocalModeChecked && _faceplate.LocalMode.IsEnabled || IsDetachModeChecked && _faceplate.DetachMode.IsEnabled;
        }
    }
}
