/*
 * Offers three actions from a tool window. Download and upload each open the executor dialog with
 * the matching DataSyncMode and report success only when that dialog returns true. Help opens a
 * local help document.
 */
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.Business.DataSync;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using System.Diagnostics;
using System.IO;


namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2_EmbedToolViewModel_DataExchangeTool")]
    public class DataExchangeToolViewModel : EmbedToolViewModel
    {
        const string SERVER_SOFT_NAME = "ACalServer";

        /// <summary>
        /// MEF fills this field after the constructor has run, so only the command handlers can use
        /// it.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region CommandButton
        public IDelegateCommand Download2LocalhostCommand { get; private set; }
        public IDelegateCommand Upload2LabServerCommand { get; private set; }
        public IDelegateCommand HelpCommand { get; private set; }
        #endregion

        #region View
        public override string View
        {
            get { return "Cal2UI_DataExchangeToolView" ; }
        }
        #endregion

        public DataExchangeToolViewModel()
        {
            Download2LocalhostCommand = new DelegateCommand(Download2Localhost);
            Upload2LabServerCommand = new DelegateCommand(Upload2LabServer);
            HelpCommand = new DelegateCommand(Help);
        }

        void Download2Localhost()
        {
            // The transfer happens inside the executor dialog; a false or null result from it
            // shows nothing here.
            DataExchangeExecutorViewModel vm = new DataExchangeExecutorViewModel(DataSyncMode.Download2Localhost);
            if (_uiVisualizer.ShowDialog("Cal2UI_DataExchangeExecutorView", vm) == true)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_COMMON_DOWNLOADSUCCESSFUL");
            }
        }

        void Upload2LabServer()
        {
            // Same flow as the download, with the upload mode and its own success message.
            DataExchangeExecutorViewModel vm = new DataExchangeExecutorViewModel(DataSyncMode.Upload2Server);
            if (_uiVisualizer.ShowDialog("Cal2UI_DataExchangeExecutorView", vm) == true)
            {
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_COMMON_UPLOADSUCCESSFUL");
            }
        }

        /// <summary>
        /// Prefers the localized help file and falls back to the English one. If neither exists,
        /// fileName stays empty and a not-found message is shown instead of opening anything.
        /// </summary>
        void Help()
        {
            string fileName = "";
            if (File.Exists(Cal2FileSystem.Instance.AFCTPath))
            {
                fileName = Cal2FileSystem.Instance.AFCTPath;
            }
            else if (File.Exists(Cal2FileSystem.Instance.EnglishAFCTPath))
            {
                fileName = Cal2FileSystem.Instance.EnglishAFCTPath;
            }

            if (fileName != string.Empty)
                Process.Start(fileName);
            else
                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_HOME_NOFOUNDHELPDOCUMENT");
        }
    }
}
