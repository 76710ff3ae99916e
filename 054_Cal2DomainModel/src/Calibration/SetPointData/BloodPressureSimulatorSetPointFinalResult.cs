/*
 * Combines the round-trip readings of a blood pressure simulator at one set point into averages,
 * the reading at the worst error, a maximum reading error and a pass verdict. Calculate clears old
 * results, runs ValidData, which needs every reference and UUT reading of every cycle to be
 * non-NaN, and then derives each figure from SetPointDataList. The constructor creates the list
 * empty and callers fill it. CycleData1, CycleData2, the indexer and GetSetPointData all read a
 * cycle by its position in that list.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
	using System.Collections.ObjectModel;
	using System.Linq;
	using Cal2.DomainModel.Calibration.TestData;
	using Cal2.MetrologyBase;
	using Cal2.Util;
	using Cal2.Windows.Mvvm;
	using System;

	[Serializable]
	public class BloodPressureSimulatorSetPointFinalResult : SetPointFinalResult
	{
		/// <summary>
		/// Each entry is one measuring cycle holding both ascending and descending readings, and
		/// its position in the list is its cycle index.
		/// </summary>
		private ObservableCollection<RoundTripBloodPressureSimulatorSetPointData> _SetPointDataList;
		public ObservableCollection<RoundTripBloodPressureSimulatorSetPointData> SetPointDataList
		{
			get
			{
				return this._SetPointDataList;
			}
			set
			{
				SetPropertyValue<ObservableCollection<RoundTripBloodPressureSimulatorSetPointData>>(ref this._SetPointDataList, value, () => this.SetPointDataList);
			}
		}

		/// <summary>
		/// Gives the first two cycles by index 0 and 1 for binding, and null when the list is
		/// shorter.
		/// </summary>
		public RoundTripBloodPressureSimulatorSetPointData CycleData1
		{
			get { return this.GetSetPointData(0); }
		}
		public RoundTripBloodPressureSimulatorSetPointData CycleData2
		{
			get { return this.GetSetPointData(1); }
		}

		/// <summary>
		/// Calculate later casts this test data to JJF1626_2017_TestData for its tolerance and
		/// per-point checks.
		/// </summary>
		public BloodPressureSimulatorSetPointFinalResult(TestDataBase testdata)
		{
			this.TestData = testdata;
			this.SetPointDataList = new ObservableCollection<RoundTripBloodPressureSimulatorSetPointData>();
		}


		/// <summary>
		/// An index past the end or a null list gives null instead of an exception, while a
		/// negative index reaches the collection indexer, which throws ArgumentOutOfRangeException.
		/// </summary>
		public RoundTripBloodPressureSimulatorSetPointData GetSetPointData(int cycleIndex)
		{
			if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
				return null;
			return SetPointDataList[cycleIndex];
		}

		public override bool Calculate()
		{
			// Results are cleared first, so a false return leaves NaN and empty strings rather
			// than values from a previous run.
			this.ClearResultData();
			// An empty list passes ValidData because there is nothing NaN in it, but it is
			// rejected here, since the averages and the worst-cycle lookup need at least one
			// cycle.
			if (!this.ValidData() || SetPointDataList.Count == 0)
				return false;

			var td = this.TestData as JJF1626_2017_TestData;
			// Each ascending error is added back to the set point to give an indicated value. For
			// example, set point 100 with errors 0.4 and 0.6 averages to 100.5.
			var asc_avg = SetPointDataList.Average(pData => pData.AscReadingError + this.SetPoint);
			this.AscAverageValue = DecimalDigitsRound.RoundDouble(asc_avg, TestData.UUTDecimalDigits); //升序平均值
			this.AscAverageValueString = DecimalDigitsRound.Round(this.AscAverageValue, TestData.UUTDecimalDigits); //升序平均值

			var desc_avg = SetPointDataList.Average(pData => pData.DescReadingError + this.SetPoint);
			this.DescAverageValue = DecimalDigitsRound.RoundDouble(desc_avg, TestData.UUTDecimalDigits); //降序平均值
			this.DescAverageValueString = DecimalDigitsRound.Round(this.DescAverageValue, TestData.UUTDecimalDigits); //降序平均值

			// This averages the unrounded asc_avg and desc_avg, so the result can differ in the
			// last digit from averaging the two rounded values.
			this.AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((asc_avg + desc_avg) / 2.0, TestData.UUTDecimalDigits); //升降回程平均值
			this.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(this.AverageValueOfAscDescAverage, TestData.UUTDecimalDigits); //升降回程平均值

			// The difference is taken from the already rounded averages. For example, 100.5 and
			// 100.2 give 0.3.
			this.AscDescAverageDiffValue = Math.Abs(AscAverageValue - DescAverageValue); //升降平均差值
			this.AscDescAverageDiffValueString = DecimalDigitsRound.Round(this.AscDescAverageDiffValue, TestData.UUTDecimalDigits); //升降平均差值

			// OrderByDescending is stable, so when two cycles tie on absolute error the earlier
			// one wins. The list is known to be non-empty here, so FirstOrDefault returns a cycle.
			var  pData = SetPointDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault(); //误差绝对值最大的数据点

			this.AscUUTValueAtMaxError = pData.AscUUTValue;
			this.AscUUTValueAtMaxErrorString = DecimalDigitsRound.Round(this.AscUUTValueAtMaxError, TestData.UUTDecimalDigits); 
			
			this.DescUUTValueAtMaxError = pData.DescUUTValue;
			this.DescUUTValueAtMaxErrorString = DecimalDigitsRound.Round(this.DescUUTValueAtMaxError, TestData.UUTDecimalDigits); 

			// Picks the reading of whichever direction has the larger absolute error, and equal
			// magnitudes pick descending. For example, ascending -0.8 against descending 0.5 picks
			// ascending.
			this.UUTValueAtMaxError = Math.Abs(pData.AscReadingError) > Math.Abs(pData.DescReadingError) ? this.AscUUTValueAtMaxError : this.DescUUTValueAtMaxError;
			this.UUTValueAtMaxErrorString = DecimalDigitsRound.Round(this.UUTValueAtMaxError, TestData.UUTDecimalDigits); 

			var maxErrors = SetPointDataList.Select(t => t.ReadingError);
			this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(maxErrors.ToList());

			// A NaN maximum leaves IsReadingErrorPass unassigned by this method.
			if (!double.IsNaN(this.MaxReadingError))
				this.IsReadingErrorPass = Math.Abs(this.MaxReadingError) <= td.ToleranceOfStaticPressure;

			// If any cycle fails ValidSingleSetPoint, the verdict is null (undecided) rather than
			// false, even when the reading error passes.
			if (SetPointDataList.All(t => td.ValidSingleSetPoint(t)))
				this.Passed = this.IsReadingErrorPass;
			else
				this.Passed = null;

			return true;
		}

		
		/// <summary>
		/// Resets each cycle's four raw readings to NaN, so ValidData fails until the cycles are
		/// measured again.
		/// </summary>
		public override void ClearTestData()
		{
			ClearResultData();
			
			foreach (var t in SetPointDataList)
			{
				t.AscUUTValue = t.DescUUTValue = t.DescRefValue = t.AscRefValue = double.NaN;
				t.Passed = t.IsValidData = null; 
			}
		}

		public override void ClearResultData()
		{
			base.ClearResultData();
			this.Passed = this.IsValidData = null;
			this.AscAverageValue = this.DescAverageValue = this.AverageValueOfAscDescAverage = this.AscDescAverageDiffValue = double.NaN;
			this.AscAverageValueString = this.DescAverageValueString = this.AverageValueOfAscDescAverageString = this.AscDescAverageDiffValueString = "";
		}

		public override bool ValidData()
		{
			// Collects the four readings of every cycle, so a single NaN anywhere marks the whole
			// set point invalid and also sets IsValidData.
			var validData = new System.Collections.Generic.List<double>();
			foreach(var t in SetPointDataList)
			{
				validData.Add(t.AscRefValue);
				validData.Add(t.DescRefValue);
				validData.Add(t.AscUUTValue);
				validData.Add(t.DescUUTValue);
			}
			this.IsValidData = !PressureDataCalculator.ContainNaN(validData);
			return IsValidData.Value;
		}

		public RoundTripBloodPressureSimulatorSetPointData this[int cycleIndex]
		{
			get
			{
				return this.GetSetPointData(cycleIndex);
			}
		}
	}
}
