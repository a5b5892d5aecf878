using System.IO;

namespace Shared.FileUtils
{
    /// <summary>
    /// Работа с путями файлов.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Путь <paramref name="path"/> относительно <paramref name="basePath"/>; обратное преобразование —
        /// Path.Combine(basePath, результат).
        /// </summary>
        public static string GetRelativePath(string path, string basePath)
        {
            return Path.GetRelativePath(basePath, path);
        }
    }
}
