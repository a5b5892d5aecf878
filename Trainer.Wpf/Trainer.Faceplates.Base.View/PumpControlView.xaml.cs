using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary>
    /// Фейсплейт насоса, АВО и жалюзи: состояние, сигнал аварии, команда, режим, задание MV.
    /// </summary>
    public partial class PumpControlView : UserControl
    {
        public PumpControlView()
        {
            InitializeComponent();
        }
    }
}
