/*
 * A nested subclass exposes the protected conclusion builder of the temperature export base,
 * setting CalRecord first. The test passes a record with empty calibration info and temperature
 * UUT info but no test data. It checks that the cell at row 59, column 13 holds an empty string
 * rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The cover conclusion of a verification record that has no test data yet: the cell is
    /// written empty.
    /// </summary>
    public class CoverConclusionTests
    {
        private class Temperature : TemperatureExportDataBase
        {
            public List<NPOIValue> Conclusion(CalibrationRecord record)
            {
                // The builder reads CalRecord, so the record must be assigned before the call.
                CalRecord = record;
                return GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion();
            }
        }

        [Fact]
        public void TemperatureRecordWithoutTestDataOrAccuracyGetsEmptyConclusion()
        {
            CalibrationRecord record = new CalibrationRecord { CalibrationInfo = new CalibrationInfo(), UUTInfo = new TemperatureUUTInfo() };

            List<NPOIValue> values = new Temperature().Conclusion(record);

            // Single also fails if that cell is missing or written twice.
            Assert.Equal(string.Empty, values.Single(v => v.Row == 59 && v.Column == 13).Value);
        }
    }
}
