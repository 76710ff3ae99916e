using System;
using System.IO;
using System.Linq;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.DutImport;
using Xunit;

namespace Cal2.Tests.ModuleBase
{
    /// <summary>
    /// The module base (050) as the program reads it at start, from the configuration shipped
    /// beside the library (Configs/, EmbedTools/): the module list and the edition's module filter, the
    /// instrument types, the installer profile, the language packages and the toolbox. No WPF application runs,
    /// so no language text is found and the names stay those of the files.
    /// They run alone, after the others: the module base's singletons and static caches are
    /// not built for concurrent first use.
    /// </summary>
    [Collection("ModuleBase")]
    public class ModuleBaseTests
    {
        [Fact]
        public void ModuleListIsReadSortedWithItsSubModules()
        {
            var modules = ModuleManager.Instance.LoadModuleConfigs();

            Assert.Equal(modules.Select(m => m.ModuleIndex).OrderBy(i => i), modules.Select(m => m.ModuleIndex));
            Assert.Equal(ModuleInventory.MODULE_CLASS_HOME, modules[0].ModuleID);
            Assert.Equal("Home", modules[0].ModuleName);
            ModuleInfo parent;
            ModuleInfo uut = ModuleManager.Instance.GetModuleInfo(ModuleInventory.MODULE_CLASS_INSTRUMENTS_UUT, out parent);
            Assert.Equal("Cal2.Wpf.Modules.UUT.Views.UUTManagementView, Cal2", uut.TypeName);
            Assert.Equal(ModuleInventory.MODULE_CLASS_INSTRUMENTS, parent.ModuleID);
            Assert.Null(ModuleManager.Instance.GetModuleInfo("Module_Unknown"));
        }

        [Fact]
        public void EditionsOtherThanNetworkRefuseOnlyTheUploadQueues()
        {
            Assert.NotEqual(WelteNixwareVersion.ACalNetwork, ACalProductInfo.SoftwareVersion);
            // Matched without regard to case.
            Assert.True(ACalProductInfo.IsForbidLoadingModuleOfACalStandalone("Module_MyTasks_PendingUploadCalReocrd"));
            Assert.True(ACalProductInfo.IsForbidLoadingModuleOfACalStandalone(ModuleInventory.MODULE_MYTASKS_PENDINGUPLOADCERTIFICATE));
            Assert.False(ACalProductInfo.IsForbidLoadingModuleOfACalStandalone(ModuleInventory.MODULE_CLASS_INSTRUMENTS_UUT));
            // The barcode module loads: the installer sets nothing and the edition is not ACal Standard.
            Assert.False(ACalProductInfo.IsForbidLoadingModuleOfACalStandalone(ModuleInventory.MODULE_CLASS_SETTINGS_DBCODE));
        }

        [Fact]
        public void InstrumentTypeTakesTheFileNameAndTheDefaultPeriod()
        {
            UUTType gauge = UUTTypeHelper.GetUUTType(100100);

            Assert.Equal(100, gauge.ClassID);
            Assert.Equal("Dial Pressure Gauge", gauge.Name);
            Assert.Equal("DialPressureGauge", gauge.DefaultName);
            // No PeriodType in the file: one period of 12 (date type 30).
            CalibratingPeriodType period = Assert.Single(gauge.CalibratingPeriodTypeList);
            Assert.Equal(12, period.DefaultValue);
            Assert.Equal(30, period.DefaultDateTypeID);
            Assert.True(UUTTypeHelper.IsContainClassification(200));
            Assert.False(UUTTypeHelper.IsContainClassification(999));
            Assert.Null(UUTTypeHelper.GetUUTType(999999));
        }

        [Fact]
        public void SerialNumberJoinsTextDateAndSeparatorBeforeTheZeroPaddedCounter()
        {
            // Text + Date + Separator, the month identifier in its yyyyMM style, as the serial
            // number wizard stores a rule; the numbered field belongs to the UUT kind.
            var rule = new Cal2.DomainModel.SerialNumber
            {
                SerialFieldID = SerialField.FactoryNo, PrefixID = 500, Prefix = "C", PreIndentifierID = 200, PreStyleID = 201,
                DateSeparator = "-", PreSeparator = "/", DataDigit = 3, DataBegin = 41, DataIncrement = 1
            };
            string month = DateTime.Now.ToString("yyyy-MM");

            Assert.Equal("C" + month + "/041", rule.CurrentSerialNumberString);
            Assert.Equal("C" + month + "/042", rule.PeekNextSerialNumber.CurrentSerialNumberString);
            Assert.Equal(41, rule.DataBegin);
            Assert.Equal(SerialType.UUT, SerialNumberHelper.GetSerialField(SerialField.FactoryNo).SerialTypeID);
        }

        [Fact]
        public void WithoutInstallerFileTheNetworkEditionPointsTheApiServiceAtTheDatabaseServer()
        {
            ACalInstallerProfile profile = ACalInstallerProfile.Current;
            Assert.IsType<StandardInstallerProfile>(profile);
            Assert.Equal(WelteNixwareVersion.QCal_Network, profile.InstallerParameter.SoftVersion);
            Assert.Equal(Cal2FileSystem.Instance.SysUUTTypeConfigFile, profile.SysUUTTypeConfigFile);

            string dbConfig = Cal2FileSystem.Instance.DBConfigFile.Replace('\\', Path.DirectorySeparatorChar);
            string kept = File.Exists(dbConfig) ? File.ReadAllText(dbConfig) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(dbConfig));
            File.WriteAllText(dbConfig, "[DBConfig]\r\nServerUri=http://dbserver:8080/ACal\r\n");
            try
            {
                // The server's port gives way to the API service's, 8600.
                Assert.Equal("http://dbserver:8600/ACal", profile.APIServiceIPAddress);
            }
            finally
            {
                if (kept == null)
                    File.Delete(dbConfig);
                else
                    File.WriteAllText(dbConfig, kept);
            }
        }

        [Fact]
        public void LanguagePacksOfThePackToolJoinTheBuiltInOnes()
        {
            string dir = Path.Combine(Cal2FileSystem.Instance.LangPackageDir, Guid.NewGuid().ToString("N"));
            try
            {
                Pack(dir, "xx-Based", "Based on zh-CHS", "zh-CHS", true);
                Pack(dir, "xx-Unknown", "Unknown template", "fr-FR", true);
                Pack(dir, "xx-NoXaml", "No dictionary", "", false);
                Pack(dir, "xx-NoDesc", "", "", true);

                var all = LanguageHelper.GetAllLanguagePackages();

                Assert.Equal(new[] { "en-US", "zh-CHS", "zh-CHT" }, all.Take(3).Select(c => c.Name));
                ACalCultureInfo based = all.Single(c => c.Name == "xx-Based");
                Assert.True(based.IsFromLanguagePackTool);
                Assert.Equal(Path.Combine(dir, "xx-Based", "xx-Based.xaml"), based.Url);
                Assert.Equal("zh-CHS", based.BasedOn.Name);
                Assert.Equal("en-US", all.Single(c => c.Name == "xx-Unknown").BasedOn.Name);
                Assert.DoesNotContain(all, c => c.Name == "xx-NoXaml" || c.Name == "xx-NoDesc");
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ToolboxOffersTheShippedToolsAndTheExcelUutImportByItsExportedViewModel()
        {
            var tools = EmbedToolManager.Instance.LoadConfigs();

            // Sorted by category, then tool index: the import and migration tools, then the calculator.
            Assert.Equal(new[] { "Cal2_EmbedToolViewModel_DUTImport", "EMBEDTOOL_TOOL_EXCEL_PRESSURE_CALDATA_IMPORT",
                "EmbedTool_Tool_ACal_Data_Migration_Tool", "EMBEDTOOL_TOOL_PROCESS_DATAMIGRATION",
                "Cal2_ACalSynchronousData_ViewModel", "EMBEDTOOL_TOOL_ACCURACYTOTOLERENCE" }, tools.Select(t => t.ToolID));
            EmbedToolInfo dutImport = EmbedToolManager.Instance.GetToolInfo("Cal2_EmbedToolViewModel_DUTImport");
            Assert.Equal("Excel UUT Import", dutImport.ToolName);
            Assert.Empty(dutImport.ExeFile);
            var export = (ExportViewModelAttribute)Attribute.GetCustomAttribute(typeof(DutImportViewModel), typeof(ExportViewModelAttribute));
            Assert.Equal(dutImport.InnerProgramID, export.Key);
            Assert.True(typeof(EmbedToolViewModel).IsAssignableFrom(typeof(DutImportViewModel)));
            Assert.Equal("AccuracyToTolerence.exe", EmbedToolManager.Instance.GetToolInfo("EMBEDTOOL_TOOL_ACCURACYTOTOLERENCE").ExeFile);
        }

        /// <summary>
        /// A pack as the language pack tool leaves it: its dictionary, then its langpack.ini.
        /// </summary>
        private static void Pack(string dir, string name, string desc, string template, bool withXaml)
        {
            string folder = Path.Combine(dir, name);
            Directory.CreateDirectory(folder);
            if (withXaml)
                File.WriteAllText(Path.Combine(folder, name + ".xaml"), "<ResourceDictionary />");
            File.WriteAllText(Path.Combine(folder, "langpack.ini"),
                "[lang]\r\nname=" + name + "\r\ndesc=" + desc + "\r\ntempleteName=" + template + "\r\n");
        }
    }

    [CollectionDefinition("ModuleBase", DisableParallelization = true)]
    public class ModuleBaseCollection
    {
    }
}
