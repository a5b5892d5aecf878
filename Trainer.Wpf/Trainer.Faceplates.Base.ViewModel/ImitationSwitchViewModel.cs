/*
 * Switch panel for imitation mode. Its two selected states mirror the faceplate's IsImitationMode,
 * and applying it writes IsEnabledChecked back to the faceplate. Both applying and cancelling
 * detach the panel by clearing the faceplate's Switch property.
 */
namespace Trainer.Faceplates.Base.ViewModel
{
    /// <summary>
    /// Панель включения/отключения имитации значения параметра фейсплейта.
    /// </summary>
    public sealed class ImitationSwitchViewModel : SwitchViewModel
    {
        private readonly BaseControlProcessViewModel _faceplate;

        public ImitationSwitchViewModel(BaseControlProcessViewModel faceplate) : base("Имитация")
        {
            _faceplate = faceplate;
        }

        /// <summary>
        /// Read from the faceplate on every query, so the selection always reflects the current
        /// mode rather than a stored copy.
        /// </summary>
        public override bool IsEnabledSelected => _faceplate.IsImitationMode;

        public override bool IsDisabledSelected => !_faceplate.IsImitationMode;

        protected override void ApplySwitch(object parameter)
        {
            // Switch is cleared first in both paths.
            _faceplate.Switch = null;
            _faceplate.IsImitationMode = IsEnabledChecked;
        }

        protected override void CancelSwitch(object parameter)
        {
            _faceplate.Switch = null;
        }
    }
}
