/*
 * Code-behind for the arrow's XAML view; the constructor only loads its markup.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.Arrow.View
{
    public partial class ArrowView : UserControl
    {
        public ArrowView() => InitializeComponent();
    }
}
