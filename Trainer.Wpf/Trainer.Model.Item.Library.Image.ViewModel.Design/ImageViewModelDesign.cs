/*
 * Holds image display settings with fixed values and no item behind it, and names itself Image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Trainer.Model.Item.Library.Image.ViewModel.Design
{
    public sealed class ImageViewModelDesign : Trainer.Model.Item.ViewModel.BaseFormItemViewModel
    {
        public string ImageSource { get; set; }

        public Stretch ImageStretch { get; set; }

        public StretchDirection ImageStretchDirection { get; set; }

        public ImageViewModelDesign()
        {
            ItemWidth = 75;
            ItemHeight = 25;
            // Uniform scales the image to fit while keeping its aspect ratio, and Both lets it
            // grow or shrink. ImageSource is left null.
            ImageStretch = Stretch.Uniform;
            ImageStretchDirection = StretchDirection.Both;
            ItemColor = System.Windows.Media.Colors.Gray;
        }

        public override string ToString()
        {
            return @"Image";
        }
    }
}
