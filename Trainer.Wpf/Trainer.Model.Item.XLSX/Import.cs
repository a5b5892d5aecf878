using System;
using System.Collections.Generic;
using Trainer.Model.Project;

namespace Trainer.Model.Item.XLSX
{
    /// <summary>
    /// Загрузка настроек элементов из книги XLSX, выгруженной <see cref="Export"/>: каждому элементу проекта,
    /// чья строка есть на листе его вида, задаются значения столбцов [XLSheetColumn].
    /// </summary>
    public sealed class Import
    {
        private readonly ModelProject _project;
        private XLSheetBook _book;

        /// <summary>
        /// Фильтр диалога выбора файла.
        /// </summary>
        public static string WindowsDialogsFilter => Export.WindowsDialogsFilter;

        /// <summary>
        /// Были ли ошибки при загрузке.
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(Error);

        /// <summary>
        /// Ошибки загрузки (по строке на элемент).
        /// </summary>
        public string Error { get; private set; }

        public Import(ModelProject project)
        {
            _project = project;
        }

        /// <summary>
        /// Читает книгу и задаёт найденные настройки элементам.
        /// </summary>
        public void Load(string fileName)
        {
            _book = new XLSheetBook(fileName);
            var errors = new List<string>();
            foreach (var form in _project.Forms)
            {
                foreach (var item in Export.ItemsOf(form))
                {
                    try
                    {
                        _book.Read(form, item, item.Name);
                    }
                    catch (Exception ex)
                    {
                        errors.Add($"{form.Name}/{item.Name}: {ex.Message}");
                    }
                }
            }
            Error = string.Join(Environment.NewLine, errors);
        }

        /// <summary>
        /// Освобождает книгу.
        /// </summary>
        public void Close()
        {
            _book?.Dispose();
        }
    }
}
