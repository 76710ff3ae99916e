/*
 * Prepares and clears the per-panel collected-data containers for a temperature calibration point,
 * sets up the calibration strategy, and records the run's process history. Process history goes
 * two ways. The Create…ProcessInfo builders stamp entries with the current set point, program
 * status, direction and group, and AddProcessInfo appends them to CalibrationTaskLog.
 * AddProcessRecordInfo instead sets CurrentCalibrateProcessInfo, formats it as text and queues it
 * on the shared _logQueue, which WriteLogToFile drains under _logWriteLock into a per-set-point
 * file. CurrentSetPoint, CurrentCalibrationItem and CalibrationTask must be set before these paths
 * run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;

using Cal2.Core;
using Cal2.Metro;
using Cal2.UserPlugin;
using Cal2.DomainModel;
using Cal2.Dongles.Client;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Helpers;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.Helper;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;

using System.Data.Entity;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using ACalAPIService.DtoConverters;
using Selbera.ACal.Dto;
using Selbera.DynamicDataDisplay;
using Cal2.DomainModel.TestConfiguration;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Core.Extensions;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 温度测试测试方案视图模型基类
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// 初始化采集数据
        /// </summary>
        /// <param name="point">校准点</param>
        public virtual void InitCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            //采集次数从配置中获取
            DispatcherInvoke(() =>
            {
                // All is used here only to visit every panel: the lambda always returns true, so
                // no panel is skipped. Each reference panel gets a fresh CollectionDataMuster
                // sized by the item's Cycles, e.g. Cycles = 5 gives five slots per panel. The
                // whole rebuild runs inside DispatcherInvoke together with the other panel
                // updates.
                StdTestPanelList.All(t =>
                {
                    t.CollectDataList = new CollectionDataMuster(t, CurrentCalibrationItem.Cycles);
                    return true;
                });
                CoolTestDataPanel.CollectDataList = new CollectionDataMuster(CoolTestDataPanel, CurrentCalibrationItem.Cycles);

                // The second reference panel is rebuilt only while it is shown; otherwise its
                // previous list is left as it is.
                if (IsShowSecondReference)
                {
                    StandardTestDataPanel2.CollectDataList = new CollectionDataMuster(StandardTestDataPanel2, CurrentCalibrationItem.Cycles);
                }

                // At switch points each DUT panel holds one CollectionDataSwitch per cycle instead
                // of readings, so its list is refilled entry by entry rather than replaced with a
                // new CollectionDataMuster.
                if (point is TemperatureSwitchCalPointInfo)		//如果当前校验点是Switch项
                {
                    DUTTestPanelList.All(t =>
                    {
                        // The existing list is emptied and refilled, numbered from 1: Cycles = 3
                        // adds switch entries 1, 2 and 3. DataCount is then set to the same count,
                        // and the switch action flag and status are reset so the previous point's
                        // switch state does not carry over.
                        t.CollectDataList.Clear();
                        for (int i = 0; i < CurrentCalibrationItem.Cycles; i++)
                        {
                            t.CollectDataList.Add(new CollectionDataSwitch(t, i + 1));
                        }

                        t.SwitchValue = new CollectionDataBase(t, 1);
                        t.CollectDataList.DataCount = CurrentCalibrationItem.Cycles;

                        t.IsSwitchAction = false;
                        t.SwitchStatus = SwitchStatus.Unknown;
                        return true;
                    });
                }
                else
                {
                    foreach (var item in DUTTestPanelList)
                    {
                        item.CollectDataList = new CollectionDataMuster(item, CurrentCalibrationItem.Cycles);
                        // Panels that estimate their reading start every slot with the calibration
                        // point's temperature as its TemperatureValue; other panels start with
                        // empty slots.
                        if (item.UUTInfo.IsNeedEstimateReading)
                        {
                            item.CollectDataList.ForEach(t => t.TemperatureValue = point.BindingCalPointTemperature);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 初始化采集数据
        /// </summary>
        /// <param name="point">校准点</param>
        /// <param name="cycles">校验次数</param>
        public virtual void InitCollectData(GeneralTemperatureTaskCalPointInfo point, int cycles)
        {
            //采集次数从配置中获取
            DispatcherInvoke(() =>
            {
                // Performs the same rebuild as the other overload, but sized by the caller's
                // cycles and without the switch branch or estimated readings. As a result, DUT
                // panels get ordinary reading slots here even at a switch point.
                StdTestPanelList.All(t =>
                {
                    t.CollectDataList = new CollectionDataMuster(t, cycles);
                    return true;
                });
                CoolTestDataPanel.CollectDataList = new CollectionDataMuster(CoolTestDataPanel, cycles);

                if (IsShowSecondReference)
                {
                    StandardTestDataPanel2.CollectDataList = new CollectionDataMuster(StandardTestDataPanel2, cycles);
                }

                foreach (var item in DUTTestPanelList)
                {
                    item.CollectDataList = new CollectionDataMuster(item, cycles);
                }
            });
        }
        /// <summary>
        /// 清除采集数据
        /// </summary>
        /// <param name="point"></param>
        private void ClearCollectData(GeneralTemperatureTaskCalPointInfo point)
        {
            // Unlike InitCollectData, this empties each existing data entry in place and keeps the
            // list sizes. Each panel list is copied with ToList and its panels are cleared in
            // parallel. Null panel lists, null CollectDataList values, and a null cooling or
            // second reference panel are all skipped.
            StdTestPanelList?.ToList().AsParallel().ForAll(t => t.CollectDataList?.ForEach(data => data.Clear()));
            DUTTestPanelList?.ToList().AsParallel().ForAll(t => t.CollectDataList?.ForEach(data => data.Clear()));

            CoolTestDataPanel?.CollectDataList?.ForEach(data => data.Clear());
            StandardTestDataPanel2?.CollectDataList?.ForEach(data => data.Clear());
        }

        /// <summary>
        /// 初始化/更新校准策略
        /// </summary>
        public void InitialCalibrationStrategy()
        {
            // A strategy already set on the task is kept untouched, including its solution values.
            // Only a missing one is loaded, from the local strategy file or from the built-in
            // defaults when that file does not exist, and is then overlaid with the solution's
            // profile values.
            string strategyFile = Cal2FileSystem.Instance.TemperatureCalibrationStrategyConfigFile;
            //没有设置才用全局方案; 此设定在TestTask消息处理中通过赋值初始化
            if (CalibrationTask.CalStrategySettings == null)
            {
                CalibrationTask.CalStrategySettings = File.Exists(strategyFile) ? NewTemperatureCalStrategyViewModel.ReadLocalStrategySettings() : TemperatureCalStrategySettings.DefaultStrategySettings;
                ApplySolutionConfigToCalStrategy();
            }
        }

        /// <summary>
        /// 应用方案附加属性到校准策略
        /// </summary>
        public void ApplySolutionConfigToCalStrategy()
        {
            // With no strategy nothing is applied. OperationAfterTestFinished becomes
            // KeepStability when the profile asks to keep controlling temperature after the task
            // stops, and Stop otherwise.
            if (CalibrationTask.CalStrategySettings != null)
            {
                //应用温度策略方案附加属性上的配置值到校准策略上
                CalibrationTask.CalStrategySettings.OperationAfterTestFinished = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsContinueControlTemperatureAfterTaskStop ? TemperatureCalStrategyOperationAfterTestFinished.KeepStability : TemperatureCalStrategyOperationAfterTestFinished.Stop;
                CalibrationTask.CalStrategySettings.IsEnableAutoSecondControlTemperature = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.IsEnableAutoSecondControlTemperature;
                CalibrationTask.CalStrategySettings.AutoSecondControlTemperatureLimitValue = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.AutoSecondControlTemperatureLimitValue.Value;
                // The two stability timings are optional in the profile; when either is null, the
                // strategy keeps the value it was loaded with.
                if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.WaitingTimeBeforeJudgeReferenceStability != null)
                    CalibrationTask.CalStrategySettings.WaitingTimeBeforeJudgeReferenceStability = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.WaitingTimeBeforeJudgeReferenceStability.Value;
                if (CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.JudgeReferenceStabilityDurationTimeLimit != null)
                    CalibrationTask.CalStrategySettings.JudgeReferenceStabilityDurationTimeLimit = CurrentSetPoint.SubscribedTestSolution.TemperatureSolutionOtherProfile.JudgeReferenceStabilityDurationTimeLimit.Value;
            }
        }

        /// <summary>
        /// Header of the task log that AddProcessInfo appends entries to; while it is null,
        /// AddProcessInfo does nothing.
        /// </summary>
        private TemperatureTaskLogHeader _CalibrationTaskLog;
        /// <summary>
        /// 校准任务日志头部
        /// </summary>
        public TemperatureTaskLogHeader CalibrationTaskLog
        {
            get { return _CalibrationTaskLog; }
            set { SetPropertyValue(ref _CalibrationTaskLog, value, () => CalibrationTaskLog); }
        }
        /// <summary>
        /// View model whose RefreshLogs is called after each process record is queued for the file.
        /// </summary>
        private TemperatureTaskCalProcessLogsViewModel _LogViewModel;
        /// <summary>
        /// 日志显示对象
        /// </summary>
        public TemperatureTaskCalProcessLogsViewModel LogViewModel
        {
            get { return _LogViewModel; }
            set { SetPropertyValue(ref _LogViewModel, value, () => LogViewModel); }
        }
        /// <summary>
        /// Most recent record from AddProcessRecordInfo. Its state type and time drive the repeat
        /// check there, and GetCalProcessLogInfo formats it into text.
        /// </summary>
        private CalibrateProcessInfo _CurrentCalibrateProcessInfo;
        /// <summary>
        /// 当前校准过程日志信息
        /// </summary>
        public CalibrateProcessInfo CurrentCalibrateProcessInfo
        {
            get { return _CurrentCalibrateProcessInfo; }
            set { SetPropertyValue(ref _CurrentCalibrateProcessInfo, value, () => CurrentCalibrateProcessInfo); }
        }
        private string _CalProcessLogInfo;
        /// <summary>
        /// 校准过程日志信息
        /// </summary>
        public string CalProcessLogInfo
        {
            get { return _CalProcessLogInfo; }
            set { SetPropertyValue(ref _CalProcessLogInfo, value, () => CalProcessLogInfo); }
        }

        /// <summary>
        /// Name of the text log that WriteLogToFile creates in each set point's folder.
        /// </summary>
        public string CalProcessLogsFileName => "CalInfo.log";

        private bool _IsShowCollectingLogs;
        /// <summary>
        /// 是否显示数据采集日志(实时日志数据少,可以直接操作,暂时屏蔽不显示)
        /// </summary>
        public bool IsShowCollectingLogs
        {
            get { return false; }
            set { SetPropertyValue(ref _IsShowCollectingLogs, value, () => IsShowCollectingLogs); }
        }

        private ObservableCollection<TemperatureTaskLogProcessInfo> _CollectingLogs;
        /// <summary>
        /// 数据采集日志
        /// </summary>
        public ObservableCollection<TemperatureTaskLogProcessInfo> CollectingLogs
        {
            get { return _CollectingLogs; }
            set { SetPropertyValue(ref _CollectingLogs, value, () => CollectingLogs); }
        }

        private TemperatureTaskLogProcessInfo _SelectedCollectingLog;
        /// <summary>
        /// 当前选择的数据采集日志
        /// </summary>
        public TemperatureTaskLogProcessInfo SelectedCollectingLog
        {
            get { return _SelectedCollectingLog; }
            set { SetPropertyValue(ref _SelectedCollectingLog, value, () => SelectedCollectingLog); }
        }
        private bool _IsExistCollectionUnusual;
        /// <summary>
        /// 是否存在异常采集数据
        /// </summary>
        public bool IsExistCollectionUnusual
        {
            get { return _IsExistCollectionUnusual; }
            set { SetPropertyValue(ref _IsExistCollectionUnusual, value, () => IsExistCollectionUnusual); }
        }


        /// <summary>
        /// Every Create…ProcessInfo builder stamps the entry with the current time, the set point's
        /// temperature value and unit, the status name, the calibration direction and the group
        /// index. Any exception while building, such as one raised by a null CurrentSetPoint, is
        /// swallowed and yields null, which AddProcessInfo ignores.
        /// </summary>
        public TemperatureTaskLogProcessInfo CreateGeneralProcessInfo(string description, string msg)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                        CurrentSetPoint.BindingCalPointTemperature.Value,
                        CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                        ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.General,
                    Message = msg,
                };
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Records one channel reading through its conversion steps: the raw electrical value, the
        /// CJC value, the resulting electrical value and the converted temperature. CycleIndex
        /// carries CurrentCycle only during CollectingData.
        /// </summary>
        public TemperatureTaskLogProcessInfo CreateChannelDataProcessInfo(string description, double originalE, double cjc, double e, double temp, string eUnit, string channel, string panel)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                            CurrentSetPoint.BindingCalPointTemperature.Value,
                            CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                            ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.ChannelData,
                    OriginalElectricalSignalValue = originalE,              //原采集值
                    CJCValue = cjc,                                         //补偿值
                    ElectricalSignalValue = e,                              //实际采集值
                    TemperatureValue = temp,                                   //转换后的值
                    ElectricalUnit = eUnit,					                //值的单位
                    ChannelName = channel,				                    //通道名
                    PanelName = panel,					                    //所在面板
                    CycleIndex = ProgramStatus == TemperatureTestProgramStatus.CollectingData ? CurrentCycle : -1,	//校验次数 -1为没有循环
                };
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Chart point entries round the controller temperature to ControllerDisplayDecimals. The
        /// reference temperature is rounded to the standard panel's DecimalDigits_T, falling back
        /// to the controller's decimals when that panel is null; e.g. 25.4567 with 2 decimals is
        /// stored as 25.46.
        /// </summary>
        public TemperatureTaskLogProcessInfo CreateChartPointProcessInfo(string description, double controllerTemp, double refTemp)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                            CurrentSetPoint.BindingCalPointTemperature.Value,
                            CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                            ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.ChartPoint,
                    TemperatureControllerPV = Math.Round(controllerTemp, ControllerDisplayDecimals),
                    StandardTemperature = Math.Round(refTemp, StandardTestDataPanel?.DecimalDigits_T ?? ControllerDisplayDecimals)
                };

                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Error entry without channel details; CycleIndex follows the same CollectingData rule as
        /// channel entries.
        /// </summary>
        public TemperatureTaskLogProcessInfo CreateErrorProcessInfo(string description, string error, string solution)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                            CurrentSetPoint.BindingCalPointTemperature.Value,
                            CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                            ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.Error,
                    ErrorInfo = error,
                    Details = solution,
                    CycleIndex = ProgramStatus == TemperatureTestProgramStatus.CollectingData ? CurrentCycle : -1,
                };
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same as the overload above, plus the channel and panel where the error occurred.
        /// </summary>
        public TemperatureTaskLogProcessInfo CreateErrorProcessInfo(string description, string error, string solution, string channelName, string panel)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                                CurrentSetPoint.BindingCalPointTemperature.Value,
                                CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                                ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.Error,
                    ErrorInfo = error,
                    Details = solution,
                    ChannelName =  channelName,
                    PanelName = panel,
                    CycleIndex = ProgramStatus == TemperatureTestProgramStatus.CollectingData ? CurrentCycle : -1,
                };
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Communication error entry that also keeps the raw communication content.
        /// </summary>
        public TemperatureTaskLogProcessInfo CreateCommErrorProcessInfo(string description, string error, string solution, string commContent)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                            CurrentSetPoint.BindingCalPointTemperature.Value,
                            CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                            ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.CommError,
                    ErrorInfo = error,
                    Details = solution,
                    CommContent = commContent,
                    CycleIndex = ProgramStatus == TemperatureTestProgramStatus.CollectingData ? CurrentCycle : -1,
                };

                return info;
            }
            catch
            {
                return null;
            }
        }

        public TemperatureTaskLogProcessInfo CreateCommErrorProcessInfo(string description, string error, string solution, string commContent,string channelName,string panel)
        {
            try
            {
                var info = new TemperatureTaskLogProcessInfo(DateTime.Now,
                            CurrentSetPoint.BindingCalPointTemperature.Value,
                            CurrentSetPoint.BindingCalPointTemperature.Unit.Display,
                            ProgramStatus.Name, description, IsAscCalibration, CurrentGroupIndex)
                {
                    InfoType = ProcessInfoType.CommError,
                    ErrorInfo = error,
                    Details = solution,
                    CommContent = commContent,
                    ChannelName = channelName,
                    PanelName = panel,
                    CycleIndex = ProgramStatus == TemperatureTestProgramStatus.CollectingData ? CurrentCycle : -1,
                };

                // Only this overload also writes the entry's CommErrorNote to the application log
                // before returning it.
                Cal2Logger.Instance.Info(info.CommErrorNote);
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds a process entry built by one of the Create…ProcessInfo methods to the task log;
        /// a null entry (the builder failed) or a missing log adds nothing. With saveLog (a new
        /// program status) the log and its pending entries are written to the log database.
        /// </summary>
        public void AddProcessInfo(TemperatureTaskLogProcessInfo info, bool saveLog)
        {
            if (info == null || CalibrationTaskLog == null) return;
            // The entry is added before the optional save, so the saved log already includes it.
            CalibrationTaskLog.AddInfo(info);
            if (saveLog)
                Cal2.DataAccess.DataClass.TemperatureTaskLogHeaderDataDAO.Save(CalibrationTaskLog);
        }

        /// <summary>
        /// Uses the numbered success or failure text only while collecting with a cycle above 0,
        /// formatted with name and cycle. For example, cycle 2 gives the _N text with the cycle,
        /// while cycle 0 or any other status gives the _0 text with the name alone.
        /// </summary>
        protected string GetCollectionDescription(bool success, string name, int cycle)
        {
            if (ProgramStatus == TemperatureTestProgramStatus.CollectingData && cycle > 0)
                return string.Format(LanguageHelper.Instance.GetString(success ? "LANG_MODULT_TESTCENTER_HISTORYLOG_COLLECTIONSUCCESSFUL_N" : "LANG_MODULT_TESTCENTER_HISTORYLOG_COLLECTIONFAILED_N"), name, cycle);
            else
                return string.Format(LanguageHelper.Instance.GetString(success ? "LANG_MODULT_TESTCENTER_HISTORYLOG_COLLECTIONSUCCESSFUL_0" : "LANG_MODULT_TESTCENTER_HISTORYLOG_COLLECTIONFAILED_0"), name);
        }

        /// <summary>
        /// 添加一个过程记录点
        /// </summary>
        /// <param name="calProType"></param>
        /// <param name="message"></param>
        /// <param name="remark"></param>
        public void AddProcessRecordInfo(CalProcessStateType calProType, string message, string remark = "", bool verifyTime = false, double intervalTime = 60)
        {
            // With verifyTime, a record of the same state type as the current one within
            // intervalTime seconds is dropped. With the default of 60, a repeat after 30 s is
            // skipped and one after 61 s is written. A different state type is always recorded.
            if (verifyTime)
            {
                if (CurrentCalibrateProcessInfo != null
                    && CurrentCalibrateProcessInfo.CalProcessStateType == calProType
                    && DateTime.Now - CurrentCalibrateProcessInfo.RecordTime < TimeSpan.FromSeconds(intervalTime)) return;
            }

            // The new record replaces the current one before saving, because SaveCalProcessLog
            // formats CurrentCalibrateProcessInfo rather than taking it as a parameter.
            CurrentCalibrateProcessInfo = new CalibrateProcessInfo()
            {
                CalProcessStateType = calProType,
                RecordTime = DateTime.Now,
                Message = message,
                Remark = remark
            };

            SaveCalProcessLog();
        }

        /// <summary>
        /// Text held back for the next saved record. SaveCalProcessLog prepends it on its own line
        /// and then empties it, so it is written only once.
        /// </summary>
        private string logCacheContent;
        /// <summary>
        /// 保存校准过程日志
        /// </summary>
        private void SaveCalProcessLog()
        {
            try
            {
                // 添加日志到队列
                var logToAdd = string.IsNullOrEmpty(logCacheContent) ? GetCalProcessLogInfo() : logCacheContent + System.Environment.NewLine + GetCalProcessLogInfo();
                logCacheContent = string.Empty;
                _logQueue.Enqueue(logToAdd);
                
                // 触发后台写入线程
                WriteLogToFile();
                
                // 刷新界面显示
                LogViewModel?.RefreshLogs();
            }
            catch (Exception ex)
            {
                // Failures are written to the application log and not rethrown, so a failed save
                // does not propagate to the caller.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        // 日志写入方法
        private void WriteLogToFile()
        {
            // A call made while another write is running returns at once. Its entry stays in
            // _logQueue for that write's loop, if the loop is still dequeuing, or for the next
            // call.
            if (_isWritingLogs) return;
            
            lock (_logWriteLock)
            {
                _isWritingLogs = true;
                try
                {
                    // 获取文件路径
                    string taskPath = Path.Combine(Cal2FileSystem.Instance.USER_CALPROCESSLOGS_DIR,
                        $"{CalibrationTask.TaskID}({CalibrationTask.TaskName})");
                    string itemPath = Path.Combine(taskPath, CurrentCalibrationItem.Name);
                    string setPointPath = Path.Combine(itemPath, $"{CurrentSetPoint.InnerID}({CurrentSetPoint.BindingCalPointTemperature})");
                    string logFile = Path.Combine(setPointPath, CalProcessLogsFileName);
                    
                    // CreateDirectory also creates any missing parent folders and does nothing
                    // when they already exist.
                    Directory.CreateDirectory(setPointPath);
                    
                    // 开启单个文件流持续写入，避免频繁开关文件
                    using (FileStream stream = new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.Read, 4096, true))
                    using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                    {
                        // Every queued entry, including those queued by other callers, is appended
                        // in one pass to the current set point's file. The file is opened in
                        // append mode with UTF-8 and stays readable by others meanwhile.
                        while (_logQueue.TryDequeue(out string logEntry))
                        {
                            writer.WriteLine(logEntry);
                        }
                        writer.Flush();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // The flag is cleared even after a failure, so later calls can write again.
                    _isWritingLogs = false;
                }
            }
        }
        /// <summary>
        /// 获取校准过程日志信息
        /// </summary>
        private string GetCalProcessLogInfo()
        {
            string calProcessLogInfo = "";
            // A Start record is preceded by a blank line and a row of asterisks, marking where a
            // run begins in the file.
            if (CurrentCalibrateProcessInfo.CalProcessStateType == CalProcessStateType.Start)
            {
                calProcessLogInfo += System.Environment.NewLine;
                calProcessLogInfo += "****************************************";
            }

            // Every record then has a time line and a "state description：message" line, each
            // opened with a newline. Because WriteLine adds its own line end, a blank line
            // separates consecutive records in the file.
            calProcessLogInfo += System.Environment.NewLine;
            calProcessLogInfo += $"{CurrentCalibrateProcessInfo.RecordTimeString}";
            calProcessLogInfo += System.Environment.NewLine;
            calProcessLogInfo += $"{CurrentCalibrateProcessInfo.CalProcessStateType.Description}：{CurrentCalibrateProcessInfo.Message}";
            return calProcessLogInfo;
        }



    }
}
