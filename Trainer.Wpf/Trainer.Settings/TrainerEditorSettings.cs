using System;
using System.IO;
using System.Windows;
using Shared.Other;

namespace Trainer.Settings
{
    /// <summary>
    /// Параметры редактора; хранятся XML-файлом рядом с исполняемым файлом и записываются при каждом изменении.
    /// </summary>
    [Serializable]
    public class TrainerEditorSettings
    {
        /// <summary>
        /// Имя файла параметров.
        /// </summary>
        public const string SettingsFile = "TrainerEditorSettings.xml";

        private static TrainerEditorSettings _instance;

        private string _lastOpenedProject;
        private string _lastOpenedImport;
        private string _lastOpenedImage;
        private string _lastOpenedItemImage;
        private string _lastOpenedViewImage;
        private string _viewerExecutable;
        private string _imagePlayerExecutable;
        private Size _defaultSize = new Size(1920, 1080);

        private bool _loaded;

        /// <summary>
        /// Последний открытый проект.
        /// </summary>
        public string LastOpenedProject { get => _lastOpenedProject; set => Set(ref _lastOpenedProject, value); }

        /// <summary>
        /// Последний импортированный файл.
        /// </summary>
        public string LastOpenedImport { get => _lastOpenedImport; set => Set(ref _lastOpenedImport, value); }

        /// <summary>
        /// Последнее фоновое изображение формы.
        /// </summary>
        public string LastOpenedImage { get => _lastOpenedImage; set => Set(ref _lastOpenedImage, value); }

        /// <summary>
        /// Последнее изображение элемента.
        /// </summary>
        public string LastOpenedItemImage { get => _lastOpenedItemImage; set => Set(ref _lastOpenedItemImage, value); }

        /// <summary>
        /// Последнее изображение для просмотра из элемента.
        /// </summary>
        public string LastOpenedViewImage { get => _lastOpenedViewImage; set => Set(ref _lastOpenedViewImage, value); }

        /// <summary>
        /// Исполняемый файл просмотра.
        /// </summary>
        public string ViewerExecutable { get => _viewerExecutable; set => Set(ref _viewerExecutable, value); }

        /// <summary>
        /// Исполняемый файл Image Player.
        /// </summary>
        public string ImagePlayerExecutable { get => _imagePlayerExecutable; set => Set(ref _imagePlayerExecutable, value); }

        /// <summary>
        /// Размер новой формы.
        /// </summary>
        public Size DefaultSize { get => _defaultSize; set => Set(ref _defaultSize, value); }

        /// <summary>
        /// Параметры редактора (один экземпляр на приложение).
        /// </summary>
        public static TrainerEditorSettings Open()
        {
            if (_instance == null)
            {
                _instance = SerializeHelperXML.Deserialize(typeof(TrainerEditorSettings), FileName) as TrainerEditorSettings
                    ?? new TrainerEditorSettings();
                _instance._loaded = true;
            }
            return _instance;
        }

        /// <summary>
        /// Записывает параметры в файл.
        /// </summary>
        public static void Save(TrainerEditorSettings settings)
        {
            SerializeHelperXML.Serialize(settings, typeof(TrainerEditorSettings), FileName);
        }

        private static string FileName => Path.Combine(AppContext.BaseDirectory, SettingsFile);

        private void Set<T>(ref T field, T value)
        {
            field = value;
            if (_loaded)
            {
                Save(this);
            }
        }
    }
}
