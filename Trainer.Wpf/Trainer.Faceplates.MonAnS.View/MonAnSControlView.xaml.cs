/*
 * Code-behind for a user control whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.MonAnS.View;

public partial class MonAnSControlView : UserControl
{
    #region Constructor

    public MonAnSControlView() { InitializeComponent(); }

    #endregion
}
