/*
 * Edits the calibration profile for an analogue indicator gauge, together with a nested view model
 * for its switch points. The constructor keeps any profile the base class already holds. If there
 * is none, it builds a default one with symmetric division, six readings per point, one cycle,
 * environment info, the current date and the logged-in verifier. InitializeCurrentViewModelData
 * then brings the profile in line with the first UUT: it picks the profile source, the business
 * type or the set point count, re-divides the points when the input signal changes, and sets CJC
 * value visibility. UpdateProfilePoints and InitPointProfileVM keep the switch-point view model
 * tied to the current Profile.
 */
using System;
using System.Text;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using System.Data;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class AnalogueIndicatorProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Bound command that runs OnCJCModeChanged, so the CJC value field follows the selected
        /// CJC mode.
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// Visible only while the profile's CJC mode is fixed; starts collapsed until the mode is
        /// checked.
        /// </summary>
        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { this.SetPropertyValue(ref this._IsCJCVlaueVisible, value, () => this.IsCJCVlaueVisible); }
        }
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;

        public Visibility IsTCMode
        {
            get { return _IsTCMode; }
            set { this.SetPropertyValue(ref this._IsTCMode, value, () => this.IsTCMode); }
        }
        private Visibility _IsTCMode;

        /// <summary>
        /// Wraps the current Profile's switch points and is rebuilt whenever the main point profile
        /// is reinitialized.
        /// </summary>
        public Pro_SwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _SwitchPointProfileVM; }
            set { this.SetPropertyValue(ref this._SwitchPointProfileVM, value, () => this.SwitchPointProfileVM); }
        }
        private Pro_SwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;


        public AnalogueIndicatorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(this.OnCJCModeChanged);

            // Defaults apply only when the base constructor left no profile, so an existing
            // profile keeps all its settings.
            if (Profile == null)
            {

                Pro_Analogue_IndicatorCalibrationProfile profile = new Pro_Analogue_IndicatorCalibrationProfile();

                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // Starts with the 0.1-accuracy set point count; InitializeCurrentViewModelData may
                // swap in the 0.2 count based on the first UUT's accuracy.
                profile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                profile.Cycles = 1;
                // Six readings are taken per point, but IsShowCollectionTimes false keeps that
                // count hidden from the user.
                profile.CollectionTimes = 6;
                profile.IsShowCollectionTimes = false;

                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = profile;
            }

            // Created only after Profile is settled, so it wraps either the loaded profile or the
            // new default.
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(this.Profile);
        }

        /// <summary>
        /// The base updates the main points first, then the switch view model recomputes its own,
        /// and its point list is stored on the profile so both lists are saved with it.
        /// </summary>
        public override void UpdateProfilePoints()
        {
            base.UpdateProfilePoints();
            this.SwitchPointProfileVM.UpdatePoints();
            (this.Profile as Pro_Analogue_IndicatorCalibrationProfile).SwitchPoints = this.SwitchPointProfileVM.PointProfile.Points;
        }
        /// <summary>
        /// Rebuilds the switch view model after the base reinitializes, so it points at the current
        /// Profile and not the previous one.
        /// </summary>
        public override void InitPointProfileVM()
        {
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_SwitchCalibrationPointProfileViewModel(this.Profile);
        }

        internal override void InitializeCurrentViewModelData()
        {
            // Under JJG the set point mode choice is hidden and division is forced to symmetric.
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // Gives each analogue indicator gauge a name made of the localized UUT label and
                // its 1-based position; the third UUT, for example, gets suffix "3".
                for (int i = 0; i < TestConfiguration.UUTObjects.Count; i++)
                {
                    Pro_AnalogIndicatorGaugeInfo pressureGaugeInfo1 = TestConfiguration.UUTObjects[i] as Pro_AnalogIndicatorGaugeInfo;
                    if (pressureGaugeInfo1 == null)
                        continue;

                    HARTProcessItem item = new HARTProcessItem();
                    item.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1).ToString();
                }

                // Only the first UUT drives the profile; if it is not an analogue indicator gauge,
                // the method stops before changing anything.
                Pro_AnalogIndicatorGaugeInfo item0 = TestConfiguration.UUTObjects[0] as Pro_AnalogIndicatorGaugeInfo;
                if (item0 == null)
                    return;

                Pro_Analogue_IndicatorCalibrationProfile ProFile = Profile as Pro_Analogue_IndicatorCalibrationProfile;
                if (ProFile == null) return;

                // Makes a three-way choice. With calibration records, the configuration's own
                // profile is used when it has this type. Otherwise, when the first UUT carries
                // calibration profile data, only the business type is resolved. In all other cases
                // the set point count is chosen by accuracy.
                if (TestConfiguration.CalibrationRecords != null)
                {
                    ProFile = TestConfiguration.Profile as Pro_Analogue_IndicatorCalibrationProfile ?? ProFile;
                }
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                {
                    string BusinessTypeString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_AnalogueIndicatorCalibrationConfig.ini", "BusinessType", "Type");
                    int businessType = 0;
                    // A nonzero integer from the INI file wins. Empty, "0" or non-numeric text
                    // falls back to the configuration's BusinessTypeID, then to Calibration.
                    if (!string.IsNullOrEmpty(BusinessTypeString) && int.TryParse(BusinessTypeString, out businessType) && businessType != 0)
                        this.BusinessType = BusinessType.Parse(businessType);
                    else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        this.BusinessType = BusinessType.Calibration;
                }
                else
                {
                    // An accuracy of 0.2 or coarser, such as 0.25, uses the 0.2 set point count;
                    // 0.1 or 0.15 uses the 0.1 count.
                    if (item0.FullScaleAccuracy >= 0.2)
                    {
                        ProFile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                    }
                    else
                    {
                        ProFile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    }
                }

                // Points are re-divided only when the profile has no input signal string or its
                // string differs from the UUT's, so points already set for the same signal are
                // kept. Division runs after the range and unit are copied over.
                if (string.IsNullOrEmpty(ProFile.InputSignalString) || ProFile.InputSignalString != item0.InputSignalString)
                {
                    ProFile.InputSignalLRV = item0.InputSignalLRV;
                    ProFile.InputSignalURV = item0.InputSignalURV;
                    ProFile.InputSignalUnit = item0.InputSignalUnit.Display;
                    ProFile.Points = ProFile.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
                // The signal type is copied from the UUT even when the points were kept.
                ProFile.InputSignalType = item0.InputSignalType;

                // Uses the same visibility rule as OnCJCModeChanged, but applies it to ProFile,
                // which may be the configuration's profile rather than Profile.
                if (ProFile.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }
                // Rounding is called on Profile with ProFile's points; these are different objects
                // when the configuration's profile was picked above.
                Profile.RoundSetPoint(ProFile.Points);
            }
        }

        /// <summary>
        /// Casts Profile to ITC_Compensate and shows the CJC value input only in fixed mode.
        /// </summary>
        public void OnCJCModeChanged()
        {
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }
    }
}
