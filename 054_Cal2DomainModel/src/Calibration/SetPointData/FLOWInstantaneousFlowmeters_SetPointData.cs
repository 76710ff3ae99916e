/*
 * Keeps one set point's readings across its repeated cycles and reduces them to set-point results:
 * the largest reading error, the largest hysteresis error, the largest error percent, and pass
 * flags. Per-cycle errors come from the cycle entries, and this class only compares and picks
 * among them. GetThisSetPointIsPassed marks cycles only. The set point's own Passed is written by
 * GetThisSetPointHysteresisIsPassed, which folds in the earlier per-cycle result, so calling them
 * in that order combines both limits. Calculate only checks that no reading is NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class FLOWInstantaneousFlowmeters_SetPointData : Process_SetPoint_Base
    {
        private ObservableCollection<FLOWInstantaneousFlowmeters_SingleCyclePointData> _SetPointDataList;

        public double ThisSetPointValue
        {
            get;
            set;
        }

        /// <summary>
        /// Holds one entry per cycle, with index 0 as the first cycle, and starts empty from the
        /// constructor. GetSetPointData and the two pass checks tolerate a null list, while the
        /// other methods iterate it directly and need it set.
        /// </summary>
        public ObservableCollection<FLOWInstantaneousFlowmeters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// DataCycle1 to DataCycle3 map to indexes 0 to 2 and give null when fewer cycles have been
        /// added.
        /// </summary>
        public FLOWInstantaneousFlowmeters_SingleCyclePointData DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public FLOWInstantaneousFlowmeters_SingleCyclePointData DataCycle2
        {
            get { return GetSetPointData(1); }
        }
        public FLOWInstantaneousFlowmeters_SingleCyclePointData DataCycle3
        {
            get { return GetSetPointData(2); }
        }


        private double _ThisSetPointAscMaxErrorValue;
        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set {  SetPropertyValue(ref _ThisSetPointAscMaxErrorValue, value, "ThisSetPointAscMaxErrorValue"); }
        }

        private double _ThisSetPointMaxValueEoor;
        public double ThisSetPointMaxValueEoor
        {
            get
            {
                return _ThisSetPointMaxValueEoor;
            }
            set
            {
               SetPropertyValue(ref _ThisSetPointMaxValueEoor, value, "ThisSetPointMaxValueEoor");
            }
        }

        private string _ThisSetPointMaxValueEoorStr;
        public string ThisSetPointMaxValueEoorStr
        {
            get
            {
                return _ThisSetPointMaxValueEoorStr;
            }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxValueEoorStr, value, "ThisSetPointMaxValueEoorStr");
            }
        }

        private double _ThisSetPointMaxHysteresisError;
        public double ThisSetPointMaxHysteresisError
        {
            get
            {
                return _ThisSetPointMaxHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxHysteresisError, value, "ThisSetPointMaxHysteresisError");
            }
        }

        private string _ThisSetPointMaxHysteresisStr;
        public string ThisSetPointMaxHysteresisErrorStr
        {
            get
            {
                return _ThisSetPointMaxHysteresisStr;
            }
            set
            {
                SetPropertyValue(ref _ThisSetPointMaxHysteresisStr, value, "ThisSetPointMaxHysteresisErrorStr");
            }
        }

        public FLOWInstantaneousFlowmeters_SetPointData(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<FLOWInstantaneousFlowmeters_SingleCyclePointData>();
        }

        /// <summary>
        /// Returns null for a null list or an index at or past Count, for example index 2 with two
        /// cycles. A negative index is not caught, and the collection indexer throws.
        /// </summary>
        public FLOWInstantaneousFlowmeters_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// Sets every cycle's four readings to NaN and the three pass flags to false. The stored
        /// maxima and their texts keep their values.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var setpointdate in SetPointDataList)
            {
                setpointdate.DescRefValue = setpointdate.DescUUTValue = setpointdate.AscRefValue = setpointdate.AscUUTValue = double.NaN;
            }
            IsReadingErrorPass = IsStabilityErrorPass = IsHysteresisErrorPass = false;
        }
        /// <summary>
        /// After ClearResultData has set the readings to NaN, each cycle's IsValidData and Passed
        /// are also set to false, not null.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (var setpointdate in SetPointDataList)
            {
                setpointdate.AscRefValue = setpointdate.DescRefValue = setpointdate.AscUUTValue = setpointdate.DescUUTValue = double.NaN;
                setpointdate.IsValidData = setpointdate.Passed = false;
            }
        }

        /// <summary>
        /// Passed is reset to null and stays null here. The return value and IsValidData only say
        /// whether every reading is a number.
        /// </summary>
        public override bool Calculate()
        {
            IsValidData = Passed = null;
            if (!ValidData())
                return false;
            return true;
        }
        /// <summary>
        /// Gathers four readings per cycle, so three cycles give twelve values, and sets
        /// IsValidData to the negation of PressureDataCalculator.ContainNaN over them.
        /// </summary>
        public override bool ValidData()
        {
            List<double> data = new List<double>();
            foreach (var pointdata in SetPointDataList)
            {
                data.Add(pointdata.AscRefValue);
                data.Add(pointdata.DescRefValue);
                data.Add(pointdata.AscUUTValue);
                data.Add(pointdata.DescUUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(data);
            return IsValidData.Value;
        }

        /// <summary>
        /// 获取同一设定点上所有循环的读数误差绝对值最大的结果值
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            ThisSetPointMaxValueEoor = 0.0;

            // Keeps the magnitude of the largest per-cycle ReadingError, so -0.4 and 0.3 give 0.4.
            // Enumerable.Max throws on an empty list, so at least one cycle must exist.
            ThisSetPointMaxValueEoor = SetPointDataList.Max(t => Math.Abs(t.ReadingError));
            ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
        }
        /// <summary>
        /// getPointResultStatus
        /// 是否设定点最大值误差超出最大允许误差
        /// </summary>
        /// <param name="baseError">基础最大允许误差</param>
        public void GetThisSetPointIsPassed(double baseError)
        {
            if (SetPointDataList == null || SetPointDataList.Count == 0) return;
            // Only each cycle's Passed is set here, and only a strict excess fails: with baseError
            // 0.2, -0.25 fails and 0.2 passes. The set point's Passed keeps its value until
            // GetThisSetPointHysteresisIsPassed runs.
            foreach (var datasetpoint in SetPointDataList)
            {
                if (Math.Abs(datasetpoint.ReadingError) > baseError)
                    datasetpoint.Passed = false;
                else
                    datasetpoint.Passed = true;
            }
        }


        /// <summary>
        /// 判断本设定点是否超过允许回差的最大值
        /// </summary>
        /// <param name="hysteresisError"></param>
        public void GetThisSetPointHysteresisIsPassed(double hysteresisError)
        {
            if (SetPointDataList == null || SetPointDataList.Count == 0) return;

            foreach (var datasetpoint in SetPointDataList)
            {
                // Exceeding the hysteresis limit forces a cycle to false. Otherwise its earlier
                // flag is kept, with a null flag becoming false, so a cycle never marked by
                // GetThisSetPointIsPassed cannot pass here.
                if (Math.Abs(datasetpoint.HysterisisError) > hysteresisError)
                    datasetpoint.Passed = false;
                else
                    datasetpoint.Passed = datasetpoint.Passed.GetValueOrDefault();
            }
            // The set point passes only if every cycle flag is true; for example, cycles true,
            // true, false give false.
            Passed = SetPointDataList.All(t => t.Passed.GetValueOrDefault() == true);

        }
        /// <summary>
        /// 这个处理可能没有用处
        /// </summary>
        /// <param name="digit"></param>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            // Collects one hysteresis error per cycle for PressureDataCalculator.GetAbsMaxValue.
            // With no cycles, the result is NaN and its text is whatever DecimalDigitsRound.Round
            // gives for NaN.
            List<double> ls = new List<double>();
            for (int k = 0; k < SetPointDataList.Count; k++)
            {
                ls.Add(SetPointDataList[k].HysterisisError);
            }

            if (ls.Count > 0)
            {
                ThisSetPointMaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(ls);
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = double.NaN;
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }

        /// <summary>
        /// 获取此测量范围内绝对值最大的误差百分比
        /// </summary>
        public void GetThisPointMaxValueErrorPercent()
        {
            List<double> ls = new List<double>();
            for (int k = 0; k < SetPointDataList.Count; k++)
            {
                // Both directions of each cycle are candidates, so three cycles give six values.
                // The text uses two fixed decimals, for example 1.234 becomes "1.23", and an empty
                // list yields NaN with an empty string.
                ls.Add(SetPointDataList[k].AscReadingErrorPercent);
                ls.Add(SetPointDataList[k].DescReadingErrorPencent);
            }
            if (ls.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = PressureDataCalculator.GetAbsMaxValue(ls);
                ThisSetPointMaxValueEoorPercentStr = ThisSetPointMaxValueEoorPercent.ToString("F2");
            }
            else
            {

                ThisSetPointMaxValueEoorPercent = double.NaN;
                ThisSetPointMaxValueEoorPercentStr = "";
            }
        }
    }
}
