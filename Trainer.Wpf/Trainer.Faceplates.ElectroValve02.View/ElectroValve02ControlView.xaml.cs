/*
 * Code-behind for the ElectroValve02 faceplate view; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.ElectroValve02.View
{
    /// <summary>
    /// Фейсплейт электроприводного клапана ElectroValve02.
    /// </summary>
    public partial class ElectroValve02ControlView : UserControl
    {
        public ElectroValve02ControlView()
        {
            InitializeComponent();
        }
    }
}
