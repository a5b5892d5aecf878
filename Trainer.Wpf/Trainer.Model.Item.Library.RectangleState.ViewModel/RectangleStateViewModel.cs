/*
 * Discrete-state view model over a RectangleStateItem. The stroke and corner properties read and
 * write the item directly and raise change notifications. The dash pattern is derived on each read
 * from StrokeLength and SpaceLength. The constructor stores the typed item, then runs InitView or
 * InitEdit according to the base's usage flags. Unlike RectangleViewModel, ItemColor is not
 * redirected, because this item has no fill color of its own.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.IO;
using Trainer.Model.Item.ViewModel;

namespace Trainer.Model.Item.Library.RectangleState.ViewModel
{
	public sealed class RectangleStateViewModel : FormDiscreteStateItemViewModel
	{
		/// <summary>
		/// Typed reference to the same item given to the base, used for the rectangle-only
		/// properties.
		/// </summary>
		private readonly RectangleStateItem _rectangleStateItem;

		public Color StrokeColor
		{
			get {
				return _rectangleStateItem.StrokeColor;
			}
			set {
				_rectangleStateItem.StrokeColor = value;
				OnPropertyChanged("StrokeColor");
			}
		}

		public double RadiusX
		{
			get {
				return _rectangleStateItem.RadiusX;
			}
			set {
				_rectangleStateItem.RadiusX = value;
				OnPropertyChanged("RadiusX");
			}
		}

		public double RadiusY
		{
			get {
				return _rectangleStateItem.RadiusY;
			}
			set {
				_rectangleStateItem.RadiusY = value;
				OnPropertyChanged("RadiusY");
			}
		}

		public double StrokeLength
		{
			get {
				return _rectangleStateItem.StrokeLength;
			}
			set {
				_rectangleStateItem.StrokeLength = value;
				OnPropertyChanged("StrokeLength");
				// StrokeDashArray is computed, so changing its input must announce it too, or
				// bound dashes keep the old pattern.
				OnPropertyChanged("StrokeDashArray");
			}
		}

		public double SpaceLength
		{
			get {
				return _rectangleStateItem.SpaceLength;
			}
			set {
				_rectangleStateItem.SpaceLength = value;
				OnPropertyChanged("SpaceLength");
				// Same reason as in StrokeLength: the gap is the second entry of StrokeDashArray.
				OnPropertyChanged("StrokeDashArray");
			}
		}

		public PenLineCap StrokeDashCap
		{
			get {
				return _rectangleStateItem.StrokeDashCap;
			}
			set {
				_rectangleStateItem.StrokeDashCap = value;
				OnPropertyChanged("StrokeDashCap");
			}
		}

		public double StrokeThickness
		{
			get {
				return _rectangleStateItem.StrokeThickness;
			}
			set {
				_rectangleStateItem.StrokeThickness = value;
				OnPropertyChanged("StrokeThickness");
			}
		}

		/// <summary>
		/// Built fresh on every read from the two lengths.
		/// </summary>
		public DoubleCollection StrokeDashArray
		{
			get {
				return GetStrokeDashArray();
			}
		}

		public RectangleStateViewModel(RectangleStateItem rectangleStateItem)
			: base(rectangleStateItem)
		{
			// The typed item is stored before InitView or InitEdit run.
			_rectangleStateItem = rectangleStateItem ?? throw new ArgumentNullException("RectangleStateViewModel argument rectangleStateItem is null.");
			// Both flags are tested separately; if both are true, InitView runs first.
			if (UsedInViewer)
				InitView();
			if (UsedInEditor)
				InitEdit();
		}

		#region ModelFormItem members

		public override BaseFormItemViewModel Copy()
		{
			// Wraps a copied RectangleStateItem; the cast yields null if the copy is of another
			// type.
			return new RectangleStateViewModel(_rectangleStateItem.Copy() as RectangleStateItem);
		}

		public override ModelFormItem NewItem(string formFileName, string itemName)
		{
			// Only the directory of the form file is passed on.
			return ModelFormItem.New<RectangleStateItem>(Path.GetDirectoryName(formFileName), itemName);
		}

		public override string ToString()
		{
			return _rectangleStateItem.ItemName;
		}

		public DoubleCollection GetStrokeDashArray()
		{
			// For example, StrokeLength 5 and SpaceLength 3 give {5, 3}. The defaults give {1, 1}.
			return new DoubleCollection(new[] { StrokeLength, SpaceLength });
		}

		#endregion
	}
}
