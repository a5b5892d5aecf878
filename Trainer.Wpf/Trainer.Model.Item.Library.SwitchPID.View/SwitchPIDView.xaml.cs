using System.Windows.Controls;

namespace Trainer.Model.Item.Library.SwitchPID.View
{
    /// <summary>
    /// Логика взаимодействия для SwitchPIDView.xaml
    /// </summary>
    public partial class SwitchPIDView : UserControl
    {
        public SwitchPIDView()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
