/*
 * Polls a temperature field test device in the background and keeps a short rolling window of its
 * timestamped channel readings. It also decides whether the test programs sharing that device may
 * change its channel setup. StartGetProcessTemperature configures the device's acquisition, sends
 * it the current time and starts the scan, then launches the polling thread.
 * StopGetProcessTemperature stops the scan and clears the flag that ends the loop.
 * GetAllChannelData asks the device only for values newer than lastDatetime and moves that mark
 * forward after each read. SetChannelProfile checks BlendTestProgramViewModelList under a lock
 * before handing a profile to the device.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.TempFieldTestDevice;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;

namespace Cal2.Wpf.Modules.TempFieldTestProgram
{
    public class BlendTempFieldCalTakManager : ViewModel
    {
        /// <summary>
        /// Serializes SetChannelProfile calls, so that one caller's status check, channel-overlap
        /// check and device write are not interleaved with another caller's.
        /// </summary>
        private Object _ControllerLock = new object();
        #region Properties

        private ObservableCollection<TempFieldTestProgramViewModeBase> _BlendTestProgramViewModelList;
        public ObservableCollection<TempFieldTestProgramViewModeBase> BlendTestProgramViewModelList
        {
            get { return _BlendTestProgramViewModelList; }
            set { this.SetPropertyValue(ref _BlendTestProgramViewModelList, value, "BlendTestProgramViewModelList"); }
        }


        private ConfigurableDevice _WorkingTempFieldTestDevice;
        public ConfigurableDevice WorkingTempFieldTestDevice
        {
            get { return _WorkingTempFieldTestDevice; }
            set { this.SetPropertyValue(ref _WorkingTempFieldTestDevice, value, "WorkingTempFieldTestDevice"); }
        }

        /// <summary>
        /// Rolling buffer filled by the polling thread; GetAllChannelData keeps it at no more than
        /// ten entries, each with a distinct time.
        /// </summary>
        private ObservableCollection<ChannelDatasWithTimeTick> _AllChannelData = new ObservableCollection<ChannelDatasWithTimeTick>();
        public ObservableCollection<ChannelDatasWithTimeTick> AllChannelData
        {
            get { return _AllChannelData; }
            set
            {
                this.SetPropertyValue(ref _AllChannelData, value, "AllChannelData");
            }
        }
        #endregion

        #region Fields
        protected Thread getAllChannelDataThread;
        /// <summary>
        /// Time mark passed to GetAllMeasureValue. It starts as the local time sent to the device
        /// when polling starts, and is then moved to the newest reading time after each successful
        /// read.
        /// </summary>
        protected DateTime lastDatetime;
        /// <summary>
        /// Cleared by StopGetProcessTemperature and set again when polling restarts; the poll loop
        /// checks it once per pass, so a stop takes effect after the current sleep and read.
        /// </summary>
        protected bool isRunningGetAllChannelDataThread = true;
        /// <summary>
        /// Number of scanned channels, read when polling starts. It lengthens the poll interval by
        /// 100 ms per channel.
        /// </summary>
        protected int channelCount = 0;
        #endregion

        /// <summary>
        /// Creates but does not start the polling thread; StartGetProcessTemperature starts it.
        /// </summary>
        public BlendTempFieldCalTakManager(ConfigurableDevice workingTemperatureController)
        {
            this.WorkingTempFieldTestDevice = workingTemperatureController;
            this.BlendTestProgramViewModelList = new ObservableCollection<TempFieldTestProgramViewModeBase>();
            this.getAllChannelDataThread = new Thread(GetAllChannelData);
            getAllChannelDataThread.IsBackground = true;
            getAllChannelDataThread.Name = "getAllChannelDataThread";
        }

        public void StartGetProcessTemperature()
        {
            // When the thread field is null, a new thread is built and started here without the
            // device setup done in the other branch.
            if (getAllChannelDataThread == null)
            {
                getAllChannelDataThread = new Thread(GetAllChannelData);
                getAllChannelDataThread.IsBackground = true;
                getAllChannelDataThread.Name = "getAllChannelDataThread";
                getAllChannelDataThread.Start();
            }
            else if (!this.getAllChannelDataThread.IsAlive)
            {
                // The constructor's unstarted thread is not alive, so the first call takes this
                // branch. The device is put in DAQ mode and given a scan config, with one-second
                // pauses between commands. Its clock is then set to the same time used as the
                // first read mark.
                var device = (WorkingTempFieldTestDevice.CommInstance as ITempFieldTestDevice);
                device.SetDAQModel();
                Thread.Sleep(1000);
                device.SetDAQScanConfig(new DAQScanConfig(0,100));
                Thread.Sleep(1000);
                lastDatetime = DateTime.Now;
                device.SetSystemDateTiem(lastDatetime);//设置系统时间为当前系统
                device.StartDAQScan();
                // Read after StartDAQScan; the polling thread uses this count to work out its
                // sleep time.
                channelCount = device.GetDAQScanChanels().Count;
                isRunningGetAllChannelDataThread = true;
                // A Thread object cannot be started twice, so a thread that has already run and
                // ended is replaced with a new one before Start.
                if (getAllChannelDataThread.ThreadState != System.Threading.ThreadState.Unstarted)
                {
                    getAllChannelDataThread = new Thread(GetAllChannelData);
                    getAllChannelDataThread.IsBackground = true;
                    getAllChannelDataThread.Name = "getAllChannelDataThread";
                }
                getAllChannelDataThread.Start();
            }
        }

        public void StopGetProcessTemperature()
        {
            // Does not wait for the thread. The loop checks the cleared flag only after finishing
            // its current sleep and read, so one more read can land after this method returns.
            var device = (WorkingTempFieldTestDevice.CommInstance as ITempFieldTestDevice);
            device.StopDAQScan();
            isRunningGetAllChannelDataThread = false;
        }

        /// <summary>
        /// Ordinary exceptions in a pass are logged and the loop carries on. A ThreadAbortException
        /// is rethrown past the inner handler and swallowed by the outer one, so the thread ends
        /// quietly.
        /// </summary>
        private void GetAllChannelData()
        {
            try
            {
                do
                {
                    try
                    {
                        // Interval grows with the channel count: for example, 8 channels gives 8 *
                        // 100 + 200 = 1000 ms between reads.
                        Thread.Sleep(channelCount * 100 + 200);

                        List<Cal2.Device.Base.TempFieldTestDevice.ChannelDatasWithTimeTick> allChannelData = (WorkingTempFieldTestDevice.CommInstance as ITempFieldTestDevice).GetAllMeasureValue(lastDatetime);
                        if (allChannelData != null && allChannelData.Count > 0)
                        {
                            IEnumerable<DateTime> alltimes = allChannelData.Select(t => t.Time);
                            //获取时间点的最大时间点
                            DateTime lastTime = allChannelData.Select(t => t.Time).Max();


                          
                            // Because the mark moves to the newest time, the next poll asks only
                            // for readings after this one.
                            lastDatetime = lastTime;
                            // All is used only to visit every reading, since the lambda always
                            // returns true. For each reading, the oldest entry is dropped first if
                            // ten are already held. A reading whose time is already present is not
                            // added, so the buffer never holds more than ten.
                            allChannelData.All(t =>
                                {
                                    if (AllChannelData.Count > 9)
                                        AllChannelData.RemoveAt(0);
                                    if (!AllChannelData.Select(x => x.Time).Contains(t.Time))
                                        AllChannelData.Add(t);
                                    return true;
                                });
                        }
                    }
                    catch (ThreadAbortException) { throw; }
                    catch (Exception ex)
                    {
                        if (!(ex is ThreadAbortException))
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                while (isRunningGetAllChannelDataThread);
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Returns false with a filled message in two cases: any task on this device is collecting
        /// data, or another running task (different TaskID) already uses a channel named in the
        /// profile. In the second case the conflicting names come first, comma-joined on one line,
        /// followed by the localized text. Otherwise it returns the device's own SetChannelProfile
        /// result.
        /// </summary>
        public bool SetChannelProfile(List<Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase> boardProfile, bool isCloseOtherChannel,TempFieldTestProgramViewModeBase viewModel, out StringBuilder message)
        {
            lock (_ControllerLock)
            {
                message = new StringBuilder();
                if (BlendTestProgramViewModelList.Any(t => t.ProgramStatus == TemperatureTestProgramStatus.CollectingData))
                {
                    message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_SOMETASKISCOLLECTINGDATA"));
                    return false;
                }
                
                List<TempFieldTestProgramViewModeBase> otherViewModelList = BlendTestProgramViewModelList.Where(t => t.CalibrationTask.TaskID != viewModel.CalibrationTask.TaskID&&t.IsRunning).ToList();
                if (otherViewModelList != null && otherViewModelList.Count > 0)
                {
                    List<string> channelList = new List<string>();
                    foreach (var item in otherViewModelList)
                    {
                        channelList.AddRange(item.ChannelViews.Select(t => t.Probe.ChannelInfoWithBoxNo));
                    }
                    var channelList2 = boardProfile.Select(t => t.Description);
                    // Channel names of other tasks' probes are compared as plain strings against
                    // the profile entries' Description values.
                    List<string> cc = channelList.Intersect(channelList2).ToList();
                    if (cc.Count() > 0)
                    {
                        var s = string.Join(", ", cc);
                        message.AppendLine(s);
                        message.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_RECONFIGURATIONCHANNEL"));
                        return false;
                    }
                }
                var device = (WorkingTempFieldTestDevice.CommInstance as ITempFieldTestDevice);
                return device.SetChannelProfile(boardProfile, isCloseOtherChannel);
            }
        }
    }
}
