/*
 * Holds and grades calibration data for an RTD switch gauge. Each profile point is expanded into
 * one set-point entry, and each entry holds one cycle entry per profile cycle; the cycle entries
 * are also gathered into a view grouped by cycle. AssignmentData parses and rounds the readings
 * that were entered as strings. Calculate then derives the base tolerance from full-scale accuracy
 * and span, has each set point compute its own errors and dead values, and grades the base-error
 * item against that tolerance. The base-error and hysteresis-error statuses decide the overall
 * result in IsPass and GetIsDataCalcPass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Metro;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.TestData.Process
{
    [Serializable]
    public class Process_RTD_Switches_TestData : TestDataBase
    {
        /// <summary>
        /// If UUTInfo is still null at this point, Initialize returns at once, so the instance
        /// holds no set-point data until Initialize is called again with UUTInfo set.
        /// </summary>
        public Process_RTD_Switches_TestData()
        {
            Initialize();
        }

        public Process_RTD_Switches_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();

            RTDSwitchesGaugeInfo info = uutInfo as RTDSwitchesGaugeInfo;
		}

        /// <summary>
        /// These three fields are NonSerialized, so the bound tab items, the grouped view and the
        /// selection are not kept when the object is serialized. Only SourceProcessData and the
        /// summary fields travel with it.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;
        /// <summary>
        /// One entry per profile point, in profile order, each owning one cycle entry per profile
        /// cycle. AssignmentData, CalculateError, IsValidSensorData and the chart all read this
        /// collection.
        /// </summary>
        private ObservableCollection<RTDSwitches_SetPointData> _SourceProcessData;
        private double _MinDeadValue;
        private string _MinDeadValueStr;
        private double _MaxDeadValue;
        private string _MaxDeadValueStr;
        private double _MaxSetPointError;
        private string _MaxReadingErrorStr;
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// Gets or sets All value Calculated.
        /// </summary>
        private Boolean _IsAllValueCalculatedValid = false;

        /// <summary>
        /// Hysteresis starts as NotCalibration, which IsPass ignores. Base error starts as
        /// InCalibration, so IsPass reports UnPass until CalculateError grades it.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

        #region Property

        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get
            {
                return _BindingProcessData;
            }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value, "BindingProcessData");
            }
        }

        /// <summary>
        /// Gets or sets grouped data.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        /// <summary>
        /// Gets or sets current selected item.
        /// </summary>
        public ProcessDataTabItem SelectedCycleItem
        {
            get
            {
                return _SelectedCycleItem;
            }
            set
            {
                SetPropertyValue(ref _SelectedCycleItem, value, "SelectedCycleItem");
            }
        }

        public ObservableCollection<RTDSwitches_SetPointData> SourceProcessData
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

        /// <summary>
        /// Gets or sets min dead value.
        /// </summary>
        public double MinDeadValue
        {
            get
            {
                return _MinDeadValue;
            }
            set
            {
                SetPropertyValue(ref _MinDeadValue, value, "MinDeadValue");
            }
        }

        /// <summary>
        /// Gets or sets Min Dead Value Str.
        /// </summary>
        public String MinDeadValueStr
        {
            get
            {
                return _MinDeadValueStr;
            }
            set
            {
                SetPropertyValue(ref _MinDeadValueStr, value, "MinDeadValueStr");
            }
        }

        /// <summary>
        /// Gets or sets max dead value.
        /// </summary>
        public double MaxDeadValue
        {
            get
            {
                return _MaxDeadValue;
            }
            set
            {
                SetPropertyValue(ref _MaxDeadValue, value, "MaxDeadValue");
            }
        }

        /// <summary>
        /// Gets or sets Max Dead Value Str.
        /// </summary>
        public String MaxDeadValueStr
        {
            get
            {
                return _MaxDeadValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxDeadValueStr, value, "MaxDeadValueStr");
            }
        }

        /// <summary>
        /// Gets or sets max error.
        /// </summary>
        public double MaxSetPintError
        {
            get
            {
                return _MaxSetPointError;
            }
            set
            {
                SetPropertyValue(ref _MaxSetPointError, value, "MaxSetPintError");
            }
        }

        /// <summary>
        /// Gets or sets Max Reading Error Str.
        /// </summary>
        public String MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// Gets or sets tolerance of base.
        /// </summary>
        public double ToleranceOfBase{ get; set; }

        /// <summary>
        /// Gets or sets Tolerance Of Base Str.
        /// </summary>
        public String ToleranceOfBaseStr
        {
            get
            {
                return _ToleranceOfBaseStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfBaseStr, value, "ToleranceOfBaseStr");
            }
        }

        /// <summary>
        /// Gets or sets All value Calculated.
        /// </summary>
        public Boolean IsAllValueCalculatedValid
        {
            get
            {
                return _IsAllValueCalculatedValid;
            }
            set
            {
                SetPropertyValue(ref _IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid");
            }
        }

        /// <summary>
        /// Gets TestItemStatusList.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // A new list is built on every read, base error first and then hysteresis, and IsPass
            // grades over it.
            get
            {
                return new List<CalibrationRecordTestItemStatus>() { 
                    TestItemOfBaseError,
                    TestItemOfHysteresisError
                };
            }
        }

        /// <summary>
        /// Gets or sets hysteresis error.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        /// <summary>
        /// Gets or sets base error.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get
            {
                return _TestItemOfBaseError;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError", true))
                {
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                    }
                }
            }
        }

        #endregion

		#region Base implement

		/// <summary>
		/// Turns the string readings of every cycle entry into numbers and rounds the strings. It
		/// does nothing when SourceProcessData is null.
		/// </summary>
		public override void AssignmentData()
		{
			if (SourceProcessData == null) return;
			foreach (var sp in SourceProcessData)
			{
				foreach (var cdp in sp.SetPointDataList)
				{
					// The numeric values are cleared first, so an entry whose string no longer
					// parses ends up NaN instead of keeping an old value.
					cdp.SetValue = cdp.ResetValue = double.NaN;
					double temS = double.NaN;
					if (double.TryParse(cdp.SetValueStr, out temS))
					{
						// The string is rounded to the reference digits, while the numeric value
						// keeps the full precision parsed from the unrounded string.
						cdp.SetValueStr = DecimalDigitsRound.Round(cdp.SetValueStr, ReferenceDecimalDigits);
						cdp.SetValue = temS;
					}
                    if (double.TryParse(cdp.ResetValueStr, out temS))
                    {
                        cdp.ResetValueStr = DecimalDigitsRound.Round(cdp.ResetValueStr, ReferenceDecimalDigits);
                        cdp.ResetValue = temS;
                    }
                    // SetResetDiffValue and SetPointError are read back from the cycle entry.
                    // Their strings are rewritten only when the value is not NaN, so a missing
                    // reading leaves the earlier text in place. The difference is rounded to
                    // reference digits and the error to UUT digits.
                    if (!double.IsNaN(cdp.SetResetDiffValue))
						cdp.SetResetDiffValueStr = DecimalDigitsRound.Round(cdp.SetResetDiffValue, ReferenceDecimalDigits);
					if (!double.IsNaN(cdp.SetPointError))
						cdp.SetPointErrorStr = DecimalDigitsRound.Round(cdp.SetPointError, UUTDecimalDigits);

                    double tolerance = Math.Abs(((RTDSwitchesGaugeInfo)this.UUTInfo).UpValue - ((RTDSwitchesGaugeInfo)this.UUTInfo).DownValue);
				}
			}            
		}

		public override void Initialize()
		{
			// With no UUT info there is nothing to size the digits from, so nothing is reset or
			// rebuilt.
			if (UUTInfo == null) return;

			Clear();

			RTDSwitchesGaugeInfo info = UUTInfo as RTDSwitchesGaugeInfo;
			UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
			// Reference readings carry one decimal more than the unit under test. For example, if
			// GetDataDigits gives 2, reference strings are rounded to 3 places.
			ReferenceDecimalDigits = UUTDecimalDigits + 1;
			InitilizeProfile();
		}

		/// <summary>
		/// Keeps the set-point structure and only empties each set point's recorded data. The two
		/// test-item statuses are left as they are.
		/// </summary>
		public override void Clear()
		{
			TestResult = CalibrationRecordTestItemStatus.InCalibration;
			NoPassContent = String.Empty;
			if (SourceProcessData != null)
			{
				foreach (var sp in SourceProcessData)
					sp.ClearTestData();
			}
		}

		public override bool IsValidData()
		{
			if (!IsValidSensorData())
				return false;

			return true;
		}

		public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // When the UUT info is not an RTD switch gauge, this returns false without touching
            // NoPassContent or TestResult.
            if (CalculateTolerance() == false)
            {
                return false;
            }
            CalculateError(noPassContentStringBuilder);
			// NoPassContent is replaced with whatever CalculateError appended to the builder.
			NoPassContent = noPassContentStringBuilder.ToString();
			// TestResult comes from IsPass after grading, so an item still InCalibration, for
			// example after invalid readings, makes the result UnPass.
			TestResult = IsPass();
			return TestResult == CalibrationRecordTestItemStatus.Pass;
		}


		public override CalibrationRecordTestItemStatus IsPass()
		{
            // Only Pass and NotCalibration count as passing. For example, base Pass with
            // hysteresis NotCalibration gives Pass, while base Pass with hysteresis InCalibration
            // gives UnPass.
            bool testPass = TestItemStatusList.All(b =>{return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration;});
			return testPass ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
		}

		public override string GetNoPassItem()
		{
			return NoPassContent;
		}

		/// <summary>
		/// Points every set point and each of its cycle entries back at this instance, so their own
		/// calculations read this object's digits and tolerance.
		/// </summary>
		public override void DataMapping()
		{
			if (SourceProcessData != null)
			{
				foreach (var sp in SourceProcessData)
				{
					sp.TestData = this;
					foreach (var dc in sp.SetPointDataList)
						dc.TestData = this;
				}
			}
		}

		/// <summary>
		/// Returns NaN for any set point. Grading here uses the whole-span ToleranceOfBase from
		/// CalculateTolerance instead.
		/// </summary>
		public override double GetSingleSetPointTolerance(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
		{
			return double.NaN;
		}

		public override void InitialSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
		{
		}

		public override bool ValidSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
		{
			return true;
		}

		public override bool CalculateSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
		{
			return true;
		}

		/// <summary>
		/// Passing false keeps a hysteresis status that is already Pass or UnPass when the selected
		/// setting is InCalibration.
		/// </summary>
		public override void InitialCalibrationItems(ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
		{
			InitialCalibrationItems(false, calItemsSetting);
		}

		/// <summary>
		/// Replaces SourceProcessData with a new structure built from the profile. For example, 3
		/// points and 2 cycles give 3 set-point entries and 6 cycle entries, with CycleIndex 1–2
		/// and SequenceNumber 1–3.
		/// </summary>
		public override void InitilizeProfile(bool isInitilizeRefValue)
		{
			TestResult = CalibrationRecordTestItemStatus.InCalibration;

			SourceProcessData = new ObservableCollection<RTDSwitches_SetPointData>();

			ObservableCollection<RTDSwitches_SingleCyclePointData> groupSource = new ObservableCollection<RTDSwitches_SingleCyclePointData>();
			if (Profile != null && Profile.Points != null)
			{                
				for (int i = 0; i < Profile.Points.Count; i++)
				{
                    RTDSwitches_SetPointData spData = new RTDSwitches_SetPointData(this);                    
					for (int j = 0; j < Profile.Cycles; j++)
					{
                        RTDSwitches_SingleCyclePointData cdp = new RTDSwitches_SingleCyclePointData();
						cdp.TestData = this;
						cdp.CycleIndex = j + 1;
						cdp.SequenceNumber = i + 1;
						cdp.SetPoint = Profile.Points[i].SetPoint;
						cdp.CalibrationPoint = Profile.Points[i];
						spData.SetPointDataList.Add(cdp);
						groupSource.Add(cdp);
					}
					spData.SetPoint = Profile.Points[i].SetPoint;
					spData.CalibrationPoint = Profile.Points[i];

					SourceProcessData.Add(spData);
				}
				// Rounding and sequencing run over the finished list, once every set point has
				// been added.
				Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
				SequencingService.SetCollectionSequence(SourceProcessData);
			}
			// The view is rebuilt on every call, even from an empty source when the profile has no
			// points, and it is grouped by the CycleIndex property name passed in.
			GroupedTestDataList = CreateGroupedTestDataList(groupSource, "CycleIndex");
		}

		#endregion

        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }

        /// <summary>
        /// Returns false when the UUT info is not an RTD switch gauge. In that case ToleranceOfBase
        /// keeps its previous value.
        /// </summary>
        public Boolean CalculateTolerance()
        {
            RTDSwitchesGaugeInfo tInfo = this.UUTInfo as RTDSwitchesGaugeInfo;
            if (tInfo == null)
            {
                return false;
            }
            // The tolerance is a percentage of the span. For example, FullScaleAccuracy 0.5 with
            // UpValue 200 and DownValue 0 gives 0.5 × 200 / 100 = 1.0.
            ToleranceOfBase = tInfo.FullScaleAccuracy * Math.Abs(tInfo.UpValue - tInfo.DownValue) / 100d;
            // The display string is rounded to three places no matter what the resolution is, and
            // shows the absolute value without a "%" suffix.
            ToleranceOfBaseStr = String.Format("±{0}", DecimalDigitsRound.Round(ToleranceOfBase,3));
            return true;
        }

        /// <summary>
        /// This method grades only the base-error item. Past the validity check, hysteresis is left
        /// at the status set by InitialCalibrationItems.
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Invalid or empty readings end the method, so the earlier error values and strings
            // stay as they were; items graded Pass go back to InCalibration.
            if (IsValidSensorData() == false)
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            RTDSwitchesGaugeInfo tInfo = this.UUTInfo as RTDSwitchesGaugeInfo;
            List<double> tolerances = new List<double>();

            // Each set point runs Calculate before its max-error, dead-value and pass summaries
            // are taken, so those summaries read freshly computed values.
            foreach (RTDSwitches_SetPointData spdTemp in this.SourceProcessData)
            {
                spdTemp.Calculate();
                spdTemp.GetThisSetPintMaxValueError(UUTDecimalDigits);
                spdTemp.GetThisSetPintMaxDeadValue(UUTDecimalDigits);
                spdTemp.GetThisSetPintMinDeadValue(UUTDecimalDigits);
                spdTemp.GetThisSetPointIsPassed(ToleranceOfBase);
            }

            double maxError = this.SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            double minError = this.SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            // This keeps whichever extreme has the larger magnitude, with its sign. For example,
            // per-set-point errors 0.3, -0.5 and 0.1 give max 0.3 and min -0.5, and -0.5 is kept.
            // On equal magnitudes the min is kept.
            if (Math.Abs(maxError) > Math.Abs(minError))
            {
                MaxSetPintError = maxError;
            }
            else
            {
                MaxSetPintError = minError;
            }
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(MaxSetPintError, UUTDecimalDigits);

            // Max dead value is the largest of the set points' maxima, and min dead value is the
            // smallest of their minima.
            this.MaxDeadValue = this.SourceProcessData.Max(t => t.ThisSetPointMaxDeadValue);
            this.MaxDeadValueStr = DecimalDigitsRound.Round(MaxDeadValue, UUTDecimalDigits);

            this.MinDeadValue = this.SourceProcessData.Min(t => t.ThisSetPointMinDeadValue);
            this.MinDeadValueStr = DecimalDigitsRound.Round(MinDeadValue, UUTDecimalDigits);
            // The flag is true only when all three summary strings came back non-empty from
            // rounding.
            if (!string.IsNullOrEmpty(MaxReadingErrorStr) &&
                !string.IsNullOrEmpty(MaxDeadValueStr) &&
                !string.IsNullOrEmpty(MinDeadValueStr))
            {
                this.IsAllValueCalculatedValid = true;
            }
            else
            {
                this.IsAllValueCalculatedValid = false;
            }
            // A base item set to NotCalibration is never graded. Otherwise it fails when the
            // largest error's magnitude exceeds ToleranceOfBase, and an error exactly equal to it
            // passes. It also fails when any set point reports Passed false. For example, with
            // tolerance 1.0 an error of -0.5 moves on to the per-set-point check.
            if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (Math.Abs(this.MaxSetPintError) > ToleranceOfBase)
                {
                    this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                }
                else if (this.SourceProcessData.Where(t=>t.Passed==false) != null &&
                    this.SourceProcessData.Where(t => t.Passed == false).ToList().Count > 0)
                {
                    this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                }
                else
                {
                    this.TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                }
            }
        }

        /// <summary>
        /// Returns false for a null or empty collection, or as soon as a set point has no cycle
        /// entries. A failing cycle entry only clears the result, and the loop goes on checking the
        /// rest.
        /// </summary>
        public bool IsValidSensorData()
        {
            bool result = true;
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
                return false;

            foreach (var csData in SourceProcessData)
            {
                if (csData.SetPointDataList == null || csData.SetPointDataList.Count == 0)
                    return false;
                foreach (var cdData in csData.SetPointDataList)
                {
                    if (!cdData.ValidData())
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Base error is always reset to InCalibration here. Only the hysteresis item follows the
        /// calibration-item settings.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationRecordTestItemStatus newItemStatus = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem selectedItem = null;
            PressureSensorInfo info = this.UUTInfo as PressureSensorInfo;
            this.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            // Initial Hysteres Error item
             selectedItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // When no item with the code "HysteresisError" is present, the hysteresis status stays
            // unchanged.
            if (selectedItem != null)
            {
                if (selectedItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // For an existing record, a graded Pass or UnPass survives. Any other status,
                    // or any status on a new record, becomes InCalibration.
                    if (isNew || (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Any other selection, such as NotCalibration, is copied over by status ID.
                    // NotCalibration then drops the item out of IsPass.
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(selectedItem.SelectedStatus.StatusID);
                }
            }

        }

        /// <summary>
        /// Looser than IsPass because InCalibration also counts as passing. So this is false only
        /// when an item is UnPass or holds some other status.
        /// </summary>
        public override Boolean GetIsDataCalcPass()
        {
            bool isPass;

            isPass =
                ((new List<CalibrationRecordTestItemStatus> { 
                TestItemOfBaseError, 
                TestItemOfHysteresisError}).All(b =>
                {
                    return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration;
                }));
            return isPass;
        }

        /// <summary>
        /// Returns an empty collection, never null, when there is no test data.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_RTD_Switches_TestData testData)
        {
            ObservableCollection<ChartPoint> returnCps = new ObservableCollection<ChartPoint>();

            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        // Only the first cycle of each set point is charted, and a point whose
                        // error is NaN is left out. Every point carries the same ToleranceOfBase
                        // and is drawn as an up stroke.
                        RTDSwitches_SingleCyclePointData tempCpd = testData.SourceProcessData[i].DataCycle1;
                        if (tempCpd != null)
                        {
                            if (!double.IsNaN(tempCpd.SetPointError))
                            {
                                ChartPoint temCp = new ChartPoint();
                                temCp.SetPoint = tempCpd.SetPoint;
                                temCp.Error = tempCpd.SetPointError;
                                temCp.Tolerance = testData.ToleranceOfBase;
                                temCp.DecimalDigits = testData.UUTDecimalDigits;
                                temCp.Stroke = Stroke.Up;
                                returnCps.Add(temCp);
                            }
                        }
                    }
                }
            }
            return returnCps;
        }
    }
}
