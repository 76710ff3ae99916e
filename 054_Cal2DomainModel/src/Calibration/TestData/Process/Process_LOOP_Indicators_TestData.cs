/*
 * Holds the calibration test data for a loop indicator and runs its calculation. InitilizeProfile
 * builds SourceProcessData from the profile as a grid of set points, each with one entry per
 * cycle. AssignmentData turns the entered strings into numbers and percent errors. Calculate then
 * derives the tolerance from the gauge's full-scale accuracy and output span, aggregates the
 * per-set-point errors into reading, hysteresis, zero and full values, and grades two test items.
 * GetChartPointList and PaddingTestData read and fill the same grid; DataMapping points every set
 * point and cycle entry back at this instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2Chart.Helper;
using Cal2.Core.Services;
using CalibrationItem = Cal2.DomainModel.TestConfiguration.CalibrationItem;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

namespace Cal2.DomainModel.Calibration.TestData.Process
{

    /// <summary>
    /// Test data for one loop indicator run. The fields marked NonSerialized are left out of binary
    /// serialization and come back null, while SourceProcessData, the error values and the item
    /// statuses are kept.
    /// </summary>
    [Serializable]
    public class Process_LOOP_Indicators_TestData : TestDataBase
    {
        #region UUT校正数据集合

        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;

        /// <summary>
        /// The setter raises change notification through SetPropertyValue, like the other notifying
        /// properties here.
        /// </summary>
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get
            {
                return _BindingProcessData;
            }
            set
            {
                SetPropertyValue( ref _BindingProcessData, value, () => BindingProcessData );
            }
        }

        /// <summary>
        /// 分组
        /// </summary>

        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;

        /// <summary>
        /// Rebuilds the view on every read. It flattens all cycle entries of all set points into
        /// one list, renumbers them and groups them by CycleIndex. For example, 3 set points with 2
        /// cycles each give 6 rows in groups 1 and 2. When SourceProcessData is null it returns the
        /// last view built, which is null if none was ever built.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                if (SourceProcessData != null)
                {
                    ObservableCollection<LOOPIndicators_SingleCyclePointData> spDataList = new ObservableCollection<LOOPIndicators_SingleCyclePointData>();
                    foreach (var spData in SourceProcessData)
                    {
                        // Set points that are null or have no cycle list add no rows.
                        if (spData == null || spData.SetPointDataList == null)
                        {
                            continue;
                        }
                        // The counter restarts for each set point, so the first non-null cycle of
                        // every set point lands in group 1.
                        int cycleCount = 0;
                        foreach (var item in spData.SetPointDataList)
                        {
                            if (item == null)
                            {
                                continue;
                            }
                            // This overwrites the CycleIndex set in InitilizeProfile. Null entries
                            // use no number, so the cycle after a skipped null gets the next free
                            // index.
                            item.CycleIndex = ++cycleCount;
                            // A cycle entry without a calibration point gets a new one built from
                            // its set point's SetPoint.
                            if (item.CalibrationPoint == null)
                                item.CalibrationPoint = new CalibrationPointInfo(spData.SetPoint);
                            spDataList.Add(item);
                        }
                    }
                    // The grouping key is passed as a string and must match the cycle entry's
                    // property name CycleIndex.
                    _GroupedTestDataList = CreateGroupedTestDataList(spDataList, "CycleIndex");
                }

                return _GroupedTestDataList;
            }
        }

        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;

        public ProcessDataTabItem SelectedCycleItem
        {
            get
            {
                return _SelectedCycleItem;
            }
            set
            {
                SetPropertyValue(ref _SelectedCycleItem, value, () => SelectedCycleItem);
            }
        }
        #endregion

        #region 经过校正转换后的设定点集合

        /// <summary>
        /// 公差转换后的数据
        /// </summary>
        private ObservableCollection<LOOPIndicators_SetPointData> _SourceProcessData;
        /// <summary>
        /// The working grid: one LOOPIndicators_SetPointData per profile point, each holding one
        /// cycle entry per profile cycle. It is serialized and replaced as a whole by
        /// InitilizeProfile. Assigning it does not notify GroupedTestDataList; InitilizeProfile
        /// raises that notification itself.
        /// </summary>
        public ObservableCollection<LOOPIndicators_SetPointData> SourceProcessData
        {
            get
            {
                return _SourceProcessData;
            }
            set
            {
                SetPropertyValue( ref _SourceProcessData, value, () => SourceProcessData );
            }
        }

        #endregion

        #region 设定点集合


        #endregion

        #region 绑定运算后的结果实体属性

        /// <summary>
        /// 绑定的全范围误差
        /// </summary>
        private double _FullError;

        /// <summary>
        /// Set by CalculateError to the maximum value error of the set point with the highest
        /// SetPoint. FullErrorStr holds the same value rounded to UUTDecimalDigits.
        /// </summary>
        public double FullError
        {
            get
            {
                return _FullError;
            }
            set
            {
                SetPropertyValue( ref _FullError, value, () => FullError );
            }
        }

        private string _FullErrorStr;

        public string FullErrorStr
        {
            get
            {
                return _FullErrorStr;
            }
            set
            {
                SetPropertyValue( ref _FullErrorStr, value, () => FullErrorStr );
            }
        }

        /// <summary>
        /// 绑定的零位漂移误差
        /// </summary>
        private double _ZeroError;

        /// <summary>
        /// Set by CalculateError to the maximum value error of the set point with the lowest
        /// SetPoint.
        /// </summary>
        public double ZeroError
        {
            get
            {
                return _ZeroError;
            }
            set
            {
                SetPropertyValue( ref _ZeroError, value, () => ZeroError );
            }
        }

        private string _ZeroErrorStr;

        public string ZeroErrorStr
        {
            get
            {
                return _ZeroErrorStr;
            }
            set
            {
                SetPropertyValue( ref _ZeroErrorStr, value, () => ZeroErrorStr );
            }
        }

        /// <summary>
        /// 绑定的滞环误差
        /// </summary>
        private double _MaxHysterisisError;

        /// <summary>
        /// The signed per-set-point hysteresis error with the largest magnitude, chosen in
        /// CalculateError.
        /// </summary>
        public double MaxHysterisisError
        {
            get
            {
                return _MaxHysterisisError;
            }
            set
            {
                SetPropertyValue( ref _MaxHysterisisError, value, () => MaxHysterisisError );
            }
        }

        private string _MaxHysterisisErrorStr;

        public string MaxHysterisisErrorStr
        {
            get
            {
                return _MaxHysterisisErrorStr;
            }
            set
            {
                SetPropertyValue( ref _MaxHysterisisErrorStr, value, () => MaxHysterisisErrorStr );
            }
        }

        /// <summary>
        /// 绑定的最大示值误差
        /// </summary>
        private double _MaxReadingError;

        /// <summary>
        /// The signed per-set-point maximum value error with the largest magnitude. It is compared
        /// against ToleranceOfBase to grade TestItemOfBaseError.
        /// </summary>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                SetPropertyValue( ref _MaxReadingError, value, () => MaxReadingError );
            }
        }

        private string _MaxReadingErrorStr;

        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue( ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr );
            }
        }

        /// <summary>
        /// 参考值公差
        /// </summary>
        public double ToleranceOfBase
        {
            // A plain auto-property, so unlike its neighbours it raises no change notification.
            // CalculateTolerance sets it, and it is the limit for both graded items and for chart
            // points.
            get;
            set;
        }

        private string _ToleranceOfBaseStr;

        /// <summary>
        /// 已圆整后的公差
        /// </summary>
        public string ToleranceOfBaseStr
        {
            get
            {
                return _ToleranceOfBaseStr;
            }
            set
            {
                SetPropertyValue( ref _ToleranceOfBaseStr, value, () => ToleranceOfBaseStr );
            }
        }

        private string _ToleranceOfHysteresisStr;

        /// <summary>
        /// 已圆整后的滞环公差
        /// </summary>
        public string ToleranceOfHysteresisStr
        {
            get
            {
                return _ToleranceOfHysteresisStr;
            }
            set
            {
                SetPropertyValue( ref _ToleranceOfHysteresisStr, value, () => ToleranceOfHysteresisStr );
            }
        }


        /// <summary>
        /// 是否控制运算相关的全部属性都有效
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;
        /// <summary>
        /// True only when CalculateError produced non-empty strings for both the maximum reading
        /// error and the maximum hysteresis error.
        /// </summary>
        public bool IsAllValueCalculatedValid
        {
            get
            {
                return _IsAllValueCalculatedValid;
            }
            set
            {
                SetPropertyValue( ref _IsAllValueCalculatedValid, value, () => IsAllValueCalculatedValid );
            }
        }

        #endregion

        #region 绑定每一条校正项目的结果集合

        /// <summary>
        /// Builds a new two-element list on each read, base error first and hysteresis second.
        /// IsPass grades from this list.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError,TestItemOfHysteresisError };
            }
        }

        /// <summary>
        /// Hysteresis starts as NotCalibration and base as InCalibration, so a fresh record grades
        /// the base error only until InitialCalibrationItems applies the settings.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue( ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError, true );
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get
            {
                return _TestItemOfBaseError;
            }
            set
            {
                // The cascade runs only when SetPropertyValue returns true for this assignment.
                if (SetPropertyValue(ref _TestItemOfBaseError, value, () => TestItemOfBaseError, true)) 
                {
                    // Turning the base item off also turns hysteresis off, which keeps hysteresis
                    // from being graded without the base error.
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration) 
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                } 
            }
        }

        #endregion

        #region constructor

        //ORM专用
        public Process_LOOP_Indicators_TestData()
        {
            // The parameterless constructor calls Initialize, which returns at once while UUTInfo
            // is null.
            Initialize();
        }

        /// <summary>
        /// Passes the UUT, profile and accuracy to the base and then calls Initialize, which sets
        /// digit counts and builds the set point grid from Profile.
        /// </summary>
        public Process_LOOP_Indicators_TestData( UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base( uutInfo, profile,accuracy )
        {
            Initialize();
            LOOPIndicatorsGaugeInfo tuut = uutInfo as LOOPIndicatorsGaugeInfo; 
        }
        #endregion

        #region IUniformData Member

        /// <summary>
        /// 数据矫正转换
        /// </summary>
        public override void AssignmentData()
        {
            // Rebuilds every cycle entry's numbers from its strings. It does nothing when the grid
            // has not been built yet.
            if (SourceProcessData == null)
                return;
            foreach ( var spDataPoint in SourceProcessData )
            {
                foreach ( var spData in spDataPoint.SetPointDataList )
                {
                    // The four reference and UUT numbers are reset to NaN first, so a string that
                    // fails to parse leaves NaN instead of an older value.
                    spData.AscUUTValue = spData.DescUUTValue = spData.AscRefValue = spData.DescRefValue = double.NaN;
                    double val;

                    // val is parsed from the string before the string is replaced by its rounded
                    // form. The stored number keeps full precision: input "12.3456" stores 12.3456
                    // whatever the rounded display string becomes.
                    if ( double.TryParse( spData.AscRefValueStr, out val ) )
                    {
                        spData.AscRefValueStr = DecimalDigitsRound.Round( spData.AscRefValueStr, ReferenceDecimalDigits );
                        spData.AscRefValue = val;
                    }
                    if ( double.TryParse( spData.DescRefValueStr, out val ) )
                    {
                        spData.DescRefValueStr = DecimalDigitsRound.Round( spData.DescRefValueStr, ReferenceDecimalDigits );
                        spData.DescRefValue = val;
                    }
                    if ( double.TryParse( spData.AscRefEMFValueStr, out val ) )
                    {
                        spData.AscRefEMFValueStr = DecimalDigitsRound.Round( spData.AscRefEMFValueStr, ReferenceDecimalDigits );
                        spData.AscRefEMFValue = val;
                    }
                    if ( double.TryParse( spData.DescRefEMFValueStr, out val ) )
                    {
                        spData.DescRefEMFValueStr = DecimalDigitsRound.Round( spData.DescRefEMFValueStr, ReferenceDecimalDigits );
                        spData.DescRefEMFValue = val;
                    }
                    if ( double.TryParse( spData.AscUUTValueStr, out val ) )
                    {
                        spData.AscUUTValueStr = DecimalDigitsRound.Round( spData.AscUUTValueStr, UUTDecimalDigits );
                        spData.AscUUTValue = val;
                    }
                    if ( double.TryParse( spData.DescUUTValueStr, out val ) )
                    {
                        spData.DescUUTValueStr = DecimalDigitsRound.Round( spData.DescUUTValueStr, UUTDecimalDigits );
                        spData.DescUUTValue = val;
                    }
                    // The reading and hysteresis errors are read from the cycle entry, not
                    // computed here. Only values that are not NaN get a rounded display string.
                    if ( !double.IsNaN( spData.AscReadingError ) )
                    {
                        spData.AscReadingErrorStr = DecimalDigitsRound.Round( spData.AscReadingError, UUTDecimalDigits );
                    }
                    if ( !double.IsNaN( spData.DescReadingError ) )
                    {
                        spData.DescReadingErrorStr = DecimalDigitsRound.Round( spData.DescReadingError, UUTDecimalDigits );
                    }
                    if (!double.IsNaN(spData.HysterisisError))
                    {
                        spData.HysterisisErrorStr = DecimalDigitsRound.Round(spData.HysterisisError, UUTDecimalDigits);
                    }

                    // Span comes from the output range, the same range ToleranceOfBase uses, so
                    // percent errors and tolerance share one base. Example:
                    // output 4 to 20 and an ascending error of 0.08 gives 0.08 / 16 * 100 = 0.5. A
                    // zero span yields infinity or NaN, not an exception.
                    double span = Math.Abs((UUTInfo as LOOPIndicatorsGaugeInfo).OutputUpValue - (UUTInfo as LOOPIndicatorsGaugeInfo).OutputDownValue);

                    // NaN errors are skipped, so their percent fields keep whatever they held
                    // before.
                    if ( !double.IsNaN( spData.AscReadingError ) )
                    {
                        spData.AscReadingErrorPercent = spData.AscReadingError / span * 100;
                    }
                    if ( !double.IsNaN( spData.DescReadingError ) )
                    {
                        spData.DescReadingErrorPencent = spData.DescReadingError / span * 100;
                    }
                }
            }

        }

        /// <summary>
        /// UUTInfo must be a LOOPIndicatorsGaugeInfo. With another type ptuut is null and reading
        /// Resolution throws.
        /// </summary>
        public override void Initialize()
        {
            if ( UUTInfo == null )
                return;
            // Clear runs before the digit counts and the profile grid are rebuilt. The grid is
            // then replaced by the parameterless InitilizeProfile from the base.
            Clear();
            LOOPIndicatorsGaugeInfo ptuut = ( UUTInfo as LOOPIndicatorsGaugeInfo );
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits( ptuut.Resolution );
            // Reference strings use the same digit count as the UUT, which is taken from the gauge
            // resolution.
            ReferenceDecimalDigits = UUTDecimalDigits;
            InitilizeProfile();
        }

        /// <summary>
        /// Resets the overall result to InCalibration and empties NoPassContent, then clears each
        /// set point's test data while keeping the grid. The aggregated errors and the two item
        /// statuses are left unchanged.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            NoPassContent = string.Empty;
            if ( SourceProcessData != null )
            {
                foreach ( var spdata in SourceProcessData )
                    spdata.ClearTestData();
            }
        }

        /// <summary>
        /// 数据有效性确认
        /// </summary>
        public override bool IsValidData()
        {
            // Validity is exactly IsValidSensorData: a non-empty grid where every cycle entry
            // reports ValidData.
            if ( !IsValidSensorData() )
                return false;

            return true;
        }

        /// <summary>
        /// 数据运算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // The tolerance is computed first because CalculateError compares against
            // ToleranceOfBase. When the UUT is not a loop indicator gauge it returns false and
            // leaves TestResult unchanged.
            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            if ( !CalculateTolerance() )
                return false;
            // When both items are NotCalibration nothing is calculated, and IsPass then yields
            // Pass.
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(NoPassContentStringBuilder);
            }

            // CalculateError appends nothing to the builder, so NoPassContent ends up as an empty
            // string here.
            NoPassContent = NoPassContentStringBuilder.ToString();
            TestResult = IsPass();
            // Returns true only for an overall Pass.
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Pass only if every item is Pass or NotCalibration. For example, base Pass with
            // hysteresis InCalibration gives UnPass.
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Points every set point and every cycle entry back at this instance. InitilizeProfile
        /// sets these links for the cycle entries it builds; this covers collections assigned any
        /// other way. A set point with a null cycle list throws here.
        /// </summary>
        public override void DataMapping()
        {
            if (SourceProcessData != null)
            {
                foreach (var setPointData in SourceProcessData)
                {
                    setPointData.TestData = this;
                    foreach (var cycleData in setPointData.SetPointDataList)
                        cycleData.TestData = this;
                }
            }
        }

        /// <summary>
        /// The single set point hooks do nothing for this type. The tolerance reported is NaN, and
        /// validation and calculation always succeed.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {

        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        /// <summary>
        /// Passes isNew as false, so a hysteresis result that is already Pass or UnPass survives
        /// when the settings call for calibration.
        /// </summary>
        public override void InitialCalibrationItems( ObservableCollection<CalibrationItem> calItemsSetting )
        {
            InitialCalibrationItems(false, calItemsSetting);
        }
        #endregion

        /// <summary>
        /// Builds a Points.Count by Cycles grid. For example, 5 points and 3 cycles give 5 set
        /// points with 3 cycle entries each, numbered SequenceNumber 1 to 5 and CycleIndex 1 to 3.
        /// </summary>
        public override void InitilizeProfile( bool isInitilizeRefValue )
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // SourceProcessData is replaced even when the profile or the gauge is missing. It is
            // then empty, and IsValidSensorData returns false.
            SourceProcessData = new ObservableCollection<LOOPIndicators_SetPointData>();

            ObservableCollection<LOOPIndicators_SingleCyclePointData> setPointDataList = new ObservableCollection<LOOPIndicators_SingleCyclePointData>();
            LOOPIndicatorsGaugeInfo gaugeInfo = (UUTInfo as LOOPIndicatorsGaugeInfo);

            if (Profile != null && Profile.Points != null && gaugeInfo != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    LOOPIndicators_SetPointData spPoint = new LOOPIndicators_SetPointData(this);
    
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        LOOPIndicators_SingleCyclePointData spData = new LOOPIndicators_SingleCyclePointData();
                        spData.TestData = this;
                        spData.CycleIndex = j + 1;
                        spData.SequenceNumber = i + 1;
                        spData.SetPoint = Profile.Points[i].SetPoint;
                        spData.CalibrationPoint = Profile.Points[i];
                        // Ascending and descending reference strings start as the same rounded set
                        // point.
                        spData.DescRefValueStr = spData.AscRefValueStr = DecimalDigitsRound.Round(spData.SetPoint,ReferenceDecimalDigits);
                        // The EMF reference strings are prefilled with the set point converted
                        // through the gauge's OutputToInput, rounded to ReferenceDecimalDigits.
                        spData.DescRefEMFValueStr = spData.AscRefEMFValueStr = DecimalDigitsRound.Round(gaugeInfo.OutputToInput(spData.SetPoint), ReferenceDecimalDigits);
                        spPoint.SetPointDataList.Add(spData);
                        setPointDataList.Add(spData);
                    }
                    spPoint.SetPoint = Profile.Points[i].SetPoint;
                    spPoint.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(spPoint);
                }

                // Rounding of the calibration points and sequencing run only after all set points
                // have been added.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(SourceProcessData);
            }
            // Notifies the grouped view so that bindings read the getter again, which rebuilds it
            // from the new grid.
            RaisePropertyChanged(() => GroupedTestDataList); 
        }

        /// <summary>
        /// Looser than IsPass: InCalibration also counts as passing, so only statuses such as
        /// UnPass or Unknown make this false.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            bool calcPass = new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError,TestItemOfHysteresisError}.All(
                b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration ||
                b == CalibrationRecordTestItemStatus.InCalibration );
            return calcPass;
        }

        public int GetDecimalDigitsByLengthAndRange()
        {
            // Always returns 2 and uses neither length nor range.
            return 2;
        }


        #region 公差计算
        public bool CalculateTolerance()
        {
            // Returns false when the UUT is not a loop indicator gauge, which also stops
            // Calculate.
            LOOPIndicatorsGaugeInfo gaugeInfo = (UUTInfo as LOOPIndicatorsGaugeInfo);
            if (gaugeInfo == null)
                return false;

            // FullScaleAccuracy is taken as a percent of the output span. For example, accuracy
            // 0.5 with output 4 to 20 gives 0.5 * 16 / 100 = 0.08.
            ToleranceOfBase = gaugeInfo.FullScaleAccuracy * Math.Abs((gaugeInfo.OutputUpValue - gaugeInfo.OutputDownValue)) / 100;
            // The base string carries a ± sign and the hysteresis string the same value without
            // one, both from the single ToleranceOfBase rounded to 3 digits.
            ToleranceOfBaseStr = String.Format("±{0}", DecimalDigitsRound.Round(ToleranceOfBase, 3));
            ToleranceOfHysteresisStr = String.Format("{0}", DecimalDigitsRound.Round(ToleranceOfBase, 3));
            return true;
        }

        #endregion

        #region 误差计算
        /// <summary>
        /// 计算各项误差
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {

            // On invalid data only Pass results drop back to InCalibration; UnPass and
            // NotCalibration stay, and the aggregated errors keep their previous values.
            if ( !IsValidSensorData() )
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            LOOPIndicatorsGaugeInfo ptuut = UUTInfo as LOOPIndicatorsGaugeInfo;

            //计算最大示值误差
            List<double> maxValues = new List<double>();
            // Each set point runs its own Calculate and result steps in this fixed order before
            // the aggregation below reads ThisSetPointMaxValueEoor and
            // ThisSetPointMaxHysteresisError. The per-point checks receive ToleranceOfBase, so
            // CalculateTolerance must have run first.
            foreach ( var spData in SourceProcessData )
            {
                spData.Calculate();
                spData.GetThisSetPintMaxValueError( UUTDecimalDigits );
                spData.GetThisPointMaxValueErrorPercent();
                spData.GetThisSetPointMaxHysteresisError( UUTDecimalDigits );
                spData.GetThisSetPointIsPassed( ToleranceOfBase );
                spData.GetThisSetPointHysteresisIsPassed( ToleranceOfBase );
            }

            // IsValidSensorData has confirmed the grid is non-empty, so Max and Min cannot throw
            // here.
            double maxVal = SourceProcessData.Max( t => t.ThisSetPointMaxValueEoor );
            double minVal = SourceProcessData.Min( t => t.ThisSetPointMaxValueEoor );

            // Keeps the signed value with the larger magnitude. For example, max 0.05 and min
            // -0.07 give -0.07. On equal magnitudes the minimum wins.
            if ( Math.Abs( maxVal ) > Math.Abs( minVal ) )
            {
                MaxReadingError = maxVal;
            }
            else
            {
                MaxReadingError = minVal;
            }
            MaxReadingErrorStr = DecimalDigitsRound.Round( MaxReadingError, UUTDecimalDigits );

            //最大滞环误差
            maxVal = SourceProcessData.Max( t => t.ThisSetPointMaxHysteresisError );
            minVal = SourceProcessData.Min( t => t.ThisSetPointMaxHysteresisError );

            // Same signed largest-magnitude rule as for the reading error, applied to
            // per-set-point hysteresis.
            if ( Math.Abs( maxVal ) > Math.Abs( minVal ) )
            {
                MaxHysterisisError = maxVal;
            }
            else
            {
                MaxHysterisisError = minVal;
            }
            MaxHysterisisErrorStr = DecimalDigitsRound.Round( MaxHysterisisError, UUTDecimalDigits );

            //零点漂移
            ZeroError = SourceProcessData.OrderBy( s => s.SetPoint ).First().ThisSetPointMaxValueEoor;
            // ZeroError comes from the set point with the lowest SetPoint. OrderBy is stable, so
            // on tied set points the first in collection order is used.
            ZeroErrorStr = DecimalDigitsRound.Round( ZeroError, UUTDecimalDigits );

            //满度漂移
            FullError = SourceProcessData.OrderByDescending( s => s.SetPoint ).First().ThisSetPointMaxValueEoor;
            // FullError comes from the set point with the highest SetPoint. Ties are resolved by
            // collection order, as for ZeroError.
            FullErrorStr = DecimalDigitsRound.Round( FullError, UUTDecimalDigits );

            if ( !string.IsNullOrEmpty( MaxReadingErrorStr ) && !string.IsNullOrEmpty( MaxHysterisisErrorStr ) )
                IsAllValueCalculatedValid = true;
            else
                IsAllValueCalculatedValid = false;

            #region 判定
            // Only items not switched off are graded. An error equal to the tolerance passes: with
            // tolerance 0.08, an error of -0.08 passes and -0.081 fails.
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if(Math.Abs(MaxReadingError) > Math.Abs( ToleranceOfBase ))
                {
                     TestItemOfBaseError =  CalibrationRecordTestItemStatus.UnPass;
                }else
                {
                     TestItemOfBaseError =  CalibrationRecordTestItemStatus.Pass;
                }
            }

            //滞环误差
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Hysteresis is graded against the same ToleranceOfBase as the reading error.
                if (Math.Abs(MaxHysterisisError) > Math.Abs(ToleranceOfBase))
                {
                     TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                }
                else
                {
                     TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                }
            }
            #endregion
        }
        #endregion

        public bool IsValidSensorData()
        {
            bool valid = true;
            // A null or empty grid, or any set point without cycle entries, returns false
            // immediately.
            if (SourceProcessData == null || SourceProcessData.Count == 0)
                return false;

            foreach (var spDatapoint in SourceProcessData)
            {
                if (spDatapoint.SetPointDataList == null || spDatapoint.SetPointDataList.Count == 0)
                    return false;
                foreach (var spData in spDatapoint.SetPointDataList)
                {
                    // An invalid cycle entry does not stop the loop, so ValidData is still called
                    // on every remaining entry.
                    if (!spData.ValidData()) { valid = false; }
                }
            }
            return valid;
        }

        /// <summary>
        /// Resets the base item to InCalibration and takes the hysteresis item from the setting
        /// coded "HysteresisError". When no such setting exists, hysteresis is left untouched.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            
            CalibrationRecordTestItemStatus status = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem calItem = null;
            PressureSensorInfo ptuut = UUTInfo as PressureSensorInfo;
            // Setting InCalibration rather than NotCalibration means the base setter's cascade
            // does not switch hysteresis off.
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
            calItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calItem != null)
            {
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // A new record always resets to InCalibration. An existing record keeps a Pass
                    // or UnPass result and resets any other status.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass &&
                        TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Any other selected status, for example NotCalibration, is applied directly
                    // through Parse of its StatusID.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
        }

        #region 数据可视化支持
        /// <summary>
        /// Builds an up-then-down error path from the first cycle only. Set points are walked
        /// forward for the ascending errors and backward for the descending ones, so 3 set points
        /// give up 1, 2, 3 and then down 3, 2, 1, which is six points.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_LOOP_Indicators_TestData testData)
        {
            ObservableCollection<ChartPoint> cpList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SourceProcessData != null &&
                testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                        testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var spData = testData.SourceProcessData[i].DataCycle1;
                        if (spData != null)
                        {
                            // Entries whose ascending error is NaN add no point, so the path can
                            // have gaps.
                            if (!double.IsNaN(spData.AscReadingError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = spData.SetPoint;
                                cp.Error = spData.AscReadingError;
                                cp.ErrorPercent = spData.AscReadingErrorPercent;
                                cp.Tolerance = testData.ToleranceOfBase;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Up;
                                cpList.Add(cp);
                            }
                        }
                    }
                }

                // The reverse walk makes the descending stroke start at the highest set point
                // index.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                        testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var spData = testData.SourceProcessData[i].DataCycle1;
                        if (spData != null)
                        {
                            if (!double.IsNaN(spData.DescReadingError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = spData.SetPoint;
                                cp.Error = spData.DescReadingError;
                                cp.ErrorPercent = spData.DescReadingErrorPencent;
                                cp.Tolerance = testData.ToleranceOfBase;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Down;
                                cpList.Add(cp);
                            }
                        }
                    }
                }
            }
            return cpList;
        }
        #endregion

        #region 数据检测填充
        /// <summary>
        /// Fills missing strings in the grid. In cycle 1, ascending and descending are mirrored
        /// into each other, with the set point used when both are empty; cycles 2 and 3 then take
        /// every non-empty cycle 1 string. EMF strings are not touched.
        /// </summary>
        public void PaddingTestData()
        {
            if (SourceProcessData == null)
            {
                return;
            }
            foreach (LOOPIndicators_SetPointData item in SourceProcessData)
            {
                LOOPIndicators_SetPointData spData = item;
                
                #region 数据补全
                if (spData.DataCycle1 != null)
                {
                    LOOPIndicators_SingleCyclePointData dataCycle = spData.DataCycle1;
                    // When the ascending value exists it wins, and the descending string is
                    // overwritten even if it held its own value.
                    if (!string.IsNullOrEmpty(dataCycle.AscRefValueStr))
                    {
                        dataCycle.DescRefValueStr = dataCycle.AscRefValueStr;
                    }
                    else if(!string.IsNullOrEmpty(dataCycle.DescRefValueStr))
                    {
                        if (string.IsNullOrEmpty(dataCycle.AscRefValueStr))
                        {
                            dataCycle.AscRefValueStr = dataCycle.DescRefValueStr;
                        }
                    }
                    else
                    {
                        // With both strings empty the set point itself is used, rounded to
                        // UUTDecimalDigits. That equals ReferenceDecimalDigits once Initialize has
                        // run.
                        dataCycle.DescRefValueStr = dataCycle.AscRefValueStr = DecimalDigitsRound.Round(spData.SetPoint.ToString(), UUTDecimalDigits);
                    }

                    if (!string.IsNullOrEmpty(dataCycle.AscUUTValueStr))
                    {
                        dataCycle.DescUUTValueStr = dataCycle.AscUUTValueStr;
                    }
                    else if(!string.IsNullOrEmpty(dataCycle.DescUUTValueStr))
                    {
                        if (string.IsNullOrEmpty(dataCycle.AscUUTValueStr))
                        {
                            dataCycle.AscUUTValueStr = dataCycle.DescUUTValueStr;
                        }
                    }
                    else
                    {
                        dataCycle.DescUUTValueStr = dataCycle.AscUUTValueStr = DecimalDigitsRound.Round(spData.SetPoint.ToString(), UUTDecimalDigits);
                    }
                }
                if (spData.DataCycle2 != null)
                {

                    // Cycle 2 is overwritten with each non-empty cycle 1 string, so after padding
                    // both cycles hold the same entries.
                    LOOPIndicators_SingleCyclePointData dataCycle1 = spData.DataCycle1, dataCycle2 = spData.DataCycle2;

                    if (!string.IsNullOrEmpty(dataCycle1.AscRefValueStr))
                    {
                        dataCycle2.AscRefValueStr = dataCycle1.AscRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.DescRefValueStr))
                    {
                        dataCycle2.DescRefValueStr = dataCycle1.DescRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.AscUUTValueStr))
                    {
                        dataCycle2.AscUUTValueStr = dataCycle1.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.DescUUTValueStr))
                    {
                        dataCycle2.DescUUTValueStr = dataCycle1.DescUUTValueStr;
                    }
                }
                if (spData.DataCycle3 != null)
                {

                    // Cycle 3 receives the same copies from cycle 1 as cycle 2.
                    LOOPIndicators_SingleCyclePointData dataCycle1 = spData.DataCycle1, dataCycle3 = spData.DataCycle3;

                    if (!string.IsNullOrEmpty(dataCycle1.AscRefValueStr))
                    {
                        dataCycle3.AscRefValueStr = dataCycle1.AscRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.DescRefValueStr))
                    {
                        dataCycle3.DescRefValueStr = dataCycle1.DescRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.AscUUTValueStr))
                    {
                        dataCycle3.AscUUTValueStr = dataCycle1.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.DescUUTValueStr))
                    {
                        dataCycle3.DescUUTValueStr = dataCycle1.DescUUTValueStr;
                    }
                }

                #endregion
            }
        }
        #endregion
    }
}
