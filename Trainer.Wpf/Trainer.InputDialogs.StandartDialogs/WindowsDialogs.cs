using System.IO;
using Microsoft.Win32;

namespace Trainer.InputDialogs.StandartDialogs
{
    /// <summary>
    /// Стандартные диалоги выбора файла.
    /// </summary>
    public static class WindowsDialogs
    {
        /// <summary>
        /// Выбор существующего файла.
        /// </summary>
        /// <param name="path">Последний выбранный файл: диалог откроется в его папке.</param>
        /// <param name="name">Предлагаемое имя файла.</param>
        /// <param name="filter">Фильтр типов файлов.</param>
        /// <param name="filterIndex">Номер фильтра (с 1).</param>
        /// <returns>Выбранный файл или пустая строка при отмене.</returns>
        public static string SelectFileToOpen(string path = null, string name = null, string filter = null, int filterIndex = 1)
        {
            var dialog = new OpenFileDialog { FilterIndex = filterIndex };
            return Show(dialog, path, name, filter);
        }

        /// <summary>
        /// Выбор файла для записи.
        /// </summary>
        /// <param name="path">Последний выбранный файл: диалог откроется в его папке.</param>
        /// <param name="name">Предлагаемое имя файла.</param>
        /// <param name="filter">Фильтр типов файлов.</param>
        /// <returns>Выбранный файл или пустая строка при отмене.</returns>
        public static string SelectFilePathToSave(string path = null, string name = null, string filter = null)
        {
            return Show(new SaveFileDialog(), path, name, filter);
        }

        private static string Show(FileDialog dialog, string path, string name, string filter)
        {
            if (!string.IsNullOrEmpty(filter))
            {
                dialog.Filter = filter;
            }
            if (!string.IsNullOrEmpty(name))
            {
                dialog.FileName = name;
            }
            string directory = string.IsNullOrEmpty(path) ? null : Path.GetDirectoryName(path);
            if (Directory.Exists(directory))
            {
                dialog.InitialDirectory = directory;
            }
            return dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
        }
    }
}
