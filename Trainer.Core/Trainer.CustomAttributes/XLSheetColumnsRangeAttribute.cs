using System;

namespace Trainer.CustomAttributes
{
    /// <summary>
    /// Вложенный объект выгружается в лист XLSX диапазоном столбцов, начиная со столбца <see cref="Column"/>:
    /// столбцы его свойств с <see cref="XLSheetColumnAttribute"/> отсчитываются от этого столбца.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class XLSheetColumnsRangeAttribute : Attribute
    {
        public int Index { get; }
        public int Column { get; }
        public string Header { get; set; }

        public XLSheetColumnsRangeAttribute(int index, int column)
        {
            Index = index;
            Column = column;
        }
    }
}
