using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// Export data classes put each value into its own cell of the sheet.
    /// </summary>
    public class ExportDataCellTests
    {
        private class PressureSensor : ISO17025_PressureSensor_ExportData
        {
            public List<NPOIValue> TestItemInfo(TestDataBase testData)
            {
                return GetData_TestItemInfo(testData, "Data1");
            }
        }

        [Fact]
        public void PressureSensorBaseErrorCellHoldsTheError()
        {
            ISO17025_PressureSensor_TestData data = new ISO17025_PressureSensor_TestData { BaseErrorString = "+0.02mA", BaseErrorPercentString = "+0.1%" };

            List<NPOIValue> values = new PressureSensor().TestItemInfo(data);

            Assert.Equal("+0.02mA", values.Single(v => v.Row == 2 && v.Column == 1).Value);
        }
    }
}
