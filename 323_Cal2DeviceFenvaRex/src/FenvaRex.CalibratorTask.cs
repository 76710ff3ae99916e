/*
 * Adds calibrator task management to the FenvaRex multimeter driver, along with fixed capability
 * answers for current commutation and three-wire RTD measurement. CreateTasks walks a task list
 * and hands each entry to SendTask. SendTask checks the entry against a lazily built list of
 * supported UUT types, builds a CPPI task structure with CreateInfo and sends it over the device
 * link under the shared locker. The outcome of each send is stored in the task's IsDownload flag.
 * Commutation and channel-switching commands throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.CalibratorTask;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Data.DPC;
using Selbera.Comm.Devices;

namespace Cal2.Device.FenvaRex
{
    public partial class FenvaRex : MultimeterBase , ICalibratorTask, IMultiChannelTemperatureCollector, ICurrentCommutation, IAutoMeasuringWire3RTD
    {
        #region 定义属性

        /// <summary>
        /// Maps the present acquisition rate to a delay value: Slow gives 2000, MediumUnableFilter
        /// gives 1000, and any other rate gives 100.
        /// </summary>
        private int GetDelayTimeByRate()
        {
            if (_PresentRate == DataAcquisitionRate.Slow)
                return 2000;
            if (_PresentRate == DataAcquisitionRate.MediumUnableFilter)
                return 1000;
            return 100;
        }

        /// <summary>
        /// The hardware handles three-wire lead resistance itself and offers no command to change
        /// the wiring method, so SwitchChannel below throws NotSupportedException.
        /// </summary>
        bool IAutoMeasuringWire3RTD.HardwareMeasuringWirewoundResistance
        {
            get { return true; }
        }

        bool IAutoMeasuringWire3RTD.IsSupportChangingChannelWiringMethodCommand
        {
            get { return false; }
        }

        /// <summary>
        /// Commutation is reported as done by the hardware with no command available, so both
        /// CurrentCommunicate overloads throw and CurrentDirection always reads Unknown.
        /// </summary>
        bool ICurrentCommutation.HardwareCurrentCommutation
        {
            get { return true; }
        }

        ushort ICurrentCommutation.DefaultDelayOfCurrentCommutation
        {
            get { return 0; }
        }

        bool ICurrentCommutation.IsSupportCurrentCommutationCommand
        {
            get { return false; }
        }

        public DirectionOfCurrent CurrentDirection
        {
            get { return DirectionOfCurrent.Unknown; }
        }

        #endregion
        
        #region ICurrentCommutation 成员

        bool ICurrentCommutation.CurrentCommunicate()
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.CurrentCommunicate(DirectionOfCurrent direction)
        {
            throw new NotSupportedException();
        }

        bool ICurrentCommutation.IsCompatibleWithSpecifiedMultimeter(Cal2.Device.Interfaces.Base.ISolutionDevice multimeter)
        {
            throw new NotSupportedException();
        }

        #endregion

        bool IAutoMeasuringWire3RTD.SwitchChannel(int channelNum, int wiringMethod)
        {
            throw new NotSupportedException();
        }

        List<UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            // The list is built on the first call and cached in the field. Later calls return that
            // same list instance, so a caller that modifies it also changes what SendTask checks
            // against.
            if (_SupportUUTTaskTypes == null)
            {
                lock (locker)
                {
                    _SupportUUTTaskTypes = new List<UUTType>();
                    List<int> ids = TASK_TYPE_IDS;
                    foreach (int id in ids)
                    {
                        UUTType uutType = UUTTypeHelper.GetUUTType(id);
                        // The object cast makes this a plain reference null test that bypasses any
                        // overloaded == on UUTType. Ids the helper cannot resolve, and types
                        // without task management, are left out.
                        if ((object)uutType != null && uutType.SupportTaskManagement)
                        {
                            _SupportUUTTaskTypes.Add(uutType);
                        }
                    }
                }
            }

            return _SupportUUTTaskTypes;
        }

        /// <summary>
        /// 创建目录前，让某固件去选择目录
        /// </summary>
        /// <returns>是否成功选择</returns>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            return true;
        }
        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count <= 0)
                return;
            for (int i = 0; i < taskInfoList.Count; i++)
            {
                CalibratorTaskInfo taskInfo = taskInfoList[i];
                if ((object)taskInfo == null)
                    continue;
                ((ICalibratorTask)this).SendTask(ref taskInfo);
                // SendTask receives the entry by ref, so storing it back keeps the list holding
                // the IsDownload value that SendTask set.
                taskInfoList[i] = taskInfo;
            }
        }

        #region 设备支持任务管理的属性
        /// <summary>
        /// 发送当前Task的信息到锁定设备
        /// </summary>
        /// <param name="taskInfo">任务信息结构体</param>
        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            var supportTypes = ((ICalibratorTask)this).GetSupportUUTTaskTypes();
            var uutTypeId = taskInfo.UUTType.UUTTypeID;
            // Rejects a task whose UUT type id matches none of the supported types, for example an
            // id absent from TASK_TYPE_IDS, without contacting the device.
            if (supportTypes.Count(type => type.UUTTypeID == uutTypeId) < 1)
            {
                taskInfo.IsDownload = false;
                return;
            }

            string deviceVersion = ((ISolutionDevice)this).GetDeviceVersion();
            TaskCPPICalInfoStruct cppiTaskInfoStruct;
            // CreateInfo converts the task into the structure sent to the device; when it fails,
            // nothing is sent and the task is marked not downloaded.
            if (!CreateInfo(taskInfo, out cppiTaskInfoStruct))
            {
                taskInfo.IsDownload = false;
                return;
            }

            // The send runs under the same locker that guards the type cache, so it cannot overlap
            // other locked sections of this class.
            lock (locker)
            {
                iResponse response2 = ((DPCBase)_DeviceCommInstance).SendCPPITaskInfo(cppiTaskInfoStruct);
                // IsDownload mirrors whether the device answered the CPPI task message correctly.
                if (response2.IsCorrect)
                {
                    taskInfo.IsDownload = true;
                }
                else
                {
                    taskInfo.IsDownload = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// -1: the device does not report a task count; task listing, removal and record import
        /// below are no-ops that report success, as on the other calibrators that only take tasks.
        /// </summary>
        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            return -1;
        }

        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
        }

        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
        }

        bool ICalibratorTask.RemoveAllTasks()
        {
            return true;
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
        }

        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
        }

        bool ICalibratorTask.RemoveAllRecords()
        {
            return true;
        }
    }
}
