/*
 * Holds the furnace temperature data for one test position. The data is split into a
 * rising-temperature half and, when IsRoundTrip is set, a falling-temperature half; each half is a
 * JJF1184_2024_CalibrationFurnacePositionSetPointData. Mapping, assignment, validation, clearing
 * and decimal-digit settings are forwarded to whichever halves exist, and the parent's TestData is
 * copied into a half before that half is validated. ValidData fills each half's per-sample
 * differences and EMF average, and Calculate then averages them, so ValidData is expected to run
 * first. In round-trip mode the result is the mean of both halves; otherwise it is the rising half
 * alone.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Interface;
using Cal2.Device.Interfaces;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using System;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    [SetPointDataTypeBindingKeyPair(typeof(JJF1184_2024_CalibrationFurnacePositionSetPointData))]
    public class JJF1184_2024_CalibrationFurnacePositionRoundSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Set from the constructor argument; it decides whether DescSetPointData is created there
        /// and whether ValidData and Calculate take the falling half into account.
        /// </summary>
        private bool _IsRoundTrip;

        /// <summary>
        /// 是否往返测量。
        /// </summary>
        public bool IsRoundTrip
        {
            get { return _IsRoundTrip; }
            set
            {
                SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip);
            }
        }

        private bool _IsRadialTest = false;

        /// <summary>
        /// 是否是径向试验。
        /// </summary>
        public bool IsRadialTest
        {
            get { return _IsRadialTest; }
            set
            {
                SetPropertyValue(ref _IsRadialTest, value, () => IsRadialTest);
            }
        }

        /// <summary>
        /// Rising-temperature half. It stays null when the constructor returns early on a null
        /// point or test data, which is why the forwarding methods test it before use.
        /// </summary>
        private JJF1184_2024_CalibrationFurnacePositionSetPointData _AscSetPointData;

        /// <summary>
        /// 每个测温位置的炉温均匀性数据，为升温的测量值。
        /// </summary>
        public JJF1184_2024_CalibrationFurnacePositionSetPointData AscSetPointData
        {
            get { return _AscSetPointData; }
            set
            {
                SetPropertyValue(ref _AscSetPointData, value, () => AscSetPointData);
            }
        }

        /// <summary>
        /// Falling-temperature half. It is created only for round-trip measurements, so it is null
        /// in single-direction mode and the forwarding methods skip it.
        /// </summary>
        private JJF1184_2024_CalibrationFurnacePositionSetPointData _DescSetPointData;

        /// <summary>
        /// 每个测温位置的炉温均匀性数据，为降温的测量值。
        /// </summary>
        public JJF1184_2024_CalibrationFurnacePositionSetPointData DescSetPointData
        {
            get { return _DescSetPointData; }
            set
            {
                SetPropertyValue(ref _DescSetPointData, value, () => DescSetPointData);
            }
        }

        private double _RefDifferenceValue;

        /// <summary>
        /// 温度差值，单位：℃
        /// </summary>
        [XmlIgnore]
        public double RefDifferenceValue
        {
            get { return _RefDifferenceValue; }
            set
            {
                // The rounded string is written before the double is stored, so it is refreshed on
                // every assignment, even one SetPropertyValue treats as unchanged. It uses the
                // DecimalDigits_T value current at that moment, and a later digit change does not
                // re-round it.
                RefDifferenceValueString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _RefDifferenceValue, value, () => RefDifferenceValue);
            }
        }

        /// <summary>
        /// The double is excluded from XML, and this string is written under the element name
        /// RefDifferenceValue. The serialized record therefore carries the rounded text rather than
        /// the full-precision number.
        /// </summary>
        private string _RefDifferenceValueString;

        /// <summary>
        /// 温度差值的字符串形式，单位：℃
        /// </summary>
        [XmlElement("RefDifferenceValue")]
        public string RefDifferenceValueString
        {
            get { return _RefDifferenceValueString; }
            set
            {
                SetPropertyValue(ref _RefDifferenceValueString, value, () => RefDifferenceValueString);
            }
        }

        private double _ZeroDifferenceValue;

        /// <summary>
        /// 相对零点温度差值，单位：℃
        /// </summary>
        [XmlIgnore]
        public double ZeroDifferenceValue
        {
            get { return _ZeroDifferenceValue; }
            set
            {
                // Same pattern as RefDifferenceValue; ClearResultData resets both of these results
                // to NaN together.
                ZeroDifferenceValueString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _ZeroDifferenceValue, value, () => ZeroDifferenceValue);
            }
        }

        private string _ZeroDifferenceValueString;

        /// <summary>
        /// 相对零点温度差值的字符串形式，单位：℃
        /// </summary>
        [XmlElement("ZeroDifferenceValue")]
        public string ZeroDifferenceValueString
        {
            get { return _ZeroDifferenceValueString; }
            set
            {
                SetPropertyValue(ref _ZeroDifferenceValueString, value, () => ZeroDifferenceValueString);
            }
        }

        private bool _IsNextValid;

        /// <summary>
        /// 标记下一个测温点是否有效。
        /// </summary>
        public bool IsNextValid
        {
            get { return _IsNextValid; }
            set
            {
                SetPropertyValue(ref _IsNextValid, value, () => IsNextValid);
            }
        }

        /// <summary>
        /// Like the other ℃ results it is rounded with DecimalDigits_T, but ClearResultData does
        /// not reset it, so it survives a result clear.
        /// </summary>
        private double _NextDifferenceValue;

        /// <summary>
        /// 相对下一个测温点温度差值，单位：℃
        /// </summary>
        [XmlIgnore]
        public double NextDifferenceValue
        {
            get { return _NextDifferenceValue; }
            set
            {
                NextDifferenceValueString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _NextDifferenceValue, value, () => NextDifferenceValue);
            }
        }
        private string _NextDifferenceValueString;

        /// <summary>
        /// 相对下一个测温点温度差值的字符串形式，单位：℃
        /// </summary>
        [XmlElement("NextDifferenceValue")]
        public string NextDifferenceValueString
        {
            get { return _NextDifferenceValueString; }
            set
            {
                SetPropertyValue(ref _NextDifferenceValueString, value, () => NextDifferenceValueString);
            }
        }

        /// <summary>
        /// Also rounded with DecimalDigits_T and also left untouched by ClearResultData.
        /// </summary>
        private double _RealTemperatureValue;

        /// <summary>
        /// 所有温度测量点的实际温度，单位：℃
        /// </summary>
        [XmlIgnore]
        public double RealTemperatureValue
        {
            get { return _RealTemperatureValue; }
            set
            {
                RealTemperatureValueString = DecimalDigitsRound.Round(value, DecimalDigits_T);
                SetPropertyValue(ref _RealTemperatureValue, value, () => RealTemperatureValue);
            }
        }

        private string _RealTemperatureValueString;

        /// <summary>
        /// 所有温度测量点的实际温度的字符串形式，单位：℃
        /// </summary>
        [XmlElement("RealTemperatureValue")]
        public string RealTemperatureValueString
        {
            get { return _RealTemperatureValueString; }
            set
            {
                SetPropertyValue(ref _RealTemperatureValueString, value, () => RealTemperatureValueString);
            }
        }

        private double _RefDifferenceValue_EMF;

        /// <summary>
        /// 温度差值（EMF不换算到温度值为计算结果），单位：V
        /// </summary>
        [XmlIgnore]
        public double RefDifferenceValue_EMF
        {
            get { return _RefDifferenceValue_EMF; }
            set
            {
                // EMF results round with DecimalDigits rather than DecimalDigits_T. Both default
                // to 4, but they differ once SetDataDecimalDigits passes different counts.
                RefDifferenceValueString_EMF = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _RefDifferenceValue_EMF, value, () => RefDifferenceValue_EMF);
            }
        }

        private string _RefDifferenceValueString_EMF;

        /// <summary>
        /// 温度差值的字符串形式，单位：V
        /// </summary>
        [XmlElement("RefDifferenceValue_EMF")]
        public string RefDifferenceValueString_EMF
        {
            get { return _RefDifferenceValueString_EMF; }
            set
            {
                SetPropertyValue(ref _RefDifferenceValueString_EMF, value, () => RefDifferenceValueString_EMF);
            }
        }

        private double _DeltaEmfValueRelativeZero;

        /// <summary>
        /// 相对零点温度差值（EMF不换算到温度值为计算结果），单位：V
        /// </summary>
        [XmlIgnore]
        public double DeltaEmfValueRelativeZero
        {
            get { return _DeltaEmfValueRelativeZero; }
            set
            {
                DeltaEmfValueRelativeZeroString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _DeltaEmfValueRelativeZero, value, () => DeltaEmfValueRelativeZero);
            }
        }

        private string _DeltaEmfValueRelativeZeroString;

        /// <summary>
        /// 相对零点温度差值的字符串形式，单位：V
        /// </summary>
        [XmlElement("DeltaEmfValueRelativeZero")]
        public string DeltaEmfValueRelativeZeroString
        {
            get { return _DeltaEmfValueRelativeZeroString; }
            set
            {
                SetPropertyValue(ref _DeltaEmfValueRelativeZeroString, value, () => DeltaEmfValueRelativeZeroString);
            }
        }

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
                // The display string is rewritten from the integer on every set, e.g. 3 becomes
                // "3". That string is what goes to XML under AxialTestPoint.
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
                // The display text is refreshed only when SetPropertyValue reports a change,
                // unlike AxialTestPoint, whose display is rewritten on every set. Assigning the
                // value it already holds leaves RadialTestPointDisplay as it was.
                if (SetPropertyValue(ref _RadialTestPoint, value, () => RadialTestPoint))
                {
                    RadialTestPointDisplay = value.ToString();
                }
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
        /// Digit count for the EMF strings; the ℃ strings use DecimalDigits_T. Both start at 4
        /// until SetDataDecimalDigits changes them.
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
        /// With a null point or test data the constructor returns before assigning anything. Both
        /// halves stay null, and ValidData and Calculate return false through their TestData check.
        /// Each half is built with the same point, test data and collectionTimes, so both hold the
        /// same number of samples.
        /// </summary>
        public JJF1184_2024_CalibrationFurnacePositionRoundSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes, bool isRoundTrip, bool isRadialTest)
        {
            if (point == null || testData == null) return;
            CalibrationPoint = point;
            TestData = testData;
            IsRoundTrip = isRoundTrip;
            IsRadialTest = isRadialTest;
            AscSetPointData = new JJF1184_2024_CalibrationFurnacePositionSetPointData(point, testData, collectionTimes);
            if (IsRoundTrip) DescSetPointData = new JJF1184_2024_CalibrationFurnacePositionSetPointData(point, testData, collectionTimes);
        }

        /// <summary>
        /// 测温位置的数据映射。
        /// </summary>
        /// <param name="testData">炉温均匀性的检定数据。</param>
        public void DataMapping(TestDataBase testData)
        {
            // Stores the new test data here as well as in each half, because ValidData_Asc and
            // ValidData_Desc later copy this object's TestData into the halves.
            TestData = testData;
            if (AscSetPointData != null)
            {
                AscSetPointData.DataMapping(testData);
            }
            if (DescSetPointData != null)
            {
                DescSetPointData.DataMapping(testData);
            }
        }

        /// <summary>
        /// 升温数据是否有效。
        /// </summary>
        /// <returns></returns>
        public bool ValidData_Asc()
        {
            if (AscSetPointData == null) return false;
            // The parent's TestData is copied in first, so the half is validated against the same
            // data the parent holds, even if its own reference was replaced.
            AscSetPointData.TestData = TestData;
            return AscSetPointData.ValidData();
        }

        /// <summary>
        /// 降温数据是否有效。
        /// </summary>
        /// <returns></returns>
        public bool ValidData_Desc()
        {
            if (DescSetPointData == null) return false;
            DescSetPointData.TestData = TestData;
            return DescSetPointData.ValidData();
        }

        /// <summary>
        /// 测量数据是否有效
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // Without test data nothing is validated, and the halves keep their previous
            // differences and averages.
            if (TestData == null) return false;
            if (!IsRoundTrip)
            {
                return ValidData_Asc();
            }
            else
            {
                // The halves are evaluated into separate variables rather than with &&. This way
                // the falling half still computes its per-sample differences and EMF average when
                // the rising half is invalid.
                var t = ValidData_Asc();
                var t1 = ValidData_Desc();
                return t && t1;
            }
        }

        /// <summary>
        /// 数据的分配
        /// </summary>
        public override void AssignmentData()
        {
            // Each half parses its channels' bound text into numbers here, which must happen
            // before ValidData can convert them.
            if (AscSetPointData != null) AscSetPointData.AssignmentData();
            if (DescSetPointData != null) DescSetPointData.AssignmentData();
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void ClearTestData()
        {
            if (AscSetPointData != null) AscSetPointData.ClearTestData();
            if (DescSetPointData != null) DescSetPointData.ClearTestData();

            // ClearResultData clears both halves' result data again, so each half's result
            // clearing runs twice: once inside its own ClearTestData and once through this call.
            ClearResultData();
        }

        /// <summary>
        /// 清除历史结果数据
        /// </summary>
        public void ClearResultData()
        {
            if (AscSetPointData != null) AscSetPointData.ClearResultData();
            if (DescSetPointData != null) DescSetPointData.ClearResultData();

            // Assigning NaN through the properties also rewrites both string forms through
            // DecimalDigitsRound.Round. NextDifferenceValue, RealTemperatureValue and the EMF
            // results keep their values.
            RefDifferenceValue = ZeroDifferenceValue = Double.NaN;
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
            // Keeps the two digit counts for this object's own strings and passes all four counts
            // to each existing half. There, the ref1 and ref2 counts go to the first and second
            // reference channel.
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            if (AscSetPointData != null) AscSetPointData.SetDataDecimalDigits(decimalDigits, decimalDigits_T, decimalDigits_ref1, decimalDigits_ref2);
            if (DescSetPointData != null) DescSetPointData.SetDataDecimalDigits(decimalDigits, decimalDigits_T, decimalDigits_ref1, decimalDigits_ref2);
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Like ValidData it requires test data. It also relies on the halves built by the
            // constructor, with the falling one present only in round-trip mode.
            if (TestData == null) return false;

            var b = true;
            if (IsRoundTrip)
            {
                // && short-circuits, so when the rising half fails, the falling half's Calculate
                // is not called and the result fields keep their previous values.
                b = AscSetPointData.Calculate() && DescSetPointData.Calculate();
                if (b)
                {
                    // Example: a rising average of 0.30 ℃ and a falling average of 0.10 ℃ give
                    // RefDifferenceValue 0.20 ℃. The EMF means are combined the same way, and
                    // those means come from the halves' ValidData, not from their Calculate.
                    RefDifferenceValue = (AscSetPointData.RefDifferenceAverage + DescSetPointData.RefDifferenceAverage) / 2.0;    // 考核只需要算一个温度差即可，对应，T-样，T-标。
                    RefDifferenceValue_EMF = (AscSetPointData.RefDifferenceAverage_EMF + DescSetPointData.RefDifferenceAverage_EMF) / 2.0;   // 新规则2024，要求同时计算EMF，以保证EMF值不单纯通过温度转换获得，造成失实。
                }
            }
            else
            {
                b = AscSetPointData.Calculate();
                if (b)
                {
                    // Single-direction mode copies the rising half's two averages unchanged.
                    RefDifferenceValue = AscSetPointData.RefDifferenceAverage;
                    RefDifferenceValue_EMF = AscSetPointData.RefDifferenceAverage_EMF;  // 新规则2024，要求同时计算EMF，以保证EMF值不单纯通过温度转换获得，造成失实。
                }
            }

            return b;
        }
    }
}
