/*
 * Builds and maintains the temperature switch calibration profile for a test configuration screen,
 * and syncs its set points, switch points and CJC value field with the first unit under test. When
 * the base constructor leaves Profile null, a default Pro_TemperatureSwitchCalibrationProfile is
 * created, and the profile is then wrapped in a switch point view model.
 * InitializeCurrentViewModelData takes the input signal range, unit and type from the first
 * Pro_TemperatureSwitchGaugeInfo and regenerates set points when the signal string changed.
 * UpdateProfilePoints copies switch points back into the profile, and OnCJCModeChanged toggles the
 * fixed CJC value field.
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
    public class TemperatureSwitchProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        #region Public Properties

        /// <summary>
        /// Hidden by default; it becomes visible only once CJCMode_Fixed is seen on the profile.
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;        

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
        /// Recreated by the constructor and by InitPointProfileVM, so it always wraps the Profile
        /// current at that point.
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

        public TemperatureSwitchProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(OnCJCModeChanged);

            // A default profile is built only if the base constructor did not already supply one.
            if (Profile == null)
            {
                var profile = new Pro_TemperatureSwitchCalibrationProfile();
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // Starts with the ZeroPointOne set point count; a gauge accuracy of 0.2 or more
                // can later replace it with the ZeroPointTwo count.
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                profile.Cycles = 1;
                profile.CollectionTimes = 6;
                profile.IsShowCollectionTimes = false;
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = profile;
            }

            // Runs after Profile is guaranteed non-null, so the switch editor wraps the supplied
            // or the new default profile.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        /// <summary>
        /// Assigned in the constructor to call OnCJCModeChanged.
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        public override void UpdateProfilePoints()
        {
            // The base points update first, then the switch view model refreshes, and only then
            // are its points assigned, so the profile holds the freshly updated switch points.
            // Profile must be a Pro_TemperatureSwitchCalibrationProfile.
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();

            (Profile as Pro_TemperatureSwitchCalibrationProfile).SwitchPoints
                    = SwitchPointProfileVM.PointProfile.Points;
        }

        public override void InitPointProfileVM()
        {
            // Rebuilding the switch view model after the base keeps both point editors on the same
            // Profile object.
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(Profile);
        }

        internal override void InitializeCurrentViewModelData()
        {
            // With the JJG standard, the set point mode selector is hidden and symmetric division
            // is enforced.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // All later steps read the first UUT, so an empty or null UUT list leaves the profile
            // as it is.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                for (var i = 0; i < TestConfiguration.UUTObjects.Count; i++)
                {
                    var gauge = TestConfiguration.UUTObjects[i] as Pro_TemperatureSwitchGaugeInfo;
                    if (gauge == null)
                        continue;

                    var processItem = new HARTProcessItem();
                    processItem.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1).ToString();
                }

                // If UUT 0 is not a Pro_TemperatureSwitchGaugeInfo, the method returns before any
                // signal, CJC or rounding step.
                var pGauge = TestConfiguration.UUTObjects[0] as Pro_TemperatureSwitchGaugeInfo;
                if (pGauge == null)
                    return;

                var pPro = Profile as Pro_TemperatureSwitchCalibrationProfile;
                if (pPro == null)
                    return;
                // With calibration records present, the test configuration's own profile is edited
                // instead, and no business type or default set point count is set.
                if (TestConfiguration.CalibrationRecords != null)
                {
                    pPro = TestConfiguration.Profile as Pro_TemperatureSwitchCalibrationProfile;
                }
                else
                {
                    if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0
                        && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                    {
                        // The business type comes from a nonzero integer in the INI key
                        // BusinessType/Type, else the configuration's BusinessTypeID, else
                        // Calibration. An empty or non-numeric INI value skips to BusinessTypeID.
                        var strBusinessType = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_TemperatureSwitchCalibrationConfig.ini", "BusinessType", "Type");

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
                            // For example, an accuracy of 0.5 selects the ZeroPointTwo count,
                            // while 0.1 selects the ZeroPointOne count.
                            pPro.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                        }
                        else
                        {
                            pPro.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                        }
                    }
                }

                // The signal is refreshed only when the profile has no signal string or its string
                // differs from the gauge's; an unchanged signal keeps the current points.
                if (String.IsNullOrEmpty(pPro.InputSignalString)
                    || pPro.InputSignalString != pGauge.InputSignalString)
                {
                    pPro.InputSignalLRV = pGauge.InputSignalLRV;
                    pPro.InputSignalURV = pGauge.InputSignalURV;
                    pPro.InputSignalUnit = pGauge.InputSignalUnit.Display;
                    // Discards earlier set points and divides new ones over the copied range.
                    pPro.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
                // The signal type is overwritten every time, whether or not the signal string
                // matched.
                pPro.InputSignalType = pGauge.InputSignalType;
                // Same visibility rule as OnCJCModeChanged, applied so a loaded profile shows the
                // right field.
                if (pPro.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }

                // Rounds pPro's points through this view model's Profile. These points belong to
                // TestConfiguration.Profile when calibration records exist.
                Profile.RoundSetPoint(pPro.Points);
            }
        }

        /// <summary>
        /// Invoked by CJCModeSelectionChangedCommand. It shows the CJC value only for CJCMode_Fixed
        /// and needs Profile to be a Pro_TemperatureSwitchCalibrationProfile.
        /// </summary>
        public void OnCJCModeChanged()
        {

            if ((Profile as Pro_TemperatureSwitchCalibrationProfile).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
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
