using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Shared.Other;

namespace Trainer.Settings
{
    /// <summary>
    /// Параметры приложения просмотра; хранятся XML-файлом рядом с исполняемым файлом просмотра.
    /// </summary>
    [Serializable]
    public class TrainerViewerSettings
    {
        /// <summary>
        /// Имя файла параметров.
        /// </summary>
        public const string SettingsFile = "TrainerViewerSettings.xml";

        private static TrainerViewerSettings _default;

        /// <summary>
        /// Файл проекта.
        /// </summary>
        public string Project { get; set; }

        /// <summary>
        /// Режим отладки: открывать последнюю показанную форму и показывать время чтения переменных.
        /// </summary>
        public bool DebugMode { get; set; }

        /// <summary>
        /// Последняя показанная форма (для режима отладки).
        /// </summary>
        public string DebugForm { get; set; }

        /// <summary>
        /// Стартовая форма.
        /// </summary>
        public string StartForm { get; set; }

        /// <summary>
        /// Исполняемый файл просмотра логик.
        /// </summary>
        public string LogicsViewExecutable { get; set; }

        /// <summary>
        /// Имя пользователя.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Пароль пользователя.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Мониторы, на которых показываются окна просмотра.
        /// </summary>
        public List<ScreenSettings> ViewerOnScreens { get; set; } = new List<ScreenSettings>();

        /// <summary>
        /// Файл, из которого прочитаны параметры.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        /// <summary>
        /// Параметры из файла рядом с исполняемым файлом (один экземпляр на приложение).
        /// </summary>
        public static TrainerViewerSettings Open()
        {
            return _default ??= Open(Path.Combine(AppContext.BaseDirectory, SettingsFile), true);
        }

        /// <summary>
        /// Параметры из заданного файла.
        /// </summary>
        /// <param name="fileName">Файл параметров.</param>
        /// <param name="reload">Перечитать файл, даже если он уже открыт этим приложением.</param>
        public static TrainerViewerSettings Open(string fileName, bool reload)
        {
            if (!reload && _default != null && _default.FileName == fileName)
            {
                return _default;
            }

            var settings = SerializeHelperXML.Deserialize(typeof(TrainerViewerSettings), fileName) as TrainerViewerSettings
                ?? new TrainerViewerSettings();
            settings.FileName = fileName;
            return settings;
        }

        /// <summary>
        /// Записывает параметры в их файл.
        /// </summary>
        public static void Save(TrainerViewerSettings settings)
        {
            SerializeHelperXML.Serialize(settings, typeof(TrainerViewerSettings), settings.FileName);
        }
    }
}
