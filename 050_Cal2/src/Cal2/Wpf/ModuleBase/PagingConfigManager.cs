/*
 * Keeps one items-per-page setting per list, keyed by a string built from the declaring type's
 * full name and the property name. A lazily created singleton holds a dictionary of registered
 * PagingConfig objects. LoadFromIni replaces the registrations with entries read from the user
 * settings file, and SaveToIni writes all registrations back. Each save and load uses two
 * pipe-separated INI values whose entries pair up by position, so key i belongs to count i.
 * GetPagingConfig returns the registered object for a key, or a new unregistered one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.Wpf.ModuleBase
{
    public class PagingConfigManager
    {
        /// <summary>
        /// Joins the declaring type's full name and the property name in GeneratePagingConfigKey.
        /// </summary>
        private const string KEY_SEPARATOR = ".";

        /// <summary>
        /// Separates entries inside one INI value. Keys must not contain it, or loading would split
        /// one key into two.
        /// </summary>
        private const string INI_ARRAY_SEPARATOR = "|";

        // INI配置项 - 节
        private const string INI_SECTION_PAGINGCONFIG = "Paging";

        // INI结配项 - 节 - 键
        private const string INI_KEY_ARRAY_KEY = "ArrayKey";

        // INI结配项 - 节 - 键
        private const string INI_KEY_ARRAY_ITEMSCOUNTPERPAGE = "ArrayItemsCountPerPage";

        #region 单例

        private static PagingConfigManager _Instance;

        public static PagingConfigManager Instance
        {
            get
            {
                // Created on first access with no lock.
                if (_Instance == null)
                    _Instance = new PagingConfigManager();

                return _Instance;
            }
        }

        #endregion

        #region 注册表

        /// <summary>
        /// Key to PagingConfig map. It is the only state written by SaveToIni and rebuilt by
        /// LoadFromIni.
        /// </summary>
        private readonly Dictionary<string, PagingConfig> _RegisteredPagingConfigs =
            new Dictionary<string, PagingConfig>();

        /// <summary>
        /// 注册分页配置类.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="pagingConfig"></param>
        public void Register(string key, PagingConfig pagingConfig)
        {
            lock (_RegisteredPagingConfigs)
            {
                // A null key is ignored, and a duplicate key keeps the first registered object, so
                // registering again never replaces an existing config.
                if (key != null && !_RegisteredPagingConfigs.ContainsKey(key))
                    _RegisteredPagingConfigs.Add(key, pagingConfig);
            }
        }

        /// <summary>
        /// 取消注册分页配置类.
        /// </summary>
        /// <param name="key"></param>
        public bool Unregister(string key)
        {
            lock (_RegisteredPagingConfigs)
            {
                // Returns false when the key was not registered.
                return _RegisteredPagingConfigs.Remove(key);
            }
        }

        public void UnregisterAll()
        {
            lock (_RegisteredPagingConfigs)
            {
                _RegisteredPagingConfigs.Clear();
            }
        }

        #endregion

        #region 

        /// <summary>
        /// The lambda body must be a member access such as () =&gt; this.PageConfig, or the cast
        /// throws InvalidCastException. For a property Grid declared on type A.B.Vm, the key
        /// becomes "A.B.Vm.Grid".
        /// </summary>
        public string GeneratePagingConfigKey<T>(Expression<Func<T>> pagingConfigPropertyExpr)
        {
            var keyExpr = (MemberExpression)pagingConfigPropertyExpr.Body;
            var memberInfo = keyExpr.Member;
            // DeclaringType is the class that declares the member, so a property inherited from a
            // base class yields the base class name.
            var typeNameOfKeyExpr = memberInfo.DeclaringType;
            var fullNameOfTypeOfKeyExpr = typeNameOfKeyExpr.FullName; // Cal2.Wpf.LicenseManageModule.Views.LicenseExportView.LicenseExportViewModel
            var propNameOfKeyExpr = memberInfo.Name; // LicenseInfoListCurPageConfig
            var key = fullNameOfTypeOfKeyExpr + KEY_SEPARATOR + propNameOfKeyExpr; // Cal2.Wpf.LicenseManageModule.Views.LicenseExportView.LicenseExportViewModel.LicenseInfoListCurPageConfig
            return key;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public PagingConfig GetPagingConfig(string key)
        {
            PagingConfig pagingConfig = null;
            // A registered object is returned as is, so changes to its ItemsCountPerPage are later
            // written by SaveToIni.
            if (_RegisteredPagingConfigs.TryGetValue(key, out pagingConfig))
            {

            }
            else
            {
                // A new config for an unknown key is not registered here, so changes to it are not
                // saved unless the caller registers it.
                pagingConfig = PagingConfig.Create(key);
            }
            return pagingConfig;
        }

        /// <summary>
        /// 从文件中加载分页信息.
        /// </summary>
        public void LoadFromIni()
        {
            var filePath = Cal2FileSystem.Instance.MySettingsFile;
            // With no settings file, the current registrations are left untouched.
            if (!File.Exists(filePath))
                return;

            var arrayKey = INIFile.ReadINIValue(filePath, INI_SECTION_PAGINGCONFIG, INI_KEY_ARRAY_KEY);
            // Split always yields at least one element, so the count check below passes whenever a
            // value was read, and existing registrations are then cleared.
            var arrayKeySplits = arrayKey.Split(new[] { INI_ARRAY_SEPARATOR }, StringSplitOptions.None);
            var totalPagingConfigsCount = arrayKeySplits.Length;
            if (totalPagingConfigsCount > 0)
            {
                UnregisterAll();

                var arrayItemCount = INIFile.ReadINIValue(filePath, INI_SECTION_PAGINGCONFIG, INI_KEY_ARRAY_ITEMSCOUNTPERPAGE);
                var arrayItemCountPerPageSplits = arrayItemCount.Split(new[] { INI_ARRAY_SEPARATOR }, StringSplitOptions.None);

                // The two arrays are matched by index. For example, ArrayKey "A|B" with
                // ArrayItemsCountPerPage "20|50" gives A with 20 and B with 50.
                for (int i = 0; i < totalPagingConfigsCount; i++)
                {
                    // 对应的key
                    var keyBy = arrayKeySplits[i];
                    // Empty entries, such as those from an empty value or a doubled separator, are
                    // skipped without registering anything.
                    if (keyBy == string.Empty)
                        continue;
                    var pagingConfig = PagingConfig.Create(keyBy);

                    var itemCountBy = arrayItemCountPerPageSplits[i];
                    int itemCountPerPage;
                    // If the count does not parse as an integer, the config keeps the
                    // ItemsCountPerPage set by PagingConfig.Create.
                    if (int.TryParse(itemCountBy, out itemCountPerPage))
                        pagingConfig.ItemsCountPerPage = itemCountPerPage;

                    Register(keyBy, pagingConfig);
                }
            }
        }

        /// <summary>
        /// 保存分页信息到文件.
        /// </summary>
        public void SaveToIni()
        {
            var filePath = Cal2FileSystem.Instance.MySettingsFile;
            // With nothing registered, nothing is written, so the file keeps its previous Paging
            // values.
            var totalPagingConfigsCount = this._RegisteredPagingConfigs.Count;
            if (totalPagingConfigsCount > 0)
            {
                var allKeys = new List<string>(totalPagingConfigsCount);
                var allItemsCountPerPage = new List<string>(totalPagingConfigsCount);
                // Keys and counts are collected in the same loop, so their positions line up the
                // way LoadFromIni expects.
                foreach (var kv in this._RegisteredPagingConfigs)
                {
                    allKeys.Add(kv.Key);
                    var pagingConfig = kv.Value;
                    allItemsCountPerPage.Add(pagingConfig.ItemsCountPerPage.ToString());
                }

                var arrayKey = string.Join(INI_ARRAY_SEPARATOR, allKeys);
                var arrayItemsCountPerPage = string.Join(INI_ARRAY_SEPARATOR, allItemsCountPerPage);

                // Both values are rewritten together so the positional pairing stays consistent in
                // the file.
                INIFile.WriteINIValue(filePath, INI_SECTION_PAGINGCONFIG, INI_KEY_ARRAY_KEY, arrayKey);
                INIFile.WriteINIValue(filePath, INI_SECTION_PAGINGCONFIG, INI_KEY_ARRAY_ITEMSCOUNTPERPAGE, arrayItemsCountPerPage);
            }

        }

        #endregion
    }
}
