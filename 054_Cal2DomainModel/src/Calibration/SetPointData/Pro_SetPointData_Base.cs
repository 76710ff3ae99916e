/*
 * Holds one set point of a temperature gauge calibration together with its per-cycle ascending and
 * descending readings, and derives point-level values from them. The constructor fills the
 * reference temperature and its EMF equivalents from the gauge info, and it always creates an
 * empty cycle list. Calculate gates on ValidData and then averages the cycles' readings into
 * UUTAverageValue. Clearing is split in two: ClearResultData resets the readings and the point
 * verdicts, and ClearTestData calls it and also marks each cycle invalid and failed. Most double
 * setters also rewrite a rounded string copy, whose digit count comes from TestData or the gauge
 * info.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.Device.Interfaces.MultiMedia;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class Pro_SetPointData_Base : SetPointDataBase
    {
        #region Properties
        private ObservableCollection<Pro_SingleCyclePointData_Base> _SetPointDataList;
        public ObservableCollection<Pro_SingleCyclePointData_Base> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, () => SetPointDataList); }
        }

        public Pro_SingleCyclePointData_Base DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public Pro_SingleCyclePointData_Base DataCycle2
        {
            get { return GetSetPointData(1); }
        }

        public Pro_SingleCyclePointData_Base DataCycle3
        {
            get { return GetSetPointData(2); }
        }

        /// <summary>
        /// Uses the same lookup rule as DataCycle1 to DataCycle3: null when the list is unset or
        /// the index is at or past Count, with no check for negative indexes.
        /// </summary>
        public virtual Pro_SingleCyclePointData_Base GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList != null && cycleIndex < SetPointDataList.Count)
                return SetPointDataList[cycleIndex];
            return null;
        }

        private string _BindingSetPoint;
        public string BindingSetPoint
        {
            get
            {
                // While SetPoint is a number, each read replaces the stored text with SetPoint's
                // decimal form, so the setter's text only shows while SetPoint is NaN.
                if (!double.IsNaN(SetPoint))
                {
                    _BindingSetPoint = ((decimal) SetPoint).ToString();
                }
                return _BindingSetPoint;
            }
            set { SetPropertyValue(ref _BindingSetPoint, value, () => BindingSetPoint); }
        }

        private double _ThisSetPointMaxValueEoorPercent;
        public double ThisSetPointMaxValueEoorPercent
        {
            get { return _ThisSetPointMaxValueEoorPercent; }
            set { SetPropertyValue(ref _ThisSetPointMaxValueEoorPercent, value, () => ThisSetPointMaxValueEoorPercent); }
        }

        private string _ThisSetPointMaxValueEoorPercentStr;
        public string ThisSetPointMaxValueEoorPercentStr
        {
            get { return _ThisSetPointMaxValueEoorPercentStr; }
            set { SetPropertyValue(ref _ThisSetPointMaxValueEoorPercentStr, value, () => ThisSetPointMaxValueEoorPercentStr); }
        }

        private double _UUTAverageValue;
        public double UUTAverageValue
        {
            get { return _UUTAverageValue; }
            set { SetPropertyValue(ref _UUTAverageValue, value, () => UUTAverageValue); }
        }

        private string _UUTAverageValueStr;
        public string UUTAverageValueStr
        {
            get { return _UUTAverageValueStr; }
            set { SetPropertyValue(ref _UUTAverageValueStr, value, () => UUTAverageValueStr); }
        }

        private double _UUTRefValue;
        /// <summary>
        /// 标准表的值
        /// </summary>
        public double UUTRefValue
        {
            get { return _UUTRefValue; }
            set
            {
                SetPropertyValue(ref _UUTRefValue, value, () => UUTRefValue);

                // NaN clears both strings. Any other value is rendered twice, once with the test
                // data's TemperatureDigit and once with the gauge's TemperatureDigits. This needs
                // TestData to be a Pro_TestDataBase and its UUTInfo a
                // Pro_TemperatureGaugeInfoBase: a failed as-cast leaves null, and the member
                // access on it throws.
                if (double.IsNaN(value))
                {
                    UUTRefValueStr = "";
                    UUTRefTempValueStr = "";
                }
                else
                {
                    UUTRefValueStr = DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
                    UUTRefTempValueStr = DecimalDigitsRound.Round(value, ((TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureDigits));
                }
            }
        }

        private string _UUTRefValueStr;
        public string UUTRefValueStr
        {
            get { return _UUTRefValueStr; }
            set { SetPropertyValue(ref _UUTRefValueStr, value, () => UUTRefValueStr); }
        }


        private double _UUTRefElectricValue;
        /// <summary>
        /// 标准表的值
        /// </summary>
        public double UUTRefElectricValue
        {
            get { return _UUTRefElectricValue; }
            set
            {
                // NaN clears UUTRefElectricValueStr; any other value is rounded to
                // TestData.ReferenceDecimalDigits.
                SetPropertyValue(ref _UUTRefElectricValue, value, () => UUTRefElectricValue);

                if (double.IsNaN(value))
                    UUTRefElectricValueStr = "";
                else
                    UUTRefElectricValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        private string _UUTRefElectricValueStr;
        public string UUTRefElectricValueStr
        {
            get { return _UUTRefElectricValueStr; }
            set { SetPropertyValue(ref _UUTRefElectricValueStr, value, () => UUTRefElectricValueStr); }
        }

        /// <summary>
        /// 热电偶分度的MEF
        /// </summary>
        private double _UUTRefMEFValue;
        public double UUTRefMEFValue
        {
            get { return _UUTRefMEFValue; }
            set 
            { 
                SetPropertyValue(ref _UUTRefMEFValue, value, () => UUTRefMEFValue);
                // Unlike the switch-point class, this setter keeps UUTRefMEFValueStr in step:
                // empty for NaN, otherwise rounded to ReferenceDecimalDigits.
                if (double.IsNaN(value))
                    UUTRefMEFValueStr = string.Empty;
                else
                    UUTRefMEFValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
            }
        }

        private string _UUTRefMEFValueStr;
        public string UUTRefMEFValueStr
        {
            get { return _UUTRefMEFValueStr; }
            set { SetPropertyValue(ref _UUTRefMEFValueStr, value, () => UUTRefMEFValueStr); }
        }

        private string _UUTRefTempValueStr;
        public string UUTRefTempValueStr
        {
            get { return _UUTRefTempValueStr; }
            set { SetPropertyValue(ref _UUTRefTempValueStr, value, () => UUTRefTempValueStr); }
        }

        /// <summary>
        /// 被校表显示值误差
        /// </summary>
        private double _UUTValueError;
        public double UUTValueError
        {
            get { return _UUTValueError; }
            set
            {
                // NaN empties the text. Other values use TestData.UUTDecimalDigits, the same digit
                // count as UUTHysteresisError and UUTAverageValueStr.
                SetPropertyValue(ref _UUTValueError, value, () => UUTValueError);

                if (double.IsNaN(value))
                    UUTValueErrorStr = string.Empty;
                else
                    UUTValueErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _UUTValueErrorStr;
        public string UUTValueErrorStr
        {
            get { return _UUTValueErrorStr; }
            set { SetPropertyValue(ref _UUTValueErrorStr, value, () => UUTValueErrorStr); }
        }

        /// <summary>
        /// 被校表回差误差
        /// </summary>
        private double _UUTHysteresisError;
        public double UUTHysteresisError
        {
            get { return _UUTHysteresisError; }
            set
            {
                SetPropertyValue(ref _UUTHysteresisError, value, () => UUTHysteresisError);

                if (double.IsNaN(value))
                    UUTHysteresisErrorStr = string.Empty;
                else
                    UUTHysteresisErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _UUTHysteresisStr;
        public string UUTHysteresisErrorStr
        {
            get { return _UUTHysteresisStr; }
            set { SetPropertyValue(ref _UUTHysteresisStr, value, () => UUTHysteresisErrorStr); }
        }

        private string _UUTValueToleranceStr;
        public string UUTValueToleranceStr
        {
            get { return _UUTValueToleranceStr; }
            set { SetPropertyValue(ref _UUTValueToleranceStr, value, () => UUTValueToleranceStr); }
        }

        private bool _IsReadingErrorPass;
        /// <summary>
        /// 示值误差合格
        /// </summary>
        public bool IsReadingErrorPass
        {
            get { return _IsReadingErrorPass; }
            set { SetPropertyValue(ref _IsReadingErrorPass, value, () => IsReadingErrorPass); }
        }

        private bool _IsHysteresisErrorPass;
        /// <summary>
        /// 回差合格
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set { SetPropertyValue(ref _IsHysteresisErrorPass, value, () => IsHysteresisErrorPass); }
        }

        private bool _IsStabilityErrorPass;
        /// <summary>
        /// 稳定性合格
        /// </summary>
        public bool IsStabilityErrorPass
        {
            get { return _IsStabilityErrorPass; }
            set { SetPropertyValue(ref _IsStabilityErrorPass, value, () => IsStabilityErrorPass); }
        }

        /// <summary>
        /// 测量不确定度
        /// </summary>
        private double _UncertaintyValue;
        public double UncertaintyValue
        {
            get { return _UncertaintyValue; }
            set { SetPropertyValue(ref _UncertaintyValue, value, () => UncertaintyValue); }
        }
        private string _UncertaintyValueString;
        public string UncertaintyValueString
        {
            get { return _UncertaintyValueString; }
            set { SetPropertyValue(ref _UncertaintyValueString, value, () => UncertaintyValueString); }
        }

        /// <summary>
        /// 不确定度对象
        /// </summary>
        private SetPointUncertainty _Uncertainty;
        public SetPointUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value, () => Uncertainty); }
        }

        /// <summary>
        /// 不确定度模型ID
        /// </summary>
        private string _UncertaintyModelID;
        public string UncertaintyModelID
        {
            get { return _UncertaintyModelID; }
            set { SetPropertyValue(ref _UncertaintyModelID, value, () => UncertaintyModelID); }
        }

        #endregion

        #region Constructor
        public Pro_SetPointData_Base()
            : base()
        {
        }

        /// <summary>
        /// Reference values are seeded only when UUTInfo is a Pro_TemperatureGaugeInfoBase. Their
        /// setters round through TestData, so they run after base(testData, calPoint) has been
        /// given the test data.
        /// </summary>
        public Pro_SetPointData_Base(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            if (testData != null && testData.UUTInfo != null && calPoint != null)
            {
                Pro_TemperatureGaugeInfoBase gauge = testData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                if (gauge != null)
                {
                    // UUTRefValue and UUTRefElectricValue use this object's SetPoint, while
                    // UUTRefMEFValue uses calPoint.SetPoint directly.
                    UUTRefValue = SetPoint;
                    UUTRefElectricValue = gauge.TemperatureToEMF(SetPoint);
                    UUTRefMEFValue = gauge.TemperatureToEMF(calPoint.SetPoint);
                }
            }
            // The list is created last and in every case, even when the arguments are null,
            // whereas the parameterless constructor leaves it null.
            SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Does nothing when the list is null. The point's Passed and IsValidData go back to null,
        /// while the three pass flags become false.
        /// </summary>
        public virtual void ClearResultData()
        {
            if (SetPointDataList != null)
            {
                foreach (Pro_SingleCyclePointData_Base item in SetPointDataList)
                {
                    item.AscUUTValue = item.DescUUTValue = double.NaN;
                }

                IsReadingErrorPass = IsHysteresisErrorPass = IsStabilityErrorPass = false;
                Passed = null;
                IsValidData = null;
            }
        }

        /// <summary>
        /// After ClearResultData, this repeats the reading reset and also sets each cycle's
        /// IsValidData and Passed to false, whereas the point's own values were set to null.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            if (SetPointDataList != null)
            {
                foreach (Pro_SingleCyclePointData_Base item in SetPointDataList)
                {
                    item.AscUUTValue = item.DescUUTValue = double.NaN;
                    item.IsValidData = item.Passed = false;
                }
            }
        }

        /// <summary>
        /// Returns false without touching any result when ValidData fails. On success it leaves
        /// Passed and IsValidData null and only refreshes the average; this method does not judge
        /// the point itself.
        /// </summary>
        public override bool Calculate()
        {
            if (!ValidData())
            {
                return false;
            }
            Passed = null;
            IsValidData = null;
            GetUUTAverageValue();
            return true;
        }

        /// <summary>
        /// Averages the ascending and descending readings separately, then takes their midpoint.
        /// For example, ascending 10.0 and 10.2 with descending 10.4 and 10.6 give 10.1 and 10.5,
        /// so UUTAverageValue is 10.3. A single NaN reading makes the result NaN. An empty list
        /// divides 0 by 0, which also yields NaN, and a null list throws.
        /// </summary>
        public virtual void GetUUTAverageValue()
        {
            int i = SetPointDataList.Count;
            double ascLadderEtalonValue = 0;
            double descLadderEtalonValue = 0;
            for (int j = 0; j < i; j++)
            {
                ascLadderEtalonValue += SetPointDataList[j].AscUUTValue;
                descLadderEtalonValue += SetPointDataList[j].DescUUTValue;
            }
            ascLadderEtalonValue = ascLadderEtalonValue / i;
            descLadderEtalonValue = descLadderEtalonValue / i;

            UUTAverageValue = ((ascLadderEtalonValue + descLadderEtalonValue)/ 2);
            UUTAverageValueStr = DecimalDigitsRound.Round(UUTAverageValue, TestData.UUTDecimalDigits);
        }

        /// <summary>
        /// The base version sets nothing; derived types may override it.
        /// </summary>
        public virtual void GetThisSetPointIsPassed(double baseError)
        {
        }

        /// <summary>
        /// Points this record and every cycle at the given test data, so later rounding and
        /// calculations read from it. SetPointDataList must not be null.
        /// </summary>
        public virtual void DataMapping(TestDataBase testData)
        {
            TestData = testData;

            foreach (Pro_SingleCyclePointData_Base item in SetPointDataList)
            {
                item.TestData = testData;
            }
        }

        /// <summary>
        /// 初始化时的操作，目前主要用于温控器校准点偏差测试：在初始化时，将在初始化界面填写的参考值进行赋值
        /// </summary>
        public virtual void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Acts only for temperature gauge info and only when isInitilizeRefValue is true. It
            // resets UUTRefValue and UUTRefElectricValue from SetPoint as the constructor does,
            // but leaves UUTRefMEFValue unchanged.
            if (TestData != null && TestData.UUTInfo != null && TestData.UUTInfo is Pro_TemperatureGaugeInfoBase)
            {
                if (isInitilizeRefValue)
                {
                    UUTRefValue = SetPoint;
                    UUTRefElectricValue = (TestData.UUTInfo as Pro_TemperatureGaugeInfoBase).TemperatureToEMF(SetPoint);
                }
            }
        }

        /// <summary>
        /// 判断当前校准点是否包含有图片信息，只要包含一张就返回true
        /// </summary>
        /// <returns></returns>
        public virtual bool HasImage()
        {
            // True as soon as one cycle has a non-empty ascending or descending image ID; a null
            // or empty list gives false.
            if (SetPointDataList != null)
                return SetPointDataList.Any(t => !string.IsNullOrEmpty(t.AscImageFileID) || !string.IsNullOrEmpty(t.DescImageFileID));

            return false;
        }
        #endregion
    }
}
