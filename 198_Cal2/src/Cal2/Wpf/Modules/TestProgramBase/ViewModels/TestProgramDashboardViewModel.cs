/*
 * Backs the test program dashboard window. It builds a localized title and holds the online test
 * program view models and the selected one. Its commands switch the layout, toggle a task manager
 * flag, choose how production lines are set to channels, and launch an external temperature
 * conversion tool. The channel setup choice is read from and written to the user settings file
 * under the ChannelConfigMethod key, and scan mode is only kept while the scanner reports online.
 * The layout commands push IsListView down to every child view model and then tell the attached
 * TestProgramDashboardView to rearrange itself.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.Views;
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class TestProgramDashboardViewModel : ViewModel
    {
        #region IDelegateCommand
        public IDelegateCommand OnClosingWindowCommand { get; set; }
        public IDelegateCommand SetBriefViewCommand { get; private set; }
        public IDelegateCommand SetDetailViewCommand { get; private set; }
        public IDelegateCommand TemperatureConversionCommand { get; private set; }
        public IDelegateCommand OpenTaskManagerCommand { get; private set; }
        public IDelegateCommand ChangeChannelConfigMethodCommand { get; private set; }
        #endregion
        #region Public Variables
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { base.SetPropertyValue(ref _Title, value, "Title"); }
        }
        /// <summary>
        /// The layout commands iterate over whatever this collection holds at the moment they run.
        /// </summary>
        private ObservableCollection<TestProgramViewModelBase> _OnlineTestProgramViewModelList;
        public ObservableCollection<TestProgramViewModelBase> OnlineTestProgramViewModelList
        {
            get { return _OnlineTestProgramViewModelList; }
            set { base.SetPropertyValue(ref _OnlineTestProgramViewModelList, value, "OnlineTestProgramViewModelList"); }
        }

        private TestProgramViewModelBase _SelectedTestProgramViewModel;
        public TestProgramViewModelBase SelectedTestProgramViewModel
        {
            get
            {
                return _SelectedTestProgramViewModel;
            }
            set
            {
                base.SetPropertyValue(ref _SelectedTestProgramViewModel, value, "SelectedTestProgramViewModel");
            }
        }

        private bool _IsDeveloperMode = false;
        public bool IsDeveloperMode
        {
            get
            {
                return _IsDeveloperMode;
            }
            set
            {
                base.SetPropertyValue(ref _IsDeveloperMode, value, "IsDeveloperMode");
            }
        }

        private bool _IsSetChannelWithScan;
        public bool IsSetChannelWithScan
        {
            get
            {
                return _IsSetChannelWithScan;
            }
            set
            {
                base.SetPropertyValue(ref _IsSetChannelWithScan, value, "IsSetChannelWithScan");
            }
        }

        private bool _IsListView = false;
        public bool IsListView
        {
            get
            {
                return _IsListView;
            }
            set
            {
                base.SetPropertyValue(ref _IsListView, value, () => this.IsListView);
            }
        }
        /// <summary>
        /// 打开任务管理界面
        /// </summary>
        private bool _IsOpenTaskManager = false;
        public bool IsOpenTaskManager
        {
            get
            {
                return _IsOpenTaskManager;
            }
            set
            {
                base.SetPropertyValue(ref _IsOpenTaskManager, value, () => this.IsOpenTaskManager);
            }
        }

        /// <summary>
        /// 是否是温度检定程序
        /// </summary>
        private bool _IsTemperatureTestProgram = true;
        public bool IsTemperatureTestProgram
        {
            get
            {
                return _IsTemperatureTestProgram;
            }
            set
            {
                base.SetPropertyValue(ref _IsTemperatureTestProgram, value, () => this.IsTemperatureTestProgram);
            }
        }
        #endregion
        #region Private Variables
        [Import]
        protected IUIVisualizer _uiVisualizer = null;
        #endregion

        /// <summary>
        /// The flag picks between the temperature calibration and temperature field calibration
        /// title strings and is kept in IsTemperatureTestProgram. In the sales demo version, a
        /// localized demo label is appended after " - ".
        /// </summary>
        public TestProgramDashboardViewModel(bool isTemperatrue = true)
        {
            if (isTemperatrue)
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURECALIBRATIONSYSTEM");
            else
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPFIELDCALIBRATIONSYSTEM");

            if (ACalProductInfo.IsSalesDemoVersion)
            {
                Title = Title + " - " + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_DEMOVERSIONLABEL");
            }
            // The collection has to exist before any layout command runs, because SetListView and
            // SetDefaultView enumerate it.
            OnlineTestProgramViewModelList = new ObservableCollection<TestProgramViewModelBase>();
            this.SetBriefViewCommand = new DelegateCommand(SetListView);
            this.SetDetailViewCommand = new DelegateCommand(SetDefaultView);
            this.TemperatureConversionCommand = new DelegateCommand(TemperatureConversion);
            this.OpenTaskManagerCommand = new DelegateCommand(OpenTaskManager);
            this.ChangeChannelConfigMethodCommand = new DelegateCommand(ChangeChannelConfigMethod);

            this.IsTemperatureTestProgram = isTemperatrue;
            // Scan mode starts on only if the settings file stores "1" and the scanner is online
            // when the view model is constructed.
            this.IsSetChannelWithScan = InitializeChannelConfigMethod();
        }

        private void OpenTaskManager()
        {
            // Each call flips the flag, so the command works as an open and close toggle for the
            // task manager.
            this.IsOpenTaskManager = !this.IsOpenTaskManager;
        }

        /// <summary>
        ///  保存用户选择设置生产线到通道的方法
        /// </summary>
        private void ChangeChannelConfigMethod()
        {
            // If IsSetChannelWithScan is true but the scanner is offline, it is reset to false
            // before saving, so "1" is only written while the scanner reports online.
            if (this.IsSetChannelWithScan && !ScannerProvider.ScannerInstance.Online())
            {
                this.IsSetChannelWithScan = false;
            }
            INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ChannelConfigMethod", "ChannelConfigMethod", this.IsSetChannelWithScan ? "1" : "0");
        }

        /// <summary>
        /// 初始化设置生产线到通道的方法
        /// </summary>
        private bool InitializeChannelConfigMethod()
        {
            // A missing key falls back to "0", which makes this method return false.
            string ChannelConfigMethodValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ChannelConfigMethod", "ChannelConfigMethod", "0");
            if (ChannelConfigMethodValue == "1" && ScannerProvider.ScannerInstance.Online())
            {
                return true;
            }
            else
                return false;
        }

        #region IDelegateCommand Methods
        /// <summary>
        /// 宽视野
        /// </summary>
        private void SetListView()
        {
            IsListView = true;
            // Every child view model gets the same flag, so all of them switch layout together
            // with the dashboard.
            foreach (TestProgramViewModelBase t in OnlineTestProgramViewModelList)
            {
                t.IsListView = true;
            }
            // MyViewWindow must be a TestProgramDashboardView; otherwise the cast yields null and
            // the next call throws.
            var view = this.MyViewWindow as TestProgramDashboardView;
            view.SetListView();
        }
        /// <summary>
        /// 默认
        /// </summary>
        public void SetDefaultView()
        {
            IsListView = false;
            foreach (TestProgramViewModelBase t in OnlineTestProgramViewModelList)
            {
                t.IsListView = false;
            }
            var view = this.MyViewWindow as TestProgramDashboardView;
            // This needs the same view type as SetListView, and it restores the default layout
            // after the child flags are cleared.
            view.SetDefaultView();
        }


        private void TemperatureConversion()
        {
            System.Diagnostics.ProcessStartInfo toolInfo = new System.Diagnostics.ProcessStartInfo();
            // EmbedToolsPath is joined without a separator, so it needs a trailing backslash for
            // the path to resolve.
            toolInfo.FileName = Cal2FileSystem.Instance.EmbedToolsPath + "TemperatureSensorConversion\\Program\\TemperatureSensorConversion.exe";
            string lang;
            // Only the three listed cultures are passed through unchanged; any other culture, such
            // as "ja-JP", is sent as "en-US".
            switch (LanguageHelper.Instance.CurrentCulture)
            {
                case "en-US":
                    lang = "en-US";
                    break;

                case "zh-CHS":
                    lang = "zh-CHS";
                    break;

                case "zh-CHT":
                    lang = "zh-CHT";
                    break;
                default:
                    lang = "en-US";
                    break;
            }
            toolInfo.Arguments = "ACAL_TOOL_LANGUAGE=" + lang;
            toolInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
            // Process.Start returns without waiting, so the dashboard stays usable while the tool
            // runs.
            System.Diagnostics.Process.Start(toolInfo);
        }
        #endregion
    }
}
