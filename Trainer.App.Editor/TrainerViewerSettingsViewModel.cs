using System.Collections.ObjectModel;
using System.Linq;
using Shared.MvvmHelpers;
using Trainer.Model.Form.Interface;
using Trainer.Settings;
using Screen = System.Windows.Forms.Screen;

namespace Trainer.App.Editor
{
    /// <summary>
    /// Редактируемые параметры приложения просмотра (<see cref="TrainerViewerSettings"/>).
    /// </summary>
    public sealed class TrainerViewerSettingsViewModel : ViewModelBase
    {
        private TrainerViewerSettings _settings = new TrainerViewerSettings();

        /// <summary>
        /// Режим отладки: просмотр открывает форму, выбранную в редакторе.
        /// </summary>
        public bool DebugMode
        {
            get => _settings.DebugMode;
            set { _settings.DebugMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Стартовая форма.
        /// </summary>
        public string StartForm
        {
            get => _settings.StartForm;
            set { _settings.StartForm = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Имя пользователя.
        /// </summary>
        public string Username
        {
            get => _settings.Username;
            set { _settings.Username = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Пароль пользователя.
        /// </summary>
        public string Password
        {
            get => _settings.Password;
            set { _settings.Password = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Исполняемый файл просмотра логик.
        /// </summary>
        public string LogicsViewExecutable
        {
            get => _settings.LogicsViewExecutable;
            set { _settings.LogicsViewExecutable = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Мониторы: сохранённые и подключённые сейчас.
        /// </summary>
        public ObservableCollection<ScreenSettings> Screens { get; } = new ObservableCollection<ScreenSettings>();

        /// <summary>
        /// Формы проекта без окна (для выбора стартовой формы).
        /// </summary>
        public ObservableCollection<IFormViewModel> NoWindowForms { get; private set; }

        /// <summary>
        /// Задаёт формы открытого проекта.
        /// </summary>
        public void SetNoWindowsForms(ObservableCollection<IFormViewModel> forms)
        {
            NoWindowForms = forms;
            OnPropertyChanged(nameof(NoWindowForms));
        }

        /// <summary>
        /// Читает параметры из файла.
        /// </summary>
        public void Open(string fileName)
        {
            _settings = TrainerViewerSettings.Open(fileName, true);
            Screens.Clear();
            foreach (var screen in _settings.ViewerOnScreens)
            {
                Screens.Add(screen);
            }
            foreach (var screen in Screen.AllScreens.Where(s => Screens.All(e => e.DeviceName != s.DeviceName)))
            {
                Screens.Add(new ScreenSettings { DeviceName = screen.DeviceName, MainWindowWidth = screen.Bounds.Width, MainWindowHeight = screen.Bounds.Height });
            }
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Записывает параметры в файл.
        /// </summary>
        public void Save(string fileName)
        {
            _settings.FileName = fileName;
            _settings.ViewerOnScreens = Screens.ToList();
            TrainerViewerSettings.Save(_settings);
        }
    }
}
