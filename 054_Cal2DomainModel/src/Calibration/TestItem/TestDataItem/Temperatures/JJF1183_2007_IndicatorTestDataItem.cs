/*
 * Extends the indicator temperature item with two more result items that carry the _t forms of
 * reading error and hysteresis error, read from TemperatureTransmitterSetPointDataFinalResult set
 * points. Both clearing methods call the base first and then clear the two _t items.
 * CalculateFinalError must let the base judge TestItemOfReadingError and TestItemOfHysteresisError
 * first. The _t items copy their check flag and status from those items and take their values from
 * the set point with the largest absolute error.
 */
using System;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;

using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using System.Linq;
using Cal2.DomainModel.Calibration;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
	/// <summary>
	/// 温度数据项
	/// </summary>
	[Serializable]
	public class JJF1183_2007_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
	{
		#region Properties

		public override Type SetPointDataReflectionType
		{
			get { return typeof(TemperatureTransmitterSetPointDataFinalResult); }
		}

		private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError _TestItemOfReadingError_t;

		/// <summary>
		/// 基本误差tc
		/// </summary>
		public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError TestItemOfReadingError_t
		{
			// Reading the property creates the item when the field is null, even after null was
			// assigned through the setter. Callers such as ClearData and CalculateFinalError
			// therefore always get an item to work on.
			get { if (this._TestItemOfReadingError_t == null)this._TestItemOfReadingError_t = new TestResultItemWithError(TestResultTypeEnum.ReadingError_t); return _TestItemOfReadingError_t; }
			set { SetPropertyValue(ref this._TestItemOfReadingError_t, value, () => this.TestItemOfReadingError_t); }
		}

		private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError _TestItemOfHysteresisError_t;
		/// <summary>
		/// 回程误差
		/// </summary>
		public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError TestItemOfHysteresisError_t
		{
			get { if (this._TestItemOfHysteresisError_t == null)this._TestItemOfHysteresisError_t = new TestResultItemWithError(TestResultTypeEnum.HysteresisError_t); return _TestItemOfHysteresisError_t; }
			set { SetPropertyValue(ref this._TestItemOfHysteresisError_t, value, () => this.TestItemOfHysteresisError_t); }
		}
		#endregion
		public JJF1183_2007_IndicatorTestDataItem(TestDataBase testData)
			: base(testData)
		{
		}

		public override void ClearData()
		{
			base.ClearData();
			if (this.TestItemOfReadingError_t != null)
				this.TestItemOfReadingError_t.ClearResult();
			if (this.TestItemOfHysteresisError_t != null)
				this.TestItemOfHysteresisError_t.ClearResult();
		}


		public override void ClearResultData()
		{
			base.ClearResultData();
			if (this.TestItemOfReadingError_t != null)
				this.TestItemOfReadingError_t.ClearResult();
			if (this.TestItemOfHysteresisError_t != null)
				this.TestItemOfHysteresisError_t.ClearResult();
		}

		/// <summary>
		/// 计算最终校准结果
		/// </summary>
		/// <param name="noPassContentStringBuilder">若有不合格项则加入此字符串</param>
		public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
		{
			base.CalculateFinalError(noPassContentStringBuilder);
			// The set point with the largest absolute MaxReadingError wins. For values -0.3 and
			// 0.2 the -0.3 one is chosen; on a tie the earlier one in SetPointDatas wins. If the
			// list is empty or the winner is not a TemperatureTransmitterSetPointDataFinalResult,
			// sp is null and the previous Error, ErrorStr and Tolerance stay.
			TemperatureTransmitterSetPointDataFinalResult sp = this.SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxReadingError)).FirstOrDefault() as TemperatureTransmitterSetPointDataFinalResult;
			this.TestItemOfReadingError_t.IsCheck = this.TestItemOfReadingError.IsCheck;
			this.TestItemOfReadingError_t.TestItemStatus = this.TestItemOfReadingError.TestItemStatus;
			if (sp != null)
			{
				this.TestItemOfReadingError_t.Error = sp.MaxReadingError_t;
				this.TestItemOfReadingError_t.ErrorStr = sp.MaxReadingErrorStr_t;
				this.TestItemOfReadingError_t.Tolerance = sp.ToleranceOfMaxReadingError_t;
			}
			// When hysteresis is not checked, the _t hysteresis item is left as it was, neither
			// cleared nor updated.
			if (this.TestItemOfHysteresisError.IsCheck)
			{
				TemperatureTransmitterSetPointDataFinalResult sp2 = this.SetPointDatas.OrderByDescending(t => Math.Abs(t.HysteresisError)).FirstOrDefault() as TemperatureTransmitterSetPointDataFinalResult;
				this.TestItemOfHysteresisError_t.IsCheck = TestItemOfHysteresisError.IsCheck;
				this.TestItemOfHysteresisError_t.TestItemStatus = this.TestItemOfHysteresisError.TestItemStatus;
				if (sp2 != null)
				{
					this.TestItemOfHysteresisError_t.Error = sp2.HysteresisError_t;
					this.TestItemOfHysteresisError_t.ErrorStr = sp2.HysteresisErrorStr_t;
					this.TestItemOfHysteresisError_t.Tolerance = sp2.ToleranceOfHysteresisError_t;
				}
			}
		}
	}
}
