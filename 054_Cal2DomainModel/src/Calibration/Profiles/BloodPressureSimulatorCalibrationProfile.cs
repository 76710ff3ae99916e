/*
 * Holds the settings a blood pressure simulator calibration profile needs, on top of the inherited
 * pressure profile: five test-item settings objects plus scalar options for stability, slew rate,
 * pulse timing, air tightness and signal amplitude. InitializeTestItemProfile filters the
 * configuration's calibration items by the unit's ServiceCondition and hands them to InitItems.
 * InitItems creates any missing test item with fixed default points and enables it when its code
 * is InCalibration. RefreshTestItemPointsText rebuilds the display text that ToString joins, and
 * the GetSetPointItemList overloads pick the items to run, some rewriting Enabled from the
 * configuration. Every AutoDivide method reads Range, so Range must be set before they run.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.PointSettings;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// Each setter goes through the inherited SetPropertyValue. The first four pass the property
    /// name as a string literal and the rest pass a lambda, so renaming one of the first four
    /// properties also means editing its string.
    /// </summary>
    [System.Serializable]
    public class BloodPressureSimulatorCalibrationProfile : PressureCalibrationProfile
    {
        //底层体检-静压指示误差
        private TestItemCalibrationPointSettings _TestItemOfStaticPressureError;
        /// <summary>
        /// InitItems gives this item the profile's own Points, and RefreshTestItemPointsText and
        /// RefreshStaticPressurePoints assign them to it again, so its points follow the base
        /// profile's Points rather than a list of its own.
        /// </summary>
        public TestItemCalibrationPointSettings TestItemOfStaticPressureError
        {
            get { return _TestItemOfStaticPressureError; }
            set { SetPropertyValue(ref _TestItemOfStaticPressureError, value, "TestItemOfStaticPressureError"); }
        }
        //底层体检-指示误差
        private TestItemOfSimulateBloodPressureRangeCalibrationPointSetting _TestItemOfSimulateBloodPressureRange;
        /// <summary>
        /// Its Points are expected to be SimulateBloodPressureCalbrationPointInfo entries.
        /// RefreshTestItemPointsText renders only entries of that type, each as four
        /// slash-separated fields.
        /// </summary>
        public TestItemOfSimulateBloodPressureRangeCalibrationPointSetting TestItemOfSimulateBloodPressureRange
        {
            get { return _TestItemOfSimulateBloodPressureRange; }
            set { SetPropertyValue(ref _TestItemOfSimulateBloodPressureRange, value, "TestItemOfSimulateBloodPressureRange"); }
        }
        //特性试验-读数稳定性试验
        private TestItemOfBloodRepeatabilityCalibrationPointSettings _TestItemOfBloodRepeatability;
        /// <summary>
        /// Besides its three pressure points, this item carries its own SystolicPressure,
        /// DiastolicPressure, PulseRate and PulseVolume, all written by
        /// AutoDivideRepeatabilityOfBloodPressureReadingSetPoints.
        /// </summary>
        public TestItemOfBloodRepeatabilityCalibrationPointSettings TestItemOfBloodRepeatability
        {
            get { return _TestItemOfBloodRepeatability; }
            set { SetPropertyValue(ref _TestItemOfBloodRepeatability, value, "TestItemOfBloodRepeatability"); }
        }
        //特性试验-测量脉率特性试验
        private TestItemOfPulseRateErrorCalibrationPointSettings _TestItemOfPulseRateError;
        /// <summary>
        /// The points of this item are pulse rates in a localized per-minute unit, not pressures,
        /// while its pressure values sit in separate properties.
        /// </summary>
        public TestItemOfPulseRateErrorCalibrationPointSettings TestItemOfPulseRateError
        {
            get { return _TestItemOfPulseRateError; }
            set { SetPropertyValue(ref _TestItemOfPulseRateError, value, "TestItemOfPulseRateError"); }
        }
        /// <summary>
        /// 气密性试验项
        /// </summary>
        private TestItemCalibrationPointSettings _TestItemOfAirTightness;
        /// <summary>
        /// Created with IsPointsItem false: its text comes from AirTightnessSetPoint and not from a
        /// Points list.
        /// </summary>
        public TestItemCalibrationPointSettings TestItemOfAirTightness
        {
            get { return _TestItemOfAirTightness; }
            set { SetPropertyValue(ref _TestItemOfAirTightness, value,()=>TestItemOfAirTightness); }
        }
        /// <summary>
        /// 气密性试验检定点
        /// </summary>
        private CalibrationPointInfo _AirTightnessSetPoint;
        /// <summary>
        /// AutoDivideAirTightnessSetPoint fills this with Range.Up. While it is null, the
        /// air-tightness item's PointsText is empty.
        /// </summary>
        public CalibrationPointInfo AirTightnessSetPoint
        {
            get { return _AirTightnessSetPoint; }
            set { SetPropertyValue(ref _AirTightnessSetPoint, value,()=>AirTightnessSetPoint); }
        }

        /// <summary>
        ///模拟升压法=true  模拟降压法=false
        /// </summary>
        private bool _IsSimulationRisePressure = false;
        public bool IsSimulationRisePressure
        {
            get { return _IsSimulationRisePressure; }
            set { SetPropertyValue(ref _IsSimulationRisePressure, value,()=>IsSimulationRisePressure ); }
        }

        /// <summary>
        /// 手动判定指示结果=true  自动判定指示结果=false
        /// </summary>
        private bool _IsManuallyDeterminedSimulatedBloodResult = false;
        public bool IsManuallyDeterminedSimulatedBloodResult
        {
            get { return _IsManuallyDeterminedSimulatedBloodResult; }
            set { SetPropertyValue(ref _IsManuallyDeterminedSimulatedBloodResult, value,()=>IsManuallyDeterminedSimulatedBloodResult); }
        }

        /// <summary>
        /// 稳定性变化范围
        /// </summary>
        private double _ControlDiffOfStable = 0.15;
        public double ControlDiffOfStable
        {
            get { return _ControlDiffOfStable; }
            set { SetPropertyValue(ref _ControlDiffOfStable, value,()=>ControlDiffOfStable); }
        }

        /// <summary>
        /// 稳定性采样点数
        /// </summary>
        private int _SamplePeriodOfStable = 2;
        public int SamplePeriodOfStable
        {
            get { return _SamplePeriodOfStable; }
            set { SetPropertyValue(ref _SamplePeriodOfStable, value,()=>SamplePeriodOfStable); }
        }

        /// <summary>
        /// 自定义压力斜率
        /// </summary>
        private double _CustomSlewrate = 0.2;
        public double CustomSlewrate
        {
            get { return _CustomSlewrate; }
            set { SetPropertyValue(ref _CustomSlewrate, value, ()=>CustomSlewrate); }
        }
        /// <summary>
        /// 血压偏置
        /// </summary>
        private double _BloodPressureOffset = 0;
        public double BloodPressureOffset
        {
            get { return _BloodPressureOffset; }
            set { SetPropertyValue(ref _BloodPressureOffset, value, ()=>BloodPressureOffset); }
        }

        /// <summary>
        /// 脉率误差检定时间
        /// </summary>
        private double _PulseRateErrorTestTime = 30;
        public double PulseRateErrorTestTime
        {
            get { return _PulseRateErrorTestTime; }
            set { SetPropertyValue(ref _PulseRateErrorTestTime, value ,()=> PulseRateErrorTestTime); }
        }

        /// <summary>
        /// 气密性试验项稳定时间
        /// </summary>
        private double _AirTightnessStableDuration;
        public double AirTightnessStableDuration
        {
            get { return _AirTightnessStableDuration; }
            set { SetPropertyValue(ref _AirTightnessStableDuration, value, ()=> AirTightnessStableDuration); }
        }
        /// <summary>
        /// 气密性试验项检定时间
        /// </summary>
        private double _AirTightnessTestDuration;
        public double AirTightnessTestDuration
        {
            get { return _AirTightnessTestDuration; }
            set { SetPropertyValue(ref _AirTightnessTestDuration, value, ()=> AirTightnessTestDuration); }
        }

        /// <summary>
        /// 气密性试验项泄漏量判定  true 被检件给出  false  检定系统给出
        /// </summary>
        private bool _AirTightnessTestByDUT = false;
        public bool AirTightnessTestByDUT
        {
            get { return _AirTightnessTestByDUT; }
            set { SetPropertyValue(ref _AirTightnessTestByDUT, value, ()=> AirTightnessTestByDUT); }
        }

        /// <summary>
        ///  波形幅值测量范围是否校准
        /// </summary>
        private bool _IsElectricalSignalAmplitude;
        public bool IsElectricalSignalAmplitude
        {
            get { return _IsElectricalSignalAmplitude; }
            set { SetPropertyValue(ref _IsElectricalSignalAmplitude, value, ()=>IsElectricalSignalAmplitude); }
        }

        /// <summary>
        /// 电信号幅值测量范围LRV
        /// </summary>
        private double _ElectricalSignalAmplitudeRangeLrv;
        public double ElectricalSignalAmplitudeRangeLrv
        {
            get { return _ElectricalSignalAmplitudeRangeLrv; }
            set { SetPropertyValue(ref _ElectricalSignalAmplitudeRangeLrv, value, ()=>ElectricalSignalAmplitudeRangeLrv); }
        }
        /// <summary>
        /// 电信号幅值测量范围URV
        /// </summary>
        private double _ElectricalSignalAmplitudeRangeUrv;
        public double ElectricalSignalAmplitudeRangeUrv
        {
            get { return _ElectricalSignalAmplitudeRangeUrv; }
            set { SetPropertyValue(ref _ElectricalSignalAmplitudeRangeUrv, value, ()=>ElectricalSignalAmplitudeRangeUrv); }
        }
        /// <summary>
        /// 电信号幅值测量单位
        /// </summary>
        private string _ElectricalSignalAmplitudeRangeUnit;
        public string ElectricalSignalAmplitudeRangeUnit
        {
            get { return _ElectricalSignalAmplitudeRangeUnit; }
            set { SetPropertyValue(ref _ElectricalSignalAmplitudeRangeUnit, value, ()=>ElectricalSignalAmplitudeRangeUnit); }
        }

        /// <summary>
        /// Returns without doing anything when Range is null or empty, so a new profile's test
        /// items stay null. Callers that use them afterwards must handle that.
        /// </summary>
        public void InitializeTestItemProfile(UUTConfiguration configuration,UUTBaseInfo uutInfo)
        {
            if ((Range == null) || Range.IsEmpty())
                return;

           // uutInfo must be a BloodPressureSimulatorInfo. Otherwise the as-cast gives null, and
           // reading ServiceCondition in the filter throws as soon as the configuration list has
           // any item.
           BloodPressureSimulatorInfo pcInfo = uutInfo as BloodPressureSimulatorInfo;
            // Only calibration items whose ServiceCondition matches the unit's decide which test
            // items start enabled. The matches are copied into a new collection, so InitItems
            // works on a snapshot.
            ObservableCollection<CalibrationItem> calItemsSetting =
                    new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));

            InitItems(calItemsSetting);
        }
        /// <summary>
        /// Same as the overload above, but the ServiceCondition comes straight from the UUT, so no
        /// cast is involved.
        /// </summary>
        public void InitializeTestItemProfile(UUTConfiguration configuration, UUT uutInfo)
        {
            if ((Range == null) || Range.IsEmpty())
                return;
            ObservableCollection<CalibrationItem> calItemsSetting =
                    new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == uutInfo.ServiceCondition));

            InitItems(calItemsSetting);
        }
        /// <summary>
        /// Handles each of the five test items the same way, and only while that item is null:
        /// build it with defaults, look up its code in calItemsSetting, and set Enabled and
        /// IsChecked only when that entry's status ID equals InCalibration's. Existing items, for
        /// example ones set by LoadHistoryProfile, keep their points and flags. Every item gets its
        /// TestItemName re-read from LanguageHelper on every call, so names follow the current
        /// language. The static-pressure item comes first because it sets the profile's
        /// SetPointNumber, Cycles and Points.
        /// </summary>
        private void InitItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            if (TestItemOfStaticPressureError == null)
            {
                // These write the profile's own inherited SetPointNumber and Cycles, and they do
                // so only when the static-pressure item is absent. A profile that already has it
                // keeps its values.
                SetPointNumber = GlobalParam.Instance.BloodPressureSimulator.SetPointNumber;
                Cycles = 1;
                // Points must be non-null here. Existing points are kept, and only an empty list
                // is filled by AutoDivideSetPoints.
                if (Points.Count == 0)
                    AutoDivideSetPoints();

                // NegativeSetPointNumber is 0 and Cycles is copied from the value just set to 1.
                // Points takes the profile's collection, filled just above.
                TestItemOfStaticPressureError = new TestItemCalibrationPointSettings
                {
                    TestItemID = "StaticPressureIndicationError",
                    IsPointsItem = true,
                    Cycles = Cycles,
                    SetPointNumber = SetPointNumber,
                    NegativeSetPointNumber = 0,
                    Points = Points
                };
                // FirstOrDefault means only the first entry with this code counts. A missing code
                // leaves the item neither enabled nor checked.
                CalibrationItem item = calItemsSetting.Where(t => t.Code == "StaticPressureIndicationError").FirstOrDefault();
                // A matched item must have a non-null SelectedStatus, or this comparison throws.
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfStaticPressureError.Enabled = true;
                    TestItemOfStaticPressureError.IsChecked = true;
                }
            }
            // Runs for new and existing items alike, so a stored name is replaced by the current
            // localized text.
            TestItemOfStaticPressureError.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSUREINDICATIONERROR_NIBP");

            if (TestItemOfSimulateBloodPressureRange == null)
            {
                // The SetPointNumber of 4 given here is set again, and Points filled, by
                // AutoDivideSimulateBloodPressureRangeSetPoints below.
                TestItemOfSimulateBloodPressureRange = new TestItemOfSimulateBloodPressureRangeCalibrationPointSetting
                {
                    TestItemID = "SimulateBloodPressureRange",
                    IsPointsItem = true,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    NegativeSetPointNumber = 0,
                    Cycles = 1,
                    SetPointNumber = 4
                };

                CalibrationItem item = calItemsSetting.Where(t => t.Code == "SimulateBloodPressureRange").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfSimulateBloodPressureRange.Enabled = true;
                    TestItemOfSimulateBloodPressureRange.IsChecked = true;
                }
                // Must follow the assignment above because the method writes into
                // TestItemOfSimulateBloodPressureRange. It also needs Range.Unit, which the Range
                // check in InitializeTestItemProfile has already guarded.
                AutoDivideSimulateBloodPressureRangeSetPoints();
            }
            TestItemOfSimulateBloodPressureRange.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP");

            if (TestItemOfBloodRepeatability == null)
            {
                // Created with three set points.
                // AutoDivideRepeatabilityOfBloodPressureReadingSetPoints below replaces its points
                // and its pressure and pulse values.
                TestItemOfBloodRepeatability = new TestItemOfBloodRepeatabilityCalibrationPointSettings
                {
                    TestItemID = "BloodPressureReadingsRepeatability",
                    IsPointsItem = true,
                    DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                    NegativeSetPointNumber = 0,
                    Cycles = 1,
                    SetPointNumber = 3
                };

                CalibrationItem item = calItemsSetting.Where(t => t.Code == "BloodPressureReadingsRepeatability").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfBloodRepeatability.Enabled = true;
                    TestItemOfBloodRepeatability.IsChecked = true;
                }
                // Runs after construction and enabling, so the default points exist whether or not
                // the item was enabled.
                AutoDivideRepeatabilityOfBloodPressureReadingSetPoints();
            }
            TestItemOfBloodRepeatability.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP");

            if (TestItemOfPulseRateError == null)
            {
                // Only TestItemID and SetPointNumber are given here. The reference pressures and
                // points come from AutoDividePulseRateErrorSetPoints.
                TestItemOfPulseRateError = new TestItemOfPulseRateErrorCalibrationPointSettings
                {
                    TestItemID = "PulseRateError",
                    SetPointNumber = 3
                };

                CalibrationItem item = calItemsSetting.Where(t => t.Code == "PulseRateError").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfPulseRateError.Enabled = true;
                    TestItemOfPulseRateError.IsChecked = true;
                }
                AutoDividePulseRateErrorSetPoints();
            }
            TestItemOfPulseRateError.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP");

            if (TestItemOfAirTightness == null)
            {
                // A non-points item: the only value it uses is the profile-level
                // AirTightnessSetPoint.
                TestItemOfAirTightness = new TestItemCalibrationPointSettings
                {
                    TestItemID = "GasTightness",
                    IsPointsItem = false
                };
                CalibrationItem item = calItemsSetting.Where(t => t.Code == "GasTightness").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfAirTightness.Enabled = true;
                    TestItemOfAirTightness.IsChecked = true;
                }
                // Writes AirTightnessSetPoint on the profile, not on the item, so the item's text
                // depends on that property staying set.
                AutoDivideAirTightnessSetPoint();
            }
            TestItemOfAirTightness.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_AIRTIGHTNESS");

        }

        /// <summary>
        /// Returns an empty string whenever the profile's own Points are null or empty or Cycles is
        /// 0, even if other items have points. Before building text it calls
        /// RefreshTestItemPointsText, so calling ToString rounds Points and rewrites PointsText.
        /// Each enabled and checked item adds one "name:points\r\n" line.
        /// </summary>
        public override string ToString()
        {
            if ((Points == null) || (Points.Count == 0) || (Cycles == 0))
                return string.Empty;

            RefreshTestItemPointsText();

            // Lines are added in the fixed order static pressure, simulated range, repeatability,
            // pulse rate, air tightness, the same order GetSetPointItemList uses.
            string str = string.Empty;
            //底层体检
            if ((TestItemOfStaticPressureError != null) && TestItemOfStaticPressureError.Enabled && TestItemOfStaticPressureError.IsChecked)
                str += string.Format("{0}:{1}\r\n", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSUREINDICATIONERROR_NIBP"), TestItemOfStaticPressureError.PointsText);

            // 指示误差
            if ((TestItemOfSimulateBloodPressureRange != null) && TestItemOfSimulateBloodPressureRange.Enabled
                && TestItemOfSimulateBloodPressureRange.IsChecked)
                str += string.Format("{0}:{1}\r\n", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP"), TestItemOfSimulateBloodPressureRange.PointsText);

            // 读书稳定性试验
            if ((TestItemOfBloodRepeatability != null) && TestItemOfBloodRepeatability.Enabled && TestItemOfBloodRepeatability.IsChecked)
                str += string.Format("{0}:{1}\r\n", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP"), TestItemOfBloodRepeatability.PointsText);

            // 脉率误差试验
            if ((TestItemOfPulseRateError != null) && TestItemOfPulseRateError.Enabled && TestItemOfPulseRateError.IsChecked)
                str += string.Format("{0}:{1}\r\n", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP"), TestItemOfPulseRateError.PointsText);

            //气密性试验
            if ((TestItemOfAirTightness != null) && TestItemOfAirTightness.Enabled && TestItemOfAirTightness.IsChecked)
                str += string.Format("{0}:{1}\r\n", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_AIRTIGHTNESS"), TestItemOfAirTightness.PointsText);

            // The last line keeps its trailing "\r\n".
            return str;
        }

        /// <summary>
        /// Rebuilds PointsText only for enabled items. Disabled items keep whatever text they had
        /// before. The static-pressure item first has the profile's Points rounded by RoundSetPoint
        /// and reassigned to it, then joins each BindingSetPoint with "," and no space. The
        /// repeatability and pulse-rate items are joined the same way, and their Points must be
        /// non-null.
        /// </summary>
        public void RefreshTestItemPointsText()
        {
            //底层体检
            if ((TestItemOfStaticPressureError != null) && TestItemOfStaticPressureError.Enabled)
            {
                RoundSetPoint(Points);
                TestItemOfStaticPressureError.Points = Points;
                TestItemOfStaticPressureError.PointsText = string.Join(",", Points.Select(p => p.BindingSetPoint).ToList());
            }
            //指示误差
            if ((TestItemOfSimulateBloodPressureRange != null) && TestItemOfSimulateBloodPressureRange.Enabled)
            {
                // Entries are joined with ", " (comma and space), unlike the other items. Two
                // points give text like "a/b/c/d, e/f/g/h", where the fields are systolic,
                // diastolic, pulse rate and pulse volume.
                string text = string.Empty;
                for (int i = 0; i < TestItemOfSimulateBloodPressureRange.Points.Count; i++)
                {
                    // A point that is not a SimulateBloodPressureCalbrationPointInfo adds no text
                    // of its own.
                    SimulateBloodPressureCalbrationPointInfo bloodPoint = TestItemOfSimulateBloodPressureRange.Points[i] as SimulateBloodPressureCalbrationPointInfo;
                    if (bloodPoint != null)
                        text += string.Format("{0}/{1}/{2}/{3}", bloodPoint.SystolicPressure, bloodPoint.DiastolicPressure, bloodPoint.PulseRate, bloodPoint.PulseVolume);
                    // The separator is added by position, not by whether the point rendered. A
                    // leading plain point therefore leaves the text starting with ", ".
                    if (i < TestItemOfSimulateBloodPressureRange.Points.Count - 1)
                        text += ", ";
                }
                TestItemOfSimulateBloodPressureRange.PointsText = text;
            }
            // 读书稳定性试验
            if ((TestItemOfBloodRepeatability != null) && TestItemOfBloodRepeatability.Enabled)
            {
                TestItemOfBloodRepeatability.PointsText = string.Join(",", TestItemOfBloodRepeatability.Points.Select(p => p.BindingSetPoint).ToList());
            }
            // 脉率误差试验
            if ((TestItemOfPulseRateError != null) && TestItemOfPulseRateError.Enabled)
            {
                TestItemOfPulseRateError.PointsText = string.Join(",", TestItemOfPulseRateError.Points.Select(p => p.BindingSetPoint).ToList());
            }
            //气密性试验
            if ((TestItemOfAirTightness != null) && TestItemOfAirTightness.Enabled)
            {
                // The air-tightness text is the single AirTightnessSetPoint value, or empty when
                // no point has been set.
                TestItemOfAirTightness.PointsText = AirTightnessSetPoint != null ? AirTightnessSetPoint.SetPoint.ToString() : string.Empty;
            }
        }
        /// <summary>
        /// Gives the static-pressure item the profile's current Points again, for use after the
        /// base Points are replaced. Unlike RefreshTestItemPointsText, it ignores Enabled, does not
        /// round, and leaves PointsText unchanged.
        /// </summary>
        public void RefreshStaticPressurePoints()
        {
            if ((TestItemOfStaticPressureError != null))
            {
                TestItemOfStaticPressureError.Points = Points;
            }
        }

        /// <summary>
        /// 自动分析指示误差检定点
        /// </summary>
        public void AutoDivideSimulateBloodPressureRangeSetPoints()
        {
            // Only mmHg gets the first table. Every other unit gets the second table. Either way
            // the whole Points collection is replaced, so earlier edits are lost. The fifth and
            // sixth arguments are derived from the first: in the mmHg table the first row gives
            // 255-70=185 and 255+10=265, the 30 row gives 0 and 40. In the other table 34 gives
            // 24.7 and 35.3, and 4 gives 0 and 5.3.
            if (Range.Unit == PressureUnit.mmHg)
            {
                // Kept equal to the four entries created below.
                TestItemOfSimulateBloodPressureRange.SetPointNumber= 4;
                TestItemOfSimulateBloodPressureRange.Points = new ObservableCollection<CalibrationPointInfo>
                {
                    new SimulateBloodPressureCalbrationPointInfo(255,195,80,0.7, 255 - 70,255 + 10,Range.Unit.Name),
                    new SimulateBloodPressureCalbrationPointInfo(50,30,80,0.7, 50-30,50+10,Range.Unit.Name),
                    new SimulateBloodPressureCalbrationPointInfo(30,10,80,0.7, 30-30,30+10,Range.Unit.Name),
                    new SimulateBloodPressureCalbrationPointInfo(120,100,80,0.7, 120-30,120+10,Range.Unit.Name)
                };
            }
            else
            {
                TestItemOfSimulateBloodPressureRange.SetPointNumber= 4;
                TestItemOfSimulateBloodPressureRange.Points = new ObservableCollection<CalibrationPointInfo>
                {
                    new SimulateBloodPressureCalbrationPointInfo(34,26,80,0.7, 34-9.3,34+1.3,Range.Unit.Name),
                    new SimulateBloodPressureCalbrationPointInfo(6.7,4,80,0.7, 6.7-4,6.7+1.3,Range.Unit.Name),
                    new SimulateBloodPressureCalbrationPointInfo(4,1.3,80,0.7, 4-4,4+1.3,Range.Unit.Name),
                    new SimulateBloodPressureCalbrationPointInfo(16,13.3,80,0.7, 16-4,16+1.3,Range.Unit.Name)
                };
            }
            // SequenceNumber runs from 1 in list order, not by pressure. The mmHg points 255, 50,
            // 30 and 120 get 1, 2, 3 and 4.
            for (int j = 0; j < TestItemOfSimulateBloodPressureRange.Points.Count; j++)
            {
                TestItemOfSimulateBloodPressureRange.Points[j].SequenceNumber = j + 1;
            }
        }

        /// <summary>
        /// 自动分析读数稳定性试验检查点的设定
        /// </summary>
        public void AutoDivideRepeatabilityOfBloodPressureReadingSetPoints()
        {
            // The three points are derived from the systolic value. In mmHg, 150-34=116, then 150,
            // then 150-50=100, which equals the diastolic value. In the other unit they are
            // 20-4.5=15.5, 20, and 20-6.7=13.3, which again equals the diastolic value.
            if (Range.Unit == PressureUnit.mmHg)
            {
                TestItemOfBloodRepeatability.SystolicPressure = 150;
                TestItemOfBloodRepeatability.DiastolicPressure = 100;
                TestItemOfBloodRepeatability.PulseRate = 80;
                TestItemOfBloodRepeatability.PulseVolume = 0.7;
                TestItemOfBloodRepeatability.SetPointNumber = 3;
                TestItemOfBloodRepeatability.Points = new ObservableCollection<CalibrationPointInfo>
                {
                    new CalibrationPointInfo(150-34,Range.Unit.Name),
                    new CalibrationPointInfo(150,Range.Unit.Name),
                    new CalibrationPointInfo(150-50,Range.Unit.Name)
                };
            }
            else
            {
                TestItemOfBloodRepeatability.SystolicPressure = 20;
                TestItemOfBloodRepeatability.DiastolicPressure = 13.3;
                TestItemOfBloodRepeatability.PulseRate = 80;
                TestItemOfBloodRepeatability.PulseVolume = 0.7;
                TestItemOfBloodRepeatability.SetPointNumber = 3;
                TestItemOfBloodRepeatability.Points = new ObservableCollection<CalibrationPointInfo>
                {
                    new CalibrationPointInfo(20-4.5,Range.Unit.Name),
                    new CalibrationPointInfo(20,Range.Unit.Name),
                    new CalibrationPointInfo(20-6.7,Range.Unit.Name)
                };
            }
            // Numbers the three points 1 to 3 in the order built above, so the first point is the
            // lower derived pressure, not the systolic one.
            for (int j = 0; j < TestItemOfBloodRepeatability.Points.Count; j++)
            {
                TestItemOfBloodRepeatability.Points[j].SequenceNumber = j + 1;
            }
        }
        /// <summary>
        /// 自动分析脉率误差试验的设定
        /// </summary>
        public void AutoDividePulseRateErrorSetPoints()
        {
            // ReferencePressure equals the first repeatability point, 116 in mmHg and 15.5
            // otherwise. Unlike the repeatability item, PulseRate is not set here, because the
            // rates are the points.
            if (Range.Unit == PressureUnit.mmHg)
            {
                TestItemOfPulseRateError.SystolicPressure = 150;
                TestItemOfPulseRateError.DiastolicPressure = 100;
                TestItemOfPulseRateError.PulseVolume = 0.7;
                TestItemOfPulseRateError.ReferencePressure = 150 - 34;
            }
            else
            {
                TestItemOfPulseRateError.SystolicPressure = 20;
                TestItemOfPulseRateError.DiastolicPressure = 13.3;
                TestItemOfPulseRateError.PulseVolume = 0.7;
                TestItemOfPulseRateError.ReferencePressure = 20 - 4.5;
            }
            // The three rate points 80, 30 and 200 are the same for every pressure unit, and their
            // unit is the localized per-minute label.
            TestItemOfPulseRateError.SetPointNumber = 3;
            TestItemOfPulseRateError.Points = new ObservableCollection<CalibrationPointInfo>
            {
                new CalibrationPointInfo(80, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN")),
                new CalibrationPointInfo(30, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN")),
                new CalibrationPointInfo(200, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TIMES_MIN"))
            };
            // Gives 80, 30 and 200 the sequence numbers 1, 2 and 3, leaving them unsorted.
            for (int j = 0; j < TestItemOfPulseRateError.Points.Count; j++)
            {
                TestItemOfPulseRateError.Points[j].SequenceNumber = j + 1;
            }
        }

        /// <summary>
        /// Range must be non-null. Any earlier air-tightness point is replaced by a new one at
        /// Range.Up.
        /// </summary>
        public void AutoDivideAirTightnessSetPoint()
        {
            AirTightnessSetPoint = new CalibrationPointInfo(Range.Up);
        }


        /// <summary>
        /// Returns every item that exists, whatever its Enabled and IsChecked flags, in the same
        /// fixed order as the other lists. With no items initialized, it returns an empty list.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> GetAllSetPointItemList()
        {
            ObservableCollection<TestItemCalibrationPointSettings> list = new ObservableCollection<TestItemCalibrationPointSettings>();
            if (TestItemOfStaticPressureError != null)
                list.Add(TestItemOfStaticPressureError);
            if (TestItemOfSimulateBloodPressureRange != null)
                list.Add(TestItemOfSimulateBloodPressureRange);
            if (TestItemOfBloodRepeatability != null)
                list.Add(TestItemOfBloodRepeatability);
            if (TestItemOfPulseRateError != null)
                list.Add(TestItemOfPulseRateError);
            if (TestItemOfAirTightness != null)
                list.Add(TestItemOfAirTightness);
            return list;
        }
        /// <summary>
        /// Reads the current flags without changing them and keeps only items that are both enabled
        /// and checked. This is the same test ToString applies.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            ObservableCollection<TestItemCalibrationPointSettings> list = new ObservableCollection<TestItemCalibrationPointSettings>();
            if ((TestItemOfStaticPressureError != null) && TestItemOfStaticPressureError.Enabled && TestItemOfStaticPressureError.IsChecked)
                list.Add(TestItemOfStaticPressureError);
            if ((TestItemOfSimulateBloodPressureRange != null) && TestItemOfSimulateBloodPressureRange.Enabled
                && TestItemOfSimulateBloodPressureRange.IsChecked)
                list.Add(TestItemOfSimulateBloodPressureRange);
            if ((TestItemOfBloodRepeatability != null) && TestItemOfBloodRepeatability.Enabled && TestItemOfBloodRepeatability.IsChecked)
                list.Add(TestItemOfBloodRepeatability);
            if ((TestItemOfPulseRateError != null) && TestItemOfPulseRateError.Enabled && TestItemOfPulseRateError.IsChecked)
                list.Add(TestItemOfPulseRateError);
            if ((TestItemOfAirTightness != null) && TestItemOfAirTightness.Enabled && TestItemOfAirTightness.IsChecked)
                list.Add(TestItemOfAirTightness);
            return list;
        }
        /// <summary>
        /// Unlike the parameterless overload, this one recomputes Enabled from the configuration
        /// and ignores IsChecked.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList(UUT uut, UUTConfiguration configuration)
        {
            ObservableCollection<CalibrationItem> calItemsSetting =
                    new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == uut.ServiceCondition));
            return GetSetPointItemList(calItemsSetting);
        }
        /// <summary>
        /// pcInfo must be non-null, or the filter throws as soon as the configuration list has any
        /// item.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> GetDataCenterSetPointItemList(BloodPressureSimulatorInfo pcInfo, UUTConfiguration configuration)
        {
            ObservableCollection<CalibrationItem> calItemsSetting =
                    new ObservableCollection<CalibrationItem>(configuration.CalibrationItemList.Where(t => t.ServiceCondition == pcInfo.ServiceCondition));
            return GetSetPointItemList(calItemsSetting);
        }
        /// <summary>
        /// For every existing item, it overwrites Enabled with whether the item's code is
        /// InCalibration in calItemsSetting and lists only the enabled ones. IsChecked is never
        /// touched. Because Enabled is written back, later calls to ToString,
        /// RefreshTestItemPointsText and the parameterless GetSetPointItemList see the
        /// configuration's choice. A checked item whose code is missing or not InCalibration drops
        /// out of all three.
        /// </summary>
        private ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<TestItemCalibrationPointSettings> list = new ObservableCollection<TestItemCalibrationPointSettings>();
            //底层体检
            if (TestItemOfStaticPressureError != null)
            {
                CalibrationItem item = calItemsSetting.Where(t => t.Code == "StaticPressureIndicationError").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfStaticPressureError.Enabled = true;
                    list.Add(TestItemOfStaticPressureError);
                }
                else
                {
                    // A missing code disables the item in the same way as a status other than
                    // InCalibration.
                    TestItemOfStaticPressureError.Enabled = false;
                }
            }
            //指示误差
            if (TestItemOfSimulateBloodPressureRange != null)
            {

                CalibrationItem item = calItemsSetting.Where(t => t.Code == "SimulateBloodPressureRange").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfSimulateBloodPressureRange.Enabled = true;
                    list.Add(TestItemOfSimulateBloodPressureRange);
                }
                else
                {
                    TestItemOfSimulateBloodPressureRange.Enabled = false;
                }
            }
            // 读数稳定性试验
            if (TestItemOfBloodRepeatability != null)
            {

                CalibrationItem item = calItemsSetting.Where(t => t.Code == "BloodPressureReadingsRepeatability").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfBloodRepeatability.Enabled = true;
                    list.Add(TestItemOfBloodRepeatability);
                }
                else
                {
                    TestItemOfBloodRepeatability.Enabled = false;
                }
            }
            // 脉率误差试验
            if (TestItemOfPulseRateError != null)
            {
                CalibrationItem item = calItemsSetting.Where(t => t.Code == "PulseRateError").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfPulseRateError.Enabled = true;
                    list.Add(TestItemOfPulseRateError);
                }
                else
                {
                    TestItemOfPulseRateError.Enabled = false;
                }
            }
            //气密性试验
            if (TestItemOfAirTightness != null)
            {
                CalibrationItem item = calItemsSetting.Where(t => t.Code == "GasTightness").FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    TestItemOfAirTightness.Enabled = true;
                    list.Add(TestItemOfAirTightness);
                }
                else
                {
                    TestItemOfAirTightness.Enabled = false;
                }
            }

            return list;
        }


        /// <summary>
        /// 是否需要执行仪表超压的标记
        /// </summary>
        /// <param name="pointIndex">点下标</param>
        /// <returns>为真是超压需要执行</returns>
        public bool RequiredExecuteOverPressureOfIndicatorItem(TestItemCalibrationPointSettings testItem, int pointIndex)
        {
            if (!IsOverPressure)
                return false;
            if (Range.RangeType == PressureRangeType.Bipolar)//双量程
            {
                if (testItem.Points[pointIndex].SetPoint < 0)
                {
                    // A negative point counts only if the TestProgramPoints entry at this index is
                    // that list's minimum.
                    if (TestProgramPoints[pointIndex].SetPoint != TestProgramPoints.Min(t => t.SetPoint))
                        return false;
                }
                else
                {
                    // A non-negative point counts only if it is the largest SetPoint in the item's
                    // own points.
                    if (testItem.Points[pointIndex].SetPoint != testItem.Points.Max(t => t.SetPoint))
                        return false;
                }
            }
            else if (Range.RangeType == PressureRangeType.NegativeRange)//负压量程
            {
                if (TestProgramPoints[pointIndex].SetPoint != TestProgramPoints.Min(t => t.SetPoint))
                    return false;
            }
            else//正压
            {
                if (testItem.Points[pointIndex].SetPoint != testItem.Points.Max(t => t.SetPoint))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A null profile changes nothing. Each non-null item in the source replaces this profile's
        /// item and is marked checked. Items that are null in the source leave the current ones in
        /// place. Scalar settings and AirTightnessSetPoint are not copied, and Enabled is left as
        /// stored, so a later GetSetPointItemList call with a configuration decides it. A loaded
        /// static-pressure item keeps its own Points until RefreshTestItemPointsText or
        /// RefreshStaticPressurePoints assigns the profile's Points again.
        /// </summary>
        public void LoadHistoryProfile(BloodPressureSimulatorCalibrationProfile profile)
        {
            if (profile != null)
            {
                //底层体检
                if (profile.TestItemOfStaticPressureError != null)
                {
                    // IsChecked is forced to true whatever value the loaded item carried.
                    TestItemOfStaticPressureError = profile.TestItemOfStaticPressureError;
                    TestItemOfStaticPressureError.IsChecked = true;
                }
                //指示误差
                if (profile.TestItemOfSimulateBloodPressureRange != null)
                {
                    TestItemOfSimulateBloodPressureRange = profile.TestItemOfSimulateBloodPressureRange;
                    TestItemOfSimulateBloodPressureRange.IsChecked = true;
                }
                //读数稳定性试验
                if (profile.TestItemOfBloodRepeatability != null)
                {
                    TestItemOfBloodRepeatability = profile.TestItemOfBloodRepeatability;
                    TestItemOfBloodRepeatability.IsChecked = true;
                }
                // 脉率误差试验
                if (profile.TestItemOfPulseRateError != null)
                {
                    TestItemOfPulseRateError = profile.TestItemOfPulseRateError;
                    TestItemOfPulseRateError.IsChecked = true;
                }
                if (profile.TestItemOfAirTightness != null)
                {
                    TestItemOfAirTightness = profile.TestItemOfAirTightness;
                    TestItemOfAirTightness.IsChecked = true;
                }
            }
        }

    }
}
