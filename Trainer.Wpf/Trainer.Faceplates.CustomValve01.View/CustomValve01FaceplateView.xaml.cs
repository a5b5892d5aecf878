/*
 * Another WPF user control with no code-behind logic; its constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Trainer.Faceplates.CustomValve01.View
{
    /// <summary>
    /// Interaction logic for CustomValve01FaceplateView.xaml
    /// </summary>
    public partial class CustomValve01FaceplateView : UserControl
    {
        public CustomValve01FaceplateView()
        {
            // Constructor code added after this call can use the named elements.
            InitializeComponent();

        }
    }
}
