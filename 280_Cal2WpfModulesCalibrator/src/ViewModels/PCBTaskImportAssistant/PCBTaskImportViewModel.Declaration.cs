using Cal2.Core.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.Calibrator.Views;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using Newtonsoft.Json;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// PCB任务导入
    /// </summary>
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
    }
}
