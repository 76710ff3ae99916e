using System;
using System.Data.SQLite;
using System.IO;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels.DBManager;
using Cal2.Wpf.ModuleBase;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The database manager's Settings (176's DBConfigViewModel, DBConfigView) protect the
    /// login's database settings with a password, which DBManageHelper.CanConfigDB then asks for
    /// (DBConfigVerifyViewModel). Runs with the module base's tests, alone: it points the user data
    /// folder at a temporary one.
    /// </summary>
    [Collection("ModuleBase")]
    public class DatabaseSettingsProtectionTests
    {
        [Fact]
        public void TheProtectionSavedByOKIsReadBackAtTheNextStartAndOnlyItsPasswordPasses()
        {
            string folder = Path.Combine(Path.GetTempPath(), "DatabaseSettingsProtectionTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            try
            {
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());

                // The Settings dialog: protection on, with a password, stored by OK.
                DBConfigViewModel settings = new DBConfigViewModel();
                Assert.False(settings.IsDBConfigProtectEnabled);
                settings.IsDBConfigProtectEnabled = true;
                settings.DBConfigProtectPassWord = "s3cret";
                bool? closedWith = null;
                settings.CloseRequest += (sender, e) => closedWith = e.Result;
                settings.OKCommand.Execute(null);
                Assert.True(closedWith);

                // The next start holds nothing in memory; the dialog reads the stored values.
                GlobalParam.Instance.IsDBConfigProtectEnabled = false;
                GlobalParam.Instance.DBConfigProtectPassWord = string.Empty;
                DBConfigViewModel reopened = new DBConfigViewModel();
                Assert.True(reopened.IsDBConfigProtectEnabled);
                Assert.Equal("s3cret", reopened.DBConfigProtectPassWord);

                // The password prompt refuses an empty entry and lets the stored password through.
                DBConfigVerifyViewModel verify = new DBConfigVerifyViewModel();
                verify.DBConfigProtectPassWord = "   ";
                Assert.False(verify.OKCommand.CanExecute(null));
                verify.DBConfigProtectPassWord = "s3cret";
                Assert.True(verify.OKCommand.CanExecute(null));
                verify.OKCommand.Execute(null);
                Assert.True(verify.IsVerifyPass);
            }
            finally
            {
                GlobalParam.Instance.IsDBConfigProtectEnabled = false;
                GlobalParam.Instance.DBConfigProtectPassWord = string.Empty;
                Cal2FileSystem.Instance.ClientDataBasePath = null;
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }
    }
}
