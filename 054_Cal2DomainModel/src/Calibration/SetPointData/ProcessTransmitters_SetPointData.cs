using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// One set point of a process transmitter: its reference values and one entry per calibration
    /// cycle, reduced to the output and display errors of the point.
    /// </summary>
    [Serializable]
    public class ProcessTransmitters_SetPointData : Process_SetPoint_Base
    {
        private ObservableCollection<ProcessTransmitters_SingleCyclePointData> _SetPointDataList;
        public ObservableCollection<ProcessTransmitters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        private double _UUTRefValue = double.NaN;
        /// <summary>
        /// The reference (set) value of the point, in the display unit.
        /// </summary>
        public double UUTRefValue
        {
            get { return _UUTRefValue; }
            set { SetPropertyValue(ref _UUTRefValue, value, "UUTRefValue"); }
        }

        private string _UUTRefValueStr = string.Empty;
        public string UUTRefValueStr
        {
            get { return _UUTRefValueStr; }
            set { SetPropertyValue(ref _UUTRefValueStr, value, "UUTRefValueStr"); }
        }

        private double _UUTRefMEFValue = double.NaN;
        /// <summary>
        /// The reference output value of the point (the transmitter's expected output).
        /// </summary>
        public double UUTRefMEFValue
        {
            get { return _UUTRefMEFValue; }
            set { SetPropertyValue(ref _UUTRefMEFValue, value, "UUTRefMEFValue"); }
        }

        private string _UUTRefMEFValueStr = string.Empty;
        public string UUTRefMEFValueStr
        {
            get { return _UUTRefMEFValueStr; }
            set { SetPropertyValue(ref _UUTRefMEFValueStr, value, "UUTRefMEFValueStr"); }
        }

        private double _UUTValueError = double.NaN;
        /// <summary>
        /// Output error: the mean of the cycles' outputs less the reference output.
        /// </summary>
        public double UUTValueError
        {
            get { return _UUTValueError; }
            set { SetPropertyValue(ref _UUTValueError, value, "UUTValueError"); }
        }

        private double _UUTDisplayValueError = double.NaN;
        /// <summary>
        /// Display error: the mean of the cycles' displayed values less the reference value.
        /// </summary>
        public double UUTDisplayValueError
        {
            get { return _UUTDisplayValueError; }
            set { SetPropertyValue(ref _UUTDisplayValueError, value, "UUTDisplayValueError"); }
        }

        /// <summary>
        /// The first cycle; null when it has not been recorded.
        /// </summary>
        public ProcessTransmitters_SingleCyclePointData DataCycle1
        {
            get { return SetPointDataList != null && SetPointDataList.Count > 0 ? SetPointDataList[0] : null; }
        }

        public ProcessTransmitters_SetPointData(TestDataBase testdata)
        {
            TestData = testdata;
            this.SetPointDataList = new ObservableCollection<ProcessTransmitters_SingleCyclePointData>();
        }

        public override void ClearResultData()
        {
            UUTValueError = UUTDisplayValueError = double.NaN;
            IsReadingErrorPass = IsStabilityErrorPass = IsHysteresisErrorPass = false;
        }

        public override void ClearTestData()
        {
            ClearResultData();
            foreach (var item in this.SetPointDataList)
            {
                item.AscUUTValue = item.DescUUTValue = double.NaN;
                item.AscUUTDisplayValue = item.DescUUTDisplayValue = double.NaN;
                item.IsValidData = item.Passed = (false);
            }
        }

        /// <summary>
        /// Valid when the list has cycles and every cycle holds its readings.
        /// </summary>
        public override bool ValidData()
        {
            IsValidData = SetPointDataList != null && SetPointDataList.Count > 0 && SetPointDataList.All(t => t.ValidData());
            return IsValidData.Value;
        }

        /// <summary>
        /// Works out the output error (and, when the display is checked, the display error) of the
        /// point, rounded to digit decimals, and judges each against its tolerance (a result equal to
        /// the tolerance passes). Returns whether the point passed.
        /// </summary>
        public bool Calculate(int digit, double toleranceOfReading, double toleranceOfDisplayReading)
        {
            Passed = null;
            if (!ValidData())
                return false;

            double outputMean = SetPointDataList.SelectMany(t => new[] { t.AscUUTValue, t.DescUUTValue }).Average();
            UUTValueError = DecimalDigitsRound.RoundDouble45(outputMean - UUTRefMEFValue, digit);
            IsReadingErrorPass = Math.Abs(UUTValueError) <= toleranceOfReading;
            bool passed = IsReadingErrorPass;

            if (SetPointDataList[0].IsCheckDisplayValue)
            {
                double displayMean = SetPointDataList.SelectMany(t => new[] { t.AscUUTDisplayValue, t.DescUUTDisplayValue }).Average();
                UUTDisplayValueError = DecimalDigitsRound.RoundDouble45(displayMean - UUTRefValue, digit);
                passed = passed && Math.Abs(UUTDisplayValueError) <= toleranceOfDisplayReading;
            }

            Passed = passed;
            return passed;
        }
    }
}
