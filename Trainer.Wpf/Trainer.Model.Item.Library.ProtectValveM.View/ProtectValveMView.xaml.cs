using System.Windows.Controls;

namespace Trainer.Model.Item.Library.ProtectValveM.View
{
	/// <summary>
	/// Interaction logic for ProtectValveMView.xaml
	/// </summary>
	public partial class ProtectValveMView : UserControl
	{
		public ProtectValveMView()
		{
			// Builds the element tree declared in the XAML; named parts exist only after this.
			InitializeComponent();
		}
	}
}
