/*
 * Serializable model for a rectangle drawn as a discrete-state item. It keeps stroke color, corner
 * radii, dash lengths, dash cap and thickness on top of the base state colors. The constructor
 * sets a 42 by 53 size, a black stroke, dash, gap and thickness of 1, and five state colors. The
 * view model is created lazily from this item. Save writes XML only when a file name is set. Copy
 * sets every property declared here in its initializer, then calls CopyTo on the new item.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using Shared.Other;
using Trainer.CustomAttributes;
using Trainer.Model.Item.Interfaces;
using Trainer.Model.Item.Library.RectangleState.ViewModel;

namespace Trainer.Model.Item.Library.RectangleState
{
	/// <summary>
	/// Unlike RectangleItem, this class declares no fill color, and its stroke color is sheet
	/// column 39 rather than 15.
	/// </summary>
	[Serializable]
	public sealed class RectangleStateItem : ModelFormDiscreteStateItem
	{
		/// <summary>
		/// Цвет рамки
		/// </summary>
		[XLSheetColumn(39, Header = "Цвет рамки")]
		public Color StrokeColor { get; set; }

		/// <summary>
		/// Радиус по оси X
		/// </summary>
		public double RadiusX { get; set; }

		/// <summary>
		/// Радиус по оси Y
		/// </summary>
		public double RadiusY { get; set; }

		/// <summary>
		/// Длина грани в пикселях
		/// </summary>
		public double StrokeLength { get; set; }

		/// <summary>
		/// Длина пробела между гранями в пикселях
		/// </summary>
		public double SpaceLength { get; set; }

		/// <summary>
		/// Стиль концов граней
		/// </summary>
		public PenLineCap StrokeDashCap { get; set; }

		/// <summary>
		/// Толщина линии
		/// </summary>
		public double StrokeThickness { get; set; }

		#region ModelFormItem members

		private IFormItemViewModel _viewModel;
		[XmlIgnore]
		public override IFormItemViewModel ViewModel
		{
			get {
				// Cached after the first read. Assigning null makes the next read build a new
				// RectangleStateViewModel.
				return _viewModel ?? (_viewModel = new RectangleStateViewModel(this));
			}
			set
			{
				_viewModel = value;
			}
		}

		[XmlIgnore]
		public override string ItemName { get; } = "Rectangle State";

		public RectangleStateItem()
		{
			// The same size and state colors as the protect-valve items. RadiusX, RadiusY and
			// StrokeDashCap keep their type defaults.
			ItemSize = new Size(42, 53);
			Name = ItemName;
			StrokeColor = Colors.Black;
			StrokeLength = 1;
			SpaceLength = 1;
			StrokeThickness = 1;
			Color1 = Colors.Green;
			Color2 = Colors.Yellow;
			Color3 = Colors.White;
			Color4 = Colors.BlueViolet;
			Color5 = Colors.Transparent;
		}

		public override void Save()
		{
			// A null or empty FileName skips the write without an error.
			if (!String.IsNullOrEmpty(FileName))
				SerializeHelperXML.Serialize(this, typeof(ModelFormItem), FileName);
		}

		public override ModelFormItem Copy()
		{
			// Every property declared in this class is listed here, so a new property must be
			// added too or copies will hold its default.
			RectangleStateItem newItem = new RectangleStateItem {
				StrokeColor = StrokeColor,
				RadiusX = RadiusX,
				RadiusY = RadiusY,
				StrokeLength = StrokeLength,
				SpaceLength = SpaceLength,
				StrokeDashCap = StrokeDashCap,
				StrokeThickness = StrokeThickness,
			};
			// Runs after the initializer on the same new item.
			CopyTo(newItem);
			return newItem;
		}

		#endregion
	}
}
