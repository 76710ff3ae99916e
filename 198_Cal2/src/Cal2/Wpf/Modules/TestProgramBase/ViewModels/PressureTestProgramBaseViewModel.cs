/*
 * Connects pressure calibration to camera instrument readers. It subscribes to each reader's
 * events for barcodes, start and stop requests, recognized DUT info, DUT clearing and scale arc
 * selection. It turns recognized info into UUT records, pairs each AutoReaderViewModel with a UUT
 * test panel in UUTTestPanels, and starts or stops calibration in response. Traditional mode, or a
 * solution without station support, drives everything through AutoReaderVmList and a confirmation
 * dialog; station mode hands recognition to each enabled TestProgramStation as parallel tasks.
 * Event handlers route UI-bound checks through DispatcherInvoke and panel changes through
 * DispatcherBeginInvoke, and share taskReceivedOperation and isReceiveTaskFromAutoReader with the
 * calibration start and stop code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Cal2.Core;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using Cal2.Core.Extensions;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 压力校准程序模板类，提供了压力校准常用操作实现
    /// 压力使用AutoReader识别DUT信息
    /// </summary>
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 命令
        /// <summary>
        /// 开始执行识别，自动完成采集
        /// </summary> 
        private void StartWithAutoRecognizeDutInfo()
        {
            // A null or empty reader list makes this condition false, so nothing runs, including
            // the finally block below.
            if (AutoReaderVmList?.Count > 0)
            {
                try
                {
                    // Traditional mode, or no station support, uses one dialog whose profile
                    // applies to every reader; otherwise each enabled station recognizes its own
                    // DUT independently.
                    if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
                    {
                        // Marks multi-DUT recognition as in progress while the dialog is shown; it
                        // is reset after the dialog branch completes.
                        IsRecognizingMultipleDutInfo = true;
                        //弹出窗口进行Dut信息配置
                        var viewModel = new AutoRecognizeDutInfoDetailViewModel(this);
                        // ShowDialog returns a nullable bool, so only an explicit true proceeds;
                        // false or null takes the else branch, which discards recognized info on
                        // every reader.
                        var dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AutoRecognizeDutInfoDetailView", viewModel);
                        if (dialogResult == true)
                        {
                            //清空UUT测试区域集合
                            UUTTestPanels.Clear();

                            foreach (var item in AutoReaderVmList)
                            {
                                // Readers without a recognized DUT are skipped and keep whatever
                                // state they already hold.
                                if (!item.HasDut) continue;
                                //清空当前已启动校准软件的识读器，不将识读到的信息设置到校准软件中 
                                item.ClearDut();
                                //如果加入校准，则将识读到的Dut信息添加到校准软件中
                                if (item.IsJoinCalibration)
                                {
                                    // The profile chosen in the dialog replaces each reader's own
                                    // recognized profile before conversion, so every joined DUT
                                    // shares it.
                                    item.RecognizedUUTInfo.DUTProfile = viewModel.UUTProfile;
                                    var uut = item.RecognizedUUTInfo.ConvertToUUT();
                                    // Saving is per reader; a failed save shows an error and
                                    // returns at once, so StartCalibration below is not reached.
                                    if (viewModel.IsSaveToDatabase)
                                    {
                                        //保存到数据库
                                        if (!SaveUUT(uut))
                                        {
                                            ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        //不保存时生成临时UUT
                                        uut.UUTID = Cal2Guid.NewGuid();
                                        // An unsaved UUT gets a fresh ID and the temporary flag so
                                        // it can still be calibrated without a database row.
                                        uut.IsTemporaryUUT = true;
                                    }

                                    //添加到测试区域集合中，待开始校准动作时启动相应的校准程序
                                    var uutPanel = CreateUUTTestPanel(UUTBaseInfo.CreateInstance(uut));
                                    UUTTestPanels.Add(uutPanel);
                                    //清除临时Dut信息，转化为测试区域内Dut信息
                                    SetAutoReaderUUTInfo(item); 
                                }
                                else
                                {
                                    // Readers the user excluded from calibration have their
                                    // recognized info discarded.
                                    item.ClearRecognizedDutInfo();
                                }
                            }

                            // Calibration starts once, after every reader has been processed.
                            StartCalibration();
                        }
                        else
                        {
                            AutoReaderVmList.ForEach(autoReader =>
                            {
                                autoReader.ClearRecognizedDutInfo();
                            });
                        }

                        IsRecognizingMultipleDutInfo = false;
                    }
                    else
                    {
                        //读取所有识读表Dut信息
                        var tasks = new List<Task>();
                        // Station mode skips disabled stations and those whose panel is a retest;
                        // each AutoRecognizeDutInfo(true) call returns a Task, collected so
                        // completion can be awaited as a group.
                        foreach (var item in TestProgramStations)
                        {
                            if (item.Enabled && !item.UUTPanel.IsRetest)
                            {
                                tasks.Add(item.AutoRecognizeDutInfo(true));
                            }
                        }

                        //识别完成提示
                        if (tasks.Count > 0 && GlobalParam.Instance.IsPromptAfterAutoRecognize)
                        {
                            // ContinueWhenAll runs the notification after every task finishes,
                            // whether it completed or faulted; no prompt is scheduled when the
                            // user has turned it off or no station was started.
                            Task.Factory.ContinueWhenAll(tasks.ToArray(), _ =>
                            {
                                RecognizeCompleteNotification();
                            });
                        }
                    }
                }
                finally
                {
                    // Runs on every exit from the try, including the early return after a failed
                    // save, so the start command's enabled state is always recomputed.
                    UpdateStartWithAutoRecognizeDutInfoEnabled();
                }
            }
        }

        /// <summary>
        /// 识别结束，同步提示用户(多表，自动识别，取消开关也同步设置)
        /// </summary>
        public void RecognizeCompleteNotification()
        {
            // messageResult is written inside the dispatcher callback and read after it; the check
            // below sees the user's choice only once DispatcherInvoke has finished running the
            // dialog.
            MessageBoxResult messageResult = MessageBoxResult.None;
            DispatcherInvoke(() =>
            {
                var title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                var msg = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_RECCOMPLETECHECKINFO"), WorkingReference.DeviceModel);
                // The "do not ask again" button maps to No and OK maps to Yes, which is also the
                // default result passed to Show.
                var msgButton1 = new ACalMessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_MESSAGE_DONOTASKMEAGAIN"), ClickResult = MessageBoxResult.No };
                var msgButton2 = new ACalMessageBoxButton() { Content = LanguageHelper.Instance.GetString("LANG_BUTTON_OK"), ClickResult = MessageBoxResult.Yes, IsDefault = true };
                var buttons = new List<ACalMessageBoxButton>() { msgButton1, msgButton2 };
                messageResult = ACalMessageBox.Show(title, msg, MessageBoxImage.Information, buttons, MessageBoxResult.Yes, 5);
            });

            // Only the "do not ask again" choice changes anything: the prompt flag is cleared and
            // persisted through GlobalParamDAO.
            if (messageResult == MessageBoxResult.No)
            {
                GlobalParam.Instance.IsPromptAfterAutoRecognize = false;
                GlobalParamDAO.SaveINTELRConfig();
            }
        }

        /// <summary>
        /// 打开识表器配置
        /// </summary>
        private void RecognizerCommConfig()
        {
            // Without a configured reader device there is nothing to edit.
            var autoReaderConfig = GetAutoReaderDevice();
            if (autoReaderConfig == null) return;

            var viewModel = new P24ImageRecognizerCommConfigViewModel(autoReaderConfig);
            var dialogResult = _uiVisualizer.ShowDialog("Cal2UI_P24ImageRecognizerCommConfigView", viewModel);
            if (dialogResult == true)
            {
                // Readers are closed, unsubscribing and disposing them, before being
                // reinitialized, so the edited communication settings take effect on fresh
                // instances.
                CloseInstrumentReader();
                InitialInstrumentReader();

                //保存配置，重新加载被修改的配置
                var clientID = TestConfigurationGlobal.ClientID;
                // The subscribed solution view is reloaded, the edited communication config is
                // copied onto the device with the matching ID, and the device config XML is
                // rebuilt from it.
                var testsolutionView = SubscribedTestSolutionDataViewDAO.GetSubscribedTestSolutionView(clientID, TestConfiguration.TestSolution.ID);
                testsolutionView.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                testsolutionView.TestSolution.NonVirtualDeviceList.ForEach(t =>
                {
                    if (t.ID == autoReaderConfig.ID)
                        t.CurrentCommunicationConfig = autoReaderConfig.CurrentCommunicationConfig;
                });
                testsolutionView.SolutionDeviceConfigXML = testsolutionView.BuildConfigXML();

                // The stored subscription gets the new XML, the current time and the logged-in
                // user as operator before being saved.
                var item = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(testsolutionView.SubScriptionID);
                if (item != null)
                {
                    item.SolutionDeviceConfigXML = testsolutionView.SolutionDeviceConfigXML;
                    item.UpdateDate = DateTime.Now;
                    item.Operator = "";
                    var app = Application.Current as IApp;
                    item.Operator = app.LoginUser;
                }
                var result = TestSolutionSubScriptionDAO.Save(item);
                // Panels are cleared only after a successful save; stations are reinitialized in
                // either case.
                if (result)
                {
                    UUTTestPanels.Clear();
                }
                InitialTestProgramStations(true);
            }
        }

        /// <summary>
        /// 关闭识读表通信
        /// </summary>
        public void CloseInstrumentReader()
        {
            // Only second-generation recognizers are torn down here; for others this method does
            // nothing.
            if (!IsGen2Recognizer) return;
            if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
            {
                // Readers are disposed in parallel; DisposeAutoReader swallows its own exceptions,
                // so one failing reader does not stop the rest.
                Parallel.ForEach(AutoReaderVmList, readerVm => DisposeAutoReader(readerVm));
            }
            else
            {
                Parallel.ForEach(TestProgramStations, station =>
                {
                    if (station.AutoReader != null)
                        DisposeAutoReader(station.AutoReader);
                });
            }

            // Stop AutoStandbyMonitor
            StopAutoStandbyMonitor();
            // The list is emptied only after disposal has been started for each reader; the
            // null-conditional tolerates a list that was never created.
            AutoReaderVmList?.Clear();
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="readerVm"></param>
        private void DisposeAutoReader(AutoReaderViewModel readerVm)
        {
            // Exceptions are swallowed so that tearing down one reader cannot abort
            // CloseInstrumentReader.
            try
            {
                //解除注册
                UnRegisterRecognizer(readerVm);
                //清除图片缓存
                if (!string.IsNullOrEmpty(readerVm?.UUTPanel?.UUTTestData?.ID))
                {
                    // Cached images are keyed by the panel's test data ID and cleared only when
                    // such an ID exists.
                    ImageOfReading.ClearCache(readerVm.UUTPanel.UUTTestData.ID);
                }

                // The recognize type is cleared synchronously, before the background work below
                // starts.
                readerVm.ClearRecognizeType();

                //异步调用，加快速度
                Task.Factory.StartNew(() =>
                {
                    readerVm.ClearMeterInfo();
                    // Dispose runs on a background task that nobody awaits, so exceptions thrown
                    // here are outside the surrounding try.
                    readerVm.Dispose();
                });
            }
            catch { }
        }

        #endregion

        #region AutReader(DUT读取器)相关方法

        /// <summary>
        /// 注册识表器事件
        /// </summary>
        private void RegisterRecognizer(ConfigurableDevice recognizerInstance)
        {
            //条形码接收事件
            IAIRBarcodeEvent barcodeEvent = recognizerInstance.CommInstance as IAIRBarcodeEvent;
            // Each handler is removed before it is added; delegates compare equal by target and
            // method, so calling this twice on one device still leaves one subscription per event.
            if (barcodeEvent != null)
            {
                barcodeEvent.OnBarcodeReceived -= new EventHandler<AIRBarcodeEventArgs>(ScanedCameraDisplay_OnBarcodeReceived);
                barcodeEvent.OnBarcodeReceived += new EventHandler<AIRBarcodeEventArgs>(ScanedCameraDisplay_OnBarcodeReceived);
            }
            //任务接收事件
            IAIRTaskEvent taskEvent = recognizerInstance.CommInstance as IAIRTaskEvent;
            if (taskEvent != null)
            {
                taskEvent.OnTaskReceived -= new EventHandler<AIRTaskEventArgs>(ScanedCameraDisplay_OnTaskReceived);
                taskEvent.OnTaskReceived += new EventHandler<AIRTaskEventArgs>(ScanedCameraDisplay_OnTaskReceived);
            }
            //识表器事件
            IRecognizingDutInfo recognizingDutInfo = recognizerInstance.CommInstance as IRecognizingDutInfo;
            if (recognizingDutInfo != null)
            {
                recognizingDutInfo.OnDutInfoReceived -= new EventHandler<AIRDUTInfoEventArgs>(ScanedCameraDisplay_OnDutInfoReceived);
                recognizingDutInfo.OnDutInfoReceived += new EventHandler<AIRDUTInfoEventArgs>(ScanedCameraDisplay_OnDutInfoReceived);
            }
            // Intelligent readers additionally raise the DUT clear and scale arc selection events.
            IIntelligentReader autoReaderInstance = recognizerInstance.CommInstance as IIntelligentReader;
            if (autoReaderInstance != null)
            {
                autoReaderInstance.OnDutInfoClear -= new EventHandler<AIRDUTInfoEventArgs>(ScanedCameraDisplay_OnDutInfoClear);
                autoReaderInstance.OnDutInfoClear += new EventHandler<AIRDUTInfoEventArgs>(ScanedCameraDisplay_OnDutInfoClear);
                
                autoReaderInstance.OnSelectScalArcChanged -= new EventHandler<AIRSelectScalArcEventArgs>(ScanedCameraDisplay_OnSelectScalArcChanged);
                autoReaderInstance.OnSelectScalArcChanged += new EventHandler<AIRSelectScalArcEventArgs>(ScanedCameraDisplay_OnSelectScalArcChanged);
            }
        }

        /// <summary>
        /// 解除识表器事件
        /// </summary>
        private void UnRegisterRecognizer(AutoReaderViewModel readerVm)
        {
            // A reader view-model without a reader has nothing to unsubscribe.
            if (readerVm.Reader == null) return;

            //条形码接收事件
            IAIRBarcodeEvent barcodeEvent = readerVm.Reader as IAIRBarcodeEvent;
            if (barcodeEvent != null)
            {
                barcodeEvent.OnBarcodeReceived -= new EventHandler<AIRBarcodeEventArgs>(ScanedCameraDisplay_OnBarcodeReceived);
            }
            //任务接收事件
            IAIRTaskEvent taskEvent = readerVm.Reader as IAIRTaskEvent;
            if (taskEvent != null)
            {
                taskEvent.OnTaskReceived -= new EventHandler<AIRTaskEventArgs>(ScanedCameraDisplay_OnTaskReceived);
            }
            //识表器事件
            IRecognizingDutInfo recognizingDutInfo = readerVm.Reader as IRecognizingDutInfo;
            if (recognizingDutInfo != null)
            {
                recognizingDutInfo.OnDutInfoReceived -= new EventHandler<AIRDUTInfoEventArgs>(ScanedCameraDisplay_OnDutInfoReceived);
            }
            IIntelligentReader autoReaderInstance = readerVm.Reader as IIntelligentReader;
            if (autoReaderInstance != null)
            {
                autoReaderInstance.OnDutInfoClear -= new EventHandler<AIRDUTInfoEventArgs>(ScanedCameraDisplay_OnDutInfoClear);
                autoReaderInstance.OnSelectScalArcChanged -= new EventHandler<AIRSelectScalArcEventArgs>(ScanedCameraDisplay_OnSelectScalArcChanged);
            }
        }

        /// <summary>
        /// 识表器请求开始/暂停/结束校准事件
        /// </summary>
        private void ScanedCameraDisplay_OnTaskReceived(object sender, AIRTaskEventArgs e)
        {
            // Requests from readers not in AutoReaderVmList, or from readers with no panel, are
            // ignored.
            var autoReader = QueryAutoReaderByXmasCommInstance(sender);
            if (autoReader == null || autoReader.UUTPanel == null) return;

            DispatcherInvoke(() =>
            {
                if (!IsInTestProgrameWindows())
                {
                }
            });

            //如果上个动作没有执行完毕，为了防止相机自动识读得到的任务请求重复，则直接返回成功
            if (taskReceivedOperation?.Status == DispatcherOperationStatus.Executing) return;
            // While the previous queued start or stop is still executing, repeated camera requests
            // are dropped. A start request is also ignored when calibration is already running;
            // otherwise the flag is set before StartCalibration so the start is attributed to the
            // reader.
            if (e.TaskStatus == AIRTestStatus.Starting)
            {
                if (IsCalibratingStatus())
                    //如果已开始则返回
                    return;
                taskReceivedOperation = Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    //设置相机识表器任务来源触发
                    isReceiveTaskFromAutoReader = true;
                    StartCalibration();
                }));
            }
            else if (e.TaskStatus == AIRTestStatus.End)
            {
                // An end request only queues StopCalibration when calibration is actually running.
                if (IsCalibratingStatus()) //如果未开始则返回
                    taskReceivedOperation = Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        StopCalibration();
                    }));
            }
        }

        /// <summary>
        /// 识表器接收到条形码事件
        /// </summary>
        private void ScanedCameraDisplay_OnBarcodeReceived(object sender, AIRBarcodeEventArgs e)
        {
            // The barcode is routed through the normal barcode path, tagged with the currently
            // active view key, or empty if none, and with the sending reader.
            string viewName = string.Empty;
            if (!string.IsNullOrEmpty(ModuleManager.Instance.CurrentModuleActivatedViewKey))
                viewName = ModuleManager.Instance.CurrentModuleActivatedViewKey;
            // The barcode is typed as UUT data with the current maker's sub-type.
            var barCode = new BarCodeData(ScannerDataType.UUT.TypeID, MakerProvider.MakerInstance.SubDataType.SubTypeID, e.Data);
            barCode.Sender = sender;
            var message = new BarCodeMessage(viewName, barCode);
            BarCode(message);
            //设置相机识表器任务来源触发
            isReceiveTaskFromAutoReader = true;
        }

        /// <summary>
        /// 识表器识别出UUT对象事件
        /// </summary>
        private void ScanedCameraDisplay_OnDutInfoReceived(object sender, AIRDUTInfoEventArgs e)
        {
            // Rejects recognized DUT info while calibrating or when the test program window is not
            // active; canHandled carries that decision out of the dispatcher callback, and
            // IsSuccess with ResultData is the reply to the reader.
            bool canHandled = true;
            //设置相机识表器任务来源触发,控制消息窗体显示
            //DataEdit下不能自动识别
            DispatcherInvoke(() =>
            {
                if (IsCalibratingStatus() || !IsInTestProgrameWindows())
                {
                    e.IsSuccess = false;
                    e.ResultData = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_ENSUREFOCUSONCALIBRATIONPANEL");
                    canHandled = false;
                }
            });
            if (!canHandled) return;

            // A missing payload is answered with an invalid-parameter message.
            AutoReaderDutInfo uutInfo = e.Data;
            if (uutInfo == null)
            {
                e.IsSuccess = false;
                e.ResultData = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_INVALIDPARAMETER");
                return;
            }

            isReceiveTaskFromAutoReader = true;

            //根据UUTID创建UUT
            //修改当前界面数据并保存数据库
            var uut = CreateUUT(uutInfo.UUTID);
            // CreateUUT loads the UUT by the recognized ID or creates a new one, and the
            // recognized fields are then copied onto it.
            ConvertAutoReaderDutInfoToUUT(uutInfo, uut);
            var errKey = string.Empty;
            ObservableCollection<string> errMsgs;
            // Three gates in order: field validation, database uniqueness, then save. On a
            // uniqueness failure the error key switches to the uniqueness message; on a save
            // failure a database error is appended to errMsgs.
            if (IsUUTValid(uut, out errKey, out errMsgs))
            {
                if (UUTDAO.IsUniqueCheck(uut, out errMsgs))
                {
                    if (SaveUUT(uut))
                    {
                        //更新SN到注册表
                        UpdateSerialNumber(uut);
                        // SetUUT is queued on the UI thread without waiting, so the reply below is
                        // built before the panel is updated.
                        DispatcherBeginInvoke(new Action(() =>
                        {
                            //相机自动识别
                            SetUUT(sender, uut, false, true); 
                        }));
                    }
                    else
                    {
                        errMsgs.Add(LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_DATABASEERROR"));
                    }
                }
                else
                {
                    errKey = "LANG_AUTOMATICCOLLECTION_UNIQUEERROR";
                }
            }

            // The reply text is the localized errKey text followed by every message joined with a
            // full-width comma.
            if (errMsgs?.Count > 0)
            {
                e.IsSuccess = false;
                e.ResultData = LanguageHelper.Instance.GetString(errKey) + string.Join("，", errMsgs);
            }
            else
            {
                // On success the reader receives DUT info rebuilt from the saved UUT, so it
                // reflects what was actually stored.
                e.IsSuccess = true;
                //返回Dut信息给识读表
                e.ResultData = BuildAutoReaderDutInfo(UUTBaseInfo.CreateInstance(uut));
            }
        }

        /// <summary>
        /// 清除DutInfo信息
        /// 与DataEdit的界面信息对齐
        /// </summary>
        private void ScanedCameraDisplay_OnDutInfoClear(object sender, AIRDUTInfoEventArgs e)
        {
            //支持工位的三代智瞳，DutInfo信息设置在工位ViewModel内部
            if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
            {
                // In station mode the station view-models own the DUT info, so the clear is
                // acknowledged without touching any panel here.
                e.IsSuccess = true;
                return;
            }

            // A clear is refused when this view is not the active one or the save panel is open.
            if (View != ModuleManager.Instance.CurrentModuleActivatedViewKey || IsSavePanelOpening)
            {
                e.IsSuccess = false;
                return;
            }

            // Removal is queued on the UI thread and success is reported without waiting for it.
            DispatcherBeginInvoke(new Action(() =>
            {
                //删除Dut
                RemoveAutoReaderCurrentUUTPanel(sender);
            }));
            e.IsSuccess = true;
        }

        /// <summary>
        /// 相机户外表同步
        /// </summary>
        private void ScanedCameraDisplay_OnSelectScalArcChanged(object sender, AIRSelectScalArcEventArgs e)
        {
            // The scale arc index from the camera is written while IsSetScalArcIndex is false, and
            // the flag is set back to true afterwards; unknown readers are answered with failure.
            var autoReader = QueryAutoReaderByXmasCommInstance(sender);
            if (autoReader != null)
            {
                autoReader.IsSetScalArcIndex = false;
                autoReader.SelectScalArcIndex = e.Data;
                autoReader.IsSetScalArcIndex = true;
                e.IsSuccess = true;
            }
            else
            {
                e.IsSuccess = false;
            }
        }
        #endregion

        #region 其他方法

        /// <summary>
        /// 自动识读表集合发现变化，设置识读表容器的宽度
        /// </summary>
        protected virtual void AutoReaderVmList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset of readers recomputes every reader's panel width.
            SetAutoReaderPanelWidth();
        }
        protected virtual int GetUUTTestDataPanelWidth()
        {
            // Width reserved for the test data area beside a single reader; subclasses can
            // override it.
            return 460;
        }
        /// <summary>
        /// 设置识读表容器宽度
        /// </summary>
        public void SetAutoReaderPanelWidth()
        {
            // Before the view window exists there is nothing to size.
            if (MyViewWindow == null) return;
            //默认宽度
            int width = 425;
            // With no readers, every width stays untouched. Example for WindowWidth 1920 with
            // three readers: automatic gives (1920 - 408 + 16) / 3 = 509 by integer division,
            // manual gives (1920 - 48) / 3 = 624; both then subtract 5, giving 504 and 619. A
            // single automatic reader gets 1920 - 408 = 1512, minus 460, which is 1052.
            if (AutoReaderVmList.Count > 0)
            {
                if (IsAutomatic)
                    width = (WindowWidth - 408 + 8 * (AutoReaderVmList.Count - 1)) / AutoReaderVmList.Count;
                else
                    width = (WindowWidth - 48) / AutoReaderVmList.Count;

                if (AutoReaderVmList.Count == 1)
                {
                    //单表减去左侧测试数据区域的宽度
                    width = width - GetUUTTestDataPanelWidth();
                }
                else
                {
                    //其他的，减去间隙，暂时是5，在xaml中可调整以期效果最佳
                    width = width - 5;
                }

                // With several readers each panel shows only the extend button; a single reader
                // shows neither button.
                foreach (var adjustableReader in AutoReaderVmList)
                {
                    adjustableReader.PanelWidth = width;
                    if (AutoReaderVmList.Count > 1)
                    {
                        adjustableReader.IsShowShrinkUUTTestPanelButton = false;
                        adjustableReader.IsShowExtendUUTTestPanelButton = true;
                    }
                    else
                    {
                        adjustableReader.IsShowShrinkUUTTestPanelButton = false;
                        adjustableReader.IsShowExtendUUTTestPanelButton = false;
                    }
                }
            }

        }

        /// <summary>
        /// 移除当前自动读取容器的Dut信息
        /// </summary>
        /// <param name="xmasCommInstance"></param>
        public bool RemoveAutoReaderCurrentUUTPanel(object xmasCommInstance)
        {
            // The overload below returns false when no reader matches the comm instance.
            AutoReaderViewModel autoReader = QueryAutoReaderByXmasCommInstance(xmasCommInstance);
            return RemoveAutoReaderCurrentUUTPanel(autoReader);
        }

        /// <summary>
        /// 移除当前自动读取容器的Dut信息
        /// </summary>
        /// <param name="autoReader"></param>
        public bool RemoveAutoReaderCurrentUUTPanel(AutoReaderViewModel autoReader)
        {
            if (autoReader == null)
            {
                return false;
            }
            else
            {
                // Returns true even when the reader had no panel; only a null reader yields false.
                if (autoReader.UUTPanel != null)
                {
                    //从集合中移除
                    UUTTestPanels.Remove(autoReader.UUTPanel);
                    // The panel is removed from the shared collection and detached from the
                    // reader, then the camera focus mark is cleared.
                    autoReader.UUTPanel = null;
                    //清除相机对焦标记
                    autoReader.ClearRecognizeFocus();
                }
                return true;
            }
        }

        /// <summary>
        /// 替换识别出的新UUT信息到当前识读表容器中
        /// </summary>
        /// <param name="existAutoReader">替换源</param>
        /// <returns></returns>
        public bool ReplaceAutoReaderUUTPanel(AutoReaderViewModel autoReader, AutoReaderViewModel existAutoReader, bool setMeterInfo = true)
        {
            // Returns false only when either reader is null; otherwise the swap always succeeds.
            bool ret = false;
            if (autoReader == null || existAutoReader == null) return ret;

            // The existing reader's panel moves to autoReader, leaving the existing reader without
            // a panel; its meter info is refreshed on a background task.
            var tempUUTPanel = existAutoReader.UUTPanel;
            existAutoReader.UUTPanel = null;
            //异步释放表信息，加快速度
            Task.Factory.StartNew(() => existAutoReader.SetMeterInfo());
            // autoReader's old panel must be removed from UUTTestPanels before its reference is
            // overwritten on the next line.
            UUTTestPanels.Remove(autoReader.UUTPanel);

            autoReader.UUTPanel = tempUUTPanel;
            if (setMeterInfo)
            {
                //异步设置表信息，加快速度
                Task.Factory.StartNew(() => autoReader.SetMeterInfo());
            }

            ret = true;
            return ret;
        }

        /// <summary>
        /// 根据识表器实例获取识读表模型
        /// </summary>
        /// <param name="xmasCommInstance"></param>
        /// <returns></returns>
        public AutoReaderViewModel QueryAutoReaderByXmasCommInstance(object xmasCommInstance)
        {
            // Matches by reference equality against the reader's device comm instance, the sender
            // of reader events; view-models with no reader never match.
            return AutoReaderVmList.FirstOrDefault(t => t.Reader != null && t.Reader.DeviceCommInstance == xmasCommInstance);
        }

        /// <summary>
        /// 根据UUTPanel从查询AutoReader
        /// </summary>
        /// <param name="uutPanel"></param>
        /// <returns></returns>
        public AutoReaderViewModel QueryAutoReaderByUUTPanel(UUTTestPanelViewModelBase uutPanel)
        {
            // Passing null returns the first reader that has no panel.
            return AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == uutPanel);
        }

        /// <summary>
        /// 查询未设置的读表容器实例
        /// </summary>
        public AutoReaderViewModel QueryNullUUTAutoReader()
        {
            // Prefers a reader without a panel, otherwise reuses the last one; returns null only
            // when the list is empty.
            var query = AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == null);
            if (query == null)
            {
                //未查询到时，则获取并返回最后一个读表容器实例
                query = AutoReaderVmList.LastOrDefault();
            }
            return query;
        }

        /// <summary>
        /// 将当前识别出的UUT信息设置到识读表容器
        /// 识读表容器：直接设置最后创建的UUT测试区域
        /// </summary>
        public void SetAutoReaderUUTInfo(object xmasCommInstance, bool setMeterInfo = true)
        {
            var autoReader = QueryAutoReaderByXmasCommInstance(xmasCommInstance);
            SetAutoReaderUUTInfo(autoReader, setMeterInfo);
        }


        /// <summary>
        /// 将当前识别出的UUT信息设置到识读表容器
        /// 识读表容器：直接设置最后创建的UUT测试区域
        /// </summary>
        public void SetAutoReaderUUTInfo(AutoReaderViewModel autoReader, bool setMeterInfo = true)
        {
            // A null reader, for example an unmatched comm instance, is ignored.
            if (autoReader != null)
            {
                //将最后UUT实例关联到相机容器
                autoReader.UUTPanel = UUTTestPanels.LastOrDefault();

                if (setMeterInfo)
                {
                    //异步设置表信息，加快速度
                    Task.Factory.StartNew(() => autoReader.SetMeterInfo());
                }
            }
        }

        /// <summary>
        /// 设置智瞳相机为预览模式
        /// </summary>
        /// <param name="recognizers"></param>
        protected void SetAutoReaderToPrveiewMode(IEnumerable<IInstrumentRecognizer> recognizers)
        {
            SetAutoReaderReadingMode(recognizers, ReadingModeOfIntelligentRecognizer.Preview);
        }

        /// <summary>
        /// 设置智瞳相机为分析模式
        /// </summary>
        /// <param name="recognizers"></param>
        protected void SetAutoReaderToAnalysisMode(IEnumerable<IInstrumentRecognizer> recognizers)
        {
            SetAutoReaderReadingMode(recognizers, ReadingModeOfIntelligentRecognizer.Analysis);
        }


        /// <summary>
        /// 设置智瞳相机为相应的工作模式
        /// </summary>
        /// <param name="recognizers"></param>
        private void SetAutoReaderReadingMode(IEnumerable<IInstrumentRecognizer> recognizers, ReadingModeOfIntelligentRecognizer readingMode)
        {
            // A null sequence is ignored, and recognizers that are not intelligent readers are
            // skipped.
            if (recognizers == null) return;
            foreach (var item in recognizers)
            {
                IIntelligentReader intelligentRecognizer = item as IIntelligentReader;
                if (intelligentRecognizer != null)
                {
                    intelligentRecognizer.ReadingMode = readingMode;
                }
            }
        }

        /// <summary>
        /// 创建UUT
        /// </summary>
        /// <param name="uutID"></param>
        /// <returns></returns>
        private UUT CreateUUT(string uutID)
        {
            // An empty ID, or an ID not found in the database, yields a new UUT seeded with the
            // configuration's current classification and type; InitializeUUT runs only when the
            // UUT reports IsNew.
            UUT uut = null;
            if (!string.IsNullOrEmpty(uutID))
            {
                uut = UUTDAO.GetDataByUUTID(uutID);
            }
            if (uut == null)
            {
                uut = new UUT()
                {
                    CurrentUUTClassification = TestConfiguration.Configuration.CurrentUUTClassification,
                    CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType
                };
            }
            if (uut.IsNew)
            {
                InitializeUUT(uut);
            }
            return uut;
        }
        #endregion
    }
}
