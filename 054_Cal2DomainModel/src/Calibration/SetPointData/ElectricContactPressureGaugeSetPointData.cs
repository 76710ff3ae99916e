/*
 * Records the outcome of one set point for an electric contact pressure gauge: the switching
 * values reached on the rising and falling passes, their deviations, a differential gap, an
 * altitude correction, pass flags and uncertainty results. Most numeric setters derive their
 * display strings from TestData.ReferenceDecimalDigits, so TestData must be set before any of them
 * runs. The constructor that takes test data asks TestData to validate and calculate this point
 * straight away. AssignmentData works the other way, turning edited switching-value strings back
 * into numbers, and IsPass combines two pass flags that are set from outside this class.
 */
using System;
using System.Linq.Expressions;
using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Uncertainty;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class ElectricContactPressureGaugeSetPointData : SetPointDataBase
    {
        /// <summary>
        /// Leaves TestData and CalibrationPoint unset; the switching-value, deviation and gap
        /// setters dereference TestData, so it must be assigned before they are used.
        /// </summary>
        public ElectricContactPressureGaugeSetPointData()
        {
           
        }
        /// <summary>
        /// CalibrationPoint is assigned here after the base call and before ValidSingleSetPoint, so
        /// the check and the CalculateSingleSetPoint that follows see this point's calibration
        /// data. The calculation runs only when validation returns true; otherwise the results keep
        /// their initial values.
        /// </summary>
        public ElectricContactPressureGaugeSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.CalibrationPoint = calPoint;

            if (this.TestData.ValidSingleSetPoint(this))
            {
                this.TestData.CalculateSingleSetPoint(this);
            }
        }

        bool _IsUpperLimitSetPoint = false;
     

        public bool IsUpperLimitSetPoint
        {
	        get { return _IsUpperLimitSetPoint;}
	        set
            {
                // Uses the expression-based SetPropertyValue overload, so the property name comes
                // from the lambda rather than from a string literal.
                SetPropertyValue(ref _IsUpperLimitSetPoint, value, () => this.IsUpperLimitSetPoint);
            }
        }
     

        //SwitchingValue <=> Switch On/Off 的 數值
        double _AscSwitchingValue = double.NaN;
        public double AscSwitchingValue
        {
            get { return _AscSwitchingValue; }
            // NaN clears AscSwitchingValueStr to "", and any other value is formatted with
            // DecimalDigitsRound.Round at TestData.ReferenceDecimalDigits. The field is then
            // written directly, so only the string assignment goes through SetPropertyValue.
            set
            {
                UUTInfo.ElectricContactPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.ElectricContactPressureGaugeInfo;
                if (double.IsNaN(value))
                    AscSwitchingValueStr = "";
                else
                    AscSwitchingValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                _AscSwitchingValue = value;
            }
        }

        double _DescSwitchingValue = double.NaN;
        public double DescSwitchingValue
        {
            get { return _DescSwitchingValue; }
            // Mirrors AscSwitchingValue for the falling pass: the string is derived at
            // ReferenceDecimalDigits, or cleared on NaN, and the field is stored directly.
            set
            {
                UUTInfo.ElectricContactPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.ElectricContactPressureGaugeInfo;
                if (double.IsNaN(value))
                    DescSwitchingValueStr = "";
                else
                    DescSwitchingValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                _DescSwitchingValue = value;
            }
        }

        string _AscSwitchingValueStr;
        public string AscSwitchingValueStr
        {
            get { return _AscSwitchingValueStr; }
            set
            {
                SetPropertyValue(ref _AscSwitchingValueStr, value, "AscSwitchingValueStr");
            }
        }

        string _DescSwitchingValueStr;
        public string DescSwitchingValueStr
        {
            get { return _DescSwitchingValueStr; }
            set
            {
                SetPropertyValue(ref _DescSwitchingValueStr, value, "DescSwitchingValueStr");
            }
        }

        double _AscSetPointDeviation = double.NaN;
        public double AscSetPointDeviation
        {
            get { return _AscSetPointDeviation; }
            // Directional deviations are formatted with TestDataBase.GetBindingValueWithPlusSign
            // instead of Round, at the same ReferenceDecimalDigits; NaN gives an empty string.
            set
            {
                UUTInfo.ElectricContactPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.ElectricContactPressureGaugeInfo;
                if (double.IsNaN(value))
                    AscSetPointDeviationStr = "";
                else
                    AscSetPointDeviationStr = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.ReferenceDecimalDigits, "");
                _AscSetPointDeviation = value;
            }
        }

        string _AscSetPointDeviationStr;
        public string AscSetPointDeviationStr
        {
            get { return _AscSetPointDeviationStr; }
            set
            {
                SetPropertyValue(ref _AscSetPointDeviationStr, value, "AscSetPointDeviationStr");
            }
        }

        double _DescSetPointDeviation = double.NaN;
        public double DescSetPointDeviation
        {
            get { return _DescSetPointDeviation; }
            // Same formatting as AscSetPointDeviation, applied to the falling pass.
            set
            {
                UUTInfo.ElectricContactPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.ElectricContactPressureGaugeInfo;
                if (double.IsNaN(value))
                    DescSetPointDeviationStr = "";
                else
                    DescSetPointDeviationStr = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.ReferenceDecimalDigits, "");
                _DescSetPointDeviation = value;
            }
        }

        string _DescSetPointDeviationStr;
        public string DescSetPointDeviationStr
        {
            get { return _DescSetPointDeviationStr; }
            set
            {
                SetPropertyValue(ref _DescSetPointDeviationStr, value, "DescSetPointDeviationStr");
            }
        }

        double _SetPointDeviation = double.NaN;
        public double SetPointDeviation
        {
            get { return _SetPointDeviation; }
            // Unlike the directional deviations, this one is formatted with
            // DecimalDigitsRound.Round45 and not with the plus-sign helper; NaN clears
            // SetPointDeviationStr.
            set
            {
                UUTInfo.ElectricContactPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.ElectricContactPressureGaugeInfo;
                if (double.IsNaN(value))
                    SetPointDeviationStr = "";
                else
                {
                    SetPointDeviationStr = DecimalDigitsRound.Round45(value, this.TestData.ReferenceDecimalDigits);
                }
                _SetPointDeviation = value;
            }
        }

        string _SetPointDeviationStr;
        public string SetPointDeviationStr
        {
            get { return _SetPointDeviationStr; }
            set
            {
                SetPropertyValue(ref _SetPointDeviationStr, value, "SetPointDeviationStr");
            }
        }

        double _AltitudeCorrection = double.NaN;
        /// <summary>
        /// No display string is derived here, so AltitudeCorrectionString has to be set separately.
        /// </summary>
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set
            {
                SetPropertyValue(ref _AltitudeCorrection, value, "AltitudeCorrection");
            }
        }

        string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref _AltitudeCorrectionString, value, "AltitudeCorrectionString"); }
        }

        string _DifferentialGapStr;
        double _DifferentialGap = double.NaN;
        public double DifferentialGap
        {
            get { return _DifferentialGap; }
            // Formats DifferentialGapStr the same way as the switching values, then stores the
            // field directly.
            set
            {
                UUTInfo.ElectricContactPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.ElectricContactPressureGaugeInfo;
                if (double.IsNaN(value))
                    DifferentialGapStr = "";
                else
                    DifferentialGapStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);

                _DifferentialGap = value;
            }
        }

        public string DifferentialGapStr
        {
            get { return _DifferentialGapStr; }
            set
            {
                SetPropertyValue(ref _DifferentialGapStr, value, "DifferentialGapStr");
            }
        }

        /// <summary>
        /// True only when both IsSetPointErrorPass and IsDifferentialGapPass are true. Both flags
        /// start false, so a new instance reports failure until something sets them.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (this.IsSetPointErrorPass && this.IsDifferentialGapPass)
                    return true;
                else
                    return false;
                   
            }
        }

        bool _IsSetPointErrorPass = false;
        public bool IsSetPointErrorPass
        {
            get { return _IsSetPointErrorPass; }
            set
            {
                SetPropertyValue(ref _IsSetPointErrorPass, value, "IsSetPointErrorPass");
            }
        }

        /// <summary>
        /// Uncertainty results and the IDs of their models are stored as given; this class neither
        /// computes nor checks them.
        /// </summary>
        SetPointUncertainty _SetPointUncertainty;
        public SetPointUncertainty SetPointUncertainty
        {
            get { return _SetPointUncertainty; }
            set { SetPropertyValue(ref _SetPointUncertainty, value, () => this.SetPointUncertainty); }
        }

        string _SetPointUncertaintyModelID;
        public string SetPointUncertaintyModelID
        {
            get { return _SetPointUncertaintyModelID; }
            set { SetPropertyValue(ref _SetPointUncertaintyModelID, value, () => this.SetPointUncertaintyModelID); }
        }

        bool _IsDifferentialGapPass = false;
        public bool IsDifferentialGapPass
        {
            get { return _IsDifferentialGapPass; }
            set
            {
                SetPropertyValue(ref _IsDifferentialGapPass, value, "IsDifferentialGapPass");
            }
        }

        SetPointUncertainty _DifferentialGapUncertainty;
        public SetPointUncertainty DifferentialGapUncertainty
        {
            get { return _DifferentialGapUncertainty; }
            set { SetPropertyValue(ref _DifferentialGapUncertainty, value, () => this.DifferentialGapUncertainty); }
        }

        string _DifferentialGapUncertaintyModelID;
        public string DifferentialGapUncertaintyModelID
        {
            get { return _DifferentialGapUncertaintyModelID; }
            set { SetPropertyValue(ref _DifferentialGapUncertaintyModelID, value, () => this.DifferentialGapUncertaintyModelID); }
        }

        /// <summary>
        /// Each switching-value string is parsed with double.TryParse under the current culture,
        /// rounded with DecimalDigitsRound.RoundDouble to ReferenceDecimalDigits and assigned
        /// through its property, whose setter then rewrites the string from the rounded number. A
        /// string that does not parse, such as "" or "abc", sets the value to NaN, which in turn
        /// clears the string to "". Deviations, the gap and the pass flags are not recomputed here.
        /// </summary>
        public override void AssignmentData()
        {
            UUTInfo.DialPressureGaugeInfo uut_info = this.TestData.UUTInfo as UUTInfo.DialPressureGaugeInfo;
            double TempDouble = double.NaN;
            if (double.TryParse(this.AscSwitchingValueStr, out TempDouble))
                this.AscSwitchingValue = DecimalDigitsRound.RoundDouble(TempDouble, this.TestData.ReferenceDecimalDigits);
            else
                this.AscSwitchingValue = double.NaN;
            if (double.TryParse(this.DescSwitchingValueStr, out TempDouble))
                this.DescSwitchingValue = DecimalDigitsRound.RoundDouble(TempDouble, this.TestData.ReferenceDecimalDigits);
            else
                this.DescSwitchingValue = double.NaN;

        }
    }





}
