/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout and adds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Trainer.Model.Item.Library.ValueInput.ViewModel;

namespace Trainer.Model.Item.Library.ValueInput.View.Properties
{
    /// <summary>
    /// Логика взаимодействия для ValueInputPropertiesView.xaml
    /// </summary>
    public partial class ValueInputPropertiesView : UserControl
    {
        public ValueInputPropertiesView()
        {
            InitializeComponent();
        }
    }
}
