/*
 * Switch view model for a Pump001Item that adds a variable-frequency-drive indicator color. The
 * constructor keeps the typed item and wraps its tag source in a TagBindingViewModel whose changes
 * are written back to the item. In the viewer it registers that binding for reading. Each value
 * read sets VariableFrequencyDriveColor to the item's allowed color on 1, or to white on 0. The
 * other data properties pass straight through to the item, and reading the command type pins it to
 * ShowControlWindow.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.IO;

using DataAccess.CommonBinding.ViewModel;
using DataAccess.Service;
using Trainer.CustomEventArgs;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Pump001.ViewModel
{
	public sealed class Pump001ViewModel : FormSwitchItemViewModel
	{
		/// <summary>
		/// Display-only state kept here, not on the item. It starts white, the same color a read of
		/// 0 sets.
		/// </summary>
		private Color _variableFrequencyDriveColor = Colors.White;
		private readonly Pump001Item _pump001Item;

		#region Properties binding

		public Color VariableFrequencyDriveColor
		{
			get {
				return _variableFrequencyDriveColor;
			}
			set
			{
				_variableFrequencyDriveColor = value;
				OnPropertyChanged("VariableFrequencyDriveColor");
			}
		}

		#endregion

		#region Properties data

		public Color VariableFrequencyDriveAllowedColor
		{
			get {
				return _pump001Item.VariableFrequencyDriveAllowedColor;
			}
			set {
				_pump001Item.VariableFrequencyDriveAllowedColor = value;
				OnPropertyChanged("VariableFrequencyDriveAllowedColor");
			}
		}

		/// <summary>
		/// Replaced in the constructor with a binding built from the item's source string.
		/// </summary>
		public TagBindingViewModel VariableFrequencyDriveAllowedBinding { get; set; }

		public String VariableFrequencyDriveAllowedSource
		{
			get {
				return _pump001Item.VariableFrequencyDriveAllowedSource;
			}
			set {
				_pump001Item.VariableFrequencyDriveAllowedSource = value;
				OnPropertyChanged("VariableFrequencyDriveAllowedSource");
			}
		}

		public override CustomCommand CustomCommandType
		{
			get {
				// Every read replaces any other stored command with ShowControlWindow.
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

		#endregion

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

		public Pump001ViewModel(Pump001Item pump001Item)
			: base(pump001Item)
		{
			// Kept as the typed item so the drive properties can reach Pump001Item members.
			_pump001Item = pump001Item ?? throw new ArgumentNullException("Pump001ViewModel argument pump001Item is null.");
			// The binding starts from the item's current source string. Subscribe routes each new
			// source back through VariableFrequencyDriveAllowedSource, which updates the item and
			// raises change notification.
			VariableFrequencyDriveAllowedBinding = new TagBindingViewModel(VariableFrequencyDriveAllowedSource).Subscribe(source => VariableFrequencyDriveAllowedSource = source);
			if (UsedInViewer) {
				Init();
				// With no tag set, no read is registered and no handler is attached, so the drive
				// color changes only if it is set directly.
				if (!VariableFrequencyDriveAllowedBinding.IsNotSet) {
					ServiceContext.DataAccessProvider.AddReadBinding(VariableFrequencyDriveAllowedBinding.CurrentBinding);
					VariableFrequencyDriveAllowedBinding.ValueReaded += VariableFrequencyDriveAllowedBindingReadedHandler;
				}
			}
			// In the editor the pump is shown in the On state.
			if (UsedInEditor)
				ItemSwitchState = SwitchState.On;
		}

		#region ModelFormItem members

		public override BaseFormItemViewModel Copy()
		{
			// Wraps a copied Pump001Item; the cast yields null if the copy is of another type.
			return new Pump001ViewModel(_pump001Item.Copy() as Pump001Item);
		}

		public override ModelFormItem NewItem(String formFileName, String itemName)
		{
			return ModelFormItem.New<Pump001Item>(Path.GetDirectoryName(formFileName), itemName);
		}

		public override string ToString()
		{
			return _pump001Item.ItemName;
		}

		#endregion

		private void VariableFrequencyDriveAllowedBindingReadedHandler(Object sender, ValueReadedEventArgs args)
		{
			try {
				// If ToInt throws, the empty catch swallows it and the color stays as it was. Any
				// value other than 0 or 1, for example 2, also leaves it unchanged.
				int value = args.ToInt();
				if (value == 1)
					VariableFrequencyDriveColor = VariableFrequencyDriveAllowedColor;
				else if (value == 0)
					VariableFrequencyDriveColor = Colors.White;
			} catch (Exception) { }
		}

		#endregion
	}
}
