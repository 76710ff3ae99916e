/*
 * Opens the serial-port settings dialog and shuts down the home page. Setting shows a new
 * SerialPortSettingViewModel through ModuleManager. Exit can be driven by a window-closing event.
 * While IsReadingData is true it asks the user before stopping the reading thread. It then closes
 * any open ScanedDevice and raises the close request.
 */
using System.Text;

using System.ComponentModel.Composition;
using System.Windows;
using System.ComponentModel;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.EmbedTools;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Interfaces;
using Selbera.Comm.Data.APC;
using Selbera.Comm.Data;
using Selbera.Comm.Devices;
using Selbera.Comm.Common.Exception;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        #region method

        /// <summary>
        /// 打开串口设置窗口
        /// </summary>
        public void Setting()
        {
            SerialPortSettingViewModel spsVM = new SerialPortSettingViewModel();
            // The dialog result is ignored, so this method neither reads nor applies anything the
            // dialog changes.
            ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.SerialPortSettingView", spsVM);
        }

        /// <summary>
        /// The prompt and the thread abort happen only when e is non-null, so a call with null
        /// skips straight to closing ScanedDevice. If the close throws, the empty catch swallows it
        /// and RaiseCloseRequest is never reached.
        /// </summary>
        public void Exit(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if(IsReadingData==true)
                {
                    //取消操作
                    if(null!=e)
                    {
                        if(ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IFEXITISREADINGDATA"))!=MessageBoxResult.Yes)
                        {
                            // Setting Cancel keeps the window open, and returning here leaves the
                            // reading thread and ScanedDevice untouched.
                            e.Cancel = true;
                            return;
                        }
                        // This runs only after the user answered Yes, so the background read stops
                        // before the device it uses is closed.
                        thrReadData.Abort();
                    }
                }
                if (ScanedDevice != null)
                {
                    ScanedDevice.Close();
                }
                RaiseCloseRequest(false);
            }
            catch
            { 
                
            }
        }
       
        #endregion
    }
}
