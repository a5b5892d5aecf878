/*
 * Runtime view model for the Blower02 item, wrapping a discrete-state model item. It hides command
 * settings, enables the border-attention property, and fixes the command type to
 * ShowControlWindow. The constructor runs viewer setup and then editor setup, depending on global
 * flags in BaseViewModel.
 */
using System.IO;
using Trainer.Model.Item.ViewModel;
using Trainer.Model.ViewModel;

namespace Trainer.Model.Item.Library.Blower02.ViewModel
{
    public sealed class Blower02ViewModel : FormDiscreteStateItemViewModel
    {
        #region Override

        public override CustomCommand CustomCommandType
        {
            get
            {
                // The getter rewrites the model when needed: if a loaded item holds any other
                // command, reading this property sets ShowControlWindow on the model and returns
                // it. A different value stored through the setter therefore remains only until the
                // next read.
                if (_modelItem.CustomCommandType != CustomCommand.ShowControlWindow)
                    _modelItem.CustomCommandType = CustomCommand.ShowControlWindow;
                return _modelItem.CustomCommandType;
            }
            set
            {
                _modelItem.CustomCommandType = value;
                OnPropertyChanged("CustomCommandType");
                // Raised alongside CustomCommandType because bindings to
                // IsShowControlWindowCommand depend on the command type.
                OnPropertyChanged("IsShowControlWindowCommand");
            }
        }

        public override bool CommandSettingsAvailable => false;

        public override bool BorderAttentionPropertyAvailable => true;

        #endregion

        #region Constructor

        public Blower02ViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem)
          : base(modelDiscreteStateItem)
        {
            // When both flags are set, InitView runs before InitEdit; when neither is set, no
            // setup runs.
            if (BaseViewModel.UsedInViewer)
                InitView();
            if (!BaseViewModel.UsedInEditor)
                return;
            InitEdit();
        }

        #endregion

        /// <summary>
        /// Copies the model item first, so the new view model does not share it with this one.
        /// </summary>
        public override BaseFormItemViewModel Copy() => new Blower02ViewModel(_modelDiscreteStateItem.Copy() as ModelFormDiscreteStateItem);

        /// <summary>
        /// The new Blower02Item is placed in the folder of the form file.
        /// </summary>
        public override ModelFormItem NewItem(string formFileName, string itemName) => ModelFormItem.New<Blower02Item>(Path.GetDirectoryName(formFileName), itemName);

        public override string ToString() => _modelDiscreteStateItem.ItemName;
    }
}
