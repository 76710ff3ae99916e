using System;
using System.Data.SQLite;
using System.IO;
using ACalAPIService;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Users.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// A password change through 177's change-password dialog (ChangePasswordViewModel, which My
    /// Information and the login open) on a copy of the factory database: the new password is what
    /// the login reads and compares at the next start (UserDAO.GetUser, the MD5 of what is typed),
    /// and a wrong old password changes nothing. The dialog's message box afterwards (success or
    /// refusal, ACalMessageBox, on the application's dispatcher) shows a WPF window (ShowDialog),
    /// which Mono lacks, so under Mono the command ends there.
    /// </summary>
    [Collection("ModuleBase")]
    public class ChangePasswordTests
    {
        [Fact]
        public void TheNewPasswordIsStoredForTheNextLoginOnlyWhenTheOldOneIsRight()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ChangePasswordTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            try
            {
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());
                new ACalServiceWpfApplication();

                ChangePassword("wrong", "Lab-2024");
                Assert.Equal(MD5Helper.MD5_16Encrypt("admin"), StoredPassword());

                ChangePassword("admin", "Lab-2024");
                Assert.Equal(MD5Helper.MD5_16Encrypt("Lab-2024"), StoredPassword());
            }
            finally
            {
                Cal2FileSystem.Instance.ClientDataBasePath = null;
                SQLiteConnection.ClearAllPools();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The administrator types the old password and the new one twice and clicks OK.
        /// </summary>
        private static void ChangePassword(string oldPassword, string newPassword)
        {
            User admin;
            using (UserDAO userDao = new UserDAO())
                admin = userDao.GetUser("admin");
            ChangePasswordViewModel dialog = new ChangePasswordViewModel(admin)
            {
                OldPassword = oldPassword,
                NewPassword = newPassword,
                ConfirmNewPassword = newPassword,
            };
            Exception messageBox = Record.Exception(() => dialog.OKCommand.Execute(null));
            Assert.Contains("Window.ShowDialog", Assert.IsType<MissingMethodException>(messageBox).Message);
        }

        /// <summary>
        /// The password the login compares at the next start, read afresh from the database.
        /// </summary>
        private static string StoredPassword()
        {
            using (UserDAO userDao = new UserDAO())
                return userDao.GetUser("admin").Password;
        }
    }
}
