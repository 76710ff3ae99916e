/*
 * Provides the same station-mode configuration behaviour as the Benchtop view model, but for
 * Graded multimeters, with its own INI file and calibration config path. Load reads the Common
 * flags and the Stable counts, keeping the defaults wherever parsing fails, and then publishes the
 * flags to DigitalMultimeterStationSetting.Instance. Save publishes the flags before writing the
 * counts and returns false on any exception. Connection settings are kept as a JSON array in one
 * INI key. Field visibility flags are copied onto the shared DUTFiledSetting singleton.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Model;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels
{
    /// <summary>
    /// Graded 数字万用表站模式配置
    /// </summary>
    public class DigitalMultimeterStationModeConfigViewModel : ElectricalStationModeConfigBaseViewModel
    {
        #region fields
       
        /// <summary>
        /// MEF injects this through the Import attribute; the constructor does not assign it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region properties
        /// <summary>
        /// Every INI access in this class is routed through this path.
        /// </summary>
        public override string StationConfigFilePath
        {
            get
            {
                // The file name is appended directly, with no separator inserted, so it is kept
                // apart from the Benchtop station's INI file.
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalMultimeterStationConfig.ini";
            }
        }
        /// <summary>
        /// Returned unchanged from the file-system singleton; it is not used inside this class.
        /// </summary>
        public override string CalibrationConfigFilePath
        {
            get
            {
                return Cal2FileSystem.Instance.DigitalMultimeterCalibrationConfig;
            }
        }
       
        #region 采集次数
        /// <summary>
        /// 采集次数
        /// </summary>
        private int _CollectCount = 5;
        /// <summary>
        /// 采集次数
        /// </summary>
        public int CollectCount
        {
            get
            {
                return _CollectCount;
            }
            set
            {
                // The expression passes the property name to the base setter helper.
                SetPropertyValue(ref _CollectCount, value, () => CollectCount);
            }
        }
        #endregion

        #region DC最大等待时间
        /// <summary>
        /// DC Max.WaitTime（s）
        /// </summary>
        private int _DCMaxWaitTime = 5;
        /// <summary>
        /// DC Max.WaitTime（s）
        /// </summary>
        public int DCMaxWaitTime
        {
            get
            {
                return _DCMaxWaitTime;
            }
            set
            {
                // Whole seconds, saved and loaded as integer text in the Stable section.
                SetPropertyValue(ref _DCMaxWaitTime, value, () => DCMaxWaitTime);
            }
        }
        #endregion

        #region AC最大等待时间
        /// <summary>
        /// AC Max.WaitTime(s)
        /// </summary>
        private int _ACMaxWaitTime = 10;
        /// <summary>
        /// AC Max.WaitTime(s)
        /// </summary>
        public int ACMaxWaitTime
        {
            get
            {
                return _ACMaxWaitTime;
            }
            set
            {
                // Starts at 10 seconds, twice the DC default, and is overwritten only by a
                // parsable INI value.
                SetPropertyValue(ref _ACMaxWaitTime, value, () => ACMaxWaitTime);
            }
        }
        #endregion

        #endregion

        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isGen2Recognizer"></param>
        /// <param name="configuration"></param>
        public DigitalMultimeterStationModeConfigViewModel(bool isGen2Recognizer,TestProgramConfiguration configuration = null)
            : base(isGen2Recognizer,configuration)
        {
             // Assigned after the base constructor finishes, so this value is the one that stays.
             this.IsShowParameterSetting = false;
        }

        #endregion

        #region public functions

        /// <summary>
        /// 通过配置的数据得到领域模型对应的配置数据
        /// </summary>
        protected override void GetDomainStationSetting()
        {
            // This is the same singleton the Benchtop view model writes, so the most recent load
            // or save from either screen sets these flags.
            DigitalMultimeterStationSetting.Instance.BusinessTypeVisibility = this.BusinessTypeVisibility;
            DigitalMultimeterStationSetting.Instance.GlobalConfigBusinessType = this.GlobalConfigBusinessType;
        }
        /// <summary>
        /// 设置界面上显示的客户端的UUT的配置
        /// </summary>
        protected override void SetGlobalDUTFiledSetting()
        {
            // Each line copies one field config's IsVisible onto the matching visibility property
            // of the global DUT field setting.
            UUT.Entities.DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTNameVisibility = DUTNameFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.CustomerVisibility = CustomerFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTModelVisibility = DUTModelFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.CalFeeVisibility = CalFeeFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.SampleNoVisibility = SampleNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTNoVisibility = DUTNoFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeFieldConfig.IsVisible;
            UUT.Entities.DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationFieldConfig.IsVisible;
        }
        
        /// <summary>
        /// 加载Station设置
        /// </summary>
        protected override void LoadStationSettings()
        {
            // Base settings load first; anything assigned below replaces them for these
            // properties.
            base.LoadStationSettings();
            // False only for the exact text "0"; an empty or missing value reads as true.
            BusinessTypeVisibility = INIFile.ReadINIValue(StationConfigFilePath, "Common", "BusinessTypeVisibility") != "0";
            GlobalConfigBusinessType = INIFile.ReadINIValue(StationConfigFilePath, "Common", "GlobalConfigBusinessType") != "0";
            // A value int.TryParse rejects, such as "" or "3.5", leaves CollectCount at 5 on a
            // fresh instance; there is no range check.
            string value = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "CollectCount");
            int collectCount;
            if(int.TryParse(value, out collectCount))
            {
                CollectCount = collectCount;
            }
            // Unparsable or missing text keeps the DC wait at its current value, 5 seconds by
            // default.
            value = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "DCMaxWaitTime");
            int dcMaxWaitTime;
            if (int.TryParse(value, out dcMaxWaitTime))
            {
                DCMaxWaitTime = dcMaxWaitTime;
            }
            // Unparsable or missing text keeps the AC wait at its current value, 10 seconds by
            // default.
            value = INIFile.ReadINIValue(StationConfigFilePath, "Stable", "ACMaxWaitTime");
            int acMaxWaitTime;
            if (int.TryParse(value, out acMaxWaitTime))
            {
                ACMaxWaitTime = acMaxWaitTime;
            }
            //1、把本地的数据增加到内存中
            GetDomainStationSetting();
        }

        /// <summary>
        /// 保存Station设置
        /// </summary>
        protected override bool SaveStationSettings()
        {
            // The base result is ignored; only an exception inside the try block makes this method
            // return false.
            base.SaveStationSettings();
            try
            {
                // The in-memory flags are updated first, so a failed INI write still leaves the
                // singleton changed.
                GetDomainStationSetting();
                // Written to the same Stable keys that LoadStationSettings reads back.
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "CollectCount", CollectCount.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "DCMaxWaitTime", DCMaxWaitTime.ToString());
                INIFile.WriteINIValue(StationConfigFilePath, "Stable", "ACMaxWaitTime", ACMaxWaitTime.ToString());
                return true;
            }
            catch (Exception e)
            {
                // The helper handles the exception and false signals failure to the caller.
                ExceptionHelper.HandleException(e);
                return false;
            }
        }

        /// <summary>
        /// 取Graded数字万用表连接配置信息
        /// </summary>
        /// <returns></returns>
        public List<DigitalMultimeterCommunicationConfig> GetCommunicationConfigs()
        {
            // Null is returned when the key is empty or missing, not an empty list.
            List<DigitalMultimeterCommunicationConfig> configs = null;
            string value = INIFile.ReadINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo");
            if(!string.IsNullOrEmpty(value))
            {
                // Invalid JSON throws out of this method; stored "null" text yields null.
                configs = JsonConvert.DeserializeObject<List<DigitalMultimeterCommunicationConfig>>(value);
            }
            return configs;
        }

        /// <summary>
        /// 保存Graded数字万用表连接配置信息
        /// </summary>
        /// <param name="configs"></param>
        public void SaveCommunicationConfigs(List<DigitalMultimeterCommunicationConfig> configs)
        {
            // Serialized as one JSON line stored under ConfigInfo; passing null stores "null",
            // which GetCommunicationConfigs later returns as null.
            string json = JsonConvert.SerializeObject(configs);
            INIFile.WriteINIValue(StationConfigFilePath, "StationCommunicableConfig", "ConfigInfo", json);
        }
        #endregion
    }
}
