using System.Linq.Expressions;

using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    public partial class ATC2TaskImportViewModel:TaskImportBaseViewModel
    {
    }
        
}
