using System;
using System.IO;

namespace Trainer.Helpers
{
    /// <summary>
    /// Вид файла по его расширению.
    /// </summary>
    public static class IOHelper
    {
        /// <summary>
        /// Файл CSV.
        /// </summary>
        public static bool IsCSV(string fileName) => HasExtension(fileName, ".csv");

        /// <summary>
        /// Книга Excel XLSX.
        /// </summary>
        public static bool IsXLSX(string fileName) => HasExtension(fileName, ".xlsx");

        private static bool HasExtension(string fileName, string extension) =>
            string.Equals(Path.GetExtension(fileName), extension, StringComparison.OrdinalIgnoreCase);
    }
}
