/*
 * Code-behind for a WPF UserControl whose layout is all declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Trainer.Faceplates.ElectroValve01.View
{
    /// <summary>
    /// Interaction logic for ElectroValve01View.xaml
    /// </summary>
    public partial class ElectroValve01View : UserControl
    {
        public ElectroValve01View()
        {
            // Any code added here that touches named XAML elements must come after this call.
            InitializeComponent();
        }
    }
}
