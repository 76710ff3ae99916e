using System.Data;
using CsvRows = Cal2.Util.CsvHelper;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// Rows pasted into the batch DUT wizard (130, Ctrl+V on its grid): the clipboard text is
    /// read into a table by Cal2.Util.CsvHelper.CsvToDataTable.
    /// </summary>
    public class ClipboardRowsTests
    {
        [Fact]
        public void ShorterLaterRowFillsItsMissingCellsWithEmptyText()
        {
            DataTable table = CsvRows.CsvToDataTable("SN001\tModel A\t0~1MPa\r\nSN002\tModel B");

            Assert.Equal(3, table.Columns.Count);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("SN002", table.Rows[1][0]);
            Assert.Equal("Model B", table.Rows[1][1]);
            Assert.Equal(string.Empty, table.Rows[1][2]);
        }
    }
}
