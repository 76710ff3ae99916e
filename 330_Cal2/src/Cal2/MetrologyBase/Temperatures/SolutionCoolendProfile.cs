/*
 * Holds the cold-junction and wiring settings of a temperature test solution as a bindable view
 * model, with setters going through SetPropertyValue so bound views receive change notifications.
 * SupportInnerCoolend decides which cold-junction modes CJCTypeList offers, and changing it drops
 * the cached list so the next read rebuilds it. CJCType and EnabledAutoInnerCoolend are read-only
 * values derived from AutoMeasure, EnableInnerCoolend and IsSeniorCJCConfigModel, and both are
 * marked NotMapped so entity mapping ignores them. Serialize turns the whole object into a Base64
 * string through binary serialization, which relies on the Serializable attribute.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.DataAnnotations.Schema;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度方案 - 冷端配置
    /// </summary>
    [Serializable]
    public class SolutionCoolendProfile : Cal2.Windows.Mvvm.SimpleViewModel
    {
        /// <summary>
        /// 是否支持布控器内置冷端
        /// </summary>
        private bool _SupportInnerCoolend = false;
        /// <summary>
        /// 动态是否开启布控器内置冷端功能
        /// </summary>
        private bool _EnableInnerCoolend = false;
        /// <summary>
        /// 是否开启高级冷端配置
        /// </summary>
        private bool _IsSeniorCJCConfigModel = false;

        /// <summary>
        /// 参考冷端自动测量
        /// </summary>
        private bool _AutoMeasure = true;
        /// <summary>
        /// 固定参考冷端值，单位℃，缺省值为20℃
        /// </summary>
        private Temperature _FixedCoolTemperature = new Temperature(20, Selbera.Domain.Thermology.TemperatureUnit.C);
        /// <summary>
        /// 是否使用工控机箱配套的温度模块作为冷端
        /// </summary>
        private bool _UsingIndustrySensor = true;
        /// <summary>
        /// 外部开启冷端时，选择外部冷端传感器类型
        /// </summary>
        private int _IndustrySensorID = 20020000;
        /// <summary>
        /// 热电阻与通道之间的接线方式
        /// </summary>
        private Cal2.DomainModel.Temperatures.RTDWireType _WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
        /// <summary>
        /// 温度控制过程中数据采集时间间隔
        /// </summary>
        private int _CollectIntervalOfControllingTemperature = 60000;
        /// <summary>
        ///获取或设置温度平衡过程中数据采集时间间隔
        /// </summary>
        private int _CollectIntervalOfBalancingTemperature = 30000;
        /// <summary>
        /// 主校验开始前数据采集时间间隔
        /// </summary>
        private int _CollectIntervalBeforeCalibration = 60000;
        /// <summary>
        /// 恒温阶段，数据采集时间间隔
        /// </summary>
        private int _CollectIntervalOfHeatPreservation = 30000;

        /// <summary>
        /// 是否需要配置通道
        /// </summary>
        private bool _IsNeedConfigChannel = true;
        /// <summary>
        /// 参考冷端传感器ID
        /// </summary>
        private string _ReferenceTemperatureSensorID;

        /// <summary>
        /// Built lazily in CJCTypeList from SupportInnerCoolend; the SupportInnerCoolend setter
        /// clears it when the flag changes.
        /// </summary>
        private List<CJCModeType> _CJCTypeList;

        /// <summary>
        /// 是否支持布控器内置冷端
        /// </summary>
        public bool SupportInnerCoolend
        {
            get { return _SupportInnerCoolend; }
            // Clears the cached list and raises CJCTypeList when support changes, so the getter
            // rebuilds it.
            set { if (SetPropertyValue(ref _SupportInnerCoolend, value, "SupportInnerCoolend")) { _CJCTypeList = null; RaisePropertyChanged("CJCTypeList"); } }
        }

        /// <summary>
        /// 动态是否开启布控器内置冷端功能
        /// </summary>
        public bool EnableInnerCoolend
        {
            get { return _EnableInnerCoolend; }
            set { SetPropertyValue(ref _EnableInnerCoolend, value, "EnableInnerCoolend"); }
        }

        /// <summary>
        /// 是否开启高级冷端配置
        /// </summary>
        public bool IsSeniorCJCConfigModel
        {
            get { return _IsSeniorCJCConfigModel; }
            set { SetPropertyValue(ref _IsSeniorCJCConfigModel, value, () => IsSeniorCJCConfigModel); }
        }

        /// <summary>
        /// 参考冷端自动测量
        /// </summary>
        public bool AutoMeasure
        {
            get { return _AutoMeasure; }
            set { SetPropertyValue(ref _AutoMeasure, value, "AutoMeasure"); }
        }

        /// <summary>
        /// 固定参考冷端值，单位℃，缺省值为20℃
        /// </summary>
        public Temperature FixedCoolTemperature
        {
            // The field initializer runs per instance, so each profile starts with its own 20 °C
            // Temperature object rather than a shared one.
            get { return _FixedCoolTemperature; }
            set { SetPropertyValue(ref _FixedCoolTemperature, value, "FixedCoolTemperature"); }
        }
        /// <summary>
        /// 是否使用工控机箱配套的温度模块作为冷端
        /// </summary>
        public bool UsingIndustrySensor
        {
            get { return _UsingIndustrySensor; }
            set { SetPropertyValue(ref _UsingIndustrySensor, value, "UsingIndustrySensor"); }
        }

        /// <summary>
        /// 外部开启冷端时，选择外部冷端传感器类型
        /// </summary>
        public int IndustrySensorID
        {
            // Starts at 20020000; the setter accepts any int with no check against
            // GetIndustrySensorList.
            get { return _IndustrySensorID; }
            set
            {
                if (SetPropertyValue(ref _IndustrySensorID, value, "IndustrySensorID"))
                {
                }
            }
        }

        /// <summary>
        /// 热电阻与通道之间的接线方式
        /// </summary>
        public Cal2.DomainModel.Temperatures.RTDWireType WireType
        {
            // Defaults to Wire4.
            get { return _WireType; }
            set { SetPropertyValue(ref _WireType, value, () => WireType); }
        }

        /// <summary>
        /// 参考冷端传感器ID
        /// </summary>
        public string ReferenceTemperatureSensorID
        {
            get { return _ReferenceTemperatureSensorID; }
            set { SetPropertyValue(ref _ReferenceTemperatureSensorID, value, "ReferenceTemperatureSensorID"); }
        }

        /// <summary>
        /// 获取或设置温度控制过程中数据采集时间间隔
        /// </summary>
        public int CollectIntervalOfControllingTemperature
        {
            // This interval and the three below are plain ints with no range check here; the
            // defaults are 60000 for controlling and before-calibration and 30000 for balancing
            // and heat preservation.
            get { return _CollectIntervalOfControllingTemperature; }
            set { SetPropertyValue(ref _CollectIntervalOfControllingTemperature, value, "CollectIntervalOfControllingTemperature"); }
        }

        /// <summary>
        ///获取或设置温度平衡过程中数据采集时间间隔
        /// </summary>
        public int CollectIntervalOfBalancingTemperature
        {
            get { return _CollectIntervalOfBalancingTemperature; }
            set { SetPropertyValue(ref _CollectIntervalOfBalancingTemperature, value, "CollectIntervalOfBalancingTemperature"); }
        }

        /// <summary>
        /// 获取或设置主校验开始前数据采集时间间隔
        /// </summary>
        public int CollectIntervalBeforeCalibration
        {
            get { return _CollectIntervalBeforeCalibration; }
            set { SetPropertyValue(ref _CollectIntervalBeforeCalibration, value, "CollectIntervalBeforeCalibration"); }
        }

        /// <summary>
        /// 获取或设置恒温阶段，数据采集时间间隔
        /// </summary>
        public int CollectIntervalOfHeatPreservation
        {
            get { return _CollectIntervalOfHeatPreservation; }
            set { SetPropertyValue(ref _CollectIntervalOfHeatPreservation, value, "CollectIntervalOfHeatPreservation"); }
        }

        /// <summary>
        /// 是否需要配置通道
        /// </summary>
        public bool IsNeedConfigChannel
        {
            // Defaults to true.
            get { return _IsNeedConfigChannel; }
            set { SetPropertyValue(ref _IsNeedConfigChannel, value, "IsNeedConfigChannel"); }
        }

        /// <summary>
        /// Exposes the cold-junction modes to choose from, rebuilt on demand from
        /// SupportInnerCoolend.
        /// </summary>
        public List<CJCModeType> CJCTypeList
        {
            get
            {
                // An empty list is treated like a missing one, so a caller that clears the
                // returned list gets a fresh one on the next read; otherwise the same cached
                // instance is returned and changes to it are shared by every reader.
                if (_CJCTypeList == null || _CJCTypeList.Count == 0)
                {
                    if (SupportInnerCoolend)
                    {
                        // With inner support the order is Inner, External, Fixed; without it,
                        // External, Fixed, so Inner is never offered unless SupportInnerCoolend is
                        // true.
                        _CJCTypeList = new List<CJCModeType>() { CJCModeType.Inner, CJCModeType.External, CJCModeType.Fixed };
                    }
                    else
                    {
                        _CJCTypeList = new List<CJCModeType>() { CJCModeType.External, CJCModeType.Fixed };
                    }
                }

                return _CJCTypeList;
            }
        }
        /// <summary>
        /// Copies the sub-types of the RTD UUT type into a new list; when that type is missing or
        /// has no sub-types the result is an empty list, never null.
        /// </summary>
        public static List<UUTType> GetIndustrySensorList()
        {
            List<UUTType> lst = new List<UUTType>();
            UUTType t = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_RTD);

            if (t != null && t.SubUUTTypeList != null && t.SubUUTTypeList.Count > 0)
            {
                lst.AddRange(t.SubUUTTypeList);
            }

            return lst;
        }

        public string Serialize()
        {
            // A null or zero-length serialization result yields an empty string instead of an
            // exception.
            using (var ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms == null || ms.Length == 0)
                    return "";

                return Convert.ToBase64String(ms.GetBuffer());
            }
        }

        /// <summary>
        /// NotMapped keeps this derived label out of database mapping.
        /// </summary>
        [NotMapped]
        public string CJCType
        {
            get
            { 
                // Yields the fixed label when AutoMeasure is false, otherwise auto-inner or
                // auto-external according to EnableInnerCoolend.
                string cjc= LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO_INNER");
                if (!AutoMeasure)
                    cjc = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_FIXED");
                else
                {
                    if (EnableInnerCoolend)
                        cjc = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO_INNER");
                    else
                        cjc = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO_EXTERNAL");
                }

                // This check runs last, so the senior mode overrides every earlier branch; for
                // example AutoMeasure false with senior mode on yields the auto-external label,
                // not fixed.
                if (IsSeniorCJCConfigModel)
                    cjc = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO_EXTERNAL");

                return cjc;
            }
        }
        /// <summary>
        /// 是否开启自动内冷端（在允许开启外冷端时，是否下发外冷端命令）
        /// </summary>
        [NotMapped]
        public bool EnabledAutoInnerCoolend
        {
            get
            {
                // True only when all three hold; for example AutoMeasure true and
                // EnableInnerCoolend true still give false once the senior configuration is on.
                return AutoMeasure && EnableInnerCoolend 
                    && !IsSeniorCJCConfigModel;//高级配置，就不能开启内冷端（校验停止后，会下方外冷端命令，关闭温控器冷端测量）
            }
        }
    }
}
