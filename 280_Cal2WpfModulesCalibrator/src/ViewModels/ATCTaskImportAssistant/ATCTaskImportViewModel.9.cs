using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Selbera.Comm.Devices.ATC;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
    }
}
