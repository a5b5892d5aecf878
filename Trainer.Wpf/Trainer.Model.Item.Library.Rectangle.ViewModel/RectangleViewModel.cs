/*
 * View model over a RectangleItem whose properties read and write the item directly and raise
 * change notifications. ItemColor is redirected to the item's BackgroundColor. The dash pattern is
 * rebuilt on each read from StrokeLength and SpaceLength, so changing either one also announces
 * StrokeDashArray. Copy and NewItem create RectangleItem-backed instances.
 */
using System;
using System.Windows.Media;
using System.IO;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.Rectangle.ViewModel
{
	public sealed class RectangleViewModel : FormItemViewModel
	{
		/// <summary>
		/// Typed reference to the same item passed to the base, used to reach the rectangle-only
		/// properties.
		/// </summary>
		private readonly RectangleItem _rectangleItem;

		/// <summary>
		/// Overridden so that anything bound to ItemColor reads and edits the item's
		/// BackgroundColor.
		/// </summary>
		public override Color ItemColor
		{
			get {
				return _rectangleItem.BackgroundColor;
			}
			set {
				_rectangleItem.BackgroundColor = value;
				OnPropertyChanged("ItemColor");
			}
		}

		public Color StrokeColor
		{
			get {
				return _rectangleItem.StrokeColor;
			}
			set {
				_rectangleItem.StrokeColor = value;
				OnPropertyChanged("StrokeColor");
			}
		}

		public double RadiusX
		{
			get {
				return _rectangleItem.RadiusX;
			}
			set {
				_rectangleItem.RadiusX = value;
				OnPropertyChanged("RadiusX");
			}
		}

		public double RadiusY
		{
			get {
				return _rectangleItem.RadiusY;
			}
			set {
				_rectangleItem.RadiusY = value;
				OnPropertyChanged("RadiusY");
			}
		}

		public double StrokeLength
		{
			get {
				return _rectangleItem.StrokeLength;
			}
			set {
				_rectangleItem.StrokeLength = value;
				OnPropertyChanged("StrokeLength");
				// StrokeDashArray has no setter or field of its own, so its inputs must announce
				// it. Without this line, bound dashes would keep the old pattern.
				OnPropertyChanged("StrokeDashArray");
			}
		}

		public double SpaceLength
		{
			get {
				return _rectangleItem.SpaceLength;
			}
			set {
				_rectangleItem.SpaceLength = value;
				OnPropertyChanged("SpaceLength");
				OnPropertyChanged("StrokeDashArray");
			}
		}

		public PenLineCap StrokeDashCap
		{
			get {
				return _rectangleItem.StrokeDashCap;
			}
			set {
				_rectangleItem.StrokeDashCap = value;
				OnPropertyChanged("StrokeDashCap");
			}
		}

		public double StrokeThickness
		{
			get {
				return _rectangleItem.StrokeThickness;
			}
			set {
				_rectangleItem.StrokeThickness = value;
				OnPropertyChanged("StrokeThickness");
			}
		}

		/// <summary>
		/// Read-only and computed; a new collection is built on every read.
		/// </summary>
		public DoubleCollection StrokeDashArray
		{
			get {
				return GetStrokeDashArray();
			}
		}

		public RectangleViewModel(RectangleItem rectangleItem)
			: base(rectangleItem)
		{
			// Unlike the discrete-state view models here, no InitView or InitEdit call is made.
			_rectangleItem = rectangleItem ?? throw new ArgumentNullException("RectangleViewModel argument rectangleItem is null.");
		}

		#region ModelFormItem members

		public override BaseFormItemViewModel Copy()
		{
			// Wraps a copied RectangleItem; the cast yields null if the copy is of another type.
			return new RectangleViewModel(_rectangleItem.Copy() as RectangleItem);
		}

		public override ModelFormItem NewItem(string formFileName, string itemName)
		{
			// Only the directory of the form file is used for the new item.
			return ModelFormItem.New<RectangleItem>(Path.GetDirectoryName(formFileName), itemName);
		}

		public override string ToString()
		{
			return _rectangleItem.ItemName;
		}

		public DoubleCollection GetStrokeDashArray()
		{
			// Always two entries. For example, StrokeLength 4 and SpaceLength 2 give {4, 2}: a
			// dash of 4 then a gap of 2, repeated. With the defaults of 1 and 1 the result is {1,
			// 1}.
			return new DoubleCollection(new[] { StrokeLength, SpaceLength });
		}

		#endregion
	}
}
