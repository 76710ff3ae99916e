/*
 * Wraps one configurable device shared by several task view models (or solution IDs), tracking
 * which task currently holds it, whether it has been opened and set up, and which acquisition
 * channel, gear or multimeter channel is current. Tasks call GetSharingDeviceState to learn
 * whether the device is idle, theirs or held by another task. IsEqualSharingDeviceInstance decides
 * whether a device config matches this shared device. InitializeSharingDevice locks the device
 * through SharingDeviceManager, opens it, runs the caller's setup delegate and unlocks it again.
 * The channel methods act only when the comm instance implements the matching interface and then
 * record the channel in CurrentChannelInfo, which InitializeSharingDevice clears on a fresh setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.SpaceModel;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base.Multimeters;
using Cal2.Core.Extensions;


namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    public class SharingDevice : SimpleViewModel
    {
        /// <summary>
        /// Each constructor fills only one of these two lists, so an instance is keyed either by
        /// view models or by solution IDs.
        /// </summary>
        List<ILockSharingDeviceViewModel> _TaskProgramVMList = new List<ILockSharingDeviceViewModel>();
        List<string> _SolutionIDList = new List<string>();

        ConfigurableDevice _WorkingDevice;
        public ConfigurableDevice WorkingDevice
        {
            get { return _WorkingDevice; }
            set { SetPropertyValue(ref _WorkingDevice, value, () => WorkingDevice); }
        }

        bool _IsInitialized = false;
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            private set { _IsInitialized = value; }
        }

        public List<ILockSharingDeviceViewModel> TaskProgramVMList
        {
            get { return _TaskProgramVMList; }
            set { SetPropertyValue(ref _TaskProgramVMList, value, () => TaskProgramVMList); }
        }

        ILockSharingDeviceViewModel _CurrentTaskViewModel;
        public ILockSharingDeviceViewModel CurrentTaskViewModel
        {
            get { return _CurrentTaskViewModel; }
            set { SetPropertyValue(ref _CurrentTaskViewModel, value, () => CurrentTaskViewModel); }
        }

        public List<string> SolutionIDList
        {
            get { return _SolutionIDList; }
            set { SetPropertyValue(ref _SolutionIDList, value, () => SolutionIDList); }
        }

        string _CurrentSolutionID;
        public string CurrentSolutionID
        {
            get { return _CurrentSolutionID; }
            set { SetPropertyValue(ref _CurrentSolutionID, value, () => CurrentSolutionID); }
        }


        public SharingDevice(ConfigurableDevice device, ILockSharingDeviceViewModel viewModel)
        {
            WorkingDevice = device;
            // The list starts empty here, so the view model becomes its first member.
            if (!TaskProgramVMList.Contains(viewModel))
            {
                TaskProgramVMList.Add(viewModel);
            }
        }

        public SharingDevice(ConfigurableDevice device, string solutionID)
        {
            WorkingDevice = device;
            if (!SolutionIDList.Contains(solutionID))
            {
                SolutionIDList.Add(solutionID);
            }
        }

        /// <summary>
        /// Trace: a task not in TaskProgramVMList gives Unknow; with no current holder it gives
        /// IdleState; if the task is the holder it gives EmployState, otherwise OccupiedState.
        /// Membership uses List.Contains, while the holder check compares references.
        /// </summary>
        public SharingDeviceState GetSharingDeviceState(ILockSharingDeviceViewModel taskViewModel)
        {
            SharingDeviceState result = SharingDeviceState.Unknow;
            if (TaskProgramVMList.Contains(taskViewModel))//是同一是一个共享组里，应该
            {
                if (CurrentTaskViewModel == null)
                {
                    result = SharingDeviceState.IdleState;
                }
                else
                {
                    if (taskViewModel == CurrentTaskViewModel)
                        result = SharingDeviceState.EmployState;
                    else
                        result = SharingDeviceState.OccupiedState;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only when both devices have a comm instance and a communication config, the
        /// candidate's comm instance implements ISharingDevice, and the device ID, communication
        /// mode and binding info all match. Any missing part gives false, not an exception.
        /// </summary>
        public bool IsEqualSharingDeviceInstance(ConfigurableDevice device)
        {
            if (device == null || device.CommInstance == null || device.CurrentCommunicationConfig == null)
                return false;
            else if (WorkingDevice == null || WorkingDevice.CommInstance == null || WorkingDevice.CurrentCommunicationConfig == null)
                return false;
            else if (!(device.CommInstance is ISharingDevice))
            {
                return false;
            }
            else if (WorkingDevice.CommInstance.DeviceID == device.CommInstance.DeviceID && WorkingDevice.CurrentCommunicationConfig.CommunicationMode == device.CurrentCommunicationConfig.CommunicationMode && WorkingDevice.CurrentCommunicationConfig.BindingConfigInfo == device.CurrentCommunicationConfig.BindingConfigInfo)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public bool InitializeSharingDevice(ILockSharingDeviceViewModel tpVm, Func<bool> initMethod)
        {
            // 判断其他TestProgram是否正在运行，如果不是，则置初始状态
            if (TaskProgramVMList.Count(t => t != tpVm && t.IsContinueRunning()) == 0)
            {
                IsInitialized = false;
            }

            // Shortcut: the device is already set up and the manager reports it as occupied for
            // this task, so the device is not touched again.
            if (IsInitialized && (SharingDeviceManager.Instance.GetSharingDeviceState(WorkingDevice, tpVm) == SharingDeviceState.OccupiedState))
            {
                return true;
            }
            else
            {
                // Clears the remembered channel so later switching does not assume the channel
                // from a previous setup.
                CurrentChannelInfo = null;
                int i = 0;
                bool ok = false;
                // With i starting at 0 and the test !ok && i++ < 3, the body runs at most four
                // times, with a 500 ms pause after each pass. Once Open succeeds, the loop ends
                // even if IsExist or initMethod fails, and the method returns false.
                do
                {
                    // When the lock is not granted, ok stays false, and the pass only sleeps
                    // before the next try.
                    if (SharingDeviceManager.Instance.LockSharingDevice(new List<ConfigurableDevice>() { WorkingDevice }, tpVm))
                    {
                        // Any exception from opening or from initMethod is logged and swallowed;
                        // the pass then counts as failed unless ok was already true.
                        try
                        {
                            try
                            {
                                ok = WorkingDevice.CommInstance.Open();
                            }
                            catch (Exceptions.MissingCommSettingException)
                            {
                                // A missing comm setting is handled by initializing communication
                                // from the current config and opening once more. If that second
                                // open throws, the outer catch logs it.
                                WorkingDevice.CommInstance.InitializeCommunication(WorkingDevice.CurrentCommunicationConfig);
                                ok = WorkingDevice.CommInstance.Open();
                            }

                            if (ok)
                            {
                                if (WorkingDevice.CommInstance.IsExist())
                                {
                                    if (initMethod())
                                    {
                                        IsInitialized = true;
                                        // The keyboard is locked only after a successful setup.
                                        // The return still runs the finally block, so the lock is
                                        // released on success too.
                                        WorkingDevice.CommInstance.LockKeyboard(true);
                                        return true;
                                    }
                                }
                            }
                        }
                        catch (Exception e) { Cal2Logger.Instance.Exception(e); }
                        finally
                        {
                            // The manager lock is held only for the duration of one setup attempt.
                            SharingDeviceManager.Instance.UnLockSharingDevice(new List<ConfigurableDevice>() { WorkingDevice }, tpVm);
                        }
                    }
                    System.Threading.Thread.Sleep(500);
                }
                while (!ok && (i++ < 3));
            }
            return false;
        }




        List<DataAcquisitionBoardInfo> _ChannelProfiles;
        public void SetShareChannelProfiles(List<DataAcquisitionBoardInfo> boardList)
        {
            // Stores the caller's list reference as is.
            _ChannelProfiles = boardList;
        }
        public List<DataAcquisitionBoardInfo> GetShareChannelProfiles()
        {
            // Returns null when no profiles were set; otherwise it passes the stored list through
            // the Clone extension.
            if (_ChannelProfiles == null)
                return null;
            else
                return _ChannelProfiles.Clone();
        }

        DataAcquisitionChannelInfoBase _CurrentChannelInfo;
        public DataAcquisitionChannelInfoBase CurrentChannelInfo
        {
            get { return _CurrentChannelInfo; }
            set { SetPropertyValue(ref _CurrentChannelInfo, value, () => CurrentChannelInfo); }
        }

        public void MultiplexCloseAllChannels()
        {
            // This does nothing unless the comm instance is a multiplex switch. CurrentChannelInfo
            // is cleared only when the close was actually sent.
            if (WorkingDevice.CommInstance is IMultiplexChannelSwitch)
            {
                (WorkingDevice.CommInstance as IMultiplexChannelSwitch).CloseAllChannels();
                CurrentChannelInfo = null;
            }
        }

        public void MultiplexChangeChannel(DataAcquisitionChannelInfoBase channelInfo)
        {
            if (WorkingDevice.CommInstance is IMultiplexChannelSwitch)
            {
                (WorkingDevice.CommInstance as IMultiplexChannelSwitch).SwitchChannel(channelInfo);
                CurrentChannelInfo = channelInfo;
            }
        }

        public void Wire3SwitchChannel(DataAcquisitionChannelInfoBase channelInfo, int wiringMethod)
        {
            // channelInfo must not be null, because its ChannelNumber is read. wiringMethod is
            // passed to the device unchanged.
            if (WorkingDevice.CommInstance is IAutoMeasuringWire3RTD)
            {
                (WorkingDevice.CommInstance as IAutoMeasuringWire3RTD).SwitchChannel(channelInfo.ChannelNumber, wiringMethod);
                CurrentChannelInfo = channelInfo;
            }
        }

        public CommResponse ScanChannelOfMultiTemperatureCollector(DataAcquisitionChannelInfoBase channelInfo)
        {
            // A null result means the device does not support multi-channel reading. A non-null
            // result may still be a failed response, and only a correct one updates
            // CurrentChannelInfo.
            if (WorkingDevice.CommInstance is IReadingMultiChannelData)
            {
                CommResponse tmpResult = (WorkingDevice.CommInstance as IReadingMultiChannelData).ScanChannel(channelInfo);
                if (tmpResult != null && tmpResult.IsCorrect)
                {
                    CurrentChannelInfo = channelInfo;
                }
                return tmpResult;
            }
            return null;
        }



        public void DelayOfMultiTemperatureCollector(DataAcquisitionChannelInfoBase channelInfo)
        {
            // This only waits on the device and leaves the recorded channel unchanged.
            if (WorkingDevice.CommInstance is IReadingMultiChannelData)
            {
                (WorkingDevice.CommInstance as IReadingMultiChannelData).WaitingForDataReady(channelInfo);
            }
        }

        public bool ScanSwitchChannelEfficiently(DataAcquisitionChannelInfo channelInfo)
        {
            if (WorkingDevice.CommInstance is IEffectiveReadingTemperatureSwitchValue)
            {
                IEffectiveReadingTemperatureSwitchValue device = WorkingDevice.CommInstance as IEffectiveReadingTemperatureSwitchValue;
                // When scanning is disabled, the method reports success without scanning and
                // without changing CurrentChannelInfo. It returns false only when the interface is
                // missing or the scan fails to start.
                if (!device.EnabledScanSwitchChannel)
                {
                    return true;
                }
                else if (device.StartScanSwitchChannel(channelInfo))
                {
                    CurrentChannelInfo = channelInfo;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only stored here for callers to share; no method of this class reads it.
        /// </summary>
        MeasuringGearBase _CurrMeasuringGear = null;
        public MeasuringGearBase CurrMeasuringGear
        {
            get { return _CurrMeasuringGear; }
            set { SetPropertyValue(ref _CurrMeasuringGear, value, () => CurrMeasuringGear); }
        }
        DataAcquisitionChannelInfoBase _CurrMultimeterMeasuringChannelInfo;
        public DataAcquisitionChannelInfoBase CurrMultimeterMeasuringChannelInfo
        {
            get { return _CurrMultimeterMeasuringChannelInfo; }
            set { SetPropertyValue(ref _CurrMultimeterMeasuringChannelInfo, value, () => CurrMultimeterMeasuringChannelInfo); }
        }

        public void CloseDevice()
        {
            // WorkingDevice and its CommInstance must be non-null. Close and keyboard unlock
            // happen only when an underlying comm instance exists.
            if (WorkingDevice.CommInstance.DeviceCommInstance != null)
            {
                WorkingDevice.CommInstance.LockKeyboard(false);
                WorkingDevice.CommInstance.Close();
            }

            // This is cleared even when nothing was closed, so the next InitializeSharingDevice
            // call opens and sets up the device again.
            IsInitialized = false;
        }

    }
}
