using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase.Temperatures;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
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

        private class TemperatureField : JJF1101_2003_ExportData
        {
            public List<NPOIValue> IndexInfo(CalibrationRecord record)
            {
                CalRecord = record;
                return GetInfo_UUTInfo_UUTIndexInfo();
            }
        }

        [Fact]
        public void PressureSensorBaseErrorCellHoldsTheError()
        {
            ISO17025_PressureSensor_TestData data = new ISO17025_PressureSensor_TestData { BaseErrorString = "+0.02mA", BaseErrorPercentString = "+0.1%" };

            List<NPOIValue> values = new PressureSensor().TestItemInfo(data);

            Assert.Equal("+0.02mA", values.Single(v => v.Row == 2 && v.Column == 1).Value);
        }

        [Fact]
        public void TemperatureFieldKeepsTemperatureAndHumidityLimits()
        {
            SpaceTemperatureFieldUUTInfo info = new SpaceTemperatureFieldUUTInfo
            {
                SubUUTType = new UUTType(),
                TemperatureMeasureRange = new TemperatureRange(-40, 150, TemperatureUnit.C),
                HumidityRangeLower = 20,
                HumidityRangeUpper = 98
            };

            List<NPOIValue> values = new TemperatureField().IndexInfo(new CalibrationRecord { UUTInfo = info });

            Assert.Equal(150.0, values.Single(v => v.Row == 23 && v.Column == 3).Value);
            Assert.Equal(98.0, values.Single(v => v.Row == 27 && v.Column == 3).Value);
        }
    }
}
