/*
 * Holds the test data, tolerances and pass/fail results for calibrating an instantaneous flowmeter
 * against a profile of set points repeated over several cycles. InitilizeProfile(bool) builds one
 * set-point object per profile point, each holding one single-cycle entry per cycle, plus a flat
 * list of those entries grouped by cycle for display. AssignmentData parses the entered reference
 * and UUT strings into numbers and rounds them. Calculate recomputes the tolerances from the gauge
 * info, runs each set point's own calculations in CalculateError, and takes the largest reading
 * and hysteresis errors. It then marks the base-error and hysteresis items Pass or UnPass, and
 * IsPass combines the two into the overall TestResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
	/// <summary>
	/// Marked serializable: SourceProcessData and the result fields are kept, while the three
	/// view-facing fields marked NonSerialized come back null after binary deserialization.
	/// </summary>
	[Serializable]
    public class Process_FLOW_InstantaneousFlowmeters_TestData : TestDataBase
    {
		/// <summary>
		/// Initialize returns at once unless UUTInfo is already a
		/// FLOWInstantaneousFlowmetersGaugeInfo, so this constructor may leave the profile data
		/// unbuilt.
		/// </summary>
		public Process_FLOW_InstantaneousFlowmeters_TestData() { Initialize(); }
		
		/// <summary>
		/// The base constructor stores the gauge info, profile and accuracy first, so Initialize
		/// can read them when it derives digits and tolerances.
		/// </summary>
		public Process_FLOW_InstantaneousFlowmeters_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
			Initialize();
        }
        
        #region 属性

        /// <summary>
        /// Not serialized; nothing in this class assigns it, so it holds only what outside code
        /// binds here.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<Cal2.DomainModel.Calibration.TestData.Process.ProcessDataTabItem> _BindingProcessData;
        /// <summary>
        /// 绑定到界面的数组
        /// </summary>
        public ObservableCollection<Cal2.DomainModel.Calibration.TestData.Process.ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value, "BindingProcessData");
            }
        }

        /// <summary>
        /// View over the flat single-cycle list grouped by CycleIndex, rebuilt by InitilizeProfile
        /// each time the profile is rebuilt.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        [NonSerialized]
        private Cal2.DomainModel.Calibration.TestData.Process.ProcessDataTabItem _SelectedCycleItem;
        public Cal2.DomainModel.Calibration.TestData.Process.ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set
            {
                SetPropertyValue(ref _SelectedCycleItem, value, "SelectedCycleItem");
            }
        }


        /// <summary>
        /// Serialized master data: one entry per profile point, in profile order, each owning its
        /// per-cycle entries in SetPointDataList.
        /// </summary>
        private ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> _SourceProcessData;
        public ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set
            {
                SetPropertyValue(ref _SourceProcessData, value, "SourceProcessData");                
            }
        }
        
        
        /// <summary>
        /// Set by CalculateError to true once both maximum-error strings are non-empty.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;
		/// <summary>
		/// 是否所有计算结果都计算完毕
		/// </summary>
		public bool IsAllValueCalculatedValid
		{
			get { return _IsAllValueCalculatedValid; }
			set
			{
				SetPropertyValue(ref _IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid");
			}
		}


        /// <summary>
        /// Signed hysteresis error with the largest magnitude across all set points, so its sign is
        /// kept (for example -0.05 rather than 0.03).
        /// </summary>
        private double _MaxHysterisisError;
        public double MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisError, value, "MaxHysterisisError");
            }
        }

        private string _MaxHysterisisErrorStr;

        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisErrorStr, value, "MaxHysterisisErrorStr");
            }
        }


        /// <summary>
        /// Signed reading error with the largest magnitude across all set points, compared against
        /// ToleranceOfBase in CalculateError.
        /// </summary>
        private double _MaxReadingError;
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                SetPropertyValue(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// 基本误差的公差
        /// </summary>
        public double ToleranceOfBase { get; set; }

        /// <summary>
        /// Shown with a ± sign and the output unit; the value is rounded to 3 decimals whatever the
        /// UUT resolution.
        /// </summary>
        private string _ToleranceOfBaseStr;
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfBaseStr, value, "ToleranceOfBaseStr");
            }
        }

        /// <summary>
        /// 滞差的公差
        /// </summary>
        public double ToleranceOfHysteresis { get; set; }
        /// <summary>
        /// Same number as the base tolerance but formatted without the ± sign.
        /// </summary>
        private string _ToleranceOfHysteresisStr;
        public string ToleranceOfHysteresisStr
        {
            get { return _ToleranceOfHysteresisStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisStr, value, "ToleranceOfHysteresisStr");
            }
        }

        /// <summary>
        /// 获取“测试项目”对应的各单选钮状态的列表
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A new list is built on every get, always holding two entries in the order base
                // error, then hysteresis; IsPass checks both.
                List<CalibrationRecordTestItemStatus> testItemstatus = new List<CalibrationRecordTestItemStatus>();
                testItemstatus.Add(this.TestItemOfBaseError);
                testItemstatus.Add(this.TestItemOfHysteresisError);

                return testItemstatus;
            }
        }

        /// <summary>
        /// Starts as NotCalibration, so the hysteresis item is skipped unless
        /// InitialCalibrationItems or the caller switches it on.
        /// </summary>
        private Cal2.MetrologyBase.CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 滞差测试项目
        /// </summary>
        public Cal2.MetrologyBase.CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError",true);
            }
        }
        /// <summary>
        /// Starts as InCalibration; InitialCalibrationItems also resets it to InCalibration every
        /// time it runs.
        /// </summary>
        private Cal2.MetrologyBase.CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 基本误差测试项目
        /// </summary>
        public Cal2.MetrologyBase.CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError",true);
            }
        }      

        /// <summary>
        /// Boolean mirror of TestItemOfBaseError, kept in step by CalculateError.
        /// </summary>
        private bool _BaseErrorTestItemPass = true;
        /// <summary>
        /// 基本误差的超差标志
        /// </summary>
        public bool BaseErrorTestItemPass
        {
            get { return _BaseErrorTestItemPass; }
            set
            {
                SetPropertyValue(ref _BaseErrorTestItemPass, value, () => this.BaseErrorTestItemPass);
            }
        }


        /// <summary>
        /// Boolean mirror of TestItemOfHysteresisError, set only when the hysteresis item is being
        /// calibrated.
        /// </summary>
        private bool _HysteresisErrorTestItemPass = true;
        /// <summary>
        /// 滞差的超差标志
        /// </summary>
        public bool HysteresisErrorTestItemPass
        {
            get { return _HysteresisErrorTestItemPass; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorTestItemPass, value, () => this.HysteresisErrorTestItemPass);
            }
        }
		#endregion
        #region 方法
		#region implement abstract method
		/// <summary>
		/// 赋值
		/// </summary>
		public override void AssignmentData()
		{
            // Walks every set point and every cycle entry; does nothing when no profile data has
            // been built.
            if (SourceProcessData == null) return;
            foreach (FLOWInstantaneousFlowmeters_SetPointData spd in SourceProcessData)
            {
                foreach (FLOWInstantaneousFlowmeters_SingleCyclePointData data in spd.SetPointDataList)
                {
                    // The numbers are reset to NaN first, so a string that fails to parse leaves
                    // NaN rather than a stale value from an earlier pass.
                    data.AscRefValue = data.DescRefValue = data.AscUUTValue = data.DescUUTValue = double.NaN ;

                    double result = double.NaN;
                    // The value is parsed before the string is rounded, so the stored number keeps
                    // full precision while the displayed string shows ReferenceDecimalDigits
                    // decimals.
                    if (double.TryParse(data.AscRefValueStr, out result))
                    {
                        data.AscRefValueStr = DecimalDigitsRound.Round(data.AscRefValueStr,ReferenceDecimalDigits);
                        
                        data.AscRefValue = result;
                    }
                    if (double.TryParse(data.DescRefValueStr, out result))
                    {
                        data.DescRefValueStr = DecimalDigitsRound.Round(data.DescRefValueStr, ReferenceDecimalDigits);
                        
                        data.DescRefValue = result;
                    }
                    // UUT readings are rounded to UUTDecimalDigits, one digit fewer than the
                    // reference values.
                    if (double.TryParse(data.AscUUTValueStr, out result))
                    {
                        data.AscUUTValueStr = DecimalDigitsRound.Round(data.AscUUTValueStr, UUTDecimalDigits);
                        
                        data.AscUUTValue = result;
                    }
                    if (double.TryParse(data.DescUUTValueStr, out result))
                    {
                        data.DescUUTValueStr = DecimalDigitsRound.Round(data.DescUUTValueStr, UUTDecimalDigits);
                        
                        data.DescUUTValue = result;
                    }


                    // Error values come from earlier set-point calculations; only their display
                    // strings are refreshed here, rounded to UUT digits.
                    if (!double.IsNaN(data.HysterisisError))
                    {
                        data.HysterisisErrorStr = DecimalDigitsRound.Round(data.HysterisisError,UUTDecimalDigits);
                    }

                    if (!double.IsNaN(data.AscReadingError))
                    {
                        data.AscReadingErrorStr = DecimalDigitsRound.Round(data.AscReadingError, UUTDecimalDigits);
                    }

                    if (!double.IsNaN(data.DescReadingError))
                    {
                        data.DescReadingErrorStr = DecimalDigitsRound.Round(data.DescReadingError, UUTDecimalDigits);
                    }

                    // The output span of the gauge is the base for percentages; for outputs 4 to
                    // 20 the span is 16.
                    double culturedBase = Math.Abs(((FLOWInstantaneousFlowmetersGaugeInfo)this.UUTInfo).OutputUpValue - ((FLOWInstantaneousFlowmetersGaugeInfo)this.UUTInfo).OutputDownValue);

                    if (!double.IsNaN(data.AscReadingError))
                    {
                        // Percentage of span: an ascending reading error of 0.04 over a span of 16
                        // gives 0.25.
                        data.AscReadingErrorPercent = data.AscReadingError / culturedBase * 100;
                    }

                    if (!double.IsNaN (data.DescReadingError))
                    {
                        data.DescReadingErrorPencent = data.DescReadingError /culturedBase  * 100;
                    }
                }
            }	
		}

		/// <summary>
		/// 初始化测试数据
		/// </summary>
		public override void Initialize()
		{
            // Needs UUTInfo to be the flowmeter gauge info type; otherwise nothing is reset or
            // rebuilt.
            if (UUTInfo == null) 
            {
                return;
            }
			
			FLOWInstantaneousFlowmetersGaugeInfo current = this.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;

            if (current == null)
            {
                return;
            }
            // Clears results and each existing set point's readings before the digits, tolerances
            // and profile are set up again.
            this.Clear();                        
            // The reference values get one more decimal than the UUT: if GetDataDigits returns 2
            // for the resolution, references use 3.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(current.Resolution);
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;

            // 基本误差公差
            this.ToleranceOfBase = Math.Abs(current.FullScaleAccuracy * Math.Abs(current.OutputUpValue - current.OutputDownValue) / 100d);
            // Worked example: full-scale accuracy 0.5 over outputs 4 to 20 gives 0.5 × 16 / 100 =
            // 0.08, shown as ± followed by that value and the unit.
            this.ToleranceOfBaseStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3), current.OutputUnitStr);

            // 滞差公差
            this.ToleranceOfHysteresis = this.ToleranceOfBase;
            this.ToleranceOfHysteresisStr = string.Format("{0}{1}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3), current.OutputUnitStr);
            // CalculateTolerance recomputes the same two tolerances from the same gauge info.
            this.CalculateTolerance();

			// Comes after the digit counts are set, because InitilizeProfile(bool) rounds the
			// reference strings with ReferenceDecimalDigits.
			InitilizeProfile();
		}

		/// <summary>
		/// 清理测试的数据
		/// </summary>
		public override void Clear()
		{
			// Resets the overall result and failure text, then asks each set point to drop its
			// test readings while keeping the profile structure.
			this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
			this.NoPassContent = string.Empty;

            if (SourceProcessData != null)
            {
                foreach (FLOWInstantaneousFlowmeters_SetPointData spd in SourceProcessData) spd.ClearTestData();                
            }            
		}

        /// <summary>
        /// 是合法数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Valid only when every single-cycle entry of every set point passes its own ValidData
            // check.
            if (!IsValidSensorData()) return false;           

            return true;
        }

		/// <summary>
		/// 计算数据
		/// </summary>
		/// <returns></returns>
		public override bool Calculate()
		{
            // The builder is handed to CalculateError, and its text becomes NoPassContent
            // afterwards.
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            // 首先计算公差(根据各种子类的计算规则计算公差)
            if (!this.CalculateTolerance())
            {
                return false;
            }

            // Error calculation runs if at least one of the two items is being calibrated; with
            // both at NotCalibration, IsPass still returns Pass.
            if ((this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
                    || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                   )
            {
                this.CalculateError(noPassContentStringBuilder);
            }

            this.NoPassContent = noPassContentStringBuilder.ToString();
            // TestResult is refreshed from the item statuses after CalculateError may have changed
            // them.
            this.TestResult = this.IsPass();

            return (this.TestResult == CalibrationRecordTestItemStatus.Pass);
        }

		/// <summary>
		/// 测试项目是否合格
		/// </summary>
		/// <returns></returns>
		public override CalibrationRecordTestItemStatus IsPass()
		{
            // Pass only when each item is Pass or NotCalibration; an item still InCalibration
            // makes the result UnPass.
            return (TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration))
                ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
		}

		/// <summary>
		/// 计算不合格的内容
		/// </summary>
		/// <returns></returns>
		public override string GetNoPassItem()
		{
			return this.NoPassContent;
		}

        /// <summary>
        /// 数据重新映射
        /// </summary>
        public override void DataMapping()
        {
            // Points each set point and each cycle entry back to this instance so their own
            // calculations can reach its digits and tolerances.
            if (SourceProcessData != null)
            {
                foreach (FLOWInstantaneousFlowmeters_SetPointData spd in SourceProcessData)
                {
                    spd.TestData = this;
                    foreach (FLOWInstantaneousFlowmeters_SingleCyclePointData point in spd.SetPointDataList) point.TestData = this;
                }
            }
        }

		/// <summary>
		/// 获得单个设定点的公差
		/// </summary>
		/// <param name="spData"></param>
		/// <returns></returns>
		public override double GetSingleSetPointTolerance(SetPointDataBase spData)
		{
			// Per-set-point tolerance is not given here; CalculateError passes ToleranceOfBase and
			// ToleranceOfHysteresis straight to each set point.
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

		public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
		{
            // The override always passes isNew as false, so hysteresis results already marked Pass
            // or UnPass are kept.
            InitialCalibrationItems(false, calItemsSetting);
		}

		public override void InitilizeProfile(bool isInitilizeRefValue)
		{
			// Discards any previous set-point data and rebuilds it from the profile, so earlier
			// readings are lost.
			TestResult = CalibrationRecordTestItemStatus.InCalibration;
			SourceProcessData = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();

			ObservableCollection<FLOWInstantaneousFlowmeters_SingleCyclePointData> points = new ObservableCollection<FLOWInstantaneousFlowmeters_SingleCyclePointData>();
			// 根据协议数构建误差计算项
			if (Profile != null && Profile.Points != null)
			{
				// With 5 profile points and 3 cycles this builds 5 set-point objects and 15 cycle
				// entries; the flat list holds the same 15 entries.
				for (int i = 0; i < Profile.Points.Count; i++)
				{
					FLOWInstantaneousFlowmeters_SetPointData process = new FLOWInstantaneousFlowmeters_SetPointData(this);
					// CycleIndex and SequenceNumber are 1-based: CycleIndex counts cycles and
					// SequenceNumber counts profile points.
					for (int j = 0; j < Profile.Cycles; j++)
					{
						FLOWInstantaneousFlowmeters_SingleCyclePointData data = new FLOWInstantaneousFlowmeters_SingleCyclePointData();
						data.TestData = this;
						data.CycleIndex = j + 1;
						data.SequenceNumber = i + 1;
						// Both the ascending and descending reference values start at the set
						// point, with their strings rounded to ReferenceDecimalDigits.
						data.SetPoint = data.AscRefValue = data.DescRefValue = Profile.Points[i].SetPoint;
						data.AscRefValueStr = data.DescRefValueStr = DecimalDigitsRound.Round(Profile.Points[i].SetPoint,ReferenceDecimalDigits);
						data.CalibrationPoint = Profile.Points[i];
						process.SetPointDataList.Add(data);
						points.Add(data);
					}
					process.SetPoint = Profile.Points[i].SetPoint;
					process.CalibrationPoint = Profile.Points[i];

					SourceProcessData.Add(process);
				}
				// 取整
				Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                // Runs after all set points have been added, so the sequence covers the whole
                // collection in profile order.
                SequencingService.SetCollectionSequence(SourceProcessData);
				
			}
			// Grouping by CycleIndex puts the entries from all set points for one cycle together
			// in the view; with no profile the view is built over an empty list.
			GroupedTestDataList = CreateGroupedTestDataList(points, "CycleIndex");
		}

        /// <summary>
        /// 数据的计算是否通过
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Differs from IsPass: here only UnPass counts as a failure, so items still
            // InCalibration count as passing.
            bool isDataCalcPass = !new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError, TestItemOfHysteresisError }.Any(t => t == CalibrationRecordTestItemStatus.UnPass);

            return isDataCalcPass;
        }

        /// <summary>
        /// 将已经校准过的设定点的数据填充到未校准过的设定点上
        /// </summary>
        public void PaddingTestData()
        {
            // Fills cycle 1's UUT strings from its reference EMF string, then copies cycle 1's UUT
            // strings into cycles 2 and 3.
            if (SourceProcessData == null) return;

            foreach (FLOWInstantaneousFlowmeters_SetPointData spd in SourceProcessData)
            {
                if (spd.DataCycle1 != null)
                {
                    FLOWInstantaneousFlowmeters_SingleCyclePointData spdc1 = spd.DataCycle1;

                    if (!string.IsNullOrEmpty(spdc1.AscRefEMFValueStr))
                    {
                        // The same rounded EMF value becomes both the ascending and descending UUT
                        // reading of cycle 1.
                        spdc1.AscUUTValueStr = spdc1.DescUUTValueStr = DecimalDigitsRound.Round(spdc1.AscRefEMFValueStr,UUTDecimalDigits);
                    }
                }

                if (spd.DataCycle2 != null)
                {
                    // Cycle 1 is handled first in each pass, so cycles 2 and 3 receive the values
                    // just written to it.
                    FLOWInstantaneousFlowmeters_SingleCyclePointData spdc1 = spd.DataCycle1;
                    FLOWInstantaneousFlowmeters_SingleCyclePointData spdc2 = spd.DataCycle2;

                    if (!string.IsNullOrEmpty(spdc1.AscUUTValueStr))
                    {
                        spdc2.AscUUTValueStr = spdc1.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(spdc1.DescUUTValueStr))
                    {
                        spdc2.DescUUTValueStr = spdc1.DescUUTValueStr;
                    }
                }

                if (spd.DataCycle3 != null)
                {
                    FLOWInstantaneousFlowmeters_SingleCyclePointData spdc1 = spd.DataCycle1;
                    FLOWInstantaneousFlowmeters_SingleCyclePointData spdc3 = spd.DataCycle3;

                    // Empty cycle-1 strings are not copied, so values already entered in cycle 3
                    // stay as they are.
                    if (!string.IsNullOrEmpty(spdc1.AscUUTValueStr))
                    {
                        spdc3.AscUUTValueStr = spdc1.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(spdc1.DescUUTValueStr))
                    {
                        spdc3.DescUUTValueStr = spdc1.DescUUTValueStr;
                    }
                }
            }
        }
		#endregion

        /// <summary>
        /// 取得数据的小数位数
        /// </summary>
        /// <returns></returns>
        public int GetDecimalDigitsByLengthAndRange()
        {
            // Returns a fixed 2 whatever the data.
            return 2;
        }


        /// <summary>
        /// 计算公差
        /// </summary>
        /// <returns></returns>
        public bool CalculateTolerance()
        {
            // Both tolerances come from the gauge's full-scale accuracy percent and output span;
            // false only when the gauge info is not the flowmeter type.
            FLOWInstantaneousFlowmetersGaugeInfo current = this.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo;

            if (current == null)
            {
                return false;
            }

            // 基本误差公差
            this.ToleranceOfBase = Math.Abs(current.FullScaleAccuracy  * Math.Abs(current.OutputUpValue - current.OutputDownValue) / 100d);
            this.ToleranceOfBaseStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3), current.OutputUnitStr);

            // 滞差公差
            this.ToleranceOfHysteresis = this.ToleranceOfBase;
            this.ToleranceOfHysteresisStr = string.Format("{0}{1}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3), current.OutputUnitStr);

            return true;
        }

        /// <summary>
        /// 计算误差
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Any invalid or missing reading stops the whole calculation, so maxima and pass flags
            // keep their earlier values; a Pass status goes back to InCalibration.
            if (!this.IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            // Each set point computes its errors, its maximum reading error and percent, its
            // maximum hysteresis error, and its pass flags, in that order.
            foreach (FLOWInstantaneousFlowmeters_SetPointData spd in SourceProcessData)
            {
                spd.Calculate();
                spd.GetThisSetPintMaxValueError(this.UUTDecimalDigits);
                spd.GetThisPointMaxValueErrorPercent();
                spd.GetThisSetPointMaxHysteresisError(this.UUTDecimalDigits);
                spd.GetThisSetPointIsPassed(this.ToleranceOfBase);
                spd.GetThisSetPointHysteresisIsPassed(this.ToleranceOfHysteresis);
            }
            double max = 0;
            double min = 0;

            // MaxReadingError is the signed extreme with the larger magnitude: max 0.03 and min
            // -0.05 give -0.05; on equal magnitudes the minimum is used.
            max = SourceProcessData.Max(t=>t.ThisSetPointMaxValueEoor);
            min = SourceProcessData.Min(t=>t.ThisSetPointMaxValueEoor);
            if (Math.Abs(max)>Math.Abs(min))
            {
                MaxReadingError = max;
            }
            else
            {
                MaxReadingError = min;
            }
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);



           // The same signed-extreme rule picks the maximum hysteresis error.
           max = SourceProcessData.Max(t=>t.ThisSetPointMaxHysteresisError);
           min = SourceProcessData.Min(t=>t.ThisSetPointMaxHysteresisError);
           if (Math.Abs(max)>Math.Abs(min))
           {
               MaxHysterisisError = max;
           }
           else
           {
               MaxHysterisisError = min;
           }
           MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);               

               // Both strings come from DecimalDigitsRound.Round; the flag is cleared if either is
               // empty.
               if (!string.IsNullOrEmpty(MaxReadingErrorStr) && !string.IsNullOrEmpty(MaxHysterisisErrorStr))
               {
                   // 所有计算结果均已得到
                   IsAllValueCalculatedValid = true;
               }
               else
               {
                   IsAllValueCalculatedValid = false;
               }              

             

                  // Strictly greater fails: with tolerance 0.08, an error of -0.08 passes and
                  // -0.081 fails. This item is set without checking for NotCalibration.
                  if (Math.Abs(MaxReadingError) > this.ToleranceOfBase)
                  {
                      // “基本误差项目”被标记为不合格
                      this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                      this.BaseErrorTestItemPass = false;
                  }
                  else
                  {
                      // “基本误差项目”被标记为合格
                      this.TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                      this.BaseErrorTestItemPass = true;
                  }
          
                  // The hysteresis status changes only when the item is being calibrated, so
                  // NotCalibration stays as it is.
                  if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                  if (Math.Abs(MaxHysterisisError) > this.ToleranceOfHysteresis)
                  {
                      // “滞差项目”被标记为不合格
                      this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                      this.HysteresisErrorTestItemPass = false;
                  }
                  else
                  {
                      // “滞差项目”被标记为合格
                      this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                      this.HysteresisErrorTestItemPass = true;
                  }
            
        }

        /// <summary>
        /// 测量值是否合法
        /// </summary>
        public bool IsValidSensorData()
        {
            // An empty set-point list, or any set point with no cycle entries, makes the data
            // invalid at once.
            bool isTrue = true;
            if (SourceProcessData == null || SourceProcessData.Count == 0) return false;

            foreach (FLOWInstantaneousFlowmeters_SetPointData spData in SourceProcessData)
            {
                if (spData.SetPointDataList == null || spData.SetPointDataList.Count == 0) return false;
                foreach (FLOWInstantaneousFlowmeters_SingleCyclePointData pData in spData.SetPointDataList)
                    if (!pData.ValidData())
                    {
                        // Keeps checking the remaining entries after a failure; the result stays
                        // false.
                        isTrue = false;
                    }
            }

            return isTrue;            
        }


        /// <summary>
        /// 初始化校准项目
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Only the setting whose Code is HysteresisError is read; the base-error item is
            // always set to InCalibration.
            CalibrationItem ci = null;

            // 基本误差
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
            
            // 滞差项目
            ci = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();       
            // If the settings have no HysteresisError entry, the current hysteresis status stays
            // as it is.
            if (ci != null)
            {
                if (ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // A new record always resets to InCalibration; otherwise a result already
                    // marked Pass or UnPass is kept.
                    if (isNew ||
                        (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Any status other than InCalibration is taken straight from the setting, for
                    // example NotCalibration to skip the item.
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID);
                }
            }           
           
        }

        /// <summary>
        /// 取得所有的设定点及对应的误差值的集合
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_FLOW_InstantaneousFlowmeters_TestData testData)
        {
            // Builds the chart data from cycle 1 only: an up stroke from the first to the last set
            // point, then a down stroke from the last back to the first.
            ObservableCollection<ChartPoint> newcollection = new ObservableCollection<ChartPoint>();

            if (testData != null && (testData.SourceProcessData != null && testData.SourceProcessData.Count > 0))
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        FLOWInstantaneousFlowmeters_SingleCyclePointData ycptAsc = testData.SourceProcessData[i].DataCycle1;
                        if (ycptAsc!=null)
                        {
                            // Set points whose error is still NaN are left out, so the chart can
                            // have fewer points than the profile.
                            if (!double.IsNaN(ycptAsc.AscReadingError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = ycptAsc.SetPoint;
                                cp.Error = ycptAsc.AscReadingError;
                                cp.ErrorPercent = ycptAsc.AscReadingErrorPercent;
                                // Every point carries the base tolerance, so both strokes are
                                // drawn against the same limit.
                                cp.Tolerance = testData.ToleranceOfBase;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Up;
                                newcollection.Add(cp);
                            }
                        }                        
                    }
                }

                // Walking backwards puts the descending errors after the ascending ones, so the
                // line runs back from the top set point.
                for (int i = testData.SourceProcessData.Count -1 ; i >=0; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        FLOWInstantaneousFlowmeters_SingleCyclePointData ycptDesc = testData.SourceProcessData[i].DataCycle1;
                        if (ycptDesc != null)
                        {
                            if (!double.IsNaN(ycptDesc.DescReadingError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = ycptDesc.SetPoint;
                                cp.Error = ycptDesc.DescReadingError;
                                cp.ErrorPercent = ycptDesc.DescReadingErrorPencent;
                                cp.Tolerance = testData.ToleranceOfBase;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Down;
                                newcollection.Add(cp);
                            }
                        }
                    }
                }
            }           

            return newcollection;
        }
        #endregion
    }
}
