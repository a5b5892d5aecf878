/*
 * Code-behind for a WPF user control; the constructor only loads the control's XAML layout.
 */
using System.Windows.Controls;

namespace Trainer.Faceplates.MessageInfo.View
{
    public partial class MessageViewInfoPropertiesView : UserControl
    {
        public MessageViewInfoPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
