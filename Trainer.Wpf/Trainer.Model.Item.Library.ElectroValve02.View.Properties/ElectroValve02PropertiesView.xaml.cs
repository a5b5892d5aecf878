/*
 * Code-behind for the second electro valve's properties panel; its constructor only builds the
 * layout declared in the paired XAML.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.ElectroValve02.View.Properties
{
    /// <summary>
    /// Interaction logic for ElectroValve02PropertiesView.xaml
    /// </summary>
    public partial class ElectroValve02PropertiesView : UserControl
    {
        public ElectroValve02PropertiesView()
        {
            InitializeComponent();
        }
    }
}
