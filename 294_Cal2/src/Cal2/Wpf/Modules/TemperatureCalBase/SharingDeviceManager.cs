/*
 * Keeps one process-wide pool of shared communication devices and decides which test program may
 * use each one at a time. A program first registers with AddSharingDevice or
 * GetShareDeviceByInterface, which opens communication once and gives later callers the pooled
 * instance. It then takes and gives back exclusive use with LockSharingDevice and
 * UnLockSharingDevice. It leaves with ReleaseSharingDeviceTask, which closes and drops a device
 * once no registered program continues with it. Successful lock and unlock changes are broadcast
 * as state-changed messages, and failed locks send a throttled failure message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Common;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    /// <summary>
    /// 共享设备管理器
    /// </summary>
    public class SharingDeviceManager : ViewModel
    {
        private static SharingDeviceManager _Instance;
        /// <summary>
        /// Created on the first read; the private constructor makes this getter the only way to get
        /// a manager.
        /// </summary>
        public static SharingDeviceManager Instance
        {
            get
            {
                if (_Instance == null) _Instance = new SharingDeviceManager();
                return _Instance;
            }
        }
        /// <summary>
        /// Holds one entry per shared device instance, matched by IsEqualSharingDeviceInstance.
        /// Entries are added in AddSharingDevice and removed in ReleaseSharingDeviceTask once no
        /// program is registered.
        /// </summary>
        private List<SharingDevice> _SharingDeviceList = new List<SharingDevice>();
        /// <summary>
        /// Guards the pool and each entry's holder and task list. Public methods here call each
        /// other while already holding it, which works because the same thread may re-enter a lock
        /// statement.
        /// </summary>
        private object _locker = new object();
        private SharingDeviceManager()
        {
        }
        /// <summary>
        /// 共享设备列表
        /// </summary>
        public List<SharingDevice> SharingDeviceList
        {
            get { return _SharingDeviceList; }
            // Add and Remove elsewhere in this class change the current list in place, so they do
            // not go through this setter.
            set { SetPropertyValue(ref _SharingDeviceList, value, "SharingDeviceList"); }
        }
        /// <summary>
        /// 添加共享设备
        /// </summary>
        public ConfigurableDevice AddSharingDevice(ConfigurableDevice device, ILockSharingDeviceViewModel viewModel)
        {
            // A non-sharing device comes back untouched. For a sharing device, the first caller
            // opens communication and becomes the pooled entry. Later callers join that entry's
            // task list once and get its WorkingDevice, so all of them share one instance. A
            // device without CurrentCommunicationConfig is returned but not opened or pooled, so
            // the next call again finds no entry.
            lock (_locker)
            {
                if (device.CommInstance is ISharingDevice)
                {
                    SharingDevice sharingDevice = FindSharingDevice(device);
                    if (sharingDevice != null)
                    {
                        if (!sharingDevice.TaskProgramVMList.Contains(viewModel))
                        {
                            sharingDevice.TaskProgramVMList.Add(viewModel);
                        }
                        return sharingDevice.WorkingDevice;
                    }
                    else
                    {
                        if (device.CurrentCommunicationConfig != null)
                        {
                            device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);
                            SharingDeviceList.Add(new SharingDevice(device, viewModel));
                        }
                        return device;
                    }
                }
                else
                {
                    return device;
                }
            }
        }
        /// <summary>
        /// 锁定共享设备
        /// </summary>
        public bool LockSharingDevice(List<ConfigurableDevice> deviceList, ILockSharingDeviceViewModel viewModel)
        {
            // Example: a program asks for A and B, where A is free and B is held by another
            // program. The loop takes A, meets B, frees A again and returns false. A failure
            // message naming A and B is sent if more than a second has passed since the last one.
            // An empty list counts as already locked and returns true.
            lock (_locker)
            {
                bool bResult = true;
                // Pooled entries for the requested devices, with unpooled ones skipped; used only
                // as the content of the failure message.
                List<SharingDevice> dysSharingDevices = new List<SharingDevice>();
                foreach (ConfigurableDevice device in deviceList)
                {
                    SharingDevice sharingDevice = FindSharingDevice(device);
                    if (sharingDevice != null)
                    {
                        dysSharingDevices.Add(sharingDevice);
                    }
                }
                // If the program already holds every requested device, nothing changes and no
                // message is sent.
                bResult = IsLockingSharingDevice(deviceList, viewModel);
                if (!bResult)
                {
                    List<SharingDevice> sharingDevices = new List<SharingDevice>();
                    List<SharingDevice> newlyTakenDevices = new List<SharingDevice>();
                    // Devices are taken one by one: if a later device is held by another task or
                    // is unpooled, the ones taken by this call are released again and the method
                    // returns false.
                    foreach (ConfigurableDevice device in deviceList)
                    {
                        SharingDevice sharingDevice = FindSharingDevice(device);
                        if (sharingDevice != null && (sharingDevice.CurrentTaskViewModel == null || sharingDevice.CurrentTaskViewModel == viewModel))
                        {
                            // Only devices that were free before this call are recorded, so a
                            // rollback never drops devices the program already held.
                            if (sharingDevice.CurrentTaskViewModel == null) newlyTakenDevices.Add(sharingDevice);
                            sharingDevice.CurrentTaskViewModel = viewModel;
                            sharingDevices.Add(sharingDevice);
                            bResult = true;
                        }
                        else
                        {
                            foreach (SharingDevice taken in newlyTakenDevices)
                            {
                                taken.CurrentTaskViewModel = null;
                            }
                            bResult = false;
                            break;
                        }
                    }
                    if (bResult)
                    {
                        // Sent only when every requested device ended up held by this program; the
                        // message lists all of them, including those held before.
                        SendMessage(SharingDeviceStateChanngedMessage.MESSAGE_ID, new SharingDeviceStateChanngedMessage(sharingDevices));
                    }
                }

                //发送反馈
                if (!bResult && (DateTime.Now - dtLockingFailure).TotalSeconds > 1 && viewModel is TemperatureTestProgramViewModelBase)
                {
                    // Limited to one message per second and to temperature test programs;
                    // dtLockingFailure records when the last one was sent.
                    SendMessage(SharingDeviceLockingFailureMessage.MESSAGE_ID, new SharingDeviceLockingFailureMessage(dysSharingDevices,viewModel as TemperatureTestProgramViewModelBase));
                    dtLockingFailure = DateTime.Now;
                }
                return bResult;
            }
        }

        /// <summary>
        /// 判断是否可以占用共享设备
        /// </summary>
        public bool IsEnableOccupySharingDevice(List<ConfigurableDevice> deviceList, ILockSharingDeviceViewModel viewModel)
        {
            // Returns false only when a pooled device is held by another program while more than
            // one of its registered programs is running and a running one has sharing mode off.
            // Unpooled devices are ignored, and an empty list gives true. Nothing is locked or
            // changed here.
            lock (_locker)
            {
                foreach (ConfigurableDevice device in deviceList)
                {
                    SharingDevice sharingDevice = FindSharingDevice(device);
                    //判断所有共享设备当前运行任务是否已经启动了设备共享
                    if (sharingDevice != null)
                    {
                        var lst = sharingDevice.TaskProgramVMList.Where(t => t.IsRunning());
                        if (lst.Count() > 1 && lst.Any(t => !t.IsEnabledDeviceSharingMode()) && sharingDevice.CurrentTaskViewModel != null && sharingDevice.CurrentTaskViewModel != viewModel)
                        {
                            return false;
                        }
                    }

                }
                return true;
            }
        }
        /// <summary>
        /// 解锁共享设备
        /// </summary>
        public bool UnLockSharingDevice(List<ConfigurableDevice> deviceList, ILockSharingDeviceViewModel viewModel)
        {
            lock (_locker)
            {
                bool bResult = true;

                List<SharingDevice> sharingDevices = new List<SharingDevice>();
                foreach (ConfigurableDevice device in deviceList)
                {
                    SharingDevice sharingDevice = FindSharingDevice(device);
                    // Only the holding task can release a device. A device it does not hold is
                    // skipped and makes the result false; the other devices are still released.
                    if (sharingDevice != null && sharingDevice.CurrentTaskViewModel == viewModel)
                    {
                        sharingDevice.CurrentTaskViewModel = null;
                        sharingDevices.Add(sharingDevice);
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                // The message goes out only if every listed device was held by this program and
                // released. In a partial release, such as freeing A while B belongs to another
                // program, A is still freed but no message is sent. An empty list returns true
                // with no message.
                if (bResult && sharingDevices != null && sharingDevices.Count > 0)
                {
                    SendMessage(SharingDeviceStateChanngedMessage.MESSAGE_ID, new SharingDeviceStateChanngedMessage(sharingDevices));
                }
                return bResult;
            }
        }
        /// <summary>
        /// 释放共享设备任务 解锁、并且释放共享设备 不使用时请关闭端口
        /// </summary>
        /// <param name="deviceList"></param>
        /// <param name="viewModel"></param>
        public bool ReleaseSharingDeviceTask(List<ConfigurableDevice> deviceList, ILockSharingDeviceViewModel viewModel)
        {
            lock (_locker)
            {
                bool bResult = true;
                // Runs first so the program's hold is cleared before it is removed from each task
                // list.
                UnLockSharingDevice(deviceList, viewModel);
                foreach (ConfigurableDevice device in deviceList)
                {
                    SharingDevice sharingDevice = FindSharingDevice(device);
                    if (sharingDevice != null)
                    {
                        sharingDevice.TaskProgramVMList.Remove(viewModel);
                        // Closes the device once no remaining registered program reports
                        // IsContinueRunning, even if some stay registered. A close exception is
                        // only logged, so the loop still reaches the other devices.
                        if (sharingDevice.TaskProgramVMList.Count(t => t.IsContinueRunning()) == 0)
                        {
                            try
                            {
                                sharingDevice.CloseDevice();
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                            }
                        }
                        // The entry leaves the pool only when no program is registered, so the
                        // next AddSharingDevice for this device opens communication again.
                        if (sharingDevice.TaskProgramVMList.Count == 0)
                        {
                            SharingDeviceList.Remove(sharingDevice);
                        }
                    }
                }

                return bResult;
            }
        }
        /// <summary>
        /// 判断是否锁定共享设备
        /// </summary>
        public bool IsLockingSharingDevice(List<ConfigurableDevice> deviceList, ILockSharingDeviceViewModel viewModel)
        {
            lock (_locker)
            {
                // True only when every listed device is pooled and held by viewModel, and the loop
                // stops at the first one that is not. An empty list gives true, and a null
                // viewModel matches a pooled device that nobody holds.
                bool bResult = true;
                foreach (ConfigurableDevice device in deviceList)
                {
                    SharingDevice sharingDevice = FindSharingDevice(device);
                    if (sharingDevice != null)
                    {
                        bResult = sharingDevice.CurrentTaskViewModel == viewModel;
                    }
                    else
                    {
                        bResult = false;
                    }
                    if (!bResult)
                    {
                        break;
                    }
                }
                return bResult;
            }
        }
        /// <summary>
        /// 查找共享设备
        /// </summary>
        public SharingDevice FindSharingDevice(ConfigurableDevice device)
        {
            lock (_locker)
            {
                // Returns the first matching entry, or null when the device is not pooled.
                return SharingDeviceList.FirstOrDefault(t => t.IsEqualSharingDeviceInstance(device));
            }
        }

        /// <summary>
        /// 获取共享设备状态
        /// </summary>
        public SharingDeviceState GetSharingDeviceState(ConfigurableDevice device, ILockSharingDeviceViewModel testProgramVM)
        {
            // Null arguments give Unknow, an unpooled or unheld device gives Idle, one held by the
            // caller gives Employ and one held by another program gives Occupied. Only the lookup
            // takes the lock, so the holder is read after the lock is released.
            if (device == null || testProgramVM == null) return SharingDeviceState.Unknow;
            var sharingDevice = FindSharingDevice(device);
            if (sharingDevice == null || sharingDevice.CurrentTaskViewModel == null) return SharingDeviceState.IdleState;
            if (sharingDevice.CurrentTaskViewModel == testProgramVM) return SharingDeviceState.EmployState;
            return SharingDeviceState.OccupiedState;
        }
        /// <summary>
        /// 查找共享设备列表
        /// </summary>
        public List<SharingDevice> FindSharingDeviceList(ILockSharingDeviceViewModel viewModel)
        {
            lock (_locker)
            {
                List<SharingDevice> result = new List<SharingDevice>();
                // If the query throws, the empty list created above is returned.
                try
                {
                    result = SharingDeviceList.Where(t => t.TaskProgramVMList.Contains(viewModel)).ToList();
                }
                catch
                {
                }
                return result;
            }
        }

        /// <summary>
        /// Time of the last failure message; it starts a day back so the first failure is always
        /// reported.
        /// </summary>
        DateTime dtLockingFailure = DateTime.Now.AddDays(-1);


        /// <summary>
        /// 获取接口中的共享设备
        /// </summary>
        public virtual  ConfigurableDevice GetShareDeviceByInterface(ILockSharingDeviceViewModel tp,NewTestSolution ts,string interfaceID )
        {
            // Only the first config with a matching InterfaceID is used, and only its first
            // device. That device is registered for tp through AddSharingDevice, so the result may
            // be the pooled instance. No match or an empty device list gives null.
            foreach (var item in ts.SolutionConfigs)
            {
                if (item.InterfaceInfo.InterfaceID.Equals(interfaceID))
                {
                    if (item.InterfaceSolutionDevices == null || item.InterfaceSolutionDevices.Count == 0) return null;
                    return Instance.AddSharingDevice(item.InterfaceSolutionDevices[0], tp);
                }
            }
            return null;
        }

        /// <summary>
        /// 查找被其他共享设备共享过来的通道
        /// </summary>
        /// <param name="device"></param>
        /// <param name="boardInfoList"></param>
        /// <param name="viewModel"></param>
        public List<DataAcquisitionChannelInfo> FindOccupiedChannels(ConfigurableDevice device, List<DataAcquisitionBoardInfo> boardInfoList, TemperatureTestProgramViewModelBase viewModel)
        {
            // Returns board channel objects from boardInfoList that other running temperature
            // programs use on this same collector. Example: P2 runs on collector C and its DUT is
            // on board 1, channel 3; a new program P1 asking about C gets board 1's channel 3
            // object back. The result is empty if HasCommunicationCapability is false or the
            // device is not a pooled sharing device.
            if (!viewModel.HasCommunicationCapability(device)) return new List<DataAcquisitionChannelInfo>();
            List<DataAcquisitionChannelInfo> occupiedChannelContainerList = new List<DataAcquisitionChannelInfo>();
            var SharedSTDChannels = new List<string>();//两个任务中共享的标准器通道
            if (device.CommInstance is ISharingDevice)
            {
                SharingDevice sharingDevice = FindSharingDevice(device);
                if (sharingDevice != null)
                {
                    for (int i = 0; i < sharingDevice.TaskProgramVMList.Count; i++)
                    {
                        var otherViewModel = sharingDevice.TaskProgramVMList[i] as TemperatureTestProgramViewModelBase;
                        if (otherViewModel == null) continue;
                        // Another program counts only if it continues running, is not the caller
                        // and has this exact collector instance, compared by reference.
                        if ((sharingDevice.TaskProgramVMList[i] as TemperatureTestProgramViewModelBase).IsContinueRunningTask()
                            && sharingDevice.TaskProgramVMList[i] != viewModel
                            && (sharingDevice.TaskProgramVMList[i] as TemperatureTestProgramViewModelBase).WorkingMultiChannelTemperatureCollector == device)
                        {
                            //1.被测设备通道
                            foreach (var dut in otherViewModel.DUTTestPanelList)
                            {
                                AddOcupiedChannels(dut.ChannelInfo, boardInfoList, occupiedChannelContainerList);
                            }
                            //2.标准器测量通道
                            foreach (var std in otherViewModel.StdTestPanelList)
                            {
                                if (std.IsNeedConfigChannel)
                                {
                                    AddOcupiedChannels(std.ChannelInfo, boardInfoList, occupiedChannelContainerList);
                                }
                                
                                //如果已经新启动任务与以已存在的任务中的标准器设备一样,则实现标准器通道和REF通道共享
                                foreach (var std2 in viewModel.StdTestPanelList)
                                {
                                    if (std2.Reference == null)
                                    {
                                        Cal2Logger.Instance.Info("本任务的标准器信息为空");
                                        continue;
                                    }
                                    if (std.Reference == null)
                                    {
                                        Cal2Logger.Instance.Info("已运行任务的标准器面板为空");
                                        continue;
                                    }
                                    if (std.ChannelInfo == null)
                                    {
                                        Cal2Logger.Instance.Info("已运行任务的标准器通道信息为空");
                                        continue;
                                    }

                                    // A matching standard DeviceID records the other program's
                                    // channel description as shared, even when IsNeedConfigChannel
                                    // was false and that channel was not added. Each description
                                    // is kept once.
                                    if (std2.Reference.DeviceID == std.Reference.DeviceID)//为同一个标准器
                                    {
                                        if (!SharedSTDChannels.Contains(std.ChannelInfo.Description))
                                            SharedSTDChannels.Add(std.ChannelInfo.Description);
                                    }
                                }
                            }
                            //3.冷端测量通道
                            if (otherViewModel.CurrentSetPoint.SubscribedTestSolution.CoolendProfile != null && otherViewModel.CoolTestDataPanel.IsNeedConfigChannel)
                            {
                                // Added only when the other program's set point has a coolend
                                // profile and its panel needs a channel. If both programs use the
                                // same CJCInstrument instance, its description is also recorded as
                                // shared.
                                AddOcupiedChannels(otherViewModel.CoolTestDataPanel.ChannelInfo, boardInfoList, occupiedChannelContainerList);
                                //如果CJC使用相同设备则实现标准器通道和REF通道共享
                                if (viewModel.CoolTestDataPanel.CJCInstrument == otherViewModel.CoolTestDataPanel.CJCInstrument)
                                {
                                    if (!SharedSTDChannels.Contains(otherViewModel.CoolTestDataPanel.ChannelInfo.Description))
                                    {
                                        SharedSTDChannels.Add(otherViewModel.CoolTestDataPanel.ChannelInfo.Description);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Marking needs both a recorded description and the global setting. Matching is by
            // Description, so every entry with that text is marked, including a board channel
            // added more than once by different programs.
            if (SharedSTDChannels.Count > 0 && GlobalParam.Instance.IsEnableSharedREFAndCJC)//当存在标准器通道共享时，需要将双方的标准器通道和REF的装态设计为"已共享"
            {
                // The lambda always returns true, so All visits every element. The flag is set on
                // the board channel objects themselves and is never reset to false here.
                occupiedChannelContainerList.All(t =>
                {
                    if (SharedSTDChannels.Contains(t.Description))
                    {
                        t.IsSharedChannel = true;
                    }
                    return true;
                });
            }

            return occupiedChannelContainerList;
        }
        /// <summary>
        /// Finds the channel object in boardInfoList with the same board number and channel number.
        /// A sub-channel resolves to its parent channel, so the whole parent counts as occupied.
        /// Null input, an unknown board or channel, or any other channel type adds nothing.
        /// </summary>
        private void AddOcupiedChannels(DataAcquisitionChannelInfoBase channelInfo, List<DataAcquisitionBoardInfo> boardInfoList, List<DataAcquisitionChannelInfo> occupiedChannelContainerList)
        {
            if (channelInfo != null)
            {
                if (channelInfo is DataAcquisitionChannelInfo)
                {
                    var boardInfo = boardInfoList.Where(t => t.BoardNumber == (channelInfo as DataAcquisitionChannelInfo).BoardInfo.BoardNumber).FirstOrDefault();
                    if (boardInfo != null)
                    {
                        var channelInfoResult = boardInfo.Channels.Where(t => t.ChannelNumber == (channelInfo as DataAcquisitionChannelInfo).ChannelNumber).FirstOrDefault();
                        if (channelInfoResult != null)
                        {
                            occupiedChannelContainerList.Add(channelInfoResult);
                        }
                    }
                }
                else if (channelInfo is DataAcquisitionSubChannelInfo)
                {
                    var boardInfo = boardInfoList.Where(t => t.BoardNumber == (channelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.BoardInfo.BoardNumber).FirstOrDefault();
                    if (boardInfo != null)
                    {
                        var channelInfoResult = boardInfo.Channels.Where(t => t.ChannelNumber == (channelInfo as DataAcquisitionSubChannelInfo).ParentChannelInfo.ChannelNumber).FirstOrDefault();
                        if (channelInfoResult != null)
                        {
                            occupiedChannelContainerList.Add(channelInfoResult);
                        }
                    }
                }
            }
        }

    }
}
