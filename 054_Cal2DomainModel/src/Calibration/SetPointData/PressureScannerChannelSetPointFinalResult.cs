/*
 * Combines the round-trip readings of one pressure scanner channel at one calibration point into
 * averages, an altitude correction, the maximum reading and hysteresis errors, and a pass verdict.
 * Calculate clears previous results, validates raw readings with ValidData, has each cycle compute
 * its own errors, and then derives the aggregates from those errors. Descending figures are used
 * only when the test data is round trip and hysteresis is calibrated; otherwise ascending-only
 * values stand in for the combined ones. The test data must be JJF329_2022_Inner_TestData whose
 * profile is a PressureCalibrationProfile. CycleData1 to CycleData10 and the indexer read cycles
 * by their list position.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Cal2.DomainModel.Calibration.Profiles;
	using Cal2.DomainModel.Calibration.TestData;
	using Cal2.MetrologyBase;
	using Cal2.Util;
	using Cal2.Windows.Mvvm;
	using System;

	/// <summary>
	/// 通道信息
	/// </summary>
	[Serializable]
	public class PressureScannerChannelSetPointFinalResult: SetPointFinalResult
	{
		#region PressureSingleChannelFinalResult Properties
		/// <summary>
		/// Each entry is one cycle, and its position is the index used by CycleDataN, the indexer
		/// and GetSetPointData.
		/// </summary>
		private ObservableCollection<RoundTripPressureScannerChannelSetPointData> _SetPointDataList;
		public ObservableCollection<RoundTripPressureScannerChannelSetPointData> SetPointDataList
		{
			get
			{
				return this._SetPointDataList;
			}
			set
			{
				SetPropertyValue<ObservableCollection<RoundTripPressureScannerChannelSetPointData>>(ref this._SetPointDataList, value, () => this.SetPointDataList);
			}
		}
		/// <summary>
		/// Numeric results start as NaN, meaning not calculated, and ClearResultData sets them back
		/// to NaN. Calculate fills each one together with its String twin, rounded to
		/// UUTDecimalDigits.
		/// </summary>
		private double _AverageRefValue = double.NaN;
		public double AverageRefValue
		{
			get { return this._AverageRefValue; }
			set { SetPropertyValue<double>(ref this._AverageRefValue, value, () => this.AverageRefValue); }
		}
		private string _AverageRefValueString;
		public string AverageRefValueString
		{
			get { return this._AverageRefValueString; }
			set { SetPropertyValue<string>(ref this._AverageRefValueString, value, () => this.AverageRefValueString); }
		}
		private double _AscAverageReadingError = double.NaN;
		public double AscAverageReadingError
		{
			get { return this._AscAverageReadingError; }
			set { SetPropertyValue<double>(ref this._AscAverageReadingError, value, () => this.AscAverageReadingError); }
		}
		private string _AscAverageReadingErrorString;
		public string AscAverageReadingErrorString
		{
			get { return this._AscAverageReadingErrorString; }
			set { SetPropertyValue<string>(ref this._AscAverageReadingErrorString, value, () => this.AscAverageReadingErrorString); }
		}
		private double _DescAverageReadingError = double.NaN;
		public double DescAverageReadingError
		{
			get { return this._DescAverageReadingError; }
			set { SetPropertyValue<double>(ref this._DescAverageReadingError, value, () => this.DescAverageReadingError); }
		}
		private string _DescAverageReadingErrorString;
		public string DescAverageReadingErrorString
		{
			get { return this._DescAverageReadingErrorString; }
			set { SetPropertyValue<string>(ref this._DescAverageReadingErrorString, value, () => this.DescAverageReadingErrorString); }
		}
		private double _AverageReadingError = double.NaN;
		public double AverageReadingError
		{
			get { return this._AverageReadingError; }
			set { SetPropertyValue<double>(ref this._AverageReadingError, value, () => this.AverageReadingError); }
		}
		private string _AverageReadingErrorString;
		public string AverageReadingErrorString
		{
			get { return this._AverageReadingErrorString; }
			set { SetPropertyValue<string>(ref this._AverageReadingErrorString, value, () => this.AverageReadingErrorString); }
		}
		private double _AltitudeCorrection = double.NaN;
		public double AltitudeCorrection
		{
			get { return this._AltitudeCorrection; }
			set { SetPropertyValue<double>(ref this._AltitudeCorrection, value, () => this.AltitudeCorrection); }
		}
		private string _AltitudeCorrectionString;
		public string AltitudeCorrectionString
		{
			get { return this._AltitudeCorrectionString; }
			set { SetPropertyValue<string>(ref this._AltitudeCorrectionString, value, () => this.AltitudeCorrectionString); }
		}
		/// <summary>
		/// This is a signed maximum of the ascending and descending average errors. One-way tests
		/// use the ascending average alone.
		/// </summary>
		private double _MaxofAcsDescAverageReadingError = double.NaN;
		public double MaxofAcsDescAverageReadingError
		{
			get { return this._MaxofAcsDescAverageReadingError; }
			set { SetPropertyValue<double>(ref this._MaxofAcsDescAverageReadingError, value, () => this.MaxofAcsDescAverageReadingError); }
		}
		private string _MaxofAcsDescAverageReadingErrorString;
		public string MaxofAcsDescAverageReadingErrorString
		{
			get { return this._MaxofAcsDescAverageReadingErrorString; }
			set { SetPropertyValue<string>(ref this._MaxofAcsDescAverageReadingErrorString, value, () => this.MaxofAcsDescAverageReadingErrorString); }
		}

		/// <summary>
		/// Holds the negated average reading error. For example, 0.03 becomes -0.03.
		/// </summary>
		private double _AverageReadingErrorMod = double.NaN;
		public double AverageReadingErrorMod
		{
			get { return this._AverageReadingErrorMod; }
			set { SetPropertyValue<double>(ref this._AverageReadingErrorMod, value, () => this.AverageReadingErrorMod); }
		}
		private string _AverageReadingErrorModString;
		public string AverageReadingErrorModString
		{
			get { return this._AverageReadingErrorModString; }
			set { SetPropertyValue<string>(ref this._AverageReadingErrorModString, value, () => this.AverageReadingErrorModString); }
		}

		/// <summary>
		/// MaxUUTValue and MinUUTValue start at 0 rather than NaN, but ClearResultData sets them to
		/// NaN like the other results.
		/// </summary>
		private double _MaxUUTValue;
		public double MaxUUTValue
		{
			get { return _MaxUUTValue; }
			set { SetPropertyValue<double>(ref _MaxUUTValue, value, () => this.MaxUUTValue); }
		}

		private string _MaxUUTValueString;
		public string MaxUUTValueString
		{
			get { return _MaxUUTValueString; }
			set { SetPropertyValue<string>(ref _MaxUUTValueString, value, () => this.MaxUUTValueString); }
		}

		private double _MinUUTValue;
		public double MinUUTValue
		{
			get { return _MinUUTValue; }
			set { SetPropertyValue<double>(ref _MinUUTValue, value, () => this.MinUUTValue); }
		}

		private string _MinUUTValueString;
		public string MinUUTValueString
		{
			get { return _MinUUTValueString; }
			set { SetPropertyValue<string>(ref _MinUUTValueString, value, () => this.MinUUTValueString); }
		}


		/// <summary>
		/// CycleData1 to CycleData10 map to indexes 0 to 9 and return null for cycles the list does
		/// not hold.
		/// </summary>
		public RoundTripPressureScannerChannelSetPointData CycleData1
		{
			get { return this.GetSetPointData(0); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData2
		{
			get { return this.GetSetPointData(1); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData3
		{
			get { return this.GetSetPointData(2); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData4
		{
			get { return this.GetSetPointData(3); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData5
		{
			get { return this.GetSetPointData(4); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData6
		{
			get { return this.GetSetPointData(5); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData7
		{
			get { return this.GetSetPointData(6); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData8
		{
			get { return this.GetSetPointData(7); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData9
		{
			get { return this.GetSetPointData(8); }
		}
		public RoundTripPressureScannerChannelSetPointData CycleData10
		{
			get { return this.GetSetPointData(9); }
		}
		#endregion

		public PressureScannerChannelSetPointFinalResult(TestDataBase testdata)
		{
			this.TestData = testdata;
			this.SetPointDataList = new ObservableCollection<RoundTripPressureScannerChannelSetPointData>();
		}
		
		public override bool Calculate()
		{
			this.ClearResultData();
			// A false return leaves the results just cleared, so no stale aggregates remain.
			if (!this.ValidData())
				return false;

			var td = this.TestData as JJF329_2022_Inner_TestData;
			var prof = td.Profile as PressureCalibrationProfile;
			// Each cycle must calculate first, because the ReadingError and HysteresisError values
			// read below come from it.
			foreach (var data in SetPointDataList)
				data.Calculate();

			// Enumerable.Max over doubles returns NaN only when every value is NaN, so missing
			// descending readings do not affect the maximum. Min returns NaN if any value is NaN,
			// which is why NaN is filtered there. An empty list would make both throw
			// InvalidOperationException.
			this.MaxUUTValue = this.SetPointDataList.SelectMany(pData => new List<double> { pData.AscUUTValue, pData.DescUUTValue }).Max();
			this.MaxUUTValueString = DecimalDigitsRound.Round(this.MaxUUTValue, TestData.UUTDecimalDigits);
			
			this.MinUUTValue = this.SetPointDataList.SelectMany(pData => new List<double> { pData.AscUUTValue, pData.DescUUTValue }).Where(v => !double.IsNaN(v)).Min();
			this.MinUUTValueString = DecimalDigitsRound.Round(this.MinUUTValue, TestData.UUTDecimalDigits);

			// The set point here comes from CalibrationPoint. For example, set point 10 with
			// ascending errors 0.02 and 0.04 gives 10.03.
			var asc_avg = SetPointDataList.Average(pData => pData.AscReadingError) + this.CalibrationPoint.SetPoint;
			this.AscAverageValue = DecimalDigitsRound.RoundDouble(asc_avg, TestData.UUTDecimalDigits); //升序平均值
			this.AscAverageValueString = DecimalDigitsRound.Round(this.AscAverageValue, TestData.UUTDecimalDigits); //升序平均值

			// Descending data enters only for a round-trip test whose hysteresis item is
			// calibrated.
			if (td.IsRoundTrip && td.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
			{
				var desc_avg = SetPointDataList.Average(pData => pData.DescReadingError) + this.CalibrationPoint.SetPoint;
				this.DescAverageValue = DecimalDigitsRound.RoundDouble(desc_avg, TestData.UUTDecimalDigits); //降序平均值
				this.DescAverageValueString = DecimalDigitsRound.Round(this.DescAverageValue, TestData.UUTDecimalDigits); //降序平均值

				this.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((asc_avg + desc_avg) / 2.0, TestData.UUTDecimalDigits); //升降回程平均值
				// Each cycle's reference is the mean of its two directions, and those means are
				// averaged. For example, (10.01, 10.03) and (10.02, 10.04) give 10.025 before
				// rounding.
				this.AverageRefValue = DecimalDigitsRound.RoundDouble(SetPointDataList.Average(pData => (pData.AscRefValue + pData.DescRefValue)/2.0), TestData.UUTDecimalDigits); //升降回程平均标准值
				
			}
			else
			{
				// In a one-way test the ascending figures stand in for the combined average and
				// reference.
				this.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble(asc_avg, TestData.UUTDecimalDigits); //升降回程平均值
				this.AverageRefValue = DecimalDigitsRound.RoundDouble(SetPointDataList.Average(pData => pData.AscRefValue), TestData.UUTDecimalDigits);
			}
			this.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(this.AverageValueOfAscDescAverage, TestData.UUTDecimalDigits); 
			this.AverageRefValueString = DecimalDigitsRound.Round(AverageRefValue, TestData.UUTDecimalDigits);

			if (! prof.IsEnableAltitudeCorrection)
			{
				// With altitude correction disabled the correction is zero, still passed through
				// rounding so it is formatted the same way.
				this.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, TestData.UUTDecimalDigits); //高度修正值
			}
			else
			{		
				// This reads AverageRefValue, so it must stay after that value is set above. The
				// channel group's input unit name tells the profile which unit the reference is
				// in.
				this.AltitudeCorrection = DecimalDigitsRound.RoundDouble(prof.CalAltitudeDiffCorrectionValue(AverageRefValue, td.ChannelGroupInfo.InputSignalUnitObject.Name), TestData.UUTDecimalDigits); //高度修正值
			}
			this.AltitudeCorrectionString = DecimalDigitsRound.Round(this.AltitudeCorrection, TestData.UUTDecimalDigits); 

			// Averages the unrounded per-cycle errors and rounds once at the end.
			this.AscAverageReadingError = DecimalDigitsRound.RoundDouble(this.SetPointDataList.Average(t => t.AscReadingError), TestData.UUTDecimalDigits);
			this.AscAverageReadingErrorString = DecimalDigitsRound.Round(this.AscAverageReadingError, TestData.UUTDecimalDigits); 
			if (td.IsRoundTrip && td.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
			{
				this.DescAverageReadingError = DecimalDigitsRound.RoundDouble(this.SetPointDataList.Average(t => t.DescReadingError), TestData.UUTDecimalDigits);
				this.DescAverageReadingErrorString = DecimalDigitsRound.Round(this.DescAverageReadingError, TestData.UUTDecimalDigits); 

				// Works from the already rounded ascending and descending averages. For example,
				// 0.02 and 0.04 give 0.03.
				this.AverageReadingError = DecimalDigitsRound.RoundDouble(this.AscAverageReadingError / 2 + this.DescAverageReadingError / 2, TestData.UUTDecimalDigits);
				// Math.Max compares signed values, so -0.05 and 0.01 give 0.01.
				this.MaxofAcsDescAverageReadingError = DecimalDigitsRound.RoundDouble(Math.Max(this.AscAverageReadingError, this.DescAverageReadingError), TestData.UUTDecimalDigits);
			}
			else
			{
				this.AverageReadingError = DecimalDigitsRound.RoundDouble(this.AscAverageReadingError, TestData.UUTDecimalDigits);
				this.MaxofAcsDescAverageReadingError = DecimalDigitsRound.RoundDouble(this.AscAverageReadingError, TestData.UUTDecimalDigits);
			}
			this.AverageReadingErrorString = DecimalDigitsRound.Round(this.AverageReadingError, TestData.UUTDecimalDigits); 
			this.MaxofAcsDescAverageReadingErrorString = DecimalDigitsRound.Round(this.MaxofAcsDescAverageReadingError, TestData.UUTDecimalDigits); 

			this.AverageReadingErrorMod = DecimalDigitsRound.RoundDouble(-this.AverageReadingError, TestData.UUTDecimalDigits);
			this.AverageReadingErrorModString = DecimalDigitsRound.Round(this.AverageReadingErrorMod, TestData.UUTDecimalDigits); 

			this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(this.SetPointDataList.Select(pData => pData.ReadingError).ToList());
			// The error is expressed as a percent of the input span. For example, 0.05 over span
			// |100 - 0| gives 0.05. Abs makes the order of URV and LRV irrelevant; equal limits
			// divide by zero, which gives infinity or NaN.
			this.MaxReadingErrorPercent = this.MaxReadingError / Math.Abs(td.ChannelGroupInfo.InputSignalURV.Value - td.ChannelGroupInfo.InputSignalLRV.Value) * 100.0;
			// Unlike the other strings, this one is formatted with GetBindingValueWithPlusSign
			// instead of DecimalDigitsRound.Round.
			this.MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(this.MaxReadingError, TestData.UUTDecimalDigits); 
			// The absolute maximum is compared with the tolerance, and a NaN maximum makes the
			// comparison false.
			this.IsReadingErrorPass = Math.Abs(MaxReadingError) <= td.ToleranceOfReading;

			// When hysteresis is not calibrated, only reading error decides the verdict and
			// MaxHysteresisError is not computed.
			if (td.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
				this.Passed = this.IsReadingErrorPass;
			else
			{
				this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(this.SetPointDataList.Select(pData => pData.HysteresisError).ToList());
				this.MaxHysteresisErrorString = DecimalDigitsRound.Round(this.MaxHysteresisError, TestData.UUTDecimalDigits);
				this.IsHysteresisErrorPass = Math.Abs(MaxHysteresisError) <= td.ToleranceOfHysteresisError;

				// Both reading error and hysteresis error must pass.
				this.Passed = this.IsReadingErrorPass && this.IsHysteresisErrorPass;
			}

			return true;
		}

		/// <summary>
		/// Results are cleared here, and each cycle resets its own raw readings through its
		/// ClearTestData.
		/// </summary>
		public override void ClearTestData()
		{
			this.ClearResultData();

			foreach (var data in this.SetPointDataList)
				data.ClearTestData();
			
		}

		public override void ClearResultData()
		{
			base.ClearResultData();
			this.Passed = this.IsValidData = null;
			// The reset also covers the stability result, which Calculate does not set.
			this.MaxStabilityError = double.NaN;
			this.MaxStabilityErrorString = string.Empty;
			this.AverageRefValue = double.NaN;
			this.AverageRefValueString = string.Empty;
			this.AltitudeCorrection = double.NaN;
			this.AltitudeCorrectionString = string.Empty;
			this.AscAverageReadingError = double.NaN;
			this.AscAverageReadingErrorString = string.Empty;
			this.DescAverageReadingError = double.NaN;
			this.DescAverageReadingErrorString = string.Empty;
			this.AverageReadingError = double.NaN;
			this.AverageReadingErrorString = string.Empty;
			this.MaxofAcsDescAverageReadingError = double.NaN;
			this.MaxofAcsDescAverageReadingErrorString = string.Empty;
			this.AverageReadingErrorMod = double.NaN;
			this.AverageReadingErrorModString = string.Empty;
			this.MaxUUTValue = double.NaN;
			this.MaxUUTValueString = string.Empty;
			this.MinUUTValue = double.NaN;
			this.MinUUTValueString = string.Empty;
		}

		/// <summary>
		/// Ascending readings are always checked, and descending ones only when
		/// IsCheckHysteresisError is set. Calculate instead uses IsRoundTrip and
		/// TestItemOfHysteresisError to decide whether descending figures are used.
		/// </summary>
		public override bool ValidData()
		{
			var validData = new System.Collections.Generic.List<double>();
			foreach(var t in SetPointDataList)
			{
				validData.Add(t.AscRefValue);
				validData.Add(t.AscUUTValue);
				if ((this.TestData as JJF329_2022_Inner_TestData).IsCheckHysteresisError)
				{
					validData.Add(t.DescRefValue);
					validData.Add(t.DescUUTValue);
				}
			}
			this.IsValidData = !PressureDataCalculator.ContainNaN(validData);
			return IsValidData.Value;
		}

		public RoundTripPressureScannerChannelSetPointData this[int cycleIndex]
		{
			get
			{
				return this.GetSetPointData(cycleIndex);
			}
		}

		/// <summary>
		/// An index past the end or a null list gives null, while a negative index reaches the
		/// collection indexer, which throws ArgumentOutOfRangeException.
		/// </summary>
		public RoundTripPressureScannerChannelSetPointData GetSetPointData(int cycleIndex)
		{
			if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
				return null;
			return SetPointDataList[cycleIndex];
		}
	}
}
