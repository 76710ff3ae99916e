/*
 * Collects one pressure sensor calibration point's readings, one
 * RoundTripPressureSensorSetPointData per cycle in SetPointDataList, and derives statistics from
 * them. The derived values are ascending and descending averages, their mean and absolute
 * difference, sample standard deviations and, for JJG860_2015 test data, a curve-conformity
 * deviation. The expected order is: construct with the test data, add the cycle records, then call
 * Calculate, which runs ValidData first and stops if any required reading is NaN. ClearTestData
 * and ClearResultData reset readings and results back to NaN or empty strings. The CycleData1 to
 * CycleData10 properties and the indexer read the list through GetSetPointData, so they follow
 * whatever list is currently assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>这是压力传感器的校准点数据，现在只用于压力传感器 ，修改此类时，要小心</summary>
    [Serializable]
    public class PressureSensorSetPointFinalResult : SetPointFinalResult
    {
        #region 属性

        #region   标准样品导则方处理括号中的数据

        /// <summary>AscSampleStandardDeviation是升序的样本标准偏差</summary>
        private double _AscSampleStandardDiff;
        /// <summary>AscSampleStandardDeviation是升序的样本标准偏差</summary>
        public double AscSampleStandardDiff
        {
            // Calculate sets this to the square root of the summed squared deviations of each
            // cycle's AscUUTValue from AscAverageValue, divided by the cycle count minus one.
            // ClearResultData sets it to NaN.
            get { return _AscSampleStandardDiff; }
            set
            {
                this.SetPropertyValue<double>(ref _AscSampleStandardDiff, value, "AscSampleStandardDiff");
            }
        }

        /// <summary>AscSampleStandardDeviation是升序的样本标准偏差</summary>
        private string _AscSampleStandardDiffString;
        /// <summary>AscSampleStandardDeviation是升序的样本标准偏差</summary>
        public string AscSampleStandardDiffString
        {
            // Calculate fills this from AscSampleStandardDiff, rounded to
            // TestData.UUTDecimalDigits through DecimalDigitsRound.Round. ClearResultData resets
            // it to "".
            get { return _AscSampleStandardDiffString; }
            set
            {
                this.SetPropertyValue<string>(ref _AscSampleStandardDiffString, value, "AscSampleStandardDiffString");
            }
        }

        /// <summary>DescSampleStandardDeviation是降序的样本标准偏差</summary>
        private double _DescSampleStandardDiff;
        /// <summary>DescSampleStandardDeviation是降序的样本标准偏差</summary>
        public double DescSampleStandardDiff
        {
            // Worked like the ascending value, but from DescUUTValue and DescAverageValue. NaN
            // after ClearResultData.
            get { return _DescSampleStandardDiff; }
            set
            {
                this.SetPropertyValue<double>(ref _DescSampleStandardDiff, value, "DescSampleStandardDiff");
            }
        }

        /// <summary>DescSampleStandardDeviation是降序的样本标准偏差</summary>
        private string _DescSampleStandardDiffString;
        /// <summary>DescSampleStandardDeviation是降序的样本标准偏差</summary>
        public string DescSampleStandardDiffString
        {
            // Rounded to TestData.UUTDecimalDigits by Calculate. Set to "" by ClearResultData.
            get { return _DescSampleStandardDiffString; }
            set
            {
                this.SetPropertyValue<string>(ref _DescSampleStandardDiffString, value, "DescSampleStandardDiffString");
            }
        }


        /// <summary>工作标准器的值</summary>
        private double _WorkLineValue;
        /// <summary>工作标准器的值</summary>
        public double WorkLineValue
        {
            // Calculate in this class does not write this value. It keeps the field default of 0
            // until ClearResultData sets it to NaN or another caller assigns it.
            get { return _WorkLineValue; }
            set
            {
                this.SetPropertyValue<double>(ref _WorkLineValue, value, "WorkLineValue");
            }
        }
        /// <summary>工作标准器的值</summary>
        private string _WorkLineValueString;
        /// <summary>工作标准器的值</summary>
        public string WorkLineValueString
        {
            // ClearResultData leaves this string untouched, so it keeps its last value after a
            // clear.
            get { return _WorkLineValueString; }
            set
            {
                this.SetPropertyValue<string>(ref _WorkLineValueString, value, "WorkLineValueString");
            }
        }

        /// <summary>
        /// yEP, yES and yLS are not computed here. Each starts at 0 and only ClearResultData
        /// changes it, setting it to NaN.
        /// </summary>
        private double _yEP;
        public double yEP
        {
            get
            {
                return _yEP;
            }
            set
            {
                this.SetPropertyValue<double>(ref _yEP, value, "yEP");
            }
        }

        private double _yES;
        public double yES
        {
            get
            {
                return _yES;
            }
            set
            {
                this.SetPropertyValue<double>(ref _yES, value, "yES");
            }
        }

        private double _yLS;
        public double yLS
        {
            get
            {
                return _yLS;
            }
            set
            {
                this.SetPropertyValue<double>(ref _yLS, value, "yLS");
            }
        }


        /// <summary>
        /// ClearResultData sets this double to NaN but does not reset its string companion below,
        /// so the two can disagree after a clear.
        /// </summary>
        private double _AscAverageWorkLineDiffValue;
        public double AscAverageWorkLineDiffValue
        {
            get
            {
                return _AscAverageWorkLineDiffValue;
            }
            set
            {
                this.SetPropertyValue<double>(ref _AscAverageWorkLineDiffValue, value, "AscAverageWorkLineDiffValue");
            }
        }

        /// <summary>
        /// Not written by Calculate or by either clear method in this class.
        /// </summary>
        private string _AscAverageWorkLineDiffValueString;
        public string AscAverageWorkLineDiffValueString
        {
            get
            {
                return _AscAverageWorkLineDiffValueString;
            }
            set
            {
                this.SetPropertyValue<string>(ref _AscAverageWorkLineDiffValueString, value, "AscAverageWorkLineDiffValueString");
            }
        }

        /// <summary>
        /// Handled like the ascending value: set to NaN by ClearResultData, while its string form
        /// is left alone.
        /// </summary>
        private double _DescAverageWorkLineDiffValue;
        public double DescAverageWorkLineDiffValue
        {
            get
            {
                return _DescAverageWorkLineDiffValue;
            }
            set
            {
                this.SetPropertyValue<double>(ref _DescAverageWorkLineDiffValue, value, "DescAverageWorkLineDiffValue");
            }
        }

        private string _DescAverageWorkLineDiffValueString;
        public string DescAverageWorkLineDiffValueString
        {
            get
            {
                return _DescAverageWorkLineDiffValueString;
            }
            set
            {
                this.SetPropertyValue<string>(ref _DescAverageWorkLineDiffValueString, value, "DescAverageWorkLineDiffValueString");
            }
        }


        /// <summary>
        /// Has no string companion. It is reset to NaN together with the other work-line values.
        /// </summary>
        private double _AverageWorkLineDiffValue;
        public double AverageWorkLineDiffValue
        {
            get
            {
                return _AverageWorkLineDiffValue;
            }
            set
            {
                this.SetPropertyValue<double>(ref _AverageWorkLineDiffValue, value, "AverageWorkLineDiffValue");
            }
        }


        /// <summary>
        /// The four Delta_ values are not computed in this class. They start at 0 and
        /// ClearResultData sets all four to NaN together.
        /// </summary>
        private double _Delta_EPLy_LHI;
        public double Delta_EPLy_LHI
        {
            get
            {
                return _Delta_EPLy_LHI;
            }
            set
            {
                this.SetPropertyValue<double>(ref _Delta_EPLy_LHI, value, "Delta_EPLy_LHI");
            }
        }

        private double _Delta_EPLy_LHD;
        public double Delta_EPLy_LHD
        {
            get
            {
                return _Delta_EPLy_LHD;
            }
            set
            {
                this.SetPropertyValue<double>(ref _Delta_EPLy_LHD, value, "Delta_EPLy_LHD");
            }
        }

        private double _Delta_LQLy_LHI;
        public double Delta_LQLy_LHI
        {
            get
            {
                return _Delta_LQLy_LHI;
            }
            set
            {
                this.SetPropertyValue<double>(ref _Delta_LQLy_LHI, value, "Delta_LQLy_LHI");
            }
        }

        private double _Delta_LQLy_LHD;
        public double Delta_LQLy_LHD
        {
            get
            {
                return _Delta_LQLy_LHD;
            }
            set
            {
                this.SetPropertyValue<double>(ref _Delta_LQLy_LHD, value, "Delta_LQLy_LHD");
            }
        }

        /// <summary>
        /// Holds one entry per cycle, with index 0 being the first cycle. The cycle count n drives
        /// the n−1 denominator of the standard deviations, so a single entry gives 0/0, which is
        /// NaN.
        /// </summary>
        private ObservableCollection<RoundTripPressureSensorSetPointData> _SetPointDataList;
        public ObservableCollection<RoundTripPressureSensorSetPointData> SetPointDataList
        {
            get
            {
                return _SetPointDataList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<RoundTripPressureSensorSetPointData>>(ref _SetPointDataList, value, "SetPointDataList");
            }
        }

        #endregion   标准样品导则方处理括号中的数据

        #region 曲线一致性

        /// <summary>
        /// Calculate subtracts this value from AverageValueOfAscDescAverage. It defaults to 0 and
        /// is not reset by ClearResultData, so 0 is used unless it is set or made NaN.
        /// </summary>
        private double _CBTZZValue;
        public double CBTZZValue
        {
            get
            {
                return _CBTZZValue;
            }
            set
            {
                this.SetPropertyValue<double>(ref _CBTZZValue, value, "CBTZZValue");
            }
        }

        /// <summary>
        /// Not written by Calculate or by ClearResultData in this class.
        /// </summary>
        private string _CBTZZValueString;
        public string CBTZZValueString
        {
            get
            {
                return _CBTZZValueString;
            }
            set
            {
                this.SetPropertyValue<string>(ref _CBTZZValueString, value, "CBTZZValueString");
            }
        }

        /// <summary>
        /// Computed as AverageValueOfAscDescAverage − CBTZZValue; for example, 10.03 − 10.00 =
        /// 0.03. It is not cleared by ClearResultData, so an earlier result stays whenever a later
        /// Calculate skips the curve-conformity step.
        /// </summary>
        private double _DeltaYc;
        public double DeltaYc
        {
            get
            {
                return _DeltaYc;
            }
            set
            {
                this.SetPropertyValue<double>(ref _DeltaYc, value, "DeltaYc");
            }
        }

        private string _DeltaYcString;
        public string DeltaYcString
        {
            get
            {
                return _DeltaYcString;
            }
            set
            {
                this.SetPropertyValue<string>(ref _DeltaYcString, value, "DeltaYcString");
            }
        }
        #endregion 曲线一致性

        #region 用于界面绑定但不被序列化

        /// <summary>第一循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData1
        {
            // Returns the record at index 0, or null when the list is null or empty. CycleData2 to
            // CycleData10 do the same for indexes 1 to 9.
            get
            {
                return this.GetSetPointData(0);
            }
        }

        /// <summary>第二循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData2
        {
            get
            {
                return this.GetSetPointData(1);
            }
        }

        /// <summary>第三循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData3
        {
            get
            {
                return this.GetSetPointData(2);
            }
        }

        /// <summary>第四循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData4
        {
            get
            {
                return this.GetSetPointData(3);
            }
        }

        /// <summary>第五循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData5
        {
            get
            {
                return this.GetSetPointData(4);
            }
        }

        /// <summary>第六循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData6
        {
            get
            {
                return this.GetSetPointData(5);
            }
        }

        /// <summary>第七循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData7
        {
            get
            {
                return this.GetSetPointData(6);
            }
        }

        /// <summary>第八循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData8
        {
            get
            {
                return this.GetSetPointData(7);
            }
        }

        /// <summary>第九循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData9
        {
            get
            {
                return this.GetSetPointData(8);
            }
        }

        /// <summary>第十循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData CycleData10
        {
            get
            {
                return this.GetSetPointData(9);
            }
        }

        /// <summary>指定循环中的该校准点的记录</summary>
        public RoundTripPressureSensorSetPointData this[int cycleIndex]
        {
            // cycleIndex is zero-based. GetSetPointData checks only the upper bound, so a negative
            // index reaches the collection indexer, which throws ArgumentOutOfRangeException.
            get
            {
                return this.GetSetPointData(cycleIndex);
            }
        }
        #endregion 用于界面绑定但不被序列化

        #endregion 属性

        #region 有参构造

        /// <summary>
        /// Calculate later reads the stored test data for UUTDecimalDigits and Profile, and
        /// ValidData checks its type. The list starts empty, so cycle records must be added before
        /// Calculate.
        /// </summary>
        public PressureSensorSetPointFinalResult(TestDataBase testdata)
            : base()
        {
            this.TestData = testdata;
            this.SetPointDataList = new ObservableCollection<RoundTripPressureSensorSetPointData>();
        }
        
        #endregion 有参构造

        #region 方法
        #region 自动填值

        public RoundTripPressureSensorSetPointData GetSetPointData(int cycleIndex)
        {
            // Returns null instead of throwing for a null list or an index past the end; for
            // example, with 3 entries, index 3 gives null.
            if (this.SetPointDataList == null || cycleIndex >= this.SetPointDataList.Count)
                return null;
            else
                return this.SetPointDataList[cycleIndex];
        }

        #endregion 自动填值

        #region Calculate 计算

        public override bool Calculate()
        {
            // Clears the previous verdicts first so that an early return on invalid data leaves no
            // stale result. ValidData then sets IsValidData to true or false.
            this.Passed = null;
            this.IsValidData = null;
            if (!this.ValidData())
                return false;

            // The as-cast yields null for every other test-data type, which skips the
            // curve-conformity block below.
            var jjg860_2015TestData = this.TestData as JJG860_2015_TestData;

            // Mean of the ascending UUT readings over all cycles; for example, 10.01 and 10.03
            // give 10.02. Enumerable.Average throws InvalidOperationException on an empty list.
            this.AscAverageValue = this.SetPointDataList.Average(t => t.AscUUTValue);
            this.AscAverageValueString = DecimalDigitsRound.Round(this.AscAverageValue, TestData.UUTDecimalDigits);

            this.DescAverageValue = this.SetPointDataList.Average(t => t.DescUUTValue);
            this.DescAverageValueString = DecimalDigitsRound.Round(this.DescAverageValue, TestData.UUTDecimalDigits);


            // Mean of the two averages, then their absolute gap. For example, 10.02 and 10.04 give
            // 10.03 and 0.02.
            this.AverageValueOfAscDescAverage = (this.AscAverageValue + this.DescAverageValue) / 2;
            this.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(this.AverageValueOfAscDescAverage, TestData.UUTDecimalDigits);

            this.AscDescAverageDiffValue = Math.Abs(this.AscAverageValue - this.DescAverageValue);
            this.AscDescAverageDiffValueString = DecimalDigitsRound.Round(this.AscDescAverageDiffValue, TestData.UUTDecimalDigits);


            // Enumerable.Max and Min throw InvalidOperationException when the profile has no
            // points, so Calculate needs a non-empty profile.
            double maxSampleValue = TestData.Profile.Points.Max(t => t.SetPoint);
            double minSampleValue = TestData.Profile.Points.Min(t => t.SetPoint);


            // These sums use the averages computed above, so they must run after them.
            double AscSDSum = this.SetPointDataList.Sum((spData) => Math.Pow(spData.AscUUTValue - this.AscAverageValue, 2));
            double DescSDSum = this.SetPointDataList.Sum((spData) => Math.Pow(spData.DescUUTValue - this.DescAverageValue, 2));

            // Sample standard deviation with n−1. For example, 10.01 and 10.03 around 10.02 give
            // 0.0001 + 0.0001 = 0.0002; divided by 1 and square-rooted, that is about 0.01414.
            this.AscSampleStandardDiff = Math.Sqrt(AscSDSum / (this.SetPointDataList.Count - 1));
            this.AscSampleStandardDiffString = DecimalDigitsRound.Round(this.AscSampleStandardDiff, TestData.UUTDecimalDigits);

            this.DescSampleStandardDiff = Math.Sqrt(DescSDSum / (this.SetPointDataList.Count - 1));
            this.DescSampleStandardDiffString = DecimalDigitsRound.Round(this.DescSampleStandardDiff, TestData.UUTDecimalDigits);




            //曲线一致性：Yc=(Yi+Yd)/2
            if (jjg860_2015TestData != null)
            {
                // Runs only when the curve-conformity test item is not marked NotCalibration.
                if (jjg860_2015TestData.TestItemOfCurveConformity.StatusID != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    // A NaN CBTZZValue leaves DeltaYc and DeltaYcString as they were.
                    if (!Double.IsNaN(this.CBTZZValue))
                    {
                        this.DeltaYc = this.AverageValueOfAscDescAverage - this.CBTZZValue;
                        this.DeltaYcString = DecimalDigitsRound.Round(this.DeltaYc, TestData.UUTDecimalDigits);
                    }
                }
            }

            // True means the data was valid and the statistics were filled in. Passed stays null,
            // because this method does not judge it.
            return true;
        }

        #endregion Calculate 计算

        #region ClearTestData 清空校准数据

        /// <summary>
        /// Clears the results first, then sets every cycle's four readings to NaN. The cycle flags
        /// become false, not null as on this object. ValidData reports false until readings are
        /// entered again.
        /// </summary>
        public override void ClearTestData()
        {
            this.ClearResultData();
            foreach (var spData in this.SetPointDataList)
            {
                spData.AscUUTValue = spData.DescUUTValue = spData.DescRefValue = spData.AscRefValue = Double.NaN;
                spData.IsValidData = spData.Passed = false;
            }
        }

        #endregion ClearTestData 清空校准数据

        #region ClearResultData 清空校准结果

        public override void ClearResultData()
        {
            // The base class clears its own fields first, then this class resets the values it
            // adds.
            base.ClearResultData();
            this.Passed = null;
            this.IsValidData = null;

            // The chained assignment sets every listed double to NaN. CBTZZValue and DeltaYc are
            // not in the chain.
            this.AscAverageValue = this.DescAverageValue = this.AverageValueOfAscDescAverage = this.AscDescAverageDiffValue = this.AscSampleStandardDiff = this.AscSampleStandardDiff = 
                this.DescSampleStandardDiff = this.yEP = this.yES = this.yLS = this.WorkLineValue = 
                this.AscAverageWorkLineDiffValue = this.DescAverageWorkLineDiffValue = this.AverageWorkLineDiffValue = 
                this.Delta_EPLy_LHD = this.Delta_EPLy_LHI = this.Delta_LQLy_LHD = this.Delta_LQLy_LHI = double.NaN;

            // The string forms are reset to "". DeltaYcString, CBTZZValueString and the work-line
            // strings are not in this list.
            this.AscAverageValueString = this.DescAverageValueString = this.AverageValueOfAscDescAverageString = this.AscDescAverageDiffValueString
                = this.AscSampleStandardDiffString = this.AscSampleStandardDiffString = this.DescSampleStandardDiffString = "";
        }

        #endregion ClearResultData 清空校准结果

        #region 其他方法

        /// <summary>数据有效性判定</summary>
        public override bool ValidData()
        {
            // Always collects the ascending reference and UUT readings. Descending readings are
            // added only for ISO17025_PressureSensor_TestData with IsCheckHysteresisError set. For
            // other test data a NaN descending reading still passes, and Calculate's descending
            // results then come out NaN.
            List<double> allData = new List<double>();
            foreach (var spData in this.SetPointDataList)
            {
                allData.Add(spData.AscRefValue);
                allData.Add(spData.AscUUTValue);
                if (this.TestData is ISO17025_PressureSensor_TestData)
                {
                    if (((this.TestData as ISO17025_PressureSensor_TestData)).IsCheckHysteresisError)
                    {
                        allData.Add(spData.DescRefValue);
                        allData.Add(spData.DescUUTValue);
                    }
                }
            }
            // Valid only when none of the collected readings is NaN. The same value is stored and
            // returned.
            this.IsValidData = !PressureDataCalculator.ContainNaN(allData);
            return this.IsValidData.Value;
        }

        #endregion 其他方法
        #endregion 方法
    }
}
