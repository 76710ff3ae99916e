/*
 * Provides the Entity Framework 6 context for the calibration data and a set of static factories
 * that decide which database a new context talks to. The factories look at the installed software
 * edition, the offline flag, the services-mode flag and the configured database system. From these
 * they pick a network server (MySQL, DaMeng or a directly passed connection string), a local file
 * database, or a separate log database. The server configuration is loaded lazily into shared
 * static state. Most callers go through CreateInstance, and every factory that returns a context
 * turns off proxy creation.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.DomainModel.Mapping;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.TestConfiguration.Mapping;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.MetrologyBase;
using Cal2.ServiceRef;
using BaseServiceReference = Cal2.ServiceRef.BaseServiceReference;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Installer;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Xml.Linq;

namespace Cal2.DataAccess
{
    /// <summary>
    /// One context type serves every database the application opens: main data, environment data,
    /// system logs and temperature-calibration logs. Only the factory used decides which database
    /// an instance points at.
    /// </summary>
    public class Cal2Context : DbContext
    {
        #region DbSets
        /// <summary>
        /// These sets are the query entry points. Their table, key and relationship details come
        /// from the configuration classes registered in OnModelCreating.
        /// </summary>
        public DbSet<CalibrationData> CalibrationDatas { get; set; }
        public DbSet<CalibrationLabInfo> CalibrationLabInfoes { get; set; }
        public DbSet<CertificateData> Certificates { get; set; }
        public DbSet<CalibrationPointProfiles> PointProfiles { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<ExtendFieldDefinition> ExtendFieldDefinitions { get; set; }
        public DbSet<ModuleAuthority> ModuleAuthorities { get; set; }
        public DbSet<ReferenceCategory> ReferenceCategories { get; set; }
        public DbSet<UserGroup> UserGroups { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<UUT> UUTs { get; set; }
        public DbSet<UUTCategory> UUTCategories { get; set; }
        public DbSet<UUTSchedule> UUTSchedules { get; set; }
        public DbSet<Unit> Units { get; set; }
        public DbSet<SerialNumber> SerialNumberCategories { get; set; }
        public DbSet<IndustryNorm> IndustryNorms { get; set; }
        public DbSet<TestProgramDefinition> TestProgramDefinitions { get; set; }
        public DbSet<DataProcessorDefinition> DataProcessorDefinitions { get; set; }
        public DbSet<UUTConfiguration> UUTConfigurations { get; set; }
        public DbSet<TestSolutionSubScription> TestSolutionSubScriptions { get; set; }
        public DbSet<ConfigurableDevice> SystemDevices { get; set; }
        public DbSet<NewTestSolution> NewTestSolutions { get; set; }
        public DbSet<LabDevice> LabDevices { get; set; }
        public DbSet<LabDeviceView> LabDeviceViews { get; set; }
        public DbSet<SubscribedTestSolutionDataView> SubscribedTestSolutionDataViews { get; set; }
        public DbSet<Client> Clients { get; set; }
        public DbSet<LabDeviceCalibrationRecord> LabDeviceCalibrationRecord { get; set; }
        public DbSet<UUTScheduleDetail> UUTScheduleDetails { get; set; }
        public DbSet<UUTScheduleDetailDataView> UUTScheduleDetailDataViews { get; set; }
        public DbSet<SystemSet> SystemSets { get; set; }
        public DbSet<Reminder> Reminders { get; set; }
        public DbSet<LabDeviceSchedule> LabDeviceSchedules { get; set; }
        public DbSet<LabDeviceScheduleDetail> LabDeviceScheduleDetails { get; set; }
        public DbSet<LabDeviceScheduleDetailDataView> LabDeviceScheduleDetailDataViews { get; set; }
        public DbSet<CertificateDataView> CertificateDataViews { get; set; }
        public DbSet<CalibrationDataView> CalibrationDataViews { get; set; }
        public DbSet<MyUUTTestQueueItem> MyUUTTestQueues { get; set; }
        public DbSet<MyUUTTestQueueView> MyUUTTestQueueViews { get; set; }
        public DbSet<MyCalibratorTask> MyCalibratorTasks { get; set; }
        public DbSet<MyCalibratorTaskView> MyCalibratorTaskViews { get; set; }
        public DbSet<MyCalibratorCalTask> MyCalibratorCalTasks { get; set; }
        public DbSet<MyCalibratorCalTaskView> MyCalibratorCalTaskViews { get; set; }
        public DbSet<MyCalibratorReference> MyCalibratorReferences { get; set; }
        public DbSet<MyCalibratorReferenceView> MyCalibratorReferenceViews { get; set; }
        public DbSet<EnvironmentDeviceInfo> EnvironmentDevices { get; set; }
        public DbSet<Environment_BarometricPressure> Environment_BarometricPressures { get; set; }
        public DbSet<Environment_TemperatureAndHumidity> Environment_TemperatureAndHumiditys { get; set; }
        public DbSet<DocumentData> DocumentDatas { get; set; }
        public DbSet<DocumentDataView> DocumentDataViews { get; set; }
        public DbSet<DocumentTag> DocumentTags { get; set; }
        public DbSet<DocumentDataTagRelation> DocumentDataTagRelations { get; set; }
        public DbSet<SystemLog> SystemLogs { get; set; }
        public DbSet<Attachment> Attachments { get; set; }
        public DbSet<ScriptMethod> ScriptMethods { get; set; }
        public DbSet<ServerInfo> ServerInfos { get; set; }
        public DbSet<UUTView> UUTViews { get; set; }
        public DbSet<TemperatureUUTCalibrationLevel> TemperatureUUTCalibrationLevels { get; set; }
        public DbSet<TemperatureCompensatingCable> TemperatureCompensatingCables { get; set; }
        public DbSet<TemperatureUUTCalibrationParameter> TemperatureUUTCalibrationParameters { get; set; }
        public DbSet<ThermohygrometerUUTCalibrationParameter> ThermohygrometerUUTCalibrationParameters { get; set; }
        public DbSet<FieldModel> FieldModels { get; set; }
        public DbSet<MeasuringUncertainty> MeasuringUncertainties { get; set; }
        public DbSet<MeasuringUncertaintyView> MeasuringUncertaintyViews { get; set; }
        public DbSet<CalibrationTaskData> CalTaskDatas { get; set; }
        public DbSet<CalibrationTaskDataView> CalTaskDataViews { get; set; }
        public DbSet<MeasurementStandardInfo> MeasurementStandarInfoes { get; set; }
        public DbSet<NotPassCauseOfCalibrationItem> NotPassCauses { get; set; }
        public DbSet<TempFieldProbeSolution> TempFieldProbeSolutions { get; set; }
        public DbSet<MyCalibratorCalData> MyCalibratorCalDatas { get; set; }
        public DbSet<MyCalibratorCalDataView> MyCalibratorCalDataViews { get; set; }
        public DbSet<SnGenerator> SnGenerators { get; set; }
        public DbSet<TemperatureTaskLogHeaderData> TemperatureTaskLogHeaderDatas { get; set; }
        public DbSet<TemperatureTaskLogProcessInfo> TemperatureTaskLogProcessInfos { get; set; }
        public DbSet<UncertaintyComponent> UncertaintyComponents { get; set; }
        public DbSet<UncertaintyModel> UncertaintyModels { get; set; }
        public DbSet<UncertaintyAccessData> UncertaintyAccessDatas { get; set; }
        public DbSet<UncertaintyConfiguration> UncertaintyConfigurations { get; set; }
        public DbSet<SystemDictionary> SystemDictionaries { get; set; }
        public DbSet<MapAppClientInfo> MapAppClientInfos { get; set; }
        #endregion


        #region 构造函数
        /// <summary>
        /// Static field initializers run before this body, so EnableServicesMode is already false
        /// here. Passing null to SetInitializer stops Entity Framework from checking, creating or
        /// migrating the schema when a context first connects. The databases must therefore already
        /// have the expected tables.
        /// </summary>
        static Cal2Context()
        {
            EnableServicesMode = false;
            Database.SetInitializer<Cal2Context>(null);
        }

        /// <summary>
        /// Reads the property, so the settings file is loaded here if it has not been read yet.
        /// </summary>
        public Cal2Context()
            : base(ServerConfiguration.ConnectionString)
        {
        }

        /// <summary>
        /// The argument can be a connection-string entry name or a full connection string. The
        /// factories below pass either form, and in some cases they overwrite the resolved
        /// connection string right after construction.
        /// </summary>
        public Cal2Context(string connStringName)
            : base(connStringName)
        {
        }

        /// <summary>
        /// When contextOwnsConnection is true, disposing the context also disposes the given
        /// connection. When it is false, the caller keeps responsibility for closing it.
        /// </summary>
        public Cal2Context(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
        }
        #endregion 构造函数
        #region 配置文件

        /// <summary>
        /// Backing store shared by the whole process. It stays null until the first read of
        /// ServerConfiguration, or until a caller assigns a value.
        /// </summary>
        private static ServerConfiguration _ServerConfiguration = null;
        /// <summary>
        /// The getter loads the configuration from the DB config file the first time it finds the
        /// cached value null. Assigning null makes the next read load the file again.
        /// CreateInstance also reassigns it when the cached connection string is empty.
        /// </summary>
        public static ServerConfiguration ServerConfiguration
        {
            get
            {
                if (null == _ServerConfiguration)
                    _ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                return _ServerConfiguration;
            }
            set
            {
                _ServerConfiguration = value;
            }
        }

        /// <summary>
        /// Only IsLoginNetworkVersion reads this, and only for the Metrology edition. Setting it
        /// true there makes every network-dependent factory take its local-file branch instead.
        /// </summary>
        public static bool EnableOfflineMode { get; set; }

        /// <summary>
        /// Decides whether factories connect to a server or to local files. With the Metrology
        /// edition the answer is "network" unless offline mode is on. With any other edition the
        /// answer is "network" only when GlobalParam reports that a standalone version is not
        /// supported. Example: a non-Metrology edition with SupportStandaloneVersion true returns
        /// false, so CreateInstance opens the local user database.
        /// </summary>
        public static bool IsLoginNetworkVersion()
        {
            if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.Metrology)
                return !EnableOfflineMode;
            else if (!DomainModel.TestConfiguration.GlobalParam.Instance.SupportStandaloneVersion)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A plain edition check; it ignores the offline flag and GlobalParam.
        /// </summary>
        public static bool IsLoginXCalVersion()
        {
            if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.XCal)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Connectivity probe. It returns true only when a context can be created and the
        /// ServerInfos set holds a row whose upper-cased name equals "DBVERSION". A reachable
        /// database without that row gives false with error untouched. An exception gives false,
        /// and error is set only when the exception has an inner exception; otherwise error keeps
        /// its prior value.
        /// </summary>
        public static bool Test(ref string error)
        {
            if (ServerConfiguration == null)
                return false;
            try
            {
                // Uses the same routing as normal callers, so in standalone mode this checks the
                // local file database, not the server.
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    // ToUpper inside the query is translated into the database's own upper-casing.
                    // The comparison therefore happens on the server side and ignores the case of
                    // the stored name.
                    ServerInfo serverInfo = context.ServerInfos.FirstOrDefault(t => t.Name.ToUpper() == "DBVERSION");
                    if (serverInfo == null)
                        return false;
                    else
                        return true;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                    error = ex.InnerException.Message;
            }

            return false;
        }

        /// <summary>
        /// Main factory. It first makes sure a configuration with a connection string is loaded.
        /// Outside services mode it routes by IsLoginNetworkVersion and then by DbSystemType. In
        /// services mode it routes only by edition. Lazy loading follows the argument, but with
        /// proxies disabled it cannot load navigation properties on its own, so callers must use
        /// Include or explicit loading.
        /// </summary>
        public static Cal2Context CreateInstance(bool LazyLoadingEnabled = false)
        {
            Cal2Context context = null;
            // Covers both a configuration that was never loaded and one that was assigned with an
            // empty connection string. Either way the DB config file is read again before any
            // branch uses ServerConfiguration.
            if (ServerConfiguration == null || string.IsNullOrEmpty(ServerConfiguration.ConnectionString))
                ServerConfiguration = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();

            if (!EnableServicesMode)
            {
                if (IsLoginNetworkVersion())
                {
                    // For MySQL and DaMeng the constructor receives an entry name rather than the
                    // real connection string. Entity Framework resolves that name against the
                    // configured connection strings, so the entry supplies the provider. The
                    // connection string from ServerConfiguration is then assigned to the created
                    // connection.
                    if (ServerConfiguration.DbSystemType == Cal2.ServiceRef.BaseServiceReference.DatabaseSystemType.MySQL)
                    {
                        context = new Cal2Context("ACalMysql");
                        context.Database.Connection.ConnectionString = ServerConfiguration.ConnectionString;
                    }
                    else if (ServerConfiguration.DbSystemType == Cal2.ServiceRef.BaseServiceReference.DatabaseSystemType.DaMeng)
                    {
                        context = new Cal2Context("ACalDaMeng");
                        context.Database.Connection.ConnectionString = ServerConfiguration.ConnectionString;
                    }
                    else
                    {
                        // Any other database system type has its connection string handed straight
                        // to the constructor. In that case Entity Framework chooses the provider
                        // from the string itself.
                        context = new Cal2Context(ServerConfiguration.ConnectionString);
                    }
                }
                else
                {
                    // Standalone mode ignores ServerConfiguration entirely and points at the user
                    // database file given by ACalStandaloneConnectionString.
                    context = new Cal2Context("ACalStandalone");
                    context.Database.Connection.ConnectionString = ACalStandaloneConnectionString;
                }

                // These two settings are applied to every branch of the non-services path, which
                // is why they sit after the routing.
                context.Configuration.ProxyCreationEnabled = false;
                context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;
                return context;
            }
            else
            {
                // In services mode the offline flag and GlobalParam are not consulted. Metrology
                // goes through the configuration-based overload, which sets proxy and lazy-loading
                // options itself. Every other edition opens the local user database.
                if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.Metrology)
                {
                    context = CreateInstance(ServerConfiguration, LazyLoadingEnabled);
                }
                else
                {
                    context = new Cal2Context("ACalStandalone");
                    context.Database.Connection.ConnectionString = ACalStandaloneConnectionString;
                    context.Configuration.ProxyCreationEnabled = false;
                    context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;
                }
                return context;
            }
        }

        /// <summary>
        /// Routes by the DatabaseType that GetDbType derives from cnf.DbSystemType. GetDbType has
        /// no DaMeng case, so a DaMeng configuration comes back as Unknown and lands in the final
        /// branch here, using the local user database. Oracle throws before any context is created.
        /// </summary>
        public static Cal2Context CreateInstance(ServerConfiguration cnf, bool LazyLoadingEnabled)
        {
            Cal2Context context = null;
            DatabaseType dbtype = DatabaseType.Unknown;
            string connString = "";

            dbtype = GetDbType(cnf.DbSystemType);
            connString = cnf.ConnectionString;

            if (dbtype == DatabaseType.MSSQL)
            {
                context = new Cal2Context(connString);
            }
            else if (dbtype == DatabaseType.MySQL)
            {
                context = new Cal2Context("ACalMysql");
                context.Database.Connection.ConnectionString = connString;
            }
            else if (dbtype == DatabaseType.Oracle)
            {
                throw new Exception("未实现");
            }
            else
            {
                context = new Cal2Context("ACalStandalone");
                context.Database.Connection.ConnectionString = ACalStandaloneConnectionString;
            }
            context.Configuration.ProxyCreationEnabled = false;
            context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;
            return context;
        }

        /// <summary>
        /// Returns null, not a context, for a null or empty string. Lazy loading is left at Entity
        /// Framework's default, but with proxies disabled no navigation property is loaded lazily.
        /// </summary>
        public static Cal2Context CreateInstance(string connString)
        {
            if (string.IsNullOrEmpty(connString))
            {
                return null;
            }

            Cal2Context context = new Cal2Context(connString);
            context.Configuration.ProxyCreationEnabled = false;

            return context;
        }

        /// <summary>
        /// Uses the same "ACalStandalone" entry as the standalone branches, but with a
        /// caller-supplied database file connection string. No null or empty check is made here.
        /// </summary>
        public static Cal2Context CreateSqliteInstance(string connString)
        {
            Cal2Context context = null;
            context = new Cal2Context("ACalStandalone");
            context.Database.Connection.ConnectionString = connString;
            context.Configuration.ProxyCreationEnabled = false;
            return context;
        }


        /// <summary>
        /// Picks the provider from the string content when isSQLiteConnString is false. Any
        /// connection string containing "port=" (case-insensitive) goes to the MySQL entry;
        /// everything else is passed directly. Example: "Server=h;Port=3306;Database=d" becomes
        /// "server=h;port=3306;database=d" when lower-cased and matches MySQL. "Data
        /// Source=.;Initial Catalog=d" matches nothing and is passed through unchanged.
        /// </summary>
        public static Cal2Context CreateInstance(string connString, bool isSQLiteConnString)
        {
            if (string.IsNullOrEmpty(connString))
                return null;
            Cal2Context context = null;

            if (!isSQLiteConnString)
            {
                if (connString.ToLower().Contains("port="))
                {
                    context = new Cal2Context("ACalMysql");
                    context.Database.Connection.ConnectionString = connString;
                }
                else
                {
                    context = new Cal2Context(connString);
                }
            }
            else
            {
                context = new Cal2Context("ACalStandalone");
                context.Database.Connection.ConnectionString = connString;
            }

            context.Configuration.ProxyCreationEnabled = false;
            return context;
        }

        /// <summary>
        /// Wraps an already built connection. The context does not touch ServerConfiguration or the
        /// edition checks, so the caller fully decides the target.
        /// </summary>
        public static Cal2Context CreateInstance(DbConnection existingConnection, bool contextOwnsConnection)
        {
            Cal2Context context = new Cal2Context(existingConnection, contextOwnsConnection);

            context.Configuration.ProxyCreationEnabled = false;
            return context;
        }

        /// <summary>
        /// Reads ServerConfiguration, which may load the DB config file on first use. An empty
        /// environment connection string makes the overload return null.
        /// </summary>
        public static Cal2Context CreateEnvironmentDbInstance(bool LazyLoadingEnabled)
        {
            return CreateEnvironmentDbInstance(LazyLoadingEnabled, ServerConfiguration.EnvironmentDatabaseConnectionString);
        }

        /// <summary>
        /// Always passes the string straight to the constructor. Unlike the main factory there is
        /// no MySQL or DaMeng entry lookup, so the provider comes from the string alone.
        /// </summary>
        public static Cal2Context CreateEnvironmentDbInstance(bool LazyLoadingEnabled, string connString)
        {
            if (string.IsNullOrEmpty(connString))
                return null;
            Cal2Context context = new Cal2Context(connString);
            context.Configuration.ProxyCreationEnabled = false;
            context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;
            return context;
        }

        /// <summary>
        /// Opens the log database for this application's own logs. In network mode it returns null
        /// when SelfLogsConnectionString is empty. In standalone mode the IsEnableSelfLogs flag
        /// picks both the entry name and, through ACalSelfStandaloneLogConnectionString, the file.
        /// Because both read the same flag, the entry and the file stay paired: the user database
        /// with "ACalStandalone", or the log file with "ACalLog".
        /// </summary>
        public static Cal2Context CreateSystemLogDbInstance(bool LazyLoadingEnabled)
        {
            Cal2Context context = null;

            if (IsLoginNetworkVersion())
            {
                if (string.IsNullOrEmpty(ServerConfiguration.SelfLogsConnectionString))
                    return null;

                // Only MySQL gets the named entry here. DaMeng and other systems pass the log
                // connection string directly, unlike in CreateInstance.
                if (ServerConfiguration.DbSystemType == Cal2.ServiceRef.BaseServiceReference.DatabaseSystemType.MySQL)
                {
                    context = new Cal2Context("ACalMysql");
                    context.Database.Connection.ConnectionString = ServerConfiguration.SelfLogsConnectionString;
                }
                else
                {
                    context = new Cal2Context(ServerConfiguration.SelfLogsConnectionString);
                }
            }
            else
            {
                if (DomainModel.TestConfiguration.GlobalParam.Instance.IsEnableSelfLogs)
                    context = new Cal2Context("ACalStandalone");
                else
                    context = new Cal2Context("ACalLog");
                context.Database.Connection.ConnectionString = ACalSelfStandaloneLogConnectionString;
            }

            context.Configuration.ProxyCreationEnabled = false;
            context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;

            return context;
        }

        /// <summary>
        /// Same pattern as CreateSystemLogDbInstance, but it uses SystemLogConnectionString on the
        /// network side. In standalone mode it always uses the separate log file, regardless of
        /// IsEnableSelfLogs.
        /// </summary>
        public static Cal2Context CreateSharedSystemLogDbInstance(bool LazyLoadingEnabled)
        {
            Cal2Context context = null;
            if (IsLoginNetworkVersion())
            {
                if (string.IsNullOrEmpty(ServerConfiguration.SystemLogConnectionString))
                    return null;
                if (ServerConfiguration.DbSystemType == Cal2.ServiceRef.BaseServiceReference.DatabaseSystemType.MySQL)
                {
                    context = new Cal2Context("ACalMysql");
                    context.Database.Connection.ConnectionString = ServerConfiguration.SystemLogConnectionString;
                }
                else
                {
                    context = new Cal2Context(ServerConfiguration.SystemLogConnectionString);
                }
            }
            else
            {
                context = new Cal2Context("ACalLog");
                context.Database.Connection.ConnectionString = ACalStandaloneLogConnectionString;
            }

            context.Configuration.ProxyCreationEnabled = false;
            context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;

            return context;
        }

        /// <summary>
        /// Always targets the local temperature-calibration log file. It does not check the network
        /// or services mode.
        /// </summary>
        public static Cal2Context CreateTemperatureCalLogDbInstance(bool LazyLoadingEnabled = false)
        {
            Cal2Context context = null;
            context = new Cal2Context("ACalTemperatureCalLog");
            context.Database.Connection.ConnectionString = ACalStandaloneTemperatureCalLogConnectionString;
            context.Configuration.ProxyCreationEnabled = false;
            context.Configuration.LazyLoadingEnabled = LazyLoadingEnabled;

            return context;
        }

        public static string ACalStandaloneConnectionString { get { return string.Format("Data Source={0}", Cal2FileSystem.Instance.USER_DATABASE_PATH); } }
        public static string ACalStandaloneLogConnectionString { get { return string.Format("Data Source={0}", Cal2FileSystem.Instance.USER_ACALLOG_PATH); } }
        /// <summary>
        /// When self logs are enabled, log records go into the main user database file instead of
        /// the separate log file.
        /// </summary>
        public static string ACalSelfStandaloneLogConnectionString
        {
            get
            {
                if (DomainModel.TestConfiguration.GlobalParam.Instance.IsEnableSelfLogs)
                    return ACalStandaloneConnectionString;
                else
                    return ACalStandaloneLogConnectionString;
            }
        }
        public static string ACalStandaloneTemperatureCalLogConnectionString { get { return string.Format("Data Source={0}", Cal2FileSystem.Instance.USER_TEMPERATURECALLOG_PATH); } }

        /// <summary>
        /// Reads the server connection string from the global connectionStrings.config under the
        /// common application data folder and the company directory. A missing file gives an empty
        /// string. Otherwise the connectionString attribute of the first "add" element is returned.
        /// A file without any "add" element, or one that cannot be parsed, raises an exception that
        /// is logged, and an empty string is returned.
        /// </summary>
        public static string GetACalServerConnectionString()
        {
            string cfg = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + Cal2FileSystem.Instance.CompanyDirName + "\\ACalServer\\global\\connectionStrings.config";

            if (!System.IO.File.Exists(cfg))
                return "";
            else
                try
                {
                    XElement elem = XElement.Load(cfg);

                    var q = from add in elem.Elements("add")
                            select add;

                    string cstr = q.FirstOrDefault().Attribute("connectionString").Value;
                    return cstr;
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                    return "";
                }

        }

        /// <summary>
        /// Builds the mapping views for the whole model in one step, using a context from the main
        /// factory. The view-generation cost is then paid here rather than on the first real query.
        /// The list that collects schema errors is created inline and not inspected, so any
        /// reported errors are discarded.
        /// </summary>
        public static void Preheat()
        {
            using (Cal2Context context = CreateInstance(false))
            {
                ObjectContext objectContext = ((IObjectContextAdapter)context).ObjectContext;

                StorageMappingItemCollection mappingItemCollection =
                (StorageMappingItemCollection)
                    objectContext.MetadataWorkspace.GetItemCollection(DataSpace.CSSpace);

                //Call this only if you want to pre generate all views at once. 
                mappingItemCollection.GenerateViews(new List<EdmSchemaError>());
            }
        }


        #endregion

        #region 模型表述

        /// <summary>
        /// Entity Framework calls this when it builds the model. It caches the result and does not
        /// call this for every new context. Each entity gets its mapping from an explicit
        /// configuration class, so changing a table or key means editing that class, not this
        /// method. An entity set above without a registered configuration is mapped by convention.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.CalibrationDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.CalibrationLabInfoMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.CalibrationPointProfilesMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.CertificateDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.CustomerMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.ExtendFieldDefinitionMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.ModuleAuthorityMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.ReferenceCategoryMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UserGroupMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UserMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UUTMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UUTCategoryMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UUTScheduleMap());
            modelBuilder.Configurations.Add(new Cal2.MetrologyBase.UnitMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.SerialNumberMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.IndustryNormMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.TestProgramDefinitionMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.UUTConfigurationMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.DataProcessorDefinitionMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.TestSolutionSubScriptionMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.DeviceMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.NewTestSolutionMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.LabDeviceMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.LabDeviceViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.SubscribedTestSolutionDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.ClientMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.LabDeviceCalibrationRecordMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UUTScheduleDetailMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UUTScheduleDetailDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.SystemSetMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.CalibrationDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.ReminderMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.LabDeviceScheduleMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.LabDeviceScheduleDetailMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.LabDeviceScheduleDetailDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.CertificateDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyUUTTestQueueItemMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyUUTTestQueueViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorTaskMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorTaskViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorCalTaskMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorReferenceMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorCalTaskViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorReferenceViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MyCalibratorCalDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.MyCalibratorCalDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.EnvironmentDeviceInfoMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.Environment_BarometricPressureMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.Environment_TemperatureAndHumidityMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.DocumentDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.DocumentDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.DocumentTagMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.DocumentDataTagRelationMap());

            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.SystemLogMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.AttachmentMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.ScriptMethodMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.UUTViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.TemperatureUUTCalibrationLevelMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.ServerInfoMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.TemperatureUUTCalibrationParameterMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.ThermohygrometerUUTCalibrationParameterMap());

            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.CalibrationTaskDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.CalibrationTaskDataViewMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MeasuringUncertaintyMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.MeasuringUncertaintyViewMap());

            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.MeasurementStandardInfoMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.NotPassCauseOfCalibrationItemMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.TempFieldProbeSolutionMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.SnGeneratorMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.TemperatureTaskLogDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.TempTaskProcessInfoMap());

            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.UncertaintyComponentMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.UncertaintyModelMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.UncertaintyAccessDataMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.TestConfiguration.Mapping.UncertaintyConfigurationMap());

            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.SystemDictionaryMap());
            modelBuilder.Configurations.Add(new Cal2.DomainModel.Mapping.MapAppInfoMap());

            // MimeZo.Dto.DUT (247) derives from UUT. In its own assembly Entity Framework never saw it;
            // in the one Cal2 assembly it would join UUT's hierarchy with its DTO members.
            modelBuilder.Ignore<MimeZo.Dto.DUT>();

        }
        #endregion

        /// <summary>
        /// Same "Data Source=" form as the standalone properties, but for any file path the caller
        /// chooses.
        /// </summary>
        public static string GetStandaloneConnectionString(string dbFile)
        {
            return string.Format("Data Source={0}", dbFile);
        }

        /// <summary>
        /// Maps the service-layer enumeration onto DatabaseType. Only MSSQLServer, MySQL and Oracle
        /// have matches. Every other value, DaMeng included, becomes Unknown.
        /// </summary>
        public static DatabaseType GetDbType(BaseServiceReference.DatabaseSystemType dbType)
        {
            if (dbType == BaseServiceReference.DatabaseSystemType.MSSQLServer)
                return DatabaseType.MSSQL;
            else if (dbType == BaseServiceReference.DatabaseSystemType.MySQL)
                return DatabaseType.MySQL;
            else if (dbType == BaseServiceReference.DatabaseSystemType.Oracle)
                return DatabaseType.Oracle;
            else return DatabaseType.Unknown;
        }

        /// <summary>
        /// Case-insensitive match on exact names. Example: "MySql" becomes "MYSQL" and returns
        /// MySQL, while "SQLServer" matches no case and returns Unknown.
        /// </summary>
        public static DatabaseType GetDbType(string dbType)
        {
            dbType = dbType.ToUpper();
            if (dbType == "MSSQL")
                return DatabaseType.MSSQL;
            else if (dbType == "MYSQL")
                return DatabaseType.MySQL;
            else if (dbType == "ORACLE")
                return DatabaseType.Oracle;
            else return DatabaseType.Unknown;
        }

        /// <summary>
        /// Read by CreateInstance(bool) to choose between the edition-only routing and the
        /// network/standalone routing. Assigning it affects every context created afterwards in the
        /// process.
        /// </summary>
        public static bool EnableServicesMode = false;

        /// <summary>
        /// Defaults to MySQL until a caller assigns ServiceDbType.
        /// </summary>
        private static DatabaseType _ServiceDbType = DatabaseType.MySQL;

        public static string ServiceCnnectionString
        {
            set;
            get;
        }

        public static DatabaseType ServiceDbType
        {
            get
            {
                return _ServiceDbType;
            }
            set
            {
                _ServiceDbType = value;
            }
        }
    }
}
