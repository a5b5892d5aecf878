using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;
using Shared.Reflection.Helpers;
using Trainer.CustomAttributes;

namespace Trainer.Model.Item.XLSX
{
    /// <summary>
    /// Книга XLSX настроек: лист на тип объекта, строка на объект. Столбцы — члены с [XLSheetColumn] владельца
    /// (например, формы) и объекта; вложенный объект с [XLSheetColumnsRange] занимает столбцы, отсчитываемые
    /// от первого столбца диапазона. Имя объекта пишется в столбец «Элемент» за последним столбцом строки.
    /// </summary>
    public sealed class XLSheetBook : IDisposable
    {
        /// <summary>
        /// Header of the name column, placed after the last data column.
        /// </summary>
        private const string KeyHeader = "Элемент";

        private readonly XLWorkbook _workbook;

        /// <summary>
        /// Новая пустая книга.
        /// </summary>
        public XLSheetBook()
        {
            _workbook = new XLWorkbook();
        }

        /// <summary>
        /// Книга из файла.
        /// </summary>
        public XLSheetBook(string fileName)
        {
            _workbook = new XLWorkbook(fileName);
        }

        /// <summary>
        /// Добавляет строку объекта на лист его типа (лист создаётся с заголовками при первой строке).
        /// </summary>
        /// <param name="owner">Владелец, чьи столбцы опознают строку вместе с именем.</param>
        /// <param name="item">Объект.</param>
        /// <param name="itemName">Имя объекта.</param>
        public void Write(object owner, object item, string itemName)
        {
            var cells = GetCells(owner, item, out int keyColumn);
            // The sheet is named by the type's simple name, so same-named types from different
            // namespaces share one sheet.
            string sheetName = item.GetType().Name;
            if (!_workbook.Worksheets.TryGetWorksheet(sheetName, out IXLWorksheet sheet))
            {
                sheet = _workbook.Worksheets.Add(sheetName);
                foreach (var cell in cells)
                {
                    // Headers are written only when the sheet is created; later rows with other
                    // columns leave them unchanged.
                    sheet.Cell(1, cell.Column).Value = cell.Header;
                }
                sheet.Cell(1, keyColumn).Value = KeyHeader;
            }

            int row = sheet.LastRowUsed().RowNumber() + 1;
            foreach (var cell in cells)
            {
                sheet.Cell(row, cell.Column).Value = ToCellValue(cell.GetValue());
            }
            sheet.Cell(row, keyColumn).Value = itemName;
        }

        /// <summary>
        /// Записывает в объект значения его столбцов из строки, найденной по владельцу и имени.
        /// </summary>
        /// <returns>Найдена ли строка объекта.</returns>
        public bool Read(object owner, object item, string itemName)
        {
            if (!_workbook.Worksheets.TryGetWorksheet(item.GetType().Name, out IXLWorksheet sheet))
            {
                return false;
            }

            var cells = GetCells(owner, item, out int keyColumn);
            var ownerCells = cells.Where(c => c.Target == owner).ToList();
            // Skip(1) skips the header row. A row matches when the name and every owner column are
            // equal as text.
            var row = sheet.RowsUsed().Skip(1).FirstOrDefault(r => r.Cell(keyColumn).GetString() == itemName
                && ownerCells.All(c => ToText(r.Cell(c.Column).Value) == ToText(ToCellValue(c.GetValue()))));
            if (row == null)
            {
                return false;
            }

            // Owner columns only identify the row; values are written into the item and its nested
            // objects only.
            foreach (var cell in cells.Where(c => c.Target != owner))
            {
                cell.SetValue(row.Cell(cell.Column).Value);
            }
            return true;
        }

        /// <summary>
        /// Записывает книгу в файл.
        /// </summary>
        public void SaveAs(string fileName)
        {
            _workbook.SaveAs(fileName);
        }

        public void Dispose()
        {
            _workbook.Dispose();
        }

        /// <summary>
        /// Ячейки строки владельца и объекта; столбец имени — следующий за последним из них.
        /// </summary>
        private static List<SheetCell> GetCells(object owner, object item, out int keyColumn)
        {
            var cells = GetCells(owner).Concat(GetCells(item)).ToList();
            // Example: columns 1–3 plus a range at 5 with inner columns 1 and 2 (so 5, 6) give a
            // name column of 7. With no columns it is 1.
            keyColumn = cells.Count == 0 ? 1 : cells.Max(c => c.Column) + 1;
            return cells;
        }

        private static IEnumerable<SheetCell> GetCells(object target)
        {
            foreach (var member in Members.GetMembers(target))
            {
                if (member.GetMemberAttribute<XLSheetColumnAttribute>() is XLSheetColumnAttribute column)
                {
                    yield return new SheetCell(column.Column, column.Header ?? member.Name, member, target, target);
                }
                else if (member.GetMemberAttribute<XLSheetColumnsRangeAttribute>() is XLSheetColumnsRangeAttribute range
                    && Members.GetValue<object>(member, target) is object nested)
                {
                    foreach (var inner in GetCells(nested))
                    {
                        // Inner column 1 lands on the range's first column: a range at 10 with
                        // inner column 3 gives column 12. Header example: "Range Inner".
                        yield return new SheetCell(range.Column + inner.Column - 1, $"{range.Header ?? member.Name} {inner.Header}",
                            inner.Member, inner.Holder, target);
                    }
                }
            }
        }

        private static XLCellValue ToCellValue(object value)
        {
            switch (value)
            {
                case null:
                    return Blank.Value;
                case bool flag:
                    return flag;
                case string text:
                    return text;
                case Enum:
                    return value.ToString();
                case byte or sbyte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    // Every numeric type is stored as a double, so long, ulong and decimal values
                    // beyond double precision are rounded.
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                default:
                    // Other types go through their TypeConverter in invariant form; SetValue reads
                    // them back the same way.
                    return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
            }
        }

        private static string ToText(XLCellValue value) =>
            value.IsNumber ? value.GetNumber().ToString("R", CultureInfo.InvariantCulture) : value.ToString();

        /// <summary>
        /// Ячейка строки: столбец, заголовок, член объекта и объект, в котором он лежит
        /// (для столбцов диапазона — вложенный объект, Target — его владелец в строке).
        /// </summary>
        private sealed class SheetCell
        {
            public SheetCell(int column, string header, MemberInfo member, object holder, object target)
            {
                Column = column;
                Header = header;
                Member = member;
                Holder = holder;
                Target = target;
            }

            public int Column { get; }
            public string Header { get; }
            public MemberInfo Member { get; }
            public object Holder { get; }
            public object Target { get; }

            public object GetValue() => Members.GetValue<object>(Member, Holder);

            /// <summary>
            /// Записывает значение ячейки в член; пустая ячейка очищает строку и не меняет прочие значения.
            /// </summary>
            public void SetValue(XLCellValue value)
            {
                // The member must be a property or a field; any other MemberInfo throws
                // InvalidCastException.
                Type type = Member is PropertyInfo property ? property.PropertyType : ((FieldInfo)Member).FieldType;
                // A blank cell sets a string member to null and leaves members of other types
                // unchanged.
                if (value.IsBlank)
                {
                    if (type == typeof(string))
                    {
                        Members.SetValue(Member, Holder, null);
                    }
                    return;
                }

                // A number goes to a primitive type through Convert.ChangeType, for example 2.5 to
                // int gives 2 and out-of-range values throw. Enums and other types are parsed from
                // text.
                object result = value.IsBoolean && type == typeof(bool) ? value.GetBoolean()
                    : value.IsNumber && type.IsPrimitive ? Convert.ChangeType(value.GetNumber(), type, CultureInfo.InvariantCulture)
                    : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(ToText(value));
                Members.SetValue(Member, Holder, result);
            }
        }
    }
}
