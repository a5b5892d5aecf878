/*
 * Discrete-state view model over a protect-valve model item. The constructor passes the item to
 * the base, then runs InitView or InitEdit depending on the base's usage flags. Reading the
 * command type always pins it to ShowControlWindow. Copy and NewItem produce new view models and
 * new ProtectValveMItem models.
 */
using System;
using System.IO;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ProtectValveM.ViewModel
{
	public sealed class ProtectValveMViewModel : FormDiscreteStateItemViewModel
	{
		public override CustomCommand CustomCommandType
		{
			get {
				// Each read forces the stored command back to ShowControlWindow. Any other value
				// written through the setter or loaded with the item is replaced on the next get;
				// the setter itself does not enforce this.
				if (_modelItem.CustomCommandType != CustomCommand.ShowControlWindow)
					_modelItem.CustomCommandType = CustomCommand.ShowControlWindow;
				return _modelItem.CustomCommandType;
			}
			set {
				_modelItem.CustomCommandType = value;
				OnPropertyChanged("CustomCommandType");
				OnPropertyChanged("IsShowControlWindowCommand");
			}
		}

		public override Boolean CommandSettingsAvailable
		{
			get {
				return false;
			}
		}

		public override Boolean BorderAttentionPropertyAvailable
		{
			get {
				return true;
			}
		}

		#region ctor, methods

		public ProtectValveMViewModel(ModelFormDiscreteStateItem modelDiscreteStateItem)
			: base(modelDiscreteStateItem)
		{
			// The two flags are checked separately, so if both are true InitView runs before
			// InitEdit.
			if (UsedInViewer)
				InitView();
			if (UsedInEditor)
				InitEdit();
		}

		#region ModelFormItem members

		public override BaseFormItemViewModel Copy()
		{
			// Wraps a copy of the model item, not the item itself. If the copy is not a
			// ModelFormDiscreteStateItem, the cast yields null.
			return new ProtectValveMViewModel(_modelDiscreteStateItem.Copy() as ModelFormDiscreteStateItem);
		}

		public override ModelFormItem NewItem(String formFileName, String itemName)
		{
			// Only the directory of the form file is passed on; the file name part is dropped.
			return ModelFormItem.New<ProtectValveMItem>(Path.GetDirectoryName(formFileName), itemName);
		}

		public override string ToString()
		{
			return _modelDiscreteStateItem.ItemName;
		}

		#endregion

		#endregion
	}
}
