/*
 * Code-behind for the PID controller faceplate; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.SPID.View
{
    /// <summary>
    /// Фейсплейт ПИД-регулятора SPID.
    /// </summary>
    public partial class SPIDControlView : UserControl
    {
        public SPIDControlView()
        {
            InitializeComponent();
        }
    }
}
