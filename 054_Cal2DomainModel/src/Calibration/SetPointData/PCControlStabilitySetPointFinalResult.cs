/*
 * Collects the per-cycle control-stability data of one set point and reduces it to a single
 * ControlStability value with a pass or fail verdict. Each RoundTripPCControlStabilitySetPointData
 * in SetPointDataList is one cycle, and CycleData1 and CycleData2 expose the first two. Calculate
 * first checks that every cycle's ascending and descending minimum and maximum UUT readings are
 * present. It then has each cycle compute its own stability and keeps the value
 * PressureDataCalculator.GetAbsMaxValue picks from them. The clear methods reset these results at
 * both levels.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Util;
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PCControlStabilitySetPointFinalResult : SetPointFinalResult
    {

        ObservableCollection<RoundTripPCControlStabilitySetPointData> _SetPointDataList;

        public ObservableCollection<RoundTripPCControlStabilitySetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        public RoundTripPCControlStabilitySetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripPCControlStabilitySetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        private double _ControlStability;

        /// <summary>
        /// The setter formats the string from TestData.ReferenceDecimalDigits before storing, so
        /// TestData must be set before any value is assigned here.
        /// </summary>
        public double ControlStability
        {
            get { return _ControlStability; }
            set 
            {
                ControlStabilityString = DecimalDigitsRound.GetBindingValue(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _ControlStability, value, "ControlStability");
            }
        }

        private string _ControlStabilityString;

        public string ControlStabilityString
        {
            get { return _ControlStabilityString; }
            set { SetPropertyValue(ref _ControlStabilityString, value, "ControlStabilityString"); }
        }


        /// <summary>
        /// TestData is assigned first because the ControlStability setter reads it; the list starts
        /// empty and is filled by the caller.
        /// </summary>
        public PCControlStabilitySetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<RoundTripPCControlStabilitySetPointData>();
        }

        /// <summary>
        /// Returns null when the list is missing or the index is past its end, so CycleData2 is
        /// null for a single-cycle point.
        /// </summary>
        public RoundTripPCControlStabilitySetPointData GetSetPointData(int cycleIndex)
        {
            if (this.SetPointDataList == null || cycleIndex >= this.SetPointDataList.Count)
            {
                return null; 
            }
            return this.SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// 计算该测试点数据
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            if (!ValidData()) return false;

            var jjg1107_2015_TestData = TestData as JJG1107_2015_TestData;
            if (jjg1107_2015_TestData == null)
            {
                return false;
            }

            // Each cycle computes its own ControlStability before the cross-cycle maximum is read
            // from those values.
            foreach (RoundTripPCControlStabilitySetPointData setPointData in this.SetPointDataList)
            {
                setPointData.Calculate();
            }
            var sequence = this.SetPointDataList.Select(t => t.ControlStability);
            ControlStability = PressureDataCalculator.GetAbsMaxValue(sequence.ToList());

            // Both sides are rounded to 7 decimals, so a value that matches the tolerance to 7
            // places counts as equal and passes.
            Passed = Math.Abs(Math.Round(ControlStability,7)) <= Math.Round(jjg1107_2015_TestData.ToleranceOfControlStability,7);
            return true;
        }

        public override void ClearTestData()
        {
            ClearResultData();
            foreach (RoundTripPCControlStabilitySetPointData t in SetPointDataList)
            {
                t.ClearTestData();
            }
        }

        /// <summary>
        /// Passed and IsValidData become null, meaning not yet evaluated, which is different from
        /// false; each cycle's stability values are reset to NaN and their strings emptied.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            Passed = IsValidData = null;
            foreach (RoundTripPCControlStabilitySetPointData t in SetPointDataList)
            {
                t.DescControlStability = t.ControlStability = t.AscControlStability = double.NaN;
                t.DescControlStabilityString = t.ControlStabilityString = t.AscControlStabilityString = "";
            }
            ControlStability = double.NaN;

        }

        /// <summary>
        /// Four readings per cycle are checked; any NaN among them makes the whole point invalid
        /// and is recorded in IsValidData.
        /// </summary>
        public override bool ValidData()
        {
            var sequence = new List<double>();

            foreach (var setPointData in SetPointDataList)
            {
                sequence.Add(setPointData.AscMinUUTValue);
                sequence.Add(setPointData.AscMaxUUTValue);
                sequence.Add(setPointData.DescMinUUTValue);
                sequence.Add(setPointData.DescMaxUUTValue);
            }

            IsValidData = !PressureDataCalculator.ContainNaN(sequence);
            return IsValidData.Value;
        }


    }
}
