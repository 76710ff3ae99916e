/*
 * Holds and evaluates pressure switch calibration data: one range item for the pressure control
 * range, and a flat list of set point entries with one entry per program point per cycle.
 * Initialize builds both from the profile and the UUT info. It stores entries point by point with
 * cycles innermost, so point p, cycle c sits at p × Cycles + c; the indexer and both Convert
 * methods read the list with that formula. Calculate checks the range item, rounds set points
 * through the profile, then calculates each entry and adds repeatability across cycles.
 * ValidSingleSetPoint and CalculateSingleSetPoint hold the per-entry checks and arithmetic, and
 * four test item statuses decide which checks run and how the result is judged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// Every data collection here is rebuilt by Initialize from the UUT info, so UUTInfo is
    /// expected to be a PressureSwitchInfo. Members marked NonSerialized (selections and the
    /// grouped view) are null again after deserialization until code sets them.
    /// </summary>
    [Serializable]
    public class PressureSwitch_TestData : TestDataBase
    {
        /// <summary>
        /// Status of the pressure control range item, starting as InCalibration.
        /// InitialCalibrationItems forces it to NotCalibration when the UUT set point is not
        /// regulated. When it is NotCalibration, IsValidData and Calculate skip the range data
        /// entirely.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfPressureControlRange { get { return _TestItemOfPressureControlRange; } set { base.SetPropertyValue(ref _TestItemOfPressureControlRange, value, "TestItemOfPressureControlRange"); } }
        private CalibrationRecordTestItemStatus _TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Range data for the pressure control range item; Initialize puts exactly one entry in it
        /// whenever the profile has test program points.
        /// </summary>
        public ObservableCollection<PressureSwitchRangeData> SourcePressureRangeData { get { return _SourcePressureRangeData; } set { base.SetPropertyValue(ref _SourcePressureRangeData, value, "SourcePressureRangeData"); } }
        private ObservableCollection<PressureSwitchRangeData> _SourcePressureRangeData;
        [NonSerialized]
        private PressureSwitchRangeData _SelectedPressureRangeItem;
        public PressureSwitchRangeData SelectedPressureRangeItem { get { return _SelectedPressureRangeItem; } set { base.SetPropertyValue(ref _SelectedPressureRangeItem, value, "SelectedPressureRangeItem"); } }
        public CalibrationRecordTestItemStatus TestItemOfSetPointDeviation { get { return _TestItemOfSetPointDeviation; } set { base.SetPropertyValue(ref _TestItemOfSetPointDeviation, value, "TestItemOfSetPointDeviation"); } }
        private CalibrationRecordTestItemStatus _TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfRepeatabilityError { get { return _TestItemOfRepeatabilityError; } set { base.SetPropertyValue(ref _TestItemOfRepeatabilityError, value, "TestItemOfRepeatabilityError"); } }
        private CalibrationRecordTestItemStatus _TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfDifferentialGap { get { return _TestItemOfDifferentialGap; } set { base.SetPropertyValue(ref _TestItemOfDifferentialGap, value, "TestItemOfDifferentialGap"); } }
        private CalibrationRecordTestItemStatus _TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Chooses which readings the calculations use: true only while the differential gap item
        /// is not NotCalibration and the UUT's RegulateDifferentGap is Regulate. In that case the
        /// min and max differential gap readings are used; otherwise the plain high and low
        /// switching values are used. It is recomputed on every read, so changing the status
        /// changes later calculations.
        /// </summary>
        public bool IsUseRegulateDiferentialGap { get { return TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration && ((PressureSwitchInfo)UUTInfo).RegulateDifferentGap == RegulateType.Regulate; } }

        /// <summary>
        /// Flat list of set point entries in point-major order (all cycles of point 1, then all
        /// cycles of point 2, and so on). Code that indexes into it assumes Initialize built it
        /// that way.
        /// </summary>
        public ObservableCollection<PressureSwitchSetPointData> SourcePressureData { get { return _SourcePressureData; } set { base.SetPropertyValue(ref _SourcePressureData, value, "SourcePressureData"); } }
        private ObservableCollection<PressureSwitchSetPointData> _SourcePressureData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// View over SourcePressureData grouped by SequenceNumber, so all cycles of one program
        /// point fall in one group; it is not serialized.
        /// </summary>
        public ListCollectionView GroupedTestDataList { get { return _GroupedTestDataList; } set { base.SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); } }
        [NonSerialized]
        private PressureSwitchSetPointData _SelectedPressureSetPointData;
        public PressureSwitchSetPointData SelectedPressureSetPointData { get { return _SelectedPressureSetPointData; } set { base.SetPropertyValue(ref _SelectedPressureSetPointData, value, "SelectedPressureSetPointData"); } }

        /// <summary>
        /// The two collections are created before Initialize runs because Initialize clears and
        /// fills them; calling it with null collections would throw.
        /// </summary>
        public PressureSwitch_TestData(PressureSwitchInfo pGaugeInfo, PressureSwitchCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            SourcePressureRangeData = new ObservableCollection<PressureSwitchRangeData>();
            SourcePressureData = new ObservableCollection<PressureSwitchSetPointData>();

            Initialize();
        }

        /// <summary>
        /// Rebuilds all data from scratch and discards any readings already entered. When Profile
        /// or its TestProgramPoints is null, both lists stay empty but the grouped view is still
        /// created over the empty list.
        /// </summary>
        public override void Initialize()
        {
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;

            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
            // Reference values are calculated and shown with one decimal digit more than the UUT's
            // own digits.
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;

            SourcePressureData.Clear();
            SourcePressureRangeData.Clear(); 
            SelectedPressureRangeItem = null;

            if (Profile != null && Profile.TestProgramPoints != null)
            {
                SelectedPressureRangeItem = new PressureSwitchRangeData(this, new CalibrationPointInfo());
                // Shows the UUT set point range as "down~up"; for example, Down.P = 0.1 and Up.P =
                // 0.8 give "0.1~0.8".
                SelectedPressureRangeItem.SetPointRangeString = string.Format("{0}~{1}", uut.SetPointRange.Down.P, uut.SetPointRange.Up.P);
                SelectedPressureRangeItem.RealPressureControlRange = string.Empty;
                SelectedPressureRangeItem.UUTPressureRange = uut.Range;

                // Vacuum ranges swap the upper and lower control range tolerances compared with
                // every other range type.
                if (uut.Range.RangeType == PressureRangeType.Vacuum)
                {
                    SelectedPressureRangeItem.ToleranceOfPressureControlRangeUpper = 15;
                    SelectedPressureRangeItem.ToleranceOfPressureControlRangeLower = 95;
                }
                else
                {
                    SelectedPressureRangeItem.ToleranceOfPressureControlRangeUpper = 95;
                    SelectedPressureRangeItem.ToleranceOfPressureControlRangeLower = 15;
                }
                SourcePressureRangeData.Add(SelectedPressureRangeItem);

                // The outer loop runs over program points and the inner loop over cycles, which
                // produces the p × Cycles + c layout. With 3 points and 2 cycles, entries 0–1
                // belong to point 1, 2–3 to point 2 and 4–5 to point 3.
                for (int i = 0; i < Profile.TestProgramPoints.Count; i++)
                {
                    for (int cycleIndex = 0; cycleIndex < Profile.Cycles; cycleIndex++)
                    {
                        PressureSwitchSetPointData switch_data = new PressureSwitchSetPointData(this, Profile.TestProgramPoints[i]);
                        // CycleIndex and SequenceNumber are stored one-based; SequenceNumber is
                        // the key for grouping and for the repeatability calculation.
                        switch_data.CycleIndex = cycleIndex + 1;
                        switch_data.SequenceNumber = i + 1;

                        switch_data.ClearTestData();

                        SourcePressureData.Add(switch_data);
                    }
                }
            }

            GroupedTestDataList = CreateGroupedTestDataList(SourcePressureData, "SequenceNumber");
        }

        #region 配置校准项目功能
        /// <summary>
        /// Sets each of the four test item statuses from the configured calibration item whose Code
        /// matches. If the setting says InCalibration, a status that is already Pass or UnPass is
        /// kept, so results survive a reconfiguration; any other status becomes InCalibration. If
        /// the setting holds some other status, that status is copied over. If no item with the
        /// code exists, the status is left as it is.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationRecordTestItemStatus recordStatus = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem tempItem = null;

            //压力控制范围
            if ((this.UUTInfo as PressureSwitchInfo).RegulateSetPoint == RegulateType.UnRegulate)
            {
                // Without set point regulation the control range cannot be tested, so this item is
                // excluded whatever the settings say.
                this.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                tempItem = calItemsSetting.Where(t => t.Code == "PressureControlRange").FirstOrDefault();
                if (tempItem != null && tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if ((this.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.Pass) &&
                        (this.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else if (tempItem != null)
                {
                    this.TestItemOfPressureControlRange = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
                }
            }

            //设定点数据
            tempItem = calItemsSetting.Where(t => t.Code == "SetPointDeviation").FirstOrDefault();
            if (tempItem != null && tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if ((this.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.Pass) &&
                    (this.TestItemOfSetPointDeviation != CalibrationRecordTestItemStatus.UnPass))
                {
                    this.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else if (tempItem != null)
            {
                this.TestItemOfSetPointDeviation = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
            }


            //重复性误差
            tempItem = calItemsSetting.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (tempItem != null && tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if ((this.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.Pass) &&
                    (this.TestItemOfRepeatabilityError != CalibrationRecordTestItemStatus.UnPass))
                {
                    this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else if (tempItem != null)
            {
                this.TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
            }


            //回差
            tempItem = calItemsSetting.Where(t => t.Code == "DifferentialGap").FirstOrDefault();
            if (tempItem != null && tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if ((this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.Pass) &&
                    (this.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.UnPass))
                {
                    this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else if (tempItem != null)
            {
                this.TestItemOfDifferentialGap = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);                
            }
        }
        #endregion

        /// <summary>
        /// Builds round-trip entries for every negative set point first and every positive set
        /// point after, reading each from its place in SourcePressureData. With
        /// NegativeSetPointNumber = 2, SetPointNumber = 3 and Cycles = 2, the negatives use indices
        /// 0–3 and the positives start at (0 + 2) × 2 = 4 and run to 9, giving 10 entries. Throws
        /// ArgumentException when Profile is not a PressureCalibrationProfile. The list must hold
        /// at least (negative + positive) × Cycles entries, or indexing throws.
        /// </summary>
        public ObservableCollection<RoundTripPressureSwitchSetPointData> ConvertToSymmetricPressureData(TestDataBase testData)
        {
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            if (profile == null) throw new ArgumentException("The profile is null !");

            ObservableCollection<RoundTripPressureSwitchSetPointData> symmetricData = new ObservableCollection<RoundTripPressureSwitchSetPointData>();

            if (profile.NegativeSetPointNumber > 0)
            {
                for (int i = 0; i < profile.NegativeSetPointNumber; i++)
                {
                    for (int c = 0; c < profile.Cycles; c++)
                    {
                        PressureSwitchSetPointData setpoint = SourcePressureData[i * profile.Cycles + c];
                        RoundTripPressureSwitchSetPointData symSetpoint = new RoundTripPressureSwitchSetPointData(testData, setpoint);
                        // Here CycleIndex is the zero-based loop counter, not the one-based value
                        // Initialize stored. The ISO conversion below copies the stored value
                        // instead.
                        symSetpoint.CycleIndex = c;
                        // Each round-trip entry gets its tolerance from the UUT at its own set
                        // point through GetSingleSetPointTolerance.
                        symSetpoint.SetPointTolerance = this.GetSingleSetPointTolerance(symSetpoint);

                        symmetricData.Add(symSetpoint);
                    }
                }
            }

            if (profile.SetPointNumber > 0)
            {
                for (int i = 0; i < profile.SetPointNumber; i++)
                {
                    for (int c = 0; c < profile.Cycles; c++)
                    {
                        // Positive set points come after all negative ones in the source list, so
                        // their point index is shifted by NegativeSetPointNumber.
                        int index = i + profile.NegativeSetPointNumber;
                        PressureSwitchSetPointData setpoint = SourcePressureData[index * profile.Cycles + c];
                        RoundTripPressureSwitchSetPointData symSetpoint = new RoundTripPressureSwitchSetPointData(testData, setpoint);
                        symSetpoint.CycleIndex = c;
                        symSetpoint.SetPointTolerance = this.GetSingleSetPointTolerance(symSetpoint);

                        symmetricData.Add(symSetpoint);
                    }
                }
            }

            return symmetricData;
        }

        /// <summary>
        /// Same walk and ordering as ConvertToSymmetricPressureData, but it builds ISO17025 entries
        /// and sets no tolerance. It also throws ArgumentException when Profile is not a
        /// PressureCalibrationProfile.
        /// </summary>
        public ObservableCollection<ISO17025_PressureSwitchSetPointData> ConvertToSymmetricISOPressureData(TestDataBase testData)
        {
            PressureCalibrationProfile profile = this.Profile as PressureCalibrationProfile;
            if (profile == null) throw new ArgumentException("The profile is null !");

            ObservableCollection<ISO17025_PressureSwitchSetPointData> symmetricData = new ObservableCollection<ISO17025_PressureSwitchSetPointData>();

            if (profile.NegativeSetPointNumber > 0)
            {
                for (int i = 0; i < profile.NegativeSetPointNumber; i++)
                {
                    for (int c = 0; c < profile.Cycles; c++)
                    {
                        PressureSwitchSetPointData setpoint = SourcePressureData[i * profile.Cycles + c];
                        ISO17025_PressureSwitchSetPointData symSetpoint = new ISO17025_PressureSwitchSetPointData(testData, setpoint);
                        // Keeps the one-based cycle number that Initialize stored on the source
                        // entry.
                        symSetpoint.CycleIndex = setpoint.CycleIndex;
                        symmetricData.Add(symSetpoint);
                    }
                }
            }

            if (profile.SetPointNumber > 0)
            {
                for (int i = 0; i < profile.SetPointNumber; i++)
                {
                    for (int c = 0; c < profile.Cycles; c++)
                    {
                        int index = i + profile.NegativeSetPointNumber;
                        PressureSwitchSetPointData setpoint = SourcePressureData[index * profile.Cycles + c];
                        ISO17025_PressureSwitchSetPointData symSetpoint = new ISO17025_PressureSwitchSetPointData(testData, setpoint);
                        symSetpoint.CycleIndex = setpoint.CycleIndex;
                        symmetricData.Add(symSetpoint);
                    }
                }
            }

            return symmetricData;
        }

        /// <summary>
        /// Empties the data and selections only. The test item statuses, the decimal digits and
        /// GroupedTestDataList are left unchanged; the view still points at the now empty
        /// SourcePressureData.
        /// </summary>
        public override void Clear()
        {
            SourcePressureData.Clear();
            SourcePressureRangeData.Clear();
            SelectedPressureRangeItem = null;
            SelectedPressureSetPointData = null;
        }

        /// <summary>
        /// Valid only when the set point list is non-empty and every entry reports valid data. The
        /// range list must also be non-empty and valid unless the control range item is
        /// NotCalibration. It stops at the first invalid entry.
        /// </summary>
        public override bool IsValidData()
        {
            if (this.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (SourcePressureRangeData == null || SourcePressureRangeData.Count == 0) return false;

                foreach (PressureSwitchRangeData rangeData in SourcePressureRangeData)
                {
                    if (!rangeData.ValidData())
                        return false;
                }
            }

            if (SourcePressureData == null || SourcePressureData.Count == 0) return false;

            foreach (PressureSwitchSetPointData setpointData in SourcePressureData)
            {
                if (!setpointData.ValidData())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Runs every calculation even after a failure, so all entries get their values. It returns
        /// true and sets TestResult to Pass only when every range and set point calculation
        /// returned true.
        /// </summary>
        public override bool Calculate()
        {
            bool isAllValid = true;

            if (this.TestItemOfPressureControlRange != CalibrationRecordTestItemStatus.NotCalibration)
            {
                foreach (PressureSwitchRangeData rangeData in SourcePressureRangeData)
                {
                    if (!rangeData.Calculate())
                        isAllValid = false;
                }
            }

            PressureSwitchInfo pGaugeInfo = this.UUTInfo as PressureSwitchInfo;
            // Full scale is the width of the UUT range whatever its sign; for example, a range
            // from -100 to 600 gives 700. Every percentage in this class is relative to it.
            double fullScale = Math.Abs(pGaugeInfo.Range.Up.P - pGaugeInfo.Range.Down.P);

            //Calculate round setpoint
            Profile.RoundSetPoint(SourcePressureData.Select(t => t.CalibrationPoint), this);
            
            // Set points are rounded through the profile before this loop, so each entry
            // calculates against its rounded set point.
            foreach (PressureSwitchSetPointData spData in SourcePressureData)
            {
                if (!spData.Calculate())
                    isAllValid = false;

                // The largest and smallest high switching values are taken across all cycles of the
                // same program point, grouped by SequenceNumber. When the differential gap is regulated, the
                // minimum-gap readings are used instead of the plain ones. NaN readings propagate
                // into the result.
                double maxHSV = SourcePressureData.Where(spData1 => spData1.SequenceNumber == spData.SequenceNumber).Max(spdata =>
                    {
                        return !IsUseRegulateDiferentialGap ? spdata.HighSwitchingValue : spdata.HighSwitchingValueOfMinDifferentialGap;
                    });
                double minHSV = SourcePressureData.Where(spData1 => spData1.SequenceNumber == spData.SequenceNumber).Min(spdata =>
                    {
                        return !IsUseRegulateDiferentialGap ? spdata.HighSwitchingValue : spdata.HighSwitchingValueOfMinDifferentialGap;
                    });

                // Repeatability is the largest high switching value minus the smallest high
                // switching value over the cycles of one point. The same result is written to
                // every cycle of that point, and it is rounded to UUT digits rather than reference
                // digits.
                spData.RepeatabilityError = DecimalDigitsRound.RoundDouble45(maxHSV - minHSV, this.UUTDecimalDigits);//Round to UUT digits
                // Repeatability as a percent of full scale, rounded to two digits. For example,
                // high switching values of 10.02, 10.05 and 10.01 over three cycles give 0.04, and
                // with a full scale of 25 that is 0.16 %.
                spData.RepeatabilityErrorPercent = DecimalDigitsRound.RoundDouble45(spData.RepeatabilityError / fullScale * 100, 2);
            }

            this.TestResult = isAllValid ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return isAllValid;
        }

        /// <summary>
        /// Judges only set point deviation, repeatability and differential gap, not the control
        /// range. Unlike IsPass, it also counts InCalibration as passing, so items not yet judged
        /// do not fail it. Unknown and UnPass fail it.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            bool isPass = new List<CalibrationRecordTestItemStatus>()
            {
                  this.TestItemOfSetPointDeviation,
                  this.TestItemOfRepeatabilityError,
                  this.TestItemOfDifferentialGap
            }.All(b =>
            {
                return b == CalibrationRecordTestItemStatus.Pass ||
                       b == CalibrationRecordTestItemStatus.NotCalibration ||
                       b == CalibrationRecordTestItemStatus.InCalibration;
            });

            return isPass;
        }

        /// <summary>
        /// 压力开关校准项目判读时只需校准控制范围、设定点数据、重复性误差和回差即可进行判读，其他项目可不用关心
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Here an item counts as passed only when it is Pass or excluded (NotCalibration).
            // InCalibration, Unknown and UnPass all make the whole result UnPass.
            bool isPressurePass = false;
            if (this.TestItemOfPressureControlRange == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfPressureControlRange == CalibrationRecordTestItemStatus.Pass)
                isPressurePass = true;

            bool isSetpointPass = false;
            if (this.TestItemOfSetPointDeviation == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfSetPointDeviation == CalibrationRecordTestItemStatus.Pass)
                isSetpointPass = true;

            bool isDifferentialGapPass = false;
            if (this.TestItemOfDifferentialGap == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfDifferentialGap == CalibrationRecordTestItemStatus.Pass)
                isDifferentialGapPass = true;

            bool isRepeatabilityPass = false;
            if (this.TestItemOfRepeatabilityError == CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfRepeatabilityError == CalibrationRecordTestItemStatus.Pass)
                isRepeatabilityPass = true;

            return isPressurePass && isSetpointPass && isDifferentialGapPass && isRepeatabilityPass ?
                CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// Always returns an empty string; no failed item names are produced here.
        /// </summary>
        public override string GetNoPassItem()
        {
            return string.Empty;
        }

        /// <summary>
        /// Points every child entry back at this object through its TestData property, which the
        /// entries need before they can calculate against this test data. Null collections are
        /// skipped.
        /// </summary>
        public override void DataMapping()
        {
            if (this.SourcePressureData != null)
            {
                foreach (PressureSwitchSetPointData spData in this.SourcePressureData)
                {
                    spData.TestData = this;
                }
            }

            if (this.SourcePressureRangeData != null)
            {
                foreach (PressureSwitchRangeData rangeData in this.SourcePressureRangeData)
                {
                    rangeData.TestData = this;
                }
            }

            // Every range item gets its owner back after deserialization.
            // SelectedPressureRangeItem is not serialized, so after loading it is normally null.
            if (this.SourcePressureRangeData != null && this.SelectedPressureRangeItem != null)
            {
                this.SelectedPressureRangeItem.TestData = this;
            }
        }

        /// <summary>
        /// Both supported entry types ask the UUT for the tolerance with the entry's set point
        /// passed as both arguments. Any other entry type gets NaN.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            PressureSwitchInfo uut = this.UUTInfo as PressureSwitchInfo;

            if (spData is PressureSwitchSetPointData)
            {
                PressureSwitchSetPointData sp = spData as PressureSwitchSetPointData;
                return uut.GetTolerance(sp.SetPoint, sp.SetPoint);
            }
            else if (spData is RoundTripPressureSwitchSetPointData)
            {
                RoundTripPressureSwitchSetPointData sp = spData as RoundTripPressureSwitchSetPointData;
                return uut.GetTolerance(sp.SetPoint, sp.SetPoint);
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Resets one entry to the "no reading" state: numeric readings become NaN, their text
        /// becomes empty, and IsValidData and Passed become null, meaning not yet judged. Entries
        /// of any other type are left untouched.
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (spData is PressureSwitchRangeData)
            {
                PressureSwitchRangeData rangeData = spData as PressureSwitchRangeData;
                rangeData.LowSwitchingOfMinSetPointValue = rangeData.HighSwitchingOfMaxSetPointValue = double.NaN;
                rangeData.LowSwitchingOfMinSetPointValueString = rangeData.HighSwitchingOfMaxSetPointValueString = string.Empty;
                rangeData.IsValidData = rangeData.Passed = null;
            }
            else if (spData is PressureSwitchSetPointData)
            {
                PressureSwitchSetPointData spPoint = spData as PressureSwitchSetPointData;

                spPoint.LowSwitchingValue = spPoint.HighSwitchingValue =
                    spPoint.LowSwitchingValueOfMaxDifferentialGap = spPoint.LowSwitchingValueOfMinDifferentialGap =
                    spPoint.HighSwitchingValueOfMinDifferentialGap = spPoint.HighSwitchingValueOfMaxDifferentialGap = double.NaN;
                spPoint.LowSwitchingValueString = spPoint.HighSwitchingValueString =
                    spPoint.LowSwitchingValueOfMaxDifferentialGapString = spPoint.LowSwitchingValueOfMinDifferentialGapString =
                    spPoint.HighSwitchingValueOfMinDifferentialGapString = spPoint.HighSwitchingValueOfMaxDifferentialGapString = string.Empty;
                spPoint.IsValidData = spPoint.Passed = null;
            }
        }

        /// <summary>
        /// An entry is valid when none of the readings the current mode needs is NaN. Four readings
        /// are needed with a regulated differential gap, two without. Readings the mode does not
        /// use may stay NaN. Other entry types return false without changing IsValidData.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            if (spData is PressureSwitchSetPointData)
            {
                PressureSwitchSetPointData spData1 = spData as PressureSwitchSetPointData;
                List<double> values = new List<double>();
                PressureSwitchInfo pGaugeInfo = this.UUTInfo as PressureSwitchInfo;

                if (IsUseRegulateDiferentialGap)//定差环节时有四个判读点
                {
                    values.Add(spData1.HighSwitchingValueOfMinDifferentialGap);
                    values.Add(spData1.LowSwitchingValueOfMinDifferentialGap);
                    values.Add(spData1.HighSwitchingValueOfMaxDifferentialGap);
                    values.Add(spData1.LowSwitchingValueOfMaxDifferentialGap);
                }
                else
                {
                    values.Add(spData1.HighSwitchingValue);
                    values.Add(spData1.LowSwitchingValue);
                }

                // List.Contains compares with double.Equals, under which NaN equals NaN, so this
                // finds a missing reading even though NaN == NaN is false.
                spData1.IsValidData = !values.Contains(double.NaN);
                return spData1.IsValidData.Value;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false without changing Passed when ValidSingleSetPoint fails. That check also
        /// rejects any entry that is not a PressureSwitchSetPointData, so spData1 is non-null
        /// below. Each check adds one flag, and the entry passes only if every flag is true.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> passedFlags = new List<bool>();

            if (!ValidSingleSetPoint(spData))
                return false;
            
            PressureSwitchInfo pGaugeInfo = this.UUTInfo as PressureSwitchInfo;
            double fullScale = Math.Abs(pGaugeInfo.Range.Up.P - pGaugeInfo.Range.Down.P);
            double accuracy = pGaugeInfo.Accuracy.FSPercent;
            double absAccuracy = Math.Abs(accuracy);
            PressureSwitchSetPointData spData1 = spData as PressureSwitchSetPointData;
            SwitchCalibrationPointInfo swInfo = new SwitchCalibrationPointInfo();

            // A SwitchCalibrationPointInfo carries its own control type. Otherwise a fresh
            // instance is used, set to Low only when the UUT trip type is Low.
            if (spData.CalibrationPoint is SwitchCalibrationPointInfo)
            {
                swInfo = spData.CalibrationPoint as SwitchCalibrationPointInfo;
            }
            else
            {
                if (pGaugeInfo.TripType == PressureSwitchTripType.Low)
                    swInfo.Type = PressureSwitchSetPointControlType.Low;
            }

            if (IsUseRegulateDiferentialGap)
            {
                // The deviation is measured at the low switching value for low-type points and at
                // the high one otherwise; with a regulated gap, the readings taken at the minimum
                // differential gap are used.
                double referenceValue = swInfo.Type == PressureSwitchSetPointControlType.Low ? spData1.LowSwitchingValueOfMinDifferentialGap : spData1.HighSwitchingValueOfMinDifferentialGap;
                spData1.SetPointDeviation = DecimalDigitsRound.RoundDouble45(
                                    referenceValue - spData1.CalibrationPoint.SetPoint,
                                    ReferenceDecimalDigits);
                // Example: set point 1.000, reading 1.012 and full scale 2.5 give a deviation of
                // 0.012 and 0.48 %. With an FS accuracy of 0.5 this passes.
                spData1.SetPointDeviationPercent = DecimalDigitsRound.RoundDouble45(spData1.SetPointDeviation / fullScale * 100, 2);
                passedFlags.Add(Math.Abs(spData1.SetPointDeviationPercent) <= accuracy);

                if (TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    spData1.DifferentialGapMin = DecimalDigitsRound.RoundDouble45(Math.Abs(spData1.HighSwitchingValueOfMinDifferentialGap - spData1.LowSwitchingValueOfMinDifferentialGap),
                        ReferenceDecimalDigits);
                    spData1.DifferentialGapMax = DecimalDigitsRound.RoundDouble45(Math.Abs(spData1.HighSwitchingValueOfMaxDifferentialGap - spData1.LowSwitchingValueOfMaxDifferentialGap),
                        ReferenceDecimalDigits);
                    spData1.DifferentialGapPercentMin = DecimalDigitsRound.RoundDouble45(spData1.DifferentialGapMin / fullScale * 100, 2);
                    spData1.DifferentialGapPercentMax = DecimalDigitsRound.RoundDouble45(spData1.DifferentialGapMax / fullScale * 100, 2);
                    // In regulated mode the gap must be adjustable over a wide span: the largest
                    // gap must reach at least 30 % of full scale and the smallest must be at most
                    // 10 %. For example, with full scale 10, gaps of 3.2 and 0.8 give 32 % and 8
                    // %, which passes.
                    passedFlags.Add(spData1.DifferentialGapPercentMax >= 30 && spData1.DifferentialGapPercentMin <= 10);
                }
            }
            else
            {
                double referenceValue = swInfo.Type == PressureSwitchSetPointControlType.Low ? spData1.LowSwitchingValue : spData1.HighSwitchingValue;
                spData1.SetPointDeviation = DecimalDigitsRound.RoundDouble45(
                                    referenceValue - spData1.CalibrationPoint.SetPoint,
                                    ReferenceDecimalDigits);
                spData1.SetPointDeviationPercent = DecimalDigitsRound.RoundDouble45(spData1.SetPointDeviation / fullScale * 100, 2);
                passedFlags.Add(Math.Abs(spData1.SetPointDeviationPercent) <= accuracy);

                if (TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // In unregulated mode the gap is the signed high minus low reading; only its
                    // size is checked, below.
                    spData1.DifferentialGap = DecimalDigitsRound.RoundDouble45(spData1.HighSwitchingValue - spData1.LowSwitchingValue, ReferenceDecimalDigits);
                    spData1.DifferentialGapPercent = DecimalDigitsRound.RoundDouble45(spData1.DifferentialGap / fullScale * 100, 2);
                    passedFlags.Add((Math.Abs(spData1.DifferentialGapPercent) <= 10));//如果不使用定差环节，那么回差误差应当不超过10%
                }
            }

            bool isPass = passedFlags.All( b => b);
            spData1.Passed = isPass;
            return isPass;
        }

        /// <summary>
        /// Zero-based access by cycle and program point through the p × Cycles + c layout. For
        /// example, with Cycles = 3, [1, 2] is entry 7. The getter returns null when cycleIndex ≥
        /// Cycles or pointIndex ≥ the point count, and the setter ignores such writes.
        /// </summary>
        public PressureSwitchSetPointData this[int cycleIndex, int pointIndex]
        {
            get 
            {
                if (cycleIndex < Profile.Cycles && pointIndex < Profile.TestProgramPoints.Count)
                    return SourcePressureData[pointIndex * Profile.Cycles + cycleIndex];
                else
                    return null;
            }
            set
            {
                if (cycleIndex < Profile.Cycles && pointIndex < Profile.TestProgramPoints.Count)
                    SourcePressureData[pointIndex * Profile.Cycles + cycleIndex] = value;
            }
        }
    }
}
