/*
 * Code-behind for a WPF user control; InitializeComponent loads its XAML markup.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.FormSwitchItems.BlockS.View
{
    public partial class BlockSView : UserControl
    {
        public BlockSView()
        {
            InitializeComponent();
        }
    }
}
