/*
 * View model for the 90°-rotated M shut-off valve. It takes its colour behaviour from
 * FormDiscreteStateItemViewModel and is locked to opening the control window on click. It is set
 * up for the viewer, the editor or both, depending on the flags, and creates new items of its kind
 * in the form's folder.
 */
using System.IO;

using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ProtectValveM90.ViewModel
{
    /// <summary>
    /// Модель представления отсечного клапана M, повёрнутого на 90°: цвет по дискретным состояниям,
    /// щелчок открывает контрольную панель.
    /// </summary>
    public sealed class ProtectValveM90ViewModel : FormDiscreteStateItemViewModel
    {
        /// <summary>
        /// The getter overwrites any other stored value with ShowControlWindow. The setter accepts
        /// any value, but the next read resets it, so the item always ends up opening the control
        /// window.
        /// </summary>
        public override CustomCommand CustomCommandType
        {
            get
            {
                if (_modelItem.CustomCommandType != CustomCommand.ShowControlWindow)
                    _modelItem.CustomCommandType = CustomCommand.ShowControlWindow;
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

        public ProtectValveM90ViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem) : base(modelDiscreteStateItem)
        {
            // The viewer and editor set-ups are chosen independently. If both flags are true, both
            // run, viewer first.
            if (UsedInViewer)
                InitView();
            if (UsedInEditor)
                InitEdit();
        }

        /// <summary>
        /// Copies the model and wraps the copy in a new view model, so the copy runs the same
        /// viewer or editor set-up.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new ProtectValveM90ViewModel(_modelDiscreteStateItem.Copy() as ModelFormDiscreteStateItem);

        /// <summary>
        /// The item is created in the folder of the form file, not in a group folder.
        /// </summary>
        public override ModelFormItem NewItem(string formFileName, string itemName) =>
            ModelFormItem.New<ProtectValveM90Item>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _modelDiscreteStateItem.ItemName;
    }
}
