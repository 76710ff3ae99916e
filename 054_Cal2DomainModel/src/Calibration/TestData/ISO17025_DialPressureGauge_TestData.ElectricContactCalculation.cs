/*
 * Evaluates the electric-contact set-point readings of a dial pressure gauge under test, and
 * passes data-assignment and binding-string refresh calls on to its set-point records.
 * CalculateAllElectricContactSetpoints first has each electric-contact set point compute its own
 * deviation and differential gap. It then derives absolute tolerances from the gauge's full-scale
 * span, picks one representative deviation and the largest gap, and stores pass or fail status and
 * summary text on this object. There are two tolerance schemes: a two-sided band for
 * OptimizedMagnetism instruments and a single accuracy-class limit for all others. The
 * per-set-point failure lines are returned to the caller, while the summary builds up in
 * ElectricContactReadingErrorResultMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {

        /// <summary>
        /// Returns one line per out-of-tolerance set point, for deviation or gap. Lines are only
        /// appended on failure paths, so the string is empty when everything passes or when no
        /// calculation ran.
        /// </summary>
        public string CalculateAllElectricContactSetpoints()
        {
            StringBuilder aStrBuilder = new StringBuilder();

            // Cleared first because the branches below append to it with +=; without this, text
            // from a previous run would pile up.
            ElectricContactReadingErrorResultMessage = string.Empty;

            // Calculation runs only when there is at least one set point and every one reports
            // valid data. An empty collection or a single invalid entry goes to the InCalibration
            // branch instead.
            bool bNeedPerformCalculate = (ElectricContactPressureData.Count > 0 && ElectricContactPressureData.All(ecpData => ecpData.ValidData()));

            if (bNeedPerformCalculate)
            {
                foreach(ElectricContactPressureGaugeSetPointData ecpData in ElectricContactPressureData)
                {
                    // Each set point must compute its SetPointDeviation and DifferentialGap before
                    // they are aggregated below.
                    ecpData.Calculate();
                }

                ElectricContactPressureGaugeInfo uutInfo = UUTInfo as ElectricContactPressureGaugeInfo;
                // Span of the range regardless of direction; for example, a 0 to 1.6 range gives
                // 1.6. Every percentage tolerance is taken of this value.
                double dFullScale = Math.Abs(uutInfo.Range.Up.P - uutInfo.Range.Down.P);

                var dialCalProfile = Profile as ElectricContactPressureGaugeCalibrationProfile;
                if (uutInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
                {
                    #region Caculate
                    // Fallback percentages used when no electric-contact profile is attached; the
                    // profile's ToleranceInfo overrides all three.
                    double dTolPercOfSwitch = 3.5;
                    double dTolPercOfSPLRV = 0.5;
                    double dTolPercOfSPURV = 4;

                    if (Profile != null && Profile is ElectricContactPressureGaugeCalibrationProfile)
                    {
                        ElectricContactPressureGaugeCalibrationProfile electricContactProfile = Profile as ElectricContactPressureGaugeCalibrationProfile;
                        // A missing ToleranceInfo is created and stored on the profile, so the
                        // three percentages then come from that new object rather than from the
                        // fallbacks above.
                        if (electricContactProfile.ToleranceInfo == null)
                            electricContactProfile.ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();

                        dTolPercOfSwitch = electricContactProfile.ToleranceInfo.ToleranceOfSwitch;
                        // The lower and upper set-point percentages are taken as magnitudes, so a
                        // sign entered in the profile does not flip the band.
                        dTolPercOfSPLRV = Math.Abs(electricContactProfile.ToleranceInfo.ToleranceOfSetPointLrv);
                        dTolPercOfSPURV = Math.Abs(electricContactProfile.ToleranceInfo.ToleranceOfSetPointUrv);
                    }
                    // Converts percent to absolute values. With a span of 10 and the fallbacks,
                    // the upper limit is 10*4*0.01 = 0.4, the lower limit 10*0.5*0.01 = 0.05 and
                    // the gap limit 10*3.5*0.01 = 0.35. The deviation band is two-sided: a
                    // magnitude must lie between the lower and upper limits.
                    ToleranceOfElectricContactSetPointDeviation = Math.Round(dFullScale * dTolPercOfSPURV * 0.01, 8);
                    ToleranceOfElectricContactSetPointDeviationMegnetic = Math.Round(dFullScale * dTolPercOfSPLRV * 0.01, 8);
                    ToleranceOfElectricContactDifferentialGap = Math.Round(dFullScale * dTolPercOfSwitch * 0.01, 8);

                    double dMaxSetPointValue = double.NaN, dMinSetPointValue = double.NaN;
                    // Each deviation magnitude is sorted into one of three groups: above the upper
                    // limit, below the lower limit, or inside the inclusive band.
                    List<double> setPointDevList = ElectricContactPressureData.Select(ecpData => ecpData.SetPointDeviation).ToList();
                    List<double> overList = setPointDevList.Where(value => Math.Abs(value) > ToleranceOfElectricContactSetPointDeviation).ToList();
                    List<double> lessList = setPointDevList.Where(value => Math.Abs(value) < ToleranceOfElectricContactSetPointDeviationMegnetic).ToList();
                    List<double> tolerantList = setPointDevList.Where(value => Math.Abs(value) <= ToleranceOfElectricContactSetPointDeviation && Math.Abs(value) >= ToleranceOfElectricContactSetPointDeviationMegnetic).ToList();
                    // The extreme offender on each side keeps its sign and is rounded to
                    // ErrorDecimalDigits; NaN marks a side with no offenders.
                    if (overList.Count > 0)
                        dMaxSetPointValue = DecimalDigitsRound.RoundDouble(overList.GetAbsMaxValue(), ErrorDecimalDigits);
                    if (lessList.Count > 0)
                        dMinSetPointValue = DecimalDigitsRound.RoundDouble(lessList.GetAbsMinValue(), ErrorDecimalDigits);

                    if (!double.IsNaN(dMaxSetPointValue) && !double.IsNaN(dMinSetPointValue))
                    {
                        // Both sides fail, so the one further outside its own limit is reported.
                        // With limits 0.4 and 0.05, deviations 0.45 and 0.01 give excesses of 0.05
                        // and 0.04, so 0.45 is reported.
                        if ((Math.Abs(dMaxSetPointValue) - ToleranceOfElectricContactSetPointDeviation) > ToleranceOfElectricContactSetPointDeviationMegnetic - Math.Abs(dMinSetPointValue))
                            MaxElectricContactSetPointDeviation = dMaxSetPointValue;
                        else
                            MaxElectricContactSetPointDeviation = dMinSetPointValue;
                    }
                    else if (double.IsNaN(dMaxSetPointValue) && !double.IsNaN(dMinSetPointValue))
                    {
                        MaxElectricContactSetPointDeviation = dMinSetPointValue;
                    }
                    else if (!double.IsNaN(dMaxSetPointValue) && double.IsNaN(dMinSetPointValue))
                    {
                        MaxElectricContactSetPointDeviation = dMaxSetPointValue;
                    }
                    else
                    {
                        // All deviations are inside the band, so whichever extreme lies closer to
                        // its own limit is reported: the largest against the upper limit or the
                        // smallest against the lower. With limits 0.4 and 0.05, extremes 0.38 and
                        // 0.1 leave margins of 0.02 and 0.05, so 0.38 is reported. These values
                        // are not rounded.
                        double dmMaxValue = tolerantList.GetAbsMaxValue();
                        double dmminMaxValue = tolerantList.GetAbsMinValue();
                        if (((ToleranceOfElectricContactSetPointDeviation - Math.Abs(dmMaxValue)) < (Math.Abs(dmminMaxValue) - ToleranceOfElectricContactSetPointDeviationMegnetic)))
                            MaxElectricContactSetPointDeviation = dmMaxValue;
                        else
                            MaxElectricContactSetPointDeviation = dmminMaxValue;
                    }
                    // The gap is not rounded on this path, unlike on the accuracy-class path.
                    MaxElectricContactDifferentialGap =
                        ElectricContactPressureData.Select(ecpData => ecpData.DifferentialGap).ToList().GetMaxAbsValue();
                    // The reading item passes only if the reported deviation sits in the band and
                    // the gap is within its limit, so an excessive gap fails this item too.
                    if ((Math.Abs(MaxElectricContactSetPointDeviation) >= ToleranceOfElectricContactSetPointDeviationMegnetic) && (Math.Abs(MaxElectricContactSetPointDeviation) <= ToleranceOfElectricContactSetPointDeviation) && MaxElectricContactDifferentialGap <= ToleranceOfElectricContactDifferentialGap)
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.Pass;
                        ElectricContactReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.UnPass;
                        foreach (ElectricContactPressureGaugeSetPointData sp in ElectricContactPressureData)
                        {
                            // The same band test applied per set point, so only offending points
                            // are listed, each with its deviation and the range's unit name.
                            if ((Math.Abs(sp.SetPointDeviation) < ToleranceOfElectricContactSetPointDeviationMegnetic) || (Math.Abs(sp.SetPointDeviation) > ToleranceOfElectricContactSetPointDeviation))
                            {
                                aStrBuilder.AppendLine(String.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTSETPOINTERROR"),
                                       ToleranceOfElectricContactSetPointDeviationStr,
                                        sp.SetPointDeviation.ToString() + ((sp.TestData.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit.Name)));
                            }
                        }
                        // The summary carries the tolerance and the reported deviation through
                        // their string properties.
                        ElectricContactReadingErrorResultMessage +=
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTOLERANCE") + ":"
                        + ToleranceOfElectricContactSetPointDeviationStr + "  " +
                        LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_SETPOINTERROR") + ":"
                        + MaxElectricContactSetPointDeviationStr;
                    }              
                    #endregion
                }
                else
                {
                    #region Calc；
                    // One accuracy-class limit serves both deviation and gap; for example, a span
                    // of 10 at 1.6 % FS gives 0.16.
                    ToleranceOfElectricContactDifferentialGap = ToleranceOfElectricContactSetPointDeviation =
                    Math.Round(dFullScale * uutInfo.Accuracy.FSPercent * 0.01, 8);
                    // The largest deviation magnitude keeps its sign and is rounded to
                    // ReferenceDecimalDigits rather than ErrorDecimalDigits; the gap below is
                    // rounded the same way.
                    MaxElectricContactSetPointDeviation = DecimalDigitsRound.RoundDouble(ElectricContactPressureData.Select(ecpData => ecpData.SetPointDeviation).ToList().GetAbsMaxValue(), ReferenceDecimalDigits);
                    MaxElectricContactDifferentialGap = DecimalDigitsRound.RoundDouble(ElectricContactPressureData.Select(ecpData => ecpData.DifferentialGap).ToList().GetMaxAbsValue(), ReferenceDecimalDigits);
                    // Only an upper limit applies here, so a deviation of zero passes.
                    if ((Math.Abs(MaxElectricContactSetPointDeviation) <= ToleranceOfElectricContactSetPointDeviation) && MaxElectricContactDifferentialGap <= ToleranceOfElectricContactDifferentialGap)
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.Pass;
                        ElectricContactReadingErrorResultMessage += LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.UnPass;
                        foreach (ElectricContactPressureGaugeSetPointData sp in ElectricContactPressureData)
                        {
                            if (Math.Abs(sp.SetPointDeviation) > ToleranceOfElectricContactSetPointDeviation)
                            {
                                aStrBuilder.AppendLine(String.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTSETPOINTERROR"),
                                       ToleranceOfElectricContactSetPointDeviationStr,
                                        sp.SetPointDeviation.ToString() + ((sp.TestData.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit.Name)));
                            }
                        }
                        ElectricContactReadingErrorResultMessage +=
                            LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTOLERANCE") + ":"
                            + ToleranceOfElectricContactSetPointDeviationStr + "  " +
                            LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_SETPOINTERROR") + ":"
                            + MaxElectricContactSetPointDeviationStr;
                    }
                    #endregion
                }

                // The gap item is judged after either scheme, from the values set above. Its
                // failure lines follow any deviation lines in the returned string.
                if (MaxElectricContactDifferentialGap > ToleranceOfElectricContactDifferentialGap)
                {
                    TestItemOfElectricContactDifferentialGapError = CalibrationRecordTestItemStatus.UnPass;
                    foreach (ElectricContactPressureGaugeSetPointData sp in ElectricContactPressureData)
                    {
                        if (Math.Abs(sp.DifferentialGap) > ToleranceOfElectricContactDifferentialGap)
                            aStrBuilder.AppendLine(String.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICCONTACTSWITCHERROR"),
                                ToleranceOfElectricContactDifferentialGapStr,
                                sp.DifferentialGapStr + ((sp.TestData.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit.Name)));
                    }
                    // Two spaces separate the gap summary from the deviation summary already in
                    // the message.
                    if (!string.IsNullOrEmpty(ElectricContactReadingErrorResultMessage))
                        ElectricContactReadingErrorResultMessage += "  ";

                    ElectricContactReadingErrorResultMessage +=
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEADBANDTORRENCE") + ":"
                        + ToleranceOfElectricContactDifferentialGapStr + "  " +
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SWITCHERROR") + ":"
                        + MaxElectricContactDifferentialGapStr;
                }
                else
                    TestItemOfElectricContactDifferentialGapError = CalibrationRecordTestItemStatus.Pass;

            }
            else
            {
                // Without a full set of valid data, the reading item is InCalibration with "/" as
                // its message. The gap item status is left unchanged and the returned string is
                // empty.
                TestItemOfElectricContactReadingError = CalibrationRecordTestItemStatus.InCalibration;
                ElectricContactReadingErrorResultMessage = "/";
            }
            return aStrBuilder.ToString();
        }

        #region overridee
        /// <summary>
        /// Gives the gauge a default EstimatedAccuracy from GlobalParam when it is still zero, then
        /// lets every set-point record assign its own data.
        /// </summary>
        public override void AssignmentData()
        {
            DialPressureGaugeInfo dialGaugeInfo = this.UUTInfo as DialPressureGaugeInfo;
            if (dialGaugeInfo.EstimatedAccuracy == 0)
                dialGaugeInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            // Returning here also skips the electric-contact records, so they are only processed
            // when PressureData exists.
            if (PressureData == null)
                return;
            foreach (RoundTripDialPressureGaugeSetPointData p in PressureData)
            {
                p.AssignmentData();
            }

            if (ElectricContactPressureData == null)
                return;
            foreach (ElectricContactPressureGaugeSetPointData ep in ElectricContactPressureData)
            {
                ep.AssignmentData();
            }

        }
        /// <summary>
        /// Refreshes binding strings for the round-trip records only; the electric-contact records
        /// are not touched here.
        /// </summary>
        public override void DataToBindingStrings()
        {
            if (PressureData == null)
                return;
            foreach (RoundTripDialPressureGaugeSetPointData p in PressureData)
            {
                p.DataToBindingStrings();
            }
        }
        #endregion//end
    }
}
