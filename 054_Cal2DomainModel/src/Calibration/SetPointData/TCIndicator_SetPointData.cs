/*
 * Keeps one set point's readings across its repeated cycles and reduces them to signed set-point
 * results. From the ascending and descending reading errors, the hysteresis errors and the error
 * percents, it keeps the value with the largest magnitude together with its sign. Calculate
 * validates the readings and then calls Calculate on every cycle entry. GetThisSetPointIsPassed
 * judges the stored maximum, so GetThisSetPintMaxValueError has to run before it.
 */
using Cal2.DomainModel.Calibration.TestData;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class TCIndicator_SetPointData: Process_SetPoint_Base
    {
        private ObservableCollection<TCIndicator_SingleCyclePointData> _SetPointDataList;
        /// <summary>
        /// Holds one entry per cycle, with index 0 as the first cycle, and starts empty from the
        /// constructor. Only GetSetPointData tolerates a null list.
        /// </summary>
        public ObservableCollection<TCIndicator_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        /// <summary>
        /// DataCycle1 to DataCycle3 map to indexes 0 to 2 and give null when fewer cycles have been
        /// added.
        /// </summary>
        public TCIndicator_SingleCyclePointData DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public TCIndicator_SingleCyclePointData DataCycle2
        {
            get { return GetSetPointData(1); }
        }
        public TCIndicator_SingleCyclePointData DataCycle3
        {
            get { return GetSetPointData(2); }
        }

        /// <summary>
        /// Returns null for a null list or an index at or past Count. A negative index is not
        /// caught, and the collection indexer throws.
        /// </summary>
        public TCIndicator_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null || cycleIndex >= SetPointDataList.Count)
                return null;
            return SetPointDataList[cycleIndex];
        }        

       
        private double _ThisSetPointAscMaxErrorValue;
        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set { SetPropertyValue(ref _ThisSetPointAscMaxErrorValue, value, "ThisSetPointAscMaxErrorValue"); }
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

        public TCIndicator_SetPointData(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<TCIndicator_SingleCyclePointData>();           
        }

        /// <summary>
        /// Each cycle's readings go to NaN and the three pass flags to false. Passed and
        /// IsValidData go to null, which marks the set point as not judged. The stored maxima keep
        /// their values.
        /// </summary>
        public override void ClearResultData()
        {
            foreach (var setpointdate in SetPointDataList)
            {
                setpointdate.DescRefValue = setpointdate.DescUUTValue = setpointdate.AscRefValue = setpointdate.AscUUTValue = double.NaN;
            }
            IsReadingErrorPass = IsStabilityErrorPass = IsHysteresisErrorPass = false;
            Passed = IsValidData = null;
        }
        /// <summary>
        /// After the reset, each cycle's four readings become NaN and its IsValidData and Passed
        /// become false, not null.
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
        /// The cycles calculate only after the set point's readings pass validation. The loop does
        /// not stop at a failing cycle, so every cycle still gets its Calculate call, and any
        /// single failure makes the result false.
        /// </summary>
        public override bool Calculate()
        {
            bool result = ValidData();
            if (result)
            {
                foreach (var setpointdate in SetPointDataList)
                {
                    if (!setpointdate.Calculate())
                        result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Gathers four readings per cycle and sets IsValidData to the negation of
        /// PressureDataCalculator.ContainNaN over them.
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
        /// 按工程要求这个结果不再用示值误差的绝对值所谓最大数据，而是直接就是原始数据
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            List<double> ls = new List<double>();
            for (int k = 0; k < SetPointDataList.Count; k++)
            {
                ls.Add(SetPointDataList[k].AscReadingError);
                ls.Add(SetPointDataList[k].DescReadingError);
            }

            if (ls.Count > 0)
            {
                // The value with the largest magnitude is kept with its sign, so errors 0.3, -0.5
                // and 0.4 give -0.5. OrderByDescending is stable, so between 0.5 and -0.5 the
                // earlier one wins. NaN sorts below every number, so it is chosen only when all
                // values are NaN.
                ThisSetPointMaxValueEoor = ls.OrderByDescending(t => Math.Abs(t)).First();
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
            else
            {
                // An empty list has no candidate, so the maximum is NaN, which later makes
                // GetThisSetPointIsPassed skip its check.
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
        }
        /// <summary>
        /// getPointResultStatus
        /// 是否设定点最大值误差超出最大允许误差
        /// </summary>
        /// <param name="baseError">基础最大允许误差</param>
        public void GetThisSetPointIsPassed(double baseError)
        {
            // Nothing is judged while the maximum is NaN, so Passed keeps its earlier value.
            if (double.IsNaN(ThisSetPointMaxValueEoor))
                return;
            // The magnitude is compared with baseError, and only a strict excess fails: -0.5
            // against 0.4 fails, while -0.4 passes.
            if (Math.Abs(ThisSetPointMaxValueEoor) > baseError)
                Passed = false;
            else
                Passed = true;
        }

        /// <summary>
        /// Uses the same signed pick as for reading errors, with one hysteresis error per cycle.
        /// For example, 0.2 and -0.3 give -0.3, and no cycles give NaN.
        /// </summary>
        public void GetThisSetPointMaxHysteresisError( int digit)
        {
            List<double> ls = new List<double>();
            for (int k = 0; k < SetPointDataList.Count; k++)
            {
                ls.Add(SetPointDataList[k].HysterisisError);
            }

            if (ls.Count > 0)
            {
                ThisSetPointMaxHysteresisError = ls.OrderByDescending(t => Math.Abs(t)).First();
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
                // Both directions per cycle are candidates, and the signed value with the largest
                // magnitude wins. For example, 1.2 and -1.5 give -1.5, shown as "-1.50" by format
                // F2. An empty list gives NaN and an empty string.
                ls.Add(SetPointDataList[k].AscReadingErrorPercent);
                ls.Add(SetPointDataList[k].DescReadingErrorPencent);
            }
            if (ls.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = ls.OrderByDescending(t => Math.Abs(t)).First();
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
