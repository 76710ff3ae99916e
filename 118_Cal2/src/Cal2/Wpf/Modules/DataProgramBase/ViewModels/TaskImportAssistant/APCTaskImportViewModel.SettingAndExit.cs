/*
 * Opens the serial-port settings dialog and handles leaving the import assistant. If data is still
 * being read, a window-closing request is first confirmed with the user. The scanned device is
 * then closed, and the view is asked to close with a false result.
 */
using System.ComponentModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Selbera.Comm.Common;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    /// <summary>
    ///     任务导入向导
    /// </summary>
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        ///     串口通讯设置
        /// </summary>
        public void Setting()
        {
            var vm = new SerialPortSettingViewModel();
            var showDialog = ModuleManager.Instance.ShowView(_uiVisualizer,"Cal2.Wpf.Modules.DataProgramBase.Views.TaskImportAssistant.SerialPortSettingView", vm);
        }

        /// <summary>
        ///     退出软件
        /// </summary>
        public void Exit(CancelEventArgs e)
        {
            try
            {
                if (IsReadingData)
                {
                    // Only a closing event (non-null e) gets the confirmation and the thread
                    // abort; with a null e the method goes straight on to close the device even
                    // while reading.
                    if (e != null)
                    {
                        // The question defaults to No, and any answer other than Yes cancels the
                        // window close, leaving the read thread and device untouched.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IFEXITISREADINGDATA"), System.Windows.MessageBoxResult.No) != System.Windows.MessageBoxResult.Yes)
                        {
                            e.Cancel = true;
                            return;
                        }
                        thrReadData.Abort();
                    }
                }

                if (ScanedDevice != null)
                    ScanedDevice.Close();
                RaiseCloseRequest(false);
            }
            catch
            {
            }
        }
    }
}
