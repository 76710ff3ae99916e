/*
 * Builds thermocouple switch test data with one point whose dead band runs from 0.5 to 2 and one
 * cycle with a set point error of 0.3. The same data serve as both as-found and test data. The
 * test takes the Data1 values from the export and reads the one written at column K of the first
 * cycle block on the first data row.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The as-found data sheet of a thermocouple switch: column K holds the larger distance of
    /// the set point error from the two dead band limits.
    /// </summary>
    public class TCSwitchesExportDataTests
    {
        private class Export : Pro_TCSwitches_ExportData
        {
            /// <summary>
            /// The export reads its data from CalRecord, so the constructor sets it before GetData1
            /// is called.
            /// </summary>
            public Export(CalibrationRecord record)
            {
                CalRecord = record;
            }
        }

        [Fact]
        public void MaximumDeviationUsesBothDeadBandLimits()
        {
            Process_TC_Switches_TestData testData = new Process_TC_Switches_TestData
            {
                ReferenceDecimalDigits = 2,
                Profile = new TCSwitchesCalibrationProfile()
            };
            testData.Profile.Points = new ObservableCollection<CalibrationPointInfo>
            {
                new Pro_SwitchCalibrationPointInfo { DeadBandMin = 0.5, DeadBandMax = 2 }
            };
            // The set point is created with its test data and numbered 1, so it belongs to the
            // single profile point.
            TCSwitches_SetPointData point = new TCSwitches_SetPointData(testData) { SequenceNumber = 1 };
            point.SetPointDataList.Add(new TCSwitches_SingleCyclePointData { SetPointError = 0.3 });
            testData.SourceProcessData = new ObservableCollection<TCSwitches_SetPointData> { point };
            Export export = new Export(new CalibrationRecord { AsFoundData = testData, TestData = testData });

            List<NPOIValue> values = export.GetData1().ToList();

            // GetTemplateLocationStr gives the cell from the column letter, the cycle block width,
            // cycle index 0 and the first data row. This NPOIValue is used only for its row and
            // column.
            NPOIValue k = new NPOIValue(export.Data1SheetName, ExportCellCRToNumHelper.GetTemplateLocationStr("K", Pro_TCSwitches_ExportData.OneCycleWidthInExcel, 0, Pro_TCSwitches_ExportData.FirstDataRow), null);
            // The written value is parsed with the invariant culture, and compared to 6 places to
            // allow for floating point rounding of 2 - 0.3.
            NPOIValue written = values.Single(v => v.SheetName == export.Data1SheetName && v.Row == k.Row && v.Column == k.Column);
            // |0.3 - 0.5| = 0.2 and |0.3 - 2| = 1.7, so 1.7 is the maximum.
            Assert.Equal(1.7, double.Parse(written.Value.ToString(), CultureInfo.InvariantCulture), 6);
        }
    }
}
