using System.Windows;

namespace Trainer.Pano.View
{
    /// <summary>
    /// Окно просмотра изображения (панорамы) элемента формы.
    /// </summary>
    public partial class PanoDialogView : Window
    {
        public PanoDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Показывает изображение модально.
        /// </summary>
        /// <param name="imagePath">Полный путь к файлу изображения.</param>
        public static void Show(string imagePath)
        {
            new PanoDialogView { Owner = Application.Current.MainWindow, DataContext = imagePath }.ShowDialog();
        }
    }
}
