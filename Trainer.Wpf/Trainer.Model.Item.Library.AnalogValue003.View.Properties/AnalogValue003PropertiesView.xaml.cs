namespace Trainer.Model.Item.Library.AnalogValue003.View.Properties
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AnalogValue003PropertiesView.xaml.
    /// </summary>
    public partial class AnalogValue003PropertiesView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogValue003PropertiesView" /> class.
        /// </summary>
        public AnalogValue003PropertiesView()
        {
            // Loads the content declared in the XAML file; without this call the control shows
            // nothing.
            InitializeComponent();
        }
    }
}
