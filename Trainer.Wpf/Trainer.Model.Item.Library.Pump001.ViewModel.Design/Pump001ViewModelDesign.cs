/*
 * Parameterless switch-item view model holding fixed values for a pump. It sets a green item
 * color, a show-control-window command and a 51 by 51 size. The variable frequency drive color
 * starts equal to the allowed color.
 */
using System.Windows.Media;
using DataAccess.CommonBinding.ViewModel;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Pump001.ViewModel.Design
{
	public sealed class Pump001ViewModelDesign : BaseFormSwitchItemViewModel
	{
		public Color VariableFrequencyDriveColor { get; set; }

		public Color VariableFrequencyDriveAllowedColor { get; set; }

		public TagBindingViewModel VariableFrequencyDriveAllowedBinding { get; }

		public override bool CommandSettingsAvailable
		{
			get {
				return false;
			}
		}

		public override bool BorderAttentionPropertyAvailable
		{
			get {
				return true;
			}
		}

		public Pump001ViewModelDesign()
		{
			ItemColor = Colors.Green;
			CustomCommandType = CustomCommand.ShowControlWindow;
			VariableFrequencyDriveAllowedColor = Colors.Blue;
			// Starts at the allowed color (blue), the color Pump001ViewModel shows when its drive
			// binding reads 1.
			VariableFrequencyDriveColor = VariableFrequencyDriveAllowedColor;
			ItemWidth = 51;
			ItemHeight = 51;
			// The binding property is get-only, so the constructor is the only place it can be
			// assigned.
			VariableFrequencyDriveAllowedBinding = TagBindingViewModel.Empty;
		}

		public override string ToString()
		{
			return "Pump 001";
		}
	}
}
