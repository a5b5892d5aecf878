/*
 * Code-behind for the CustomValve01 view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Model.Item.Library.CustomValve01.View
{
    public partial class CustomValve01View : UserControl
    {
        public CustomValve01View()
        {
            InitializeComponent();
        }
    }
}
