using System;
using System.IO;
using Shared.MvvmHelpers;
using Trainer.Settings;

namespace Trainer.App.Editor
{
    /// <summary>
    /// Настройки редактора и приложения просмотра. Параметры просмотра читаются из файла рядом
    /// с исполняемым файлом просмотра (пока он не выбран — рядом с редактором) и записываются туда же.
    /// </summary>
    public sealed class SettingsViewModel : ViewModelBase
    {
        private readonly TrainerEditorSettings _editorSettings = TrainerEditorSettings.Open();
        private string _viewerExecutable;
        private string _imagePlayerExecutable;
        private double _defaultFormWidth;
        private double _defaultFormHeight;

        /// <summary>
        /// Параметры приложения просмотра.
        /// </summary>
        public TrainerViewerSettingsViewModel SettingsTrainerViewer { get; } = new TrainerViewerSettingsViewModel();

        /// <summary>
        /// Исполняемый файл просмотра.
        /// </summary>
        public string ViewerExecutable
        {
            get => _viewerExecutable;
            set => SetValue(ref _viewerExecutable, value);
        }

        /// <summary>
        /// Исполняемый файл Image Player.
        /// </summary>
        public string ImagePlayerExecutable
        {
            get => _imagePlayerExecutable;
            set => SetValue(ref _imagePlayerExecutable, value);
        }

        /// <summary>
        /// Ширина новой формы.
        /// </summary>
        public double DefaultFormWidth
        {
            get => _defaultFormWidth;
            set => SetValue(ref _defaultFormWidth, value);
        }

        /// <summary>
        /// Высота новой формы.
        /// </summary>
        public double DefaultFormHeight
        {
            get => _defaultFormHeight;
            set => SetValue(ref _defaultFormHeight, value);
        }

        public SettingsViewModel()
        {
            Load();
        }

        /// <summary>
        /// Перечитывает настройки из файлов.
        /// </summary>
        public void Load()
        {
            ViewerExecutable = _editorSettings.ViewerExecutable;
            ImagePlayerExecutable = _editorSettings.ImagePlayerExecutable;
            DefaultFormWidth = _editorSettings.DefaultSize.Width;
            DefaultFormHeight = _editorSettings.DefaultSize.Height;
            SettingsTrainerViewer.Open(ViewerSettingsFile());
        }

        /// <summary>
        /// Записывает настройки редактора и параметры просмотра.
        /// </summary>
        public void Save()
        {
            _editorSettings.ViewerExecutable = ViewerExecutable;
            _editorSettings.ImagePlayerExecutable = ImagePlayerExecutable;
            _editorSettings.DefaultSize = new System.Windows.Size(DefaultFormWidth, DefaultFormHeight);
            SettingsTrainerViewer.Save(ViewerSettingsFile());
        }

        private string ViewerSettingsFile() =>
            Path.Combine(File.Exists(ViewerExecutable) ? Path.GetDirectoryName(ViewerExecutable) : AppContext.BaseDirectory,
                TrainerViewerSettings.SettingsFile);
    }
}
