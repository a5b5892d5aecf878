using System.Collections.Generic;
using System.Linq;
using Trainer.Model.Project;

namespace Trainer.OPC.CSV
{
    /// <summary>
    /// Выгрузка адресов тегов проекта в CSV: свойства с [Tag] проекта, форм, элементов и их контрольных панелей.
    /// </summary>
    public sealed class Export
    {
        private readonly ModelProject _project;

        /// <summary>
        /// Фильтр диалога выбора файла.
        /// </summary>
        public static string WindowsDialogsFilter => TagSourcesCsv.Filter;

        public Export(ModelProject project)
        {
            _project = project;
        }

        /// <summary>
        /// Записывает адреса тегов в файл.
        /// </summary>
        public void Save(string fileName)
        {
            TagSourcesCsv.Write(fileName, GetRows());
        }

        private IEnumerable<TagSourceRow> GetRows()
        {
            var rows = TagSourcesCsv.GetRows(null, null, _project);
            foreach (var form in _project.Forms)
            {
                rows = rows.Concat(TagSourcesCsv.GetRows(form.Name, null, form));
                foreach (var item in Model.Item.XLSX.Export.ItemsOf(form))
                {
                    rows = rows.Concat(TagSourcesCsv.GetRows(form.Name, item.Name, item))
                        .Concat(TagSourcesCsv.GetRows(form.Name, item.Name, item.ControlProcess, nameof(item.ControlProcess) + "."));
                }
            }
            return rows;
        }
    }
}
