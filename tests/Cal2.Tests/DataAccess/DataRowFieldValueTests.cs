/*
 * Checks that CommonMethod reads a decimal DataRow field as a double with its fraction intact
 * while the thread culture uses a decimal comma.
 */
using System.Data;
using System.Globalization;
using System.Threading;
using Telveria.FW.Common;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// CommonMethod's readers of DataRow fields.
    /// </summary>
    public class DataRowFieldValueTests
    {
        [Fact]
        public void DecimalColumnIsReadWithItsFractionUnderACommaCulture()
        {
            // The thread culture is saved so that the finally block can restore it for later tests
            // on this thread.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes 1.5 as "1,5", so a conversion through text with a different culture
                // would not give 1.5.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                DataTable table = new DataTable();
                table.Columns.Add("Value", typeof(decimal));
                // The column is typed decimal, so the cell holds the decimal 1.5 and not text.
                DataRow row = table.Rows.Add(1.5m);

                Assert.Equal(1.5, CommonMethod.GetDataRowFieldValueToDouble(row, "Value"), 9);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
