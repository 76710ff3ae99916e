/*
 * Holds one direction of measurements for a furnace test position: two reference channels, each
 * with collectionTimes EMF samples, plus the per-sample differences between them. AssignmentData
 * parses the bound text of both channels into numbers. ValidData then looks up the reference
 * sensors' converters in the test data, turns each sample into a temperature and fills
 * RefDifference and RefDifference_EMF with channel 2 minus channel 1. Calculate averages the
 * temperature differences, but the EMF average is only produced in ValidData, which is why the
 * round-trip wrapper validates before it calculates.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Interface;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    [SetPointDataTypeBindingKeyPair(typeof(JJF1184_2024_CalibrationFurnaceSetPointData))]
    public class JJF1184_2024_CalibrationFurnacePositionSetPointData : SetPointDataBase
    {
        private int _AxialTestPoint;

        [XmlIgnore]
        public int AxialTestPoint
        {
            get
            {
                return _AxialTestPoint;
            }
            set
            {
                var o = value;
                AxialTestPointDisplay = o.ToString();
                SetPropertyValue(ref _AxialTestPoint, value, () => AxialTestPoint);
            }
        }

        private string _AxialTestPointDisplay;

        [XmlElement("AxialTestPoint")]
        public string AxialTestPointDisplay
        {
            get { return _AxialTestPointDisplay; }
            set
            {
                SetPropertyValue(ref _AxialTestPointDisplay, value, () => AxialTestPointDisplay);
            }
        }

        private RadialTestPoint _RadialTestPoint;
        [XmlIgnore]
        public RadialTestPoint RadialTestPoint
        {
            get
            {
                return _RadialTestPoint;
            }
            set
            {
                // Unlike the round-trip wrapper, this setter rewrites the display text on every
                // assignment, before SetPropertyValue is called.
                RadialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _RadialTestPoint, value, () => RadialTestPoint);
            }
        }

        private string _RadialTestPointDisplay;

        [XmlElement("RadialTestPoint")]
        public string RadialTestPointDisplay
        {
            get { return _RadialTestPointDisplay; }
            set
            {
                SetPropertyValue(ref _RadialTestPointDisplay, value, () => RadialTestPointDisplay);
            }
        }


        /// <summary>
        /// Built in the constructor with exactly two channels; Ref1 and Ref2 are its first and
        /// second entries.
        /// </summary>
        private ObservableCollection<CalibrationFurnaceSetPointRefData> _RefSetPointDatas;
        /// <summary>
        /// 测温的测量数据结果。
        /// </summary>
        public ObservableCollection<CalibrationFurnaceSetPointRefData> RefSetPointDatas
        {
            get { return _RefSetPointDatas; }
            set
            {
                SetPropertyValue(ref _RefSetPointDatas, value, () => RefSetPointDatas);
            }
        }

        /// <summary>
        /// Returns null when the collection is missing or empty. The methods that use Ref1 and Ref2
        /// directly therefore depend on the constructor having run with a non-null point and test
        /// data.
        /// </summary>
        public CalibrationFurnaceSetPointRefData Ref1
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 0) return RefSetPointDatas[0];
                else return null;
            }
        }

        public CalibrationFurnaceSetPointRefData Ref2
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 1) return RefSetPointDatas[1];
                else return null;
            }
        }

        /// <summary>
        /// One entry per sample, created in the constructor to match collectionTimes. ValidData
        /// writes entry i from sample i of both channels, so each channel must hold at least this
        /// many samples.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _RefDifference = new ObservableCollection<SetPointDataValue>();

        /// <summary>
        /// 温度差值
        /// </summary>
        public ObservableCollection<SetPointDataValue> RefDifference
        {
            get { return _RefDifference; }
            set
            {
                SetPropertyValue(ref _RefDifference, value, () => RefDifference);
            }
        }

        private double _RefDifferenceAverage;

        /// <summary>
        /// 平均温度，单位：℃
        /// </summary>
        [XmlIgnore]
        public double RefDifferenceAverage
        {
            get { return _RefDifferenceAverage; }
            set
            {
                RefDifferenceAverageString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _RefDifferenceAverage, value, () => RefDifferenceAverage);
            }
        }

        private string _RefDifferenceAverageString;

        /// <summary>
        /// 平均温度的字符串形式，单位：℃
        /// </summary>
        [XmlElement("RefDifferenceAverage")]
        public string RefDifferenceAverageString
        {
            get { return _RefDifferenceAverageString; }
            set
            {
                SetPropertyValue(ref _RefDifferenceAverageString, value, () => RefDifferenceAverageString);
            }
        }

        private ObservableCollection<SetPointDataValue> _RefDifference_EMF = new ObservableCollection<SetPointDataValue>();

        public ObservableCollection<SetPointDataValue> RefDifference_EMF
        {
            get
            {
                // If the collection has been set to null, the getter rebuilds it with one empty
                // value per RefDifference entry. This keeps both lists index-aligned for
                // ValidData.
                if(_RefDifference_EMF == null)
                {
                    _RefDifference_EMF = new ObservableCollection<SetPointDataValue>();
                    for (int i = 0; i < RefDifference.Count; i++)
                    {
                        _RefDifference_EMF.Add(new SetPointDataValue());
                    }
                }
                return _RefDifference_EMF;
            }
            set { SetPropertyValue(ref _RefDifference_EMF, value, () => RefDifference_EMF); }
        }

        private double _RefDifferenceAverage_EMF;

        /// <summary>
        /// 平均温度的EMF值
        /// </summary>
        [XmlIgnore]
        public double RefDifferenceAverage_EMF
        {
            get { return _RefDifferenceAverage_EMF; }
            set
            {
                RefDifferenceAverageString_EMF = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _RefDifferenceAverage_EMF, value, () => RefDifferenceAverage_EMF);
            }
        }

        private string _RefDifferenceAverageString_EMF;

        /// <summary>
        /// 平均温度的EMF值的字符串形式
        /// </summary>
        [XmlElement("RefDifferenceAverage_EMF")]
        public string RefDifferenceAverageString_EMF
        {
            get { return _RefDifferenceAverageString_EMF; }
            set
            {
                SetPropertyValue(ref _RefDifferenceAverageString_EMF, value, () => RefDifferenceAverageString_EMF);
            }
        }

        /// <summary>
        /// Digit count for the EMF average string; DecimalDigits_T covers the temperature average
        /// and the per-sample temperature differences.
        /// </summary>
        private int _DecimalDigits = 4;
        /// <summary>
        /// 当前要显示的小数位数
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits);
            }
        }

        private int _DecimalDigits_T = 4;
        /// <summary>
        /// 对应温度的当前要显示的小数位数
        /// </summary>
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set
            {
                SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T);
            }
        }

        /// <summary>
        /// 炉温均匀性数据
        /// </summary>
        /// <param name="point">炉温均匀性校准点</param>
        /// <param name="testData">炉温均匀性检定数据</param>
        /// <param name="collectionTimes">炉温均匀性检定时测温位置每个通道的采集次数</param>
        public JJF1184_2024_CalibrationFurnacePositionSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes)
        {
            // Returns before creating the channels when the point or test data is null, leaving
            // RefSetPointDatas, Ref1 and Ref2 null. For collectionTimes 5, both difference lists
            // get five empty entries; for 0 they stay empty.
            if (point == null || testData == null) return;
            CalibrationPoint = point;
            TestData = testData;
            RefSetPointDatas = new ObservableCollection<CalibrationFurnaceSetPointRefData>()
            {
                new CalibrationFurnaceSetPointRefData(point,testData,collectionTimes),
                new CalibrationFurnaceSetPointRefData(point,testData,collectionTimes),
            };
            for (var k = 0; k < collectionTimes; k++)
            {
                RefDifference.Add(new SetPointDataValue());
                RefDifference_EMF.Add(new SetPointDataValue());
            }
        }

        /// <summary>
        /// 测温位置的数据映射。
        /// </summary>
        /// <param name="testData">炉温均匀性的检定数据。</param>
        public void DataMapping(TestDataBase testData)
        {
            // Keeps the test data here and hands the same object to both reference channels.
            TestData = testData;
            foreach (var r in RefSetPointDatas)
            {
                r.DataMapping(TestData);
            }
        }

        /// <summary>
        /// 温度均匀性是否有效
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // The matching set-point entry is found in the JJF1184_2024 test data by comparing
            // SetPoint values. Its Reference and Reference2 supply the EMF-to-temperature
            // converters for channel 1 and channel 2.
            var setpointData = (this.TestData as JJF1184_2024_TestData).TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.SetPoint == this.CalibrationPoint.SetPoint);
            // Without both reference instruments nothing can be converted, so the method reports
            // invalid and leaves the difference lists as they were.
            if (setpointData.Reference == null || setpointData.Reference2 == null) return false;
            TSensorConverterBase ss1 = setpointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            TSensorConverterBase ss2 = setpointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            bool isHave = true;
            double refData1, refData2;
            for (int i = 0; i < RefDifference.Count; i++)
            {
                // Any NaN sample marks the set invalid, but the loop keeps going, so every index
                // is still converted and written.
                if (double.IsNaN(Ref1.RefData[i].Value) || double.IsNaN(Ref2.RefData[i].Value)) isHave = false;
                refData1 = ss1.EtoT(Ref1.RefData[i].Value);
                refData2 = ss2.EtoT(Ref2.RefData[i].Value);

                // Converted temperatures are copied back into the channels only when both carry a
                // temperature list.
                if(Ref1.RefData_T != null && Ref2.RefData_T != null)
                {
                    Ref1.RefData_T[i].Value = refData1;
                    Ref2.RefData_T[i].Value = refData2;
                }

                // Each temperature is rounded to DecimalDigits_T before subtracting. For example,
                // with 3 digits, 10.0049 ℃ minus 10.0012 ℃ becomes 10.005 − 10.001 = 0.004 rather
                // than 0.0037.
                RefDifference[i].Value = DecimalDigitsRound.RoundDouble(refData2, DecimalDigits_T) - DecimalDigitsRound.RoundDouble(refData1, DecimalDigits_T);
                // The EMF difference uses the raw samples without any rounding.
                RefDifference_EMF[i].Value = Ref2.RefData[i].Value - Ref1.RefData[i].Value;
            }

            // The averages are replaced only when every sample was present; otherwise they keep
            // their previous values.
            if (isHave)
            {
                RefDifferenceAverage = RefDifference.Average(t => t.Value);
                // The EMF mean is multiplied by 1000; for example, differences of 0.0021 and
                // 0.0023 average 0.0022 and are stored as 2.2.
                RefDifferenceAverage_EMF = RefDifference_EMF.Average(t => t.Value) * 1000;
            }
            return isHave;
        }

        /// <summary>
        /// 数据的分配
        /// </summary>
        /// <returns></returns>
        public override void AssignmentData()
        {
            double k = double.NaN;
            if (RefDifference != null)
            {
                foreach (var r in Ref1.RefData)
                {
                    // Each bound string is parsed with double.TryParse under the current culture.
                    // "12.5" becomes 12.5, while empty or non-numeric text becomes NaN, which
                    // later makes ValidData return false.
                    if (double.TryParse(r.BindingString, out k)) r.Value = k;
                    else r.Value = double.NaN;
                }

                foreach (var r in Ref2.RefData)
                {
                    if (double.TryParse(r.BindingString, out k)) r.Value = k;
                    else r.Value = double.NaN;
                }
            }
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Resets the pass and validity flags, each channel's samples, both difference lists
            // and both averages. Assigning NaN to the averages also rewrites their strings; result
            // data is cleared last.
            Passed = IsValidData = null;
            foreach (var s in RefSetPointDatas)
            {
                if (s != null)
                {
                    s.ClearTestData();
                }
            }
            SetPointDataValue.ClearSetPointDataValue(RefDifference);
            SetPointDataValue.ClearSetPointDataValue(RefDifference_EMF);
            RefDifferenceAverage = RefDifferenceAverage_EMF = double.NaN;

            ClearResultData();
        }

        /// <summary>
        /// 清除历史结果数据
        /// </summary>
        public void ClearResultData()
        {
            foreach (var s in RefSetPointDatas)
            {
                if (s != null)
                {
                    s.ClearResultData();
                }
            }
        }

        /// <summary>
        /// 设置测温点的小数的位数
        /// </summary>
        /// <param name="decimalDigits"></param>
        /// <param name="decimalDigits_T"></param>
        /// <param name="decimalDigits_ref1"></param>
        /// <param name="decimalDigits_ref2"></param>
        public void SetDataDecimalDigits(int decimalDigits, int decimalDigits_T, int decimalDigits_ref1, int decimalDigits_ref2)
        {
            // Channel 1 takes decimalDigits_ref1 and channel 2 takes decimalDigits_ref2, each
            // together with the temperature digits. The per-sample temperature differences take
            // DecimalDigits_T, while the RefDifference_EMF entries keep their own digit setting.
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            if (Ref1 != null) Ref1.SetDataDecimalDigits(decimalDigits_ref1, decimalDigits_T);
            if (Ref2 != null) Ref2.SetDataDecimalDigits(decimalDigits_ref2, decimalDigits_T);
            foreach (var v in RefDifference)
            {
                v.DecimalDigits = DecimalDigits_T;
            }
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Each channel computes its own results first. The average below reads RefDifference
            // as last filled by ValidData, so ValidData must run before this call for the average
            // to reflect the current samples.
            Ref1.Calculate();
            Ref2.Calculate();
            // A single NaN entry makes the mean NaN, so the method then returns false.
            // RefDifferenceAverage_EMF is not refreshed here.
            RefDifferenceAverage = RefDifference.Average(t => t.Value);
            return !double.IsNaN(RefDifferenceAverage);
        }
    }
}
