/*
 * Serializable model for the Protect Valve M90 discrete-state item. It has the same defaults as
 * ProtectValveMItem: a 42 by 53 size, green, yellow, white, blue-violet and transparent state
 * colors, and a name taken from ItemName. It differs only in its item name and the view model type
 * it builds lazily. Save writes XML only when FileName is non-empty, and Copy fills a fresh
 * instance through CopyTo.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.ProtectValveM90.ViewModel;

namespace Trainer.Model.Item.Library.ProtectValveM90
{
	[Serializable]
	public sealed class ProtectValveM90Item : ModelFormDiscreteStateItem
	{
		#region ModelFormItem members

		private IFormItemViewModel _viewModel;
		[XmlIgnore]
		public override IFormItemViewModel ViewModel
		{
			get {
				// Cached after the first read. Setting null forces a new ProtectValveM90ViewModel
				// on the next get.
				return _viewModel ?? (_viewModel = new ProtectValveM90ViewModel(this));
			}
			set
			{
				_viewModel = value;
			}
		}

		[XmlIgnore]
		public override string ItemName { get; } = "Protect Valve M90";

		public ProtectValveM90Item()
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
			if (!String.IsNullOrEmpty(FileName))
				SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
		}

		public override ModelFormItem Copy()
		{
			ProtectValveM90Item newItem = new ProtectValveM90Item();
			CopyTo(newItem);
			return newItem;
		}

		#endregion
	}
}
