/*
 * Code-behind for a WPF user control; InitializeComponent loads its XAML markup.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockI.View
{
    public partial class BlockIView : UserControl
    {
        public BlockIView()
        {
            InitializeComponent();
        }
    }
}
