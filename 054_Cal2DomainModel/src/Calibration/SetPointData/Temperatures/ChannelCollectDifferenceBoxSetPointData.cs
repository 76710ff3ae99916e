/*
 * Holds one acquisition box's per-channel readings and judges the box by the spread between its
 * channel averages. The constructor builds one channel object per channel name on the board. Each
 * channel shares the calibration point, the test data and the tolerance, and Group gets one index
 * for each block of ten channels. Calculate first has each channel average its own readings, then
 * takes the highest channel average minus the lowest and compares the result strictly against the
 * tolerance value. The other data methods forward to each non-null channel, because the box keeps
 * no readings of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    #region 通道集电极电位差箱子SetPointData

    [Serializable]
    public class ChannelCollectDifferenceBoxSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Number of channels per display group; the size of Group is derived from it in the
        /// constructor.
        /// </summary>
        const int DefaultChannelCount = 10;

        /// <summary>
        /// If point or testData is null the box is left empty, with no channels, no groups and no
        /// name. Otherwise item and calItem are read directly, so both must be set.
        /// </summary>
        public ChannelCollectDifferenceBoxSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, ParasiticPotentialDataAcquisitionBoardInfo item, ChannelCollectDifferenceCalibrationItem calItem)
        {
            if (point == null || testData == null) return;
            CalibrationPoint = point;
            TestData = testData;

            BoxName = item.BoxName;
            ToleranceValue = calItem.ElectricalTolerance;

            // Ceiling division. For example, 23 channels give 23 / 10 = 2 plus 1 for the remainder
            // of 3, so 3 groups. 20 channels give exactly 2, and no channels give 0.
            int groupCount = item.ChannelsName.Count / DefaultChannelCount + (item.ChannelsName.Count % DefaultChannelCount == 0 ? 0 : 1);
            // Group holds only the indexes 0 to groupCount − 1, not the channels themselves.
            for (int i = 0; i < groupCount; i++) Group.Add(i);

            foreach (string name in item.ChannelsName)
            {
                // Every channel gets the same calItem, so each one takes its tolerance and its
                // number of reading slots from it.
                ChannelCollectDifferenceChannelSetPointData cSetPointData = new ChannelCollectDifferenceChannelSetPointData(point, testData, name, calItem);
                ChannelSetPointDatas.Add(cSetPointData);
            }
        }

        string _BoxName;
        public string BoxName
        {
            get { return _BoxName; }
            set { SetPropertyValue(ref _BoxName, value, () => this.BoxName); }
        }

        /// <summary>
        /// Stays NaN until Calculate succeeds. The setter keeps ChannelCollectDifferenceValueMaxStr
        /// in step with the value.
        /// </summary>
        double _ParasiticPotentialDataMax = double.NaN;
        public double ChannelCollectDifferenceValueMax
        {
            get { return _ParasiticPotentialDataMax; }
            set
            {
                // The string is built with the DecimalDigits in force at the time of the set. A
                // later change of digits does not reformat it until the value is set again.
                if (double.IsNaN(value)) ChannelCollectDifferenceValueMaxStr = "";
                else ChannelCollectDifferenceValueMaxStr = DecimalDigitsRound.GetBindingValue(value, DecimalDigits, string.Empty, false);
                SetPropertyValue(ref _ParasiticPotentialDataMax, value, () => this.ChannelCollectDifferenceValueMax);
            }
        }

        string _ChannelCollectDifferenceValueMaxStr;
        public string ChannelCollectDifferenceValueMaxStr
        {
            get { return _ChannelCollectDifferenceValueMaxStr; }
            set { SetPropertyValue(ref _ChannelCollectDifferenceValueMaxStr, value, () => this.ChannelCollectDifferenceValueMaxStr); }
        }



        PhysicalQuantity _ToleranceValue = new PhysicalQuantity();
        public PhysicalQuantity ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                // A NaN tolerance shows as a blank string instead of "NaN".
                if (double.IsNaN(value.Value)) ToleranceValueStr = "";
                else ToleranceValueStr = value.ToString();
                SetPropertyValue(ref _ToleranceValue, value, () => this.ToleranceValue);
            }
        }

        string _ToleranceValueStr;
        public string ToleranceValueStr
        {
            get { return _ToleranceValueStr; }
            set { SetPropertyValue(ref _ToleranceValueStr, value, () => this.ToleranceValueStr); }
        }

        bool _IsPassed;
        public bool IsPassed
        {
            get { return _IsPassed; }
            set
            {
                SetPropertyValue(ref _IsPassed, value, () => this.IsPassed);
                // The label is refreshed only through this setter. Until IsPassed is first
                // assigned, IsPassedToString stays null even though IsPassed reads false.
                if (IsPassed)
                {
                    IsPassedToString = "合格";
                }
                else
                {
                    IsPassedToString = "不合格";
                }
            }
        }

        string _IsPassedToString;
        public string IsPassedToString
        {
            get { return _IsPassedToString; }
            set { SetPropertyValue(ref _IsPassedToString, value, "IsPassedToString"); }
        }

        /// <summary>
        /// Controls the rounding of ChannelCollectDifferenceValueMaxStr. SetDataDecimalDigits
        /// changes it together with every channel.
        /// </summary>
        int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits);
            }
        }


        /// <summary>
        /// Filled once by the constructor; nothing here rebuilds it if ChannelSetPointDatas changes
        /// later.
        /// </summary>
        List<int> _Group = new List<int>();
        public List<int> Group
        {
            get { return _Group; }
            set { SetPropertyValue(ref _Group, value, () => this.Group); }
        }

        ObservableCollection<ChannelCollectDifferenceChannelSetPointData> _ChannelSetPointDatas = new ObservableCollection<ChannelCollectDifferenceChannelSetPointData>();
        public ObservableCollection<ChannelCollectDifferenceChannelSetPointData> ChannelSetPointDatas
        {
            get { return _ChannelSetPointDatas; }
            set { SetPropertyValue(ref _ChannelSetPointDatas, value, () => this.ChannelSetPointDatas); }
        }

        public override bool ValidData()
        {
            // True only when every channel holds no NaN reading. A box with no channels counts as
            // valid.
            return ChannelSetPointDatas.All(t => t.ValidData());
        }

        public override void AssignmentData()
        {
            // Turns each channel's entered text into numeric reading values before Calculate is
            // run.
            foreach (ChannelCollectDifferenceChannelSetPointData cppData in ChannelSetPointDatas)
            {
                if (cppData != null)
                {
                    cppData.AssignmentData();
                }
            }
        }

        public override void ClearTestData()
        {
            // Resets the shared result flags to null, clears each channel's readings and averages,
            // then clears the results once more through ClearResultData. The box's own maximum
            // difference and IsPassed are not touched here.
            Passed = IsValidData = null;
            foreach (ChannelCollectDifferenceChannelSetPointData cppData in ChannelSetPointDatas)
            {
                if (cppData != null)
                {
                    cppData.ClearTestData();
                }
            }            
            ClearResultData();
        }

        public void ClearResultData()
        {
            foreach (ChannelCollectDifferenceChannelSetPointData cppData in ChannelSetPointDatas)
            {
                if (cppData != null)
                {
                    cppData.ClearResultData();
                }
            }
        }

        public void SetDataDecimalDigits(int decimalDigits)
        {
            // The box's own digits are set first, so the next maximum difference uses the same
            // rounding as the channels.
            this.DecimalDigits = decimalDigits;
            if (ChannelSetPointDatas != null && ChannelSetPointDatas.Count > 0)
            {
                foreach (ChannelCollectDifferenceChannelSetPointData setPointData in ChannelSetPointDatas)
                {
                    setPointData.SetDataDecimalDigits(decimalDigits);
                }
            }
        }

        public override bool Calculate()
        {
            // A null channel list makes the whole calculation fail without touching any result.
            bool result = ChannelSetPointDatas != null;
            if (result)
            {
                foreach (ChannelCollectDifferenceChannelSetPointData data in ChannelSetPointDatas)
                {
                    // Every channel is reset to non-extreme before the run, so marks from an
                    // earlier run do not linger. Only the new highest and lowest are flagged again
                    // below.
                    data.IsNotExtremun = true;
                    // One failing channel does not stop the loop; the remaining channels still
                    // compute their averages. However, the box then returns false and skips the
                    // difference step.
                    if (data == null || !data.Calculate()) result = false;
                }
               
                // When any channel fails, ChannelCollectDifferenceValueMax and IsPassed keep their
                // previous values. The Count check keeps FirstOrDefault from returning null.
                if (result && ChannelSetPointDatas.Count > 0)
                {
                    // Sorting by average picks the highest and lowest channels. Because LINQ
                    // ordering is stable, equal averages resolve to the earliest channel in the
                    // collection.
                    ChannelCollectDifferenceChannelSetPointData maxData = ChannelSetPointDatas.OrderByDescending(t => t.ChannelCollectAverageValue).FirstOrDefault();
                    ChannelCollectDifferenceChannelSetPointData minData = ChannelSetPointDatas.OrderBy(t => t.ChannelCollectAverageValue).FirstOrDefault();
                    // When all averages are equal, as with a single channel, no channel is flagged
                    // as extreme and the difference below is 0.
                    if (maxData.ChannelCollectAverageValue != minData.ChannelCollectAverageValue)
                    {
                        maxData.IsNotExtremun = minData.IsNotExtremun = false;
                    }
                    // For example, averages of 1.20, 1.05 and 1.31 give 1.31 − 1.05 = 0.26.
                    ChannelCollectDifferenceValueMax = maxData.ChannelCollectAverageValue - minData.ChannelCollectAverageValue;
                    // Strict comparison: a difference equal to the tolerance fails. For example,
                    // 0.26 against a tolerance of 0.3 passes. A NaN tolerance makes every
                    // comparison false, so the box fails.
                    IsPassed = (ChannelCollectDifferenceValueMax < ToleranceValue.Value);
                }
            }

            return result;
        }
    }
        
    #endregion

    
}
