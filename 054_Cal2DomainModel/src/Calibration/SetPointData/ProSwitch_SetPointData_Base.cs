/*
 * Holds one switch-type set point whose measurements are split into per-cycle records in
 * SetPointDataList, and rolls those cycles up into point-level results. AssignmentData, Calculate,
 * ValidData and ClearTestData each forward to every cycle in list order. Calculate then combines
 * the cycles' set-point and switch errors into the Max* values and the pass flags. Most double
 * results have a paired string that their setter rewrites: empty for NaN, and otherwise rounded
 * with a digit count read from TestData, so TestData must be set before a non-NaN value is
 * assigned. The constructors do not create the list, so it must be assigned before the cycle-wide
 * methods run.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ProSwitch_SetPointData_Base : SetPointDataBase
    {
        #region Properties
        /// <summary>
        /// Per-cycle records, indexed from 0; DataCycle1 to DataCycle3 read positions 0 to 2
        /// through GetSetPointData.
        /// </summary>
        private ObservableCollection<ProSwitch_SingleCyclePointData_Base> _SetPointDataList;
        public ObservableCollection<ProSwitch_SingleCyclePointData_Base> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, () => SetPointDataList); }
        }

        public ProSwitch_SingleCyclePointData_Base DataCycle1
        {
            get { return GetSetPointData(0); }
        }

        public ProSwitch_SingleCyclePointData_Base DataCycle2
        {
            get { return GetSetPointData(1); }
        }

        public ProSwitch_SingleCyclePointData_Base DataCycle3
        {
            get { return GetSetPointData(2); }
        }

        /// <summary>
        /// Returns the cycle at cycleIndex, or null when the list is unset or the index is at or
        /// past Count, so DataCycle3 is null for a two-cycle point. Only the upper bound is
        /// checked; a negative index reaches the collection indexer, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual ProSwitch_SingleCyclePointData_Base GetSetPointData(int cycleIndex)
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
                // While SetPoint is a number, every read overwrites the stored text with SetPoint
                // converted to decimal, so text assigned through the setter is only returned while
                // SetPoint is NaN. The decimal conversion prints 0.1 as 0.1 rather than a long
                // binary expansion, but it throws OverflowException for infinities or magnitudes
                // beyond decimal's range.
                if (!double.IsNaN(SetPoint))
                {
                    _BindingSetPoint = ((decimal) SetPoint).ToString();
                }
                return _BindingSetPoint;
            }
            set { SetPropertyValue(ref _BindingSetPoint, value, () => BindingSetPoint); }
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
                // The number is stored first, then UUTRefValueStr is rewritten: empty for NaN,
                // otherwise rounded to TestData.ReferenceDecimalDigits, which needs TestData to be
                // non-null.
                SetPropertyValue(ref _UUTRefValue, value, () => UUTRefValue);

                if (double.IsNaN(value))
                    UUTRefValueStr = "";
                else
                    UUTRefValueStr = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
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
                // Same pattern as UUTRefValue: NaN clears the text, and any other value is rounded
                // with TestData.ReferenceDecimalDigits.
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
        /// <summary>
        /// Unlike the other numeric results here, setting this does not update UUTRefMEFValueStr;
        /// the constructor fills it from the gauge's TemperatureToEMF.
        /// </summary>
        public double UUTRefMEFValue
        {
            get { return _UUTRefMEFValue; }
            set { SetPropertyValue(ref _UUTRefMEFValue, value, () => UUTRefMEFValue); }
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
            get { return _UUTRefValueStr; }
            set { SetPropertyValue(ref _UUTRefTempValueStr, value, () => UUTRefTempValueStr); }
        }

        /// <summary>
        /// 设定值偏差
        /// </summary>
        private double _MaxSetPointError;
        public double MaxSetPointError
        {
            get { return _MaxSetPointError; }
            set
            {
                // Calculate assigns a signed value here. NaN, as ClearTestData assigns, empties
                // the text; any other value is rounded to TestData.UUTDecimalDigits.
                SetPropertyValue(ref _MaxSetPointError, value, () => MaxSetPointError);

                if (double.IsNaN(value))
                    MaxSetPointErrorStr = string.Empty;
                else
                    MaxSetPointErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _MaxSetPointErrorStr;
        public string MaxSetPointErrorStr
        {
            get { return _MaxSetPointErrorStr; }
            set { SetPropertyValue(ref _MaxSetPointErrorStr, value, () => MaxSetPointErrorStr); }
        }

        private bool _IsSetPointErrorPassed;
        /// <summary>
        /// 设定值偏差合格
        /// </summary>
        public bool IsSetPointErrorPassed
        {
            get { return _IsSetPointErrorPassed; }
            set { SetPropertyValue(ref _IsSetPointErrorPassed, value, () => IsSetPointErrorPassed); }
        }

        /// <summary>
        /// 开关差
        /// </summary>
        private double _MaxSwitchError;
        public double MaxSwitchError
        {
            get { return _MaxSwitchError; }
            set
            {
                // Rounded with the same UUTDecimalDigits as MaxSetPointError, and emptied by the
                // NaN that ClearTestData assigns.
                SetPropertyValue(ref _MaxSwitchError, value, () => MaxSwitchError);

                if (double.IsNaN(value))
                    MaxSwitchErrorStr = string.Empty;
                else
                    MaxSwitchErrorStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _MaxSwitchErrorStr;
        public string MaxSwitchErrorStr
        {
            get { return _MaxSwitchErrorStr; }
            set { SetPropertyValue(ref _MaxSwitchErrorStr, value, () => MaxSwitchErrorStr); }
        }

        /// <summary>
        ///  开关差合格
        /// </summary>
        private bool _IsSwitchErrorPassed;
        public bool IsSwitchErrorPassed
        {
            get { return _IsSwitchErrorPassed; }
            set { SetPropertyValue(ref _IsSwitchErrorPassed, value, () => IsSwitchErrorPassed); }
        }

        private double _MaxSwitchValue;
        /// <summary>
        ///  开关差值
        /// </summary>
        public double MaxSwitchValue
        {
            get { return _MaxSwitchValue; }
            set
            {
                SetPropertyValue(ref _MaxSwitchValue, value, () => MaxSwitchValue);

                if (double.IsNaN(value))
                    MaxSwitchValueStr = string.Empty;
                else
                    MaxSwitchValueStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
            }
        }

        private string _MaxSwitchValueStr;
        public string MaxSwitchValueStr
        {
            get { return _MaxSwitchValueStr; }
            set { SetPropertyValue(ref _MaxSwitchValueStr, value, () => MaxSwitchValueStr); }
        }
        #endregion

        #region Constructor
        public ProSwitch_SetPointData_Base()
            : base()
        {
        }

        /// <summary>
        /// Only when the instrument info is a Pro_TemperatureGaugeInfoBase does this compute
        /// UUTRefMEFValue from the calibration point's set point through TemperatureToEMF. With any
        /// other or missing info the value keeps its default of 0.
        /// </summary>
        public ProSwitch_SetPointData_Base(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            if (testData != null && testData.UUTInfo != null && calPoint != null)
            {
                Pro_TemperatureGaugeInfoBase gauge = testData.UUTInfo as Pro_TemperatureGaugeInfoBase;
                if (gauge != null)
                {
                    UUTRefMEFValue = gauge.TemperatureToEMF(calPoint.SetPoint);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Forwards to every cycle in list order and requires SetPointDataList to be assigned.
        /// </summary>
        public override void AssignmentData()
        {
            foreach (var subSetPointData in SetPointDataList)
            {
                subSetPointData.AssignmentData();
            }
        }

        /// <summary>
        /// Every cycle's Calculate runs even after one fails, so all cycles are updated, and the
        /// return value is false if any cycle reported failure. The aggregation below runs whatever
        /// that result is.
        /// </summary>
        public override bool Calculate()
        {
            bool result = true;
            double maxErr, minErr;
            foreach (var subSetPointData in SetPointDataList)
            {
                if (!subSetPointData.Calculate())
                    result = false;
            }


            // Max and Min throw InvalidOperationException on an empty sequence, so at least one
            // cycle is needed.
            maxErr = SetPointDataList.Select(t => t.SetPointError).Max();
            minErr = SetPointDataList.Select(t => t.SetPointError).Min();

            // Keeps the signed extreme with the larger magnitude. For cycle errors -0.3, 0.1 and
            // 0.2, maxErr is 0.2 and minErr is -0.3; because 0.2 is not above 0.3, the result is
            // -0.3. When the magnitudes are equal, the minimum wins.
            MaxSetPointError = Math.Abs(maxErr) > Math.Abs(minErr) ? maxErr : minErr;
            // The switch error is simply the largest signed value, without the magnitude
            // comparison used for the set-point error.
            MaxSwitchError = SetPointDataList.Select(t => t.SwitchError).Max();
            IsSetPointErrorPassed = SetPointDataList.All(t => t.IsSetPointErrorPassed);
            IsSwitchErrorPassed = SetPointDataList.All(t => t.IsSwitchErrorPassed);
            // The point passes only if every cycle passed both checks. These flags are set from
            // the cycle flags even when result is false.
            Passed = IsSetPointErrorPassed && IsSwitchErrorPassed;
            return result;
        }

        /// <summary>
        /// Stops at the first cycle whose ValidData fails, so later cycles are not checked.
        /// </summary>
        public override bool ValidData()
        {
            foreach (var subSetPointData in SetPointDataList)
            {
                if (!subSetPointData.ValidData())
                    return false;
            }
            return true;
        }

        public override void ClearTestData()
        {
            // Assigning NaN also empties MaxSetPointErrorStr and MaxSwitchErrorStr through their
            // setters; the pass flags and Passed keep their values.
            MaxSetPointError = MaxSwitchError = double.NaN;
            foreach (var subSetPointData in SetPointDataList)
            {
                subSetPointData.ClearTestData();
            }
        }
        #endregion
    }
}
