using System.Windows.Controls;

namespace Trainer.Model.Item.Library.RegValve01.View;

/// <summary>
/// Логика взаимодействия для RegValve01v02View.xaml.
/// </summary>
public partial class RegValve01v02View : UserControl
{
    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public RegValve01v02View() => InitializeComponent();
}
