using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Общие строки фейсплейта клапана: положение, состояние, команда и режим с кнопками их изменения.
    /// </summary>
    public partial class ValveStateView : UserControl
    {
        public ValveStateView()
        {
            InitializeComponent();
        }
    }
}
