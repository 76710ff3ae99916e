/*
 * Two nested subclasses expose the protected calibration base info builders of the generic and the
 * thermohygrometer export bases. Each sets CalRecord and a calibration Certificate before calling
 * its builder. Both tests feed a record numbered R-7, in environment range mode, whose range
 * values are never set. They check the record number at row 3, column 13 and a present but null
 * cell at row 24, column 13.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// A record kept in environment range mode whose ranges were never entered (no single
    /// temperature to start them from): the calibration info cells are written, the range cells
    /// left empty.
    /// </summary>
    public class EnvironmentRangeExportTests
    {
        private class Cover : ExportDataBase
        {
            public List<NPOIValue> BaseInfo(CalibrationRecord record)
            {
                CalRecord = record;
                // The certificate refers back to the same record with the Calibration business
                // type, so record and certificate agree when the builder runs.
                Certificate = new Certificate { CalRecord = record, BusinessType = BusinessType.Calibration };
                return GetCoverInfo_CalibrationInfo_CalibrationBaseInfo();
            }
        }

        private class Thermohygrometer : ThermohygrometerExportDataBase
        {
            public List<NPOIValue> BaseInfo(CalibrationRecord record)
            {
                CalRecord = record;
                Certificate = new Certificate { CalRecord = record, BusinessType = BusinessType.Calibration };
                return GetInfo_CalibrationInfo_CalibrationBaseInfo();
            }
        }

        /// <summary>
        /// Only RecordNo and IsEnvironmentRange are set; every range value keeps its default.
        /// </summary>
        private static CalibrationRecord RecordWithoutRanges()
        {
            return new CalibrationRecord { CalibrationInfo = new CalibrationInfo { RecordNo = "R-7", IsEnvironmentRange = true } };
        }

        [Fact]
        public void CoverOfRecordWithoutRangesIsWritten()
        {
            List<NPOIValue> values = new Cover().BaseInfo(RecordWithoutRanges());

            Assert.Equal("R-7", values.Single(v => v.Row == 3 && v.Column == 13).Value);
            // Single requires the range cell to be written exactly once, and Null requires that it
            // was left without a value.
            Assert.Null(values.Single(v => v.Row == 24 && v.Column == 13).Value);
        }

        [Fact]
        public void ThermohygrometerInfoOfRecordWithoutRangesIsWritten()
        {
            List<NPOIValue> values = new Thermohygrometer().BaseInfo(RecordWithoutRanges());

            Assert.Equal("R-7", values.Single(v => v.Row == 3 && v.Column == 13).Value);
            Assert.Null(values.Single(v => v.Row == 24 && v.Column == 13).Value);
        }
    }
}
