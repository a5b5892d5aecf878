/*
 * Code-behind for the v01 view of the first electro valve; its constructor only builds the layout
 * declared in the paired XAML.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.ElectroValve01.View
{
    /// <summary>
    /// Interaction logic for ElectroValve01v01View.xaml
    /// </summary>
    public partial class ElectroValve01v01View : UserControl
    {
        public ElectroValve01v01View()
        {
            InitializeComponent();
        }
    }
}
