using System;

namespace Trainer.CustomAttributes
{
    /// <summary>
    /// Свойство выгружается в столбец листа XLSX с номером <see cref="Column"/> и заголовком <see cref="Header"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class XLSheetColumnAttribute : Attribute
    {
        public int Column { get; }
        public string Header { get; set; }

        public XLSheetColumnAttribute(int column)
        {
            Column = column;
        }
    }
}
