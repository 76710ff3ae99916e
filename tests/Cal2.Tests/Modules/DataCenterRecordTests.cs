using System;
using System.Linq;
using ACalAPIService;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A dial gauge record of the Data Center on a copy of the factory database: the profile's data
    /// program, found by its key, sets up a new record as AddTestData does; the readings typed into its
    /// set points are computed and the record stored by its Save; opened again as EditTestData does, in
    /// the same data program, it holds the same readings, errors and result.
    /// </summary>
    [Collection("ModuleBase")]
    public class DataCenterRecordTests
    {
        [Fact]
        public void ADialGaugeRecordTypedIntoItsDataProgramIsComputedStoredAndOpensWithTheSameValues()
        {
            using (new FactoryDatabaseCopy("DataCenterRecordTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                editor.ProfileName = "Dial gauges";
                editor.OKCommand.Execute(null);

                // AddTestData: the profile's data program sets up the record; the window's Loaded activates it.
                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = selected.StandardType == IndustryStandardType.JJG ? GlobalParam.Instance.IsCalibrationMode : true;
                record.DataSource = CalRecordDataSource.DataProgram;
                JJG52_2013_PTBDataProgramViewModel program = DataProgramOf(selected);
                program.InitializeCalibrationRecord(record);
                CalibrationDataDAO.SmartAuditRecord(record);
                program.ActivateCommand.Execute(null);

                // The user names the gauge, numbers the record, picks a reference and types the readings
                // (rising and falling, before and after tapping) at the set points of the 0-100 kPa gauge.
                record.UUTInfo.UUTName = "Pressure gauge";
                record.UUTInfo.FactoryNo = "G-0815";
                record.CalibrationInfo.RecordNo = "R-0001";
                record.CalibrationInfo.CalibrationDeviceList.Add(new LabDevice { DeviceID = "REF1", DeviceName = "Digital pressure gauge" });
                JJG52_2013_TestIemData data = (JJG52_2013_TestIemData)record.AsFoundData;
                Assert.Equal(new[] { "0", "25", "50", "75", "100" }, data.PressureData.Select(p => p.CalibrationPoint.BindingSetPoint));
                foreach (var point in data.PressureData)
                {
                    double setPoint = point.CalibrationPoint.SetPoint;
                    point.AscNotTappedValueString = (setPoint + 0.4).ToString();
                    point.AscTappedValueString = (setPoint + 0.6).ToString();
                    point.DescNotTappedValueString = (setPoint + 0.8).ToString();
                    point.DescTappedValueString = (setPoint + 1.0).ToString();
                }

                // Save computes and stores, then confirms in a message box, a WPF window (ShowDialog) that
                // Mono lacks: the command ends there, the record stored.
                Assert.Contains("Window.ShowDialog", Assert.Throws<MissingMethodException>(() => program.SaveCommand.Execute(null)).Message);
                Assert.False(program.IsNew);
                string[] errors = { "0.80", "1.00", "1.20", "1.00", "0.80" };
                Assert.Equal(errors, data.PressureData.Select(p => p.ReadingErrorString));
                Assert.Equal(new bool?[] { true, true, false, true, true }, data.PressureData.Select(p => p.Passed));
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.CalibrationInfo.CalibrationResult);

                // EditTestData: the Data Center's row opens in the profile's data program with the same values.
                CalibrationDataView row = CalibrationDataViewDAO.GetViewDataByDataID(record.RecordID);
                Assert.Equal("R-0001", row.DataNumber);
                CalibrationRecord stored = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(row));
                JJG52_2013_PTBDataProgramViewModel reopened = DataProgramOf(UUTProfileDAO.GetUUTProfile(row.UUTConfigurationID));
                reopened.CreateByCalibrationRecord(stored);
                reopened.ActivateCommand.Execute(null);
                JJG52_2013_TestIemData storedData = (JJG52_2013_TestIemData)stored.AsFoundData;
                Assert.Equal("G-0815", stored.UUTInfo.FactoryNo);
                Assert.Equal(data.PressureData.Select(p => p.AscTappedValueString), storedData.PressureData.Select(p => p.AscTappedValueString));
                Assert.Equal(errors, storedData.PressureData.Select(p => p.ReadingErrorString));
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, stored.CalibrationInfo.CalibrationResult);
            }
        }

        [Fact]
        public void ARecordWithNeitherAsFoundNorAsLeftDataIsNotStoredAsPassed()
        {
            using (new FactoryDatabaseCopy("DataCenterRecordTests"))
            {
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                editor.ProfileName = "Dial gauges";
                editor.OKCommand.Execute(null);

                UUTConfiguration selected = UUTProfileDAO.GetUUTProfile(profile.ID);
                CalibrationRecord record = new CalibrationRecord();
                record.UUTConfiguration = selected;
                record.JJGCalibrationMode = true;
                record.DataSource = CalRecordDataSource.DataProgram;
                DataProgramOf(selected).InitializeCalibrationRecord(record);
                record.AsFoundData = null;
                record.AsLeftData = null;
                record.CalibrationInfo.CertificateNo = "C-0001";
                record.CalibrationInfo.DueDate = DateTime.Today.AddYears(1);

                CalibrationData stored = CalibrationDataDAO.SetCalibrationDataByCalibrationRecord(record, null);

                Assert.NotEqual((int?)CalibrationRecordTestItemStatus.Pass.StatusID, stored.TestResult);
                Assert.Null(stored.DueDate);
            }
        }

        /// <summary>The data program the Data Center locates by the profile's key.</summary>
        private static JJG52_2013_PTBDataProgramViewModel DataProgramOf(UUTConfiguration profile)
        {
            object viewModel;
            Assert.True(ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(profile.DataProcessorDefinition.DataProgram, out viewModel));
            return Assert.IsType<JJG52_2013_PTBDataProgramViewModel>(viewModel);
        }
    }
}
