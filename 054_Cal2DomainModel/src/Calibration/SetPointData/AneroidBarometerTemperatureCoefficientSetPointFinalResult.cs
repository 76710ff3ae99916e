/*
 * Derives an aneroid barometer's temperature coefficient from one high-temperature and one
 * low-temperature set point and writes it into the test data. The constructor stores both points
 * and also places them in SetPointDataList in measuring order, low first or high first. Calculate,
 * ValidData and ClearTestData use HighSetPointData and LowSetPointData directly, so that order
 * matters only to users of the list. Calculate runs both points, takes the differences of their
 * barometric errors and temperatures and divides one by the other, falling back to the profile's
 * coefficient when the temperatures are equal. The difference setters format through TestData,
 * which must be assigned before them.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 检定点最终结果：温度修正系数
    /// </summary>
    [Serializable]
    public class AneroidBarometerTemperatureCoefficientSetPointFinalResult : SetPointFinalResult
    {
        public AneroidBarometerTemperatureCoefficientSetPointFinalResult(Cal2.DomainModel.Calibration.TestData.TestDataBase testData, AneroidBarometerTemperatureCoefficientSetPointData highData, AneroidBarometerTemperatureCoefficientSetPointData lowData, bool isLowTemperatureFirst)
        {
            this.TestData = testData;
            this.HighSetPointData = highData;
            this.LowSetPointData = lowData;
            SetPointDataList = new ObservableCollection<AneroidBarometerTemperatureCoefficientSetPointData>();
            // Only the list order depends on this flag; the two properties hold the high and low
            // points whatever its value.
            if (isLowTemperatureFirst)
            {
                SetPointDataList.Add(LowSetPointData);
                SetPointDataList.Add(HighSetPointData);
            }
            else
            {
                SetPointDataList.Add(HighSetPointData);
                SetPointDataList.Add(LowSetPointData);
            }
        }


        private AneroidBarometerTemperatureCoefficientSetPointData _HighSetPointData = null;
        private AneroidBarometerTemperatureCoefficientSetPointData _LowSetPointData = null;

        // 温度修正系数
        private double _PressureDifference = double.NaN;       // 气压差
        private string _PressureDifferenceString = string.Empty;
        private double _TemperatureDifference = double.NaN;    // 温度差
        private string _TemperatureDifferenceString = string.Empty;

        private ObservableCollection<AneroidBarometerTemperatureCoefficientSetPointData> _SetPointDataList;

        public new TestDataBase TestData
        {
            get { return base.TestData; }
            set { base.TestData = value; }
        }

        /// <summary>
        /// 高温 测试数据结果
        /// </summary>
        public AneroidBarometerTemperatureCoefficientSetPointData HighSetPointData
        {
            get { return _HighSetPointData; }
            set { SetPropertyValue<AneroidBarometerTemperatureCoefficientSetPointData>(ref _HighSetPointData, value, () => HighSetPointData); }
        }

        /// <summary>
        /// 低温 测试数据结果
        /// </summary>
        public AneroidBarometerTemperatureCoefficientSetPointData LowSetPointData
        {
            get { return _LowSetPointData; }
            set { SetPropertyValue<AneroidBarometerTemperatureCoefficientSetPointData>(ref _LowSetPointData, value, () => LowSetPointData); }
        }

        public ObservableCollection<AneroidBarometerTemperatureCoefficientSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue<ObservableCollection<AneroidBarometerTemperatureCoefficientSetPointData>>(ref _SetPointDataList, value, () => SetPointDataList); }
        }

        /// <summary>
        /// 气压差
        /// </summary>
        public double PressureDifference
        {
            get
            {
                return _PressureDifference;
            }
            set
            {
                // The pressure difference is shown with the UUT's decimal digits, while the
                // temperature difference below always uses one decimal place.
                PressureDifferenceString = TestData.DoubleValueToStringValue(value, TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _PressureDifference, value, () => PressureDifference);
            }
        }
        /// <summary>
        /// 气压差-字符串
        /// </summary>
        public string PressureDifferenceString
        {
            get { return _PressureDifferenceString; }
            set { SetPropertyValue<string>(ref _PressureDifferenceString, value, () => PressureDifferenceString); }
        }

        public double TemperatureDifference
        {
            get
            {
                return _TemperatureDifference;
            }
            set
            {
                TemperatureDifferenceString = TestData.DoubleValueToStringValue(value, 1);
                SetPropertyValue<double>(ref _TemperatureDifference, value, () => TemperatureDifference);
            }
        }

        public string TemperatureDifferenceString
        {
            get { return _TemperatureDifferenceString; }
            set { SetPropertyValue<string>(ref _TemperatureDifferenceString, value, () => TemperatureDifferenceString); }
        }

        #region "IFinalResult"

        public override bool Calculate()
        {
            // High is calculated before low; if either fails, no difference is computed and the
            // test data keeps its earlier coefficient.
            if (!HighSetPointData.Calculate())
            {
                return false;
            }
            if (!LowSetPointData.Calculate())
            {
                return false;
            }

            // E.g. high error 0.30 and low error -0.10 give 0.40; temperatures 40 and 20 give 20,
            // so the coefficient is 0.40 / 20 = 0.02.
            PressureDifference = HighSetPointData.BarometricError - LowSetPointData.BarometricError;
            TemperatureDifference = HighSetPointData.TemperatureValue - LowSetPointData.TemperatureValue;
            // Equal temperatures would put a zero divisor under the pressure difference, so the
            // coefficient is taken from the calibration profile instead, or 0 when the profile is
            // not an AneroidBarometerCalibrationProfile.
            if (TemperatureDifference == 0)
            {
                // 直接取判定条件中的值
                AneroidBarometerCalibrationProfile profile = TestData.Profile as AneroidBarometerCalibrationProfile;
                // Only the 2007 and 2024 test data types receive the coefficient; the 2007 type is
                // tried first and any other type is left unchanged.
                var testData = TestData as JJG272_2007_TestData;
                if (testData != null)
                {
                    testData.TemperatureCoefficient = profile == null ? 0 : profile.TemperatureCoefficient;
                }
                else
                {
                    var testData2024 = TestData as JJG272_2024_TestData;
                    if (testData2024 != null)
                    {
                        testData2024.TemperatureCoefficient = profile == null ? 0 : profile.TemperatureCoefficient;
                    }
                }
            }
            else
            {
                var testData = TestData as JJG272_2007_TestData;
                if (testData != null)
                {
                    testData.TemperatureCoefficient = PressureDifference / TemperatureDifference;
                }
                else
                {
                    var testData2024 = TestData as JJG272_2024_TestData;
                    if (testData2024 != null)
                    {
                        testData2024.TemperatureCoefficient = PressureDifference / TemperatureDifference;
                    }
                }
            }

            return true;
        }

        public override bool ValidData()
        {
            // Cleared up front so every early return leaves the flag false; it becomes true only
            // when both points exist and both validate.
            IsValidData = false;

            if (HighSetPointData == null || LowSetPointData == null)
            {
                return false;
            }

            // The && skips the low point's ValidData once the high point fails.
            if (!(HighSetPointData.ValidData() && LowSetPointData.ValidData()))
            {
                return false;
            }

            IsValidData = true;

            return true;
        }

        public override void ClearTestData()
        {
            HighSetPointData.ClearTestData();
            LowSetPointData.ClearTestData();

            // The chained assignment sends NaN through both setters, which reformat the strings;
            // the next line then blanks the strings whatever the formatter gives for NaN.
            PressureDifference = TemperatureDifference = double.NaN;

            PressureDifferenceString = TemperatureDifferenceString = string.Empty;
        }

        #endregion
    }
}
