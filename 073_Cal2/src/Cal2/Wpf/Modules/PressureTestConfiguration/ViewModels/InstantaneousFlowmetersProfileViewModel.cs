/*
 * Supplies the calibration profile for InstantaneousFlowmeters instruments. A new profile gets
 * symmetric division, five set points, one cycle and as-found saving switched on. It also takes
 * the first matching UUT's input range when one exists, environment data, the current date and the
 * logged-in user. An existing profile has its input signal range resynced from its own UpValue,
 * DownValue and ValueUnit.
 */
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class InstantaneousFlowmetersProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        public InstantaneousFlowmetersProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            if (Profile == null)
            {
                // A new profile takes its range from the first instrument of this type; without one,
                // UUT is null and the range is left unset.
                var UUT = testConfiguration.UUTObjects.FirstOrDefault() as FLOWInstantaneousFlowmetersGaugeInfo;
                var p = new FLOWInstantaneousFlowmetersCalibrationProfile();
                p.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = 5;
                p.Cycles = 1;
                // As-found readings are saved by default for this instrument type.
                p.IsAsFoundSaveOption = true;
                if (UUT != null)
                {
                    p.InputSignalURV = UUT.InputUpValue;
                    p.InputSignalLRV = UUT.InputDownValue;
                    p.InputSignalUnit = UUT.InputUnitStr;
                }
                DataAccess.GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = System.DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {
                var Profile1 = Profile as ProcessCalibrationProfile;
                var Temp2 = Profile as FLOWInstantaneousFlowmetersCalibrationProfile;
                // The Temp2 null check leaves a profile of another type untouched. Otherwise the
                // values are recopied only when the input signal text is empty or differs from
                // Range.
                if (Temp2 != null && (String.IsNullOrEmpty(Profile1.InputSignalString) || !(Profile1.InputSignalString.Equals(Temp2.Range))))
                {
                    Profile1.InputSignalURV = Temp2.UpValue;
                    Profile1.InputSignalLRV = Temp2.DownValue;
                    Profile1.InputSignalUnit = Temp2.ValueUnit;
                }
            }
        }
    }
}
