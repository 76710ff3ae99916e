/*
 * Specializes the temperature switch item for BimetalThermometerSwitchSetPointData by adding a
 * switch repeatability result to the set-point error and differential gap results.
 * CalculateFinalError first runs the base judgement of those two items. It then fills and judges
 * repeatability from the same set points and appends a line to the shared builder when that check
 * fails.
 */
using System;
using System.Linq;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
	/// <summary>
	/// 温度数据项
	/// </summary>
	[Serializable]
	public class JJG226_2001_SwitchTestDataItem : TemperatureSwitchTestDataItemBase
	{
		#region Properties

		public override Type SetPointDataReflectionType
		{
			get { return typeof(BimetalThermometerSwitchSetPointData); }
		}

		
		/// <summary>
		/// A new collection is built on each read, so adding to the returned list changes nothing
		/// held by the item.
		/// </summary>
		protected override System.Collections.ObjectModel.ObservableCollection<TestResultItemBase> InnerTestItem
		{
			get
			{
				return new System.Collections.ObjectModel.ObservableCollection<TestResultItemBase>
				{
					TestItemOfSetPointError,
					TestItemOfDifferentialGap,
					TestItemOfSwitchRepeatabilityError
				};
			}
		}
		#endregion
		#region Members
		/// <summary>
		/// 温度切换重复性差值
		/// </summary>
		private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError _TestItemOfSwitchRepeatabilityError;

		/// <summary>
		/// The getter does not create the item, so it must be assigned before CalculateFinalError,
		/// which reads IsCheck from it first.
		/// </summary>
		public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError TestItemOfSwitchRepeatabilityError
		{
			get { return _TestItemOfSwitchRepeatabilityError; }
			set { SetPropertyValue(ref this._TestItemOfSwitchRepeatabilityError, value, () => this.TestItemOfSwitchRepeatabilityError); }
		}
		#endregion
		public JJG226_2001_SwitchTestDataItem(TestDataBase testData)
			: base(testData)
		{

		}

		/// <summary>
		/// 计算最终校准结果
		/// </summary>
		/// <param name="noPassContentStringBuilder">若有不合格项则加入此字符串</param>
		public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
		{
			// Repeatability is judged after the base items, whatever they gave.
			base.CalculateFinalError(noPassContentStringBuilder);
			//结果判定
			if (this.TestItemOfSwitchRepeatabilityError.IsCheck)
			{
				// Each set point is cast to BimetalThermometerSwitchSetPointData inside the
				// lambda, so a set point of another type gives null and throws. The set point with
				// the largest absolute RepeatabilityError, first on ties, supplies the displayed
				// values.
				BimetalThermometerSwitchSetPointData sp = this.SetPointDatas.OrderByDescending(t => Math.Abs((t as BimetalThermometerSwitchSetPointData).RepeatabilityError)).FirstOrDefault() as BimetalThermometerSwitchSetPointData;
				if (sp != null)
				{
					this.TestItemOfSwitchRepeatabilityError.Error = sp.RepeatabilityError;
					this.TestItemOfSwitchRepeatabilityError.ErrorStr = sp.RepeatabilityErrorString;
					this.TestItemOfSwitchRepeatabilityError.Tolerance = sp.ToleranceOfRepeatabilityError;
				}
				// This is the last step, so returning here skips only the pass/fail judgement; the
				// values above are already copied.
				if (this.TestItemOfSwitchRepeatabilityError.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
					return;
				this.TestItemOfSwitchRepeatabilityError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
				// A missing IsRepeatabilityErrorPassed counts as a failure. An empty SetPointDatas
				// leaves Pass, since All is true on an empty sequence.
				if (this.SetPointDatas.All(t => (t as BimetalThermometerSwitchSetPointData).IsRepeatabilityErrorPassed.HasValue && (t as BimetalThermometerSwitchSetPointData).IsRepeatabilityErrorPassed.Value) == false)
				{
					this.TestItemOfSwitchRepeatabilityError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
					noPassContentStringBuilder.AppendLine(string.Format("切换重复性：不合格，切换重复性：{0}{2}，切换重复性允差：{1}{2}", this.TestItemOfSwitchRepeatabilityError.ErrorStr, this.TestItemOfSwitchRepeatabilityError.Tolerance.BindingString, (this.TestData as TemperatureTestData).SetPointUnitString));
				}
			}
			else this.TestItemOfSwitchRepeatabilityError.ClearResult();
		}
	}
}
