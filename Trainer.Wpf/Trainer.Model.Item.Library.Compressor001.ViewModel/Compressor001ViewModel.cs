/*
 * View model that wraps a ModelFormDiscreteStateItem for the Compressor001 element. It pins the
 * element's command to showing a control window and hides the settings command. The constructor
 * picks its setup from the static BaseViewModel mode flags: the viewer flag runs InitView and the
 * editor flag runs InitEdit, and both run if both flags are set. Copy and NewItem let the editor
 * duplicate the element or create Compressor001Item models, and those models build this view model
 * in turn.
 */
using System.IO;
using System.Windows;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Compressor001.ViewModel
{
    public sealed class Compressor001ViewModel : FormDiscreteStateItemViewModel
    {
        public override bool CommandSettingsAvailable
        {
            get
            {
                return false;
            }
        }

        public override bool BorderAttentionPropertyAvailable
        {
            get
            {
                return true;
            }
        }

        public Compressor001ViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem) : base(modelDiscreteStateItem)
        {
            if (Trainer.Model.ViewModel.BaseViewModel.UsedInViewer)
                base.InitView();
            
            if (Trainer.Model.ViewModel.BaseViewModel.UsedInEditor)
                InitEdit();
        }

        #region Service IFormItem/IDataTemplateCopy Members

        public override BaseFormItemViewModel Copy()
        {
            // Wraps a copy of the model rather than the model itself; if Copy returns something
            // that is not a ModelFormDiscreteStateItem, the as-cast passes null.
            return new Compressor001ViewModel(this._modelDiscreteStateItem.Copy() as ModelFormDiscreteStateItem);
        }

        public override ModelFormItem NewItem(string formFileName, string itemName)
        {
            // Only the directory part of the form file path is passed on, together with the item
            // name.
            return ModelFormItem.New<Compressor001Item>(Path.GetDirectoryName(formFileName), itemName);
        }

        public override string ToString()
        {
            return this._modelDiscreteStateItem.ItemName;
        }

        #endregion

        public override CustomCommand CustomCommandType
        {
            // Any other stored value is overwritten with ShowControlWindow on read, so the getter
            // always returns ShowControlWindow, even right after the setter stored another value.
            get
            {
                // По умолчанию
                if (_modelItem.CustomCommandType != CustomCommand.ShowControlWindow)
                    _modelItem.CustomCommandType = CustomCommand.ShowControlWindow;

                return _modelItem.CustomCommandType;
            }
            set
            {
                _modelItem.CustomCommandType = value;

                base.OnPropertyChanged(nameof(CustomCommandType));
                // Raised as well so that bindings to IsShowControlWindowCommand re-read it after
                // the command type changes.
                base.OnPropertyChanged(nameof(IsShowControlWindowCommand));
            }
        }
    }
}
