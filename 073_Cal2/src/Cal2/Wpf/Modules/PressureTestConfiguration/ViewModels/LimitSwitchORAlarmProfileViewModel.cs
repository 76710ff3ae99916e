/*
 * Supplies the profile for limit switch or alarm instruments and keeps a separate switch point
 * view model alongside it. The constructor reads the first UUT once. It then either builds a new
 * LOOPLimitSwitchesAlarmsCalibrationProfile, whose process range comes from that UUT or from a 0
 * to 22 mA default, or resyncs an existing profile's range with the UUT. InitPointProfileVM
 * creates SwitchPointProfileVM from Profile, and UpdateProfilePoints dereferences it, so
 * InitPointProfileVM has to run first.
 */
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using System.Linq;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class LimitSwitchORAlarmProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Null until InitPointProfileVM assigns it.
        /// </summary>
        private Pro_LimitSwitchesAlarmsSwitchCalibrationPointProfileViewModel _SwitchPointProfileVM;
        public Pro_LimitSwitchesAlarmsSwitchCalibrationPointProfileViewModel SwitchPointProfileVM
        {
            get { return _SwitchPointProfileVM; }
            set { SetPropertyValue(ref _SwitchPointProfileVM, value, () => SwitchPointProfileVM); }
        }

        public LimitSwitchORAlarmProfileViewModel(TestProgramConfiguration testConfiguration) : base(testConfiguration)
        {
            LOOPLimitSwitchesAlarmsGaugeInfo UUT = null;
            // The guard tolerates a null configuration, a null list or an empty list; UUT also
            // stays null when the first object is of another type.
            if (testConfiguration != null && testConfiguration.UUTObjects != null && testConfiguration.UUTObjects.FirstOrDefault() != null)
            {
                 UUT = testConfiguration.UUTObjects.FirstOrDefault() as LOOPLimitSwitchesAlarmsGaugeInfo;
            }

            if (Profile == null)
            {
                var p = new LOOPLimitSwitchesAlarmsCalibrationProfile();
                p.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = 5;
                p.Cycles = 1;
                p.IsAsFoundSaveOption = true;

                //新建的需要设置数据
                if (UUT!=null)
                {
                    p.ProRangeUp = UUT.InputUpValue;
                    p.ProRangeDown = UUT.InputDownValue;
                    p.ProRangeUnit = UUT.InputUnitStr;
                }
                else
                {
                    // Without a matching UUT the process range defaults to 0 to 22 mA.
                    p.ProRangeUp = 22;
                    p.ProRangeDown = 0;
                    p.ProRangeUnit = "mA";
                }

                DataAccess.GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = System.DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {
                LOOPLimitSwitchesAlarmsCalibrationProfile Temp= Profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
                // With no matching UUT, an existing profile keeps its range unchanged.
                if (UUT!=null)
                {
                    // The range is rewritten only when the profile's range text is empty or
                    // differs from UUTRangeStr. The profile's ProRange is then written back into
                    // UUTRangeStr, so both report the same text on the next comparison.
                    if (string.IsNullOrEmpty(Temp.ProRange) || !Temp.ProRange.Equals(UUT.UUTRangeStr))
                    {
                        Temp.ProRangeUp = UUT.InputUpValue;
                        Temp.ProRangeDown = UUT.InputDownValue;
                        Temp.ProRangeUnit = UUT.InputUnitStr;

                        UUT.UUTRangeStr = Temp.ProRange;
                    }
                }
            }
        }

        public override void UpdateProfilePoints()
        {
            // Order matters: the base points are updated first, then the switch view model
            // refreshes its own, and its point list replaces the profile's Points.
            base.UpdateProfilePoints();
            SwitchPointProfileVM.UpdatePoints();
            (Profile as LOOPLimitSwitchesAlarmsCalibrationProfile).Points = SwitchPointProfileVM.PointProfile.Points;
        }

        public override void InitPointProfileVM()
        {
            // The base setup runs before the switch view model is built on the current Profile.
            base.InitPointProfileVM();
            SwitchPointProfileVM = new Pro_LimitSwitchesAlarmsSwitchCalibrationPointProfileViewModel(Profile);
        }
    }
}
