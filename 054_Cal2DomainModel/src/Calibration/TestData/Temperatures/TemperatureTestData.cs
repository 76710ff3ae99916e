/*
 * Holds the temperature-specific state and calculations shared by temperature test-data
 * subclasses: collected lab devices and measurement standards, the DUT output signal unit,
 * pass/fail evaluation, error-curve chart points, repeatability data and historical error values.
 * Much of the behaviour runs through virtual members such as TestItems, VisualTestItems and the
 * GetUncertaintyRep* hooks, which in this class return empty results or do nothing. The four
 * device lists are recreated by UpdateAllSetPointDataReferenceToTestData, and the per-setpoint
 * update overloads then append to them, so that reset must come first. The repeatability methods
 * look up a setpoint by temperature and fall back to the first setpoint record when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Domain;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.HistoricalError;
using Cal2.Util;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Core.Services;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Domain.Electricity;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using System.Reflection;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Abstract base for temperature test data; the Serializable attribute makes it eligible for
    /// binary serialization, which then also requires every field it holds to be of a serializable
    /// type.
    /// </summary>
    [Serializable]
    public abstract class TemperatureTestData : TestDataBase
    {
        #region Constructor

        /// <summary>
        /// Passes both arguments to TestDataBase, then marks the configuration as the fixed system
        /// default only when the profile's UUT configuration uses the ISO17025 industry standard;
        /// with a null profile or configuration the flag keeps its default of false.
        /// </summary>
        public TemperatureTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile)
            : base(uutInfo, profile)
        {
            if (profile != null && profile.UUTConfiguration != null)
                IsDefaultUUTConfiguration = profile.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025;
        }

        /// <summary>
        /// Empty virtual hook for setting the test data up from a profile; it does nothing in this
        /// class.
        /// </summary>
        public virtual void InitilizeProfile(CalibrationProfileBase profile)
        {

        }

        /// <summary>
        /// Empty virtual hook for applying a temperature profile to the test data; it does nothing
        /// in this class.
        /// </summary>
        public virtual void UpdateProfile(TemperatureCalibrationProfile profile)
        {

        }
        #endregion

        #region Properties

        private bool _IsDefaultUUTConfiguration;
        /// <summary>
        /// 是否系统固定的UUT配置
        /// </summary>
        public bool IsDefaultUUTConfiguration
        {
            get
            {
                return _IsDefaultUUTConfiguration;
            }
            set { SetPropertyValue(ref _IsDefaultUUTConfiguration, value, () => IsDefaultUUTConfiguration); }
        }

        /// <summary>
        /// Distinct temperature reference devices gathered from setpoint data, at most one per
        /// DeviceID; replaced by a new list in UpdateAllSetPointDataReferenceToTestData and
        /// appended to by UpdateSetPointDataReferenceToTestData.
        /// </summary>
        private List<LabDevice> _TemperatureReferences;
        public List<LabDevice> TemperatureReferences
        {
            get
            {
                return _TemperatureReferences;
            }
            set { SetPropertyValue(ref _TemperatureReferences, value, () => TemperatureReferences); }
        }

        /// <summary>
        /// Distinct electrical reference devices from the setpoints' EReference, deduplicated by
        /// DeviceID like the temperature references.
        /// </summary>
        private List<LabDevice> _ElectricalReferences;

        public List<LabDevice> ElectricalReferences
        {
            get
            {
                return _ElectricalReferences;
            }
            set { SetPropertyValue(ref _ElectricalReferences, value, () => ElectricalReferences); }
        }

        /// <summary>
        /// Distinct temperature controller devices from the setpoints, deduplicated by DeviceID.
        /// </summary>
        private List<LabDevice> _TemperatureControllers;
        public List<LabDevice> TemperatureControllers
        {
            get
            {
                return _TemperatureControllers;
            }
            set { SetPropertyValue(ref _TemperatureControllers, value, () => TemperatureControllers); }
        }

        /// <summary>
        /// Distinct temperature field devices from the setpoints, deduplicated by DeviceID.
        /// </summary>
        private List<LabDevice> _TemperatureFields;
        public List<LabDevice> TemperatureFields
        {
            get
            {
                return _TemperatureFields;
            }
            set { SetPropertyValue(ref _TemperatureFields, value, () => TemperatureFields); }
        }


        /// <summary>
        /// Replaces all four device lists with new empty lists, discarding their previous contents.
        /// It must run before the per-setpoint overloads, because those call FirstOrDefault and Add
        /// on the lists and would throw on a list that was never assigned.
        /// </summary>
        public virtual void UpdateAllSetPointDataReferenceToTestData()
        {
            TemperatureReferences = new List<LabDevice>();
            ElectricalReferences = new List<LabDevice>();
            TemperatureControllers = new List<LabDevice>();
            TemperatureFields = new List<LabDevice>();
        }

        /// <summary>
        /// Splits a round-trip setpoint into its ascending and descending halves, skipping
        /// whichever half is null, and passes each present half to the single-setpoint overload. A
        /// one-directional run therefore contributes only the half it has.
        /// </summary>
        public virtual void UpdateSetPointDataReferenceToTestData(TemperatureDUTRoundTripSetPointDataBase rtspData)
        {
            List<TemperatureDUTSetPointDataBase> sps = new List<TemperatureDUTSetPointDataBase>();
            if (rtspData.AscSetPointData != null) sps.Add(rtspData.AscSetPointData);
            if (rtspData.DescSetPointData != null) sps.Add(rtspData.DescSetPointData);
            foreach (var sp in sps)
            {
                UpdateSetPointDataReferenceToTestData(sp);
            }
        }

        /// <summary>
        /// Adds each of the setpoint's four devices to its matching list unless a device with the
        /// same DeviceID is already there, so the first instance seen for an ID is kept and later
        /// ones are ignored. Null devices are skipped. Example: two setpoints that both use
        /// reference ID 7 leave one entry for ID 7 in TemperatureReferences.
        /// </summary>
        public virtual void UpdateSetPointDataReferenceToTestData(TemperatureDUTSetPointDataBase spData)
        {
            if (spData.Reference != null)
            {
                var trf = TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference.DeviceID);
                if (trf == null) TemperatureReferences.Add(spData.Reference);
            }
            if (spData.EReference != null)
            {
                var erf = ElectricalReferences.FirstOrDefault(t => t.DeviceID == spData.EReference.DeviceID);
                if (erf == null) ElectricalReferences.Add(spData.EReference);
            }
            if (spData.TemperatureController != null)
            {
                var tc = TemperatureControllers.FirstOrDefault(t => t.DeviceID == spData.TemperatureController.DeviceID);
                if (tc == null) TemperatureControllers.Add(spData.TemperatureController);
            }
            if (spData.TemperatureField != null)
            {
                var tf = TemperatureFields.FirstOrDefault(t => t.DeviceID == spData.TemperatureField.DeviceID);
                if (tf == null) TemperatureFields.Add(spData.TemperatureField);
            }
        }

        /// <summary>
        /// Measurement standards collected from the setpoints, deduplicated by ID. Nothing in this
        /// class assigns the list, so it has to be set before the MSI update methods run, since
        /// they call Any and Add on it.
        /// </summary>
        private List<MeasurementStandardInfo> _MeasurementStandardInfos;
        public List<MeasurementStandardInfo> MeasurementStandardInfos
        {
            get
            {
                return _MeasurementStandardInfos;
            }
            set { SetPropertyValue(ref _MeasurementStandardInfos, value, () => MeasurementStandardInfos); }
        }

        /// <summary>
        /// Uses the same ascending/descending split as the reference overload and passes each
        /// present half to the single-setpoint MSI overload.
        /// </summary>
        public virtual void UpdateSetPointDataMSIToTestData(TemperatureDUTRoundTripSetPointDataBase rtspData)
        {
            List<TemperatureDUTSetPointDataBase> sps = new List<TemperatureDUTSetPointDataBase>();
            if (rtspData.AscSetPointData != null) sps.Add(rtspData.AscSetPointData);
            if (rtspData.DescSetPointData != null) sps.Add(rtspData.DescSetPointData);
            foreach (var sp in sps)
            {
                UpdateSetPointDataMSIToTestData(sp);
            }
        }

        /// <summary>
        /// Appends each measurement standard of the setpoint whose ID is not yet in
        /// MeasurementStandardInfos; a null or empty standard list adds nothing. Duplicates inside
        /// one setpoint's list are dropped as well, because Any also sees the items added earlier
        /// in the same loop.
        /// </summary>
        public virtual void UpdateSetPointDataMSIToTestData(TemperatureDUTSetPointDataBase spData)
        {
            if (spData.MeasurementStandardList != null && spData.MeasurementStandardList.Count > 0)
            {
                foreach (var msi in spData.MeasurementStandardList)
                {
                    if (!MeasurementStandardInfos.Any(t => t.ID == msi.ID))
                    {
                        MeasurementStandardInfos.Add(msi);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new empty collection on every access, so without an override IsPass finds no
        /// failing item and GetChartPointList returns no points. Because the collection is rebuilt
        /// on each read, anything added to a returned collection is not kept.
        /// </summary>
        public virtual ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>();
            }
        }

        /// <summary>
        /// Like TestItems, this yields a fresh empty collection on each access, which makes
        /// GetIsVisualTestItemPass return true unless it is overridden.
        /// </summary>
        public virtual ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>();
            }
        }

        #endregion

        /// <summary>
        /// Fails only when a checked visual item has status UnPass; unchecked items, null entries
        /// and every other status are ignored, and an empty collection passes. A null collection
        /// counts as a failure.
        /// </summary>
        public override bool GetIsVisualTestItemPass()
        {
            if (VisualTestItems == null) return false;
            foreach (var item in VisualTestItems)
            {
                if (item == null) continue;
                if (item.IsCheck && item.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) return false;
            }
            return true;
        }

        /// <summary>
        /// Sets TestResult and returns it. Invalid data short-circuits to InCalibration without
        /// looking at any item. Otherwise any item whose status is neither NotCalibration nor Pass
        /// makes the whole result UnPass, so an item still InCalibration or UnPass fails the run,
        /// while all items NotCalibration or Pass, or no items at all, give Pass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            //数据校验不通过不进行判断
            if (!IsValidData())
            {
                TestResult = CalibrationRecordTestItemStatus.InCalibration;
                return TestResult;
            }

            bool flag = false;
            // TestItems is read again for Count and for every index access, so an override that
            // builds its collection on each read has to return the items in the same order every
            // time.
            for (int i = 0; i < TestItems.Count; i++)
            {
                if (TestItems[i].TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration &&
                    TestItems[i].TestItemStatus != CalibrationRecordTestItemStatus.Pass)
                {
                    flag = true;
                    break;
                }
            }
            TestResult = flag ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        /// <summary>
        /// Keeps only the calibration items whose ServiceCondition equals the UUT's
        /// ServiceCondition. It returns an empty collection, never null, when the list or UUTInfo
        /// is null.
        /// </summary>
        protected ObservableCollection<CalibrationItem> GetCurrentCalItemsSetting(ObservableCollection<CalibrationItem> calibrationItemList)
        {
            if (calibrationItemList != null && UUTInfo != null)
                return new ObservableCollection<CalibrationItem>(calibrationItemList.Where(t => t.ServiceCondition == UUTInfo.ServiceCondition));
            return new ObservableCollection<CalibrationItem>();
        }

        /// <summary>
        /// Setpoint unit text taken from the profile's first indicator or switch point, with the
        /// Celsius display string as the fallback.
        /// </summary>
        public string SetPointUnitString
        {
            get
            {
                return GetSetPointUnit(Profile);
            }
        }

        /// <summary>
        /// Display text for the DUT output unit: resistance units go through
        /// ChangeResistanceUnitFormat to get an Ω symbol, and any other unit uses its ToString.
        /// Reading this resolves DUTOutputSingalUnit, which may assign its backing field.
        /// </summary>
        public string DUTOutputSingalUnitString
        {
            get
            {
                if (ResistanceUnit.IsUnit(DUTOutputSingalUnit))
                {
                    return ChangeResistanceUnitFormat(DUTOutputSingalUnit);
                }
                else
                {
                    return DUTOutputSingalUnit.ToString();
                }
            }
        }


        // Starts as the empty unit, which the getter's IsEmpty() check reads to work the unit out
        // (Selbera.Domain.Unit is a class here).
        private Unit _DUTOutputSingalUnit = new Unit();
        /// <summary>
        /// On a read that finds the backing unit empty, the getter resolves a default from the UUT
        /// type and profile and stores it before returning. UUTInfo must be non-null at that point,
        /// because UUTInfo.UUTType is read.
        /// </summary>
        public Unit DUTOutputSingalUnit
        {
            get
            {
                var testUnit = _DUTOutputSingalUnit;//使用_DUTOutputSingalUnit而不是DUTOutputSingalUnit，DUTOutputSingalUnit的getter中有对_DUTOutputSingalUnit的赋值
                if (testUnit.IsEmpty())
                {
                    _DUTOutputSingalUnit = GetDefaultDUTOutputSingalUnit(UUTInfo.UUTType, Profile);
                }
                return _DUTOutputSingalUnit;
            }
            set
            {
                SetPropertyValue(ref _DUTOutputSingalUnit, value, () => DUTOutputSingalUnit);
                // Also raises a change for DUTOutputSingalUnitString, because that text is derived
                // from this unit and listeners of the string property would otherwise not learn
                // that it changed.
                RaisePropertyChanged(() => DUTOutputSingalUnitString);
            }
        }

        /// <summary>
        /// Maps the six resistance units to symbol strings by equality; for example
        /// ResistanceUnit.kOhm gives "kΩ", and micro-ohm is written with a plain u. Any other unit,
        /// including every non-resistance unit, yields an empty string.
        /// </summary>
        public static string ChangeResistanceUnitFormat(Unit unit)
        {
            if (unit == ResistanceUnit.GOhm)
            {
                return "GΩ";
            }
            else if (unit == ResistanceUnit.kOhm)
            {
                return "kΩ";
            }
            else if (unit == ResistanceUnit.MOhm)
            {
                return "MΩ";
            }
            else if (unit == ResistanceUnit.mOhm)
            {
                return "mΩ";
            }
            else if (unit == ResistanceUnit.Ohm)
            {
                return "Ω";
            }
            else if (unit == ResistanceUnit.uOhm)
            {
                return "uΩ";
            }

            return string.Empty;
        }


        /// <summary>
        /// Picks the default DUT output unit from the UUT type ID. The three metal TC/STDS IDs give
        /// mV, RTD and SPRT give Ω, thermistors give kΩ, and the listed thermometer, indicator,
        /// transmitter and switch types take the temperature unit of the profile's setpoints. A
        /// null type or profile, or an ID not listed, gives Unit.unknown.
        /// </summary>
        public static Unit GetDefaultDUTOutputSingalUnit(UUTType uutType, CalibrationProfileBase profile)
        {
            if (uutType != null && profile != null)
            {
                switch (uutType.UUTTypeID)
                {
                    case UUTTypeConstant.T_NOBLE_METAL_TC:
                    case UUTTypeConstant.T_CHEAP_METAL_TC:
                    case UUTTypeConstant.T_NOBLE_METAL_STDS:
                        return VoltageUnit.mV;
                    case UUTTypeConstant.T_RTD:
                        return ResistanceUnit.Ohm;
                    case UUTTypeConstant.T_THERMISTOR:
                        return ResistanceUnit.kOhm;
                    case UUTTypeConstant.T_SPRT:
                        return ResistanceUnit.Ohm;

                    case UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER:
                    case UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER:
                    case UUTTypeConstant.T_BIMETAL_THERMOMETER:
                    case UUTTypeConstant.T_SURFACE_THERMOMETER:
                    case UUTTypeConstant.T_DIGITAL_THERMOMETER:
                    case UUTTypeConstant.T_GLASS_BODY_THERMOMETER:
                    case UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER:
                    case UUTTypeConstant.T_INFRARED_THERMOMETER:
                    case UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER:
                    case UUTTypeConstant.T_INDICATOR:
                    case UUTTypeConstant.T_TRANSMITTER:
                    case UUTTypeConstant.T_SWITCHES:
                        // Parses the setpoint unit string, which is the Celsius display text when
                        // the profile has no points, as a temperature unit so these UUT types
                        // report output in the same unit as their setpoints.
                        var unit = GetSetPointUnit(profile);
                        return TemperatureUnit.Parse(unit);
                }
            }
            return Unit.unknown;
        }

        /// <summary>
        /// Checks the profile's Indicator test item first and returns the unit of its first point,
        /// then does the same with the Switch item. A non-temperature profile, missing items or
        /// items without points fall through to TemperatureUnit.C.Display. Only point 0 of an item
        /// is read.
        /// </summary>
        public static string GetSetPointUnit(CalibrationProfileBase profile)
        {
            var temperatureProfile = profile as TemperatureCalibrationProfile;
            if (temperatureProfile != null)
            {
                var tc = temperatureProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);
                if (tc != null && tc.Points != null)
                {
                    if (tc.Points != null && tc.Points.Count > 0)
                    {
                        return tc.Points[0].Unit;
                    }
                }
                var ts = temperatureProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
                if (ts != null && ts.Points != null)
                {
                    if (ts.Points != null && ts.Points.Count > 0)
                    {
                        return ts.Points[0].Unit;
                    }
                }
            }

            return TemperatureUnit.C.Display;
        }

        /// <summary>
        /// Decimal places for temperature values, kept apart from UUTDecimalDigits; the setter
        /// writes the field directly and raises no change notification.
        /// </summary>
        private int _UUTDecimalDigits_T;
        public int UUTDecimalDigits_T
        {
            get
            {
                return _UUTDecimalDigits_T;
            }
            set { _UUTDecimalDigits_T = value; }
        }

        /// <summary>
        /// Defaults to 4 digits for UUTDecimalDigits and 2 for the temperature-specific count.
        /// UUTDecimalDigits is the value this class uses for chart points and for rounding
        /// repeatability values.
        /// </summary>
        public virtual void InitializeDecimalDigits()
        {
            UUTDecimalDigits = 4;
            UUTDecimalDigits_T = 2;
        }

        /// <summary>
        /// Performs no calculation here and reports success; the StringBuilder is where an override
        /// can collect text about failing setpoints.
        /// </summary>
        public virtual bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            return true;
        }

        /// <summary>
        /// Convenience overload that passes a new StringBuilder, so any failure text is discarded.
        /// </summary>
        public bool CalculateAllSetpoints()
        {
            return CalculateAllSetpoints(new StringBuilder());
        }


        /// <summary>
        /// 是否校准升降温
        /// </summary>
        public bool IsRoundTrip
        {
            // True only for a temperature profile whose PointDivisionMethod is Symmetric. This
            // gates the descending pass in GetChartPointList and the Hysteresis entry added in
            // GetTestItemType.
            get
            {
                var profile = this.Profile as TemperatureCalibrationProfile;
                if (profile == null) return false;
                return profile.PointDivisionMethod == CalibrationPointDivisionMethod.Symmetric;
            }
        }

        /// <summary>
        /// 是否为多组数据
        /// </summary>
        public virtual bool IsMultigroupData
        {
            // Switch test data never counts as multigroup. For other subclasses the indicator test
            // item is read through dynamic binding, and the result is true when its item profile
            // has more than one group in Groups or in DownTripGroups. A subclass without a
            // TestItemOfIndicator member makes the binder throw, and the empty catch turns that,
            // or any other exception, into false.
            get
            {
                try
                {
                    if (!(this is TemperatureSwitchTestData))
                    {
                        dynamic testData = this;
                        return testData.TestItemOfIndicator != null && testData.TestItemOfIndicator.CalibrationItemProfile != null && (testData.TestItemOfIndicator.CalibrationItemProfile.Groups > 1 || testData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups > 1);
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Pushes the temperature profile's reference devices into the task setpoints first, then
        /// its measurement standards. Profile must be a TemperatureCalibrationProfile, since
        /// otherwise tp is null and the first call throws.
        /// </summary>
        public override void DataMapping()
        {
            var tp = Profile as TemperatureCalibrationProfile;
            tp.UpdateReferenceToTaskSetPoint();
            tp.UpdateMeasurementStandardToTaskSetPoint();
        }

        /// <summary>
        /// Empty virtual hook for clearing computed results; it does nothing here.
        /// </summary>
        public virtual void ClearResultData() { }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// The base single-setpoint hooks accept every setpoint, initialise nothing and report a
        /// successful calculation.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {

        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        #region 温度曲线误差点数据
        /// <summary>
        /// Builds error-curve points from the first indicator item in TestItems. The ascending pass
        /// walks SequenceNumber 1 to Count, and for a round trip a second pass walks Count down to
        /// 1 with descending errors, so the curve goes up and then back down. Each point carries
        /// the upper tolerance at its setpoint, its error as a percent of the UUT measure-range
        /// span, and UUTDecimalDigits, and points whose error is NaN are dropped. Non-temperature
        /// UUT info, no test items or no indicator item give an empty list.
        /// </summary>
        public virtual ObservableCollection<Cal2Chart.Helper.ChartPoint> GetChartPointList()
        {
            ObservableCollection<Cal2Chart.Helper.ChartPoint> chartPointList = new ObservableCollection<Cal2Chart.Helper.ChartPoint>();

            var uutInfo = UUTInfo as TemperatureUUTInfo;

            if (uutInfo == null) return chartPointList;

            if (TestItems == null || TestItems.Count == 0) return chartPointList;

            var itemOfIndicator = TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;

            if (itemOfIndicator == null || itemOfIndicator.SetPointDatas == null)
            {
                return chartPointList;
            }

            // Setpoints are looked up by SequenceNumber rather than by list position, so a number
            // missing from 1..Count is skipped and a record numbered above Count is never charted.
            for (int i = 1; i <= itemOfIndicator.SetPointDatas.Count; i++)
            {
                var setPoint = itemOfIndicator.SetPointDatas.FirstOrDefault(t => t.SequenceNumber == i);
                if (setPoint != null)
                {
                    var point = new Cal2Chart.Helper.ChartPoint();

                    point.SetPoint = setPoint.CalibrationPoint.SetPoint;
                    var errorList = new List<double>();

                    // When the setpoint has neither an ascending nor an overall max error, the
                    // error is the mean over its round-trip groups, each usable group contributing
                    // its ascending max error or, if that is NaN, its overall one. Example: groups
                    // with 0.2 and 0.4 give 0.3, and no usable group gives NaN. Otherwise the
                    // setpoint's own ascending error is used, falling back to its overall error.
                    if (double.IsNaN(setPoint.MaxAscReadingError) && double.IsNaN(setPoint.MaxReadingError))
                    {
                        foreach (var rtSet in setPoint.RoundTripSetPointData)
                        {
                            if (!double.IsNaN(rtSet.MaxAscReadingError) || !double.IsNaN(rtSet.MaxReadingError))
                                errorList.Add(double.IsNaN(rtSet.MaxAscReadingError) ? rtSet.MaxReadingError : rtSet.MaxAscReadingError);
                        }

                        if (errorList.Count != 0)
                            point.Error = errorList.Average();
                        else
                            point.Error = double.NaN;
                    }
                    else if (!double.IsNaN(double.IsNaN(setPoint.MaxAscReadingError) ? setPoint.MaxReadingError : setPoint.MaxAscReadingError))
                        point.Error = double.IsNaN(setPoint.MaxAscReadingError) ? setPoint.MaxReadingError : setPoint.MaxAscReadingError;

                    // Only the upper bound of the tolerance at this setpoint's temperature is put
                    // on the chart point.
                    point.Tolerance = uutInfo.GetTolerance(setPoint.TemperatureSetPoint).Upper.Value;
                    var range = uutInfo.MeasureRange.Upper.Value - uutInfo.MeasureRange.Lower.Value;
                    // Error as a percentage of the measure-range span. Example: a range of -50 to
                    // 150 gives a span of 200, so an error of 0.5 becomes 0.25. A zero span yields
                    // infinity or NaN under floating-point division.
                    point.ErrorPercent = point.Error / range * 100;
                    point.DecimalDigits = UUTDecimalDigits;
                    // On the ascending pass a symmetric profile marks negative setpoints as Down
                    // strokes, and every other point is Up.
                    point.Stroke = (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && point.SetPoint < 0)
                                    ? Cal2Chart.Helper.Stroke.Down
                                    : Cal2Chart.Helper.Stroke.Up;
                    if (!double.IsNaN(point.Error))
                        chartPointList.Add(point);
                }
            }

            if (IsRoundTrip)
            {
                // Descending pass for round trips; it walks sequence numbers from Count down to 1
                // and appends its points after the ascending ones.
                for (int i = itemOfIndicator.SetPointDatas.Count; i > 0; i--)
                {
                    var setPoint = itemOfIndicator.SetPointDatas.FirstOrDefault(t => t.SequenceNumber == i);
                    if (setPoint != null)
                    {
                        var point = new Cal2Chart.Helper.ChartPoint();

                        point.SetPoint = setPoint.CalibrationPoint.SetPoint;
                        var errorList = new List<double>();

                        // If the overall max error is NaN, the point averages each group's
                        // descending max error, skipping NaN groups. Otherwise it takes the
                        // setpoint's own MaxDesReadingError directly, and when that is NaN the
                        // point is dropped below.
                        if (double.IsNaN(setPoint.MaxReadingError))
                        {
                            foreach (var rtSet in setPoint.RoundTripSetPointData)
                            {
                                if (!double.IsNaN(rtSet.MaxDesReadingError))
                                    errorList.Add(rtSet.MaxDesReadingError);
                            }

                            if (errorList.Count != 0)
                                point.Error = errorList.Average();
                            else
                                point.Error = double.NaN;
                        }
                        else
                            point.Error = setPoint.MaxDesReadingError;

                        point.Tolerance = uutInfo.GetTolerance(setPoint.TemperatureSetPoint).Upper.Value;
                        var range = uutInfo.MeasureRange.Upper.Value - uutInfo.MeasureRange.Lower.Value;
                        point.ErrorPercent = point.Error / range * 100;
                        point.DecimalDigits = UUTDecimalDigits;
                        // The stroke rule is the reverse of the ascending pass: setpoints at or
                        // above zero are Down, and negative ones are Up.
                        point.Stroke = point.SetPoint >= 0
                                        ? Cal2Chart.Helper.Stroke.Down
                                        : Cal2Chart.Helper.Stroke.Up;
                        if (!double.IsNaN(point.Error))
                            chartPointList.Add(point);
                    }
                }
            }

            return chartPointList;
        }
        #endregion

        /// <summary>
        /// Returns the first temperature reference recorded on the indicator setpoint whose
        /// temperature equals the argument, or on the first setpoint when none matches. An
        /// indicator test item with at least one setpoint is required, since item and record are
        /// dereferenced without checks.
        /// </summary>
        public virtual LabDevice GetTemperatureReference(Temperature setpoint)
        {
            var item = TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;

            var record = item.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == setpoint);
            if (record == null) record = item.SetPointDatas.FirstOrDefault();

            // These locals share the property names and shadow them, so the class-level device
            // lists are not read or changed here.
            var TemperatureReferences = new List<LabDevice>();
            var ElectricalReferences = new List<LabDevice>();

            record.GetReferences(out TemperatureReferences, out ElectricalReferences);

            return TemperatureReferences.FirstOrDefault();
        }

        #region 复现性

        /// <summary>
        /// Builds one repeatability group per round-trip group of the matching indicator setpoint,
        /// each sized by the item profile's Cycles and filled with ascending readings and then
        /// descending ones. Readings come from GetUncertaintyRepTData when uncertaintyUnit parses
        /// as a temperature unit, or from GetUncertaintyRepEData otherwise. Both hooks do nothing
        /// here, so the base version yields groups with empty data. A rawData that is not an
        /// indicator test item returns an empty collection.
        /// </summary>
        public ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int dataSourceTypeID, object rawData)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> repeatabiletyDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();

            if (rawData == null || !(rawData is TemperatureIndicatorTestDataItemBase))
                return repeatabiletyDatas;

            var item = rawData as TemperatureIndicatorTestDataItemBase;

            // The requested setpoint is built as a Temperature from the value and unit string and
            // compared with the Temperature == operator; when no record matches, the first record
            // is used.
            var setPointData = item.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == new Temperature(setpoint, Unit.Parse(setpointUnit)));

            if (setPointData == null) setPointData = item.SetPointDatas.FirstOrDefault();

            // A non-empty parse as a temperature unit picks the temperature hook over the
            // electrical one, while targetUnit is parsed separately with the general Unit parser
            // for the hooks' conversions.
            bool isTemperatureUnit = (!TemperatureUnit.Parse(uncertaintyUnit).IsEmpty());

            var targetUnit = Unit.Parse(uncertaintyUnit);

            foreach (TemperatureDUTRoundTripSetPointDataBase roundTripSetPointData in setPointData.RoundTripSetPointData)
            {
                var data = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, item.CalibrationItemProfile.Cycles, UUTDecimalDigits);

                data.Datas = new ObservableCollection<SetPointDataValue>();

                //升温数据
                if (roundTripSetPointData.AscSetPointData != null)
                {
                    if (isTemperatureUnit)
                    {
                        GetUncertaintyRepTData(dataSourceTypeID, roundTripSetPointData.AscSetPointData, data.Datas, targetUnit);
                    }
                    else
                    {
                        GetUncertaintyRepEData(dataSourceTypeID, roundTripSetPointData.AscSetPointData, data.Datas, targetUnit);
                    }
                }

                //降温数据
                if (roundTripSetPointData.DescSetPointData != null)
                {
                    if (isTemperatureUnit)
                    {
                        GetUncertaintyRepTData(dataSourceTypeID, roundTripSetPointData.DescSetPointData, data.Datas, targetUnit);
                    }
                    else
                    {
                        GetUncertaintyRepEData(dataSourceTypeID, roundTripSetPointData.DescSetPointData, data.Datas, targetUnit);
                    }
                }
                repeatabiletyDatas.Add(data);
            }

            repeatabiletyDatas = SequencingService.SetCollectionSequence(repeatabiletyDatas);

            return repeatabiletyDatas;
        }

        /// <summary>
        /// Empty virtual hook that an override can use to append a setpoint's readings, converted
        /// to targetUnit, for a temperature uncertainty unit.
        /// </summary>
        protected virtual void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        { }

        /// <summary>
        /// Empty virtual counterpart for non-temperature (electrical) uncertainty units.
        /// </summary>
        protected virtual void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {

        }

        /// <summary>
        /// Repeatability of the switching setpoint. For each cycle the value is the midpoint of the
        /// high and low switching values, rounded with RoundDouble45 to UUTDecimalDigits and
        /// converted from the setpoint's unit to uncertaintyUnit. Example: high 50.3 and low 49.9
        /// give 50.1. It accepts a switch test item or an action/recovery test item, otherwise it
        /// returns an empty collection. It produces a single group, and an unmatched temperature
        /// falls back to the first setpoint.
        /// </summary>
        public ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int dataSourceTypeID, object rawData)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> repeatabiletyDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            if (rawData == null || (!(rawData is TemperatureSwitchTestDataItemBase) && !(rawData is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>)))
                return repeatabiletyDatas;


            TemperatureSwitchSetPointDataBase setPointData = null;
            if (rawData is TemperatureSwitchTestDataItemBase)
            {
                TemperatureSwitchTestDataItemBase item = rawData as TemperatureSwitchTestDataItemBase;
                setPointData = item.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == new Temperature(setpoint, Unit.Parse(setpointUnit)));
                if (setPointData == null) setPointData = item.SetPointDatas.FirstOrDefault();
            }
            else if (rawData is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>)
            {
                TestDataItemBase<TemperatureSwitchActionRecoverySetPointData> item = rawData as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;
                setPointData = item.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == new Temperature(setpoint, Unit.Parse(setpointUnit)));
                if (setPointData == null) setPointData = item.SetPointDatas.FirstOrDefault();
            }
            else
            {
                return repeatabiletyDatas;
            }


            bool isTemperatureUnit = (!TemperatureUnit.Parse(uncertaintyUnit).IsEmpty());

            var targetUnit = Unit.Parse(uncertaintyUnit);

            // The cycle count comes from the high switching list, so the low list has to hold at
            // least as many entries for the indexed reads below.
            int count = setPointData.HighSwitchingValue.Count;
            var data = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, count, UUTDecimalDigits);

            data.Datas = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < count; i++)
            {
                double dt = (setPointData.HighSwitchingValue[i].Value + setPointData.LowSwitchingValue[i].Value) / 2;
                dt = DecimalDigitsRound.RoundDouble45(dt, UUTDecimalDigits);
                data.Datas.Add(new SetPointDataValue()
                {
                    DecimalDigits = UUTDecimalDigits,
                    Value = Selbera.Domain.PhysicalQuantity.Parse(dt, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value,
                });

            }
            repeatabiletyDatas.Add(data);

            repeatabiletyDatas = SequencingService.SetCollectionSequence(repeatabiletyDatas);

            return repeatabiletyDatas;
        }

        /// <summary>
        /// Same lookup and grouping as the deviation method, but each value is the absolute gap
        /// |high − low| for a cycle, rounded to UUTDecimalDigits. Example: high 50.3 and low 49.9
        /// give 0.4.
        /// </summary>
        public ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int dataSourceTypeID, object rawData)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> repeatabiletyDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            if (rawData == null || (!(rawData is TemperatureSwitchTestDataItemBase) && !(rawData is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>)))
                return repeatabiletyDatas;


            TemperatureSwitchSetPointDataBase setPointData = null;
            if (rawData is TemperatureSwitchTestDataItemBase)
            {
                TemperatureSwitchTestDataItemBase item = rawData as TemperatureSwitchTestDataItemBase;
                setPointData = item.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == new Temperature(setpoint, Unit.Parse(setpointUnit)));
                if (setPointData == null) setPointData = item.SetPointDatas.FirstOrDefault();
            }
            else if (rawData is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>)
            {
                TestDataItemBase<TemperatureSwitchActionRecoverySetPointData> item = rawData as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;
                setPointData = item.SetPointDatas.FirstOrDefault(t => t.TemperatureSetPoint == new Temperature(setpoint, Unit.Parse(setpointUnit)));
                if (setPointData == null) setPointData = item.SetPointDatas.FirstOrDefault();
            }
            else
            {
                return repeatabiletyDatas;
            }


            bool isTemperatureUnit = (!TemperatureUnit.Parse(uncertaintyUnit).IsEmpty());

            var targetUnit = Unit.Parse(uncertaintyUnit);

            int count = setPointData.HighSwitchingValue.Count;
            var data = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, count, UUTDecimalDigits);

            data.Datas = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < count; i++)
            {
                double dt = Math.Abs((setPointData.HighSwitchingValue[i].Value - setPointData.LowSwitchingValue[i].Value));
                dt = DecimalDigitsRound.RoundDouble45(dt, UUTDecimalDigits);
                // The gap is converted as a difference: converting dt and converting zero, then
                // subtracting, cancels any offset between units, so a 2 °C gap becomes 2 K rather
                // than 275.15. For units related by scale alone, the zero term converts to zero.
                data.Datas.Add(new SetPointDataValue()
                {
                    DecimalDigits = UUTDecimalDigits,
                    Value = Selbera.Domain.PhysicalQuantity.Parse(dt, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                            - Selbera.Domain.PhysicalQuantity.Parse(0.0, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                });
            }
            repeatabiletyDatas.Add(data);

            repeatabiletyDatas = SequencingService.SetCollectionSequence(repeatabiletyDatas);

            return repeatabiletyDatas;
        }

        #endregion

        #region 历元误差记忆

        /// <summary>
        /// 从单个测试的数据中获取历元间误差记忆的数据
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <returns></returns>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Collects historical error data for the indicator and switch test items of the
            // concrete type. Indicator data uses the types from GetTestItemType(), switch data
            // uses GetTestItemType(true), and both results are merged into one dictionary with
            // AddRange.
            Dictionary<TestItemType, List<HistoricalData>> datas = new Dictionary<TestItemType, List<HistoricalData>>();

            Type type = this.GetType();
            dynamic testData = this;
            var indicatorItem = type.GetProperty("TestItemOfIndicator");
            // The reflection check runs first and && short-circuits, so the dynamic property read
            // is attempted only on types that declare the property; a type without it is skipped
            // instead of throwing.
            if (indicatorItem != null && testData.TestItemOfIndicator != null)
            {
                Dictionary<TestItemType, List<HistoricalData>> indicatorDatas = GetHistoricalErrorDataInternal(record, testData.TestItemOfIndicator.SetPointDatas, GetTestItemType());
                datas.AddRange(indicatorDatas);
            }

            var switchItem = type.GetProperty("TestItemOfSwitch");
            if (switchItem != null && testData.TestItemOfSwitch != null)
            {
                Dictionary<TestItemType, List<HistoricalData>> switchDatas = GetHistoricalErrorDataInternal(record, testData.TestItemOfSwitch.SetPointDatas, GetTestItemType(true));
                datas.AddRange(switchDatas);
            }

            return datas;
        }

        /// <summary>
        /// Starts from the base list of test item types. For indicators it adds Indication, plus
        /// Hysteresis for round trips. For switches it adds SetPointError, then DeadBand when
        /// ACalProductInfo.Company is CompanyName.AG and Deviation otherwise.
        /// </summary>
        protected virtual List<TestItemType> GetTestItemType(bool isSwitch = false)
        {
            var list = base.GetTestItemType();
            if (!isSwitch)
            {
                list.Add(TestItemType.Indication);
                if (IsRoundTrip) list.Add(TestItemType.Hysteresis);
            }
            else
            {
                list.Add(TestItemType.SetPointError);
                if (ACalProductInfo.Company == CompanyName.AG) list.Add(TestItemType.DeadBand);
                else list.Add(TestItemType.Deviation);
            }

            return list;
        }

        /// <summary>
        /// Indicator error is the setpoint's MaxReadingError. Any other setpoint type gives NaN
        /// through the implicit conversion from double to ErrorResult.
        /// </summary>
        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            var sp = dataBase as TemperatureDUTSetPointDataFinalResultBase;
            if (sp != null) return new ErrorResult(sp.MaxReadingError);
            return double.NaN;
        }

        /// <summary>
        /// Hysteresis error from a final-result setpoint, or NaN for any other setpoint type.
        /// </summary>
        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            var sp = dataBase as TemperatureDUTSetPointDataFinalResultBase;
            if (sp != null) return new ErrorResult(sp.HysteresisError);
            return double.NaN;
        }

        /// <summary>
        /// Deviation error for a switch setpoint is its SetPointError, with NaN passed as the
        /// second ErrorResult argument; any other type gives NaN.
        /// </summary>
        protected override ErrorResult GetSetPointDeviationError(SetPointDataBase dataBase)
        {
            var sp = dataBase as TemperatureSwitchSetPointDataBase;
            if (sp != null)
            {
                double cal = double.NaN;

                return new ErrorResult(sp.SetPointError, cal);
            }

            return double.NaN;
        }

        /// <summary>
        /// Switching difference reports the switch setpoint's DifferentialGap, or NaN for other
        /// setpoint types.
        /// </summary>
        protected override ErrorResult GetSwitchingDifferenceError(SetPointDataBase dataBase)
        {
            var sp = dataBase as TemperatureSwitchSetPointDataBase;
            if (sp != null)
            {
                return new ErrorResult(sp.DifferentialGap);
            }

            return double.NaN;
        }

        /// <summary>
        /// Dead band also reports DifferentialGap, the same value as the switching difference.
        /// </summary>
        protected override ErrorResult GetDeadBandError(SetPointDataBase dataBase)
        {
            var sp = dataBase as TemperatureSwitchSetPointDataBase;
            if (sp != null)
            {
                return new ErrorResult(sp.DifferentialGap);
            }

            return double.NaN;
        }

        /// <summary>
        /// Repeatability is the larger of two spreads, max − min of the high switching values and
        /// max − min of the low switching values, with NaN readings ignored and an empty or all-NaN
        /// list contributing 0. Example: highs 50.1, 50.4, 50.2 give 0.3 and lows 49.8, 49.9 give
        /// 0.1, so the result is 0.3.
        /// </summary>
        protected override ErrorResult GetRepeatabilityError(SetPointDataBase dataBase)
        {
            var sp = dataBase as TemperatureSwitchSetPointDataBase;
            if (sp != null)
            {

                double errorHighSwitch = 0;
                double errorLowSwitch = 0;

                var highList = sp.HighSwitchingValue.Select(x => x.Value).Where(v => !double.IsNaN(v)).ToList();
                if (highList.Count > 0) errorHighSwitch = highList.Max() - highList.Min();

                var lowList = sp.LowSwitchingValue.Select(x => x.Value).Where(v => !double.IsNaN(v)).ToList();
                if (lowList.Count > 0) errorLowSwitch = lowList.Max() - lowList.Min();

                double errorT = Math.Max(errorHighSwitch, errorLowSwitch);

                return new ErrorResult(errorT);
            }
            return double.NaN;
        }

        /// <summary>
        /// Gives the tolerance for a test item type. Final-result indicator setpoints give the
        /// reading-error tolerance for Indication, 0 up to the hysteresis upper bound for
        /// Hysteresis, and null for any other type. Switch setpoints return the setpoint-error
        /// tolerance directly, a gap tolerance for Deviation and DeadBand, 0 up to the largest
        /// absolute setpoint-error bound for Repeatability, and defer to the base for other types.
        /// Other setpoint types give null.
        /// </summary>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            ToleranceValue value = new ToleranceValue();

            var sp = dataBase as TemperatureDUTSetPointDataFinalResultBase;
            if (sp != null)
            {
                switch (type)
                {
                    case TestItemType.Indication:
                        value.SetSingleToleranceValue(sp.ToleranceOfMaxReadingError.Lower, sp.ToleranceOfMaxReadingError.Upper, sp.ToleranceOfMaxReadingError.DecimalDigits);
                        break;
                    case TestItemType.Hysteresis:
                        value.SetSingleToleranceValue(0, sp.ToleranceOfHysteresisError.Upper, sp.ToleranceOfHysteresisError.DecimalDigits);
                        break;
                    case TestItemType.Default:
                    default:
                        return null;
                }
                return value;
            }

            var sp2 = dataBase as TemperatureSwitchSetPointDataBase;
            if (sp2 != null)
            {
                switch (type)
                {
                    case TestItemType.SetPointError:
                        return sp2.ToleranceOfSetPointError;
                    case TestItemType.Deviation:
                    case TestItemType.DeadBand:
                        // The upper bound is the largest absolute value of the gap tolerance, the
                        // lower bound is kept as given, and 15 decimal digits are used. A NaN
                        // maximum leaves the value as it was constructed.
                        var gap = sp2.ToleranceOfDifferentialGap.GetABSMaxValue();
                        if (!double.IsNaN(gap))
                        {
                            value.SetSingleToleranceValue(sp2.ToleranceOfDifferentialGap.Lower, gap, 15);
                        }
                        break;
                    case TestItemType.Repeatability:
                        // The repeatability limit is built from the setpoint-error tolerance,
                        // taking its largest absolute bound as the upper limit with 0 as the lower
                        // one.
                        var diff = sp2.ToleranceOfSetPointError.GetABSMaxValue();
                        if (!double.IsNaN(diff))
                        {
                            value.SetSingleToleranceValue(0, diff, 15);
                        }
                        break;
                    default:
                        return base.GetErrorToleranceByType(dataBase, type);
                }
                return value;
            }

            return null;
        }

        #endregion
    }
}
