/*
 * Base view model for an electrical UUT test panel. It passes its UUT info, test configuration and
 * electrical test program view model to the shared panel base, and leaves both of its hooks empty.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;


namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical
{
    public class ElectricalUUTTestPanelViewModelBase : UUTTestPanelViewModelBase
    {        

        public ElectricalUUTTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ElectricalTestProgramBaseViewModel ptpViewModel)
            :base(uutInfo, testConfig, ptpViewModel)
        {

        }

        public override void InitializeTestData()
        {
        }

        /// <summary>
        /// Does nothing by default, and a subclass can override it to set up panel communication.
        /// </summary>
        public virtual void InitialUUTPanelCommunication()
        {
        }
    }
}
