/*
 * Code-behind for the group indicator control; it only loads the XAML layout and sets no data
 * context itself.
 */
using System.Windows.Controls;

namespace Trainer.GroupIndicator.Views
{
    /// <summary>
    /// Групповой сигнализатор (DataContext — GroupIndicatorViewModel).
    /// </summary>
    public partial class GroupIndicatorView : UserControl
    {
        public GroupIndicatorView()
        {
            InitializeComponent();
        }
    }
}
