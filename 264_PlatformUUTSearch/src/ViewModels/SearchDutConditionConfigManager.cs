/*
 * Keeps the list of DUT search conditions and moves it to and from a JSON string stored in an INI
 * settings file. SearchDutConditionNames fixes the set and order of condition names. Each default
 * entry is a clone of one shared template with its Name filled in. Load replaces
 * SearchDutConditionConfigs only when the stored JSON parses to a non-null list, and Save writes
 * the current list back. Both report failure by returning false rather than throwing. The static
 * Instance is the copy that the settings view model reads and writes.
 */
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugs.UserPlugsBase.Mvvm;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PlatformUUTSearch.ViewModels
{
    /// <summary>
    /// Static fields initialize in textual order, so SearchDutConditionNames and the default
    /// template exist before Instance is built. This matters because constructing Instance fills
    /// SearchDutConditionConfigs from both of them.
    /// </summary>
    public class SearchDutConditionConfigManager
    {
        /// <summary>
        /// ini文件中对应的索引
        /// </summary>
        private const string KEY_SEARCH_DUT_CONDITION_CONFIG = "SearchDutConditionConfig";
        /// <summary>
        /// DUT检测项目的检索顺序--检验编号
        /// </summary>
        public const string Name_Obbetia_registrationNo = "registrationNo";
        /// <summary>
        /// DUT检测项目的检索顺序--样品编号
        /// </summary>
        public const string Name_Obbetia_sampleNo = "sampleNo";
        /// <summary>
        /// DUT检测项目的检索顺序--唯一编号（前端）
        /// </summary>
        public const string Name_Obbetia_orderNo = "orderNo";
        /// <summary>
        /// DUT检测项目的检索顺序--委托编号
        /// </summary>
        public const string Name_Obbetia_orderSingleNo = "orderSingleNo";
        /// <summary>
        /// DUT检测项目的检索顺序--编号
        /// </summary>
        public const string Name_Obbetia_sn = "sn";
        /// <summary>
        /// DUT检测项目的检索顺序--出厂编号
        /// </summary>
        public const string Name_Obbetia_factoryNo = "factoryNo";
        /// <summary>
        /// DUT检测项目的检索顺序--委托单位
        /// </summary>
        public const string Name_Obbetia_zsCompanyName = "zsCompanyName";
        /// <summary>
        /// DUT检测项目的检索顺序--检测类别
        /// </summary>
        public const string Name_Obbetia_checkType = "checkType";
        /// <summary>
        /// DUT检测项目的检索顺序--器具名称
        /// </summary>
        public const string Name_Obbetia_applianceActualName = "applianceActualName";

        /// <summary>
        /// DUT检索条件的名称集合
        /// </summary>
        public static readonly List<string> SearchDutConditionNames = new List<string>()
        {
            Name_Obbetia_registrationNo,
            Name_Obbetia_sampleNo,
            Name_Obbetia_orderNo,
            Name_Obbetia_orderSingleNo,
            Name_Obbetia_sn,
            Name_Obbetia_factoryNo,
            Name_Obbetia_zsCompanyName,
            Name_Obbetia_checkType,
            Name_Obbetia_applianceActualName,
        };

        /// <summary>
        /// DUT检测项目的默认状态
        /// </summary>
        private static SearchDutConditionConfig DefaultSearchDutConditionConfig = new SearchDutConditionConfig()
        {
            Name = null,
            ConditionString = null,
            IsVisible = true,
            DisplayIndex = -1,
        };
        /// <summary>
        /// 创建一个默认的DUT检索条件依据
        /// </summary>
        /// <returns></returns>
        public static SearchDutConditionConfig CreateDefaultSearchDutConditionConfigInstance()
        {
            // Cloning keeps the shared template unchanged when a caller sets Name or other fields
            // on the result. A new instance starts with IsVisible true, DisplayIndex -1, and a
            // null Name and ConditionString.
            return DefaultSearchDutConditionConfig.Clone() as SearchDutConditionConfig;
        }
        /// <summary>
        /// 创建一个包含初始化DUT状态的集合（默认状态）
        /// </summary>
        /// <returns></returns>
        private static List<SearchDutConditionConfig> CreateDefaultSearchDutConditionConfigs()
        {
            var configs = new List<SearchDutConditionConfig>();
            // Creates one entry per name in list order, so a fresh manager holds nine conditions;
            // for example, the fifth is named sn and carries the template values.
            foreach (var item in SearchDutConditionNames)
            {
                var config = CreateDefaultSearchDutConditionConfigInstance();
                config.Name = item;
                configs.Add(config);
            }
            return configs;
        }

        /// <summary>
        /// DUT检索条件集合
        /// </summary>
        public List<SearchDutConditionConfig> SearchDutConditionConfigs { get; set; } = CreateDefaultSearchDutConditionConfigs();

        /// <summary>
        /// 从这个文件进行配置的初始化
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            try
            {
                // Reads the key " configJson" in section SearchDutCondition. Save writes to the
                // same section and key, so the two strings must stay identical.
                string configJson = INIFile.ReadINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchDutCondition", " configJson");
                var searchDutConditionConfigs = JsonConvert.DeserializeObject<List<SearchDutConditionConfig>>(configJson);
                // A null result, as from the JSON text null, leaves the current list (such as the
                // defaults) in place. Exceptions from reading or parsing are likewise reported as
                // false.
                if (searchDutConditionConfigs == null)
                {
                    return false;
                }
                // The loaded list is taken as is: names may be missing, extra or repeated. The
                // settings view model fills any gaps from SearchDutConditionNames.
                SearchDutConditionConfigs = searchDutConditionConfigs;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 保存搜索界面DUT检索窗体列表信息
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            try
            {
                // Serializes every entry in its current list order, including IsVisible and
                // DisplayIndex, into one JSON array string.
                string configJson = JsonConvert.SerializeObject(SearchDutConditionConfigs);

                INIFile.WriteINIValue(Cal2FileSystem.Instance.PlatformDUTSearchdSettingsConfigFile, "SearchDutCondition", " configJson", configJson);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 平台单例对象
        /// </summary>
        public static SearchDutConditionConfigManager Instance { get; protected set; } = new SearchDutConditionConfigManager();
    }
}
