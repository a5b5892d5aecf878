using System;
using System.Collections.Generic;
using System.Linq;
using Trainer.Model.Project;

namespace Trainer.OPC.CSV
{
    /// <summary>
    /// Загрузка адресов тегов из CSV, выгруженного <see cref="Export"/>: <see cref="Parse"/> читает файл,
    /// <see cref="SetBindings"/> задаёт теги свойствам проекта, форм и элементов.
    /// </summary>
    public sealed class Import
    {
        private readonly ModelProject _project;
        private List<TagSourceRow> _rows = new List<TagSourceRow>();

        /// <summary>
        /// Фильтр диалога выбора файла.
        /// </summary>
        public static string WindowsDialogsFilter => TagSourcesCsv.Filter;

        public Import(ModelProject project)
        {
            _project = project;
        }

        /// <summary>
        /// Читает строки файла.
        /// </summary>
        public void Parse(string fileName)
        {
            _rows = TagSourcesCsv.Read(fileName);
        }

        /// <summary>
        /// Задаёт прочитанные теги; строка с неизвестной формой или элементом — ошибка.
        /// </summary>
        public void SetBindings()
        {
            foreach (var row in _rows)
            {
                TagSourcesCsv.SetSource(FindOwner(row), row.Property, row.Source);
            }
        }

        private object FindOwner(TagSourceRow row)
        {
            if (string.IsNullOrEmpty(row.Form))
            {
                return _project;
            }

            var form = _project.Forms.FirstOrDefault(f => f.Name == row.Form)
                ?? throw new InvalidOperationException($"Нет формы {row.Form}.");
            if (string.IsNullOrEmpty(row.Item))
            {
                return form;
            }

            return Model.Item.XLSX.Export.ItemsOf(form).FirstOrDefault(i => i.Name == row.Item)
                ?? throw new InvalidOperationException($"Нет элемента {row.Form}/{row.Item}.");
        }
    }
}
