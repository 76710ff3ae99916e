/*
 * Combines one or two furnace-position measurements of a calibration point into a single result.
 * The ascending set is created whenever the constructor gets a point and test data, and the
 * descending set is created only for a round trip. Mapping, validation, assignment, clearing,
 * digit setup and calculation are each forwarded to whichever child sets exist. ValidData must run
 * before Calculate, because a child's ValidData fills the per-reading differences and the EMF
 * average that Calculate then reads. The combined values are the mean of both directions for a
 * round trip, or the ascending values unchanged otherwise.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using Newtonsoft.Json;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class JJF1184_CalibrationFurnacePositionRoundSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Decides at construction whether a descending set is created; setting IsRoundTrip later
        /// neither creates nor drops that set.
        /// </summary>
        private bool _IsRoundTrip;
        /// <summary>
        /// Chooses the class of the ascending set at construction; changing it afterwards does not
        /// replace an existing set.
        /// </summary>
        private bool _IsRadialTest = false;
        private JJF1184_CalibrationFurnacePositionSetPointData _AscSetPointData;
        /// <summary>
        /// Null unless IsRoundTrip was true at construction; the forwarding methods check it before
        /// use, and Calculate touches it only when IsRoundTrip is set.
        /// </summary>
        private JJF1184_CalibrationFurnacePositionSetPointData _DescSetPointData;

        #region 计算用的属性

        /// <summary>
        /// Digits for the EMF values (the _EMF property and DeltaEmfValueRelativeZero); 4 until
        /// SetDataDecimalDigits changes it.
        /// </summary>
        private int _DecimalDigits = 4;
        [JsonProperty(PropertyName = "DecimalDigits")]
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits); }
        }
        /// <summary>
        /// 被检指针式温度计小数点位数
        /// </summary>

        private int _DecimalDigits_T = 4;
        /// <summary>
        /// Digits for the temperature values RefDifferenceValue, ZeroDifferenceValue and
        /// RealTemperatureValue; 4 until SetDataDecimalDigits changes it.
        /// </summary>
        [JsonProperty(PropertyName = "DecimalDigits_T")]
        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set { SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T); }
        }
        /// <summary>
        /// 温度小数点位数
        /// </summary>

        #endregion
        #region 绑定属性

        private double _RefDifferenceValue;
        [JsonProperty(PropertyName = "RefDifferenceValue")]
        public double RefDifferenceValue
        {
            get { return _RefDifferenceValue; }
            set
            {
                // The display string is built before the number is stored, using DecimalDigits_T
                // as it is at that moment; changing the digits later does not reformat a stored
                // string, so SetDataDecimalDigits must come before values are assigned.
                this.RefDifferenceValueString = DecimalDigitsRound.Round(value, this.DecimalDigits_T);
                SetPropertyValue(ref _RefDifferenceValue, value, () => RefDifferenceValue);
            }
        }
        /// <summary>
        /// 参考温度值，该值包含了往返测的点修正
        /// </summary>

        private string _RefDifferenceValueString;
        [JsonProperty(PropertyName = "RefDifferenceValueString")]
        public string RefDifferenceValueString
        {
            get { return _RefDifferenceValueString; }
            set { SetPropertyValue(ref _RefDifferenceValueString, value, () => RefDifferenceValueString); }
        }
        /// <summary>
        /// 参考温度值字符串

        private double _ZeroDifferenceValue;
        [JsonProperty(PropertyName = "ZeroDifferenceValue")]
        public double ZeroDifferenceValue
        {
            get { return _ZeroDifferenceValue; }
            set
            {
                // Same rounding rule as RefDifferenceValue: the string follows DecimalDigits_T at
                // assignment time.
                this.ZeroDifferenceValueString = DecimalDigitsRound.Round(value, this.DecimalDigits_T);
                SetPropertyValue(ref _ZeroDifferenceValue, value, () => ZeroDifferenceValue);
            }
        }
        /// <summary>
        /// 零位温度值，该值包含了往返测的点修正
        /// </summary>

        private string _ZeroDifferenceValueString;
        [JsonProperty(PropertyName = "ZeroDifferenceValueString")]
        public string ZeroDifferenceValueString
        {
            get { return _ZeroDifferenceValueString; }
            set { SetPropertyValue(ref _ZeroDifferenceValueString, value, () => ZeroDifferenceValueString); }
        }
        /// <summary>
        /// 零位温度值字符串

        private double _RealTemperatureValue;
        [JsonProperty(PropertyName = "RealTemperatureValue")]
        public double RealTemperatureValue
        {
            get { return _RealTemperatureValue; }
            set
            {
                // Same rounding rule again; the string is rewritten on every assignment.
                this.RealTemperatureValueString = DecimalDigitsRound.Round(value, this.DecimalDigits_T);
                SetPropertyValue(ref _RealTemperatureValue, value, () => RealTemperatureValue);
            }
        }

        private string _RealTemperatureValueString;
        [JsonProperty(PropertyName = "RealTemperatureValueString")]
        public string RealTemperatureValueString
        {
            get { return _RealTemperatureValueString; }
            set { SetPropertyValue(ref _RealTemperatureValueString, value, () => RealTemperatureValueString); }
        }

        private double _RefDifferenceValue_EMF;
        [JsonProperty(PropertyName = "RefDifferenceValue_EMF")]
        public double RefDifferenceValue_EMF
        {
            get { return _RefDifferenceValue_EMF; }
            set
            {
                // EMF values round with DecimalDigits, not DecimalDigits_T.
                this.RefDifferenceValueString_EMF = DecimalDigitsRound.Round(value, this.DecimalDigits);
                SetPropertyValue(ref _RefDifferenceValue_EMF, value, () => RefDifferenceValue_EMF);
            }
        }
        /// <summary>
        /// 参考温度相对偏差值，该值包含了往返测的点修正
        /// </summary>

        private string _RefDifferenceValueString_EMF;
        [JsonProperty(PropertyName = "RefDifferenceValueString_EMF")]
        public string RefDifferenceValueString_EMF
        {
            get { return _RefDifferenceValueString_EMF; }
            set { SetPropertyValue(ref _RefDifferenceValueString_EMF, value, () => RefDifferenceValueString_EMF); }
        }
        /// <summary>
        /// 参考温度相对偏差值字符串

        private double _DeltaEmfValueRelativeZero;
        [JsonProperty(PropertyName = "DeltaEmfValueRelativeZero")]
        public double DeltaEmfValueRelativeZero
        {
            get { return _DeltaEmfValueRelativeZero; }
            set
            {
                // Rounded with DecimalDigits like the other EMF value.
                this.DeltaEmfValueRelativeZeroString = DecimalDigitsRound.Round(value, this.DecimalDigits);
                SetPropertyValue(ref _DeltaEmfValueRelativeZero, value, () => DeltaEmfValueRelativeZero);
            }
        }
        /// <summary>
        /// 零位温度相对偏差值，该值包含了往返测的点修正
        /// </summary>

        private string _DeltaEmfValueRelativeZeroString;
        [JsonProperty(PropertyName = "DeltaEmfValueRelativeZeroString")]
        public string DeltaEmfValueRelativeZeroString
        {
            get { return _DeltaEmfValueRelativeZeroString; }
            set { SetPropertyValue(ref _DeltaEmfValueRelativeZeroString, value, () => DeltaEmfValueRelativeZeroString); }
        }
        /// <summary>
        /// 零位温度值相对偏差字符串

        private int _AxialTestPoint;
        [JsonProperty(PropertyName = "AxialTestPoint")]
        public int AxialTestPoint
        {
            get { return _AxialTestPoint; }
            set
            {
                // The display text is the plain decimal form of the number, e.g. 3 gives "3".
                AxialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _AxialTestPoint, value, () => AxialTestPoint);
            }
        }
        /// <summary>
        /// 轴向的测试点
        /// </summary>

        private string _AxialTestPointDisplay;
        [JsonProperty(PropertyName = "AxialTestPointDisplay")]
        public string AxialTestPointDisplay
        {
            get { return _AxialTestPointDisplay; }
            set { SetPropertyValue(ref _AxialTestPointDisplay, value, () => AxialTestPointDisplay); }
        }


        private RadialTestPoint _RadialTestPoint;
        [JsonProperty(PropertyName = "RadialTestPoint")]
        public RadialTestPoint RadialTestPoint
        {
            get { return _RadialTestPoint; }
            set
            {
                // Each of the four named positions maps to a localized label; any other value
                // shows "0". The single-direction class shows the enum name instead, so the two
                // displays can differ for the same position.
                if (value == RadialTestPoint.Upper)
                    RadialTestPointDisplay = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TOP");
                else if (value == RadialTestPoint.Right)
                    RadialTestPointDisplay = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RIGHT");
                else if (value == RadialTestPoint.Lower)
                    RadialTestPointDisplay = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_BOTTOM");
                else if (value == RadialTestPoint.Left)
                    RadialTestPointDisplay = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_LEFT");
                else
                    RadialTestPointDisplay = "0";
                SetPropertyValue(ref _RadialTestPoint, value, () => RadialTestPoint);
            }
        }
        /// <summary>
        /// 径向的测试点
        /// </summary>

        private string _RadialTestPointDisplay;
        [JsonProperty(PropertyName = "RadialTestPointDisplay")]
        public string RadialTestPointDisplay
        {
            get { return _RadialTestPointDisplay; }
            set { SetPropertyValue(ref _RadialTestPointDisplay, value, () => RadialTestPointDisplay); }
        }

        #endregion

        #region 供报表用的属性

        [JsonProperty(PropertyName = "IsRoundTrip")]
        public bool IsRoundTrip
        {
            get { return _IsRoundTrip; }
            set { SetPropertyValue(ref _IsRoundTrip, value, () => IsRoundTrip); }
        }
        /// <summary>
        /// 是否是往返测
        /// </summary>

        [JsonProperty(PropertyName = "IsRadialTest")]
        public bool IsRadialTest
        {
            get { return _IsRadialTest; }
            set { SetPropertyValue(ref _IsRadialTest, value, () => IsRadialTest); }
        }
        /// <summary>
        /// 是否是径向试验测
        /// </summary>

        [JsonProperty(PropertyName = "AscSetPointData")]
        public JJF1184_CalibrationFurnacePositionSetPointData AscSetPointData
        {
            get { return _AscSetPointData; }
            set { SetPropertyValue(ref _AscSetPointData, value, () => AscSetPointData); }
        }
        /// <summary>
        /// 升温数据
        /// </summary>

        [JsonProperty(PropertyName = "DescSetPointData")]
        public JJF1184_CalibrationFurnacePositionSetPointData DescSetPointData
        {
            get { return _DescSetPointData; }
            set { SetPropertyValue(ref _DescSetPointData, value, () => DescSetPointData); }
        }
        /// <summary>
        /// 降温数据
        /// </summary>
        #endregion

        public JJF1184_CalibrationFurnacePositionRoundSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes,bool isRoundTrip, bool isRadialTest)
        {
            // With a null point or test data nothing is assigned: both child sets stay null, so
            // the forwarding methods do nothing.
            if ((point == null) || (testData == null)) return;
            CalibrationPoint = point;
            TestData = testData;
            this.IsRoundTrip = isRoundTrip;
            this.IsRadialTest = isRadialTest;
            // Radial tests use the _Asc subclass for the ascending set; the descending set is
            // always the plain class.
            if (IsRadialTest)
                AscSetPointData = new JJF1184_CalibrationFurnacePositionSetPointData_Asc(point, testData, collectionTimes);
            else
                AscSetPointData = new JJF1184_CalibrationFurnacePositionSetPointData(point, testData, collectionTimes);
            
            if (IsRoundTrip)
                DescSetPointData = new JJF1184_CalibrationFurnacePositionSetPointData(point, testData, collectionTimes);
        }

        /// <summary>
        /// Rebinds this object and each existing child to the given test data, so later validation
        /// reads from it.
        /// </summary>
        public void DataMapping(TestDataBase testData)
        {
            this.TestData = testData;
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
        /// Returns false when there is no ascending set; otherwise validates it.
        /// </summary>
        public bool ValidData_Asc()
        {
            if (AscSetPointData == null)
                return false;

            // The parent's TestData is copied into the child first, so validation uses the data
            // last given to this object even if the child was bound elsewhere.
            AscSetPointData.TestData = this.TestData;
            return AscSetPointData.ValidData();
        }

        public bool ValidData_Desc()
        {
            if (DescSetPointData == null)
                return false;

            DescSetPointData.TestData = this.TestData;
            return DescSetPointData.ValidData();
        }

        /// <summary>
        /// Missing TestData fails at once; a one-way test depends only on the ascending set, while
        /// a round trip needs both.
        /// </summary>
        public override bool ValidData()
        {
            if (TestData == null)
                return false;

            if ( !IsRoundTrip )
            {
                return ValidData_Asc();
            }
            else
            {
                // Both sides are validated in separate statements so the descending differences
                // are still computed when the ascending side fails; a single && would skip the
                // second call.
                bool isValidData_Asc = ValidData_Asc();
                bool isValidData_Desc = ValidData_Desc();
                return isValidData_Asc && isValidData_Desc;
            }
        }

        /// <summary>
        /// Turns the entered strings of each existing child into numeric values; must come before
        /// ValidData so validation sees the typed readings.
        /// </summary>
        public override void AssignmentData()
        {
            if (AscSetPointData != null)
                AscSetPointData.AssignmentData();

            if (DescSetPointData != null)
                DescSetPointData.AssignmentData();
        }

        /// <summary>
        /// Clears each child's readings and results, then resets the combined values.
        /// </summary>
        public override void ClearTestData()
        {
            if (AscSetPointData != null)
                AscSetPointData.ClearTestData();

            if (DescSetPointData != null)
                DescSetPointData.ClearTestData();

            ClearResultData();
        }

        public void ClearResultData()
        {
            if (AscSetPointData != null)
                AscSetPointData.ClearResultData();

            if (DescSetPointData != null)
                DescSetPointData.ClearResultData();

            // Only the two temperature values become NaN here; RefDifferenceValue_EMF keeps its
            // last value until Calculate assigns it again.
            RefDifferenceValue = ZeroDifferenceValue = double.NaN;
        }

        /// <summary>
        /// The two reference digit counts are not stored here; they only reach the children, which
        /// hand them to their first and second reference sensors.
        /// </summary>
        public void SetDataDecimalDigits(int decimalDigits, int decimalDigits_T, int decimalDigits_ref1, int decimalDigits_ref2)
        {
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;
            if (AscSetPointData != null)
                AscSetPointData.SetDataDecimalDigits(decimalDigits, decimalDigits_T, decimalDigits_ref1, decimalDigits_ref2);

            if (DescSetPointData != null)
                DescSetPointData.SetDataDecimalDigits(decimalDigits, decimalDigits_T, decimalDigits_ref1, decimalDigits_ref2);
        }

        /// <summary>
        /// Returns false when TestData is missing or a required child calculation fails; in that
        /// case the combined values keep their previous contents.
        /// </summary>
        public override bool Calculate()
        {
            if (TestData == null)
                return false;

            bool result = true;
            if (IsRoundTrip)
            {
                // && short-circuits: if the ascending calculation fails, the descending one is not
                // run.
                result = (AscSetPointData.Calculate() && DescSetPointData.Calculate());
                if (result)
                {
                    // Mean of both directions, e.g. ascending 0.04 and descending 0.06 give 0.05.
                    // The EMF mean uses what each child's ValidData stored, since a child's
                    // Calculate recomputes only the temperature average.
                    RefDifferenceValue = (AscSetPointData.RefDifferenceAverage + DescSetPointData.RefDifferenceAverage) / 2;
                    RefDifferenceValue_EMF = (AscSetPointData.RefDifferenceAverage_EMF + DescSetPointData.RefDifferenceAverage_EMF) / 2;
                }                
            }
            else
            {
                // One-way test: the ascending averages are taken over unchanged.
                result = AscSetPointData.Calculate();

                if (result)
                {
                    RefDifferenceValue = AscSetPointData.RefDifferenceAverage;
                    RefDifferenceValue_EMF = AscSetPointData.RefDifferenceAverage_EMF;
                }
                
            }
          

            return result;
        }
    }
}
