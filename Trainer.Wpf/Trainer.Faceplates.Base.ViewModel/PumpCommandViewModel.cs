/*
 * Backs a pump command dialog with three mutually exclusive choices, Start, Stop and No command,
 * written through the faceplate's valve command channel. Checking one choice clears the other two
 * via their setters. Unchecking can leave none checked, which keeps Apply disabled. Apply clears
 * the faceplate's PumpCommand first and then, only inside the viewer, writes one command. Cancel
 * only clears PumpCommand.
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
    public sealed class PumpCommandViewModel : ViewModelBase
    {
        #region Fields

        private readonly BaseControlProcessViewModel _faceplate;
        private bool _isStartChecked;
        private bool _isNoCommandChecked;
        private bool _isStopChecked;

        #endregion

        #region Properties

        public bool IsStartChecked
        {
            get { return _isStartChecked; }
            set
            {
                _isStartChecked = value;
                OnPropertyChanged("IsStartChecked");

                // The cleared setters receive false, so they skip their own clearing and the chain
                // stops. For example, IsStartChecked = true notifies IsStopChecked and
                // IsNoCommandChecked once each.
                if (_isStartChecked)
                {
                    IsStopChecked = false;
                    IsNoCommandChecked = false;
                }
            }
        }
        public bool IsNoCommandChecked
        {
            get { return _isNoCommandChecked; }
            set
            {
                _isNoCommandChecked = value;
                OnPropertyChanged("IsNoCommandChecked");

                if (_isNoCommandChecked)
                {
                    IsStartChecked = false;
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
                    IsStartChecked = false;
                    IsNoCommandChecked = false;
                }
            }
        }

        public ICommand ApplyPumpCommand { get; private set; }
        public ICommand CancelPumpCommand { get; private set; }

        #endregion

        #region Constructors

        public PumpCommandViewModel(BaseControlProcessViewModel faceplate)
        {
            _faceplate = faceplate;
            ApplyPumpCommand = new ViewCommand(ApplyCommand, CanApplyCommand);
            CancelPumpCommand = new ViewCommand(CancelCommand, CanCancelCommand);
        }

        #endregion

        private void ApplyCommand(object parameter)
        {
            // The reset comes before the viewer check, so outside the viewer Apply clears the
            // request without writing a command.
            _faceplate.PumpCommand = null;

            if (BaseViewModel.UsedInViewer)
            {
                // Pump actions reuse the valve command values: Start maps to ValveCommands.Open,
                // Stop to Close and No command to NoCommand.
                if (IsStartChecked)
                {
                    _faceplate.WriteValveCommand(ValveCommands.Open);
                }
                else if (IsStopChecked)
                {
                    _faceplate.WriteValveCommand(ValveCommands.Close);
                }
                else if (IsNoCommandChecked)
                {
                    _faceplate.WriteValveCommand(ValveCommands.NoCommand);
                }
            }
        }
        private bool CanApplyCommand(object parameter)
        {
            // The order of the checks does not matter here, since the setters keep at most one
            // flag true.
            return IsStartChecked || IsStopChecked || IsNoCommandChecked;
        }
        private void CancelCommand(object parameter)
        {
            _faceplate.PumpCommand = null;
        }
        private bool CanCancelCommand(object parameter)
        {
            return true;
        }
    }
}
