/*
 * Collects the cycle-by-cycle readings of one TCTransmitters set point and reduces them to
 * set-point results. Each cycle's data sits in SetPointDataList, and DataCycle1 to DataCycle3 are
 * indexed shortcuts into it. Calculate only resets the outcome and checks that every raw reading
 * is present. The maximum reading error, maximum hysteresis error and maximum percent error come
 * from the separate Get methods. GetThisSetPointIsPassed reads the maximum error, so
 * GetThisSetPintMaxValueError must run before it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class TCTransmitters_SetPointData : Process_SetPoint_Base
    {
        // 目标设定值
        public double ThisSetPointValue { get; set; }
        // Up&Down 下沉压的数据“列表”
        private ObservableCollection<TCTransmitters_SingleCyclePointData> _SetPointDataList;
        public ObservableCollection<TCTransmitters_SingleCyclePointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { this.SetPropertyValue(ref _SetPointDataList, value, () => this.SetPointDataList); }
        }

        // 第1测试周期的数据
        public TCTransmitters_SingleCyclePointData DataCycle1 { get { return this.GetSetPointData(0); } }
        /// <summary>
        /// DataCycle2 and DataCycle3 read indexes 1 and 2; each is null when the list has fewer
        /// entries.
        /// </summary>
        public TCTransmitters_SingleCyclePointData DataCycle2 { get { return this.GetSetPointData(1); } }
        public TCTransmitters_SingleCyclePointData DataCycle3 { get { return this.GetSetPointData(2); } }

        private double _ThisSetPointAscMaxErrorValue;
        /// <summary>
        /// 7.2.1.2 取所有SetPoint中误差绝对值的最大值 作为这个SetPoint的误差值，并按表5的格式记录
        /// </summary>
        public double ThisSetPointAscMaxErrorValue
        {
            get { return _ThisSetPointAscMaxErrorValue; }
            set { this.SetPropertyValue(ref _ThisSetPointAscMaxErrorValue, value, () => this.ThisSetPointAscMaxErrorValue); }
        }

        private double _ThisSetPointMaxValueEoor;
        /// <summary>
        /// 在一个设定点上的所有测量中，误差值的最大值。
        /// </summary>
        public double ThisSetPointMaxValueEoor
        {
            get { return _ThisSetPointMaxValueEoor; }
            set { this.SetPropertyValue(ref _ThisSetPointMaxValueEoor, value, () => ThisSetPointMaxValueEoor); }
        }

        private string _ThisSetPointMaxValueEoorStr;
        public string ThisSetPointMaxValueEoorStr
        {
            get { return _ThisSetPointMaxValueEoorStr; }
            set { this.SetPropertyValue(ref _ThisSetPointMaxValueEoorStr, value, () => ThisSetPointMaxValueEoorStr); }
        }

        private double _ThisSetPointMaxHysteresisError;
        /// <summary>
        /// 7.3.3 迟滞误差
        /// 取各设定点下迟滞误差最大值纳入表2，并判定结果。
        /// </summary>
        public double ThisSetPointMaxHysteresisError
        {
            get { return _ThisSetPointMaxHysteresisError; }
            set { this.SetPropertyValue(ref _ThisSetPointMaxHysteresisError, value, () => ThisSetPointMaxHysteresisError); }
        }

        private string _ThisSetPointMaxHysteresisStr;
        public string ThisSetPointMaxHysteresisErrorStr
        {
            get { return _ThisSetPointMaxHysteresisStr; }
            set { this.SetPropertyValue(ref _ThisSetPointMaxHysteresisStr, value, () => this.ThisSetPointMaxHysteresisErrorStr); }
        }

        public TCTransmitters_SetPointData(TestDataBase testdata)
        {
            this.TestData = testdata;
            SetPointDataList = new ObservableCollection<TCTransmitters_SingleCyclePointData>();
        }

        /// <summary>
        /// Returns null when the list is null or has no entry at cycleIndex, so DataCycle3 is null
        /// for a two-cycle list. A negative index is not checked and goes straight to the indexer.
        /// </summary>
        public TCTransmitters_SingleCyclePointData GetSetPointData(int cycleIndex)
        {
            if ((SetPointDataList != null) && (cycleIndex < SetPointDataList.Count))
                return SetPointDataList[cycleIndex];
            else return null;
        }

        /// <summary>
        /// 清除计算出来的数据
        /// </summary>
        public override void ClearResultData()
        {
            // NaN and empty strings mark results not yet computed. Passed and IsValidData are left
            // as they are.
            ThisSetPointMaxValueEoor = ThisSetPointMaxHysteresisError = ThisSetPointAscMaxErrorValue = double.NaN;
            ThisSetPointMaxValueEoorStr = ThisSetPointMaxHysteresisErrorStr = "";

            IsHysteresisErrorPass = IsStabilityErrorPass = IsReadingErrorPass = false;
        }

        /// <summary>
        /// 清空所有数据
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            // Entries stay in the list and only their readings are set to NaN, so the cycle count
            // and the DataCycle properties survive a clear.
            foreach (TCTransmitters_SingleCyclePointData _cycleData in this.SetPointDataList)
            {
                _cycleData.AscUUTValue = _cycleData.AscRefValue = _cycleData.DescUUTValue=  _cycleData.DescRefValue = double.NaN;
                _cycleData.IsValidData = _cycleData.Passed = false;
            }
        }

        /// <summary>
        /// Null marks the outcome as undetermined. A true return only means the raw data is
        /// complete; no aggregate is computed here.
        /// </summary>
        public override bool Calculate()
        {
            // 重置计算结果、有效性
            Passed = IsValidData = null;

            //在计算数值之前，先检查数据是否合法。
            if (!ValidData()) return false;

            return true;
        }

        /// <summary>
        /// 检查3个周期的参考和被检的原始数据是否合法?
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // A NaN in any of the four raw readings of any cycle marks the whole set point
            // invalid.
            List<double> dataList = new List<double>();
            foreach (var _cycledata in SetPointDataList)
            {
                dataList.Add(_cycledata.AscRefValue);
                dataList.Add(_cycledata.DescRefValue);
                dataList.Add(_cycledata.AscUUTValue);
                dataList.Add(_cycledata.DescUUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(dataList);
            return (this.IsValidData == true);
        }

        /// <summary>
        /// 获取某个设定值的最终示值误差。即，计算“设定点误差”
        /// 取 AscReadingError 和 DescReadingError 中的最大值
        /// </summary>
        public void GetThisSetPintMaxValueError(int digit)
        {
            // Takes the value of largest magnitude with its sign. For example, errors of -0.3 and
            // 0.1 give -0.3.
            List<double> errorValue = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                errorValue.Add(SetPointDataList[i].AscReadingError);
                errorValue.Add(SetPointDataList[i].DescReadingError);
            }

            // Errors are added ascending then descending for each cycle, and OrderByDescending
            // keeps that order for ties, so between -0.3 and 0.3 the earlier one wins. NaN errors
            // sort below every number, so they come first only when all errors are NaN.
            if (errorValue.Count > 0)
            {
                ThisSetPointMaxValueEoor = errorValue.OrderByDescending(e => Math.Abs(e)).First();
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
            else
            {
                ThisSetPointMaxValueEoor = double.NaN;
                ThisSetPointMaxValueEoorStr = DecimalDigitsRound.Round(ThisSetPointMaxValueEoor, digit);
            }
        }

        /// <summary>
        /// 获取某个设定值是否通过
        /// </summary>
        /// <param name="baseError"></param>
        public void GetThisSetPointIsPassed(double baseError)
        {
            // A NaN maximum leaves Passed unchanged, for example still null after Calculate. An
            // error equal to baseError passes: with baseError 0.25, a maximum of -0.3 fails and
            // 0.25 passes.
            if (double.IsNaN(this.ThisSetPointMaxValueEoor))
            {
            }
            else if (Math.Abs(this.ThisSetPointMaxValueEoor) > baseError)
            {
                Passed = false;
            }
            else
            {
                Passed = true;
            }
        }


        /// <summary>
        /// 获取最大迟滞误差
        /// </summary>
        public void GetThisSetPointMaxHysteresisError(int digit)
        {
            // Takes the largest signed hysteresis error, without Math.Abs. For example, 0.2, 0.5
            // and 0.1 give 0.5, and -0.7 with 0.2 gives 0.2.
            List<double> errorValue = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                errorValue.Add(SetPointDataList[i].HysterisisError);
            }

            if (errorValue.Count > 0)
            {
                ThisSetPointMaxHysteresisError = errorValue.Max();
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
            else
            {
                ThisSetPointMaxHysteresisError = double.NaN;
                ThisSetPointMaxHysteresisErrorStr = DecimalDigitsRound.Round(ThisSetPointMaxHysteresisError, digit);
            }
        }

        /// <summary>
        /// 获取某个设定值的最终示值误差。即，计算“设定点误差”
        /// </summary>
        public void GetThisPointMaxValueErrorPercent()
        {
            // Same selection as GetThisSetPintMaxValueError, but the text uses "F2", so -1.234
            // gives "-1.23". An empty list gives an empty string rather than a rounded NaN.
            List<double> errorValuePercent = new List<double>();
            for (int i = 0; i < SetPointDataList.Count; i++)
            {
                errorValuePercent.Add(SetPointDataList[i].AscReadingErrorPercent);
                errorValuePercent.Add(SetPointDataList[i].DescReadingErrorPencent);
            }

            if (errorValuePercent.Count > 0)
            {
                ThisSetPointMaxValueEoorPercent = errorValuePercent.OrderByDescending(e => Math.Abs(e)).First();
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
