using System;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Xunit;

namespace Cal2.Tests.DataAccess
{
    /// <summary>
    /// Runs with the module base's tests, alone: it points the user data folder at a temporary one.
    /// </summary>
    [Collection("ModuleBase")]
    public class Cal2ContextSqliteTests
    {
        [Fact]
        public void TheFactoryDatabaseCopiedAtFirstStartIsValidHoldsTheAdminWithHisRightsAndStoresAUUTOfACustomer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Cal2ContextSqliteTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            Cal2FileSystem.Instance.ClientDataBasePath = folder;
            try
            {
                // The user's database folder (MySettings.ini's CustomDBPath) is the temporary one;
                // the program's first start copies the factory database (Database/Cal2.sl3) there.
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                Assert.True(ACalStandaloneDbService.Instance.CreateDatabase());
                // The login screen's first-start user "admin" / "admin" is the system administrator.
                User admin;
                using (UserDAO userDao = new UserDAO())
                {
                    admin = userDao.GetUser("admin");
                    Assert.True(UserHelper.IsSystemAdmin(admin));
                    Assert.Equal(MD5Helper.MD5_16Encrypt("admin"), admin.Password);
                }
                // The logged-in user's groups give the main window its tabs (CalApp.HasAuthority,
                // "Auth_" + module ID, as UserHelper.HasAuthority), the user management and the API's
                // instrument query.
                foreach (string tag in new[] { "Auth_Module_Class_Home", "Auth_Module_Class_TestCenter", "Auth_Module_Class_Instruments",
                                               "Auth_Module_UUT", "Auth_Module_System_Users", "Auth_Module_UUT_Search" })
                {
                    Assert.True(UserHelper.HasAuthority(admin, tag), tag);
                }
                string connString = Cal2Context.ACalStandaloneConnectionString;
                using (Cal2Context context = Cal2Context.CreateSqliteInstance(connString))
                {
                    Assert.True(ACalStandaloneDbService.Instance.DetectDBIsValid(context.Database.Connection));
                    Customer customer = new Customer { NewCustomerID = Guid.NewGuid().ToString("N"), Name = "Lab A" };
                    context.UUTs.Add(new UUT { UUTID = "U-1", Name = "Gauge", FactoryNo = "F-7", Customer = customer });
                    Assert.Equal(2, context.SaveChanges());
                }

                using (Cal2Context context = Cal2Context.CreateSqliteInstance(connString))
                {
                    UUT uut = context.UUTs.Include(t => t.Customer).Single(t => t.UUTID == "U-1");
                    Assert.Equal("F-7", uut.FactoryNo);
                    Assert.Equal("Lab A", uut.Customer.Name);
                    // The UUT list reads the UUTView view, which names the UUT's customer.
                    UUTView uutView = context.UUTViews.Single(t => t.UUTID == "U-1");
                    Assert.Equal("Lab A", uutView.CustomerName);
                }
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
