/*
 * Code-behind for a WPF UserControl whose content is defined entirely in its XAML markup, with no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Trainer.Faceplates.ElectroValve01.View.Properties
{
    /// <summary>
    /// Interaction logic for ElectroValve01ControlPropertiesView.xaml
    /// </summary>
    public partial class ElectroValve01ControlPropertiesView : UserControl
    {
        public ElectroValve01ControlPropertiesView()
        {
            // Loads the XAML, so named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
