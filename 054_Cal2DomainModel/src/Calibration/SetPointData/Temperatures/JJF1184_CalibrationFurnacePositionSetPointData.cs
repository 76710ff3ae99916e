/*
 * Holds one direction of a furnace-position test at one calibration point: readings from two
 * reference sensors, taken collectionTimes times, and the per-reading difference between them both
 * in temperature and in raw EMF. AssignmentData parses the entered strings into reading values.
 * ValidData converts each EMF reading to temperature with each sensor's converter and fills the
 * difference lists and their averages. Calculate then recalculates the reference objects and
 * re-averages the temperature differences. The difference lists and the reference readings are
 * indexed together, so they must keep matching lengths.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class JJF1184_CalibrationFurnacePositionSetPointData : SetPointDataBase
    {
        private int _AxialTestPoint;
        private string _AxialTestPointDisplay;
        private RadialTestPoint _RadialTestPoint;
        private string _RadialTestPointDisplay;
        /// <summary>
        /// Created with exactly two entries by the constructor; Ref1 and Ref2 are its first and
        /// second items.
        /// </summary>
        private ObservableCollection<CalibrationFurnaceSetPointRefData> _RefSetPointDatas;
        /// <summary>
        /// One slot per collection holding Ref2 minus Ref1 in temperature; filled by ValidData.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _RefDifference = new ObservableCollection<SetPointDataValue>();
        private double _RefDifferenceAverage;
        private string _RefDifferenceAverageString;
        /// <summary>
        /// Same indexing as _RefDifference but in raw EMF; SetDataDecimalDigits does not change its
        /// entries' digits.
        /// </summary>
        private ObservableCollection<SetPointDataValue> _RefDifference_EMF = new ObservableCollection<SetPointDataValue>();
        private double _RefDifferenceAverage_EMF;
        private string _RefDifferenceAverageString_EMF;

        #region 计算用的属性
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

        [JsonProperty(PropertyName = "AxialTestPoint")]
        public int AxialTestPoint
        {
            get { return _AxialTestPoint; }
            set
            {
                AxialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _AxialTestPoint, value, () => AxialTestPoint);
            }
        }
        /// <summary>
        /// 轴向的测试点
        /// </summary>

        [JsonProperty(PropertyName = "AxialTestPointDisplay")]
        public string AxialTestPointDisplay
        {
            get { return _AxialTestPointDisplay; }
            set { SetPropertyValue(ref _AxialTestPointDisplay, value, () => AxialTestPointDisplay); }
        }

        [JsonProperty(PropertyName = "RadialTestPoint")]
        public RadialTestPoint RadialTestPoint
        {
            get { return _RadialTestPoint; }
            set
            {

                // The display uses the enum member name, unlike the round-trip class, which shows
                // localized labels.
                RadialTestPointDisplay = value.ToString();
                SetPropertyValue(ref _RadialTestPoint, value, () => RadialTestPoint);
            }
        }
        /// <summary>
        /// 径向的测试点
        /// </summary>

        [JsonProperty(PropertyName = "RadialTestPointDisplay")]
        public string RadialTestPointDisplay
        {
            get { return _RadialTestPointDisplay; }
            set { SetPropertyValue(ref _RadialTestPointDisplay, value, () => RadialTestPointDisplay); }
        }

        [JsonProperty(PropertyName = "RefSetPointDatas")]
        public ObservableCollection<CalibrationFurnaceSetPointRefData> RefSetPointDatas
        {
            get { return _RefSetPointDatas; }
            set { SetPropertyValue(ref _RefSetPointDatas, value, () => RefSetPointDatas); }
        }

        /// <summary>
        /// Null when RefSetPointDatas is null or empty; Ref2 likewise needs at least two entries.
        /// </summary>
        public CalibrationFurnaceSetPointRefData Ref1
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 0)
                    return RefSetPointDatas[0];

                return null;
            }
        }

        public CalibrationFurnaceSetPointRefData Ref2
        {
            get
            {
                if (RefSetPointDatas != null && RefSetPointDatas.Count > 1)
                    return RefSetPointDatas[1];

                return null;
            }
        }

        [JsonProperty(PropertyName = "RefDifference")]
        public ObservableCollection<SetPointDataValue> RefDifference
        {
            get { return _RefDifference; }
            set { SetPropertyValue(ref _RefDifference, value, () => RefDifference); }
        }

        [JsonProperty(PropertyName = "RefDifferenceAverage")]
        public double RefDifferenceAverage
        {
            get { return _RefDifferenceAverage; }
            set
            {
                this.RefDifferenceAverageString = DecimalDigitsRound.Round(value, this.DecimalDigits_T);
                SetPropertyValue(ref _RefDifferenceAverage, value, () => RefDifferenceAverage);
            }
        }

        [JsonProperty(PropertyName = "RefDifferenceAverageString")]
        public string RefDifferenceAverageString
        {
            get { return _RefDifferenceAverageString; }
            set { SetPropertyValue(ref _RefDifferenceAverageString, value, () => RefDifferenceAverageString); }
        }

        [JsonProperty(PropertyName = "RefDifference_EMF")]
        public ObservableCollection<SetPointDataValue> RefDifference_EMF
        {
            get
            {
                // Rebuilt if the field is null, with one empty value per RefDifference entry, so
                // index i is valid wherever RefDifference[i] is.
                if(_RefDifference_EMF == null)
                {
                    _RefDifference_EMF = new ObservableCollection<SetPointDataValue>();
                    for (int i = 0; i < this.RefDifference.Count; i++)
                    {
                        _RefDifference_EMF.Add(new SetPointDataValue());
                    }
                }
                return _RefDifference_EMF;
            }
            set { SetPropertyValue(ref _RefDifference_EMF, value, () => RefDifference_EMF); }
        }

        /// <summary>
        /// Runs after deserialization and pads the EMF list when stored data holds fewer entries
        /// than RefDifference, e.g. 5 differences and 2 EMF entries gain 3 blanks; extra EMF
        /// entries are kept.
        /// </summary>
        [OnDeserialized]
        private void FillRefDifferenceEmfAfterLoad(StreamingContext context)
        {
            if (_RefDifference_EMF == null || RefDifference == null) return;
            while (_RefDifference_EMF.Count < RefDifference.Count)
            {
                _RefDifference_EMF.Add(new SetPointDataValue());
            }
        }

        [JsonProperty(PropertyName = "RefDifferenceAverage_EMF")]
        public double RefDifferenceAverage_EMF
        {
            get { return _RefDifferenceAverage_EMF; }
            set
            {
                this.RefDifferenceAverageString_EMF = DecimalDigitsRound.Round(value, this.DecimalDigits);
                SetPropertyValue(ref _RefDifferenceAverage_EMF, value, () => RefDifferenceAverage_EMF);
            }
        }

        [JsonProperty(PropertyName = "RefDifferenceAverageString_EMF")]
        public string RefDifferenceAverageString_EMF
        {
            get { return _RefDifferenceAverageString_EMF; }
            set { SetPropertyValue(ref _RefDifferenceAverageString_EMF, value, () => RefDifferenceAverageString_EMF); }
        }
        #endregion

        public JJF1184_CalibrationFurnacePositionSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, int collectionTimes)
        {
            // Field initializers have already created both difference lists, so on this early
            // return they exist but stay empty, while RefSetPointDatas stays null.
            if ((point == null) || (testData == null)) return;
            CalibrationPoint = point;
            TestData = testData;

            // Exactly two reference entries are created, and Ref1 and Ref2 depend on this order.
            RefSetPointDatas = new ObservableCollection<CalibrationFurnaceSetPointRefData>()
            {
                new CalibrationFurnaceSetPointRefData(point, testData, collectionTimes), 
                new CalibrationFurnaceSetPointRefData(point, testData, collectionTimes),           
            };

            // One temperature slot and one EMF slot per collection; a collectionTimes of 0 leaves
            // both lists empty.
            for (int i = 0; i < collectionTimes; i++)
            {
                RefDifference.Add(new SetPointDataValue());
                RefDifference_EMF.Add(new SetPointDataValue());
            }
        }

        public void DataMapping(TestDataBase testData)
        {
            this.TestData = testData;
            foreach (CalibrationFurnaceSetPointRefData refData in RefSetPointDatas)
            {
                refData.DataMapping(this.TestData);
            }
        }

        public override bool ValidData()
        {
            // Looks up the furnace set-point record whose SetPoint equals this calibration point;
            // its two reference instruments supply the EMF-to-temperature converters.
            JJF1184_2007_TestData testDataTmp = TestData as JJF1184_2007_TestData;

            JJF1184_CalibrationFurnaceSetPointData setPointData = testDataTmp.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault(t => t.SetPoint == CalibrationPoint.SetPoint);

            // Without both reference instruments no conversion is possible, so the method returns
            // false before writing any difference.
            if (setPointData.Reference == null || setPointData.Reference2 == null)
                return false;

            TSensorConverterBase tSensorConverter1 = setPointData.Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();
            TSensorConverterBase tSensorConverter2 = setPointData.Reference2.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator().GetConverter();

            bool result = true;
            // The loop bound is RefDifference.Count, so each reference's RefData must hold at
            // least that many entries.
            for (int i = 0; i < RefDifference.Count; i++)
            {
                // A NaN reading marks the result invalid, but the loop goes on, so every slot is
                // still written and the EMF difference for that slot becomes NaN.
                if (double.IsNaN(Ref1.RefData[i].Value) || double.IsNaN(Ref2.RefData[i].Value))
                    result = false;

                // When both references keep temperature lists, the converted readings are stored
                // there and the difference is taken from them; otherwise the difference is
                // converted on the fly and no temperatures are stored.
                if (Ref1.RefData_T != null && Ref2.RefData_T != null)
                {
                    Ref1.RefData_T[i].Value = tSensorConverter1.EtoT(Ref1.RefData[i].Value);
                    Ref2.RefData_T[i].Value = tSensorConverter2.EtoT(Ref2.RefData[i].Value);

                    RefDifference[i].Value = Ref2.RefData_T[i].Value - Ref1.RefData_T[i].Value;
                }
                else
                    RefDifference[i].Value = tSensorConverter2.EtoT(Ref2.RefData[i].Value) - tSensorConverter1.EtoT(Ref1.RefData[i].Value);
                // Raw EMF difference, always Ref2 minus Ref1, e.g. 10.250 and 10.240 give 0.010.
                RefDifference_EMF[i].Value = Ref2.RefData[i].Value - Ref1.RefData[i].Value;
            }

            if (result)
            {
                // Averages are updated only when every reading was a number; otherwise the
                // previous averages remain. Example: differences 0.03 and 0.05 average to 0.04.
                RefDifferenceAverage = RefDifference.Average(t => t.Value);
                // The EMF mean is multiplied by 1000 before storing; the round-trip class reads
                // this stored value as is.
                RefDifferenceAverage_EMF = RefDifference_EMF.Average(t => t.Value) * 1000;
            }

            return result;
        }

        public override void AssignmentData()
        {
            // Each typed string of both references becomes its numeric Value; text that does not
            // parse under the current culture becomes NaN, which ValidData then reports as
            // invalid.
            double tmp = double.NaN;
            // The loops read Ref1 and Ref2 directly, so both reference entries must exist whenever
            // RefDifference is non-null.
            if (RefDifference != null)
            {
                foreach (SetPointDataValue setPointData in Ref1.RefData)
                {
                    if (Double.TryParse(setPointData.BindingString, out tmp))
                        setPointData.Value = tmp;
                    else
                        setPointData.Value = double.NaN;
                }
                foreach (SetPointDataValue setPointData in Ref2.RefData)
                {
                    if (Double.TryParse(setPointData.BindingString, out tmp))
                        setPointData.Value = tmp;
                    else
                        setPointData.Value = double.NaN;
                }
            }
        }

        public override void ClearTestData()
        {
            // Pass and validity flags go back to the unknown state (null) before readings are
            // cleared.
            Passed = IsValidData = null;

            foreach (CalibrationFurnaceSetPointRefData refData in RefSetPointDatas)
            {
                if (refData != null)
                {
                    refData.ClearTestData();
                }
            }
            SetPointDataValue.ClearSetPointDataValue(RefDifference);
            SetPointDataValue.ClearSetPointDataValue(RefDifference_EMF);

            // NaN marks both averages as absent; a 0 would read as a real zero difference.
            RefDifferenceAverage = RefDifferenceAverage_EMF = double.NaN;

            ClearResultData();
        }

        public void ClearResultData()
        {
            foreach (CalibrationFurnaceSetPointRefData refData in RefSetPointDatas)
            {
                if (refData != null)
                {
                    refData.ClearResultData();
                }
            }
        }

        /// <summary>
        /// Ref1 gets decimalDigits_ref1 and Ref2 gets decimalDigits_ref2, both along with the
        /// temperature digits; only the temperature difference entries get new digits here.
        /// </summary>
        public void SetDataDecimalDigits(int decimalDigits, int decimalDigits_T, int decimalDigits_ref1, int decimalDigits_ref2)
        {
            DecimalDigits = decimalDigits;
            DecimalDigits_T = decimalDigits_T;

            if (Ref1 != null)
                Ref1.SetDataDecimalDigits(decimalDigits_ref1, decimalDigits_T);

            if (Ref2 != null)
                Ref2.SetDataDecimalDigits(decimalDigits_ref2, decimalDigits_T);
            foreach (SetPointDataValue difference in RefDifference)
            {
                difference.DecimalDigits = DecimalDigits_T;
            }
        }

        public override bool Calculate()
        {
            // The reference calculations' outcomes are not checked; the return value depends only
            // on the temperature average.
            Ref1.Calculate();
            Ref2.Calculate();
            
            // Re-averages the differences stored by the last ValidData; any NaN slot makes the
            // average NaN and the method returns false, and an empty list makes Enumerable.Average
            // throw InvalidOperationException.
            RefDifferenceAverage = RefDifference.Average(t => t.Value);

            return !double.IsNaN(RefDifferenceAverage);
        }
    }
}
