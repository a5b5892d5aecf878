using System.Windows.Controls;

namespace Trainer.Model.Item.Library.RegValve01.View;

/// <summary>
/// Логика взаимодействия для RegValve01v03View.xaml.
/// </summary>
public partial class RegValve01v03View : UserControl
{
    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    public RegValve01v03View() => InitializeComponent();
}
