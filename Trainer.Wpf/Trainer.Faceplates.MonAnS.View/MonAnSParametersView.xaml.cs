/*
 * Code-behind for a user control; its constructor does nothing beyond loading the XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.MonAnS.View;

public partial class MonAnSParametersView : UserControl
{
    #region Constructor

    public MonAnSParametersView() { InitializeComponent(); }

    #endregion
}
