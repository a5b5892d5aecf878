using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Панели изменения режима, задания, команды, значения и имитации фейсплейта; каждая видна, пока открыта.
    /// </summary>
    public partial class ChangePanelsView : UserControl
    {
        public ChangePanelsView()
        {
            InitializeComponent();
        }
    }
}
