using System.Collections.Generic;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The brief report rows that the API service hands out as JSON: each value stands under the
    /// header of its own field, common and brief-report fields alike.
    /// </summary>
    [Collection("ModuleBase")]
    public class RecordReportJsonTests
    {
        [Fact]
        public void ValuesStandUnderTheirOwnHeaders()
        {
            CalibrationDataView first = new CalibrationDataView { UUTTypeID = 100100, DUTNo = "D-1", UUTFactoryNo = "F-1", BriefReport = "Range═0-1MPa┋Class═1.6" };
            CalibrationDataView second = new CalibrationDataView { UUTTypeID = 100100, DUTNo = "D-2", UUTFactoryNo = "F-2", BriefReport = "Class═2.5" };
            List<string> columns, datas;

            new ExportCalRecordReportHelper().GetReportJsonDatas(new[] { first, second }, out columns, out datas);

            string[] row = datas[1].Split(',');
            Assert.Equal("D-2", row[columns.IndexOf("DUTNo")]);
            Assert.Equal("F-2", row[columns.IndexOf("UUTFactoryNo")]);
            Assert.Equal("2.5", row[columns.IndexOf("Class")]);
        }
    }
}
