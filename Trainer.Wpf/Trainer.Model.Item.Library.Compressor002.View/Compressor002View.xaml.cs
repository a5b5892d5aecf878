/*
 * Code-behind for the Compressor002 view; it only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.Compressor002.View
{
    public partial class Compressor002View : UserControl
    {
        public Compressor002View()
        {
            InitializeComponent();
        }
    }
}
