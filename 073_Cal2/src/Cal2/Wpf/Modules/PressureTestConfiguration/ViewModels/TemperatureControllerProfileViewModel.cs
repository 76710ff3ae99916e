/*
 * Edits the calibration profile for a temperature controller. If the current Profile is not a
 * controller profile, the constructor replaces it with a new one, carrying over the set point
 * count and cycles from an existing process profile or falling back to 5 and 1.
 * InitializeCurrentViewModelData then takes the first UUT's input signal and re-divides the set
 * points when that signal has changed. It also sets IsTC from the signal type and rounds the
 * points.
 */
using System;
using System.Text;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class TemperatureControllerProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Recomputed on each initialization from SubUUTTypeConstant.IsTc applied to the input
        /// signal type's UUTTypeID.
        /// </summary>
        public bool IsTC
        {
            get { return _IsTC; }
            set { this.SetPropertyValue(ref this._IsTC, value, () => this.IsTC); }
        }
        private bool _IsTC;

        public TemperatureControllerProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            // Profile is cast twice: once to the controller type, and once to a general process
            // profile so its settings can be carried over when a different profile type is
            // replaced.
            Pro_TemperatureControllerCalibrationProfile profile = Profile as Pro_TemperatureControllerCalibrationProfile;

            ProcessCalibrationProfile old = Profile as ProcessCalibrationProfile;


            if (profile == null)
            {
                profile = new Pro_TemperatureControllerCalibrationProfile();
                //初始化编排设定默认值
                profile.SetPointNumber = old is ProcessCalibrationProfile ? old.SetPointNumber : 5;
                // An old profile with 8 set points and 2 cycles gives the new profile 8 and 2;
                // with no process profile at all it gets 5 and 1.
                profile.Cycles = old is ProcessCalibrationProfile ? old.Cycles : 1;
                GlobalDAO.GetEnvironmentInfo(profile);
                profile.CalibrationDate = DateTime.Now;
                profile.Verifier = GlobalParam.Instance.LoginUser.FullName;

                Profile = profile;
            }
        }

        internal override void InitializeCurrentViewModelData()
        {
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                for (int i = 0; i < TestConfiguration.UUTObjects.Count; i++)
                {
                    Pro_TemperatureControllerInfo tempcInfo = TestConfiguration.UUTObjects[i] as Pro_TemperatureControllerInfo;
                    if (tempcInfo == null)
                        continue;

                    HARTProcessItem item = new HARTProcessItem();
                    item.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1).ToString();
                }

                // Only the first UUT drives the profile; the method stops if it is not a
                // temperature controller.
                Pro_TemperatureControllerInfo item0 = TestConfiguration.UUTObjects[0] as Pro_TemperatureControllerInfo;
                if (item0 == null)
                    return;

                Pro_TemperatureControllerCalibrationProfile ProFile = Profile as Pro_TemperatureControllerCalibrationProfile;
                if (ProFile == null) return;

                // When calibration records exist, the configuration's own profile is edited
                // instead of Profile.
                if (TestConfiguration.CalibrationRecords != null)
                    ProFile = TestConfiguration.Profile as Pro_TemperatureControllerCalibrationProfile;

                // Re-divides the points only when the profile has no input signal string or it
                // differs from the UUT's, so points for an unchanged signal are kept.
                if (string.IsNullOrEmpty(ProFile.InputSignalString) || ProFile.InputSignalString != item0.InputSignalString)
                {
                    ProFile.InputSignalLRV = item0.InputSignalLRV;
                    ProFile.InputSignalURV = item0.InputSignalURV;
                    ProFile.InputSignalUnit = item0.InputSignalUnit.Display;
                    ProFile.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
                // The signal type is copied on every initialization, and IsTC is derived from it
                // right after.
                ProFile.InputSignalType = item0.InputSignalType;
                IsTC = SubUUTTypeConstant.IsTc(ProFile.InputSignalType.UUTTypeID);
                // Rounds ProFile's points through Profile, which may be a different object when
                // the configuration's profile was picked above.
                Profile.RoundSetPoint(ProFile.Points);
            }
        }
    }
}
