using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
    /// <summary> PumpCommandView.xaml </summary>
    public partial class PumpCommandView
    {
        #region Constructor of class 

        /// <summary> Constructor of class PumpCommandView </summary>
        public PumpCommandView()
        {
            // Builds the XAML tree; named elements are null before this call.
            InitializeComponent();
        }
        #endregion
    }
}
