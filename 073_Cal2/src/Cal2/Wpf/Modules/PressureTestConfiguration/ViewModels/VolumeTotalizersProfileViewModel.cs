/*
 * Supplies the volume totalizer profile, which is set up differently from the other process
 * profiles here. A new profile uses one-way division with three set points and divides its points
 * at once, with no range copied from the UUT. The point profile hooks are overridden to do
 * nothing, and CanSave always returns true.
 */
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class VolumeTotalizersProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        public VolumeTotalizersProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            if (Profile == null)
            {
                var UUT = testConfiguration.UUTObjects.FirstOrDefault() as FLOWVolumeTotalizersGaugeInfo;
                var p = new FLOWVolumeTotalizersCalibrationProfile();
                // One-way division with three points, where the other process profiles in this
                // folder use symmetric division with five.
                p.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                p.SetPointNumber = 3;
                p.Cycles = 1;
                p.IsAsFoundSaveOption = true;
                // Points are divided here at creation, because the UpdateProfilePoints override
                // below leaves them as they are.
                p.AutoDivideSetPoints();
                DataAccess.GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = System.DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {

            }
        }

        /// <summary>
        /// No point profile view model is created for this profile.
        /// </summary>
        public override void InitPointProfileVM()
        {
        
        }

        /// <summary>
        /// Saving is always permitted, with no check on the profile.
        /// </summary>
        public override bool CanSave()
        {
            return true;
        }

        public override void UpdateProfilePoints()
        {
        
        }

        public override void SavePointProfile()
        {
            
        }
    }
}
