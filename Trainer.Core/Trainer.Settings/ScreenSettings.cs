using System;

namespace Trainer.Settings
{
    /// <summary>
    /// Параметры окна просмотра на одном мониторе.
    /// </summary>
    [Serializable]
    public class ScreenSettings
    {
        /// <summary>
        /// Имя устройства монитора (Screen.DeviceName).
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Показывать ли окно просмотра на этом мониторе.
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Ширина окна, пикс.
        /// </summary>
        public int MainWindowWidth { get; set; } = 1920;

        /// <summary>
        /// Высота окна, пикс.
        /// </summary>
        public int MainWindowHeight { get; set; } = 1200;
    }
}
