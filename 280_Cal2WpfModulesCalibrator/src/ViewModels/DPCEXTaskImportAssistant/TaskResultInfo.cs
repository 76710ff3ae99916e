/*
 * Wraps a device Result together with a selection flag, so a bound list can track which results
 * the user has chosen.
 */
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.DPCEX;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public class TaskResultInfo : SimpleViewModel
    {
        private bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Both setters go through the base class's SetPropertyValue, passing the property
                // as an expression.
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }

        private Result _ResultInfo;
        public Result ResultInfo
        {
            get
            {
                return _ResultInfo;
            }
            set
            {
                SetPropertyValue(ref _ResultInfo, value, () => ResultInfo);
            }
        }
    }
}
