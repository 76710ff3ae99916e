/*
 * Builds and tears down one communication instance per communication-line and device key, verifies
 * the DUT panels against those instances, then polls temperatures from them into the panels.
 * InitCommInstanceDictionary fills CommInstanceDictionary and hands each panel its shared
 * instance. AutoScanConfigurableDevices(bool) calls it through DispatcherInvoke, verifies each
 * key's panels on their own task from a background thread, and waits until no panel is still
 * verifying. ReadingCommunicableDevicesData starts one long-running polling task per dictionary
 * entry, feeding only panels that passed verification. StopCommunicableDevicesData cancels those
 * tasks through the shared _cts and _deviceTasks, and the remaining members manage communication
 * lines and calibration-mode flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase
    {
        /// <summary>
        /// Cancellation source shared by every polling task of the current reading session;
        /// StopCommunicableDevicesData cancels, disposes and nulls it, and its null check there
        /// tells whether a session is running.
        /// </summary>
        private System.Threading.CancellationTokenSource _cts;
        /// <summary>
        /// 读取通讯的设备数据
        /// </summary>
        public void ReadingCommunicableDevicesData()
        {
            // A fresh source per call is assigned over any previous one, so Stop reaches through
            // _cts only the tasks started by the latest call.
            _cts = new System.Threading.CancellationTokenSource();
            var token = _cts.Token;
            foreach (var commInstance in CommInstanceDictionary)
            {
                var testPanels = DUTTestPanelList.Where(c => c.CommInstanceKey.CommLineNo == commInstance.Key.CommLineNo && c.CommInstanceKey.DevicePrimaryKey == commInstance.Key.DevicePrimaryKey && c.VerifyPassed.HasValue && c.VerifyPassed.Value).ToList();
                // LongRunning asks the scheduler for a dedicated thread, since the loop blocks
                // with Thread.Sleep for the whole session; passing the token also keeps the task
                // from starting if cancellation came first.
                var task = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // A multichannel thermometer is read once per panel on that panel's
                        // Channel; any other ITemperatureGauge has a single reading, fetched anew
                        // for each panel. An instance of neither kind gets a task that ends at
                        // once.
                        if (commInstance.Value is Cal2.Device.Interfaces.Temperatures.Function.IMultichannelThermometer)
                        {
                            var multichannelThermometer = commInstance.Value as Cal2.Device.Interfaces.Temperatures.Function.IMultichannelThermometer;
                            // Cancellation is only checked between full passes: each panel read is
                            // followed by a 500 ms sleep, so with four panels one pass lasts at
                            // least two seconds before the token is looked at again.
                            while (!token.IsCancellationRequested)
                            {
                                for (int i = 0; i < testPanels.Count; i++)
                                {
                                    testPanels[i].CurrentTemperature = multichannelThermometer.GetTemperature(testPanels[i].Channel);
                                    // IsNewData is only raised here, for a non-empty reading; an
                                    // empty reading still overwrites CurrentTemperature but leaves
                                    // the flag as it was.
                                    if (!testPanels[i].CurrentTemperature.IsEmpty()) testPanels[i].IsNewData = true;
                                    System.Threading.Thread.Sleep(500);
                                }
                            }
                        }
                        else if(commInstance.Value is Cal2.Device.Interfaces.Temperatures.ITemperatureGauge)
                        {
                            var templateGauge = commInstance.Value as Cal2.Device.Interfaces.Temperatures.ITemperatureGauge;

                            while (!token.IsCancellationRequested)
                            {
                                for (int i = 0; i < testPanels.Count; i++)
                                {
                                    testPanels[i].CurrentTemperature = templateGauge.GetTemperature();
                                    if (!testPanels[i].CurrentTemperature.IsEmpty()) testPanels[i].IsNewData = true;
                                    System.Threading.Thread.Sleep(500);
                                }
                            }
                        }

                    }
                    catch { }
                }, token, System.Threading.Tasks.TaskCreationOptions.LongRunning, TaskScheduler.Default);
                // Kept so StopCommunicableDevicesData can wait on all tasks of the session.
                _deviceTasks.Add(task);
            }
        }

        /// <summary>
        /// 停止通讯设备数据
        /// </summary>
        public void StopCommunicableDevicesData()
        {
            // Stopping twice, or before any reading started, does nothing.
            if (_cts != null && !_cts.IsCancellationRequested)
            {
                _cts.Cancel();
                // Waits at most 200 ms for all tasks together; a task still inside its per-panel
                // sleeps finishes its current pass after this returns, and the list is cleared
                // regardless.
                Task.WaitAll(_deviceTasks.ToArray(), 200);
                _deviceTasks.Clear();
                _cts.Dispose();
                _cts = null;
            }
        }

        #region CommInstance

        /// <summary>
        /// 初始化CommInstanceDictionary
        /// </summary>
        protected virtual void InitCommInstanceDictionary()
        {
            // The first call only creates the dictionary; each later call closes online devices,
            // disposes every non-null instance and empties it, so panels receive newly created
            // instances.
            if (CommInstanceDictionary == null)
            {
                CommInstanceDictionary = new Dictionary<CommInstanceKey, Device.Interfaces.Base.ISolutionDevice>();
            }
            else
            {
                foreach (var itm in CommInstanceDictionary)
                {
                    if (itm.Value == null)
                    {
                        continue;
                    }
                    if (itm.Value.Online)
                        itm.Value.Close();
                    itm.Value.Dispose();
                }
                CommInstanceDictionary.Clear();
            }

            foreach (var uutPanel in DUTTestPanelList)
            {
                // Panels with no device, an unknown device or no communication line get no
                // instance, and their CommInstance is not touched here.
                if (uutPanel == null || uutPanel.CommunicableDUTDevice == null || uutPanel.CommunicableDUTDevice.IsUnknownDevice || uutPanel.CommunicationLine == null)
                {
                    continue;
                }

                // Panels that share a CommInstanceKey share one instance: the first such panel
                // creates and initializes it, and later ones are handed the dictionary's entry.
                var hasCommInstance = CommInstanceDictionary.Any(t => t.Key.Equals(uutPanel.CommInstanceKey));

                if (!hasCommInstance)
                {
                    var commInstance = uutPanel.CreateCommInstance();
                    // When CreateCommInstance gives null, nothing is stored, so a later panel with
                    // the same key tries to create its own.
                    if (commInstance != null)
                    {
                        commInstance.InitializeCommunication(uutPanel.CommunicationLine.GetCommunicationConfiguration);
                        CommInstanceDictionary.Add(uutPanel.CommInstanceKey, commInstance);
                        uutPanel.CommInstance = commInstance;
                    }
                }
                else
                {
                    var commInstance = CommInstanceDictionary.Where(t => t.Key.Equals(uutPanel.CommInstanceKey)).FirstOrDefault();
                    uutPanel.CommInstance = commInstance.Value;
                }
            }
        }

        /// <summary>
        /// 释放CommInstances
        /// </summary>
        protected virtual void DisposeCommInstances()
        {
            // Closes and disposes the instances but, unlike InitCommInstanceDictionary, leaves the
            // entries in the dictionary.
            if (CommInstanceDictionary == null) return;
            foreach (var itm in CommInstanceDictionary)
            {
                if (itm.Value == null)
                {
                    continue;
                }
                if (itm.Value.Online)
                    itm.Value.Close();
                itm.Value.Dispose();
            }
        }

        /// <summary>
        /// 配置通讯参数
        /// 打开配置
        /// </summary>
        protected virtual void CommunicationSetting()
        {
            IsOpenCommSettingPanel = true;
        }

        /// <summary>
        /// 配置通讯参数
        /// 关闭配置并保存
        /// </summary>
        protected virtual void SaveCommunicationConfig()
        {
            foreach (var item in DUTTestPanelList)
            {
                // Only panels with a configured device write their line number, device key and
                // channel back to UUTInfo; a panel without a line stores a null line number.
                if (item.CommunicableDUTDevice == null) continue;
                item.UUTInfo.CommunicationLineNo = item.CommunicationLine?.No.ToString();
                item.UUTInfo.CommunicableDUTDevicePrimaryKey = item.CommunicableDUTDevice?.PrimaryKey;
                item.UUTInfo.Channel = item.ChannelStr;
            }

            // The settings panel stays open when RefreshCalTaskStatus returns false.
            if (RefreshCalTaskStatus())
            {
                IsOpenCommSettingPanel = false;
            }
        }

        /// <summary>
        /// 自动检索设备
        /// </summary>
        protected virtual void AutoScanConfigurableDevices()
        {
            AutoScanConfigurableDevices(true);
        }

        /// <summary>
        /// 设备型号应用到其它被检
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void SetDeviceModeToOtherTestPanel(object obj)
        {
            // Once the user confirms, every panel, including the one that raised the command,
            // receives this same device object.
            var communicableDevice = obj as Wpf.ModuleBase.Configuration.CommunicableDUTDeviceInfo;
            if (obj == null) return;
            var result = ModuleBase.ACalMessageBox.ShowQuestion("是否将当前设备型号应用到其它被检？");
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                DUTTestPanelList.ToList().ForEach(t =>
                {
                    t.CommunicableDUTDevice = communicableDevice;
                });
            }
        }

        /// <summary>
        /// 通讯线管理
        /// </summary>
        protected virtual void CommunicationLinesManagement()
        {
            try
            {
                var subVm = new TestSolutions.ViewModels.CommunicationLineManagementViewModel(this.CurrentSetPoint.SubscribedTestSolution.CommunicationLines);
                var result = _uiVisualizer.ShowDialog(subVm.View, subVm, this);
                if (result.HasValue && result.Value)
                {
                    //选中的线且在界面有通讯设备被配置的线
                    CurrentSetPoint.SubscribedTestSolution.CommunicationLines = subVm.CommunicationLineList;
                    // Only checked lines are offered, and a blank CommunicationLine is inserted at
                    // index 0, so real lines start at index 1.
                    CommunicationLines = new System.Collections.ObjectModel.ObservableCollection<Device.Base.Communications.CommunicationLine>(subVm.CommunicationLineList.Where(t => t.IsChecked));
                    CommunicationLines.Insert(0, new Device.Base.Communications.CommunicationLine());
                    //更新配置文件
                    var sub = DataAccess.Config.TestSolutionSubScriptionDAO.GetTestSolutionSubScription(this.CurrentSetPoint.SubscribedTestSolution.SubScriptionID);
                    if (sub != null)
                    {
                        sub.SolutionDeviceConfigXML = CurrentSetPoint.SubscribedTestSolution.SolutionDeviceConfigXML;
                        // The rebuilt reference XML is stored both on the subscribed solution and
                        // on the saved subscription record.
                        sub.ReferenceConfigXML = CurrentSetPoint.SubscribedTestSolution.ReferenceConfigXML = CurrentSetPoint.SubscribedTestSolution.BuildReferenceConfigXML();
                        sub.UpdateDate = DateTime.Now;
                        sub.Operator = "";
                        var app = System.Windows.Application.Current as ModuleBase.IApp;
                        sub.Operator = app.LoginUser;
                        DataAccess.Config.TestSolutionSubScriptionDAO.Save(sub);
                    }
                    //更新绑定
                    var index = 1;
                    this.DUTTestPanelList.ToList().ForEach(t =>
                    {
                        if (t.CommunicableDUTDevice != null && !t.CommunicableDUTDevice.IsUnknownDevice)
                        {
                            if (index < CommunicationLines.Count)
                            {
                                t.CommunicationLine = CommunicationLines[index];
                                index++;
                            }
                            else
                            {
                                t.CommunicationLine = CommunicationLines.LastOrDefault();
                            }
                        }
                    });
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is reported here; steps already done, such as saving the
                // subscription, stay in effect.
                ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 校验所有通讯设备
        /// </summary>
        /// <param name="isShowMsg">是否提示信息</param>
        /// <returns>true-所有设备通讯正常</returns>
        protected virtual bool AutoScanConfigurableDevices(bool isShowMsg)
        {
            // Rebuilding the instances runs through DispatcherInvoke, while verification runs on a
            // background thread so this callback returns without waiting for devices.
            DispatcherInvoke(() =>
            {
                //初始化
                this.InitCommInstanceDictionary();

                System.Threading.Thread trd = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        this.IsAutoVerifyingCommunication = true;
                        //执行校验
                        List<Task> tasks = new List<Task>();
                        foreach (var commInstance in CommInstanceDictionary)
                        {
                            // Unlike the reading session, every panel of the key is verified,
                            // whatever its earlier VerifyPassed.
                            var testPanels = DUTTestPanelList.Where(c => c.CommInstanceKey.CommLineNo == commInstance.Key.CommLineNo && c.CommInstanceKey.DevicePrimaryKey == commInstance.Key.DevicePrimaryKey).ToList();
                            tasks.Add(Task.Factory.StartNew(() =>
                            {
                                testPanels.ForEach(t => t.VerifyCommunication(false));
                            }));

                            // Key groups are started 100 ms apart; panels within one group are
                            // verified one after another on that group's task.
                            System.Threading.Thread.Sleep(100);
                        }

                        // The summary below needs every group finished, so this background thread
                        // blocks until all tasks end.
                        Task.WaitAll(tasks.ToArray());
                        if (isShowMsg)
                        {
                            //提示信息
                            var unSuccessInfo = string.Join("，", DUTTestPanelList.Where(t => t.CommunicableDUTDevice != null && (!t.VerifyPassed.HasValue || !t.VerifyPassed.Value)).Select(x => x.UUTInfo.BindingSequenceNumber));
                            // Lists the binding sequence numbers of panels with a device whose
                            // verification did not pass, joined with a full-width comma, e.g. 3，7.
                            if (!string.IsNullOrEmpty(unSuccessInfo))
                            {
                                ModuleBase.ACalMessageBox.ShowInfo(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), string.Format("{0}{1}", unSuccessInfo, ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED")));
                            }
                            else
                            {
                                ModuleBase.ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        // Cleared in finally so the flag drops even when verification or the
                        // message throws.
                        this.IsAutoVerifyingCommunication = false;
                    }
                }));
                trd.IsBackground = true;
                trd.Start();
            });

            //检测
            while (IsContinueRunningTask())
            {
                // Polls every 100 ms until no panel reports VerifyingCommunication or
                // IsContinueRunningTask turns false; the result then requires VerifyPassed true on
                // every panel with a device, and is true when no panel has one.
                System.Threading.Thread.Sleep(100);
                if (!this.DUTTestPanelList.Any(t => t.VerifyingCommunication)) break;
            };

            //检测是否通讯正常
            return this.DUTTestPanelList.Where(t => t.CommunicableDUTDevice != null).All(t => t.VerifyPassed.HasValue && t.VerifyPassed.Value);
        }


        #endregion CommInstance




        #region Property
        /// <summary>
        /// 试验数据类型
        /// </summary>
        public TestDataType tdType
        {
            get
            {
                // AsLeft only for an as-left calibration task; with no task, or any other task,
                // data is treated as AsFound.
                return this.CalibrationTask != null && this.CalibrationTask.IsAsLeftCalibration ? TestDataType.AsLeft : TestDataType.AsFound;
            }
        }


        private bool _IsCalibrationMode;
        /// <summary>
        /// 是否处于校准模式
        /// </summary>
        public bool IsCalibrationMode
        {
            get
            {
                return _IsCalibrationMode;
            }
            set
            {
                SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode");
            }
        }

        /// <summary>
        /// 是否显示原始数据（校准前数据）
        /// </summary>
        public bool IsShowWithOriginalData
        {
            get
            {
                return _IsShowWithOriginalData;
            }
            set
            {
                SetPropertyValue(ref _IsShowWithOriginalData, value, "IsShowWithOriginalData");
            }
        }

        /// <summary>
        /// 数据源切换按钮是否显示（工作标准切换和经传原始数据切换）
        /// </summary>
        public virtual bool IsVisibleSourceDataModeButton
        {
            get
            {
                // The base class never shows the source-switch button; derived programs override
                // this getter.
                return false;
            }
        }

        #endregion




    }
}
