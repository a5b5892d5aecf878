/*
 * Round-trips a nested settings object through an XLSheetBook workbook, and its tagged source
 * through TagSourcesCsv. The nested types map properties to columns with XLSheetColumn, and map
 * nested objects to column ranges with XLSheetColumnsRange. Rows are looked up by form name and
 * item name. The CSV row can then write a new source back into a copy.
 */
using System.IO;
using ClosedXML.Excel;
using Trainer.CustomAttributes;
using Trainer.Model.Item.XLSX;
using Trainer.OPC.CSV;
using Xunit;

namespace Trainer.Tests
{
    public sealed class ExportImportTests
    {
        /// <summary>
        /// Supplies the form name that, together with the item name, keys the Valve row.
        /// </summary>
        public sealed class Form
        {
            [XLSheetColumn(1, Header = "Форма")]
            public string Name { get; set; }
        }

        public sealed class Caption
        {
            [XLSheetColumn(1, Header = "Текст")]
            public string Text { get; set; }
        }

        /// <summary>
        /// Nested through RemoteMode, with Caption nested one level deeper, so the column mapping
        /// has to handle two levels of ranges.
        /// </summary>
        public sealed class Mode
        {
            [XLSheetColumnsRange(1, 3, Header = "Подпись")]
            public Caption Caption { get; set; } = new Caption();

            [XLSheetColumn(1, Header = "Активность")]
            public bool IsEnabled { get; set; }

            [XLSheetColumn(2, Header = "Текст")]
            public string Text { get; set; }
        }

        public sealed class Valve
        {
            /// <summary>
            /// MainSource is the only property with the Tag attribute, and the CSV is expected to
            /// hold exactly one row, for it.
            /// </summary>
            [XLSheetColumn(2, Header = "Основная привязка"), Tag]
            public string MainSource { get; set; }

            [XLSheetColumn(3, Header = "Граница")]
            public double Limit { get; set; }

            [XLSheetColumnsRange(1, 4, Header = "RemoteMode")]
            public Mode RemoteMode { get; set; } = new Mode();
        }

        [Fact]
        public void ItemSettingsAndTagSourcesComeBackFromXlsxAndCsv()
        {
            var directory = TestEnvironment.NewProjectDirectory();
            string xlsx = Path.Combine(directory, "items.xlsx"), csv = Path.Combine(directory, "tags.csv");
            var form = new Form { Name = "F1" };
            var valve = new Valve { MainSource = "U1.XV1.PV", Limit = 2.5, RemoteMode = { IsEnabled = true, Text = "Дист", Caption = { Text = "Клапан" } } };
            using (var book = new XLSheetBook())
            {
                book.Write(form, valve, "XV1");
                book.SaveAs(xlsx);
            }
            TagSourcesCsv.Write(csv, TagSourcesCsv.GetRows(form.Name, "XV1", valve));

            using (var workbook = new XLWorkbook(xlsx))
            {
                // Pins the RemoteMode text to row 2, column 5 of the sheet named after the Valve
                // type.
                Assert.Equal("Дист", workbook.Worksheet(nameof(Valve)).Cell(2, 5).GetString());
            }
            var copy = new Valve();
            using (var book = new XLSheetBook(xlsx))
            {
                // The same item under another form name is expected not to be found, so Read
                // returns false.
                Assert.False(book.Read(new Form { Name = "F2" }, new Valve(), "XV1"));
                Assert.True(book.Read(form, copy, "XV1"));
            }
            Assert.Equal(("U1.XV1.PV", 2.5, true, "Дист"), (copy.MainSource, copy.Limit, copy.RemoteMode.IsEnabled, copy.RemoteMode.Text));
            Assert.Equal("Клапан", copy.RemoteMode.Caption.Text);

            var row = Assert.Single(TagSourcesCsv.Read(csv));
            // The row names its property, and SetSource writes the new source into that property
            // on the copy.
            TagSourcesCsv.SetSource(copy, row.Property, "U2.XV1.PV");
            Assert.Equal(("F1", "XV1", "U2.XV1.PV"), (row.Form, row.Item, copy.MainSource));
        }
    }
}
