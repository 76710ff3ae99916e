/*
 * Builds and maintains the indicator calibration profile behind a test configuration screen, and
 * keeps its set points, switch points and CJC value field in step with the first unit under test.
 * The constructor creates a default Pro_Digital_IndicatorCalibrationProfile when the base
 * constructor left Profile null, then wraps that profile in a switch point view model.
 * InitializeCurrentViewModelData copies the input signal range, unit and type from the first gauge
 * and regenerates set points when the signal string has changed. UpdateProfilePoints writes the
 * child's switch points back into the profile, and OnCJCModeChanged shows or hides the fixed CJC
 * value.
 */
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using System;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Core.Extensions;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class ProcessIndicatorProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        #region Public Properties

        /// <summary>
        /// Starts collapsed, so the CJC value stays hidden until InitializeCurrentViewModelData or
        /// OnCJCModeChanged finds CJCMode_Fixed selected.
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;
        /// <summary>
        /// Set in the constructor to run OnCJCModeChanged.
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }
        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set
            {
                SetPropertyValue(ref _IsCJCVlaueVisible, value, "IsCJCVlaueVisible");
            }
        }

        private Visibility _IsTCMode;
        public Visibility IsTCMode
        {
            get
            {
                return _IsTCMode;
            }
            set
            {
                SetPropertyValue(ref _IsTCMode, value, () => IsTCMode);
            }
        }

        /// <summary>
        /// Rebuilt in the constructor and in InitPointProfileVM, so it wraps whatever Profile is
        /// current at that moment.
        /// </summary>
        private Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;
        public Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get
            {
                return _SwitchPointProfileVM;
            }
            set
            {
                SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM);
            }
        }

        public ProcessIndicatorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(OnCJCModeChanged);

            // Profile may already be set by the base constructor; a fresh default is built only
            // when it is still null.
            if (Profile == null)
            {
                var profile = new Pro_Digital_IndicatorCalibrationProfile();
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // Starts from the ZeroPointOne set point count; InitializeCurrentViewModelData can
                // switch to the ZeroPointTwo count from the gauge's full scale accuracy.
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                profile.Cycles = 1;
                profile.CollectionTimes = 6;
                profile.IsShowCollectionTimes = false;
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = profile;
            }

            // Created only after Profile is known to be non-null, so the switch editor wraps
            // either the supplied profile or the new default.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        public override void UpdateProfilePoints()
        {
            // The order matters: the base update runs first, then the child refreshes its points,
            // and only then are they copied. The profile therefore gets the switch points as just
            // updated. Profile must be a Pro_Digital_IndicatorCalibrationProfile here.
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();

            (Profile as Pro_Digital_IndicatorCalibrationProfile).SwitchPoints
                    = SwitchPointProfileVM.PointProfile.Points;
        }
        public override void InitPointProfileVM()
        {
            // Rebuilds the switch point view model over the same Profile right after the base
            // rebuilds its own, so both editors work on one object.
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        internal override void InitializeCurrentViewModelData()
        {

            // Under the JJG standard, the set point mode choice is hidden and division is forced
            // to symmetric.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // Everything below depends on the first UUT. With no UUTs, only the JJG step above
            // touches the profile.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                for (var i = 0; i < TestConfiguration.UUTObjects.Count; i++)
                {
                    var gauge = TestConfiguration.UUTObjects[i] as Pro_TemperatureIndicatorGaugeInfo;
                    if (gauge == null)
                        continue;

                    var processItem = new HARTProcessItem();
                    processItem.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1).ToString();
                }

                // Only UUT 0 drives the profile. If it is not a Pro_TemperatureIndicatorGaugeInfo,
                // the method returns before any signal or CJC visibility is set.
                var pGauge = TestConfiguration.UUTObjects[0] as Pro_TemperatureIndicatorGaugeInfo;
                if (pGauge == null)
                    return;

                var pPro = Profile as Pro_Digital_IndicatorCalibrationProfile;
                if (pPro == null)
                    return;
                // When calibration records exist, pPro becomes the test configuration's profile,
                // and neither a business type nor a default set point count is applied.
                if (TestConfiguration.CalibrationRecords != null)
                {
                    pPro = TestConfiguration.Profile as Pro_Digital_IndicatorCalibrationProfile;
                }
                else
                {
                    if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0
                        && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                    {
                        // The business type is chosen in order: a nonzero integer from the INI key
                        // BusinessType/Type, else the configuration's BusinessTypeID, else
                        // Calibration. For example, an INI value of "0" or "abc" falls through to
                        // BusinessTypeID.
                        var strBusinessType = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_DigitalIndicatorCalibrationConfig.ini", "BusinessType", "Type");

                        var iBusinessType = 0;
                        if (!String.IsNullOrEmpty(strBusinessType) &&
                            int.TryParse(strBusinessType, out iBusinessType) && iBusinessType != 0)
                            BusinessType = BusinessType.Parse(iBusinessType);
                        else if (TestConfiguration.Configuration != null &&
                                 TestConfiguration.Configuration.BusinessTypeID.HasValue)
                            BusinessType =
                                BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                        else
                            BusinessType = BusinessType.Calibration;
                    }
                    else
                    {
                        //set default
                        if (pGauge.FullScaleAccuracy >= 0.2)
                        {
                            // A full scale accuracy of 0.2 or more, such as 0.25, takes the
                            // ZeroPointTwo count; values like 0.1 or 0.15 take the ZeroPointOne
                            // count.
                            pPro.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                        }
                        else
                        {
                            pPro.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                        }
                    }
                }

                // Range, unit and points are refreshed only when the profile's signal string is
                // empty or differs from the gauge's. A matching string keeps the existing points.
                if (String.IsNullOrEmpty(pPro.InputSignalString)
                    || pPro.InputSignalString != pGauge.InputSignalString)
                {
                    pPro.InputSignalLRV = pGauge.InputSignalLRV;
                    pPro.InputSignalURV = pGauge.InputSignalURV;
                    pPro.InputSignalUnit = pGauge.InputSignalUnit.Display;
                    // Replaces any earlier set points with a new division for the copied signal
                    // range.
                    pPro.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);

                    // Only the Unit label of each switch point is overwritten, without converting
                    // values. This happens only when switch checking is on and the first point's
                    // unit differs from the gauge's.
                    if (pPro.IsCheckSwitchValue
                        && (pPro.SwitchPoints?.Count > 0)
                        && pPro.SwitchPoints[0].Unit != pGauge.InputSignalUnit.Display)
                    {
                        pPro.SwitchPoints.ForEach(t => t.Unit = pGauge.InputSignalUnit.Display);
                    }
                }
                // The signal type is copied on every call, even when the signal string already
                // matched.
                pPro.InputSignalType = pGauge.InputSignalType;

                // Applies the same rule as OnCJCModeChanged, so the field's visibility matches the
                // profile as loaded.
                if (pPro.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }

                // Rounding is called on this view model's Profile but is given pPro's points. When
                // calibration records exist, those points belong to TestConfiguration.Profile.
                Profile.RoundSetPoint(pPro.Points);
            }
        }

        /// <summary>
        /// Runs through CJCModeSelectionChangedCommand and shows the CJC value only for
        /// CJCMode_Fixed. It requires Profile to be a Pro_Digital_IndicatorCalibrationProfile.
        /// </summary>
        public void OnCJCModeChanged()
        {

            if ((Profile as Pro_Digital_IndicatorCalibrationProfile).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }

        #endregion Public Methods
    }
}
