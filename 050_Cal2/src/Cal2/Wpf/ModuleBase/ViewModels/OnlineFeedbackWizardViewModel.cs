namespace Cal2.Wpf.ModuleBase.ViewModels
{
    using System;
    using System.Windows;
    using Cal2.CultureInfo;
    using Cal2.Globalization;
    using Cal2.Licensing.Interfaces;
    using Cal2.Plugins.Commands;
    using Cal2.Unity;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.CommonResx;
    using Cal2.Wpf.Resources;
    using Cal2.Wpf.Services;
    using Cal2.Wpf.Dialogs;

    /// <summary>
    /// 帮助文档 -> 在线反馈引导
    /// </summary>
    public class OnlineFeedbackWizardViewModel : ViewModel
    {
        /// <summary>
        /// Starts as true, so a guide closed without touching the option is saved as disabled.
        /// </summary>
        bool _DisableFeedbackGuide = true;
        public bool DisableFeedbackGuide
        {
            get { return _DisableFeedbackGuide; }
            set { this.SetPropertyValue(ref _DisableFeedbackGuide, value, () => this.DisableFeedbackGuide); }
        }

        string _ImageSourceOfSinglePointData;
        public string ImageSourceOfSinglePointData
        {
            get { return this._ImageSourceOfSinglePointData; }
            set { this.SetPropertyValue(ref _ImageSourceOfSinglePointData, value, () => this.ImageSourceOfSinglePointData); }
        }

        string _ImageSourceOfDialRecognition;
        public string ImageSourceOfDialRecognition
        {
            get { return this._ImageSourceOfDialRecognition; }
            set { this.SetPropertyValue(ref _ImageSourceOfDialRecognition, value, () => this.ImageSourceOfDialRecognition); }
        }

        string _ImageSourceOfCalRecord;
        public string ImageSourceOfCalRecord
        {
            get { return this._ImageSourceOfCalRecord; }
            set { this.SetPropertyValue(ref _ImageSourceOfCalRecord, value, () => this.ImageSourceOfCalRecord); }
        }

        string _ImageSourceOfDataCenter;
        public string ImageSourceOfDataCenter
        {
            get { return this._ImageSourceOfDataCenter; }
            set { this.SetPropertyValue(ref _ImageSourceOfDataCenter, value, () => this.ImageSourceOfDataCenter); }
        }

        /// <summary>
        /// The path is built by plain concatenation, so UserCalCenterStationConfigPath must already
        /// end with a directory separator.
        /// </summary>
        public string StationConfigFilePath
        {
            get
            {
                return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + @"PressureStationCommonConfig.ini";
            }
        }

        /// <summary>
        /// 获取 当前是否为指定公司的产品版本
        /// </summary>
        public bool IsConSTSoftware
        {
            get
            {
                return ACalProductInfo.Company == CompanyName.ConST;
            }
        }

        public IDelegateCommand CloseCommand { get; private set; }
        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public OnlineFeedbackWizardViewModel()
        {
            // Product builds where IsConSTSoftware is true get the zh pictures; every other build
            // gets the en pictures.
            if (IsConSTSoftware)
            {
                ImageSourceOfSinglePointData = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/zh/SinglePointData.png";
                ImageSourceOfDialRecognition = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/zh/DialRecognition.png";
                ImageSourceOfCalRecord = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/zh/CalRecord.png";
                ImageSourceOfDataCenter = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/zh/DataCenter.png";
            }
            else
            {
                ImageSourceOfSinglePointData = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/en/SinglePointData.png";
                ImageSourceOfDialRecognition = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/en/DialRecognition.png";
                ImageSourceOfCalRecord = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/en/CalRecord.png";
                ImageSourceOfDataCenter = "/Cal2.Wpf.ModuleBase;component/Resources/Feedback/en/DataCenter.png";
            }
            this.CloseCommand = new DelegateCommand(Close);
            this.OnClosingWindowCommand = new DelegateCommand(OnClosingWindow);
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void Close(object obj)
        {
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// 窗体关闭前
        /// </summary>
        private void OnClosingWindow(object obj)
        {
            // Saving on the closing event covers windows closed by the title bar, which never go
            // through RaiseCloseRequest.
            this.SaveState();
        }

        /// <summary>
        /// Saves before closing, so a close through CloseCommand writes the option too; the state
        /// may be written twice when the closing event follows, which is harmless since the same
        /// value is written.
        /// </summary>
        public override void RaiseCloseRequest(bool? dialogResult)
        {
            SaveState();
            base.RaiseCloseRequest(dialogResult);
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        private void SaveState()
        {
            // Stored as "1" for disabled and "0" for enabled under the Wizard section.
            INIFile.WriteINIValue(StationConfigFilePath, "Wizard", "DisableFeedbackGuide", DisableFeedbackGuide ? "1" : "0");
        }

        /// <summary>
        /// Only a stored value of "1" (surrounding spaces ignored) blocks opening; a missing key,
        /// an empty value or any other text allows it.
        /// </summary>
        public bool AllowOpen()
        {
            string disable = INIFile.ReadINIValue(StationConfigFilePath, "Wizard", "DisableFeedbackGuide");
            if (string.IsNullOrEmpty(disable) || !disable.Trim().Equals("1"))
            {
                return true;
            }
            return false;
        }
    }
}
