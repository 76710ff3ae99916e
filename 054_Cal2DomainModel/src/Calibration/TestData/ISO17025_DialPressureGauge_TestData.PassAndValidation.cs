/*
 * Evaluates a dial pressure gauge calibration record from its per-point data.
 * CalculateAllSetpointsError turns the PressureData points into record-level tolerances, maximum
 * errors, Pass/UnPass statuses and localized messages, and returns one failure line per failed
 * item. IsPass then folds TestItemStatusList into TestResult. ValidSingleSetPoint checks that a
 * point holds every value the enabled test items need. It calls ValidSingleSetPoint_Asc first,
 * because the full result reuses the ascending flag. InitialSingleSetPoint clears a point back to
 * null flags and NaN values, and DataMapping gives each point a reference back to this record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Xml.Serialization;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// ISO17025_DialPressureGauge_TestData
    /// </summary>
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {
        #region Field
        #region Result
        #endregion
        #region [1 Pressure]
        #endregion
        #region [3.Electric Contact Reading Error at Set Point]
        #endregion

        #endregion

        #region Method

        public StringBuilder CalculateAllSetpointsError()
        {
            StringBuilder builderFail = new StringBuilder();
            var uutDialPressureGaugeInfo = this.UUTInfo as PressureGaugeInfo;
             //1. ToleranceOfReading
            ToleranceOfReading = PressureData.ToList().Select(pData => pData.ToleranceOfReading).ToList().GetAbsMaxValue();
            // Hysteresis tolerance is the magnitude of the reading tolerance. Tapped-change
            // tolerance is half of that, rounded to 8 decimals. For example, -0.25 gives 0.25 for
            // hysteresis and 0.125 for tapped changes.
            ToleranceOfHysteresisError = Math.Abs(ToleranceOfReading);
            ToleranceOfTappedChanges = Math.Round(ToleranceOfHysteresisError / 2, 8);
            #region Reading Error
            // GetAbsMaxValue sets this flag through ref. When it comes back true,
            // MaxReadingErrorStr is rewritten by ReplaceLeftSymbolWithPlusMinus.
            bool normalFlag = false;
            //2. Reading Error
            MaxReadingError = PressureData.ToList().Select(spdData => spdData.ReadingError).ToList().GetAbsMaxValue(ref normalFlag);
            if (normalFlag)
                MaxReadingErrorStr = ReplaceLeftSymbolWithPlusMinus( MaxReadingErrorStr);
            // Pass needs every point's IsReadingPass to be true. All returns true on an empty
            // sequence, so an empty PressureData counts as Pass.
            var readingErrorPass = PressureData.All(spData => spData.IsReadingPass);
            if (readingErrorPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxReadingErrorStr;
                // Each failure line carries the tolerance, the maximum error and the unit of the
                // UUT range. It is added to builderFail, which goes back to the caller.
                builderFail.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"), ToleranceOfReading, MaxReadingError, uutDialPressureGaugeInfo.Range.Unit.ToString()));
            }
            #endregion
            #region Hyst

            // When hysteresis is NotCalibration, this whole block is skipped and
            // MaxHysteresisError keeps its earlier value. Once the item has been set to Pass or
            // UnPass, later calls evaluate it again.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // This uses GetMaxAbsValue, a different helper from the GetAbsMaxValue used for
                // reading and tapped errors.
                MaxHysteresisError = PressureData.Select(spdData => spdData.HysteresisError).ToList().GetMaxAbsValue();
                var hysteresisErrorPass = PressureData.All(spData => spData.IsHysteresisPass);
                if (hysteresisErrorPass)
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxHysteresisErrorStr;
                    builderFail.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"), ToleranceOfHysteresisError, MaxHysteresisError, uutDialPressureGaugeInfo.Range.Unit.ToString()));
                }
            }
            #endregion
            #region Tapped

            // This follows the same pattern as hysteresis. Its tolerance is the halved value
            // computed at the top of the method.
            if (TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
            {
                MaxTappedChanges = PressureData.Select(spdData => spdData.TappedChanges).ToList().GetAbsMaxValue();
                var tappedErrorPass = PressureData.All(spData => spData.IsTappedChangePass);
                if (tappedErrorPass)
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.Pass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfTappedChanges = CalibrationRecordTestItemStatus.UnPass;
                    TappedChangesResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + ToleranceOfTappedChangesStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + MaxTappedChangesStr;
                    builderFail.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TAPPEDMAXERRORPOINT"), ToleranceOfTappedChanges, MaxTappedChanges, uutDialPressureGaugeInfo.Range.Unit.ToString()));
                }
            }
            #endregion

            // These flags compare the magnitude of each maximum with its tolerance. Each flag is
            // updated only when its maximum is not NaN; otherwise it keeps its previous value. For
            // example, a MaxTappedChanges of -0.1 against a tolerance of 0.125 gives true. The
            // hysteresis and tapped tolerances are not wrapped in Math.Abs because both were
            // derived from an absolute value.
            if (!double.IsNaN(this.MaxReadingError))
                IsReadingErrorPass = (Math.Abs(this.MaxReadingError) <= Math.Abs(this.ToleranceOfReading));
            if (!double.IsNaN(this.MaxHysteresisError))
                IsHysteresisErrorPass = (Math.Abs(this.MaxHysteresisError) <= this.ToleranceOfHysteresisError);
            if (!double.IsNaN(this.MaxTappedChanges))
                IsTappedErrorPass = (Math.Abs(this.MaxTappedChanges) <= this.ToleranceOfTappedChanges);
            return builderFail;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Any status other than NotCalibration or Pass makes the record UnPass, and the loop
            // stops at the first one. An empty list, or one holding only NotCalibration and Pass,
            // gives Pass.
            bool isNoPassFlag = false;
            for (int i = 0; i < this.TestItemStatusList.Count; i++)
            {
                if (this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration &&
                    this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    isNoPassFlag = true;
                    break;
                }
            }

            // The result is stored in TestResult as well as returned.
            this.TestResult = isNoPassFlag == true ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

            return this.TestResult;
        }

        public override string GetNoPassItem()
        {
            // NoPassContent is returned as it is stored; this method does not compute it.
            return this.NoPassContent;
        }

        /// <summary>
        /// 將每個子物件指定一個TestData Reference
        /// </summary>
        public override void DataMapping()
        {
            // Collections that are null are skipped. Each point in the others gets this record as
            // its TestData.
            if (this.PressureData != null)
            {
                foreach (var oneData in this.PressureData)
                {
                    oneData.TestData = this;
                }
            }
            if (this.ElectricContactPressureData != null)
            {
                foreach (var oneData in this.ElectricContactPressureData)
                    oneData.TestData = this;
            }
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {           
              List<double> dataValidationItemList = new List<double>();
              // The type test needs an exact match, so any other type falls through to the final
              // false.
              if (spData.GetType() == typeof(Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData))
              {
                  this.ValidSingleSetPoint_Asc(spData);

                  var data = spData as RoundTripDialPressureGaugeSetPointData;
                  // Descending values are needed only when hysteresis is calibrated. The
                  // descending not-tapped value is needed only when tapped changes are calibrated
                  // as well. When hysteresis is off, the list stays empty and descValidData is
                  // true.
                  if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                  {
                      dataValidationItemList.Add(data.DescRefValue);
                      dataValidationItemList.Add(data.DescTappedValue);
                      if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                      {
                          dataValidationItemList.Add(data.DescNotTappedValue);
                      }
                  }
                 var  descValidData = !dataValidationItemList.ContainNaN();
                  // Since & binds tighter than &&, this reads HasValue && (Value & descValidData).
                  // The result is stored on the point and then returned.
                  data.IsValidData = data.IsAscValidData.HasValue && data.IsAscValidData.Value & descValidData;
                  return data.IsValidData.Value;
              }
              else if (spData.GetType() == typeof(Cal2.DomainModel.Calibration.SetPointData.ElectricContactPressureGaugeSetPointData))
              {
                  // When the contact item is not calibrated, the point is accepted without any
                  // checks. In this branch, IsValidData is never set.
                  if (this.TestItemOfElectricContactReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                      return true;
                  var data = spData as ElectricContactPressureGaugeSetPointData;
                  dataValidationItemList.Add(data.CalibrationPoint.SetPoint);
                  dataValidationItemList.Add(data.AscSwitchingValue);
                  dataValidationItemList.Add(data.DescSwitchingValue);
                  return !dataValidationItemList.ContainNaN();
              }
              else
                  return false;
        }

        public bool ValidSingleSetPoint_Asc(SetPointDataBase spData)
        {
            // Any other type returns false and leaves the point untouched.
            if (spData.GetType() == typeof(Cal2.DomainModel.Calibration.SetPointData.RoundTripDialPressureGaugeSetPointData))
            {
                List<double> dataValidationItemList = new List<double>();
                var data = spData as RoundTripDialPressureGaugeSetPointData;
                dataValidationItemList.Add(data.CalibrationPoint.SetPoint);
                dataValidationItemList.Add(data.AscRefValue);
                dataValidationItemList.Add(data.AscTappedValue);
                // The ascending not-tapped value is required only when tapped changes are
                // calibrated.
                if (this.TestItemOfTappedChanges != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    dataValidationItemList.Add(data.AscNotTappedValue);
                }
                var ascValidData = !dataValidationItemList.ContainNaN();
                data.IsAscValidData = ascValidData;
                return data.IsAscValidData.Value;
            }
            else
                return false;
        }

        /// <summary>
        /// 取得單點數據的壓力規格
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // The tolerance for one point comes from the UUT's GetTolerance, given the point's
            // SetPoint and its ascending reference value.
            var uut = this.UUTInfo as DialPressureGaugeInfo;
            var rttData = spData as RoundTripDialPressureGaugeSetPointData;
            return uut.GetTolerance(rttData.SetPoint, rttData.AscRefValue);
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Nullable flags are reset to null, meaning not yet evaluated. Measured and derived
            // values are reset to NaN, the same marker the validation methods check for with
            // ContainNaN.
            if (spData.GetType() == typeof(RoundTripDialPressureGaugeSetPointData))
            {
                var oRound = spData as RoundTripDialPressureGaugeSetPointData;
                oRound.Passed = oRound.IsValidData = oRound.IsAscValidData = null;
                oRound.AscRefValue = oRound.DescRefValue = oRound.AscNotTappedRefValue = oRound.DescNotTappedRefValue =
                oRound.AscNotTappedValue = oRound.AscTappedValue = oRound.DescNotTappedValue
                = oRound.DescTappedValue = oRound.AscTappedChangeValue = oRound.DescTappedChangeValue = double.NaN;
                oRound.ToleranceOfReading = oRound.ToleranceOfTappedChanges = oRound.ToleranceOfHysteresisError = double.NaN;
                oRound.ReadingError = oRound.TappedChanges = oRound.HysteresisError = double.NaN;
                oRound.ReadingErrorString = string.Empty;
                oRound.CalibrationState = string.Empty;
            }
            else if (spData.GetType() == typeof(ElectricContactPressureGaugeSetPointData))
            {
                var oPressureSwitch = spData as ElectricContactPressureGaugeSetPointData;
                // Electric contact points have no ascending flag, so only Passed and IsValidData
                // are cleared, along with the switching values and deviations.
                oPressureSwitch.Passed =oPressureSwitch.IsValidData= null;                
                oPressureSwitch.AscSwitchingValue = oPressureSwitch.DescSwitchingValue
                = oPressureSwitch.DifferentialGap = oPressureSwitch.DescSetPointDeviation = oPressureSwitch.AscSetPointDeviation = double.NaN;
                oPressureSwitch.CalibrationState = string.Empty;
            }
        }
        #endregion

    }
}
