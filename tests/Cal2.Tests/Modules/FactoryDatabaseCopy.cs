using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using ACalAPIService;
using Cal2.Core.Services;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUTProfiles.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The calibration task tests' start: a copy of the factory database in a new folder, the admin
    /// logged in as the application's user and the start's caches and calibration settings loaded
    /// (GlobalDAO.Initialize, the login's last step); disposing drops the copy and sets the reference
    /// setting back to the factory's (no reference needed: off). Its helpers save what the tasks need
    /// as the program's editors save it.
    /// </summary>
    internal sealed class FactoryDatabaseCopy : IDisposable
    {
        private readonly string folder;

        public FactoryDatabaseCopy(string name)
        {
            folder = Path.Combine(Path.GetTempPath(), name + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            Cal2FileSystem.Instance.SaveCustomDbPath(folder);
            Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());
            using (UserDAO userDao = new UserDAO())
                GlobalParam.Instance.LoginUser = userDao.GetUser("admin");
            new ACalServiceWpfApplication { UserInfo = GlobalParam.Instance.LoginUser };
            GlobalDAO.Initialize(true);
        }

        /// <summary>A profile of the type with the two programs, saved by 183's editor.</summary>
        public static UUTConfiguration NewProfile(int classID, int typeID, string testProgram, string dataProgram, string name)
        {
            UUTConfiguration profile = new UUTConfiguration();
            var profileEditor = new NewUUTProfileViewModel(profile);
            profileEditor.SelectedUUTClassification = profileEditor.UUTClassifications.First(t => t.ClassID == classID);
            profileEditor.SelectedUUTType = profileEditor.SelectedUUTClassification.UUTTypeList.First(t => t.UUTTypeID == typeID);
            profileEditor.SelectedTestProgramDefinition = profileEditor.TestProgramDefinitionList.First(t => t.TestProgram == testProgram);
            profileEditor.SelectedDataProcessorDefinition = profileEditor.DataProcessorDefinitionList.First(t => t.DataProgram == dataProgram);
            profileEditor.ProfileName = name;
            profileEditor.OKCommand.Execute(null);
            return profile;
        }

        /// <summary>A solution saved and subscribed by this client for its class, as the solution center does.</summary>
        public static void SaveSubscribed(NewTestSolution solution, string deviceConfigXML = null)
        {
            Assert.True(NewTestSolutionDAO.Save(solution));
            Assert.True(TestSolutionSubScriptionDAO.Save(new TestSolutionSubScription { ClientID = TestConfigurationGlobal.ClientID, SolutionID = solution.ID,
                CreateDate = DateTime.Now, UpdateDate = DateTime.Now, UUTClassID = solution.SolutionType, SolutionDeviceConfigXML = deviceConfigXML }));
        }

        public void Dispose()
        {
            GlobalParam.Instance.IsEnableReferenceUnnecessary = false;
            Cal2FileSystem.Instance.ClientDataBasePath = null;
            SQLiteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }
    }
}
