/*
 * Edits and checks the shared calibration profile for a pressure regulator with flowmeter test
 * program, and applies the result to every enabled station. UUTPointConfig first runs
 * ValidStationUUTInfo. It then builds a working profile whose set points come from the first
 * panel's high test data, and hands that profile to UUTCalProfileHelper. Only when the helper
 * reports OK is the profile stored and pushed to the enabled stations. SaveStationConfig copies
 * the station mode settings into the same profile before the base save. The remaining members pick
 * the business type, create the station view models, read live controller data, ask whether to
 * retry a lost reference connection, and refresh the reference device labels.
 */
using Cal2.Core.Extensions;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.TestData.PressureRegulatorWithFlowmeter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : Cal2.Wpf.Modules.TestProgramBase.ViewModels.PressureTestProgramBaseViewModel
    {
        protected override void UUTPointConfig()
        {
            string errorMessage;
            // Stops at the first failed check and shows that check's localized message, so the
            // profile editor never opens with mixed or incomplete UUT data.
            bool isValid = ValidStationUUTInfo(out errorMessage);
            if (!isValid)
            {
                Cal2.Wpf.ModuleBase.ACalMessageBox.ShowWarning(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), errorMessage);
                return;
            }

            #region Profile

            // Refreshes the UUT info of enabled panels before the first panel's info is read
            // below; disabled stations are left as they are.
            foreach (var station in TestProgramStations)
            {
                if (station.Enabled)
                {
                    station.UpdateUUTPanelUUTInfo();
                }
            }

            // Only the first panel's UUT info is used, after the checks above passed for all
            // panels; with no panel or no info the method ends quietly.
            var clonedUUTInfo = this.UUTTestPanels.FirstOrDefault()?.UUTInfo?.Clone();
            if (clonedUUTInfo == null)
                return;

            // Uses the current profile when it is a regulator-with-flowmeter profile, else the
            // UUT's DUTProfile of that type; with neither, nothing is edited.
            var cloneProfile = this.CalibrationProfile?.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile;
            if (cloneProfile == null)
            {
                cloneProfile = (clonedUUTInfo.DUTProfile as PressureRegulatorWithFlowmeterCalibrationProfile)?.Clone() as PressureRegulatorWithFlowmeterCalibrationProfile;
            }
            if (cloneProfile == null)
                return;

            // The set points for the editor come from the first panel's high check results, when
            // its test data is of this type.
            var formUUTTestDataByOtherForm = this.UUTTestPanels.FirstOrDefault()?.UUTTestData as JJF1328_2011_WithFlowmeter_TestData;

            // Null results and points that do not cast to CalibrationPointInfo are dropped; a null
            // chain at any step leaves points null, and the profile keeps its own points.
            var points = formUUTTestDataByOtherForm?.HighTestData?.SetPointResult?
                                           .Select(r => r?.CalibrationPoint?.Clone() as CalibrationPointInfo)
                                           .Where(p => p != null)
                                           .ToList();

            if (points != null && points.Count > 0)
            {
                cloneProfile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>(points);
                // For set points 0, 0.5 and 1.0, SetPointNumber is 3, NegativeSetPointNumber is 1
                // because 0 meets both tests, and RatedInletPressure becomes 1.0, the largest set
                // point.
                cloneProfile.SetPointNumber = cloneProfile.Points.Count(p => p.SetPoint >= 0);
                cloneProfile.NegativeSetPointNumber = cloneProfile.Points.Count(p => p.SetPoint <= 0);
                double maxValue = cloneProfile.Points.Max(p => p.SetPoint);
                cloneProfile.RatedInletPressure = maxValue;
            }

            var uut = clonedUUTInfo.ConvertToUUT();

            // The helper takes the UUT, the working profile and the owner window, and its IsOK
            // decides whether any change is applied.
            var helper = new UUTCalProfileHelper(uut, cloneProfile, true, true, this.MyViewWindow, Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"));

            if (helper.IsOK)
            {
                // The edited profile is handed to OnUUTPointConfigClose before it replaces
                // CalibrationProfile; this class's override of that hook is empty.
                var temProfile = helper.Profile.Clone() as PressureCalibrationProfile;
                this.OnUUTPointConfigClose(temProfile);
                this.CalibrationProfile = temProfile;
                foreach (var station in TestProgramStations)
                {
                    if (station.Enabled)
                    {
                        // Each enabled station's panel is rebuilt from the newly stored profile.
                        station.UpdateUUTPanel(this.CalibrationProfile, true, true);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns true only when every check passes; otherwise errorMessage holds the message of
        /// the first failed check, in this order: no panels, bad range, bad resolution, mixed
        /// sensor types, mixed adjust types, differing ranges.
        /// </summary>
        private bool ValidStationUUTInfo(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (this.UUTTestPanels == null || this.UUTTestPanels.Count == 0)
            {
                errorMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT");
                return false;
            }

            var range = new List<Cal2.MetrologyBase.PressureRange>();
            var sensorTypeList = new List<Cal2.MetrologyBase.PressureSensorType>();
            var adjustTypeList = new List<Cal2.DomainModel.ElectricContactPressureGaugeAdjustType>();
            // Panels whose UUT info is not a PressureGaugeInfo add nothing to the lists and skip
            // every per-panel check.
            foreach (var p in this.UUTTestPanels)
            {
                var uutInfo = p.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureGaugeInfo;
                if (uutInfo != null)
                {
                    if (uutInfo.Range == null || !uutInfo.Range.IsValidRange())
                    {
                        errorMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY");
                        return false;
                    }

                    // Only NaN and exactly zero are rejected, so a negative resolution passes.
                    if (double.IsNaN(uutInfo.Resolution) || uutInfo.Resolution == 0)
                    {
                        errorMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION");
                        return false;
                    }

                    range.Add(uutInfo.Range);
                    sensorTypeList.Add(uutInfo.SensorType);

                    if (uutInfo is ElectricContactPressureGaugeInfo)
                    {
                        adjustTypeList.Add((uutInfo as ElectricContactPressureGaugeInfo).ElectricContactAdjustType);
                    }
                }
            }


            // Counts entries that differ from the first; for types A, A, B the count is 1 and the
            // check fails, and an empty list gives 0 without reading index 0.
            int difSensorTypeCount = sensorTypeList.Count(sensorType => sensorType != sensorTypeList[0]);

            if (difSensorTypeCount > 0) {
                errorMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTTHESAMEDEVICETYPE");
                return false;
            }


            // Only electric contact gauges add to this list, so the adjust type check compares
            // those gauges alone.
            if (adjustTypeList != null && adjustTypeList.Count > 0) {
                difSensorTypeCount = adjustTypeList.Count(adjustType => adjustType != adjustTypeList[0]);
                if (difSensorTypeCount > 0) {
                    errorMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTTHESAMEDEVICETYPE");
                    return false;
                }
            }

            string rangeMsg = null;
            // A message returned by IsAllSameRange is preferred; the generic keep-range-same text
            // is used only when it returns none.
            if (!this.IsAllSameRange(range, out rangeMsg))
            {

                if (!string.IsNullOrEmpty(rangeMsg))
                {
                    errorMessage = rangeMsg;
                }
                else
                {
                    errorMessage = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_RANGE_SAME");
                }
                return false;
            }

            return true;
        }

        public override StationSelectionDUTFieldVisibilityState GetDUTFieldVisibility()
        {
            // Each numbered field (consignation, sample, factory and both reserve numbers) is
            // shown only when the DUT field setting and its global setting both allow it; name,
            // customer, manufacturer and model follow the DUT field setting alone.
            return new StationSelectionDUTFieldVisibilityState()
            {
                ConsignationNoVisibility = DUTFiledSetting.Instance.ConsignationNoVisibility && GlobalParam.Instance.ConsignationNoSetting.IsUsing,
                SampleNoVisibility = DUTFiledSetting.Instance.SampleNoVisibility && GlobalParam.Instance.SampleNoSetting.IsUsing,
                CustomerVisibility = DUTFiledSetting.Instance.CustomerVisibility,
                DUTNameVisibility = DUTFiledSetting.Instance.DUTNameVisibility,
                FactoryNoVisibility = DUTFiledSetting.Instance.FactoryNoVisibility && GlobalParam.Instance.FactoryNoSetting.IsUsing,
                ManufacturerVisibility = DUTFiledSetting.Instance.ManufacturerVisibility,
                DUTModelVisibility = DUTFiledSetting.Instance.DUTModelVisibility,
                ReserveNoOneVisibility = DUTFiledSetting.Instance.ReserveNoOneVisibility && GlobalParam.Instance.ReserveNoOneSetting.IsUsing,
                ReserveNoTwoVisibility = DUTFiledSetting.Instance.ReserveNoTwoVisibility && GlobalParam.Instance.ReserveNoTwoSetting.IsUsing
            };
        }

        protected override BusinessType GetBusinessType()
        {
            // The business type is read from the Type key of the BusinessType section of the
            // configured INI file.
            string busiTypeCfgFile = Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.DialPressureGaugeCalibrationConfig;
            string busiTypeValue = INIFile.ReadINIValue(busiTypeCfgFile, "BusinessType", "Type");
            int type;
            // A value of "3" returns BusinessType.Parse(3); an empty value, a non-number or 0
            // falls back to the base implementation.
            if (!string.IsNullOrEmpty(busiTypeValue) && int.TryParse(busiTypeValue, out type) && type != 0)
            {
                return BusinessType.Parse(type);
            }
            else
            {
                return base.GetBusinessType();
            }
        }

        /// <summary>
        /// Overrides the base handler with no action, so checking a business type does nothing in
        /// this program.
        /// </summary>
        protected override void OnBusinessTypeChecked(object param)
        {
        }

        protected override void SaveStationConfig()
        {
            // Copying happens only when a profile exists and the station setting is this program's
            // config view model; otherwise the base save runs with the profile untouched.
            if (this.CalibrationProfile != null && base.StationSetting is PressureRegulatorWithFlowmeterStationModeConfigViewModel)
            {
                var stationSetting = this.StationSetting as PressureRegulatorWithFlowmeterStationModeConfigViewModel;
                this.CalibrationProfile.IsTapping = stationSetting.IsTapping;
                this.CalibrationProfile.IsDefaultDescEqualAsc = stationSetting.IsDefaultDescEqualAsc;
                this.CalibrationProfile.IsConverselyCalibration = stationSetting.IsConverselyCalibration;
                this.CalibrationProfile.EnableExercise = stationSetting.EnableExercise;
                this.CalibrationProfile.IsOverPressure = stationSetting.IsOverPressure;
                this.CalibrationProfile.IsOverPressure2 = stationSetting.IsOverPressure2;
                this.CalibrationProfile.OverPercent = stationSetting.OverPercent;
                this.CalibrationProfile.OverDuration = stationSetting.OverDuration;
                this.CalibrationProfile.OverPercent2 = stationSetting.OverPercent2;
                this.CalibrationProfile.OverDuration2 = stationSetting.OverDuration2;
                this.CalibrationProfile.ExerciseCount = stationSetting.ExerciseCount;
                this.CalibrationProfile.IsSwitchMeasureMode = stationSetting.IsSwitchMeasureMode;
                this.CalibrationProfile.IsEnableAltitudeCorrection = stationSetting.IsEnableAltitudeCorrection;
                this.CalibrationProfile.GravityAcceleration = stationSetting.GravityAcceleration;
                this.CalibrationProfile.RelativeMolecularMass = stationSetting.RelativeMolecularMass;
                this.CalibrationProfile.DeltaH = stationSetting.DeltaH;
                this.CalibrationProfile.MediumDensity = stationSetting.MediumDensity;
                this.CalibrationProfile.IsGasMediume = stationSetting.IsGasMediume;
                // The SM density and the pressure module auto-switch exist only on the
                // regulator-with-flowmeter profile, so they are copied only when the profile has
                // that type.
                var rProfile = this.CalibrationProfile as PressureRegulatorWithFlowmeterCalibrationProfile;
                if (rProfile != null)
                {
                    rProfile.SMDensity = stationSetting.SMDensity;
                    rProfile.IsAutoSwitchPressureModule = stationSetting.IsAutoSwitchPressureModule;
                }
            }

            // The base save runs after the copy, so it sees the updated profile values.
            base.SaveStationConfig();
        }

        protected override PressureStationModeConfigBaseViewModel CreatePressureStationModeConfigVm()
        {
            return new PressureRegulatorWithFlowmeterStationModeConfigViewModel(this.IsGen2Recognizer, this.TestConfiguration);
        }

        protected override PressureTestProgramStationViewModel CreateStation(AutoReaderViewModel autoReader)
        {
            // Without an auto reader the station is built with the single-argument constructor;
            // otherwise the reader is passed in as well.
            if (autoReader == null)
            {
                return new PressureRegulatorWithFlowmeterStationViewModel(this);
            }
            else
            {
                return new PressureRegulatorWithFlowmeterStationViewModel(this, autoReader);
            }
        }

        /// <summary>
        /// Empty override, so closing the point editor triggers no extra action here.
        /// </summary>
        protected override void OnUUTPointConfigClose(PressureCalibrationProfile profile)
        {
        }

        private void StartDialControl()
        {
            // The dial control always focuses the first UUT panel, which must exist.
            this.DialControlFocusUUTPanel = this.UUTTestPanels[0];
            var refUUTPanel = this.DialControlFocusUUTPanel as PressureRegulatorWithFlowmeterTestPanelViewModel;
            // The starting numeric up-down index depends on the profile's tapping setting: 0 with
            // tapping, 2 without.
            base.CurrentNumericUpDownIndex = this.CalibrationProfile.IsTapping ? 0 : 2;
            DialControlInstance.Focus();
            this.DialControlInstance.StartDialControl();
        }

        private async void ControlLoop(bool normalFinished)
        {
            // StopCalibration runs on a thread pool thread, so the awaiting caller's thread is not
            // held while it completes.
            await Task.Run(() =>
            {
                base.StopCalibration(normalFinished);
            });
        }

        private void RefreshWorkingPressureControllerInfo()
        {
            // With no controller or an invalid channel, nothing is read and the last shown values
            // stay.
            if (this.WorkingPressureController != null && this.WorkingPressureController.IsCommunicationChannelValid)
            {

                PressureControllerMeasureValue pcmv = (this.WorkingPressureController.CommInstance as IPressureController).GetPressureControllerLiveData();
                // A missing or invalid reading clears the controller value and sets the reference
                // pressure to empty.
                if (pcmv == null || !pcmv.ValidateReceiveIOData())
                {
                    this.RealControllerValue = null;
                    this.RealReferencePressure = Pressure.Empty;
                }
                else
                {
                    var range = GetCurrentProfileRangeOnReadReferenceLiveData();
                    // The controller reading is converted into the unit of the range the live
                    // reference data is read in, so that both are shown in the same unit.
                    pcmv.CurrentPressure = new Pressure(Cal2.MetrologyBase.UnitConverter.TransferUnit(pcmv.CurrentPressure.P, pcmv.CurrentPressure.Unit, range.Unit), range.Unit.Name);
                    this.RealControllerValue = pcmv;
                    this.PressureControllerControlState = pcmv.ControlMode == PressureControlMode.Control || pcmv.ControlMode == PressureControlMode.Control;
                }
            }
        }

        private bool ReCheckCommunication()
        {
            // Starts as Yes, so a valid channel returns true without showing any dialog.
            var result = MessageBoxResult.Yes;
            if (!this.WorkingReference.IsCommunicationChannelValid)
            {
                var title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                var text =  string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEDISCONNECTEDRRETRY"), this.WorkingReference.DeviceModel);
                var buttons = new List<ACalMessageBoxButton>();
                var retryBtn = new ACalMessageBoxButton() { Content = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_RETRY"), ClickResult = MessageBoxResult.Yes };
                var stopBtn = new ACalMessageBoxButton() { Content = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_BUTTON_STOP"), ClickResult = MessageBoxResult.Cancel, IsDefault = true };
                buttons.Add(retryBtn);
                buttons.Add(stopBtn);
                // Retry maps to Yes and Stop, the default button, maps to Cancel; only Retry makes
                // the method return true.
                result = ACalMessageBox.ShowQuestion(title, text, buttons, MessageBoxResult.Cancel, 0);
            }
            return result == MessageBoxResult.Yes;
        }

        private void ReferenceChanged(ConfigurableDevice value)
        {
            if (value == null)
            {
                // A null device clears all four reference display fields.
                this.ReferenceDeviceName = "";
                this.ReferenceLogoPicture = null;
                this.ReferenceRange = "";
                this.ReferenceAccuracy = "";
            }
            else
            {
                // The high check shows the high-pressure reference and the other checks
                // show the low-pressure one; the passed device is used only when the matching
                // reference is null.
                if (this.CurrentCal == CalibrationType.High && this.highPressureReference != null)
                {
                    this.ReferenceDeviceName = this.highPressureReference.DeviceName;
                    this.ReferenceLogoPicture = this.highPressureReference.LogoPicture;
                    // When the lab device info is null, range and accuracy keep their earlier
                    // values while name and logo change.
                    if (this.highPressureReference.LabDeviceInfo != null)
                    {
                        this.ReferenceRange = this.highPressureReference.LabDeviceInfo.PressureGauge_Range;
                        this.ReferenceAccuracy = this.highPressureReference.LabDeviceInfo.PressureGauge_Accuracy;
                    }
                }
                else if (this.CurrentCal != CalibrationType.High && this.lowPressureReference != null)
                {
                    this.ReferenceDeviceName = this.lowPressureReference.DeviceName;
                    this.ReferenceLogoPicture = this.lowPressureReference.LogoPicture;
                    if (this.lowPressureReference.LabDeviceInfo != null)
                    {
                        this.ReferenceRange = this.lowPressureReference.LabDeviceInfo.PressureGauge_Range;
                        this.ReferenceAccuracy = this.lowPressureReference.LabDeviceInfo.PressureGauge_Accuracy;
                    }
                }
                else
                {
                    this.ReferenceDeviceName = value.DeviceName;
                    this.ReferenceLogoPicture = value.LogoPicture;
                    if (value.LabDeviceInfo != null)
                    {
                        this.ReferenceRange = value.LabDeviceInfo.PressureGauge_Range;
                        this.ReferenceAccuracy = value.LabDeviceInfo.PressureGauge_Accuracy;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the same reference display fields as ReferenceChanged, but only name and logo
        /// come from the flowmeter, so range and accuracy keep their earlier values.
        /// </summary>
        private void FlowmeterChanged(ConfigurableDevice value)
        {
            if (value == null)
            {
                this.ReferenceDeviceName = "";
                this.ReferenceLogoPicture = null;
                this.ReferenceRange = "";
                this.ReferenceAccuracy = "";
            }
            else
            {
                this.ReferenceDeviceName = value.DeviceName;
                this.ReferenceLogoPicture = value.LogoPicture;
                // HasFlowmeterReference is only ever set to true here, and only for a device with
                // a non-virtual communication instance; a null or virtual device leaves it
                // unchanged.
                if (value.CommInstance != null && !value.CommInstance.IsVirtualed)
                {
                    this.HasFlowmeterReference = true;
                }
            }
        }
    }
}
