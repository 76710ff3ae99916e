using Cal2.Core.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.IntegratedTasks;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestMethods;
using Cal2.DomainModel.TestMethods.CalibrationProfile;
using Cal2.DomainModel.TestMethods.CalibrationProfile.Temperature;
using Cal2.DomainModel.TestMethods.CalibrationProfile.Temperature.PCB;
using Cal2.DomainModel.TestValues;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.Calibrator.Events;
using Cal2.Wpf.Modules.Calibrator.Properties;
using Cal2.Wpf.Modules.Calibrator.ViewModels.Profiles.Temperature;
using Cal2.Wpf.Modules.Calibrator.ViewModels.Tasks;
using Cal2.Wpf.Modules.Calibrator.Views;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.CalibratorBase.Services;
using Cal2.Wpf.Modules.DataProgramBase.Services;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Entities.IO;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Dialog;
using Cal2.Wpf.ModuleBase.Services.Initialize;
using Cal2.Wpf.ModuleBase.Services.Logger;
using Cal2.Wpf.ModuleBase.Services.Navigation.SelectedItemManager;
using Cal2.Wpf.ModuleBase.Services.Navigation.WorkFlow;
using Cal2.Wpf.ModuleBase.Services.UserManager;
using Cal2.Wpf.ModuleBase.Shell;
using Cal2.Windows.Mvvm;
using Microsoft.Win32;
using Newtonsoft.Json;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Types;
using Cal2.DomainModel.Span;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.TaskSelector;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.PCBGeneralTempTask;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant.Models;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant.Common;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.PCBTempTask;
using Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.TaskSelector.Sorter;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// PCB任务导入
    /// </summary>
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
    }
}
