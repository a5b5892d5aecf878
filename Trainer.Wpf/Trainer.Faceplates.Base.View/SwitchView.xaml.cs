using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary> SwitchView.xaml </summary>
    public partial class SwitchView
    {
        #region Constructor of class 

        /// <summary> Constructor of class SwitchView </summary>
        public SwitchView()
        {
            // Loads SwitchView.xaml; code using its named elements must come after.
            InitializeComponent();
        }
        #endregion
    }
}
