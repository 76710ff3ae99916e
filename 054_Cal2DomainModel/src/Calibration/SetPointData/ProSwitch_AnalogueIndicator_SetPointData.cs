/*
 * Holds one set point's results for an analogue indicator calibration: the profile's switch-cycle
 * count sets how many single-cycle records go into SetPointDataList, and Calculate averages their
 * ascending and descending UUT readings into set-point error, switching difference and a pass
 * verdict. Each numeric average has a paired display string that its setter refreshes, rounded to
 * the test data's UUT decimal digits. InitilizeProfile needs TestData.Profile and TestData.UUTInfo
 * already set, otherwise the list is left as it was. Clearing resets every cycle reading to NaN
 * and the verdict to null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Util;
using Selbera.Domain;
using System.Windows.Media.Media3D;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 模拟指示器设定点数据（压力——压力表、温度——温度计）
    /// </summary>
    [Serializable]
    public class ProSwitch_AnalogueIndicator_SetPointData : ProSwitch_SetPointData_Base
    {
        /// <summary>
        /// Each numeric average is paired with a display string, and the string is written only
        /// through the numeric setter.
        /// </summary>
        private double _AscUUTValueAverage;
        private string _AscUUTValueAverageStr;

        private double _DescUUTValueAverage;
        private string _DescUUTValueAverageStr;

        private double _AscUUTEMFValueAverage;
        private string _AscUUTEMFValueAverageStr;

        private double _DescUUTEMFValueAverage;
        private string _DescUUTEMFValueAverageStr;

        #region Constructor
        public ProSwitch_AnalogueIndicator_SetPointData()
        {
        }

        /// <summary>
        /// Starts with an empty list, then fills it from the profile; if the profile or UUT info is
        /// still null, the list stays empty.
        /// </summary>
        public ProSwitch_AnalogueIndicator_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            SetPointDataList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
            InitilizeProfile(true);
        }

        #endregion

        #region Properties
        public double AscUUTValueAverage
        {
            get { return _AscUUTValueAverage; }
            set
            {
                // Stores the value first, then derives the display text; NaN, such as an average
                // over unread cycles, shows as an empty string rather than "NaN".
                SetPropertyValue(ref _AscUUTValueAverage, value, () => AscUUTValueAverage);

                if (double.IsNaN(value))
                    AscUUTValueAverageStr = "";
                else
                    AscUUTValueAverageStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string AscUUTValueAverageStr
        {
            get { return _AscUUTValueAverageStr; }
            set { SetPropertyValue(ref _AscUUTValueAverageStr, value, () => AscUUTValueAverageStr); }
        }

        public double DescUUTValueAverage
        {
            get { return _DescUUTValueAverage; }
            set
            {
                SetPropertyValue(ref _DescUUTValueAverage, value, () => DescUUTValueAverage);

                if (double.IsNaN(value))
                    DescUUTValueAverageStr = "";
                else
                    DescUUTValueAverageStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string DescUUTValueAverageStr
        {
            get { return _DescUUTValueAverageStr; }
            set { SetPropertyValue(ref _DescUUTValueAverageStr, value, () => DescUUTValueAverageStr); }
        }

        public double AscUUTEMFValueAverage
        {
            get { return _AscUUTEMFValueAverage; }
            set
            {
                SetPropertyValue(ref _AscUUTEMFValueAverage, value, () => AscUUTEMFValueAverage);

                if (double.IsNaN(value))
                    AscUUTEMFValueAverageStr = "";
                else
                    AscUUTEMFValueAverageStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string AscUUTEMFValueAverageStr
        {
            get { return _AscUUTEMFValueAverageStr; }
            set { SetPropertyValue(ref _AscUUTEMFValueAverageStr, value, () => AscUUTEMFValueAverageStr); }
        }

        public double DescUUTEMFValueAverage
        {
            get { return _DescUUTEMFValueAverage; }
            set
            {
                SetPropertyValue(ref _DescUUTEMFValueAverage, value, () => DescUUTEMFValueAverage);

                if (double.IsNaN(value))
                    DescUUTEMFValueAverageStr = "";
                else
                    DescUUTEMFValueAverageStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        public string DescUUTEMFValueAverageStr
        {
            get { return _DescUUTEMFValueAverageStr; }
            set { SetPropertyValue(ref _DescUUTEMFValueAverageStr, value, () => DescUUTEMFValueAverageStr); }
        }
        #endregion

        #region Method

        /// <summary>
        /// Setting readings back to NaN makes any later average NaN, and null for Passed and
        /// IsValidData means no verdict yet, not a failure.
        /// </summary>
        public void ClearResultData()
        {
            foreach (ProSwitch_SingleCyclePointData_Base singleCycle in SetPointDataList)
            {
                singleCycle.AscUUTValue = 
                    singleCycle.DescUUTValue = 
                    Double.NaN;
            }

            Passed = IsValidData = null;
        }

        /// <summary>
        /// Base data is cleared before the per-cycle results.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            ClearResultData();
        }

        /// <summary>
        /// Rebuilds the cycle list from scratch, so any readings in the previous list are
        /// discarded.
        /// </summary>
        public void InitilizeProfile(bool isInitilizeRefValue)
        {
            if (this.TestData.Profile == null || this.TestData.UUTInfo == null)
                return;
            var pro = this.TestData.Profile as Pro_Analogue_IndicatorCalibrationProfile;
            var uut = this.TestData.UUTInfo as Pro_AnalogIndicatorGaugeInfo;

            var setPointObList = new ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
            for (var i = 0; i < pro.SwitchCycle; i++)
            {
                var singleCycle = new ProSwitch_AnalogueIndicator_SingleCyclePointData(this.TestData, this.CalibrationPoint);
                // CycleIndex is zero-based and SequenceNumber one-based; SwitchCycle 3 gives
                // indices 0, 1, 2 and sequence numbers 1, 2, 3.
                singleCycle.CycleIndex = i;
                singleCycle.SequenceNumber = i + 1;
                setPointObList.Add(singleCycle);
            }

            // A new collection is assigned rather than the old one being cleared.
            SetPointDataList = setPointObList;
        }

        /// <summary>
        /// Returns false, leaving earlier results untouched, when ValidData fails; otherwise
        /// returns true even when Passed ends up false.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
                return false;
            var uut = this.TestData.UUTInfo as Pro_AnalogIndicatorGaugeInfo;
            // The offset stays 0 unless uut.IsTCType is true and the profile is a
            // ProcessCalibrationProfile, in which case it is EMFToTemperautre of the profile's
            // CompenstationWire.
            var refPrecision = 0d;

            if (uut.IsTCType && this.TestData.Profile != null && this.TestData.Profile is ProcessCalibrationProfile)
            {
                refPrecision = uut.EMFToTemperautre((this.TestData.Profile as ProcessCalibrationProfile).CompenstationWire);
            }

            if (uut.IsLinerProcessType)
            {
                ///计算设定点的最大误差：
                AscUUTValueAverage = SetPointDataList.Select(t => t.AscUUTValue).Average();
                // Enumerable.Average throws on an empty list, and a single NaN reading makes the
                // average NaN.
                DescUUTValueAverage = SetPointDataList.Select(t => t.DescUUTValue).Average();

                // Example: ascending average 10.2, descending 9.8, offset 0, SetPoint 10 gives
                // (10.2 + 9.8) / 2 − 10 = 0.0 set-point error and |10.2 − 9.8| = 0.4 switching
                // difference.
                MaxSetPointError = (AscUUTValueAverage + DescUUTValueAverage) / 2 + refPrecision - SetPoint;
                ///计算回程误差：
                MaxSwitchError = Math.Abs(AscUUTValueAverage - DescUUTValueAverage);

                ///判断是否通过：
                Passed = (Math.Abs(MaxSetPointError) <= (this.TestData as Pro_JJG951_2000_TestData).ToleranceOfSetPoint)
                    && (Math.Abs(MaxSwitchError) <= (this.TestData as Pro_JJG951_2000_TestData).ToleranceOfSwitch);
            }
            else //压力开关
            {

            }
            // True means the calculation ran, not that the point passed; Passed carries the
            // verdict.
            return true;
        }
        #endregion
    }
}
