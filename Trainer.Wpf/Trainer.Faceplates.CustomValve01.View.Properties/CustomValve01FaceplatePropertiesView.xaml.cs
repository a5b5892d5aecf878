/*
 * Code-behind for a WPF user control whose content comes only from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Trainer.Faceplates.CustomValve01.View.Properties
{
    /// <summary>
    /// Interaction logic for CustomValve01FaceplatePropertiesView.xaml
    /// </summary>
    public partial class CustomValve01FaceplatePropertiesView : UserControl
    {
        public CustomValve01FaceplatePropertiesView()
        {
            // Named XAML elements stay null until this call builds them from the markup.
            InitializeComponent();
        }
    }
}
