/*
 * Serializable model for the Protect Valve M discrete-state item. The constructor sets a 42 by 53
 * size, five state colors and the name. The view model is built lazily from this item. Save writes
 * the item as XML only when a file name is set. Copy builds a fresh instance and fills it through
 * CopyTo.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ProtectValveM.ViewModel;

namespace Trainer.Model.Item.Library.ProtectValveM
{
	[Serializable]
	public sealed class ProtectValveMItem : ModelFormDiscreteStateItem
	{
		#region ModelFormItem members

		private IFormItemViewModel _viewModel;
		[XmlIgnore]
		public override IFormItemViewModel ViewModel
		{
			get {
				// Created on first read and then cached. Assigning null makes the next read build
				// a new ProtectValveMViewModel.
				return _viewModel ?? (_viewModel = new ProtectValveMViewModel(this));
			}
			set
			{
				_viewModel = value;
			}
		}

		[XmlIgnore]
		public override string ItemName { get; } = "Protect Valve M";

		public ProtectValveMItem()
		{
			ItemSize = new Size(42, 53);
			Color1 = Colors.Green;
			Color2 = Colors.Yellow;
			Color3 = Colors.White;
			Color4 = Colors.BlueViolet;
			Color5 = Colors.Transparent;
			Name = ItemName;
		}

		public override void Save()
		{
			// With a null or empty FileName nothing is written and no error is raised.
			if (!String.IsNullOrEmpty(FileName))
				SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
		}

		public override ModelFormItem Copy()
		{
			ProtectValveMItem newItem = new ProtectValveMItem();
			CopyTo(newItem);
			return newItem;
		}

		#endregion
	}
}
