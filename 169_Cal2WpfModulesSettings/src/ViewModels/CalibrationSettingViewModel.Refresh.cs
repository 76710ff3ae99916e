using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Modules.Settings.Views;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    // The older loader of the calibration settings, moved here from CalibrationSettingViewModel.2.cs; it stays out of
    // the build (Cal2.csproj, README) for the configuration model it reads, which no file holds. Its successor is
    // LoadAllSettings (CalibrationSettingViewModel.10.cs), which the constructor and RefreshCommand call.
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        #region Methods

        private void Refresh()
        {
            // The loading runs on a separate thread so the settings screen does not wait on
            // configuration reads. Each property below is assigned from this thread, not from the
            // UI thread.
            var t = new System.Threading.Thread(() =>
            {
                // Every load step is inside one try block. A failure in any step stops the steps
                // after it, so later lists and options keep their previous values. The exception
                // goes to the shared handler and is not thrown back to the caller.
                try
                {
                    #region 指示值误差准确度

                    // Each list is rebuilt as a new collection instead of being changed in place.
                    // Bindings pick up the new list through the property setter, not through
                    // collection change events.
                    DialAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetDialExtendedAccuracyLevels());

                    #endregion

                    #region 精密压力表

                    PrecisionAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Precision));

                    #endregion

                    #region 精密压力表300

                    Precision300AccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Precision300));

                    #endregion

                    #region 变送器

                    TransmitterAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Transmitter));

                    #endregion

                    #region 压力数字

                    DigitalAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Digital));

                    #endregion

                    #region 电气压力表

                    SwitchAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Switch));

                    #endregion


                    #region 精度检验数据点

                    // The pressure unit is selected by its index in the preferred unit view, not
                    // by the unit itself. The order of PressureUnitList has to match that index.
                    PressureUnitSelectedIndex = Pressure.PreferredUnitViewIndex;

                    // This picks the interval type equal to the configured general interval. If
                    // nothing matches, FirstOrDefault returns the type's default value, so there
                    // may be no current selection.
                    CurrentCalIntervalType = (from intervalType in CalIntervalTypes
                                              where intervalType == DomainModel.Cal2Configuration.Instance.CalibrationIntervalGeneral
                                              select intervalType).FirstOrDefault();
                    AdjustedPointsCount = DomainModel.Cal2Configuration.Instance.AdjustedPointsCount;

                    AdjustedPointsIncludeZero = DomainModel.Cal2Configuration.Instance.AdjustedPointsIncludeZero;

                    #endregion

                    #region 数字压力计稳定性修约配置

                    DigitalStabliltyIsStandardTestMethod = DomainModel.Cal2Configuration.Instance.DigitalStablilityIsStandardTestMethod;//数字压力稳定性是否测量三次

                    DigitalIsCheckStabilityBelowZeroPointZeroFive = DomainModel.Cal2Configuration.Instance.IsCheckStabilityBelowZeroPointZeroFive;//压力示值为0.05%FS以下时不检查

                    string message;
                    // FormatData reports through its return value whether note content exists for
                    // the current uncertainty level. That result is shown as the text "有" or "无",
                    // and the detail in message is discarded.
                    DigitalStabilityNoteFirst = DomainModel.Uncertainty.UncertaintyCostomizeConfiguration.FormatData(DomainModel.Uncertainty.UncertaintyCostomizeConfiguration.GetNote(string.Format(@"<DigitalStabilityNode Standard=""{0}"">"), @"</DigitalStabilityNode>$", DomainModel.TestConfiguration.GlobalParam.UncertaintyCurrentLevel), false, out message) ? "有" : "无";//注释部分显示

                    // The message variable is reused here, so only the result of this second call
                    // is left in it.
                    DigitalStabilityNoteAdjusted = DomainModel.Uncertainty.UncertaintyCostomizeConfiguration.FormatData(DomainModel.Uncertainty.UncertaintyCostomizeConfiguration.GetNote(string.Format(@"<DigitalStabilityNode Adjusted=""{0}"">"), @"</DigitalStabilityNode>$", DomainModel.TestConfiguration.GlobalParam.UncertaintyCurrentLevel), false, out message) ? "有" : "无";

                    #endregion

                    #region 场模型显示

                    // The field model option is shown only when the installed sub-menus include
                    // the field model setting.
                    DigitalFieldModelIsShow = Cal2FileSystem.Instance.SubMenus.Contains(DomainModel.EnumSubMenu.FieldModelSetting);

                    #endregion

                    #region 流量计模式

                    FlowmeterMode = DomainModel.Cal2Configuration.Instance.FlowmeterMode;

                    #endregion

                    #region 温度设备特殊处理

                    var temperatureConfig = TemperatureToleranceDataConfiguration.Instance;
                    // The wire resistance reset flag is read separately for thermocouples,
                    // resistance thermometers and field probes. Each flag goes into its own
                    // property.
                    var isWireResistanceReset1 = temperatureConfig.IsWireResistanceReset(UUTType.Thermocouple);
                    TempIsWireResistanceReset_TC = isWireResistanceReset1;
                    var isWireResistanceReset2 = temperatureConfig.IsWireResistanceReset(UUTType.ResistanceThermometer);
                    TempIsWireResistanceReset_RTD = isWireResistanceReset2;
                    var isWireResistanceReset3 = temperatureConfig.IsWireResistanceReset(UUTType.FieldProbe);
                    TempIsWireResistanceReset_FieldProbe = isWireResistanceReset3;
                    #endregion

                    #region 压力控制器

                    PressureControllerAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.PressureController));

                    #endregion

                    #region 血压计

                    SphygmomanometerAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Sphygmomanometer));

                    #endregion

                    #region 调节器

                    RegulatorAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Regulator));

                    #endregion

                    #region 带流量计调节器
                    RegulatorWithFlowmeterAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.RegulatorWithFlowmeter));
                    #endregion

                    #region 流量计

                    FlowmeterAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.Flowmeter));

                    #endregion

                    #region 电接点压力计

                    LocomotivePressureGaugeAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.LocomotivePressureGauge));

                    #endregion

                    #region IP转换器

                    IPConvertersAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.IPConverters));

                    #endregion

                    #region 数字仪表的气压标准器

                    DigitalBarometerAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.DigitalBarometer));

                    #endregion

                    #region 大气压力传感器

                    AtmosphericPressureSensorAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.AtmosphericPressureSensor));

                    #endregion

                    #region 压力传感器

                    PressureSensorAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.PressureSensor));

                    #endregion

                    #region 压力扫描阀

                    PressureScannerAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetExtendedAccuracyLevels(DataConfiguration.UUTTypes.PressureScanner));

                    #endregion

                    #region 电气压力表零点校正配置

                    // This list takes the plus-minus zero accuracy levels for switches, not the
                    // extended levels. It replaces the switch custom list rather than the switch
                    // accuracy list loaded above.
                    SwitchCustomAccuracyList = new ObservableCollection<double>(DataConfiguration.Instance.GetPlusMinusZeroAccuracyLevels(DataConfiguration.UUTTypes.Switch).ToList());
                    #endregion

                    #region 计量器具量程90%～100%做误差不降级计算

                    // Only YesNo.Yes counts as true, so every other policy value shows as false.
                    RangeOf90To100PercentNotDownGradeCalculate = DomainModel.Cal2Configuration.Instance.UUTPolicy.RangeOf90To100PercentNotDownGradeCalculate == YesNo.Yes;
                    #endregion
                }
                catch (Exception exc)
                {
                    ExceptionHelper.HandleException(exc);
                }
            });
            // As a background thread it does not keep the process alive. A load still running when
            // the application closes is cut short.
            t.IsBackground = true;

            //设置线程语言,其他地方会用到.
            LanguageHelper.Instance.SetNonUIThreadCulture(t);

            // The culture is set before Start because it has to be fixed before the thread runs.
            // This lets localized text produced during loading match the UI language.
            t.Start();
        }


        #endregion
    }
}
