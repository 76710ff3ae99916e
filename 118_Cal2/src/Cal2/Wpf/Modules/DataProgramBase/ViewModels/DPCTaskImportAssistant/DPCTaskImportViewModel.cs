/*
 * Adds one bindable DPC device property to TaskImportBaseViewModel and sets it through the same
 * SetPropertyValue helper as the HPC task view models; the empty constructor leaves the device
 * null until a caller assigns it.
 */
using Selbera.Comm.Devices;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.DPCTaskImportAssistant
{
    public class DPCTaskImportViewModel:TaskImportBaseViewModel
    {
        #region variable
        private DPC _DPCdeviceInstance;
        #endregion

        #region property
        public DPC DPCdeviceInstance
        {
            get { return _DPCdeviceInstance; }
            set { SetPropertyValue(ref _DPCdeviceInstance, value, () => DPCdeviceInstance); }
        }
        #endregion

        #region construct
        public DPCTaskImportViewModel()
        {
        
        }
        #endregion
    }
}
