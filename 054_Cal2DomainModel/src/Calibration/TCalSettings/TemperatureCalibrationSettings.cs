/*
 * Holds the temperature calibration settings behind a bindable view model. They cover which test
 * items are included, acquisition counts and test groups, point division, HART and standard
 * collection choices, the set-point unit, tolerances, temperature-field test points, wait times
 * and reference-sensor data. Most setters store through SetPropertyValue so that changes raise
 * notifications, while several getters repair zero values or lazily create defaults when read. A
 * list of TemperatureCalibrationParameter entries holds the control limits for each range;
 * GetParameter picks one for a set point, and the unit methods push a unit change into every
 * entry. GetBaseProfileInfo and GetProcedureProfileInfo build localized text summaries whose lines
 * depend on the UUT type and configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using System.Xml.Serialization;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TCalSettings
{
    /// <summary>
    /// Marked serializable and given a parameterless constructor, so field initializers and
    /// constructor defaults apply to every new instance. Getters that replace a 0, an ID of 0 or
    /// null with a default also cover instances whose fields were left at those values.
    /// </summary>
    [Serializable]
    public class TemperatureCalibrationSettings : SimpleViewModel
    {
        private bool _IsContainTemperatureIndicatorTestItem;
        public bool IsContainTemperatureIndicatorTestItem
        {
            get
            {
                return _IsContainTemperatureIndicatorTestItem;
            }
            set
            {
                if (SetPropertyValue(ref _IsContainTemperatureIndicatorTestItem, value, () => this.IsContainTemperatureIndicatorTestItem))
                {
                    
                }
            }
        }

        private bool _IsContainTemperatureSwitchTestItem;
        /// <summary>
        /// Read by GetBaseProfileInfo: in the calibration summary, the switch collection-count line
        /// is written only while this is true.
        /// </summary>
        public bool IsContainTemperatureSwitchTestItem
        {
            get
            {
                return _IsContainTemperatureSwitchTestItem;
            }
            set
            {
                if (SetPropertyValue(ref _IsContainTemperatureSwitchTestItem, value, () => this.IsContainTemperatureSwitchTestItem))
                {
                    
                }
            }
        }

        private bool _IsContainTemperatureFieldTestItem;
        /// <summary>
        /// Switches GetProcedureProfileInfo between two layouts. False gives the in-calibration
        /// fluctuation line and the over-temperature line; true gives the displacement holding-time
        /// line instead.
        /// </summary>
        public bool IsContainTemperatureFieldTestItem
        {
            get
            {
                return _IsContainTemperatureFieldTestItem;
            }
            set
            {
                if (SetPropertyValue(ref _IsContainTemperatureFieldTestItem, value, () => this.IsContainTemperatureFieldTestItem))
                {
                   
                }
            }
        }

        #region 予热炉标准温度特性
        private bool _IsContainThermostaticBathTestItem;
        /// <summary>
        /// Consulted only when IsContainTemperatureFieldTestItem is true; there it adds the
        /// fluctuation-test duration line before the displacement holding time.
        /// </summary>
        public bool IsContainThermostaticBathTestItem
        {
            get
            {
                return _IsContainThermostaticBathTestItem;
            }
            set
            {
                if (SetPropertyValue(ref _IsContainThermostaticBathTestItem, value, () => this.IsContainThermostaticBathTestItem))
                {
                   
                }
            }
        }
        #endregion


        /// <summary>
        /// Defaults to 1 and is printed as the collection count in both branches of
        /// GetBaseProfileInfo. Unlike the two test-group counts, no lower bound is applied on read.
        /// </summary>
        private int _NumberOfDataAcquistion = 1;
        public int NumberOfDataAcquistion
        {
            get
            {
                return _NumberOfDataAcquistion;
            }
            set
            {
                // Passes the property name as a string rather than an expression, so renaming the
                // property means updating this text by hand.
                SetPropertyValue(ref _NumberOfDataAcquistion, value, "NumberOfDataAcquistion");
            }
        }

        /// <summary>
        /// Defaults to 0 and is stored exactly as given; no range check is made here.
        /// </summary>
        private int _DataAcquisitionInterval = 0;
        public int DataAcquisitionInterval
        {
            get
            {
                return _DataAcquisitionInterval;
            }
            set
            {
                SetPropertyValue(ref _DataAcquisitionInterval, value, "DataAcquisitionInterval");
            }
        }

        /// <summary>
        /// Up-trip test group count. The getter never returns less than 1: a stored value below 1
        /// is overwritten with 1 when read, by a direct field write that raises no change
        /// notification.
        /// </summary>
        private int _TestGroupsOfIndicatorItem = 1;
        public int TestGroupsOfIndicatorItem
        {
            get
            {
                if (_TestGroupsOfIndicatorItem < 1)
                    _TestGroupsOfIndicatorItem = 1;
                return _TestGroupsOfIndicatorItem;
            }
            set
            {
                SetPropertyValue(ref _TestGroupsOfIndicatorItem, value, "TestGroupsOfIndicatorItem");
                // Keeps the down-trip count at or below the up-trip count, and only this setter
                // enforces it. Example: up 3, down 3, set up to 2 → down becomes 2. Set up to 0 →
                // the clamping getter reads 1, so down also drops to 1.
                if (this.TestGroupsOfIndicatorItem < this.DownTripTestGroupsOfIndicatorItem)
                    this.DownTripTestGroupsOfIndicatorItem = this.TestGroupsOfIndicatorItem;
            }
        }

        /// <summary>
        /// Down-trip group count, clamped to at least 1 on read like the up-trip count. Its own
        /// setter does not compare against TestGroupsOfIndicatorItem, so assigning a larger value
        /// here is kept until the up-trip count is next set.
        /// </summary>
        private int _DownTripTestGroupsOfIndicatorItem = 1;
        public int DownTripTestGroupsOfIndicatorItem
        {
            get
            {
                if (_DownTripTestGroupsOfIndicatorItem < 1)
                    _DownTripTestGroupsOfIndicatorItem = 1;
                return _DownTripTestGroupsOfIndicatorItem;
            }
            set
            {
                SetPropertyValue(ref _DownTripTestGroupsOfIndicatorItem, value, () => this.DownTripTestGroupsOfIndicatorItem);
            }
        }

        /// <summary>
        /// Collection count for the switch test item. GetBaseProfileInfo shows it only when
        /// IsContainTemperatureSwitchTestItem is true.
        /// </summary>
        private int _NumberOfSwitchDataAcquistion = 1;
        public int NumberOfSwitchDataAcquistion
        {
            get
            {
                return _NumberOfSwitchDataAcquistion;
            }
            set
            {
                SetPropertyValue(ref _NumberOfSwitchDataAcquistion, value, () => this.NumberOfSwitchDataAcquistion);
            }
        }

        /// <summary>
        /// When false, GetParameter and GetProcedureProfileInfo use only Parameters[0]. When true,
        /// each parameter's TemperatureRange is used to select it and is printed as a label.
        /// </summary>
        private bool _IsParametersWithTemperatureRange;
        public bool IsParametersWithTemperatureRange
        {
            get { return _IsParametersWithTemperatureRange; }
            set { SetPropertyValue(ref _IsParametersWithTemperatureRange, value, "IsParametersWithTemperatureRange"); }
        }

        /// <summary>
        /// In this class it only controls whether GetProcedureProfileInfo appends the
        /// descending-priority line.
        /// </summary>
        private bool _DescOrderPriority;
        public bool DescOrderPriority
        {
            get { return _DescOrderPriority; }
            set { SetPropertyValue(ref _DescOrderPriority, value, () => this.DescOrderPriority); }
        }

        /// <summary>
        /// Set to true by the constructor; it adds the automatic-sorting line to the procedure
        /// summary.
        /// </summary>
        private bool _AutoSortingSetPoint;
        public bool AutoSortingSetPoint
        {
            get { return _AutoSortingSetPoint; }
            set { SetPropertyValue(ref _AutoSortingSetPoint, value, () => this.AutoSortingSetPoint); }
        }

        private bool _EnabledManualCalibrationSwitch;
        public bool EnabledManualCalibrationSwitch
        {
            get
            {
                return this._EnabledManualCalibrationSwitch;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._EnabledManualCalibrationSwitch, value, () => this.EnabledManualCalibrationSwitch);
            }
        }

        private bool _EnabledContinueCollection;
        public bool EnabledContinueCollection
        {
            get
            {
                return this._EnabledContinueCollection;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._EnabledContinueCollection, value, () => this.EnabledContinueCollection);
            }
        }

        /// <summary>
        /// Defaults to OneWay. Symmetric makes GetBaseProfileInfo print separate positive and
        /// reverse trip group counts; any other value prints the up-trip count alone.
        /// </summary>
        private CalibrationPointDivisionMethod _PointDivisionMethod = CalibrationPointDivisionMethod.OneWay;
        public CalibrationPointDivisionMethod PointDivisionMethod
        {
            get
            {
                return _PointDivisionMethod;
            }
            set
            {
                if (SetPropertyValue(ref _PointDivisionMethod, value, () => this.PointDivisionMethod))
                {

                }
            }
        }

        private bool _EnabledExcludeDownTripLowerPoint = false;
        public bool EnabledExcludeDownTripLowerPoint
        {
            get
            {
                return _EnabledExcludeDownTripLowerPoint;
            }
            set
            {
                SetPropertyValue(ref _EnabledExcludeDownTripLowerPoint, value, () => this.EnabledExcludeDownTripLowerPoint);
            }
        }

        private bool _EnabledExcludeDownTripUpperPoint = false;
        public bool EnabledExcludeDownTripUpperPoint
        {
            get
            {
                return _EnabledExcludeDownTripUpperPoint;
            }
            set
            {
                SetPropertyValue(ref _EnabledExcludeDownTripUpperPoint, value, () => this.EnabledExcludeDownTripUpperPoint);
            }
        }

        private HART _SelectedHART;
        public HART SelectedHART
        {
            get
            {
                // An ID of 0 counts as unset. The getter replaces it with HART.LOOP and writes it
                // straight to the field, so the substitution raises no change notification.
                if (_SelectedHART.ID == 0)
                    _SelectedHART = HART.LOOP;

                return _SelectedHART;
            }
            set
            {
                SetPropertyValue(ref _SelectedHART, value, () => this.SelectedHART);
            }
        }

        private STDCollectionMode _SelectedSTDCollectionMode;
        public STDCollectionMode SelectedSTDCollectionMode
        {
            get
            {
                // Same repair as SelectedHART: an ID of 0 is replaced with
                // STDCollectionMode.Default on read, without notification.
                if (_SelectedSTDCollectionMode.ID == 0)
                    _SelectedSTDCollectionMode = STDCollectionMode.Default;
                return _SelectedSTDCollectionMode;
            }
            set
            {
                SetPropertyValue(ref _SelectedSTDCollectionMode, value, () => this.SelectedSTDCollectionMode);
            }
        }

        /// <summary>
        /// Kept in insertion order. GetParameter sorts a separate list by lower bound and leaves
        /// this collection untouched, and the procedure summary prints entries in stored order.
        /// </summary>
        private ObservableCollection<TemperatureCalibrationParameter> _Parameters;
        public ObservableCollection<TemperatureCalibrationParameter> Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                SetPropertyValue(ref _Parameters, value, "Parameters");
            }
        }

        /// <summary>
        /// Seeds one default parameter, so Parameters[0] exists for GetParameter and both
        /// summaries. It also raises notifications for the two group counts, whose getters return
        /// at least 1.
        /// </summary>
        public TemperatureCalibrationSettings()
        {
            AutoSortingSetPoint = true;
            IsParametersWithTemperatureRange = false;
            //初始化一条参数
            Parameters = new ObservableCollection<TemperatureCalibrationParameter>() { new TemperatureCalibrationParameter()};
            RaisePropertyChanged(() => this.TestGroupsOfIndicatorItem);
            RaisePropertyChanged(() => this.DownTripTestGroupsOfIndicatorItem);
        }

        /// <summary>
        /// Equivalent to GetParameter(null): returns Parameters[0], or null when the list is null
        /// or empty.
        /// </summary>
        public TemperatureCalibrationParameter GetParameter()
        {
            return GetParameter(null);
        }

        /// <summary>
        /// 根据给定温度确定参数
        /// </summary>
        /// <param name="setPoint"></param>
        /// <returns></returns>
        public TemperatureCalibrationParameter GetParameter(Temperature setPoint)
        {
            // A null or empty list yields null rather than an index error, so callers must handle
            // a null result.
            if (Parameters == null || Parameters.Count < 1)
                return null;
            // With no set point, or with range mode off, the first parameter applies to every
            // temperature.
            if (setPoint == null || IsParametersWithTemperatureRange == false)
            {
                return Parameters[0];
            }
            // Sorts a new list ascending by the numeric lower bound, so the loop finds the lowest
            // range that contains the point and the fallbacks below can use the first and last
            // entries.
            var tempList = Parameters.OrderBy(t => t.TemperatureRange.Lower.Value).ToList();
            //利用升序的list，可直接找到符合规范的参数
            //根据客户的规则，两个范围的分界点划到下一组
            foreach (TemperatureCalibrationParameter item in tempList)
            {
                // Ranges are half-open, [Lower, Upper), so a point on a shared boundary goes to
                // the higher range. Example: ranges 0–100 and 100–200 with set point 100 → the
                // first test fails because 100 < 100 is false, and the second range matches.
                if (item.TemperatureRange.Lower <= setPoint && setPoint < item.TemperatureRange.Upper)
                {
                    return item;
                }
            }

            //低于最低范围的点归入第一组，其余范围之外的点归入最后一组
            if (setPoint < tempList[0].TemperatureRange.Lower)
            {
                // A point below the smallest lower bound falls to the lowest range.
                return tempList[0];
            }
            else
            {
                // Every other unmatched point goes to the last range after sorting, whether it
                // lies above the top range or in a gap between ranges. Example: ranges 0–50 and
                // 100–200 with set point 70 → 70 is not below 0, so the 100–200 parameter is
                // returned.
                return tempList.LastOrDefault();
            }           
        }

        #region 强制站点
        // Starts as the empty unit, which the profile texts print before a unit is set
        // (Selbera.Domain.Unit is a class here).
        private Selbera.Domain.Unit _SetPointUnit = new Selbera.Domain.Unit();
        public Selbera.Domain.Unit SetPointUnit
        {
            get { return _SetPointUnit; }
            set
            {
                // The parameters are converted only when SetPropertyValue returns true. By then
                // the field already holds value, so SetUnitAndAutoConvert skips its own assignment
                // and just converts each parameter, and the setter is not re-entered.
                if (SetPropertyValue(ref _SetPointUnit, value, () => this.SetPointUnit))
                {
                    SetUnitAndAutoConvert(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// 电学误差指标
        /// </summary>
        private PhysicalQuantity _ElectricalTolerance;
        /// <summary>
        /// GetBaseProfileInfo prints this for parasitic-potential and channel-difference
        /// configurations. A null value leaves an empty text after the label, because ?. yields
        /// null and concatenating null adds nothing.
        /// </summary>
        public PhysicalQuantity ElectricalTolerance
        {
            get
            {
                return _ElectricalTolerance;
            }
            set
            {
                SetPropertyValue(ref _ElectricalTolerance, value, () => this.ElectricalTolerance);
            }
        }

        /// <summary>
        /// 温度误差指标
        /// </summary>
        private Temperature _TemperatureTolerance;
        public Temperature TemperatureTolerance
        {
            get
            {
                return _TemperatureTolerance;
            }
            set
            {
                SetPropertyValue(ref _TemperatureTolerance, value, () => this.TemperatureTolerance);
            }
        }

        #region 温度场性能测试

        /// <summary>
        /// 是否进行轴向温度场性能测试
        /// </summary>
        private bool _IsEnableAxialTemperatureFieldTest = true;
        /// <summary>
        /// The axial and radial enable flags both start as true. GetBaseProfileInfo lists the
        /// enabled point names only while the matching flag is set, and prints "---" otherwise.
        /// </summary>
        public bool IsEnableAxialTemperatureFieldTest
        {
            get
            {
                return _IsEnableAxialTemperatureFieldTest;
            }
            set
            {
                SetPropertyValue(ref _IsEnableAxialTemperatureFieldTest, value, () => this.IsEnableAxialTemperatureFieldTest);

            }
        }

        /// <summary>
        /// 轴向温度场性能测试是否要往返
        /// </summary>
        private bool _IsRoundTripAxialTemperatureFieldTest = true;
        public bool IsRoundTripAxialTemperatureFieldTest
        {
            get
            {
                return _IsRoundTripAxialTemperatureFieldTest;
            }
            set
            {
                SetPropertyValue(ref _IsRoundTripAxialTemperatureFieldTest, value, () => this.IsRoundTripAxialTemperatureFieldTest);

            }
        }

        /// <summary>
        /// 是否进行径向温度场性能测试
        /// </summary>
        private bool _IsEnableRadialTemperatureFieldTest = true;
        public bool IsEnableRadialTemperatureFieldTest
        {
            get
            {
                return _IsEnableRadialTemperatureFieldTest;
            }
            set
            {
                SetPropertyValue(ref _IsEnableRadialTemperatureFieldTest, value, () => this.IsEnableRadialTemperatureFieldTest);

            }
        }

        /// <summary>
        /// 径向温度场性能测试是否要往返
        /// </summary>
        private bool _IsRoundTripRadialTemperatureFieldTest = true;
        public bool IsRoundTripRadialTemperatureFieldTest
        {
            get
            {
                return _IsRoundTripRadialTemperatureFieldTest;
            }
            set
            {
                SetPropertyValue(ref _IsRoundTripRadialTemperatureFieldTest, value, () => this.IsRoundTripRadialTemperatureFieldTest);

            }
        }

        /// <summary>
        /// 轴向温度场性能测试温度点
        /// </summary>
        private List<CalibrationFurnaceTestPoint> _AxialTemperatureFieldTestPoints;
        public List<CalibrationFurnaceTestPoint> AxialTemperatureFieldTestPoints
        {
            get
            {
                // Filled on first read with CalibrationFurnaceTestPoint's defaults whenever the
                // field is null. The fill is a direct field write with no notification, and
                // assigning null makes the next read rebuild the defaults.
                if (_AxialTemperatureFieldTestPoints == null)
                {
                    _AxialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetDefaultAxialTemperatureFieldTestPoints();
                }
                return _AxialTemperatureFieldTestPoints;
            }
            set
            {
                SetPropertyValue(ref _AxialTemperatureFieldTestPoints, value, () => this.AxialTemperatureFieldTestPoints);
            }
        }

        /// <summary>
        /// 径向温度场性能测试温度点
        /// </summary>
        private List<CalibrationFurnaceTestPoint> _RadialTemperatureFieldTestPoints;
        public List<CalibrationFurnaceTestPoint> RadialTemperatureFieldTestPoints
        {
            get
            {
                if (_RadialTemperatureFieldTestPoints == null)
                {
                    // Same lazy default as the axial list, built by the radial default factory
                    // with the argument false.
                    _RadialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetDefaultRadialTemperatureFieldTestPoints(false);
                }
                return _RadialTemperatureFieldTestPoints;
            }
            set
            {
                SetPropertyValue(ref _RadialTemperatureFieldTestPoints, value, () => this.RadialTemperatureFieldTestPoints);
            }
        }
        #endregion

        #region 非等温式能谱温度线性
        /// <summary>
        /// Defaults are 20, 60 and 5. GetBaseProfileInfo prints them for parasitic-potential
        /// configurations with the minute, second and minute labels respectively.
        /// </summary>
        private short _WaitMinutesAfterShortConnection = 20;
        public short WaitMinutesAfterShortConnection
        {
            get
            {
                return _WaitMinutesAfterShortConnection;
            }
            set
            {
                SetPropertyValue(ref _WaitMinutesAfterShortConnection, value, () => this.WaitMinutesAfterShortConnection);
            }
        }


        private short _ChannelDwellTime = 60;
        public short ChannelDwellTime
        {
            get
            {
                return _ChannelDwellTime;
            }
            set
            {
                SetPropertyValue(ref _ChannelDwellTime, value, () => this.ChannelDwellTime);
            }
        }

        private short _WaitMinutesAfterOutage = 5;
        public short WaitMinutesAfterOutage
        {
            get
            {
                return _WaitMinutesAfterOutage;
            }
            set
            {
                SetPropertyValue(ref _WaitMinutesAfterOutage, value, () => this.WaitMinutesAfterOutage);
            }
        }
        #endregion

        #region 温度参考器
        /// <summary>
        /// Printed together with AnalogTemperature for channel-collect-difference configurations; a
        /// null value leaves the text after its label empty.
        /// </summary>
        private UUTType _AnalogTemperatureSensorType;
        public UUTType AnalogTemperatureSensorType
        {
            get
            {
                return _AnalogTemperatureSensorType;
            }
            set
            {
                SetPropertyValue(ref _AnalogTemperatureSensorType, value, () => this.AnalogTemperatureSensorType);
            }
        }

        private Temperature _AnalogTemperature;
        public Temperature AnalogTemperature
        {
            get
            {
                return _AnalogTemperature;
            }
            set
            {
                SetPropertyValue(ref _AnalogTemperature, value, () => this.AnalogTemperature);
            }
        }

        private List<Calibration.Profiles.Temperature.ParasiticPotentialDataAcquisitionBoardInfo> _BoxsInfo;
        public List<Calibration.Profiles.Temperature.ParasiticPotentialDataAcquisitionBoardInfo> BoxsInfo
        {
            get
            {
                if (_BoxsInfo == null)
                {
                    // Lazily built from GetDefaultBoxsInfoList with one localized board-type name
                    // paired with a one-element integer list. Like the test-point lists, it is
                    // rebuilt on the next read if the field is set to null.
                    _BoxsInfo = Calibration.Profiles.Temperature.ParasiticPotentialDataAcquisitionBoardInfo.GetDefaultBoxsInfoList(new List<string>(){LanguageHelper.Instance.GetString("LANG_BOARD_TYPE_MULTIFUNCTIONBOX")}, new List<int>() { 20 });
                }
                return _BoxsInfo;
            }
            set
            {
                SetPropertyValue(ref _BoxsInfo, value, () => this.BoxsInfo);
            }
        }
        #endregion

        /// <summary>
        /// Applies unit to every parameter through SetParameterUnit. When the unit differs,
        /// assigning SetPointUnit first runs its setter, which calls SetUnitAndAutoConvert on each
        /// parameter; this loop then calls SetParameterUnit on each.
        /// </summary>
        public void SetParametersUnit(Selbera.Domain.Unit unit)
        {
            if (SetPointUnit != unit)
                SetPointUnit = unit;
            foreach (TemperatureCalibrationParameter item in Parameters)
                item.SetParameterUnit(unit);
        }

        /// <summary>
        /// When reached from the SetPointUnit setter the unit already matches, so only the loop
        /// runs and converts each parameter's values to unit.
        /// </summary>
        public void SetUnitAndAutoConvert(Selbera.Domain.Unit unit)
        {
            if (SetPointUnit != unit)
                SetPointUnit = unit;
            foreach (TemperatureCalibrationParameter item in Parameters)
                item.SetUnitAndAutoConvert(unit);
        }

        public override string ToString()
        {
            // With no UUT type the visibility check is skipped. With no configuration the
            // indicator holding time can still appear, but the switch holding time never does.
            return GetProcedureProfileInfo(null,null);
        }


        /// <summary>
        /// Function get new version 1.0 calibration setting
        /// </summary>
        /// <param name="uutType"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public string GetBaseProfileInfo(UUTType uutType, Cal2.DomainModel.TestConfiguration.UUTConfiguration config)
        {
            // Each configuration flag is false when config is null, so in that case
            // isCalibrationConfig depends only on the UUT type.
            bool isParasiticConfig = config != null && DomainModel.TestConfiguration.UUTConfigurationIDManager.IsParasiticPotentialConfiguration(config.ID);
            bool isChannelCollectDifference = config != null && DomainModel.TestConfiguration.UUTConfigurationIDManager.IsChannelCollectDifferenceConfiguration(config.ID);
            bool isRepeatabilityConfig = config != null && DomainModel.TestConfiguration.UUTConfigurationIDManager.IsRepeatabilityConfiguration(config.ID);
            bool isUncertainty = config != null && DomainModel.TestConfiguration.UUTConfigurationIDManager.IsUncertaintyConfiguration(config.ID);
            // Either of the two UUT type IDs, written with digit separators, marks a
            // temperature-field type, and each sets one of the two flags that follow.
            bool isTCatelogTemperatureField = uutType.UUTTypeID == 29_0000 || uutType.UUTTypeID == 29_0010;
            bool isAxialTemperatureField = uutType.UUTTypeID == 29_0000;
            bool isRadialTemperatureField = uutType.UUTTypeID == 29_0010;
            // The plain calibration summary appears only when the type is not a temperature field
            // and the configuration is none of the four special kinds. Several flags can be true
            // together, and each block in the else branch checks its own.
            bool isCalibrationConfig = !(isTCatelogTemperatureField||isParasiticConfig || isChannelCollectDifference || isRepeatabilityConfig || isUncertainty);
            bool isNonIndicatorConfig = isParasiticConfig || isChannelCollectDifference;
            StringBuilder outputBuilder = new StringBuilder();
            string itemStr="";
           
            if (isCalibrationConfig)
            {

                // Calibration summary, one line each: unit, point division method, indicator
                // collection count, test groups, then the switch collection count when that item
                // is included.
                outputBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREUNIT") + ":" + SetPointUnit.ToString());
                outputBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONTRIP") + ":" + this.PointDivisionMethod.ToString());

                itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTIONTIMES")}({LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATION")}):";
                outputBuilder.AppendLine(itemStr + NumberOfDataAcquistion.ToString());

                string testGroupStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTGROUP")}({LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATION")}):";
                // Symmetric puts both trips on one line. Example: up 3, down 2 → the group label,
                // the positive label with ":3", two spaces, then the reverse label with ":2".
                if (this.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    outputBuilder.Append(testGroupStr);
                    outputBuilder.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POSITIVETRIP") + ":" + TestGroupsOfIndicatorItem.ToString());
                    outputBuilder.Append("  ");
                    outputBuilder.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REVERSETRIP") + ":" + DownTripTestGroupsOfIndicatorItem.ToString());
                    outputBuilder.AppendLine();
                }
                else
                {
                    outputBuilder.AppendLine(testGroupStr + TestGroupsOfIndicatorItem.ToString());
                }

                itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTIONTIMES")}({LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_SWITCHS")}):";
                if (IsContainTemperatureSwitchTestItem)
                {
                    // The switch label is built every time, but its line is appended only when the
                    // switch test item is included.
                    outputBuilder.AppendLine(itemStr + NumberOfSwitchDataAcquistion.ToString());
                }
            }
            else
            {
                if (isUncertainty || isRepeatabilityConfig || isTCatelogTemperatureField)
                {
                    // The unit line appears for uncertainty, repeatability and temperature-field
                    // cases, but not for parasitic-potential or channel-difference ones.
                    outputBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATUREUNIT") + ":" + SetPointUnit.ToString());                    
                }

                // Reaching this branch means at least one of these five flags is true, so the
                // collection count is always printed here, without the indicator suffix used in
                // the calibration summary.
                if (isParasiticConfig || isUncertainty || isChannelCollectDifference || isRepeatabilityConfig || isTCatelogTemperatureField)
                {
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_COLLECTIONTIMES")}:";
                    outputBuilder.AppendLine(itemStr + NumberOfDataAcquistion.ToString());
                }

                // Only uncertainty and repeatability configurations print a group count, and it is
                // a single up-trip value with no positive and reverse split.
                if (isUncertainty || isRepeatabilityConfig)
                {
                    string testGroupStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TESTGROUP")}:";
                    outputBuilder.AppendLine(testGroupStr + TestGroupsOfIndicatorItem.ToString());
                }

                if (isNonIndicatorConfig)
                {
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_TOLERANCEERROR")}:";
                    outputBuilder.AppendLine(itemStr + this.ElectricalTolerance?.ToString());
                }

                // Only the radial temperature-field type prints point lists, and it prints both
                // the axial and the radial list; the axial type gets no list here.
                if (isRadialTemperatureField)
                {
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_AXIAL_TESTPOINTS")}:";
                    // Any exception while building the list, including one from the lazy default
                    // getter, is caught and prints "---", the same text as a disabled test.
                    // Example: points A, B and C with only A and C enabled → "A,C".
                    try
                    {
                        if (IsEnableAxialTemperatureFieldTest)
                        {
                            outputBuilder.AppendLine(itemStr + string.Join(",", AxialTemperatureFieldTestPoints.Where(t => t.IsEnable).Select(t => t.Name).ToList()));
                        }
                        else
                        {
                            outputBuilder.AppendLine(itemStr + "---");
                        }
                    }
                    catch
                    {
                        outputBuilder.AppendLine(itemStr + "---");
                    }

                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RADIAL_TESTPOINTS")}:";
                    try
                    {
                        // Mirrors the axial block: enabled radial point names joined by commas, or
                        // "---" when the test is disabled or the list cannot be built.
                        if (IsEnableRadialTemperatureFieldTest)
                        {
                            outputBuilder.AppendLine(itemStr + string.Join(",", RadialTemperatureFieldTestPoints.Where(t => t.IsEnable).Select(t => t.Name).ToList()));
                        }
                        else
                        {
                            outputBuilder.AppendLine(itemStr + "---");
                        }
                    }
                    catch
                    {
                        outputBuilder.AppendLine(itemStr + "---");
                    }

                }
                
                if (isChannelCollectDifference)
                {
                    // Channel-collect-difference configurations print the analog reference sensor
                    // type and its temperature value.
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ANALOG_TEMPERATURESENSOR_TYPE")}:";
                    outputBuilder.AppendLine(itemStr + this.AnalogTemperatureSensorType?.ToString());
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_ANALOG_TEMPERATURE_VALUE")}:";
                    outputBuilder.AppendLine(itemStr + this.AnalogTemperature?.ToString());
                }

                if (isParasiticConfig)
                {
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAITMINUTES_AFTER_SHORTCONNECTION")}:";
                    // Parasitic-potential configurations print the three waits with localized unit
                    // suffixes taken from the language resources.
                    outputBuilder.AppendLine(itemStr + this.WaitMinutesAfterShortConnection.ToString() + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_MINUTE"));
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHANNEL_DWELLTIME")}:";
                    outputBuilder.AppendLine(itemStr + this.ChannelDwellTime.ToString() + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_S"));
                    itemStr = $"{LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_WAITMINUTES_AFTER_OUTAGE")}:";
                    outputBuilder.AppendLine(itemStr + this.WaitMinutesAfterOutage.ToString() + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_MINUTE"));
                }
            }

            return outputBuilder.ToString();
        }

        /// <summary>
        /// 程序窗体上显示
        /// </summary>
        /// <returns></returns>
        public string GetProcedureProfileInfo(UUTType uutType, Cal2.DomainModel.TestConfiguration.UUTConfiguration config)
        {

            // A UUT type that reports it should not show temperature control parameters gets an
            // empty string; a null type passes this check.
            if (uutType != null && !uutType.IsShowTemperatureControlParameter())
                return "";

            bool heatPreservation = true;
            bool switchHeatPreservation = true;
            // Holding-time lines depend on the configuration's calibration items. The indicator
            // holding time needs an item coded "ReadingError"; the switch holding time needs
            // "SetPointDeviation" or "DifferentialGap".
            if (config != null && config.CalibrationItemList != null)
            {
                heatPreservation = config.CalibrationItemList.Any(t => t.Code == "ReadingError");
                switchHeatPreservation = config.CalibrationItemList.Any(t => t.Code == "SetPointDeviation" || t.Code == "DifferentialGap");
            }
            else
            {
                // With no configuration or no item list, the indicator holding time can still
                // print, but the switch holding time cannot.
                switchHeatPreservation = false;
            }
            string returnInfo = string.Empty;
            // A null or empty parameter list returns an empty string, so even the sorting and
            // priority lines are left out.
            if (Parameters != null && Parameters.Count > 0)
            {
                if (IsParametersWithTemperatureRange)
                {
                    // Each range block lists the range, the allowed control deviation and the
                    // pre-calibration fluctuation limit with its minutes. Enabled holding times
                    // follow, then either the in-calibration lines or the temperature-field lines.
                    foreach (TemperatureCalibrationParameter item in Parameters)
                    {
                        returnInfo += LanguageHelper.Instance.GetString("LANG_UUT_TEMPERATURERANGE") + ":" + item.TemperatureRange + "\r\n";
                        returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONPOINTTDEVIATION") + ":" + item.AllowableControlDeviation + "\r\n";
                        returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TFLUCTUATELIMITATIONBEFORECALIBRATION") + ":" + item.ControlFluctuationLimits + "/" + item.FluctuateMinutes.ToString() +LanguageHelper.Instance.GetString("LANG_COMMON_MINUTE") + "\r\n";

                        if (item.EnableHeatPreservation && heatPreservation)
                            returnInfo += string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_HOLDINGTIME"), LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_INDICATOR")) + ":" + item.HeatPreservationMinutes.ToString() + "min\r\n";

                        // EnableSwitchHeatPreservation is nullable; a missing value counts as
                        // disabled.
                        if (item.EnableSwitchHeatPreservation.GetValueOrDefault() && switchHeatPreservation)
                            returnInfo += string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_HOLDINGTIME"), LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_SWITCHS")) + ":" + item.SwitchHeatPreservationMinutes.ToString() + "min\r\n";

                        if (!IsContainTemperatureFieldTestItem)
                        {
                            returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TFLUCTUATELIMITATIONINCALIBRATION") + ":" + item.MeasuringFluctuationLimits + "\r\n";
                            // The dashed separator follows each block's in-calibration fluctuation
                            // line; when over-temperature is enabled and set, its line comes after
                            // the separator.
                            returnInfo += "----------------------------------------\r\n";
                            if (item.EnableOverTemperature && item.OverTemperatureValue != null)
                            {
                                returnInfo += LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_OVERTEMPERATURECOLON") + ":" + item.OverTemperatureValue + "/" + item.OverTemperatureDurationMinutes.ToString() + "min\r\n";
                            }
                        }
                        else
                        {
                            if (IsContainThermostaticBathTestItem)
                                returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_TEST_DURATION") + ":" + item.FluctuationTestDurationMinutes.ToString() + "min\r\n";
                            returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_MOVED_HOLDING_DURATION") + ":" + item.HoldingTimeAfterTheDisplacement.ToString() + "min\r\n";
                        }

                        // The repeatability variation line needs a configuration, a non-null
                        // variation and a repeatability configuration ID.
                        if (config != null && item.VariationOfRepeatabilityTest != null)
                        {
                            if (DomainModel.TestConfiguration.UUTConfigurationIDManager.IsRepeatabilityConfiguration(config.ID))
                            {
                                returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_VARIATION_VALUE") + ":" + item.VariationOfRepeatabilityTest + "\r\n";
                            }
                        }
                    }
                    // TrimEnd removes every trailing '-', '\r' and '\n' back to the last other
                    // character. Example: a text ending "…:0.1\r\n----…----\r\n" becomes "…:0.1".
                    returnInfo = returnInfo.TrimEnd(new char[] { '-', '\r', '\n' });
                }
                else
                {
                    // Single-parameter layout: the same lines drawn from Parameters[0], with no
                    // range label and no dashed separator.
                    returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONPOINTTDEVIATION") + ":" + Parameters[0].AllowableControlDeviation + "\r\n";
                    returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TFLUCTUATELIMITATIONBEFORECALIBRATION") + ":" + Parameters[0].ControlFluctuationLimits + "/" + Parameters[0].FluctuateMinutes.ToString() + "min\r\n";

                    if (Parameters[0].EnableHeatPreservation && heatPreservation)
                        returnInfo += string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_HOLDINGTIME"), LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_INDICATOR")) + ":" + Parameters[0].HeatPreservationMinutes.ToString() + "min\r\n";
                    if (Parameters[0].EnableSwitchHeatPreservation.GetValueOrDefault() && switchHeatPreservation)
                        returnInfo += string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_HOLDINGTIME"), LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_SWITCHS")) + ":" + Parameters[0].SwitchHeatPreservationMinutes.ToString() + "min\r\n";

                    if (!IsContainTemperatureFieldTestItem)
                    {
                        returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TFLUCTUATELIMITATIONINCALIBRATION") + ":" + Parameters[0].MeasuringFluctuationLimits + "\r\n";

                        if (Parameters[0].EnableOverTemperature && Parameters[0].OverTemperatureValue != null)
                        {
                            returnInfo += LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_OVERTEMPERATURECOLON") + ":" + Parameters[0].OverTemperatureValue + "/" + Parameters[0].OverTemperatureDurationMinutes.ToString() + "min";
                        }
                    }
                    else
                    {
                        if (IsContainThermostaticBathTestItem)
                            returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FLUCTUATION_TEST_DURATION") + ":" + Parameters[0].FluctuationTestDurationMinutes.ToString() + "min\r\n";
                        returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_MOVED_HOLDING_DURATION") + ":" + Parameters[0].HoldingTimeAfterTheDisplacement.ToString() + "min\r\n";
                    }

                    if (config != null && Parameters[0].VariationOfRepeatabilityTest != null)
                    {
                        if (DomainModel.TestConfiguration.UUTConfigurationIDManager.IsRepeatabilityConfiguration(config.ID))
                        {
                            returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_VARIATION_VALUE") + ":" + Parameters[0].VariationOfRepeatabilityTest + "\r\n";
                        }
                    }
                }
                // The sorting and priority lines follow either layout and end in
                // Environment.NewLine, unlike the "\r\n" used in the lines above.
                if (AutoSortingSetPoint)
                {
                    returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALPOINTAUTOMATICSORTING") + Environment.NewLine;
                }
                if (DescOrderPriority)
                {
                    returnInfo += LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DESCENDINGPRIORITYCAL") + Environment.NewLine;
                }
            }

            return returnInfo;
        }


    }
}
