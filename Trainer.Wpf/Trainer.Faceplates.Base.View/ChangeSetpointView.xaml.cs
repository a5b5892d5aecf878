using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Панель выбора задания: внутреннее (АВТО) или внешнее (КАС.).
    /// </summary>
    public partial class ChangeSetpointView : UserControl
    {
        public ChangeSetpointView()
        {
            InitializeComponent();
        }
    }
}
