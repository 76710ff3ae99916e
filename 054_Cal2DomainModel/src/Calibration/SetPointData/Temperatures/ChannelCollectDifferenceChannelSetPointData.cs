/*
 * Holds one channel's repeated readings inside a box, and their average. The constructor creates
 * one empty SetPointDataValue per calibration cycle. AssignmentData parses each slot's entered
 * text into its numeric Value, and Calculate averages those values into
 * ChannelCollectAverageValue. The owning box compares these averages across its channels and sets
 * IsNotExtremun on the highest and lowest channel. Clearing returns the readings and the average
 * to their empty state, so the channel can be filled and calculated again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    #region 通道集电极电位差通道SetPointData

    [Serializable]
    public class ChannelCollectDifferenceChannelSetPointData : SetPointDataBase
    {
        /// <summary>
        /// If point or testData is null, no reading slots are created, and Calculate then returns
        /// false because the list is empty.
        /// </summary>
        public ChannelCollectDifferenceChannelSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, string name, ChannelCollectDifferenceCalibrationItem calItem)
        {
            if (point == null || testData == null) return;
            CalibrationPoint = point;
            TestData = testData;

            ChannelName = name;
            ToleranceValue = calItem.ElectricalTolerance;

            // One slot per cycle. For example, Cycles = 3 gives three slots, while zero or a
            // negative count gives none.
            for (int i = 0; i < calItem.Cycles; i++)
            {
                ChannelCollectDatas.Add(new SetPointDataValue());
            }
        }

        string _ChannelName;
        public string ChannelName
        {
            get { return _ChannelName; }
            set { SetPropertyValue(ref _ChannelName, value, () => this.ChannelName); }
        }

        ObservableCollection<SetPointDataValue> _ChannelCollectDatas = new ObservableCollection<SetPointDataValue>();
        public ObservableCollection<SetPointDataValue> ChannelCollectDatas
        {
            get { return _ChannelCollectDatas; }
            set { SetPropertyValue(ref _ChannelCollectDatas, value, () => this.ChannelCollectDatas); }
        }

        /// <summary>
        /// NaN means no average has been computed. The setter formats the string with the
        /// DecimalDigits in force at that moment.
        /// </summary>
        double _ChannelCollectAverageValue = double.NaN;
        public double ChannelCollectAverageValue
        {
            get { return _ChannelCollectAverageValue; }
            set
            {
                // A NaN average shows as a blank string.
                if (double.IsNaN(value)) ChannelCollectAverageValueStr = "";
                else ChannelCollectAverageValueStr = DecimalDigitsRound.GetBindingValue(value, DecimalDigits, string.Empty, false);
                SetPropertyValue(ref _ChannelCollectAverageValue, value, () => this.ChannelCollectAverageValue);
            }
        }

        string _ChannelCollectAverageValueStr;
        public string ChannelCollectAverageValueStr
        {
            get { return _ChannelCollectAverageValueStr; }
            set { SetPropertyValue(ref _ChannelCollectAverageValueStr, value, () => this.ChannelCollectAverageValueStr); }
        }

        PhysicalQuantity _ToleranceValue = new PhysicalQuantity();
        public PhysicalQuantity ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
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
            set { SetPropertyValue(ref _IsPassed, value, () => this.IsPassed); }
        }

        int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits);
            }
        }

        bool _IsTesting = false;
        public bool IsTesting
        {
            get { return _IsTesting; }
            set
            {
                SetPropertyValue(ref _IsTesting, value, () => this.IsTesting);
            }
        }

        /// <summary>
        /// Starts true. The box's Calculate resets it to true for every channel, then sets it to
        /// false on the channels with the highest and lowest averages.
        /// </summary>
        bool _IsNotExtremum = true;
        public bool IsNotExtremun
        {
            get { return _IsNotExtremum; }
            set
            {
                SetPropertyValue(ref _IsNotExtremum, value, () => this.IsNotExtremun);
            }
        }

        public override bool ValidData()
        {
            // The slot values are gathered into a plain list for the NaN check.
            List<double> datas = new List<double>();
            foreach (SetPointDataValue para in ChannelCollectDatas) datas.Add(para.Value);
            return !PressureDataCalculator.ContainNaN(datas);
        }

        public override void AssignmentData()
        {
            // Each slot is overwritten on every call, so text that no longer parses does not keep
            // an older number.
            double data = double.NaN;
            if (ChannelCollectDatas != null)
            {
                foreach (SetPointDataValue para in ChannelCollectDatas)
                {
                    // TryParse uses the current culture. For example, "1.23" becomes 1.23, while
                    // empty or unparsable text becomes NaN, which later makes Calculate fail.
                    if (double.TryParse(para.BindingString, out data)) para.Value = data;
                    else para.Value = double.NaN;
                }
            }
        }

        public override void ClearTestData()
        {
            // Puts Passed and IsValidData back to null, empties the reading slots, and then resets
            // the average to NaN.
            Passed = IsValidData = null;

            SetPointDataValue.ClearSetPointDataValue(ChannelCollectDatas);

            ClearResultData();
        }

        public void ClearResultData()
        {
            ChannelCollectAverageValue = double.NaN;
        }

        public void SetDataDecimalDigits(int decimalDigits)
        {
            // The digits are pushed into every reading slot. The average string is only
            // reformatted the next time the average is set.
            this.DecimalDigits = decimalDigits;
            if (ChannelCollectDatas != null && ChannelCollectDatas.Count > 0)
            {
                foreach (SetPointDataValue para in ChannelCollectDatas)
                {
                    para.DecimalDigits = decimalDigits;
                }
            }
        }

        public override bool Calculate()
        {
            // Any NaN reading stops the average; with no readings at all there is nothing
            // to average either.
            if (ChannelCollectDatas == null || ChannelCollectDatas.Count == 0 || ChannelCollectDatas.Any(t => double.IsNaN(t.Value))) return false;

            // For example, readings of 1.0, 1.2 and 1.1 give an average of 1.1.
            ChannelCollectAverageValue = ChannelCollectDatas.Average(t => t.Value);

            return true;
        }
    }
    #endregion
}
