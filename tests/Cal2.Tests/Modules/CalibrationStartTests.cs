using System;
using System.Data.SQLite;
using System.IO;
using ACalAPIService;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A dial gauge calibration from a copy of the factory database, as far as it runs without WPF: a
    /// new profile (183's editor) picks the programs the database lists, and the Calibration Center's
    /// start (148 StartPressureCalibration) reads it back and finds its test and data programs by
    /// their keys. Creating the program's instrument panel (a Brush) or the gauge's test data (a
    /// ListCollectionView) needs WPF, so the run stops there under Mono.
    /// </summary>
    [Collection("ModuleBase")]
    public class CalibrationStartTests
    {
        [Fact]
        public void ANewDialGaugeProfilePicksTheFactoryProgramsAndStartFindsThem()
        {
            string folder = Path.Combine(Path.GetTempPath(), "CalibrationStartTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            try
            {
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());
                // The login: the admin is the application's user, and the calibration settings are
                // loaded (GlobalDAO.Initialize's last step; its user list builds WPF images).
                using (UserDAO userDao = new UserDAO())
                {
                    GlobalParam.Instance.LoginUser = userDao.GetUser("admin");
                }
                new ACalServiceWpfApplication { UserInfo = GlobalParam.Instance.LoginUser };
                GlobalParamDAO.LoadSettings();

                // A new profile is for the first instrument type, the dial gauge, and offers first
                // its test program and its JJG 52-2013 data program.
                UUTConfiguration profile = new UUTConfiguration();
                NewUUTProfileViewModel editor = new NewUUTProfileViewModel(profile);
                Assert.Equal(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, editor.SelectedUUTType.UUTTypeID);
                Assert.Equal("Cal2DialPressureTestProgramVM", editor.SelectedTestProgramDefinition.TestProgram);
                Assert.Equal("Cal2DataProgram_JJG52_2013_PTBDataProgramViewModel", editor.SelectedDataProcessorDefinition.DataProgram);
                editor.ProfileName = "Dial gauges";
                editor.OKCommand.Execute(null);

                // The start reads the profile again and locates its test program, a pressure program
                // (which the start initializes); the data program opens the profile's records.
                UUTConfiguration startProfile = UUTProfileDAO.GetUUTProfile(profile.ID);
                IViewModelLocator locator = ServiceLocator.Instance.Resolve<IViewModelLocator>();
                object testProgram, dataProgram;
                Assert.True(locator.TryLocate(startProfile.TestProgramDefinition.TestProgram, out testProgram));
                Assert.Equal("Cal2UI_PressureTestProgram_DialPressureGaugeTestProgramView",
                    Assert.IsAssignableFrom<PressureTestProgramBaseViewModel>(testProgram).View);
                Assert.True(locator.TryLocate(startProfile.DataProcessorDefinition.DataProgram, out dataProgram));
                Assert.IsAssignableFrom<DataProgramViewModelBase>(dataProgram);
                // A new record of the data program starts from the profile's last one: the query,
                // through the indexes it names, finds none yet.
                Assert.Null(CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, startProfile.ID));
            }
            finally
            {
                Cal2FileSystem.Instance.ClientDataBasePath = null;
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
