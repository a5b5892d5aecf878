using System.Windows.Controls;

namespace Trainer.Model.Item.Library.ProtectValveM90.View
{
	/// <summary>
	/// Interaction logic for ProtectValveM90View.xaml
	/// </summary>
	public partial class ProtectValveM90View : UserControl
	{
		public ProtectValveM90View()
		{
			// Builds the element tree declared in the XAML; named parts exist only after this.
			InitializeComponent();
		}
	}
}
