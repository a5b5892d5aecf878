using System.Windows;

namespace Trainer.App.Editor
{
    /// <summary>
    /// Редактор проектов тренажёра: открывает главное окно.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new MainWindow().Show();
        }
    }
}
