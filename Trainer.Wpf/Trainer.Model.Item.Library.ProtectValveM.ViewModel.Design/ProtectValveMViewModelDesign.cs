/*
 * Stand-alone discrete-state view model that takes no model item and fills every shown property
 * with fixed values in its constructor. It uses the same five state colors and the 42 by 53 size
 * that ProtectValveMItem sets, and fixes the command to show the control window.
 */
using System;
using System.Windows.Media;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.ProtectValveM.ViewModel.Design
{
	public sealed class ProtectValveMViewModelDesign : BaseFormDiscreteStateItemViewModel
	{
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

		public ProtectValveMViewModelDesign()
			: base()
		{
			CustomCommandType = CustomCommand.ShowControlWindow;
			Color1 = Colors.Green;
			Color2 = Colors.Yellow;
			Color3 = Colors.White;
			Color4 = Colors.BlueViolet;
			Color5 = Colors.Transparent;
			ItemWidth = 42;
			ItemHeight = 53;
			ItemColor = DefaultColors.DefaultColor;
			// ItemValue1 is 1 and the other four are 0. These are literal values; there is no
			// model item to read them from.
			ItemValue1 = 1;
			ItemValue2 = 0;
			ItemValue3 = 0;
			ItemValue4 = 0;
			ItemValue5 = 0;
		}

		public override string ToString()
		{
			return "Protect Valve M";
		}
	}
}
