/*
 * Keeps calibration results for a device whose output span is given by OutputUpValue and
 * OutputDownValue. The results are arranged as one entry per profile set point, each holding one
 * record per cycle with ascending and descending reference and device readings. Initialize fixes
 * the decimal digits from the device resolution, and InitilizeProfile builds SourceProcessData
 * plus a view of the same records grouped by cycle; every later method walks that collection.
 * AssignmentData parses the typed strings into numbers and formats error values. Calculate then
 * derives the tolerance, asks each set point for its errors, reduces them to signed extremes and
 * judges the base and hysteresis items, whose two statuses decide IsPass and GetIsDataCalcPass.
 * DataMapping restores the records' back-references after deserialization.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Xml.Serialization;
using System.Windows;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// Process_LOOP_SignalIsolatorConverters_TestData
    /// </summary>
    [Serializable]
    public class Process_LOOP_SignalIsolatorConverters_TestData : TestDataBase
    {

        #region NonSerialize

        /// <summary>
        /// These binding fields and the selected item are marked NonSerialized, so they are left
        /// out of binary serialization and come back as default values; DataMapping does not
        /// rebuild them.
        /// </summary>
        [NonSerialized]
        ObservableCollection<ProcessDataTabItem> _BindingProcessData;

        [NonSerialized]
        ListCollectionView _GroupedTestDataList = null;

        [NonSerialized]
        ProcessDataTabItem _SelectedCycleItem = null;

        #endregion

        #region Constructors & Initilize

        /// <summary>
        /// Calls Initialize, which returns at once when UUTInfo is null, leaving SourceProcessData
        /// and the grouped view unset.
        /// </summary>
        public Process_LOOP_SignalIsolatorConverters_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs after the base constructor, so it sees whatever UUTInfo and Profile the
        /// base set from these arguments.
        /// </summary>
        public Process_LOOP_SignalIsolatorConverters_TestData(UUTInfo.UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, Cal2.DomainModel.Calibration.AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get
            {
                return this._BindingProcessData;
            }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value, "BindingProcessData");
            }
        }


        /// <summary>
        /// Replaced on every InitilizeProfile call by a view over all cycle records grouped on
        /// CycleIndex, so anything holding the old view keeps the old records.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                SetPropertyValue(ref this._GroupedTestDataList, value, "GroupedTestDataList");
            }
        }


        public ProcessDataTabItem SelectedCycleItem
        {
            get
            {
                return _SelectedCycleItem;
            }
            set
            {
                SetPropertyValue(ref this._SelectedCycleItem, value, "SelectedCycleItem");
            }
        }

        #endregion

        #region Data , only used for data mapping

        ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> _SourceProcessData;
        /// <summary>
        /// One entry per profile point in profile order, each with Profile.Cycles cycle records. If
        /// it is null or empty, IsValidSensorData fails and CalculateError exits early.
        /// </summary>
        public ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> SourceProcessData
        {
            get
            {
                return _SourceProcessData;
            }
            set
            {
                SetPropertyValue(ref _SourceProcessData, value, "SourceProcessData");
            }
        }

        #endregion

        #region Calculate Result Virables

        /// <summary>
        /// Signed worst reading error of the set point with the largest SetPoint; ZeroError below
        /// is the same for the smallest. Only CalculateError sets either of them.
        /// </summary>
        double _FullError;
        public double FullError
        {
            get
            {
                return _FullError;
            }
            set
            {
                SetPropertyValue(ref this._FullError, value, "FullError");

            }
        }

        /// <summary>
        /// The text forms are rounded to UUTDecimalDigits by CalculateError; assigning the numeric
        /// property alone does not refresh them.
        /// </summary>
        string _FullErrorStr;
        public string FullErrorStr
        {
            get
            {
                return _FullErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._FullErrorStr, value, "FullErrorStr");
            }
        }

        double _ZeroError;
        public double ZeroError
        {
            get
            {
                return _ZeroError;
            }
            set
            {
                SetPropertyValue(ref this._ZeroError, value, "ZeroError");
            }
        }

        string _ZeroErrorStr;
        public string ZeroErrorStr
        {
            get
            {
                return _ZeroErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._ZeroErrorStr, value, "ZeroErrorStr");
            }
        }

        /// <summary>
        /// Signed value with the largest magnitude among the per-point hysteresis maxima, judged by
        /// its absolute value against ToleranceOfHysteresis.
        /// </summary>
        double _MaxHysterisisError;
        public double MaxHysterisisError
        {
            get
            {
                return _MaxHysterisisError;
            }
            set
            {
                SetPropertyValue(ref this._MaxHysterisisError, value, "MaxHysterisisError");
            }
        }

        string _MaxHysterisisErrorStr;
        public string MaxHysterisisErrorStr
        {
            get
            {
                return _MaxHysterisisErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._MaxHysterisisErrorStr, value, "MaxHysterisisErrorStr");
            }
        }

        /// <summary>
        /// Signed value with the largest magnitude among the per-point reading-error maxima, judged
        /// by its absolute value against ToleranceOfBase.
        /// </summary>
        double _MaxReadingError;
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                SetPropertyValue(ref this._MaxReadingError, value, "MaxReadingError");
            }
        }

        string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref this._MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// A plain auto-property, so unlike its neighbours the setter does not go through
        /// SetPropertyValue; its text form lives separately in ToleranceOfBaseStr, which
        /// CalculateTolerance sets at the same time.
        /// </summary>
        public double ToleranceOfBase
        {
            get;
            set;
        }

        string _ToleranceOfBaseStr;
        public string ToleranceOfBaseStr
        {
            get
            {
                return _ToleranceOfBaseStr;
            }
            set
            {
                SetPropertyValue(ref this._ToleranceOfBaseStr, value, "ToleranceOfBaseStr");
            }
        }



        double _ToleranceOfHysteresis;
        public double ToleranceOfHysteresis
        {
            get
            {
                return _ToleranceOfHysteresis;
            }
            set
            {

                // Setting the number also rewrites the text. NaN gives an empty string, and any
                // other value is formatted by TailComplementZeroToCertainDigits with
                // UUTDecimalDigits. CalculateTolerance overwrites that text right afterwards with
                // a 3-digit rounding, so after a calculation the 3-digit form is what remains.
                SetPropertyValue(ref this._ToleranceOfHysteresis, value, "ToleranceOfHysteresis");
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisStr = "";
                }
                else
                {
                    ToleranceOfHysteresisStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits));
                }
            }
        }

        string _ToleranceOfHysteresisStr;
        public string ToleranceOfHysteresisStr
        {
            get
            {
                return _ToleranceOfHysteresisStr;
            }
            set
            {
                SetPropertyValue(ref this._ToleranceOfHysteresisStr, value, "ToleranceOfHysteresisStr");
            }
        }



        /// <summary>
        /// Starts true and is changed only by CalculateError, which keeps it in step with
        /// TestItemOfHysteresisError.
        /// </summary>
        bool _HysteresisErrorTestItemPass = true;
        public bool HysteresisErrorTestItemPass
        {
            get
            {
                return this._HysteresisErrorTestItemPass;
            }
            set
            {
                SetPropertyValue(ref this._HysteresisErrorTestItemPass, value, () => this.HysteresisErrorTestItemPass);
            }
        }

        /// <summary>
        /// True only when both MaxReadingErrorStr and MaxHysterisisErrorStr are non-empty after
        /// CalculateError. It keeps its last value when CalculateError returns early on invalid
        /// data.
        /// </summary>
        bool _IsAllValueCalculatedValid = false;
        public bool IsAllValueCalculatedValid
        {
            get
            {
                return _IsAllValueCalculatedValid;
            }
            set
            {
                SetPropertyValue(ref this._IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid");
            }
        }

        /// <summary>
        /// 校验项目的List
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A new list is built on each read, with the base item first and then the
                // hysteresis item; IsPass judges exactly these two.
                return new List<CalibrationRecordTestItemStatus> 
                {
                    TestItemOfBaseError,
                    TestItemOfHysteresisError
                };
            }
        }


        /// <summary>
        /// Hysteresis starts as NotCalibration. Until InitialCalibrationItems enables it from a
        /// HysteresisError setting, CalculateError skips it and IsPass counts it as passing.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return this._TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue(ref this._TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }


        /// <summary>
        /// The base item starts as InCalibration, and InitialCalibrationItems resets it to
        /// InCalibration on every call, so no calibration-item setting switches it off through that
        /// path.
        /// </summary>
        CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get
            {
                return this._TestItemOfBaseError;
            }
            set
            {
                SetPropertyValue(ref this._TestItemOfBaseError, value, "TestItemOfBaseError", true);
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// 将数据赋值到DatabaseBase,处理格式化问题
        /// </summary>
        public override void AssignmentData()
        {
            #region AssignmentData

            // There is nothing to format until InitilizeProfile has built the collection.
            if (this.SourceProcessData == null) return;
            foreach (LOOPSignalIsolatorConverters_SetPointData spData in this.SourceProcessData)
            {
                foreach (LOOPSignalIsolatorConverters_SingleCyclePointData singlePointData in spData.SetPointDataList)
                {
                    double data;

                    // All four numbers are reset to NaN first, so a string that no longer parses
                    // leaves NaN rather than the previous number.
                    singlePointData.DescUUTValue = singlePointData.AscUUTValue = singlePointData.AscRefValue = singlePointData.DescRefValue = double.NaN;
                    data = double.NaN;
                    //支持输入无效值在截位后赋值为NULL
                    if (double.TryParse(singlePointData.AscRefValueStr, out data))
                    {
                        // Only parseable strings are rewritten. The text is replaced by
                        // DecimalDigitsRound.Round with ReferenceDecimalDigits, while the number
                        // keeps the value parsed from the text before rounding. An unparseable
                        // entry stays exactly as typed.
                        singlePointData.AscRefValueStr = DecimalDigitsRound.Round(singlePointData.AscRefValueStr, this.ReferenceDecimalDigits);
                        singlePointData.AscRefValue = data;
                    }

                    if (double.TryParse(singlePointData.DescRefValueStr, out data))
                    {
                        singlePointData.DescRefValueStr = DecimalDigitsRound.Round(singlePointData.DescRefValueStr, this.ReferenceDecimalDigits);
                        singlePointData.DescRefValue = data;
                    }

                    //支持输入无效值在截位后赋值为NULL
                    if (double.TryParse(singlePointData.AscUUTValueStr, out data))
                    {
                        // Device readings are rounded with UUTDecimalDigits, one digit fewer than
                        // the reference columns.
                        singlePointData.AscUUTValueStr = DecimalDigitsRound.Round(singlePointData.AscUUTValueStr, this.UUTDecimalDigits);
                        singlePointData.AscUUTValue = data;
                    }

                    if (double.TryParse(singlePointData.DescUUTValueStr, out data))
                    {
                        singlePointData.DescUUTValueStr = DecimalDigitsRound.Round(singlePointData.DescUUTValueStr, this.UUTDecimalDigits);
                        singlePointData.DescUUTValue = data;
                    }

                    // These error values are not computed here. Only the ones that are numbers get
                    // fresh display strings, so an error that is NaN keeps whatever string it had.
                    if (!double.IsNaN(singlePointData.AscReadingError))
                    {
                        singlePointData.AscReadingErrorStr = DecimalDigitsRound.Round(singlePointData.AscReadingError, this.UUTDecimalDigits);
                    }

                    if (!double.IsNaN(singlePointData.DescReadingError))
                    {
                        singlePointData.DescReadingErrorStr = DecimalDigitsRound.Round(singlePointData.DescReadingError, this.UUTDecimalDigits);
                    }

                    if (!double.IsNaN(singlePointData.HysterisisError))
                    {
                        singlePointData.HysterisisErrorStr = DecimalDigitsRound.Round(singlePointData.HysterisisError, this.UUTDecimalDigits);
                    }


                    // calculate the precent Error
                    double pressureRange = Math.Abs(((LOOPSignalIsolatorConvertersGaugeInfo)this.UUTInfo).OutputUpValue - ((LOOPSignalIsolatorConvertersGaugeInfo)this.UUTInfo).OutputDownValue);
                    // This is the percent of the output span: an error of 0.04 on outputs from 4
                    // to 20 (span 16) gives 0.25. The direct casts above require UUTInfo to be
                    // LOOPSignalIsolatorConvertersGaugeInfo and throw InvalidCastException
                    // otherwise.
                    if (!double.IsNaN(singlePointData.AscReadingError))
                    {
                        singlePointData.AscReadingErrorPercent = (singlePointData.AscReadingError / pressureRange) * 100;
                    }
                    if (!double.IsNaN(singlePointData.DescReadingError))
                    {
                        singlePointData.DescReadingErrorPencent = (singlePointData.DescReadingError / pressureRange) * 100;
                    }
                }
            }
            #endregion;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            #region Initialize

            // Nothing is built without device info. Clear then resets results on whatever
            // SourceProcessData exists before InitilizeProfile replaces it.
            if (this.UUTInfo == null) return;

            Clear();

            LOOPSignalIsolatorConvertersGaugeInfo loopPedInfo = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            // The device digits come from the resolution, and reference entries get one more
            // digit. For example, if GetDataDigits returns 3, the reference columns are rounded to
            // 4.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(loopPedInfo.Resolution); //有自定义校准点List的时候,表格精度暂时无法变化
            ReferenceDecimalDigits = UUTDecimalDigits + 1;


            // Must come after the digits are set, because InitilizeProfile rounds the prefilled
            // reference strings with ReferenceDecimalDigits.
            InitilizeProfile();

            #endregion;
        }

        /// <summary>
        ///     Initilize the profile and Cycles and setpoints
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = true)
        {
            #region InitilizeProfile

            // Discards previous records: a fresh SourceProcessData replaces the old one, so
            // readings already entered are lost on every call.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SourceProcessData = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
            ObservableCollection<LOOPSignalIsolatorConverters_SingleCyclePointData> AllCycleData = new ObservableCollection<LOOPSignalIsolatorConverters_SingleCyclePointData>(); //用于生成每圈的表


            if (this.Profile != null && this.Profile.Points != null)
            {
                // Builds Points.Count times Cycles records. With 3 points and 2 cycles there are 3
                // set-point entries, each with records of CycleIndex 1 and 2, and AllCycleData
                // holds the same 6 record objects. SequenceNumber is the 1-based point position.
                for (int j = 0; j < this.Profile.Points.Count; j++)
                {
                    LOOPSignalIsolatorConverters_SetPointData singlePointData = new LOOPSignalIsolatorConverters_SetPointData(this);

                    for (int i = 0; i < this.Profile.Cycles; i++)
                    {
                        LOOPSignalIsolatorConverters_SingleCyclePointData cyclePointData = new LOOPSignalIsolatorConverters_SingleCyclePointData();
                        cyclePointData.TestData = this;
                        cyclePointData.CycleIndex = i + 1;

                        cyclePointData.SequenceNumber = j + 1;

                        cyclePointData.SetPoint = this.Profile.Points[j].SetPoint;
                        // Both reference strings start as the set point rounded to
                        // ReferenceDecimalDigits, so the reference columns come prefilled; device
                        // readings are not set here.
                        cyclePointData.AscRefValueStr = cyclePointData.DescRefValueStr = DecimalDigitsRound.Round(this.Profile.Points[j].SetPoint, ReferenceDecimalDigits);
                        cyclePointData.CalibrationPoint = this.Profile.Points[j];

                        singlePointData.SetPointDataList.Add(cyclePointData);
                        AllCycleData.Add(cyclePointData);
                    }

                    singlePointData.SetPoint = this.Profile.Points[j].SetPoint;
                    singlePointData.CalibrationPoint = this.Profile.Points[j];
                    this.SourceProcessData.Add(singlePointData);
                }

                //如果是自定义校准点List,在这里初始化Profile会每个校准点setpoint下的SetPointDataList,用于在表格上显示。
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(this.SourceProcessData);

            }

            // Built even when the profile or its points are missing, in which case it groups an
            // empty collection. Grouping on CycleIndex gives one group per cycle, each listing
            // every set point.
            GroupedTestDataList = CreateGroupedTestDataList(AllCycleData, "CycleIndex");

            #endregion;
        }

        /// <summary>
        /// 初始化校准项目
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes isNew as false, so a hysteresis result already at Pass or UnPass is kept when
            // the setting asks for InCalibration.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 清除Testdata的各项结果数据
        /// </summary>
        public override void Clear()
        {
            // 重置检定Testdata各种状态
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Only each set point's own test data is cleared; the summary errors, tolerances and
            // item statuses keep their values.
            NoPassContent = string.Empty;


            // 重置检定具体点列表中的各项测试数据
            if (this.SourceProcessData != null)
                foreach (var spData in this.SourceProcessData)
                    spData.ClearTestData();
        }

        /// <summary>
        /// 数据验证
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // This is the same check CalculateError relies on: at least one set point, each with
            // at least one cycle record, and ValidData true on every record.
            if (!IsValidSensorData()) return false;

            return true;
        }

        /// <summary>
        /// 校验算法
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder sb = new StringBuilder();

            // The tolerance must be set first because CalculateError compares against
            // ToleranceOfBase and ToleranceOfHysteresis. A false here means UUTInfo is not the
            // gauge type, and TestResult and NoPassContent are left unchanged.
            if (!CalculateTolerance())
            {
                return false;
            }

            // Errors are skipped only when both items are NotCalibration; IsPass then sees two
            // NotCalibration statuses and returns Pass.
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration ||
                TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(sb);
            }


            NoPassContent = sb.ToString(); //不合格项
            // TestResult comes from the item statuses, not from the builder text, so an item still
            // InCalibration yields UnPass.
            TestResult = IsPass();

            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        ///  判断 Testdata是通过
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Base Pass with Hysteresis NotCalibration gives Pass, while Base Pass with Hysteresis
            // InCalibration gives UnPass, because InCalibration is not accepted here.
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration)
               ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }


        /// <summary>
        /// 获取不合格项
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// 反序列化后，数据映射（Binding使用）
        /// </summary>
        public override void DataMapping()
        {
            //给PresureReadingData.TestData赋值，在反序列化后只有PressurePointData有值没有轹给TestData
            if (this.SourceProcessData != null)
            {
                foreach (LOOPSignalIsolatorConverters_SetPointData spData in this.SourceProcessData)
                {
                    // Each set point and each of its cycle records gets this instance as TestData
                    // again. The NonSerialized binding fields are not restored by this step.
                    spData.TestData = this;
                    foreach (LOOPSignalIsolatorConverters_SingleCyclePointData pressureData in spData.SetPointDataList)
                        pressureData.TestData = this;
                }
            }
        }

        /// <summary>
        /// 获取单点系列的设定公差范围
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointData.SetPointDataBase spData)
        {
            // No per-point tolerance is supplied here; CalculateError passes ToleranceOfBase
            // straight to each set point instead.
            return double.NaN;
        }


        /// <summary>
        /// 初始化点的校准结果状态
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointData.SetPointDataBase spData) { }//Nothing to do

        /// <summary>
        /// 点数据验证
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointData.SetPointDataBase spData) { return true; }//Nothing to do

        /// <summary>
        /// 点计算
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointData.SetPointDataBase spData) { return true; }//Nothing to do


        /// <summary>
        /// 获得数据校验的状态是否通过
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            // Unlike IsPass, InCalibration counts as acceptable here, so the result is false only
            // when an item is UnPass.
            bool pass = new List<CalibrationRecordTestItemStatus>() 
            { 
                TestItemOfBaseError, 
                TestItemOfHysteresisError
            }.All(b => b == CalibrationRecordTestItemStatus.Pass ||
                         b == CalibrationRecordTestItemStatus.NotCalibration ||
                         b == CalibrationRecordTestItemStatus.InCalibration);

            return pass;
        }

        /// <summary>
        /// Completes empty cycle-1 entries and then copies cycle 1 onto cycles 2 and 3. Cycle 1 is
        /// filled first so those copies see its completed values.
        /// </summary>
        public void PaddingTestData()
        {
            if (this.SourceProcessData == null) return;
            foreach (var setPointData in this.SourceProcessData)
            {

                #region data fill cycle 1
                // loopSetPoint1, loopSetPoint2 and loopSetPoint3 all refer to the same
                // setPointData object.
                LOOPSignalIsolatorConverters_SetPointData loopSetPoint1 = setPointData;
                if (loopSetPoint1.DataCycle1 != null)
                {
                    var cycleData1 = loopSetPoint1.DataCycle1;

                    // The ascending entry wins. If AscRefValueStr has text, it overwrites
                    // DescRefValueStr, so Asc "4.01" and Desc "4.03" both end as "4.01". Only an
                    // empty ascending entry takes the descending text. When both are empty, both
                    // get the set point rounded with UUTDecimalDigits, not ReferenceDecimalDigits.
                    if(!String.IsNullOrEmpty(cycleData1.AscRefValueStr))
                    {
                        cycleData1.DescRefValueStr = cycleData1.AscRefValueStr;
                    }
                    else if(!String.IsNullOrEmpty(cycleData1.DescRefValueStr))
                    {
                        if (String.IsNullOrEmpty(cycleData1.AscRefValueStr))
                        {
                            cycleData1.AscRefValueStr = cycleData1.DescRefValueStr;
                        }
                    }
                    else
                    {
                        cycleData1.AscRefValueStr = cycleData1.DescRefValueStr = DecimalDigitsRound.Round((loopSetPoint1.SetPoint.ToString()),UUTDecimalDigits);
                    }

                    // Device readings follow the same rule, so a non-empty ascending reading
                    // replaces any different descending one.
                    if (!String.IsNullOrEmpty(cycleData1.AscUUTValueStr))
                    {
                        cycleData1.DescUUTValueStr = cycleData1.AscUUTValueStr;
                    }
                    else if (!String.IsNullOrEmpty(cycleData1.DescUUTValueStr))
                    {
                        if (String.IsNullOrEmpty(cycleData1.AscUUTValueStr))
                        {
                            cycleData1.AscUUTValueStr = cycleData1.DescUUTValueStr;
                        }
                    }
                    else
                    {
                        cycleData1.AscUUTValueStr = cycleData1.DescUUTValueStr = DecimalDigitsRound.Round((loopSetPoint1.SetPoint.ToString()), UUTDecimalDigits);
                    }
                }

                #endregion


                #region data fill cycle2

                LOOPSignalIsolatorConverters_SetPointData loopSetPoint2 = setPointData;
                if (loopSetPoint2.DataCycle2 != null)
                {
                    // Each non-empty cycle-1 string overwrites the matching cycle-2 string, so
                    // cycle 2 mirrors cycle 1 wherever cycle 1 has text; empty cycle-1 fields
                    // leave cycle 2 as it was.
                    LOOPSignalIsolatorConverters_SingleCyclePointData cyclePoint1Data = loopSetPoint1.DataCycle1;
                    LOOPSignalIsolatorConverters_SingleCyclePointData cyclePoint2Data = loopSetPoint2.DataCycle2;

                    if (!string.IsNullOrEmpty(cyclePoint1Data.AscRefValueStr))
                    {
                        cyclePoint2Data.AscRefValueStr = cyclePoint1Data.AscRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(cyclePoint1Data.DescRefValueStr))
                    {
                        cyclePoint2Data.DescRefValueStr = cyclePoint1Data.DescRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(cyclePoint1Data.AscUUTValueStr))
                    {
                        cyclePoint2Data.AscUUTValueStr = cyclePoint1Data.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(cyclePoint1Data.DescUUTValueStr))
                    {
                        cyclePoint2Data.DescUUTValueStr = cyclePoint1Data.DescUUTValueStr;
                    }
                }
                #endregion

                #region data fill Cycle3

                LOOPSignalIsolatorConverters_SetPointData loopSetPoint3 = setPointData;
                if (loopSetPoint3.DataCycle3 != null)
                {
                    // Cycle 3 receives the same copy, again taken from cycle 1 rather than from
                    // cycle 2.
                    LOOPSignalIsolatorConverters_SingleCyclePointData cyclePoint1Data = loopSetPoint1.DataCycle1;
                    LOOPSignalIsolatorConverters_SingleCyclePointData cyclePoint3Data = loopSetPoint3.DataCycle3;

                    if (!string.IsNullOrEmpty(cyclePoint1Data.AscRefValueStr))
                    {
                        cyclePoint3Data.AscRefValueStr = cyclePoint1Data.AscRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(cyclePoint1Data.DescRefValueStr))
                    {
                        cyclePoint3Data.DescRefValueStr = cyclePoint1Data.DescRefValueStr;
                    }

                    if (!string.IsNullOrEmpty(cyclePoint1Data.AscUUTValueStr))
                    {
                        cyclePoint3Data.AscUUTValueStr = cyclePoint1Data.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(cyclePoint1Data.DescUUTValueStr))
                    {
                        cyclePoint3Data.DescUUTValueStr = cyclePoint1Data.DescUUTValueStr;
                    }
                }

                #endregion
            }
        }


        /// <summary>
        /// Returns the constant 2 and consults no length or range.
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }


        /// <summary>
        /// 计算检验公差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            #region CalculateTolerance

            // A UUTInfo of any other type returns false, which makes Calculate stop before any
            // error work.
            LOOPSignalIsolatorConvertersGaugeInfo loopPedInfo = this.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            if (loopPedInfo == null) return false;

            //使用需求中的公式计算公差            
            this.ToleranceOfBase = loopPedInfo.FullScaleAccuracy * Math.Abs(loopPedInfo.OutputUpValue - loopPedInfo.OutputDownValue) / 100; //LOOPSignalIsolatorConverters的公差，保证计算的精度
            // The tolerance is a percentage of full scale applied to the output span. For example,
            // 0.5% on a span of 16 gives 0.08, shown as "±0.080" by rounding to 3 digits. The
            // number itself is in output units.
            this.ToleranceOfBaseStr = string.Format("±{0}", DecimalDigitsRound.Round(ToleranceOfBase, 3));

            //使用需求中的公式计算公差            
            this.ToleranceOfHysteresis = ToleranceOfBase;
            // The hysteresis limit equals the base limit. Its text is unsigned and rounded to 3
            // digits, replacing the form the ToleranceOfHysteresis setter wrote one line earlier.
            this.ToleranceOfHysteresisStr = string.Format("{0}", DecimalDigitsRound.Round(ToleranceOfBase, 3));

            return true;
            #endregion
        }

        /// <summary>
        /// 计算出Error
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            #region CalculateError

            // CalculateError leaves the results unchanged when any cycle point fails validation,
            // except that a Pass status goes back to InCalibration.
            if (!IsValidSensorData())
            {
                // UnPass is left as it is, so a failed item stays failed until a later run with
                // valid data judges it again.
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            //FullError/ZeroError
            foreach (var setPointData in this.SourceProcessData)
            {

                // For each set point these calls run in this order. The aggregates below read
                // ThisSetPointMaxValueEoor and ThisSetPointMaxHysteresisError, so they must follow
                // this loop. Per-point passes are judged against ToleranceOfBase for both reading
                // and hysteresis.
                LOOPSignalIsolatorConverters_SetPointData loopSetPointData = setPointData;
                loopSetPointData.Calculate();
                loopSetPointData.GetThisSetPintMaxValueError(this.UUTDecimalDigits);
                loopSetPointData.GetThisPointMaxValueErrorPercent();
                loopSetPointData.GetThisSetPointMaxHysteresisError(this.UUTDecimalDigits);
                loopSetPointData.GetThisSetPointIsPassed(ToleranceOfBase);
                loopSetPointData.GetThisSetPointHysteresisIsPassed(ToleranceOfBase);
            }

            //取值中值最大的一个点
            double maxValueErrorTemp = this.SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            // Max and Min cannot meet an empty collection here, because IsValidSensorData already
            // required at least one set point.
            double minValueErrorTemp = this.SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);

            // Keeps the sign of the larger magnitude. Per-point maxima of 0.03 and -0.05 give
            // -0.05, and equal magnitudes such as 0.05 and -0.05 also give the minimum, -0.05.
            MaxReadingError = Math.Abs(maxValueErrorTemp) > Math.Abs(minValueErrorTemp) ? maxValueErrorTemp : minValueErrorTemp;
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);

            //取最大值最大的一个点
            maxValueErrorTemp = this.SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            minValueErrorTemp = this.SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);

            // The same signed-extreme rule is applied to the per-point hysteresis maxima.
            MaxHysterisisError = Math.Abs(maxValueErrorTemp) > Math.Abs(minValueErrorTemp) ? maxValueErrorTemp : minValueErrorTemp;
            MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);


            //ZeroError用于某些使用零点漂移代替Base的传感器，不使用于LOOPSignalIsolatorConverters
            ZeroError = this.SourceProcessData.OrderBy(s => s.SetPoint).First().ThisSetPointMaxValueEoor;
            ZeroErrorStr = DecimalDigitsRound.Round(ZeroError, UUTDecimalDigits);

            // On equal set points, the earlier entry in SourceProcessData supplies ZeroError and
            // FullError, because OrderBy and OrderByDescending keep the original order for ties.
            FullError = this.SourceProcessData.OrderByDescending(s => s.SetPoint).First().ThisSetPointMaxValueEoor;
            FullErrorStr = DecimalDigitsRound.Round(FullError, UUTDecimalDigits);

            // Depends only on the two strings returned by DecimalDigitsRound.Round being
            // non-empty.
            if (!string.IsNullOrEmpty(this.MaxReadingErrorStr) && !string.IsNullOrEmpty(this.MaxHysterisisErrorStr))
            {
                this.IsAllValueCalculatedValid = true;
            }
            else
            {
                this.IsAllValueCalculatedValid = false;
            }

            // 如果baseErrorTestItem在校验中才判断这一项,如果不是校验中表示已经判断过了
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The boundary passes. With a tolerance of 0.08, a worst error of -0.08 gives Pass
                // and -0.081 gives UnPass, since both sides are compared as absolute values.
                if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfBase))
                {
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                }
                else
                {
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                }
            }


            // Hysteresis is judged only when its item is not NotCalibration.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The limit is used without Math.Abs here, unlike the base check.
                // HysteresisErrorTestItemPass is set together with the status in both branches.
                if (Math.Abs(MaxHysterisisError) > ToleranceOfHysteresis)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorTestItemPass = false;
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorTestItemPass = true;
                }
            }
            #endregion
        }

        public bool IsValidSensorData()
        {
            bool vaild = true;
            // A missing or empty collection, or a set point without records, returns false at
            // once. Otherwise every record is still checked, so ValidData runs on all of them
            // before the combined result is returned.
            if (SourceProcessData == null || SourceProcessData.Count == 0) return false;

            foreach (var singlePointData in SourceProcessData)
            {
                if (singlePointData.SetPointDataList == null || singlePointData.SetPointDataList.Count == 0) return false;

                foreach (LOOPSignalIsolatorConverters_SingleCyclePointData cyclePointData in singlePointData.SetPointDataList)
                    if (!cyclePointData.ValidData()) vaild = false;
            }

            return vaild;
        }



        /// <summary>
        /// 初始化校准项目
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting">CalibrationItem表中符合该SensorType的所有记录</param>

        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            #region InitialCalibrationItems

            CalibrationItem calItem = null;

            // The base item has no setting lookup and is reset on every call.
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            // When no entry has the code HysteresisError, the hysteresis status is left untouched.
            calItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault(); //HysteresisError Calibration Item
            if (calItem != null)
            {
                // Any selected status other than InCalibration is copied through Parse. A
                // NotCalibration setting therefore turns the item off, and CalculateError then
                // skips it.
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // With isNew false, an existing Pass or UnPass survives; any other status,
                    // such as NotCalibration, becomes InCalibration.
                    if (isNew || !(TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass || TestItemOfHysteresisError == CalibrationRecordTestItemStatus.UnPass))
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
            }

            #endregion
        }

        #endregion

        #region Chart ChartPoint

        /// <summary>
        /// Builds chart points from cycle 1 only. Set points are taken first in collection order
        /// with ascending errors as Stroke.Up, then in reverse order with descending errors as
        /// Stroke.Down. Records whose error is NaN are skipped, and every point carries the same
        /// ToleranceOfBase and UUTDecimalDigits. A null or empty input yields an empty collection.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_LOOP_SignalIsolatorConverters_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();

            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                        testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        LOOPSignalIsolatorConverters_SingleCyclePointData data = testData.SourceProcessData[i].DataCycle1;
                        if (data != null)
                        {
                            if (!double.IsNaN(data.AscReadingError))
                            {
                                ChartPoint chartPoint = new ChartPoint();
                                chartPoint.SetPoint = data.SetPoint;
                                chartPoint.Error = data.AscReadingError;
                                chartPoint.ErrorPercent = data.AscReadingErrorPercent;
                                chartPoint.Tolerance = testData.ToleranceOfBase;
                                chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                chartPoint.Stroke = Stroke.Up;

                                chartPointList.Add(chartPoint);
                            }
                        }
                    }
                }

                // Walking the index down from Count - 1 to 0 lists the return stroke from the last
                // set point back to the first; set points 4, 12 and 20 are added as 20, 12 and 4.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                        testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        LOOPSignalIsolatorConverters_SingleCyclePointData data = testData.SourceProcessData[i].DataCycle1;
                        if (data != null)
                        {
                            if (!double.IsNaN(data.DescReadingError))
                            {

                                ChartPoint chartPoint = new ChartPoint();
                                chartPoint.SetPoint = data.SetPoint;
                                chartPoint.Error = data.DescReadingError;
                                chartPoint.ErrorPercent = data.DescReadingErrorPencent;
                                chartPoint.Tolerance = testData.ToleranceOfBase;
                                chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                chartPoint.Stroke = Stroke.Down;

                                chartPointList.Add(chartPoint);
                            }
                        }
                    }
                }
            }


            return chartPointList;
        }

        #endregion
    }
}
