using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Настройки фейсплейта клапана в редакторе: привязки STT и команд, пределы, цвета состояний, сообщения.
    /// </summary>
    public partial class ValvePropertiesView : UserControl
    {
        public ValvePropertiesView()
        {
            InitializeComponent();
        }
    }
}
