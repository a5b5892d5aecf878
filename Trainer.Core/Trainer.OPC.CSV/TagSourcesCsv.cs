using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Trainer.CustomAttributes;

namespace Trainer.OPC.CSV
{
    /// <summary>
    /// Адрес тега, заданный свойству с [Tag] объекта проекта: форма и элемент (пустые для проекта и формы),
    /// путь свойства (через точку для вложенного объекта, например «ControlProcess.PVSource») и тег.
    /// </summary>
    public sealed class TagSourceRow
    {
        public string Form { get; set; }
        public string Item { get; set; }
        public string Property { get; set; }
        public string Source { get; set; }
    }

    /// <summary>
    /// Файл CSV адресов тегов проекта: строка «Форма;Элемент;Свойство;Тег» на каждое свойство с [Tag].
    /// </summary>
    public static class TagSourcesCsv
    {
        /// <summary>
        /// Фильтр диалога выбора файла.
        /// </summary>
        public const string Filter = "Теги проекта CSV (*.csv)|*.csv";

        private const char Separator = ';';

        /// <summary>
        /// Строки всех строковых свойств с [Tag] объекта.
        /// </summary>
        /// <param name="form">Имя формы.</param>
        /// <param name="item">Имя элемента.</param>
        /// <param name="owner">Объект (null — строк нет).</param>
        /// <param name="prefix">Путь объекта от элемента, например «ControlProcess.».</param>
        public static IEnumerable<TagSourceRow> GetRows(string form, string item, object owner, string prefix = "")
        {
            if (owner == null)
            {
                return Enumerable.Empty<TagSourceRow>();
            }

            return owner.GetType().GetProperties()
                .Where(p => p.PropertyType == typeof(string) && Attribute.IsDefined(p, typeof(TagAttribute)))
                .Select(p => new TagSourceRow { Form = form, Item = item, Property = prefix + p.Name, Source = (string)p.GetValue(owner) })
                .ToList();
        }

        /// <summary>
        /// Задаёт тег свойству объекта по пути свойства; пустой тег снимает привязку.
        /// </summary>
        public static void SetSource(object owner, string property, string source)
        {
            string[] names = property.Split('.');
            for (int i = 0; i < names.Length; i++)
            {
                PropertyInfo info = owner.GetType().GetProperty(names[i])
                    ?? throw new InvalidOperationException($"У {owner.GetType().Name} нет свойства {names[i]}.");
                if (i < names.Length - 1)
                {
                    owner = info.GetValue(owner) ?? throw new InvalidOperationException($"{property}: {names[i]} не задано.");
                }
                else
                {
                    info.SetValue(owner, string.IsNullOrEmpty(source) ? null : source);
                }
            }
        }

        /// <summary>
        /// Записывает строки в файл (UTF-8 с BOM, разделитель «;», первая строка — заголовки).
        /// </summary>
        public static void Write(string fileName, IEnumerable<TagSourceRow> rows)
        {
            var lines = new List<string> { "Форма;Элемент;Свойство;Тег" };
            lines.AddRange(rows.Select(r => string.Join(Separator, new[] { r.Form, r.Item, r.Property, r.Source }.Select(Quote))));
            File.WriteAllLines(fileName, lines, new UTF8Encoding(true));
        }

        /// <summary>
        /// Читает строки файла (без строки заголовков).
        /// </summary>
        public static List<TagSourceRow> Read(string fileName)
        {
            return File.ReadAllLines(fileName).Skip(1)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(Split)
                .Select(f => new TagSourceRow { Form = f[0], Item = f[1], Property = f[2], Source = f.Count > 3 ? f[3] : string.Empty })
                .ToList();
        }

        private static string Quote(string field)
        {
            field ??= string.Empty;
            return field.IndexOfAny(new[] { Separator, '"' }) >= 0 ? $"\"{field.Replace("\"", "\"\"")}\"" : field;
        }

        private static List<string> Split(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == Separator && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
