/*
 * Code-behind for the first electro valve's properties panel; its constructor only builds the
 * layout declared in the paired XAML.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.ElectroValve01.View.Properties
{
    /// <summary>
    /// Interaction logic for ElectroValve01PropertiesView.xaml
    /// </summary>
    public partial class ElectroValve01PropertiesView : UserControl
    {
        public ElectroValve01PropertiesView()
        {
            InitializeComponent();
        }
    }
}
