/*
 * Code-behind for the v02 view of the second electro valve; its constructor only builds the layout
 * declared in the paired XAML.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.ElectroValve02.View
{
    /// <summary>
    /// Interaction logic for ElectroValve02v02View.xaml
    /// </summary>
    public partial class ElectroValve02v02View : UserControl
    {
        public ElectroValve02v02View()
        {
            InitializeComponent();
        }
    }
}
