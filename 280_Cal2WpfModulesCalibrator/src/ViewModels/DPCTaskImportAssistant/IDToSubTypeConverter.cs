/*
 * Holds one process-wide map from UUT class IDs to localized names, built lazily on first read and
 * shared by every caller afterwards. The 18 keys fall in blocks: 0 to 2, 16 to 18, 32 to 35, 48 to
 * 51 and 64 to 67. The names are fetched from LanguageHelper only while the map is built, so they
 * keep the language active at that first access.
 */
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Text;
using Selbera.Comm.Data.DPC;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public static class IDToSubTypeConverter
    {
        /// <summary>
        /// Stays null until the first read of UUTTypeDictionary. The map is not rebuilt afterwards.
        /// </summary>
        private static Dictionary<int, string> _UUTTypeDictionary = null;
        /// <summary>
        /// Set last, after all entries are added. Because the flag is volatile, a thread that sees
        /// true also sees the filled dictionary, and later reads skip the lock.
        /// </summary>
        private static volatile bool _UUTTypeDictionaryReady;
        private static Object _lock = new Object();

        #region DPC类下面的所有的类别

        public static Dictionary<int, string> UUTTypeDictionary
        {
            get
            {
                // Threads that find the flag false queue on _lock. The null check inside keeps the
                // map from being built twice when two threads arrive together.
                if (!_UUTTypeDictionaryReady)
                {
                    lock (_lock)
                    {
                        if (_UUTTypeDictionary == null)
                        {
                        // Dictionary.Add throws on a repeated key, so every ID added here must be
                        // distinct.
                        _UUTTypeDictionary = new Dictionary<int, string>();
                        _UUTTypeDictionary.Add(0, LanguageHelper.Instance.GetString("Lang_UUTType_Name_RTDIndicatorsRecorders"));//1 用于检测显示器
                        _UUTTypeDictionary.Add(1, LanguageHelper.Instance.GetString("Lang_UUTType_Name_RTDTransmitters"));
                        _UUTTypeDictionary.Add(2, LanguageHelper.Instance.GetString("Lang_UUTType_Name_RTDSwitchesThermostats"));//3 用于检测开关
                        _UUTTypeDictionary.Add(16, LanguageHelper.Instance.GetString("Lang_UUTType_Name_TCIndicatorsRecorders"));//4  用于检测显示器
                        _UUTTypeDictionary.Add(17, LanguageHelper.Instance.GetString("Lang_UUTType_Name_TCTransmitters"));
                        _UUTTypeDictionary.Add(18, LanguageHelper.Instance.GetString("Lang_UUTType_Name_TCSwitchesThermostats"));//6 用于检测开关
                        _UUTTypeDictionary.Add(32, LanguageHelper.Instance.GetString("Lang_UUTType_Name_DeltaPressureFlowmeters"));//7
                        _UUTTypeDictionary.Add(33, LanguageHelper.Instance.GetString("Lang_UUTType_Name_InstantaneousFlowmeters"));//8
                        _UUTTypeDictionary.Add(34, LanguageHelper.Instance.GetString("Lang_UUTType_Name_FlowVolumeTotalizers"));//9
                        _UUTTypeDictionary.Add(35, LanguageHelper.Instance.GetString("Lang_UUTType_Name_TachometersVortexMeters"));//10
                        _UUTTypeDictionary.Add(48, LanguageHelper.Instance.GetString("Lang_UUTType_Name_LoopIndicators"));//11 用于检测显示器
                        _UUTTypeDictionary.Add(49, LanguageHelper.Instance.GetString("Lang_UUTType_Name_SignalIsolatorConverters"));//12 带转换器的
                        _UUTTypeDictionary.Add(50, LanguageHelper.Instance.GetString("Lang_UUTType_Name_SensorsTransmitters"));//13 带转换器的
                        _UUTTypeDictionary.Add(51, LanguageHelper.Instance.GetString("Lang_UUTType_Name_LimitSwitchesAlarms"));//14 用于检测开关

                        _UUTTypeDictionary.Add(64, LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_CALIBRATORTASKMANAGEMENT_DPCGENERALGUAGR"));//压力表
                        _UUTTypeDictionary.Add(65, LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER"));//压力变送器
                        _UUTTypeDictionary.Add(66, LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS"));//IP转换器
                        _UUTTypeDictionary.Add(67, LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES"));//压力开关
                        _UUTTypeDictionaryReady = true;
                        }
                    }
                }
                // Returns the shared instance itself, so a caller that adds or removes entries
                // changes the map for all callers.
                return _UUTTypeDictionary;
            }
        }

        #endregion DPC类下面的所有的类别
    }
}
