using System.Windows.Controls;

namespace Trainer.Alarm.Controls.View
{
    /// <summary>
    /// Панель сообщений: сообщения текущей страницы <see cref="ViewModel.AlarmsViewModel"/>.
    /// </summary>
    public partial class AlarmsView : UserControl
    {
        public AlarmsView()
        {
            // Loads the XAML layout; its named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
