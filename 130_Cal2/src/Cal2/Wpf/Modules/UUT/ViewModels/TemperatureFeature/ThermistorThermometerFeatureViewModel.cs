/*
 * Edits a thermistor thermometer UUT together with its technical indicator, which holds the
 * thermistor parameters. The constructor fills the accuracy and wire-type lists, takes the
 * indicator from the UUT, and seeds the default accuracy type, scale resolutions and tolerances.
 * Range edits rebuild the calibration profile only when there is none, or when the profile's range
 * or unit no longer matches the UUT. Validation writes the indicator back to the UUT and checks
 * the required parameters and both resolutions. SetDataToUUT stamps the graduation type onto the
 * indicator before storing it.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModel("200400")]
    public class ThermistorThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        public ThermistorThermometerIndicator _TechnicalIndicator;

        public ThermistorThermometerIndicator TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set { SetPropertyValue(ref _TechnicalIndicator, value, () => TechnicalIndicator); }
        }

        private List<RTDWireType> _WireTypeList;

        /// <summary>
        /// 线制类型列表
        /// </summary>
        public List<RTDWireType> WireTypeList
        {
            get { return this._WireTypeList; }
            set { SetPropertyValue(ref this._WireTypeList, value, "WireTypeList"); }
        }
         
        /// <summary>
        /// Nothing happens while either the indicator or GraurationType is null. A sub-type ID of
        /// 20040010 clears both the NTC and Steinhart-Hart flags. Any other sub-type sets NTC and
        /// leaves the Steinhart-Hart flag as it was.
        /// </summary>
        protected override void GraurationTypeChanged()
        {
            if (TechnicalIndicator != null && GraurationType != null)
            {
                if (GraurationType.UUTTypeID == 20040010)
                    TechnicalIndicator.IsNTC = TechnicalIndicator.IsSteinhartHart = false;
                else
                    TechnicalIndicator.IsNTC = true;
            }
        }

        public ThermistorThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.SupportFullSpanAccuracyList.Add(1.0);
            this.SupportFullSpanAccuracyList.Add(1.5);
            this.SupportFullSpanAccuracyList.Add(2.0);
            this.SupportFullSpanAccuracyList.Add(2.5);
            this.SupportFullSpanAccuracyList.Add(3.0);
            this.SupportFullSpanAccuracyList.Add(3.5);
            this.SupportFullSpanAccuracyList.Add(4.0);
            this.SupportFullSpanAccuracyList.Add(4.5);
            this.SupportFullSpanAccuracyList.Add(5.0);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            this.SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            WireTypeList = RTDWireType.GetRTDWireTypes();
            // The next line dereferences the indicator, so the UUT must already carry a
            // ThermistorThermometerTechnicalIndicator.
            TechnicalIndicator = this.UUT.ThermistorThermometerTechnicalIndicator;
            // The NTC flag follows the stored sub-type ID, replacing whatever the saved indicator
            // held.
            TechnicalIndicator.IsNTC = this.UUT.UUTSubTypeID == SubUUTTypeConstant.T_THERMISTOR_NTC;

            // The outer test reads as (new and not latest) or unknown type, because && binds
            // tighter than ||. The inner test then replaces the type only when its name equals the
            // fixed string. As a result, a new UUT with a known type keeps it.
            if (UUT.IsNew && !UUT.IsLatestUUT || this.UUT.SelectedTemperatureAccuracyType.IsUnknown())
                if (this.UUT.SelectedTemperatureAccuracyType.TypeName == "未知")
                    this.UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;

            // Each resolution is seeded separately: a null Resolution becomes 2 and a null
            // Resolution2 becomes 3. Existing values are kept.
            if (this.UUT.Resolution == null)
            {
                this.UUT.Resolution = 2;
            }

            if (this.UUT.Resolution2 == null)
            {
                this.UUT.Resolution2 = 3;
            }

            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                if (this.GraurationType == null)
                    this.GraurationType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 20040010);

                // GetValueOrDefault(NaN) turns null into NaN, so one IsNaN test covers both a
                // missing and a NaN tolerance. The same applies to the reading tolerance below.
                if (double.IsNaN(this.UUT.ToleranceFullSpan.GetValueOrDefault(Double.NaN)))
                    this.UUT.ToleranceFullSpan = 0.1;

                if (double.IsNaN(this.UUT.ToleranceReading.GetValueOrDefault(Double.NaN)))
                    this.UUT.ToleranceReading = 0.002;
            }
        }

        /// <summary>
        /// Does nothing for an invalid range. For a valid range, a missing profile is always
        /// replaced, while an existing one is replaced only when IsNeedUpdateCalibrationProfile
        /// reports a mismatch.
        /// </summary>
        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            if (UUT.IsValialRange())
            {
                if (DUTWindowVM.UUTProfile == null || this.IsNeedUpdateCalibrationProfile())
                {
                    DUTWindowVM.UUTProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(UUT);
                }
            }
        }

        /// <summary>
        /// Returns true only when a temperature profile with a range exists and its upper bound,
        /// unit or lower bound differs from the UUT. For example, a profile of 0 to 100 with the
        /// UUT's URV changed to 150 gives true. A profile of another type gives false, so it is
        /// kept.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = DUTWindowVM.UUTProfile as TemperatureDUTCalibrationProfile;
            if (profile != null && profile.TemperatureMeasureRange != null)
            {
                if (profile.TemperatureMeasureRange.Upper.Value == this.UUT.InputSignalURV
                    && profile.TemperatureMeasureRange.Unit == this.UUT.TemperatureUnitObject
                    && profile.TemperatureMeasureRange.Lower.Value == this.UUT.InputSignalLRV)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public override bool IsValidData(StringBuilder errorMsg)
        {
            var isValid = base.IsValidData(errorMsg);

            // Written back before the checks so that they see the indicator currently being
            // edited.
            this.UUT.ThermistorThermometerTechnicalIndicator = this.TechnicalIndicator;

            if (this.UUT.ThermistorThermometerTechnicalIndicator == null ||
                this.UUT.ThermistorThermometerTechnicalIndicator.Bp == null ||
                this.UUT.ThermistorThermometerTechnicalIndicator.Rtn == null ||
                this.UUT.ThermistorThermometerTechnicalIndicator.Tn == null)
            {
                errorMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_THERMISTOR_PARAMETERS_INCOMPLETE"));
                isValid = false;
            }

            // Steinhart-Hart coefficients are required only for NTC thermistors with that option
            // on. If this check and the previous one both fail, the same message is appended
            // twice.
            if (this.TechnicalIndicator.IsNTC && this.TechnicalIndicator.IsSteinhartHart &&
                 (this.TechnicalIndicator.ParameterA == null || this.TechnicalIndicator.ParameterB == null || this.TechnicalIndicator.ParameterC == null))
            {
                errorMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_THERMISTOR_PARAMETERS_INCOMPLETE"));
                isValid = false;
            }

            // Removes the base class's division message, together with its exclamation mark and
            // line break, so that this base error alone no longer fails this validation.
            errorMsg.Replace(LanguageHelper.Instance.GetString(@"LANG_UUT_INVALIDDIVISION") + "!" + "\r\n", "");

            // A lifted comparison is false when the value is null, so a missing resolution falls
            // through to the scale error. When both resolutions are non-negative, the result
            // depends only on whether errorMsg still holds text, not on isValid.
            if (this.UUT.Resolution >= 0 && this.UUT.Resolution2 >= 0)
            {
                if (errorMsg.Length > 0)
                    return false;
                else
                    return true;
            }

            errorMsg.AppendLine(LanguageHelper.Instance.GetString("LANG_UUT_INVALID_SCALE") + "!");
            isValid = false;
            return isValid;
        }

        public override void SetDataToUUT()
        {
            // GraurationType is copied onto the indicator first so that the stored indicator
            // carries the current graduation type.
            TechnicalIndicator.GraduationType = this.GraurationType;
            this.UUT.ThermistorThermometerTechnicalIndicator = TechnicalIndicator;
        }
    }
}
