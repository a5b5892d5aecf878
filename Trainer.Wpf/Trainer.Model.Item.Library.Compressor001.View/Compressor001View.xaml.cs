/*
 * Code-behind for the Compressor001 view; it only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.Compressor001.View
{
    public partial class Compressor001View : UserControl
    {
        public Compressor001View()
        {
            InitializeComponent();
        }
    }
}
