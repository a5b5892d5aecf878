using System.Collections.Generic;
using System.Linq;
using Trainer.Model.Form;
using Trainer.Model.Project;

namespace Trainer.Model.Item.XLSX
{
    /// <summary>
    /// Выгрузка настроек элементов проекта в книгу XLSX: лист на вид элемента, строка на элемент
    /// (форма, столбцы [XLSheetColumn] элемента, имя элемента).
    /// </summary>
    public sealed class Export
    {
        private readonly ModelProject _project;
        private readonly XLSheetBook _book = new XLSheetBook();

        /// <summary>
        /// Фильтр диалога выбора файла.
        /// </summary>
        public static string WindowsDialogsFilter => "Настройки элементов XLSX (*.xlsx)|*.xlsx";

        public Export(ModelProject project)
        {
            _project = project;
        }

        /// <summary>
        /// Записывает элементы всех форм в файл.
        /// </summary>
        public void Save(string fileName)
        {
            foreach (var form in _project.Forms)
            {
                foreach (var item in ItemsOf(form))
                {
                    _book.Write(form, item, item.Name);
                }
            }
            _book.SaveAs(fileName);
        }

        /// <summary>
        /// Освобождает книгу.
        /// </summary>
        public void Close()
        {
            _book.Dispose();
        }

        /// <summary>
        /// Элементы формы, включая элементы её групп.
        /// </summary>
        internal static IEnumerable<ModelFormItem> ItemsOf(ModelForm form) =>
            form.Items.Concat(form.Groups.SelectMany(g => g.Items));
    }
}
