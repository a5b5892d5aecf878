/*
 * Serializable model for the Pump 001 switch item. It adds a drive-allowed color and a tag source
 * string, marked as sheet columns 16 and 17. The constructor sets a 51 by 51 size, light gray off
 * and green on colors, and a blue allowed color. The view model is created lazily from this item,
 * and Save writes XML only when FileName is non-empty. Copy sets the two added properties in its
 * initializer and then calls CopyTo.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.Pump001.ViewModel;

namespace Trainer.Model.Item.Library.Pump001
{
	[Serializable]
	public sealed class Pump001Item : ModelFormSwitchItem
	{
		/// <summary>
		/// Цвет ЧР доступен
		/// </summary>
		[XLSheetColumn(16, Header = "Цвет ЧР доступен")]
		public Color VariableFrequencyDriveAllowedColor { get; set; }

		/// <summary>
		/// Привязка ЧР доступен
		/// </summary>
		[XLSheetColumn(17, Header = "Привязка ЧР доступен")]
		[Tag]
		public String VariableFrequencyDriveAllowedSource { get; set; }

		#region ModelFormItem members

		private IFormItemViewModel _viewModel;
		[XmlIgnore]
		public override IFormItemViewModel ViewModel
		{
			get {
				// Built on first read and cached. Assigning null makes the next read create a new
				// Pump001ViewModel.
				return _viewModel ?? (_viewModel = new Pump001ViewModel(this));
			}
			set
			{
				_viewModel = value;
			}
		}

		[XmlIgnore]
		public override string ItemName { get; } = "Pump 001";

		public Pump001Item()
		{
			ItemSize = new Size(51, 51);
			Name = ItemName;
			OffColor = Colors.LightGray;
			OnColor = Colors.Green;
			// The source string is left unset, so a new pump has no drive binding;
			// Pump001ViewModel then registers no read for it.
			VariableFrequencyDriveAllowedColor = Colors.Blue;
		}

		public override void Save()
		{
			if (!String.IsNullOrEmpty(FileName))
				SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
		}

		public override ModelFormItem Copy()
		{
			// The two properties declared in this class are set in the initializer, and CopyTo is
			// called afterwards on the new item.
			Pump001Item newItem = new Pump001Item {
				VariableFrequencyDriveAllowedColor = VariableFrequencyDriveAllowedColor,
				VariableFrequencyDriveAllowedSource = VariableFrequencyDriveAllowedSource
			};
			CopyTo(newItem);
			return newItem;
		}

		#endregion
	}
}
