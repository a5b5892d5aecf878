/*
 * Code-behind for a WPF UserControl that adds no behavior beyond loading its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Trainer.Faceplates.ElectroValve01.View
{
    /// <summary>
    /// Interaction logic for ElectroValve01ControlView.xaml
    /// </summary>
    public partial class ElectroValve01ControlView : UserControl
    {
        public ElectroValve01ControlView()
        {
            // Builds the visual tree declared in the XAML.
            InitializeComponent();
        }
    }
}
