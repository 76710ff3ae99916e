/*
 * Handles barcode scans, spoken announcements and communication-line setup for a temperature test
 * program's device-under-test panels. A UUT barcode selects one panel in DUTTestPanelList, and a
 * following communication-line barcode assigns a line to that selected panel.
 * InitDUTTestPanelCommunicationConfig fills CommunicationLines and ConfigurableDeviceList and
 * gives each panel a default device, channel and line. VerifyDUTTestPanelCommunicableDevice blocks
 * while the user completes that setup and while the automatic connection check runs, and only then
 * starts reading device data. The broadcast methods repeat speech on a timed loop until the task
 * stops or the user responds.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Cal2.Core;
using Cal2.Device.Base.Communications;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Line;
using Cal2.DynamicDataDisplay.Cal2Chart2D.Point;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestSolutions;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 温度的TestProgram视图模型抽象基类
    /// </summary>
    /// <remarks>修改接口继承 <see cref="ILockSharingDeviceViewModel"/></remarks>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        object dutTestPanel;







        #region 条码输入

        /// <summary>
        /// 接收条码扫描的消息
        /// </summary>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // The scan is handled asynchronously on the dispatcher, so the whole body has its own
            // try/catch; an exception inside the lambda never reaches the message sender.
            DispatcherBeginInvoke(() =>
            {
                try
                {
                    // Scans are ignored while a run is in progress, so panel selection and line
                    // assignment can only change between runs.
                    if (IsRunning) return;
                    if (barCodeMsg.Message == null) return;
                    //不支持电子底图，则退出，不接受扫描
                    if (!MeteorologicalDeviceFunctionEnable) return;
                    // CommunicationLines is filled by InitDUTTestPanelCommunicationConfig, and
                    // after that method runs it holds at least the placeholder line; before then,
                    // scans are ignored.
                    if (CommunicationLines == null || CommunicationLines.Count == 0) return;

                    var barCodeData = barCodeMsg.Message as BarCodeData;
                    if (barCodeData == null) return;
                    // Only one panel is kept selected at a time, so the first selected panel is
                    // the target for both scan types.
                    var selectedDUTTestPanel = DUTTestPanelList.Where(t => t.IsSelected).FirstOrDefault();
                    // Pairing takes two scans: a UUT barcode first selects a panel, then a
                    // communication-line barcode assigns a line to it.
                    if (barCodeData.ScannerDataType == Cal2.MetrologyBase.Scanner.ScannerDataType.CommLine)
                    {
                        //通讯线条码
                        if (selectedDUTTestPanel == null)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NEEDTOSCANUUT"));
                            return;
                        }
                        CommunicationLine commLine = null;
                        int lineNo;
                        // The barcode text must parse as an integer line number. For example, "3"
                        // matches only a line with No 3 whose IsValid is true; a non-numeric code
                        // or a number with no valid line gets the "no such code" speech.
                        if (int.TryParse(barCodeData.Data, out lineNo))
                        {
                            commLine = CommunicationLines.Where(t => t.IsValid && t.No == lineNo).FirstOrDefault();
                        }
                        if (commLine == null)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                            return;
                        }
                        // After the line is assigned the panel is deselected, so pairing another
                        // panel needs a new UUT scan first.
                        selectedDUTTestPanel.CommunicationLine = commLine;
                        ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_SELECTED_COMMLINE"), commLine.No));
                        selectedDUTTestPanel.IsSelected = false;
                        selectedDUTTestPanel = null;
                        SaveCommunicationConfig();
                    }
                    else if (barCodeData.ScannerDataType == Cal2.MetrologyBase.Scanner.ScannerDataType.UUT)
                    {
                        //测试品条码
                        TemperatureDUTTestPanel lightDUTTestPanel = null;
                        // An Unknown subtype is rejected with the same "no such code" speech that
                        // an unmatched line number gets.
                        if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.Unknown)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NOTHISCODE"));
                            return;
                        }
                        // The subtype decides which UUTInfo field is compared with the scanned
                        // text, using exact string equality; if several panels share a value, the
                        // first in list order wins.
                        if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.Guid)
                        {
                            //生成的条码
                            lightDUTTestPanel = DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.UUTID == barCodeData.Data);
                        }
                        else if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.FactoryNo)
                        {
                            //出厂编号
                            lightDUTTestPanel = DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.FactoryNo == barCodeData.Data);
                        }
                        else if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.SampleNo)
                        {
                            //样本编号
                            lightDUTTestPanel = DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.SampleNo == barCodeData.Data);
                        }
                        else if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.ConsignationNo)
                        {
                            //托工编号
                            lightDUTTestPanel = DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.ConsignationNo == barCodeData.Data);
                        }
                        else if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.ReserveNoOne)
                        {
                            //备用编号1
                            lightDUTTestPanel = DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.ReserveNoOne == barCodeData.Data);
                        }
                        else if (barCodeData.ScannerDataSubType == Cal2.MetrologyBase.Scanner.ScannerDataSubType.ReserveNoTwo)
                        {
                            //备用编号2
                            lightDUTTestPanel = DUTTestPanelList.FirstOrDefault(t => t.UUTInfo.ReserveNoTwo == barCodeData.Data);
                        }
                        else
                        {
                            // Subtypes outside the handled set get a different "code is not right"
                            // message.
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT"));
                            return;
                        }
                        // A code that is valid but matches no panel means the device is not part
                        // of the current task's list.
                        if (lightDUTTestPanel == null)
                        {
                            ACalSpeechHelper.Instance.StartInstantSpeak(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEVICEISNOTINCURRENTTASKDUTLIST"));
                            return;
                        }
                        // Scanning the UUT that is already selected toggles it off and announces
                        // the deselection.
                        if (selectedDUTTestPanel == lightDUTTestPanel)
                        {
                            selectedDUTTestPanel.IsSelected = false;
                            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_DESELECT_DUT"), selectedDUTTestPanel.UUTInfo.BindingSequenceNumber));
                        }
                        else
                        {
                            // Any other selected panel is cleared first, which keeps at most one
                            // panel selected.
                            if (selectedDUTTestPanel != null) selectedDUTTestPanel.IsSelected = false;
                            lightDUTTestPanel.IsSelected = true;
                            selectedDUTTestPanel = lightDUTTestPanel;
                            ACalSpeechHelper.Instance.StartInstantSpeak(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_SELECTED_DUT"), selectedDUTTestPanel.UUTInfo.BindingSequenceNumber));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in handling the scan goes to the shared exception handler
                    // instead of stopping the dispatcher.
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

        #endregion

        #region 处理数据采集后的结束广播

        /// <summary>
        /// 广播消息后的广播间隔
        /// </summary>
        public ushort CollectDataFinishedBroadcastInterval
        {
            // Value is in whole seconds; as a ushort it ranges from 0 to 65535 and is added to the
            // speech duration to form the repeat interval.
            get { return _CollectDataFinishedBroadcastInterval; }
            set { SetPropertyValue(ref _CollectDataFinishedBroadcastInterval, value, () => CollectDataFinishedBroadcastInterval); }
        }

        /// <summary>
        /// 所有数据采集完成语音广播
        /// </summary>
        /// <remarks>
        /// 此方法阻塞
        /// </remarks>
        protected void CollectFinishedVoiceBroadcast()
        {
            // Broadcasting is opt-in through the task's strategy settings; when it is off the
            // method returns at once without waiting.
            if (!CalibrationTask.CalStrategySettings.IsCheckedVoiceBroadcast) return;
            var task = string.Format("{0}{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK"), CalibrationTask.TaskName);
            var msg = LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_TH_TESTPROGRAMSTATUS_CURRENTSETPOINTFINISHED") + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRATEGY_SAVEDATAMANUALLY");
            // The interval is the configured pause plus the estimated speaking time, so one
            // announcement ends before the next begins. For example, a 5 s setting and a 3 s
            // message repeat every 8 s.
            var broadcastInterval = new TimeSpan(0, 0, CollectDataFinishedBroadcastInterval) + GetSpeechDuration(task + msg);

            // Repeats until the task stops or the collection panel reports OK or Redo; those flags
            // are set elsewhere, and this loop blocks its thread until one changes.
            while (IsContinueRunningTask() && !IsCollectionPanelClickOk && !IsCollectionPanelClickRedo)
            {
                ACalSpeechHelper.Instance.StartInstantSpeak(task + msg);
                var start = DateTime.Now;
                // Polls every 200 ms instead of sleeping the whole interval, so an OK, Redo or
                // stop ends the wait within about 200 ms.
                while (DateTime.Now - start < broadcastInterval)
                {
                    Thread.Sleep(200);
                    // Repeats the outer loop's exit test, so the inner wait breaks out as soon as
                    // the outer loop would also end.
                    if (!(IsContinueRunningTask() && !IsCollectionPanelClickOk) || IsCollectionPanelClickRedo) break;
                }
            }
            // Clears any queued speech so an announcement does not keep playing after the loop
            // exits.
            ACalSpeechHelper.Instance.ClearQueue();
        }

        /// <summary>
        /// 数据异常语音广播
        /// </summary>
        protected void ExceptionDataVoiceBroadcast()
        {
            if (!CalibrationTask.CalStrategySettings.IsCheckedVoiceBroadcast) return;
            // A panel counts as having an exception if any one of its collected points is flagged.
            var existException = DUTTestPanelList.Any(t => t.CollectDataList.Any(x => x.IsExistException));
            // Only panels with no flagged points are checked for a failed result, so a panel
            // appears in at most one of the two spoken lists. A Passed value that is not false
            // does not count as unqualified.
            var unQualified = DUTTestPanelList.Where(t => t.CollectDataList.All(x => !x.IsExistException)).Any(t => t.CurrentSetPointData.Passed == false);
            var task = string.Format("{0}{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TASK"), CalibrationTask.TaskName);
            var UUTText = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT");
            var message = "";
            if (existException)
            {
                // The joiner repeats the UUT label before each number. For example, sequence
                // numbers 2 and 5 with the label "UUT" give "UUT2,UUT5", followed by the exception
                // phrase.
                message += UUTText + string.Join("," + UUTText, DUTTestPanelList.Where(t => t.CollectDataList.Any(x => x.IsExistException)).Select(t => t.UUTInfo.SequenceNumber));
                message += "," + LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_EXISTCOLLECTIONEXCEPTION");
                // A line break separates the two sentences only when both the exception list and
                // the unqualified list are present.
                if (unQualified) message += System.Environment.NewLine;
            }
            if (unQualified)
            {
                message += UUTText + string.Join("," + UUTText, DUTTestPanelList.Where(t => t.CollectDataList.All(x => !x.IsExistException)).Where(t => t.CurrentSetPointData.Passed == false).Select(t => t.UUTInfo.SequenceNumber));
                message += "," + LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_UNQUALIFIED");
            }
            // The same text is shown in the modal window and spoken, with the task name prefixed
            // only to the speech.
            ShowModalLoopVoiceBroadcast(task, message);
        }

        /// <summary>
        /// 显示窗口，并循环语音播报，用户可以通过手动关闭窗口或回车键来终止语音播报
        /// </summary>
        /// <param name="task"></param>
        /// <param name="msg"></param>
        void ShowModalLoopVoiceBroadcast(string task, string msg)
        {
            //异常数据或者不合格数据语音广播
            //弹出模态提示，并循环语音播报
            var msgResult = System.Windows.MessageBoxResult.None;
            // The modal window runs on its own background thread so this thread can keep speaking.
            // msgResult is written by that thread and polled here. As a background thread, it does
            // not keep the process alive on its own.
            var showWinThread = new Thread(() => { msgResult = ShowModalInfo(msg); });
            showWinThread.IsBackground = true;
            showWinThread.Start();//调用弹出窗口的方法
            var broadcastInterval = new TimeSpan(0, 0, CollectDataFinishedBroadcastInterval) + GetSpeechDuration(task + msg);
            while (true)
            {
                if (!IsContinueRunningTask()) break;
                // Only a Yes or OK result ends the loop; any other result, including None while
                // the window is still open, keeps the announcement repeating unless the task
                // stops.
                if (msgResult == System.Windows.MessageBoxResult.Yes || msgResult == System.Windows.MessageBoxResult.OK) break;
                ACalSpeechHelper.Instance.StartInstantSpeak(task + msg);
                var start = DateTime.Now;
                // Same 200 ms polling as CollectFinishedVoiceBroadcast, so closing the window or
                // stopping the task is noticed quickly.
                while (DateTime.Now - start < broadcastInterval)
                {
                    Thread.Sleep(200);
                    if (!IsContinueRunningTask()) break;
                    if (msgResult == System.Windows.MessageBoxResult.Yes || msgResult == System.Windows.MessageBoxResult.OK) break;
                }
            }
            // Clears any queued speech so nothing plays after the window is confirmed or the task
            // stops.
            ACalSpeechHelper.Instance.ClearQueue();
        }
        TimeSpan GetSpeechDuration(string msg)
        {
            // Gives an estimated speaking time, which pads the repeat interval so repeats do not
            // overlap.
            return ACalSpeechHelper.CalculateSpeechDuration(msg);
        }

        #endregion

        #region 通讯配置

        /// <summary>
        /// Defaults to false; derived view models override it to show the configuration button.
        /// </summary>
        public virtual bool IsShowCommunicationConfigurationButton { get { return false; } }

        /// <summary>
        /// Defaults to false, and BarCode ignores every scan unless a derived class overrides this
        /// to true.
        /// </summary>
        public virtual bool MeteorologicalDeviceFunctionEnable { get { return false; } }

        /// <summary>
        /// Also acts as a wait flag: VerifyDUTTestPanelCommunicableDevice sets it true and blocks
        /// until the panel sets it back to false.
        /// </summary>
        bool _IsOpenCommSettingPanel;
        /// <summary>
        /// 是否打开通讯设置面板
        /// <para>在该面板中用户请配置温度数字采集与被检单位通讯的通讯线，在校准过程中扫描条码配置温度采集通讯线</para>
        /// </summary>
        public bool IsOpenCommSettingPanel
        {
            get { return _IsOpenCommSettingPanel; }
            set { SetPropertyValue(ref _IsOpenCommSettingPanel, value, () => IsOpenCommSettingPanel); }
        }

        /// <summary>
        /// 允许的通讯线路集合
        /// </summary>
        public ObservableCollection<CommunicationLine> CommunicationLines
        {
            get { return _CommunicationLines; }
            set { SetPropertyValue(ref _CommunicationLines, value, () => CommunicationLines); }
        }
        ObservableCollection<CommunicationLine> _CommunicationLines;

        public ObservableCollection<CommunicableDUTDeviceInfo> ConfigurableDeviceList
        {
            get { return _ConfigurableDeviceList; }
            set { SetPropertyValue(ref _ConfigurableDeviceList, value, () => ConfigurableDeviceList); }
        }
        ObservableCollection<CommunicableDUTDeviceInfo> _ConfigurableDeviceList;

        /// <summary>
        /// VerifyDUTTestPanelCommunicableDevice polls this flag and waits for as long as it stays
        /// true.
        /// </summary>
        public bool IsAutoVerifyingCommunication
        {
            get { return _IsAutoVerifyingCommunication; }
            set { SetPropertyValue(ref _IsAutoVerifyingCommunication, value, () => IsAutoVerifyingCommunication); }
        }
        bool _IsAutoVerifyingCommunication;

        /// <summary>
        /// 通讯仪器设备的实例字典集合，key:通讯线路编号，value:用该通讯线路连接的设备
        /// </summary>
        public Dictionary<CommInstanceKey, Cal2.Device.Interfaces.Base.ISolutionDevice> CommInstanceDictionary
        {
            get { return _CommInstanceDictionary; }
            set { SetPropertyValue(ref _CommInstanceDictionary, value, () => CommInstanceDictionary); }
        }
        Dictionary<CommInstanceKey, Cal2.Device.Interfaces.Base.ISolutionDevice> _CommInstanceDictionary;

        /// <summary>
        /// 初始化待检设备面板的通讯配置
        /// </summary>
        protected virtual void InitDUTTestPanelCommunicationConfig()
        {
            try
            {
                // DispatcherInvoke runs synchronously, so both collections are rebuilt on the UI
                // thread before the panel loop below reads them.
                DispatcherInvoke(() =>
                {
                    if (CommunicationLines == null) CommunicationLines = new ObservableCollection<CommunicationLine>();
                    else CommunicationLines.Clear();
                    //增加一个未知的通讯线路
                    CommunicationLines.Add(new CommunicationLine());
                    // After the placeholder, only lines from the subscribed solution that are both
                    // checked and valid are added.
                    if (CurrentSetPoint?.SubscribedTestSolution?.CommunicationLines != null)
                    {
                        foreach (var communicationLine in CurrentSetPoint.SubscribedTestSolution.CommunicationLines)
                        {
                            if (communicationLine.IsChecked && communicationLine.IsValid)
                                CommunicationLines.Add(communicationLine);
                        }
                    }
                    if (ConfigurableDeviceList == null) ConfigurableDeviceList = new ObservableCollection<CommunicableDUTDeviceInfo>();
                    else ConfigurableDeviceList.Clear();
                    //加一个未知的温度计
                    ConfigurableDeviceList.Add(MeteorologicalDeviceHelper.UnknownDevice);
                    // The unknown device always comes first; each model key then adds the matching
                    // digital thermometer, and keys with no match are skipped.
                    if (CurrentSetPoint?.SubscribedTestSolution?.CurrrentUUTTypeModelPrimaryKeyList != null)
                    {
                        foreach (var primaryKey in CurrentSetPoint.SubscribedTestSolution.CurrrentUUTTypeModelPrimaryKeyList)
                        {
                            var MeteorologicalDevice = MeteorologicalDeviceHelper.GetDigitalThermometer().FirstOrDefault(x => x.PrimaryKey == primaryKey);
                            if (MeteorologicalDevice != null) ConfigurableDeviceList.Add(MeteorologicalDevice);
                        }
                    }
                });
                foreach (var dutTestPanel in DUTTestPanelList)
                {
                    // Device choice falls back in three steps: the device saved by primary key;
                    // then a device whose model contains, or is contained in, the UUT model (e.g.
                    // UUT "T100-A" matches device "T100"); then the first device that is not the
                    // unknown one. The result can be null when only the unknown device exists.
                    dutTestPanel.CommunicableDUTDevice = ConfigurableDeviceList.Where(t => t.PrimaryKey == dutTestPanel.UUTInfo.CommunicableDUTDevicePrimaryKey).FirstOrDefault()
                        ?? ConfigurableDeviceList.Where(t => !string.IsNullOrEmpty(dutTestPanel.UUTInfo.Model) &&
                        (dutTestPanel.UUTInfo.Model.Contains(t.Model) || (t.Model.Contains(dutTestPanel.UUTInfo?.Model)))).FirstOrDefault()
                        ?? ConfigurableDeviceList.FirstOrDefault(t => t.PrimaryKey != MeteorologicalDeviceHelper.UnknownDevice.PrimaryKey);
                    // Uses the saved channel, or else the first entry of the panel's channel list.
                    dutTestPanel.ChannelStr = !string.IsNullOrEmpty(dutTestPanel.UUTInfo.Channel) ? dutTestPanel.UUTInfo.Channel : dutTestPanel.ChannelList.FirstOrDefault();
                    // Line choice first tries the saved line number, compared as text; then a
                    // valid line whose number equals the UUT sequence number; then the last line
                    // in the list, which is the placeholder when the solution offered no lines.
                    dutTestPanel.CommunicationLine = CommunicationLines.FirstOrDefault(t => t.No.ToString() == dutTestPanel.UUTInfo.CommunicationLineNo) ??
                        CommunicationLines.FirstOrDefault(t => t.IsValid && t.No == dutTestPanel.UUTInfo.SequenceNumber)
                         ?? CommunicationLines.LastOrDefault();
                    //初始化当前温度的显示字符串
                    dutTestPanel.CurrentTemperatureStr = "---";
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers continue even if some panels were
                // left partly configured.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 初始化待检通道的图形线段
        /// </summary>
        protected virtual void InitDUTTestPanelChartLine()
        {
            // Each panel builds its chart lines before they are added to both the chart's and the
            // list view's line collections.
            DUTTestPanelList?.ToList().ForEach(t =>
            {
                t.InitChartLine();
                Lines.Add(t.TemperatureLine);
                ListViewLines.Add(t.ListViewTemperatureLine);
            });
        }

        /// <summary>
        /// Blocks its thread with sleeps while waiting on UI flags, so it must not run on the UI
        /// thread. It returns false only when the user declines to continue after a connection
        /// failure.
        /// </summary>
        protected virtual bool VerifyDUTTestPanelCommunicableDevice()
        {
            // Setup is needed when any panel has no device, or has a known device but no
            // communication line; a panel set to the unknown device needs no line.
            bool ret = DUTTestPanelList.Any(t => t.CommunicableDUTDevice == null ||
              (!t.CommunicableDUTDevice.IsUnknownDevice && t.CommunicationLine == null));
            if (ret)
            {
                // Opening the panel hands control to the user; the loop waits until the panel
                // closes or the task stops.
                IsOpenCommSettingPanel = true;
                //等待用户配需要的被检仪器
                do
                {
                    if (!IsContinueRunningTask()) break;
                    Thread.Sleep(500);
                }
                while (IsOpenCommSettingPanel);
            }

            // The automatic scan is started here, and IsAutoVerifyingCommunication is first read
            // only after about 700 ms: 200 ms here plus the loop's first 500 ms sleep.
            AutoScanConfigurableDevices(false);

            //等待通讯检测结束
            Thread.Sleep(200);
            do
            {
                if (!IsContinueRunningTask()) break;
                Thread.Sleep(500);
            }
            while (IsAutoVerifyingCommunication);
            // Panels without a device are left out; a VerifyPassed that is null counts as a
            // failure, just like false.
            ret = DUTTestPanelList.Where(t => t.CommunicableDUTDevice != null).All(t => t.VerifyPassed.HasValue && t.VerifyPassed.Value);
            if (!ret)
            {
                //提示是哪个设备未能连接
                var text = string.Join("，", DUTTestPanelList.Where(t => t.CommunicableDUTDevice != null &&
                (!t.VerifyPassed.HasValue || !t.VerifyPassed.Value)).Select(x => x.UUTInfo.BindingSequenceNumber));
                // The format order puts a line break between the list of unconnected devices and
                // the "continue?" question.
                var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"),
                    string.Format("{0}{1}{3}{2}", text, LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DO_YOU_WANT_TO_CONTINUE"), System.Environment.NewLine));
                // Answering No reopens the setup panel and reports failure; any other answer goes
                // on with the devices that did connect.
                if (result == System.Windows.MessageBoxResult.No)
                {
                    IsOpenCommSettingPanel = true;
                    return false;
                }
            }
            //避免：测试中点击设备配置界面，点击搜索可用设备也不可操作
            IsOpenCommSettingPanel = false;

            // Data reading starts only after setup and verification are finished and the setup
            // panel has been closed.
            ReadingCommunicableDevicesData();
            return true;
        }

        #endregion
    }
}
