using System.Windows.Controls;

namespace Trainer.Model.Item.Library.RegValve01.View.Properties;

/// <summary>
/// Логика взаимодействия для RegValve01PropertiesView.xaml.
/// </summary>
public partial class RegValve01PropertiesView : UserControl
{
    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public RegValve01PropertiesView() => InitializeComponent();
}
