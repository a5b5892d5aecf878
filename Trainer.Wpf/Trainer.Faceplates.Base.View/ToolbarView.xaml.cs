using System.Windows.Controls;

namespace Trainer.Faceplates.Base.View
{
	/// <summary> ToolbarView.xaml </summary>
	public partial class ToolbarView
	{
		#region Constructor of class 

		/// <summary> Constructor of class ToolbarView </summary>
		public ToolbarView()
		{
		    // Must stay first; controls declared in the XAML exist only afterward.
		    InitializeComponent();
        }
        #endregion
	}
}
