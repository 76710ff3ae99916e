/*
 * Holds the calibration data for a temperature switch, built around one switch test item that
 * carries the set-point deviation and differential gap results. The constructor builds that item
 * from the calibration settings and then sets decimal digits from the instrument resolution. The
 * profile methods pass set points down to the item. Calculate clears old results, runs the item's
 * calculation, keeps the failure text and sets the overall verdict. Calculate, AssignmentData,
 * DataMapping and ConvertToSymmetricPressureData use TestItemOfSwitch without a null check, so
 * they depend on InitialCalibrationItems having run first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using System.Linq.Expressions;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures {
	/// <summary>
	/// Temperature switch校验项目数据
	/// </summary>
	[Serializable]
	public class TemperatureSwitchTestData : TemperatureTestData {		
		/// <summary>
		/// The order matters: InitializeDecimalDigits calls
		/// TestItemOfSwitch.InitializeDecimalDigits, so the switch item must be created first or
		/// that call would throw.
		/// </summary>
		public TemperatureSwitchTestData( UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting ) : base( uutInfo, profile ) { 
			// 构造校验项
			InitialCalibrationItems(calItemsSetting);

			// 初始化后处理
			Initialize( );
		}
	
		#region 校验关键子项

		public override ObservableCollection<TestItemBase> TestItems {
			get {
				// A new one-element collection is built on every read, so adding to it does not
				// change this test data. The status checks in Calculate and IsValidData only ever
				// see the switch item.
				return new ObservableCollection<TestItemBase> { TestItemOfSwitch };
			}
		}

		public override ObservableCollection<TestItemBase> VisualTestItems {
			get {
				// No visual inspection items exist for a switch, so this is always a new empty
				// collection.
				return new ObservableCollection<TestItemBase>();
			}
		}
		
		private TemperatureSwitchTestDataItem _TestItemOfSwitch;
		/// <summary>
		/// 校验关键子项 SwitchTestItem
		/// </summary>
		public TemperatureSwitchTestDataItem TestItemOfSwitch {
			get { return _TestItemOfSwitch; }
			set { SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch); }
		}
		#endregion
		
		#region 数据相关的方法

		/// <summary>
		/// 根据设定信息，初始化校验项(实例化)
		/// </summary>
		/// <param name="calItemsSetting"></param>
		public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting) {
			// 获取当前温度传感器需要校验的项目及其方法			
			ObservableCollection<CalibrationItem> curCalItemsSetting = GetCurrentCalItemsSetting(calItemsSetting);
			
			// 开关校验项
			if (TestItemOfSwitch == null)
				TestItemOfSwitch = new TemperatureSwitchTestDataItem(this);

			// A checked item keeps its existing result objects and re-initializes them with the
			// current settings.
			if (TestItemOfSwitch.IsCheck) {
				if (TestItemOfSwitch.TestItemOfSetPointError == null)
					TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
			
				TestItemOfSwitch.TestItemOfSetPointError.Initialize(curCalItemsSetting, true);

				if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
					TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");

				TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(curCalItemsSetting, true);
			} else {
				// An unchecked item gets fresh result objects, which drops any earlier results.
				TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
				TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
			}
		}

		#endregion

		#region 初始化后的处理

		/// <summary>
		/// 初始化后的处理
		/// </summary>
		public override void Initialize( ) {
			//根据 CheckCalculationItem中的数据，设置小数位数。
			InitializeDecimalDigits( );
		}

		/// <summary>
		/// InitilizeProfile  将校验方案中的相关信息，初始到TestData中的各个TestItem
		/// </summary>
		/// <param name="profile"></param>
		public override void InitilizeProfile( CalibrationProfileBase profile ) {
			if (profile == null)
				return;
			// A null profile returns before this line, so Profile stays unchanged.
			Profile = profile;

			if (TestItemOfSwitch != null)
				TestItemOfSwitch.Initialize(profile);
		}

		/// <summary>
		/// 将对应的校验方案中的校验点数据更新到TestData的各个校验项中，一般在自动校验时调用
		/// </summary>
		/// <param name="profile"></param>
		public override void UpdateProfile(TemperatureCalibrationProfile profile) {
			// As in InitilizeProfile, a null profile leaves Profile and the item untouched.
			if (profile == null)
				return;
			Profile = profile;

			if ( TestItemOfSwitch != null )
				TestItemOfSwitch.Update(profile);			
		}
		
		/// <summary>
		/// 获取每个仪表示值的小数位数
		/// </summary>
		public override void InitializeDecimalDigits() {
			// If the UUT info is not a TemperatureSwitchInfo, the method returns early and leaves
			// both digit counts and the item's digits as they were.
			var uutInfo = UUTInfo as TemperatureSwitchInfo;
			if (uutInfo == null)
				return;

			// For example, if GetDataDigits gives 1 for a resolution of 0.1, UUTDecimalDigits
			// becomes 2.
			UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution) + 1;//仪表分辨力小数位 + 1位；
			// The temperature display uses the same precision as the UUT reading.
			UUTDecimalDigits_T = UUTDecimalDigits;

			TestItemOfSwitch.InitializeDecimalDigits();
		}

		#endregion

		#region 数据计算

		/// <summary>
		/// 计算不确定度结果，并返回计量确认数据是否有效的结论。
		/// </summary>
		/// <returns></returns>
		public override  bool Calculate() {
			StringBuilder stringBuilder = new StringBuilder();

			// Resetting first sets TestResult to InCalibration and empties NoPassContent, so a
			// result from an earlier run cannot survive this one.
			ClearResultData();

			// The item adds its failure descriptions to the builder, and the builder is then kept
			// as NoPassContent.
			TestItemOfSwitch.Calculate(stringBuilder);

			NoPassContent = stringBuilder.ToString();

			// An item that was not calibrated counts as valid. A switch item with status
			// NotCalibration therefore still gives an overall Pass.
			bool IsValidDataResult = TestItems.All(t => ( t.TestItemStatus == CalibrationRecordTestItemStatus.Pass )
				|| ( t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration ) );

			if ( IsValidDataResult ) {
				TestResult = CalibrationRecordTestItemStatus.Pass;
			} else {
				TestResult = CalibrationRecordTestItemStatus.UnPass;
			}

			return IsValidDataResult;
		}

		/// <summary>
		/// 计算每个点的校验结果是否合格一次性显示给操作员。
		/// </summary>
		/// <returns></returns>
		public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder) {
			// Unlike Calculate, this does not clear earlier results and leaves TestResult and
			// NoPassContent alone. The failure text goes into the caller's builder so that all
			// points can be reported together.
			TestItemOfSwitch.Calculate(noPassContentStringBuilder);

			return (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass)
				 || (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
		}

		#endregion

		#region 数据处理方法

		/// <summary>
		/// 清除计算结果，重新计算
		/// </summary>
		public override void Clear() {		
			// Clear calls the item's ClearData, while ClearResultData below calls the item's
			// ClearResultData. Both skip the item when it is unchecked.
			TestResult = CalibrationRecordTestItemStatus.InCalibration;
			NoPassContent = string.Empty;


			if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck) {
				TestItemOfSwitch.ClearData();
			}
		}

		/// <summary>
		/// 清除计算结果，保留设置的校验选项，重新计算
		/// </summary>
		public override void ClearResultData() {			
			TestResult = CalibrationRecordTestItemStatus.InCalibration;
			NoPassContent = string.Empty;
			if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck) {
				TestItemOfSwitch.ClearResultData();
			}
		}

		/// <summary>
		/// 判断校验结果是否合格，合格返回true；只用于 optionDlg. 
		/// </summary>
		/// <returns>合格返回true</returns>
		public override bool IsValidData() {
			// With only one test item, this means the data is invalid when the switch item was
			// never calibrated.
			if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
				return false;

			if (!GetIsVisualTestItemPass())
				return true;

			// The final verdict comes from the switch item's own validity check.
			if (!TestItemOfSwitch.IsValidData())
				return false;
	
			return true;
		}
		#endregion

		/// <summary>
		/// 通过赋值来进行修改，而不是重新创建所有的校准点数据
		/// </summary>
		public override void AssignmentData() {
			TestItemOfSwitch.AssignmentData();
		}

		/// <summary>
		/// 数据映射
		/// 功能：根据采集的数据，进行 校验数据（校验点数据）的交互；
		/// </summary>
		public override void DataMapping() {
			// The base mapping runs before the switch item maps its points against this test data.
			base.DataMapping();
			TestItemOfSwitch.DataMapping(this);
		}

		/// <summary>
		/// 根据校验点更新校准数据到对应的TestData上
		/// </summary>
		public override void UpdateAllSetPointDataReferenceToTestData() {
			base.UpdateAllSetPointDataReferenceToTestData();

			// Points are re-linked only for a checked item with a point list. Otherwise the loop
			// is skipped.
			if(TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null) {
				foreach(var setPointData in TestItemOfSwitch.SetPointDatas) {
					UpdateSetPointDataReferenceToTestData(setPointData);
				}
			}
		}

		public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID) {
			// Forwards to the base overload and names the switch item as the data source.
			// setpointIndex is not passed on.
			return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
		}

		public override ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID) {
			// Same forwarding as above, but for the differential gap data.
			return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
		}

        /// <summary>
        /// 转换成对称表示的数据, 注意: 需要传testData, testData的记录被修改后, 数据会无效
        /// </summary>
        /// <param name="testData"></param>
        /// <returns></returns>
        public JJF1632_2017_TemperatureSwitchTestDataItem ConvertToSymmetricPressureData(TestDataBase testData) {
            // The new item is bound to the testData argument, not to this instance. That is why
            // its points go stale if that record changes.
            var outputPointsTestData = new JJF1632_2017_TemperatureSwitchTestDataItem(testData);
            outputPointsTestData.SetPointDatas = new ObservableCollection<TemperatureSwitchActionRecoverySetPointData>();

            var uutInfo = UUTInfo as TemperatureSwitchInfo;

            foreach(var testItem in TestItems) {
                if (!testItem.IsCheck)
                    continue;

                // Each checked item is read through the switch item base type to reach its
                // set-point list.
                var testItemWithSetpoint = testItem as TemperatureSwitchTestDataItemBase;
                for (int pointIndex = 0; pointIndex < testItemWithSetpoint.SetPointDatas.Count; pointIndex++) {
                    var pointData = testItemWithSetpoint.SetPointDatas[pointIndex];
                    // Null points are skipped, so the output can hold fewer points than the
                    // source.
                    if (pointData == null)
                        continue;

                    // Each point is rebuilt from the source set point and the UUT's measure-range
                    // unit, then filled value by value from the source point.
                    var pointDataToUpdate = new TemperatureSwitchActionRecoverySetPointData(new GeneralTemperatureTaskCalPointInfo(pointData.SetPoint, uutInfo.GetMeasureRangeUnit()), testData);
                    pointDataToUpdate.CalibrationPoint = pointData.CalibrationPoint;
                    pointDataToUpdate.HighSwitchingValue = pointData.HighSwitchingValue;
                    pointDataToUpdate.LowSwitchingValue = pointData.LowSwitchingValue;
                    pointDataToUpdate.DifferentialGap = pointData.DifferentialGap;
                    pointDataToUpdate.DeadBandDeviation = pointData.DeadBandDeviation;
                    pointDataToUpdate.DifferentialAverageGap = pointData.DifferentialAverageGap;
                    pointDataToUpdate.ToleranceOfDifferentialGap = pointData.ToleranceOfDifferentialGap;
                    pointDataToUpdate.DifferentialGapUncertainty = pointData.DifferentialGapUncertainty;

                    // Points are added in source order, item by item, so indexes follow the
                    // original lists.
                    outputPointsTestData.SetPointDatas.Add(pointDataToUpdate);
                }
            }

            return outputPointsTestData;
        }
	}
}
