/*
 * Edits the calibration profile for a process display whose UUT is a temperature display gauge. If
 * the base class holds no profile, the constructor creates a default one: symmetric division, five
 * set points, two cycles, three readings, environment info, date and verifier. It then calls
 * OnCJCModeChanged so CJC value visibility matches the profile from the start.
 * InitializeCurrentViewModelData applies JJG rules, copies the first UUT's input signal into the
 * profile and re-divides the points when the signal changed. It then rounds the points and
 * resolves the business type from an INI file, the configuration, or a default.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class ProcessDisplayProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        public Visibility IsTCMode
        {
            get { return _IsTCMode; }
            set { this.SetPropertyValue(ref this._IsTCMode, value, () => this.IsTCMode); }
        }
        private Visibility _IsTCMode;

        /// <summary>
        /// Starts collapsed; OnCJCModeChanged sets it from the profile's CJC mode.
        /// </summary>
        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { this.SetPropertyValue(ref this._IsCJCVlaueVisible, value, () => this.IsCJCVlaueVisible); }
        }
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;

        public ProcessDisplayProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(this.OnCJCModeChanged);

            // Defaults are used only when the base constructor supplied no profile.
            if (Profile == null)
            {

                Pro_Display_CalibrationProfile profile = new Pro_Display_CalibrationProfile();

                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                profile.SetPointNumber = 5;
                profile.Cycles = 2;
                profile.CollectionTimes = 3;

                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = profile;
            }
            // Runs after Profile is settled, so the initial visibility reflects the loaded or
            // default profile's CJC mode.
            OnCJCModeChanged();
        }

        internal override void InitializeCurrentViewModelData()
        {
            if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }

            // The early returns in this block also skip the business type lookup at the end of the
            // method; with no UUTs at all, that lookup still runs.
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // Only the first UUT is read, and it must be a temperature display gauge for any
                // profile fields to change.
                Pro_TemperatureDisplayGaugeInfo item0 = TestConfiguration.UUTObjects[0] as Pro_TemperatureDisplayGaugeInfo;
                if (item0 == null)
                    return;

                Pro_Display_CalibrationProfile ProFile = Profile as Pro_Display_CalibrationProfile;
                if (ProFile == null) return;

                // Points are re-divided only when the input signal string is empty or differs from
                // the UUT's, after the range and unit are copied.
                if (string.IsNullOrEmpty(ProFile.InputSignalString) || ProFile.InputSignalString != item0.InputSignalString)
                {
                    ProFile.InputSignalLRV = item0.InputSignalLRV;
                    ProFile.InputSignalURV = item0.InputSignalURV;
                    ProFile.InputSignalUnit = item0.InputSignalUnit.Display;
                    ProFile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
                // Prefers the input signal type object from the UUT record; the gauge's own type
                // is used only when there is no UUT record and it is non-null, otherwise the
                // profile keeps its type.
                if (item0.UUT != null)
                    ProFile.InputSignalType = item0.UUT.Pro_InputSignalTypeObject;
                else if (item0.InputSignalType != null)
                    ProFile.InputSignalType = item0.InputSignalType;
                Profile.RoundSetPoint(ProFile.Points);
            }

            // A nonzero integer in the INI file wins, so "3" gives Parse(3). An empty, "0" or
            // non-numeric value falls back to the configuration's BusinessTypeID, then to
            // Calibration.
            string BusinessTypeString = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_TemperatureDisplayCalibrationConfig.ini", "BusinessType", "Type");
            int businessType = 0;
            if (!string.IsNullOrEmpty(BusinessTypeString) && int.TryParse(BusinessTypeString, out businessType) && businessType != 0)
                this.BusinessType = BusinessType.Parse(businessType);
            else if (this.TestConfiguration.Configuration != null && this.TestConfiguration.Configuration.BusinessTypeID.HasValue)
                this.BusinessType = BusinessType.Parse(this.TestConfiguration.Configuration.BusinessTypeID.Value);
            else
                this.BusinessType = BusinessType.Calibration;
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
