/*
 * Loads and switches the WPF language resources for the whole application. The static constructor
 * gathers built-in and external language packages into langFileNames, keyed by ACalUID. The
 * SetCulture overloads read the system culture XML and a user INI. SetCulture(culture, isCustom)
 * then installs the package dictionary as the first merged dictionary of the application. For
 * pack-tool packages it fills in keys missing from the template, then overlays up to four custom
 * XML files in order. GetString and GetObject read back from application resources by upper-cased
 * key, so every lookup sees the dictionary installed last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Globalization;
using System.Windows.Markup;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Util;
using System.Threading;
using System.Reflection;
using System.Xml.XPath;
using System.Xml;

namespace Cal2.Wpf.ModuleBase.Localization
{
    public class LanguageHelper
    {
        private bool _EnableSetLanguage = false;
        private string _SystemDefaultCulture = "en-US";
        private string _CurrentCulture = "en-US";
        /// <summary>
        /// A non-empty value is what allows SetCulture(culture, isCustom) to override the WPF
        /// element Language metadata. SetCulture() sets it from the thread culture.
        /// </summary>
        private string _FormatCulture = "";
        private bool isCustomCulture = false;

        /// <summary>
        /// Maps each package ACalUID to its culture info. SetCulture(culture, isCustom) indexes it
        /// directly, so the culture it is given must be one of these keys.
        /// </summary>
        private static Dictionary<string, ACalCultureInfo> langFileNames;
        /// <summary>
        /// Static, so the once-only override is tracked per AppDomain rather than per
        /// LanguageHelper instance.
        /// </summary>
        private static bool _languageMetadataOverridden = false;
        /// <summary>
        /// Runs once per AppDomain before any member is used; when two packages share an ACalUID,
        /// the first one listed is kept.
        /// </summary>
        static LanguageHelper()
        {
            langFileNames = new Dictionary<string, ACalCultureInfo>();
            var allLangs = GetAllLanguagePackages();

            foreach (var culture in allLangs)
                if (!langFileNames.ContainsKey(culture.ACalUID))
                    langFileNames.Add(culture.ACalUID, culture);
        }

        #region Singleton Members
        private static LanguageHelper _Instance;
        public static LanguageHelper Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new LanguageHelper();
                return _Instance;
            }
        }
        #endregion Singleton Members

        public bool EnableSetLanguage
        {
            get { return _EnableSetLanguage; }
        }
        public string SystemDefaultCulture
        {
            get { return _SystemDefaultCulture; }
        }
        public string CurrentCulture
        {
            get { return _CurrentCulture; }
        }
        /// <summary>
        /// 非语言资源的文化环境，一般用于控制日期，数字等资源的格式
        /// </summary>
        public string FormatCulture
        {
            get { return _FormatCulture; }
            set { _FormatCulture = value; }
        }
        public bool IsCustomCulture
        {
            get { return isCustomCulture; }
        }

        public bool IsXCal
        {
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == Dongles.Client.Interfaces.WelteNixwareVersion.QCal_X; }
        }

        /// <summary>
        /// Sets FormatCulture to the thread culture name and forces that culture as the process
        /// default through SetDefaultCulture. It then loads the language from the client user
        /// culture file. Because FormatCulture is now non-empty, the element Language metadata
        /// override runs on the first call.
        /// </summary>
        public void SetCulture()
        {
            System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name);
            FormatCulture = newCulture.Name;
            SetDefaultCulture(newCulture);

            SetCulture(Cal2FileSystem.Instance.ClientUserCultureFile);
        }

        /// <summary>
        /// 根据配置文件获得语言设置
        /// </summary>
        public void SetCulture(string cultureConfigFile)
        {
            #region 从配置文件读取当前的文化设置

            // EnableSetCulture becomes true only for the exact value "1". A missing node or empty
            // value leaves it false. The flag is stored and exposed but does not change what this
            // method loads.
            XPathDocument sysCulture = new XPathDocument(Cal2FileSystem.Instance.SysCultureFile);
            XPathNavigator nav = sysCulture.CreateNavigator();
            bool enableSetCulture = false;
            if (nav.SelectSingleNode("/CultureInfo/EnableSetCulture") != null)
            {
                string val = nav.SelectSingleNode("/CultureInfo/EnableSetCulture").Value;
                if (!string.IsNullOrEmpty(val))
                    enableSetCulture = val.Equals("1");
            }
            _EnableSetLanguage = enableSetCulture;

            // Falls back to en-US when the Culture node is missing or empty. Any other value is
            // taken as is and is not checked against langFileNames here.
            _SystemDefaultCulture = "en-US";
            if (nav.SelectSingleNode("/CultureInfo/Culture") != null)
            {
                _SystemDefaultCulture = nav.SelectSingleNode("/CultureInfo/Culture").Value;
                if (string.IsNullOrEmpty(_SystemDefaultCulture))
                    _SystemDefaultCulture = "en-US";
            }
            // The system default and isCustomCulture are reset before the user file is read. A
            // missing user file therefore means the system default culture with no user custom
            // overrides.
            _CurrentCulture = _SystemDefaultCulture;
            isCustomCulture = false;

            // The user Default value replaces the system default only when it is a loaded package
            // key; otherwise it is ignored. EnableCustomCulture equal to "1" turns on the user
            // custom XML layer.
            if (File.Exists(cultureConfigFile))
            {
                string value = INIFile.ReadINIValue(cultureConfigFile, "Langauge", "Default");
                if (!string.IsNullOrEmpty(value) && langFileNames.ContainsKey(value))
                {
                    _CurrentCulture = value;
                }
                string tempValue = INIFile.ReadINIValue(cultureConfigFile, "Langauge", "EnableCustomCulture");
                if (!string.IsNullOrEmpty(tempValue))
                    isCustomCulture = tempValue.Equals("1");
            }

            #endregion 从配置文件读取当前的文化设置

            SetCulture(_CurrentCulture, isCustomCulture);
        }
        /// <summary>
        /// 设置语言,并且载入对应国家的资源
        /// </summary>
        /// <param name="culture"></param>
        public void SetCulture(string culture, bool isCustom)
        {
            // The culture must be a key of langFileNames, or the indexer throws
            // KeyNotFoundException before anything is loaded.
            _CurrentCulture = culture;
            isCustomCulture = isCustom;

            // The returned dictionary is the same object now installed in the application
            // resources. Keys that CompleteTheKey adds and values the custom files replace
            // therefore take effect immediately in the UI.
            var resxCurrent = LoadLanguageFile(langFileNames[culture].Url);

            CompleteTheKey(resxCurrent, culture);

            //custom culture.
            try
            {
                // Overrides are applied in a fixed order: system custom XML, user custom XML (only
                // when isCustom is true), customized-version XML (when that profile has IsEnable
                // set to "1"), and platform XML (in XCal mode). For a key present in several
                // files, the last one applied wins.
                if (File.Exists(Cal2FileSystem.Instance.ClientSystemCustomCultureXml))
                {
                    LoadCustomResource(resxCurrent, Cal2FileSystem.Instance.ClientSystemCustomCultureXml, culture);
                }
                if (isCustom && File.Exists(Cal2FileSystem.Instance.ClientUserCustomCultureXml))
                {
                    LoadCustomResource(resxCurrent, Cal2FileSystem.Instance.ClientUserCustomCultureXml, culture);
                }

                if (INIFile.ReadINIValue(Cal2FileSystem.Instance.CustomizedVersionProfileFile, "Config", "IsEnable").Equals("1") && File.Exists(Cal2FileSystem.Instance.CustomizedVersionCultureXml))
                {
                    LoadCustomResource(resxCurrent, Cal2FileSystem.Instance.CustomizedVersionCultureXml, culture);
                }

                if (IsXCal && File.Exists(Cal2FileSystem.Instance.PlatformCultureXml))
                {
                    LoadCustomResource(resxCurrent, Cal2FileSystem.Instance.PlatformCultureXml, culture);
                }
            }
            catch (Exception e)
            {
                // Any failure in the override layers reinstalls a fresh copy of the base language
                // file. This discards every override applied so far and the keys CompleteTheKey
                // added. The error is logged and shown in a message box.
                Cal2Logger.Instance.Exception(e);

                MessageBox.Show("ACal can't correct loading custom language resource file.", "Resource File Error", MessageBoxButton.OK, MessageBoxImage.Error);
                resxCurrent = LoadLanguageFile(langFileNames[culture].Url);
            }

            // The language tag comes from the current thread culture, not from the language
            // package. WPF elements therefore format dates and numbers by the thread culture.
            if (!string.IsNullOrEmpty(FormatCulture) && !_languageMetadataOverridden)
            {
                // OverrideMetadata on FrameworkElement may be done only once per process; later
                // SetCulture calls skip it.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag)));
                _languageMetadataOverridden = true;
            }
        }

        /// <summary>
        /// for new language pack, original languagecorexx.xaml may not the same with latest langrescorexx.xaml.
        /// </summary>
        private void CompleteTheKey(ResourceDictionary resxCurrent, string culture)
        {
            // Applies only to packages from the language pack tool. It keeps a per-client-version
            // cache file of the keys the pack lacks compared with its template, builds that file
            // when it is absent, and adds its entries to the installed dictionary.
            var cultureInfo = langFileNames[culture];

            if (cultureInfo.IsFromLanguagePackTool)
            {
                var parentDir = Directory.GetParent(cultureInfo.Url);
                var langpackIni = Path.Combine(parentDir.FullName, "langpack.ini");

                var clientVersion = INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
                // The cache file name is the client version with dots, underscores and hyphens
                // removed. For example, version "3.2_1-5" gives 3215.xaml in a folder named after
                // the package. A new client version therefore forces a rebuild.
                var newFile = Path.Combine(Cal2FileSystem.Instance.CustomLangBasePath, cultureInfo.Name, clientVersion.Replace(".", "").Replace("_", "").Replace("-", "") + ".xaml");

                if (!File.Exists(newFile))
                {
                    var newDir = Path.Combine(Cal2FileSystem.Instance.CustomLangBasePath, cultureInfo.Name);
                    // Deletes the whole package folder first, which drops cache files left from
                    // earlier client versions, then recreates it.
                    FileHelper.DeleteDir(newDir);
                    if (!Directory.Exists(newDir))
                        Directory.CreateDirectory(newDir);

                    var templeteName = IniFunc.GetString("lang", "templeteName", "en-US", langpackIni, 1024, "utf-8");
                    // When the template name is not a loaded culture id, the pack's BasedOn culture
                    // is used; when langpack.ini has no entry it defaults to en-US.
                    var templeteCultureInfo = langFileNames.ContainsKey(templeteName) ? langFileNames[templeteName] : cultureInfo.BasedOn;

                    var templeteResx = new ResourceDictionary() { Source = new Uri(templeteCultureInfo.Url, UriKind.RelativeOrAbsolute) };
                    var langCorex = new ResourceDictionary() { Source = new Uri(cultureInfo.Url, UriKind.RelativeOrAbsolute) };

                    var noExistKeysRes = new ResourceDictionary();
                    // Only keys found in the template's merged dictionaries are compared. Keys
                    // defined directly on the template dictionary itself are never copied. Values
                    // are read through the template indexer, which searches those merged
                    // dictionaries.
                    foreach (var item in templeteResx.MergedDictionaries)
                    {
                        foreach (var key in item.Keys)
                        {
                            if (!langCorex.Contains(key))
                            {
                                noExistKeysRes.Add(key, templeteResx[key]);
                            }
                        }
                    }
                    // The file is written even when no keys are missing. The next start then finds
                    // it and skips the rebuild until the client version changes.
                    using (var fileStream = File.Create(newFile))
                    {
                        System.Windows.Markup.XamlWriter.Save(noExistKeysRes, fileStream);
                        fileStream.Flush(true);
                    }
                }
                if (File.Exists(newFile))
                {
                    // Loaded whether it was just written or already cached.
                    var customLangRes = new ResourceDictionary() { Source = new Uri(newFile, UriKind.RelativeOrAbsolute) };

                    foreach (var key in customLangRes.Keys)
                    {
                        // Keys the pack already has keep the pack's value, which holds when a
                        // cached file still lists keys the pack has since gained.
                        if (!resxCurrent.Contains(key))
                            resxCurrent.Add(key, customLangRes[key]);
                    }
                }
            }
        }
        private void LoadCustomResource(ResourceDictionary resxCurrent, string filePath, string culture)
        {
            XmlDocument custom = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched
            // while it loads.
            custom.XmlResolver = null;
            custom.Load(filePath);
            // Expects a CustomCulture root with one child element per culture name, each holding
            // elements named after resource keys. A file with no section for the culture changes
            // nothing.
            XmlNode xn = custom.SelectSingleNode("/CustomCulture/" + culture);
            if (xn != null && xn.ChildNodes.Count > 0)
            {
                foreach (XmlNode item in xn.ChildNodes)
                {
                    // Only keys already in the dictionary are replaced, and the new value is the
                    // element's plain text. Unknown keys in the file are ignored.
                    if (resxCurrent.Contains(item.Name))
                        resxCurrent[item.Name] = item.InnerText;
                }
            }
        }

        /// <summary>
        /// Service-side counterpart of SetCulture(file). It reads the same system culture XML, then
        /// the server user culture INI, and always loads without the user custom layer.
        /// </summary>
        public void SetACalServiceCulture()
        {
            XPathDocument sysCulture = new XPathDocument(Cal2FileSystem.Instance.SysCultureFile);
            XPathNavigator nav = sysCulture.CreateNavigator();
            bool enableSetCulture = false;
            if (nav.SelectSingleNode("/CultureInfo/EnableSetCulture") != null)
            {
                string val = nav.SelectSingleNode("/CultureInfo/EnableSetCulture").Value;
                if (!string.IsNullOrEmpty(val))
                    enableSetCulture = val.Equals("1");
            }

            string systemDefaultCulture = "en-US";
            if (nav.SelectSingleNode("/CultureInfo/Culture") != null)
            {
                systemDefaultCulture = nav.SelectSingleNode("/CultureInfo/Culture").Value;
                if (string.IsNullOrEmpty(systemDefaultCulture))
                    systemDefaultCulture = "en-US";
            }

            // Unlike SetCulture(file), it leaves the SystemDefaultCulture field unchanged and also
            // leaves isCustomCulture as it was until SetCulture below sets it.
            _CurrentCulture = systemDefaultCulture;
            _EnableSetLanguage = enableSetCulture;
            if (File.Exists(Cal2FileSystem.Instance.ServerUserCultureFile))
            {
                // Maps the server names zh-Hans to zh-CHS and zh-Hant to zh-CHT, and keeps en-US.
                // Any other value is ignored, leaving the system default culture.
                string value = INIFile.ReadINIValue(Cal2FileSystem.Instance.ServerUserCultureFile, "Langs", "Culture");
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Equals("zh-Hans"))
                        _CurrentCulture = "zh-CHS";
                    else if (value.Equals("zh-Hant"))
                        _CurrentCulture = "zh-CHT";
                    else if (value.Equals("en-US"))
                        _CurrentCulture = "en-US";
                }
            }

            SetCulture(_CurrentCulture, false);
        }
        /// <summary>
        /// non-UI Thread 在Service中使用
        /// </summary>
        public void SetNonUIThreadCulture(Thread thr)
        {
        }

        public void SaveConfig()
        {
        }

        /// <summary>
        /// will find all the resource (such as culture resource, style...) in App.xaml or MainWindow.xaml which are defined in xaml
        /// can't find resource in code behind while use '(object)SyStyle.Default["KeyName"]' 
        /// notice it will return null if can't find the acurate string resource
        /// </summary>
        public object GetObject(string resxName)
        {
            try
            {
                // The key is upper-cased before lookup, so "lang_common_x" and "LANG_COMMON_X"
                // find the same resource. Any exception, including one from a null key or a
                // missing Application, yields null.
                return System.Windows.Application.Current.TryFindResource(resxName.ToUpper());
            }
            catch
            {
                return null;
            }
        }

        public string GetString(string resxName)
        {
            // A null or empty key gives an empty string without a lookup. A missing resource also
            // gives an empty string.
            if (string.IsNullOrEmpty(resxName))
                return string.Empty;

            object obj = GetObject(resxName);
            if (obj == null)
                obj = "";
            return obj.ToString();
        }

        public string GetString(string resxName1, string resxName2)
        {
            // Only en-US puts a space between the two parts. For example, "Start" and "Test" give
            // "Start Test" in en-US and "StartTest" in any other culture.
            if (CurrentCulture == "en-US")
                return string.Format("{0} {1}", GetString(resxName1), GetString(resxName2));
            else
                return string.Format("{0}{1}", GetString(resxName1), GetString(resxName2));
        }

        public string GetACalCoreServiceStatusString(string statusName)
        {
            // For example, statusName "OK" looks up LANG_SERVICE_CORESERVICERESPONSESTATUS_OK. An
            // unknown status yields an empty string.
            string resName = string.Format("LANG_SERVICE_CORESERVICERESPONSESTATUS_{0}", statusName);

            return GetString(resName);
        }

        public ResourceDictionary LoadLanguageFile(string languagefileName)
        {
            // The language dictionary always occupies slot 0 of the application's merged
            // dictionaries. Installing a new one replaces the previous language rather than
            // stacking it, so other merged dictionaries must sit at index 1 or later. This needs a
            // running WPF Application.
            ResourceDictionary resxCurrent = new ResourceDictionary() { Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute) };

            if (System.Windows.Application.Current.Resources.MergedDictionaries.Count == 0)
            {
                System.Windows.Application.Current.Resources.MergedDictionaries.Add(resxCurrent);
            }
            else
            {
                System.Windows.Application.Current.Resources.MergedDictionaries[0] = resxCurrent;
            }

            object tempobj = System.Windows.Application.Current.TryFindResource("LANG_COMMON_DBTYPE");
            return resxCurrent;
        }

        /// <summary>
        /// When we change the current culture. 
        /// We will also change the default culture. This make the date time
        /// convert and format, work on the new culture
        /// </summary>
        /// <param name="culture">The new default culture</param>
        public void SetDefaultCulture(System.Globalization.CultureInfo culture)
        {
            // Writes private static fields of CultureInfo through reflection so that the given
            // culture becomes the process default culture and UI culture. It uses the field names
            // noted below and swallows every failure.
            bool m_userOverride = true;
            Type tCultureInfo = typeof(System.Globalization.CultureInfo);
            try
            {
                //For .Net 4
                tCultureInfo.InvokeMember("s_userDefaultCulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                tCultureInfo.InvokeMember("s_userDefaultUICulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                // Reached only when both newer field writes succeed. If either throws, the older
                // field names are tried as well.
                m_userOverride = false;
            }
            catch
            {
            }
            if (m_userOverride)
            {
                //For .Net 2, 3
                try
                {
                    tCultureInfo.InvokeMember("m_userDefaultCulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                    tCultureInfo.InvokeMember("m_userDefaultUICulture", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.SetField, null, culture, new object[] { culture });
                }
                catch
                {
                }
            }
        }

        public static List<ACalCultureInfo> GetAllLanguagePackages()
        {
            List<ACalCultureInfo> allLangs = null;
            // Which built-in package list is used depends on ACalProductInfo.Company.
            if (ACalProductInfo.Company == CompanyName.ConST)
                allLangs = ACalCultureInfo.GetConSTCultures();
            else
                allLangs = ACalCultureInfo.GetTelveriaCultures();

            // External packs are appended after the built-in ones, so one that reuses a built-in
            // id is ignored by the static constructor.
            var customLangs = LanguageHelper.GetExternalLangPackages(allLangs);

            if (customLangs != null && customLangs.Count > 0)
                allLangs.AddRange(customLangs);
            return allLangs;
        }
        public static List<ACalCultureInfo> GetExternalLangPackages(IEnumerable<ACalCultureInfo> internalCultures)
        {
            // Returns null rather than an empty list when the package folder is missing.
            // GetAllLanguagePackages checks for that case.
            if (!Directory.Exists(Cal2FileSystem.Instance.LangPackageDir))
                return null;

            List<ACalCultureInfo> customLangs = new List<ACalCultureInfo>();

            // Every langpack.ini at any depth below the package folder describes one package. Its
            // xaml must sit in the same folder.
            var customLangIniFiles = Directory.GetFiles(Cal2FileSystem.Instance.LangPackageDir, "langpack.ini", SearchOption.AllDirectories);
            foreach (var file in customLangIniFiles)
            {
                var name = IniFunc.GetString("lang", "name", "", file, 1024, "utf-8");
                var desc = IniFunc.GetString("lang", "desc", "", file, 1024, "utf-8");
                var templeteName = IniFunc.GetString("lang", "templeteName", "", file, 1024, "utf-8");

                // A package needs both a name and a description. Otherwise it is skipped silently,
                // as it is when name.xaml is absent below.
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(desc))
                {
                    continue;
                }

                var langXamlFile = Path.Combine(Path.GetDirectoryName(file), name + ".xaml");
                if (!File.Exists(langXamlFile))
                {
                    continue;
                }

                ACalCultureInfo custom = new ACalCultureInfo();
                custom.Name = name;
                custom.Description = desc;
                custom.Url = langXamlFile;
                custom.IsCustomCulture = false;
                // IsFromLanguagePackTool is the flag that makes CompleteTheKey fill in missing
                // keys for this package.
                custom.IsFromLanguagePackTool = true;

                // BasedOn is the built-in culture whose Name equals templeteName. When the name is
                // blank or unmatched it is the built-in en-US, and it stays null if no built-in
                // culture is named en-US.
                if (!string.IsNullOrWhiteSpace(templeteName))
                {
                    var templeteLang = internalCultures.FirstOrDefault(c => c.Name == templeteName);
                    if (templeteLang != null)
                    {
                        custom.BasedOn = templeteLang;
                    }
                }
                if(custom.BasedOn == null)
                {
                    custom.BasedOn = internalCultures.FirstOrDefault(c => c.Name == "en-US");
                }

                customLangs.Add(custom);
            }

            return customLangs;
        }
    }
}
