/*
 * Exposes the Switch PID discrete-state item to the form, always using the show-control-window
 * command and offering the border attention property but no command settings.
 */
using System.IO;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.SwitchPID.ViewModel
{
    public sealed class SwitchPIDViewModel : FormDiscreteStateItemViewModel
    {
        public override CustomCommand CustomCommandType
        {
            get
            {
                // Any other stored command type is replaced on the item the first time it is read.
                if (_modelItem.CustomCommandType != CustomCommand.ShowControlWindow)
                {
                    _modelItem.CustomCommandType = CustomCommand.ShowControlWindow;
                }
                return _modelItem.CustomCommandType;
            }
            set
            {
                _modelItem.CustomCommandType = value;
                OnPropertyChanged(nameof(CustomCommandType));
                OnPropertyChanged(nameof(IsShowControlWindowCommand));
            }
        }
        public override bool CommandSettingsAvailable => false;
        public override bool BorderAttentionPropertyAvailable => true;

        public SwitchPIDViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem) : base(modelDiscreteStateItem)
        {
            // The two modes are checked separately, so if both flags are true both initializers
            // run, viewer setup first.
            if (UsedInViewer)
            {
                InitView();
            }

            if (UsedInEditor)
            {
                InitEdit();
            }
        }

        /// <summary>
        /// Clones the model item and builds a fresh view model around the clone; NewItem creates a
        /// SwitchPIDItem in the form file's directory.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new SwitchPIDViewModel(_modelDiscreteStateItem.Copy() as ModelFormDiscreteStateItem);
        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<SwitchPIDItem>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _modelDiscreteStateItem.ItemName;
    }
}
