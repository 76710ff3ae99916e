/*
 * Base for temperature switch items: it judges a set-point error result and a differential gap
 * result over the switch set points, and it reports the largest absolute dead band deviation as
 * text. For each checked result, CalculateFinalError copies the values of the set point with the
 * largest absolute error and marks Pass. It then marks UnPass and adds a localized line to the
 * shared builder if any set point has not passed. An unchecked result is cleared. Neither getter
 * creates its item, so both must be assigned before CalculateFinalError runs.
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
	/// 温度切换数据项基类
	/// </summary>
	[Serializable]
	public abstract class TemperatureSwitchTestDataItemBase : TestDataItemBase<TemperatureSwitchSetPointDataBase>
	{
		#region Properties

		protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
		{
			get { return TemperatureCalibrationItemType.Switch; }
		}


		/// <summary>
		/// Derived items can override this list; JJG226_2001_SwitchTestDataItem returns one that
		/// also holds its repeatability item.
		/// </summary>
		protected override System.Collections.ObjectModel.ObservableCollection<TestResultItemBase> InnerTestItem
		{
			get
			{
				return new System.Collections.ObjectModel.ObservableCollection<TestResultItemBase>
				{
					TestItemOfSetPointError,
					TestItemOfDifferentialGap
				};
			}
		}
		#endregion
		#region Members
		/// <summary>
		/// 测试设定值误差
		/// </summary>
		private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError _TestItemOfSetPointError;

		public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError TestItemOfSetPointError
		{
			get { return _TestItemOfSetPointError; }
			set { SetPropertyValue(ref this._TestItemOfSetPointError, value, () => this.TestItemOfSetPointError); }
		}

		private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError _TestItemOfDifferentialGap;
		/// <summary>
		/// 差温值
		/// </summary>
		public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError TestItemOfDifferentialGap
		{
			get { return _TestItemOfDifferentialGap; }
			set { SetPropertyValue(ref this._TestItemOfDifferentialGap, value, () => this.TestItemOfDifferentialGap); }
		}
		#endregion
		public TemperatureSwitchTestDataItemBase(TestDataBase testData)
			: base(testData)
		{

		}

		/// <summary>
		/// 计算最终校准结果
		/// </summary>
		/// <param name="noPassContentStringBuilder">若有不合格项则加入此字符串</param>
		public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
		{
			//结果判定
			if (this.TestItemOfSetPointError.IsCheck)
			{
				// For set-point errors -0.8, 0.5 and 0.8, the first and last tie on Math.Abs, and
				// the stable descending sort keeps -0.8 first. An empty list gives null and leaves
				// the previous displayed values.
				TemperatureSwitchSetPointDataBase sp = this.SetPointDatas.OrderByDescending(t => Math.Abs(t.SetPointError)).FirstOrDefault();
				if (sp != null)
				{
					this.TestItemOfSetPointError.Error = sp.SetPointError;
					this.TestItemOfSetPointError.ErrorStr = sp.SetPointErrorString;
					this.TestItemOfSetPointError.Tolerance = sp.ToleranceOfSetPointError;
				}
				// An item marked not calibrated keeps that status and is not judged; the
				// differential gap check below still runs.
				if (this.TestItemOfSetPointError.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
				{
				this.TestItemOfSetPointError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
				// A null IsSetPointErrorPassed counts as not passed. With no set points, All is
				// true and the status stays Pass.
				if (this.SetPointDatas.All(t => t.IsSetPointErrorPassed.HasValue && t.IsSetPointErrorPassed.Value) == false)
				{
					this.TestItemOfSetPointError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
					// The localized format gets the worst error string, the tolerance's binding
					// string and the set-point unit of TestData. TestData must be a
					// TemperatureTestData, or the cast gives null and reading the unit throws.
					noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINT_UNQUALIFIED_MSG"), this.TestItemOfSetPointError.ErrorStr, this.TestItemOfSetPointError.Tolerance.BindingString, (this.TestData as TemperatureTestData).SetPointUnitString));
				}
				}
			}
			else this.TestItemOfSetPointError.ClearResult();

			if (this.TestItemOfDifferentialGap.IsCheck)
			{
				TemperatureSwitchSetPointDataBase sp = this.SetPointDatas.OrderByDescending(t => Math.Abs(t.DifferentialGap)).FirstOrDefault();
				if (sp != null)
				{
					this.TestItemOfDifferentialGap.Error = sp.DifferentialGap;
					this.TestItemOfDifferentialGap.ErrorStr = sp.DifferentialGapString;
					this.TestItemOfDifferentialGap.Tolerance = sp.ToleranceOfDifferentialGap;
				}
				// Return leaves the whole method, but this is the last step, so it only skips
				// judging the gap. A derived override that called this base still runs its own
				// steps afterwards.
				if (this.TestItemOfDifferentialGap.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)
					return;
				this.TestItemOfDifferentialGap.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
				if (this.SetPointDatas.All(t => t.IsDifferentialGapPassed.HasValue && t.IsDifferentialGapPassed.Value) == false)
				{
					this.TestItemOfDifferentialGap.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
					noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SWITCH_UNQUALIFIED_MSG"), this.TestItemOfDifferentialGap.ErrorStr, this.TestItemOfDifferentialGap.Tolerance.BindingString, (this.TestData as TemperatureTestData).SetPointUnitString));
				}
			}
			else this.TestItemOfDifferentialGap.ClearResult();
		}


		/// <summary>
		/// 获取死区离差
		/// </summary>
		public string GetMaxDeadBandDeviation()
		{
			// The result stays empty when SetPointDatas is null or empty, or when every
			// DeadBandDeviation is NaN.
			string deadBand = string.Empty;
			if (this.SetPointDatas != null)
			{
				// NaN entries are dropped before sorting, so an all-NaN list yields an empty
				// string rather than a NaN entry's text. For deviations NaN, -0.4 and 0.3, the
				// string of the -0.4 entry is returned.
				TemperatureSwitchSetPointDataBase sp = this.SetPointDatas.Where(spData => !Double.IsNaN(spData.DeadBandDeviation)).OrderByDescending(t => Math.Abs(t.DeadBandDeviation)).FirstOrDefault();
				if (sp != null)
					deadBand = sp.DeadBandDeviationString;
			}
			return deadBand;
		}
	}
}
