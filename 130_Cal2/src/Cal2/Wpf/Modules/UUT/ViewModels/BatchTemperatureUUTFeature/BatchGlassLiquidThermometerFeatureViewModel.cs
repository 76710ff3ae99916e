/*
 * Configures batch entry for glass liquid thermometers. The constructor builds the choice lists
 * the grid binds to: calibration levels, immersion modes and localized thermal fluid names. It
 * allows fixed-value and custom accuracy, then calls Add. CreatNewUUT forces fixed-value accuracy
 * on an entry that is new and not latest, or whose accuracy type is unknown. A new, non-latest
 * entry also gets the General level, a 0.1 tolerance, a 0 to 100 range and a resolution taken from
 * that level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    //玻璃温度计UUT处理器，使用批量添加其中的测试点方法
    class BatchGlassLiquidThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// Each list property raises change notification through SetPropertyValue only when the
        /// whole list is replaced. A List changed in place sends the grid no notice.
        /// </summary>
        private List<GlassLiquidThermometerCalibrationLevel> _LevelList;
        public List<GlassLiquidThermometerCalibrationLevel> LevelList
        {
            get { return _LevelList; }
            set { SetPropertyValue(ref _LevelList, value, () => LevelList); }
        }

        private List<ThermometerImmersionMode> _ImmersionModeList;
        public List<ThermometerImmersionMode> ImmersionModeList
        {
            get { return _ImmersionModeList; }
            set { SetPropertyValue(ref _ImmersionModeList, value, () => ImmersionModeList); }
        }

        private List<string> _ThermalFluidList;
        public List<string> ThermalFluidList
        {
            get { return _ThermalFluidList; }
            set { SetPropertyValue(ref _ThermalFluidList, value, () => ThermalFluidList); }
        }
        private bool _CanGetDefaultThermometerInfo;
        public bool CanGetDefaultThermometerInfo
        {
            get { return _CanGetDefaultThermometerInfo; }
            set { SetPropertyValue(ref _CanGetDefaultThermometerInfo, value, "CanGetDefaultThermometerInfo"); }
        }
        public IDelegateCommand GetDefaultThermometerInfoCommand { get; private set; }

        /// <summary>
        /// 玻璃液体温度器
        /// </summary>
        public BatchGlassLiquidThermometerFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            LevelList = GlassLiquidThermometerCalibrationLevel.GetAllTypes();

            ImmersionModeList = ThermometerImmersionMode.GetAllModes();
            // The display strings are fetched once here, so the list holds text in the language
            // that was active when this view model was built.
            ThermalFluidList = new List<string>
                                   {
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURY"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_BOROSILICATEGLASSMERCURY"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_MERCURYALLOY"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_PENTANE"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_TOLUENE"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_ALCOHOL"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENE"),
                                       LanguageHelper.Instance.GetString("LANG_DOMAIN_THERMALFLUID_KEROSENEMIXTURE"),
                                   };

            #region 准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            #endregion

            // Add runs after all the choice lists and accuracy methods above are set.
            this.Add();
        }


        #region Override
        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();

            // A new entry not marked latest always gets FixedValue; any other entry gets it only
            // when its type is unknown.
            if ((result.IsNew && result.IsLatestUUT == false) || result.SelectedTemperatureAccuracyType.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            if (result.IsNew && result.IsLatestUUT == false)
            {

                #region 默认值
                // The level is set first because the resolution below is read from this level's
                // list.
                result.GlassLiquidThermometerLevel = GlassLiquidThermometerCalibrationLevel.General;
                result.ToleranceFullSpan = 0.1;
                // Unlike the other thermometer types, this replaces any resolution already on the
                // entry. It uses the General level's first supported value, or null if that level
                // lists none.
                result.UUTResolution = result.GlassLiquidThermometerLevel.SupportResolutionList.FirstOrDefault();
                result.InputSignalLRV = 0;
                result.InputSignalURV = 100;

                #endregion
            }

            return result;
        }
        #endregion
    }
}
