/*
 * Code-behind for a properties user control; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.MonAnS.View.Properties;

public partial class MonAnSControlPropertiesView : UserControl
{
    #region Constructor

    public MonAnSControlPropertiesView() { InitializeComponent(); }

    #endregion
}
