/*
 * Holds and evaluates pressure-switch calibration readings: for each test program point and each
 * cycle it keeps one ISO17025_PressureSwitchSetPointData entry with its set and reset values, and
 * derives set-point deviation, dead band and dead band deviation from them. Initialize builds the
 * entries in point-major order, and the two-index indexer depends on that order; it also groups
 * the entries by sequence number for display. Calculate and CalculateSingleSetPoint fill the
 * per-entry results and then refresh the largest deviations over all entries. The setters of those
 * maxima format display strings in the range unit of UUTInfo, which must be a PressureSwitchInfo.
 * Other members supply repeatability data for uncertainty evaluation, write the largest resulting
 * uncertainty back to UUTInfo, and provide errors and tolerances for historical error comparison.
 */
namespace Cal2.DomainModel.Calibration.TestData
{
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.Uncertainty;
    using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Accuracy;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Localization;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;
    using Cal2.Core.Services;
    using Cal2.DomainModel.Uncertainty.EvaluationDatas;

    /// <summary>
    /// 依据ISO17025-Pressure Switch的测试数据类
    /// </summary>
    [Serializable]
    public class ISO17025_PressureSwitch_TestData: TestDataBase
    {
        #region 属性

        #region 最大设定点偏差

        /// <summary>
        /// Signed deviation of largest magnitude over all entries, as found by
        /// GetMaxSetPointDeviation; its setter keeps MaxSetPointDeviationString in step.
        /// </summary>
        private double _MaxSetPointDeviation;
        /// <summary>
        /// 最大设定点偏差
        /// </summary>
        public double MaxSetPointDeviation
        {
            get
            {
                return _MaxSetPointDeviation;
            }
            set
            {
                // NaN shows as "/". Any other value is rounded to ReferenceDecimalDigits and
                // followed by the range unit, so UUTInfo must be a PressureSwitchInfo before a
                // number is assigned. The display string is updated before the backing field.
                if (double.IsNaN(value))
                    MaxSetPointDeviationString = "/";
                else
                    MaxSetPointDeviationString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits) + ((UUTInfo as PressureSwitchInfo).Range.Unit).ToString();
                _MaxSetPointDeviation = value;
            }
        }

        /// <summary>
        /// Display text for MaxSetPointDeviation; in this class it is written from that property's
        /// setter.
        /// </summary>
        private string _MaxSetPointDeviationString;
        /// <summary>
        /// 最大设定点偏差
        /// </summary>
        public string MaxSetPointDeviationString
        {
            get
            {
                return _MaxSetPointDeviationString;
            }
            set
            {
                this.SetPropertyValue(ref _MaxSetPointDeviationString, value, "MaxSetPointDeviationString");
            }
        }
        #endregion

        #region 最大设定点偏差百分比

        private double _MaxSetPointDeviationPercent;
        /// <summary>
        /// 设定点偏差百分比
        /// </summary>
        public double MaxSetPointDeviationPercent
        {
            get
            {
                return _MaxSetPointDeviationPercent;
            }
            set
            {
                // Percent text uses two decimals with a "%" suffix through GetBindingValue; NaN
                // again shows as "/".
                if (double.IsNaN(value))
                    MaxSetPointDeviationPercentString = "/";
                else
                    MaxSetPointDeviationPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%").ToString();
                this.SetPropertyValue(ref _MaxSetPointDeviationPercent, value, "MaxSetPointDeviationPercent");
            }
        }

        private string _MaxSetPointDeviationPercentString;
        /// <summary>
        /// 最大设定点偏差百分比
        /// </summary>
        public string MaxSetPointDeviationPercentString
        {
            get
            {
                return _MaxSetPointDeviationPercentString;
            }
            set
            {
                this.SetPropertyValue(ref _MaxSetPointDeviationPercentString, value, "MaxSetPointDeviationPercentString");
            }
        }
        #endregion

        #region 最大死区偏差

        private double _MaxDeadBandDeviation;
        /// <summary>
        /// 最大死区偏差
        /// </summary>
        public double MaxDeadBandDeviation
        {
            get
            {
                return _MaxDeadBandDeviation;
            }
            set
            {
                // Same formatting rule as MaxSetPointDeviation: "/" for NaN, otherwise the value
                // rounded to ReferenceDecimalDigits plus the range unit.
                if (double.IsNaN(value))
                    MaxDeadBandDeviationString = "/";
                else
                    MaxDeadBandDeviationString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits) + ((UUTInfo as PressureSwitchInfo).Range.Unit).ToString();
                _MaxDeadBandDeviation = value;
            }
        }

        private string _MaxDeadBandDeviationString;
        /// <summary>
        /// 最大死区偏差
        /// </summary>
        public string MaxDeadBandDeviationString
        {
            get
            {
                return _MaxDeadBandDeviationString;
            }
            set
            {
                this.SetPropertyValue(ref _MaxDeadBandDeviationString, value, "MaxDeadBandDeviationString");
            }
        }
        #endregion

        #region 最大死区偏差百分比

        private double _MaxDeadBandDeviationPercent;
        /// <summary>
        /// 最大死区偏差百分比
        /// </summary>
        public double MaxDeadBandDeviationPercent
        {
            get
            {
                return _MaxDeadBandDeviationPercent;
            }
            set
            {
                // Formatted like MaxSetPointDeviationPercent: two decimals with "%", or "/" for
                // NaN.
                if (double.IsNaN(value))
                    MaxDeadBandDeviationPercentString = "/";
                else
                    MaxDeadBandDeviationPercentString = DecimalDigitsRound.GetBindingValue(value, 2, "%").ToString();
                this.SetPropertyValue(ref _MaxDeadBandDeviationPercent, value, "MaxDeadBandDeviationPercent");
            }
        }

        private string _MaxDeadBandDeviationPercentString;
        /// <summary>
        /// 最大死区偏差百分比
        /// </summary>
        public string MaxDeadBandDeviationPercentString
        {
            get
            {
                return _MaxDeadBandDeviationPercentString;
            }
            set
            {
                this.SetPropertyValue(ref _MaxDeadBandDeviationPercentString, value, "MaxDeadBandDeviationPercentString");
            }
        }
        #endregion

        #region 设定点误差容差

        private double _SetPointTolerance;
        /// <summary>
        /// 设定点误差容差
        /// </summary>
        public double SetPointTolerance
        {
            get
            {
                return _SetPointTolerance;
            }
            set
            {
                // A tolerance of NaN is shown as "/"; any other value is rounded to
                // ReferenceDecimalDigits with the range unit appended.
                if (double.IsNaN(value))
                    SetPointToleranceString = "/";
                else
                    SetPointToleranceString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits) + ((UUTInfo as PressureSwitchInfo).Range.Unit).ToString();
                _SetPointTolerance = value;
            }
        }

        private string _SetPointToleranceString;
        /// <summary>
        /// 设定点误差容差
        /// </summary>
        public string SetPointToleranceString
        {
            get
            {
                return _SetPointToleranceString;
            }
            set
            {
                this.SetPropertyValue(ref _SetPointToleranceString, value, "SetPointToleranceString");
            }
        }
        #endregion

        #region 设定点死区

        private double _SetPointDeadBand;
        /// <summary>
        /// 设定点死区
        /// </summary>
        public double SetPointDeadBand
        {
            get
            {
                return _SetPointDeadBand;
            }
            set
            {
                // Same rule as the other deviation strings: "/" for NaN, otherwise the rounded
                // value in the range unit.
                if (double.IsNaN(value))
                {
                    SetPointDeadBandString = "/";
                }
                else
                {
                    SetPointDeadBandString = DecimalDigitsRound.Round(value, ReferenceDecimalDigits) + ((UUTInfo as PressureSwitchInfo).Range.Unit).ToString();
                }
                _SetPointDeadBand = value;
            }
        }

        private string _SetPointDeadBandString;
        /// <summary>
        /// 设定点死区
        /// </summary>
        public string SetPointDeadBandString
        {
            get
            {
                return _SetPointDeadBandString;
            }
            set
            {
                this.SetPropertyValue(ref _SetPointDeadBandString, value, "SetPointDeadBandString");
            }
        }
        #endregion

        #region 依据ISO17025-Pressure Switch的压力点数据
        /// <summary>
        /// Holds one entry per test program point per cycle, stored point by point: all cycles of
        /// point 1, then all cycles of point 2, and so on. The indexer and the grouping depend on
        /// this order.
        /// </summary>
        private ObservableCollection<ISO17025_PressureSwitchSetPointData> _SourcePressureData;
        /// <summary>
        /// 依据ISO17025-Pressure Switch的压力点数据
        /// </summary>
        public ObservableCollection<ISO17025_PressureSwitchSetPointData> SourcePressureData
        {
            get
            {
                return _SourcePressureData;
            }
            set
            {
                this.SetPropertyValue(ref _SourcePressureData, value, "SourcePressureData");
            }
        }
        #endregion

        #region 选定的压力点数据
        /// <summary>
        /// [NonSerialized] keeps the selection out of binary serialization, so after
        /// deserialization it is null until it is set again.
        /// </summary>
        [NonSerialized()]
        private ISO17025_PressureSwitchSetPointData _SelectedPressureSetPointData;
        /// <summary>
        /// 选定的压力点数据
        /// </summary>
        public ISO17025_PressureSwitchSetPointData SelectedPressureSetPointData
        {
            get
            {
                return _SelectedPressureSetPointData;
            }
            set
            {
                this.SetPropertyValue(ref _SelectedPressureSetPointData, value, "SelectedPressureSetPointData");
            }
        }
        #endregion

        #region 被分组的选定的压力点数据

        /// <summary>
        /// View over SourcePressureData grouped by SequenceNumber and rebuilt by Initialize. It is
        /// also NonSerialized, so after deserialization it is null until it is set again.
        /// </summary>
        [NonSerialized()]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// 被分组的选定的压力点数据
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                this.SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }
        #endregion

        #region 设定点误差是否通过
        /// <summary>
        /// 设定点误差是否符合要求
        /// </summary>
        private bool _IsSetPointErrorPass = true;

        /// <summary>
        /// 设定点误差是否符合要求
        /// </summary>
        public bool IsSetPointErrorPass
        {
            get
            {
                return _IsSetPointErrorPass;
            }
            set
            {
                // Stores the flag and then recomputes IsCalibrationDataPass and its status.
                // Because that call is unconditional, assigning either part flag refreshes the
                // combined status even when the value is unchanged.
                SetPropertyValue(ref _IsSetPointErrorPass, value, "IsSetPointErrorPass");
                SetIsCalibrationDataPass();
            }
        }

        #endregion
        #region 重复性检测值是否通过
        /// <summary>
        /// 重复性检测值是否符合要求
        /// </summary>
        private bool _IsRepeateErrorPass = true;

        /// <summary>
        /// 重复性检测值是否符合要求
        /// </summary>
        public bool IsRepeateErrorPass
        {
            get
            {
                return _IsRepeateErrorPass;
            }
            set
            {
                // Same pattern as IsSetPointErrorPass: store the value, then recombine both part
                // flags.
                SetPropertyValue(ref _IsRepeateErrorPass, value, "IsRepeateErrorPass");
                SetIsCalibrationDataPass();
            }
        }
        #endregion
        #region 所有检测值是否通过

        private bool _isCalibrationDataPass = true;
        /// <summary>
        /// 所有检测值是否通过
        /// </summary>
        public bool IsCalibrationDataPass
        {
            // Starts true because both part flags start true; SetIsCalibrationDataPass recomputes
            // it whenever either part flag is assigned.
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }
        #endregion

        #region 校准结果是否合格和修改的状态

        /// <summary>
        /// 作用：存储校准检测值是否合格的结果
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;

        /// <summary>
        /// 作用：存储用户为修改校准检测值是否合格的结果
        /// </summary>
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            // Starts as Unknown and stays so until a part flag is assigned, which sets Pass or
            // UnPass. Clear puts it back to Unknown.
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true); }
        }
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// The collection is created before Initialize runs, because Initialize clears and fills
        /// SourcePressureData and would fail on a null collection.
        /// </summary>
        public ISO17025_PressureSwitch_TestData(PressureSwitchInfo pGaugeInfo,
            PressureSwitchCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            SourcePressureData = new ObservableCollection<ISO17025_PressureSwitchSetPointData>();
            Initialize();
        }
        #endregion

        #region 重载方法
        /// <summary>
        /// 初始化方法
        /// </summary>
        public override void Initialize()
        {
            PressureSwitchInfo pGaugeInfo = UUTInfo as PressureSwitchInfo;
            // Decimal places come from the UUT resolution, and reference values get one more. For
            // example, if GetDataDigits yields 2 for the resolution, deviations and dead bands are
            // rounded to 3 places.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pGaugeInfo.Resolution);
            this.ReferenceDecimalDigits = UUTDecimalDigits + 1;//参考数据的小数保留位数默认的定义为被校表小数位数+1
            // Clearing first makes Initialize rebuild from scratch instead of appending to earlier
            // entries.
            SourcePressureData.Clear();
            if (Profile != null && Profile.TestProgramPoints != null)
            {
                // The outer loop runs over points and the inner loop over cycles. With 3 points
                // and 2 cycles the entries are (point 1, cycle 1), (1, 2), (2, 1), (2, 2), (3, 1),
                // (3, 2), and CycleIndex and SequenceNumber are 1-based. If Profile or its point
                // list is null, the collection stays empty.
                for (int i = 0; i < Profile.TestProgramPoints.Count; i++)
                {
                    for (int m = 0; m < Profile.Cycles; m++)
                    {
                        ISO17025_PressureSwitchSetPointData spData = new ISO17025_PressureSwitchSetPointData(this, Profile.TestProgramPoints[i]);
                        spData.CycleIndex = m + 1;
                        spData.SequenceNumber = i + 1;
                        spData.ClearTestData();
                        SourcePressureData.Add(spData);
                    }
                }
            }
            // Grouping uses the SequenceNumber property set just above, so all cycles of one point
            // share a group.
            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData,"SequenceNumber");
        }
        /// <summary>
        /// 清除所有记录
        /// </summary>
        public override void Clear()
        {
            // Resets the combined status and removes every entry and the selection. Later
            // calculations see an empty collection until Initialize rebuilds it.
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            SourcePressureData.Clear();
            SelectedPressureSetPointData = null;

        }
        /// <summary>
        ///  检测数据的有效性
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Stops at the first entry whose ValidData returns false; an empty collection counts
            // as valid.
            foreach (ISO17025_PressureSwitchSetPointData item in SourcePressureData)
            {
                if (item.ValidData() == false) return false;
            }
            return true;
        }
        /// <summary>
        /// 给数据模型中的数据赋值到界面绑定的用于显示的属性中
        /// </summary>
        public override void AssignmentData()
        {
            // With a null collection nothing happens; otherwise each entry copies its own data
            // into its display properties.
            if (SourcePressureData == null) return;
            foreach (ISO17025_PressureSwitchSetPointData sp in SourcePressureData)
            {
                sp.AssignmentData();
            }
        }
        /// <summary>
        /// 在校准器或被校设备数据改变时，重新刷新绑定数据
        /// </summary>
        public override void DataToBindingStrings()
        {
            // Same null guard. Each entry then rebuilds its own binding strings, for example after
            // the calibrator or UUT data change.
            if (SourcePressureData == null) return;
            foreach (ISO17025_PressureSwitchSetPointData sp in SourcePressureData)
            {
                sp.DataToBindingStrings();
            }
        }
        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            bool result = true;
            // Passes every entry's calibration point, together with this object, to
            // Profile.RoundSetPoint before any per-entry calculation runs.
            Profile.RoundSetPoint(from t in (IEnumerable<ISO17025_PressureSwitchSetPointData>)this.SourcePressureData select t.CalibrationPoint, this);
            // Every entry is calculated even after one fails, so all results get filled; a single
            // failure makes the overall result false.
            foreach (ISO17025_PressureSwitchSetPointData setpointData in SourcePressureData)
            {
                if (setpointData.Calculate() == false) result = false;
            }
            // The maxima are refreshed once all entries have been calculated.
            GetMaxSetPointDeviation();
            GetMaxDeadBandDeviation();
            // TestResult, which IsPass returns, becomes Pass only when every entry's Calculate
            // returned true.
            this.TestResult = result ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return result;
                
        }
        /// <summary>
        /// 是否通过
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Returns the TestResult set by Calculate. Before any Calculate it holds whatever the
            // base class started with.
            return this.TestResult;
        }
        /// <summary>
        /// 获得没有通过的点
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Always returns an empty string, whatever the entries hold.
            return string.Empty;
        }
        /// <summary>
        /// 处理校准点与检测数据的关系
        /// </summary>
        public override void DataMapping()
        {
            if (SourcePressureData != null)
            {
                // Sets each entry's TestData to this instance. ToList takes a snapshot, so the
                // loop works on a list copy of the collection.
                SourcePressureData.ToList().ForEach(p => p.TestData = this);
            }
        }

        /// <summary>
        /// 得到单个设定点上的容差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PressureSwitchInfo pGuageInfo = UUTInfo as PressureSwitchInfo;
            if (spData is ISO17025_PressureSwitchSetPointData)
            {
                ISO17025_PressureSwitchSetPointData setpointData = spData as ISO17025_PressureSwitchSetPointData;
                // The set point is passed as both arguments of GetTolerance. Other entry types get
                // NaN, and NaN makes every later comparison with a deviation false.
                return pGuageInfo.GetTolerance(setpointData.SetPoint, setpointData.SetPoint);
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// 初始化单个设定点，将所有数据清空
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (spData is ISO17025_PressureSwitchSetPointData)
            {
                ISO17025_PressureSwitchSetPointData setpointData = spData as ISO17025_PressureSwitchSetPointData;
                // Set and reset readings become NaN, which ValidSingleSetPoint treats as not yet
                // recorded, and their display strings become empty.
                setpointData.ResetValue = setpointData.SetValue = double.NaN;
                setpointData.ResetValueString = setpointData.SetValueString = string.Empty;
                setpointData.SetPointTolerance = 
                setpointData.SetPointDeviation = 
                setpointData.SetPointDeviationPercent = 
                setpointData.SetPointDeadBand =
                setpointData.SetPointDeadBandDeviation = double.NaN;
                setpointData.SetPointToleranceString =
                setpointData.SetPointDeviationString =
                setpointData.SetPointDeviationPercentString =
                setpointData.SetPointDeadBandString =
                setpointData.SetPointDeadBandDeviationString =
                setpointData.CalibrationState = string.Empty;
                // The nullable flags return to null, meaning neither valid nor invalid and neither
                // passed nor failed. Entries of any other type are left untouched.
                setpointData.IsValidData =
                setpointData.Passed = null;
                setpointData.TAR = double.NaN;
                setpointData.TARString = "";
            }
        }
        /// <summary>
        /// 单个设定点上的有效性检验
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            if (spData is ISO17025_PressureSwitchSetPointData)
            {
                ISO17025_PressureSwitchSetPointData setpointData = spData as ISO17025_PressureSwitchSetPointData;
                // The set point and both readings must all be non-NaN. For example, a recorded set
                // value with no reset value yet makes the entry invalid. Other types return false
                // without changing anything.
                List<double> all = new List<double>();
                all.Add(setpointData.SetPoint);
                all.Add(setpointData.SetValue);
                all.Add(setpointData.ResetValue);
                // ContainNaN over the three values decides validity, and the outcome is also
                // stored on the entry's IsValidData.
                setpointData.IsValidData = !PressureDataCalculator.ContainNaN(all);
                return setpointData.IsValidData.Value;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 计算单个设定点
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Casts without checks: spData must be an ISO17025_PressureSwitchSetPointData whose
            // CalibrationPoint is a SwitchCalibrationPointInfo, and UUTInfo must be a
            // PressureSwitchInfo.
            ISO17025_PressureSwitchSetPointData setpointData = spData as ISO17025_PressureSwitchSetPointData;
            SwitchCalibrationPointInfo scpInfo = spData.CalibrationPoint as SwitchCalibrationPointInfo;
            PressureSwitchInfo pGuageInfo = UUTInfo as PressureSwitchInfo;
            // All results are computed before the validity check, so an entry with an unrecorded
            // reading still gets values. NaN carries through the subtraction, and the dead band
            // helpers return NaN themselves.
            setpointData.SetPointTolerance = GetSingleSetPointTolerance(spData);//设定点偏差容差

            // The sign follows the switch type: for High it is SetValue minus the set point,
            // otherwise the set point minus SetValue, rounded to ReferenceDecimalDigits. For
            // example, with set point 10.00, a High switch acting at 10.05 gives +0.05, and a
            // non-High switch acting at 9.95 also gives +0.05.
            setpointData.SetPointDeviation = DecimalDigitsRound.RoundDouble45(scpInfo.Type == PressureSwitchSetPointControlType.High ?
                setpointData.SetValue - setpointData.CalibrationPoint.SetPoint :
                setpointData.CalibrationPoint.SetPoint - setpointData.SetValue, ReferenceDecimalDigits);//设定点偏差

            // GetDeadBandValue and GetDeanBandDeviation each repeat the validity check, rewriting
            // IsValidData as they go.
            setpointData.SetPointDeadBand = GetDeadBandValue(spData);//设定点死区
            setpointData.SetPointDeadBandDeviation = GetDeanBandDeviation(spData);//设定点死区偏差

            // Hands the range unit, the set point and the same tolerance as above to
            // CalcReferenceAccuracy.
            CalcReferenceAccuracy(setpointData, pGuageInfo.Range.Unit, setpointData.SetPoint, pGuageInfo.GetTolerance(setpointData.SetPoint, setpointData.SetPoint));

            // The maxima are refreshed on every single-point calculation, so the summary values
            // follow each new reading.
            GetMaxSetPointDeviation();
            GetMaxDeadBandDeviation();
            // An invalid entry returns false here and keeps whatever Passed value and state text
            // it had before.
            if (ValidSingleSetPoint(spData) == false)
            {
                return false;
            }
            else
            {
                // An entry passes only if the absolute deviation is within tolerance and the dead
                // band lies inside its limits (dead band deviation exactly 0). For example, with
                // tolerance 0.1, a deviation of -0.08 with dead band deviation 0 passes, while a
                // deviation of 0.12 fails. A NaN tolerance makes the comparison false, so the
                // entry fails.
                setpointData.Passed = Math.Abs(setpointData.SetPointDeviation) <= setpointData.SetPointTolerance && setpointData.SetPointDeadBandDeviation == 0;
                // Passed was just assigned a bool, so HasValue holds. The state text is the
                // localized pass or fail string.
                if(setpointData.Passed.HasValue)setpointData.CalibrationState = setpointData.Passed.Value ?
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") :
                    LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
                return setpointData.Passed.Value;
            }
        }

        /// <summary>
        /// 获得设定点死区
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public double GetDeadBandValue(SetPointDataBase spData)
        {
            // The dead band is the absolute gap between the set and reset readings, rounded to
            // ReferenceDecimalDigits; for example, set 10.05 and reset 9.80 give 0.25. It is NaN
            // when any of the three values is NaN.
            if (ValidSingleSetPoint(spData) == false)
            {
                return double.NaN;
            }
            else
            {
                ISO17025_PressureSwitchSetPointData setpointData = spData as ISO17025_PressureSwitchSetPointData;

                return Math.Abs(DecimalDigitsRound.RoundDouble45(setpointData.SetValue - setpointData.ResetValue, ReferenceDecimalDigits));

            }
        }

        /// <summary>
        /// 设定点死区偏差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public double GetDeanBandDeviation(SetPointDataBase spData)
        {
            double result = double.NaN;
            if (ValidSingleSetPoint(spData) == false)
            {
                return result;
            }
            else 
            {
                // Recomputes the dead band instead of reading SetPointDeadBand, so this method
                // works even when called on its own.
                double deadbandvalue = GetDeadBandValue(spData);

                ISO17025_PressureSwitchSetPointData setpointData = spData as ISO17025_PressureSwitchSetPointData;
                SwitchCalibrationPointInfo scpInfo = spData.CalibrationPoint as SwitchCalibrationPointInfo;

                // The result is zero inside [DeadBandMin, DeadBandMax], the negative shortfall
                // below the range and the positive excess above it. For example, with limits 0.20
                // to 0.50, a dead band of 0.15 gives -0.05, 0.60 gives +0.10 and 0.30 gives 0.
                if (deadbandvalue >= scpInfo.DeadBandMin && deadbandvalue <= scpInfo.DeadBandMax)
                    result = Math.Round(0d, ReferenceDecimalDigits);
                else if (deadbandvalue < scpInfo.DeadBandMin)
                    result = Math.Round(deadbandvalue - scpInfo.DeadBandMin, ReferenceDecimalDigits);
                else if (deadbandvalue > scpInfo.DeadBandMax)
                    result = Math.Round(deadbandvalue - scpInfo.DeadBandMax, ReferenceDecimalDigits);
                return result;
            }
        }
        #endregion

        #region 其他方法

        #region 获得测试数据
        /// <summary>
        /// 获得测试数据
        /// </summary>
        /// <param name="cycleIndex">循环数</param>
        /// <param name="pointIndex">校准点的序号</param>
        /// <returns></returns>
        public ISO17025_PressureSwitchSetPointData this[int cycleIndex,int pointIndex]
        {
            get
            {
                // cycleIndex and pointIndex are zero-based, unlike the 1-based CycleIndex and
                // SequenceNumber stored on entries, and the position is pointIndex × Cycles +
                // cycleIndex. For example, with 2 cycles, [1, 2] is entry 5, the second cycle of
                // the third point. Indexes at or beyond the profile's counts read as null.
                if (cycleIndex < Profile.Cycles && pointIndex < Profile.TestProgramPoints.Count)
                    return SourcePressureData[pointIndex * Profile.Cycles + cycleIndex];
                else
                    return null;

            }
            set
            {
                // Writes at or beyond the profile's counts are ignored.
                if (cycleIndex < Profile.Cycles && pointIndex < Profile.TestProgramPoints.Count)
                    SourcePressureData[pointIndex * Profile.Cycles + cycleIndex] = value;
            }
        }
        #endregion

        #region 最大设定点偏差

        /// <summary>
        /// 最大设定点偏差
        /// </summary>
        public void GetMaxSetPointDeviation()
        {
            // Reset to 0 first, so when no entries match, the maximum stays 0 and its string shows
            // 0 in the range unit.
            MaxSetPointDeviation = 0;
            // Entries are matched by their calibration point's SequenceNumber, from 1 to
            // Profile.Points.Count; points with no entries are skipped.
            for (int i = 1; i <= Profile.Points.Count; i++)
            {
                double deviation = 0;
                ObservableCollection<ISO17025_PressureSwitchSetPointData> sameTestPointList = new ObservableCollection<ISO17025_PressureSwitchSetPointData>(SourcePressureData.Where(t => t.CalibrationPoint.SequenceNumber == i));
                if (sameTestPointList == null || sameTestPointList.Count == 0)
                {
                    continue;
                }
                // Keeps the signed value of largest magnitude; for example, -0.03 and +0.02 give
                // -0.03. A NaN deviation never wins the comparison, so a point whose entries are
                // all NaN gets 0.
                foreach (ISO17025_PressureSwitchSetPointData temp in sameTestPointList)
                {
                    if (Math.Abs(temp.SetPointDeviation) > Math.Abs(deviation))
                    {
                        deviation = temp.SetPointDeviation;
                    }
                }
                // Every cycle of the point receives the point's maximum.
                sameTestPointList.ToList().ForEach(p => p.MaxSetPointDeviation = deviation);
                if (Math.Abs(MaxSetPointDeviation) < Math.Abs(deviation)) MaxSetPointDeviation = deviation;
            }
            // Expressed as a percentage of the range span; for example, -0.03 over a 0 to 1 range
            // gives -3%.
            MaxSetPointDeviationPercent = MaxSetPointDeviation / System.Math.Abs((UUTInfo as PressureSwitchInfo).Range.Up.P - (UUTInfo as PressureSwitchInfo).Range.Down.P) * 100;
        }
        #endregion

        #region 最大死区偏差
        /// <summary>
        /// 最大死区偏差
        /// </summary>
        public void GetMaxDeadBandDeviation()
        {
            MaxDeadBandDeviation = 0;
            // Loops over points 1 to Profile.Points.Count and matches entries the same way as the
            // set-point maximum.
            for (int i = 1; i <= Profile.Points.Count; i++)
            {
                double deviation = 0;
                ObservableCollection<ISO17025_PressureSwitchSetPointData> sameTestPointList = new ObservableCollection<ISO17025_PressureSwitchSetPointData>(SourcePressureData.Where(t => t.CalibrationPoint.SequenceNumber == i));
                if (sameTestPointList == null || sameTestPointList.Count == 0)
                {
                    continue;
                }
                foreach (ISO17025_PressureSwitchSetPointData temp in sameTestPointList)
                {
                    // Keeps the signed dead band deviation of largest magnitude; NaN values are
                    // ignored and 0 stays when none exceeds it.
                    if (Math.Abs(temp.SetPointDeadBandDeviation) > Math.Abs(deviation))
                    {
                        deviation = temp.SetPointDeadBandDeviation;
                    }
                }
                // Each cycle of the point stores the point's maximum dead band deviation.
                sameTestPointList.ToList().ForEach(p => p.MaxDeadBandDeviation = deviation);


                if (Math.Abs(MaxDeadBandDeviation) < Math.Abs(deviation)) MaxDeadBandDeviation = deviation;
            }
            // For example, a +0.10 maximum over a 0 to 10 range gives +1%.
            MaxDeadBandDeviationPercent = MaxDeadBandDeviation / System.Math.Abs((UUTInfo as PressureSwitchInfo).Range.Up.P - (UUTInfo as PressureSwitchInfo).Range.Down.P) * 100;
        }
        #endregion



        #region 为各检测值是否通过赋值

        /// <summary>
        /// 设置所有的检测值是否通过状态
        /// </summary>
        public void SetIsCalibrationDataPass()
        {
            // The combined flag is the AND of both part flags, and its status is set to Pass or
            // UnPass to match.
            IsCalibrationDataPass = IsSetPointErrorPass && IsRepeateErrorPass;
            if (IsCalibrationDataPass) IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }
        #endregion
        #endregion


        #region 获得重复性评估所需数据
        /// <summary>
        /// 获得设定点误差评估所需数据。
        /// </summary>
        /// <param name="setpoint">校准点</param>
        /// <param name="setpointUnit">校准点单位</param>
        /// <param name="uncertaintyUnit">不确定度单位</param>
        /// <param name="setpointIndex">序号</param>
        /// <param name="dataSourceTypeID">数据来源方式</param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // A null or empty collection yields an empty result with no group.
            if (SourcePressureData == null || SourcePressureData.Count == 0) return result;

            // Entries are matched by exact equality of their calibration point's set point, so
            // every cycle of that point contributes one value.
            List<ISO17025_PressureSwitchSetPointData> lst = SourcePressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();
            SingleGroupRepeatabiletyData singleGroup = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, lst.Count, UUTDecimalDigits);
            singleGroup.Datas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();
            for (int i = 0; i < lst.Count; i++)
            {
                // The repeatability value is the midpoint of the two switching readings. For
                // example, set 10.05 and reset 9.80 give 9.925 before rounding to
                // UUTDecimalDigits, and the result is then converted from setpointUnit into
                // uncertaintyUnit.
                double value = (lst[i].SetValue + lst[i].ResetValue) / 2.0;
                value = DecimalDigitsRound.RoundDouble45(value, UUTDecimalDigits);
                singleGroup.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(value, setpointUnit), MetrologyBase.PressureUnit.Parse(uncertaintyUnit)).P });
            }
            result.Add(singleGroup);
            result = SequencingService.SetCollectionSequence(result);
            return result;
        }

        /// <summary>
        /// 获得差动间隙重复性评估所需数据。
        /// </summary>
        /// <param name="setpoint">校准点</param>
        /// <param name="setpointUnit">校准点单位</param>
        /// <param name="uncertaintyUnit">不确定度单位</param>
        /// <param name="setpointIndex">序号</param>
        /// <param name="dataSourceTypeID">数据来源方式</param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Same empty-input rule and set-point matching as the set-point deviation data.
            if (SourcePressureData == null || SourcePressureData.Count == 0) return result;

            List<ISO17025_PressureSwitchSetPointData> lst = SourcePressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();
            SingleGroupRepeatabiletyData singleGroup = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, lst.Count, UUTDecimalDigits);
            singleGroup.Datas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();
            for (int i = 0; i < lst.Count; i++)
            {
                // Here the value is the gap between the readings; for example, 10.05 and 9.80 give
                // 0.25, which is then rounded and converted like the set-point data.
                double value = Math.Abs(lst[i].SetValue - lst[i].ResetValue);
                value = DecimalDigitsRound.RoundDouble45(value, UUTDecimalDigits);
                singleGroup.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = UUTDecimalDigits, Value = MetrologyBase.Pressure.ConvertTo(new MetrologyBase.Pressure(value, setpointUnit), MetrologyBase.PressureUnit.Parse(uncertaintyUnit)).P });
            }
            result.Add(singleGroup);
            result = SequencingService.SetCollectionSequence(result);
            return result;
        }
        #endregion


        #region 不确定(差动间隙)模型
        /// <summary>
        /// 获得对应的不确定度类型的相应如型ID
        /// </summary>
        /// <returns></returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Model IDs are read from the first entry only. A null or empty collection yields
            // null, and any other item type yields an empty string.
            if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                return SourcePressureData?.FirstOrDefault()?.DifferentialGapUncertaintyModelID;
            else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                return SourcePressureData?.FirstOrDefault()?.SetPointUncertaintyModelID;
            else
                return string.Empty;

        }

        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="uRecord">不确定度评估记录</param>
        /// <param name="calibrationItemType"></param>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {

            PressureRange pr;
            // If the range string does not parse, nothing changes. The parsed range unit is the
            // unit every uncertainty is converted into.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out pr)) return;
            ObservableCollection<ISO17025_PressureSwitchSetPointData> items = SourcePressureData;
            if (uRecord != null)
            {
                foreach (var item in items)
                {
                    if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                    {
                        // Record data is matched by exact set-point equality; entries with no
                        // match keep their earlier uncertainty.
                        var v = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                        if (v != null)
                        {
                            // The expanded uncertainty is converted from the record's unit into
                            // the range unit and stored with its inclusion factor and model ID.
                            MetrologyBase.Pressure u2 = new MetrologyBase.Pressure(v.ExpandedUncertainty, v.UncertaintyUnit);
                            item.DifferentialGapUncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(Pressure.ConvertTo(u2, pr.Unit), v.InclusionFactor, string.Empty);
                            item.DifferentialGapUncertaintyModelID = v.EvaluationModel.ID;
                        }
                    }
                    if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                    {
                        var v = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                        if (v != null)
                        {
                            MetrologyBase.Pressure u2 = new MetrologyBase.Pressure(v.ExpandedUncertainty, v.UncertaintyUnit);
                            item.SetPointUncertainty = new Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty(Pressure.ConvertTo(u2, pr.Unit), v.InclusionFactor, string.Empty);
                            item.SetPointUncertaintyModelID = v.EvaluationModel.ID;
                        }
                    }
                }
                // The largest set-point uncertainty is compared with the largest differential-gap
                // uncertainty, and the larger one's strings go to UUTInfo. For example, 0.02
                // against 0.05 picks the differential gap. Uncertainties stored earlier for the
                // other item type also take part.
                var us =from p in items where p.SetPointUncertainty != null select p.SetPointUncertainty;
                var up =from p in items where p.DifferentialGapUncertainty != null select p.DifferentialGapUncertainty;
                var u1=us.OrderByDescending(x => x.Uncertainty.Value).FirstOrDefault();
                var u2Max=up.OrderByDescending(x =>x.Uncertainty.Value).FirstOrDefault();

                // Nulls are dropped, so one kind may be absent. If both are absent, ru is null and
                // UUTInfo keeps its previous strings.
                SetPointUncertainty ru = (new List<SetPointUncertainty>() { u1, u2Max }).Where(p => p != null).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (ru != null)
                {
                    this.UUTInfo.Uncertainty = ru.UncertaintyString;
                    this.UUTInfo.EUncertainty = ru.EUncertaintyString;
                }
            }
        }
        #endregion




        #region 不确定度模型
        /// <summary>
        /// 获得不确定度数据。
        /// </summary>
        /// <param name="calibrationItemType"></param>
        /// <returns></returns>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Both supported item types return every entry as SetPointDataBase; any other type
            // gets null.
            if (UncertaintyCalibrationItemType.SetPointDeviation == calibrationItemType)
            {
                var temp = SourcePressureData;
                if(temp == null)
                {
                    return null;
                }
                else
                {
                    var v = temp.Select(t => t as SetPointDataBase);
                    if(v == null)
                    {
                        return null;
                    }
                    else
                    {
                        return v.ToList();
                    }
                }
            }
            else if (UncertaintyCalibrationItemType.DifferentialGap == calibrationItemType)
            {
                var temp = SourcePressureData;
                if (temp == null)
                {
                    return null;
                }
                else
                {
                    var v = temp.Select(t => t as SetPointDataBase);
                    if (v == null)
                    {
                        return null;
                    }
                    else
                    {
                        return v.ToList();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 设置不确定度。
        /// </summary>
        /// <param name="udics">SetPointData之上用于拥有不确定度</param>
        /// <param name="calibrationItemType">不确定度类型，表示这个不确定度用户NA的检测还是WA的检测</param>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            // A null or empty dictionary changes nothing, including UUTInfo.
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var key in udics.Keys)
                {
                    if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                    {
                        // Keys of other types are skipped, and the dictionary's uncertainty is
                        // stored as given, with no unit conversion.
                        ISO17025_PressureSwitchSetPointData fm = key as ISO17025_PressureSwitchSetPointData;
                        if (fm != null)
                        {
                            fm.SetPointUncertainty = udics[key];
                        }
                    }
                    else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                    {
                        ISO17025_PressureSwitchSetPointData fm = key as ISO17025_PressureSwitchSetPointData;
                        if (fm != null)
                        {
                            fm.DifferentialGapUncertainty = udics[key];
                        }
                    }
                }
                // Uses the same largest-value choice as the record overload, over all entries of
                // both kinds.
                var u00 = from p in SourcePressureData where p.SetPointUncertainty != null  select p.SetPointUncertainty;
                var u1 = u00.OrderByDescending(x => x.Uncertainty.Value).FirstOrDefault();
                var u01 = from p in SourcePressureData where p.DifferentialGapUncertainty != null select p.DifferentialGapUncertainty;
                var u2 = u01.OrderByDescending(x => x.Uncertainty.Value).FirstOrDefault();
                SetPointUncertainty ru = (new List<SetPointUncertainty>() { u1, u2 }).Where(p => p != null).OrderByDescending(p =>p.Uncertainty.Value).FirstOrDefault();
                if (ru != null)
                {
                    this.UUTInfo.Uncertainty = ru.UncertaintyString;
                    this.UUTInfo.EUncertainty = ru.EUncertaintyString;
                }
            }
        }

        #endregion

        #region 获取压力开关历史误差的数据
        /// <summary>
        /// 获取历史误差的数据
        /// </summary>
        /// <param name="record">用于比较的记录</param>
        /// <returns></returns>
        public override Dictionary<HistoricalError.TestItemType, List<Cal2.DomainModel.HistoricalError.HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Keeps one entry per calibration point: the one with the highest signed
            // SetPointDeviation, not the largest magnitude. For example, -0.05 and +0.02 pick
            // +0.02. NaN sorts below every number, so a NaN entry is picked only when all of the
            // point's entries are NaN.
            return GetHistoricalErrorDataInternal(record, SourcePressureData.GroupBy(a => a.CalibrationPoint).ToDictionary(a => a.Key, a => a.ToList())
                .Select(a => a.Value.OrderByDescending(_2 => _2.SetPointDeviation).FirstOrDefault())
                .ToList().Cast<SetPointDataBase>());
        }

        /// <summary>
        /// 获取当前活跃的历史误差类型
        /// </summary>
        /// <returns></returns>
        protected override List<HistoricalError.TestItemType> GetTestItemType()
        {
            // Adds set-point deviation and dead band to the item types returned by the base.
            List<HistoricalError.TestItemType> types = base.GetTestItemType();
            types.Add(HistoricalError.TestItemType.SetPointDeviation);
            types.Add(HistoricalError.TestItemType.DeadBand);
            return types;
        }

        /// <summary>
        /// 通过误差类型获取误差容差值
        /// </summary>
        /// <param name="dataBase">当前点</param>
        /// <param name="type">误差类型</param>
        /// <returns></returns>
        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, HistoricalError.TestItemType type)
        {
            // Entries of other classes go straight to the base tolerance.
            ISO17025_PressureSwitchSetPointData data = dataBase as ISO17025_PressureSwitchSetPointData;
            if (data != null)
            {
                ToleranceValue tolerance = new ToleranceValue();
                switch (type)
                {
                    case HistoricalError.TestItemType.SetPointDeviation:
                        // Set-point deviation limits are symmetric; for example, tolerance 0.1
                        // gives -0.1 to +0.1.
                        tolerance.SetSingleToleranceValue(0 - data.SetPointTolerance, data.SetPointTolerance);
                        return tolerance;
                    case HistoricalError.TestItemType.DeadBand:
                        // Dead band is checked against its own absolute limits, not against a
                        // deviation. Without switch point info, a ToleranceValue with no limits
                        // set is returned.
                        SwitchCalibrationPointInfo pointInfo = data.CalibrationPoint as SwitchCalibrationPointInfo;
                        if (pointInfo != null)
                        {
                            tolerance.SetSingleToleranceValue(pointInfo.DeadBandMin, pointInfo.DeadBandMax);
                        }
                        return tolerance;
                }
            }
            // Other item types fall through to the base implementation.
            return base.GetErrorToleranceByType(dataBase, type);
        }

        /// <summary>
        /// 设定点偏差误差
        /// </summary>
        /// <param name="dataBase"></param>
        /// <returns></returns>
        protected override ErrorResult GetSetPointDeviationError(SetPointDataBase dataBase)
        {
            var data = dataBase as ISO17025_PressureSwitchSetPointData;
            if (data != null)
                return new ErrorResult(data.SetPointDeviation, data.SetPointDeviationPercent);
            // The NaN return relies on a conversion from double to ErrorResult.
            return double.NaN;
        }

        /// <summary>
        /// 设定点死区误差
        /// </summary>
        /// <param name="dataBase"></param>
        /// <returns></returns>
        protected override ErrorResult GetDeadBandError(SetPointDataBase dataBase)
        {
            var data = dataBase as ISO17025_PressureSwitchSetPointData;
            // Reports the dead band width itself, not its deviation, with NaN in place of a
            // percentage.
            if (data != null)
                return new ErrorResult(data.SetPointDeadBand, double.NaN);
            return double.NaN;
        }
        #endregion
    }
}
