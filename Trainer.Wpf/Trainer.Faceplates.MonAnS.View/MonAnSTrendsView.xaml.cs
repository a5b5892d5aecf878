/*
 * Code-behind for a user control; construction just loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.MonAnS.View;

public partial class MonAnSTrendsView : UserControl
{
    #region Constructor

    public MonAnSTrendsView() { InitializeComponent(); }

    #endregion
}
