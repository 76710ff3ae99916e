/*
 * Base for temperature uncertainty items that hold a single uncertainty result.
 * CalculateSetPointFinalError hands each set point's computation to CalculateUncertaintyTest.
 * CalculateFinalError then copies the values of the set point with the largest absolute
 * UncertaintyTestError and judges Pass or UnPass over all set points.
 */
using System;
using System.Linq;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Uncertainty
{
	/// <summary>
	/// 检定数据项
	/// </summary>
	[Serializable]
	public abstract class TemperatureUncertaintyTestDataItemBase : TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase>
	{
		#region Properties

		protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
		{
			get { return TemperatureCalibrationItemType.Indicator; }
		}

		protected override System.Collections.ObjectModel.ObservableCollection<TestResultItemBase> InnerTestItem
		{
			get
			{
				return new System.Collections.ObjectModel.ObservableCollection<TestResultItemBase>
				{
					TestItemOfUncertaintyError
				};
			}
		}
		#endregion


		#region Members
		/// <summary>
		/// The constructor creates this item only when the data item is not checked. Otherwise it
		/// must be assigned elsewhere before CalculateFinalError reads it.
		/// </summary>
		private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError _TestItemOfUncertaintyError;
		/// <summary>
		/// 温度不确定度
		/// </summary>
		public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError TestItemOfUncertaintyError
		{
			get { return _TestItemOfUncertaintyError; }
			set { SetPropertyValue(ref this._TestItemOfUncertaintyError, value, () => this.TestItemOfUncertaintyError); }
		}
		#endregion
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="testData">测试数据</param>
		public TemperatureUncertaintyTestDataItemBase(TestDataBase testData)
			: base(testData)
		{
			// An item unchecked for now still gets its (unchecked) result item, since a later
			// profile can check it. The record creates the checked one.
			if (!IsCheck)
				TestItemOfUncertaintyError = new TestResultItemWithError(TemperatureTestResultEnum.UncertaintyTest.ToString());
		}
		/// <summary>
		/// Returns whatever CalculateUncertaintyTest reports for this one set point.
		/// </summary>
		public override bool CalculateSetPointFinalError(TemperatureDUTSetPointDataFinalResultBase SetPointData)
		{
			return SetPointData.CalculateUncertaintyTest();
		}

		/// <summary>
		/// 计算最终校准结果
		/// </summary>
		/// <param name="noPassContentStringBuilder">若有不合格项则加入此字符串</param>
		public override void  CalculateFinalError(StringBuilder noPassContentStringBuilder)
		{

			TemperatureDUTSetPointDataFinalResultBase sp = SetPointDatas.OrderByDescending(t => Math.Abs(t.UncertaintyTestError)).FirstOrDefault();
			if (sp != null)
			{
				this.TestItemOfUncertaintyError.Error = sp.UncertaintyTestError;
				this.TestItemOfUncertaintyError.ErrorStr = sp.UncertaintyTestErrorString;
				this.TestItemOfUncertaintyError.Tolerance = sp.ToleranceOfUncertaintyTest;
			}
			// The status is set without looking at IsCheck or a NotCalibration status, unlike the
			// switch base, so this item is judged every time CalculateFinalError runs.
			this.TestItemOfUncertaintyError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
			// A null IsUncertaintyTestPassed counts as a failure. With no set points, All is true
			// and the item passes.
			if (SetPointDatas.All(t => t.IsUncertaintyTestPassed.HasValue && t.IsUncertaintyTestPassed.Value) == false)
			{
				this.TestItemOfUncertaintyError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
				// sp is non-null here, because a failure needs at least one set point. The unit
				// comes from that worst set point's MaxUncertaintyTestUnitStr, not from the test
				// data.
				noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATUREREUNCERTAINTY_UNQUALIFIED_MSG"), this.TestItemOfUncertaintyError.ErrorStr, this.TestItemOfUncertaintyError.Tolerance.BindingString, sp.MaxUncertaintyTestUnitStr));
			}
		}
	}
}
