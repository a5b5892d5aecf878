using System.Windows.Controls;

namespace Trainer.Alarm.Controls.View
{
    /// <summary>
    /// Interaction logic for SetUserFiltersView.xaml
    /// </summary>
    public partial class SetUserFiltersView : UserControl
    {
        public SetUserFiltersView()
        {
            // Loads the control's XAML markup; named elements in the markup stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
