using Cal2.Wpf.CommonResx;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.ExtModuleInterface;

namespace Cal2.Wpf.Business.Calibrator
{
    /// <summary>
    /// 标准器帮助类
    /// 
    /// </summary>
    public class CalibratorHelper : SimpleViewModel
    {

        /// <summary>
        /// Lazy singleton without locking; it assumes access only from the UI thread.
        /// </summary>
        private static CalibratorHelper _Instance;
        public static CalibratorHelper Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new CalibratorHelper();
                return _Instance;
            }
        }

        /// <summary>
        /// Intentionally does nothing here.
        /// </summary>
        public void ConnectCalibrator()
        {
        }

        public void NavigateToCalibratorManagement()
        {
            var navi = new QuickModuleNavigator();
            navi.NavigateToCalibrator();
        }
    }
}
