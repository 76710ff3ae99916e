using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using ACalAPIService;
using ACalAPIService.DataContracts;
using ACalAPIService.Services;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Xunit;

namespace Cal2.Tests.ACalAPIService
{
    /// <summary>
    /// The API service's login against its database, in an application domain that runs under the
    /// service's own configuration file (ACalAPIService.exe.config, its App.config as built).
    /// </summary>
    // Not beside the other EF tests: Mono can crash when two domains build EF models at once.
    [Collection("ModuleBase")]
    public class AccountServiceLoginTests
    {
        [Fact]
        public void TheAdministratorLogsInWithASessionThroughCal2ContextUnderTheServicesOwnAppConfig()
        {
            string binPath = Path.GetDirectoryName(typeof(AccountService).Assembly.Location);
            string serviceConfig = Path.Combine(binPath, "ACalAPIService.exe.config");
            Assert.True(File.Exists(serviceConfig));
            string folder = Path.Combine(Path.GetTempPath(), "AccountServiceLoginTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Configs"));
            AppDomain domain = AppDomain.CreateDomain("ACalAPIService", null,
                new AppDomainSetup { ApplicationBase = binPath, ConfigurationFile = serviceConfig });
            try
            {
                var service = (ServiceDomainLogin)domain.CreateInstanceAndUnwrap(
                    typeof(ServiceDomainLogin).Assembly.FullName, typeof(ServiceDomainLogin).FullName);
                string[] answer = service.Login(folder, "admin", "admin");

                // The factory database is in place; the domain reads the service's App.config: its
                // settings, its SQLite connection, on the client's database.
                Assert.Equal(bool.TrueString, answer[0]);
                Assert.Equal("ACalAPIService", answer[1]);
                Assert.Equal(typeof(SQLiteConnection).FullName, answer[2]);
                Assert.Equal(Path.Combine(folder, "Cal2.sl3"), answer[3]);
                // The login is answered with a session.
                Assert.Equal(ResponseStatusCode.OK.ToString(), answer[4]);
                Assert.True(Guid.TryParse(answer[5], out _));
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// Created in the service's application domain: the service's start steps that the login needs,
    /// then <see cref="AccountService.Login"/>.
    /// </summary>
    public class ServiceDomainLogin : MarshalByRefObject
    {
        /// <returns>whether the database was created, the configured service name, the connection type and
        /// data source Cal2Context opens, the login's status code and session ID</returns>
        public string[] Login(string folder, string accountID, string password)
        {
            try
            {
                // OnStart: the client's data folder (from the API service settings) and the services mode.
                Cal2FileSystem.Instance.ClientDataBasePath = folder;
                Cal2Context.EnableServicesMode = true;
                // The client's database folder (its MySettings.ini), with the factory database the
                // client's first start copies there.
                Cal2FileSystem.Instance.SaveCustomDbPath(folder);
                bool created = ACalStandaloneDbService.Instance.CreateDatabase();
                // InitializeService: the service's application, on which the login sets its user.
                new ACalServiceWpfApplication();

                string connectionType, dataSource;
                using (Cal2Context context = Cal2Context.CreateInstance())
                {
                    connectionType = context.Database.Connection.GetType().FullName;
                    dataSource = new SQLiteConnectionStringBuilder(context.Database.Connection.ConnectionString).DataSource;
                }
                object answer = new AccountService().Login(new Account { AccountID = accountID, Password = password });
                return new[]
                {
                    created.ToString(),
                    ConfigurationManager.AppSettings["ServiceName"],
                    connectionType,
                    dataSource,
                    answer.GetType().GetProperty("StatusCode").GetValue(answer).ToString(),
                    answer.GetType().GetProperty("SessionID")?.GetValue(answer)?.ToString()
                };
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
            }
        }
    }
}
