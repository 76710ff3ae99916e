using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A digital gauge record in its data program (JJG 875-2005) of the Data Center on a copy of the
    /// factory database: a range edit on a new record derives the resolution of the new range, and
    /// the rebuilt test data takes its decimal digits from it.
    /// </summary>
    [Collection("ModuleBase")]
    public class DataCenterDigitalGaugeRecordTests
    {
        [Fact]
        public void ARangeEditOnANewRecordRebuildsItsDataWithTheDigitsOfTheNewResolution()
        {
            using (new FactoryDatabaseCopy("DataCenterDigitalGaugeRecordTests"))
            {
                UUTConfiguration profile = FactoryDatabaseCopy.NewProfile(100, UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, "Cal2DigitalPressureGaugeTestProgramVM",
                    "Cal2DataProgram_JJG875_2005_YLJDataProgramViewModel", "Digital gauges");

                // AddTestData: the profile's data program sets up the record; the window's Loaded activates it.
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = selected.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
                record.DataSource = CalRecordDataSource.DataProgram;
                JJG875_2005_YLJDataProgramViewModel program = DataProgramOf(selected);
                program.InitializeCalibrationRecord(record);
                CalibrationDataDAO.SmartAuditRecord(record);
                program.ActivateCommand.Execute(null);

                // The user types an upper limit a thousand times the set one: the resolution is
                // coarser, and the rebuilt data shows that many digits.
                DigitalPressureGaugeInfo gauge = (DigitalPressureGaugeInfo)record.UUTInfo;
                int digitsBefore = record.AsFoundData.UUTDecimalDigits;
                gauge.Range.Up.P = gauge.Range.Up.P * 1000;
                program.RangeTextChangedCommand.Execute(null);

                Assert.NotEqual(digitsBefore, DecimalDigitsRound.GetDataDigits(gauge.Resolution));
                Assert.Equal(DecimalDigitsRound.GetDataDigits(gauge.Resolution), record.AsFoundData.UUTDecimalDigits);
            }
        }

        /// <summary>The data program the Data Center locates by the profile's key.</summary>
        private static JJG875_2005_YLJDataProgramViewModel DataProgramOf(UUTConfiguration profile)
        {
            object viewModel;
            Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.DataProcessorDefinition.DataProgram, out viewModel));
            return Assert.IsType<JJG875_2005_YLJDataProgramViewModel>(viewModel);
        }
    }
}
