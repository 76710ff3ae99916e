/*
 * Represents one row in a device scan result and carries the identity and configuration that the
 * rest of the test program reads. That includes UUT info, communication address and settings, a
 * device configuration, channel indexes, wireless and station details, a check flag and a sequence
 * number. A scan can report several modules for one row. In that case UUTInfoList, DeviceInfoList
 * and ModuleIDList are kept in the same order, and choosing a module ID through
 * ModuleSelectionChangedCommand swaps UUTInfo and DeviceInfo to that module's entries. The
 * Visibility properties let the view show or grey out the module column per row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Device.Communications;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class ScanedDevice : Cal2.Windows.Mvvm.SimpleViewModel, ICheckedObject, ISequencedObject
    {
        private UUTBaseInfo _UUTInfo;
        private string _UUTCommAddress;

        /// <summary>
        /// Both indexes start at 0 and are only stored and exposed here. No code in this class
        /// interprets them.
        /// </summary>
        int _MCSDIndex = 0;
        int _MCSDChannelIndex = 0;

        string _HostDeviceFactoryNo;
        /// <summary>
        /// These lists start empty, not null, so a row built without a module scan can still be
        /// read safely. Their order must match ModuleIDList for ModuleSelectionChanged to pick the
        /// right pair.
        /// </summary>
        private List<UUTBaseInfo> _UUTInfoList = new List<UUTBaseInfo>();

        private ObservableCollection<string> _ModuleIDList = new ObservableCollection<string>();
        private string _SelectedModuleID;

        private ConfigurableDevice _DeviceInfo;
        private List<ConfigurableDevice> _DeviceInfoList = new List<ConfigurableDevice>();

        private CommunicationConfiguration _CommConfig;
        /// <summary>
        /// 模块显示列
        /// </summary>
        private Visibility _ShowModuleColumn = Visibility.Collapsed;
        /// <summary>
        /// 显示模块不可用灰色显示
        /// </summary>
        private Visibility _ShowModuleGrid = Visibility.Collapsed;

        private bool _IsSetWirelessMaster = false;

        /// <summary>
        /// zigBee主机厂号
        /// </summary>
        private string _ZigbeeMacAddress;
        private bool _IsChecked;
        private int _SequenceNumber;
        private string _StationName = null;
        private bool _IsWaitOpen=false;
        private int _WaitTime=3000;
        /// <summary>
        /// The command is created here so the view can bind to it as soon as the row exists. It
        /// takes no parameter and reads SelectedModuleID instead.
        /// </summary>
        public ScanedDevice()
        {
            ModuleSelectionChangedCommand = new Cal2.Windows.Mvvm.DelegateCommand(ModuleSelectionChanged);
        }
        public Cal2.Windows.Interfaces.IDelegateCommand ModuleSelectionChangedCommand { get; private set; }

        public UUTBaseInfo UUTInfo
        {
            get { return _UUTInfo; }
            set
            {
                SetPropertyValue(ref _UUTInfo, value, () => UUTInfo);
            }
        }

        public string UUTCommAddress
        {
            get { return _UUTCommAddress; }
            set
            {
                SetPropertyValue(ref _UUTCommAddress, value, () => UUTCommAddress);
            }
        }

        public int MCSDIndex
        {
            get { return _MCSDIndex; }
            set
            {
                SetPropertyValue(ref _MCSDIndex, value, () => MCSDIndex);
            }
        }

        public int MCSDChannelIndex
        {
            get { return _MCSDChannelIndex; }
            set
            {
                SetPropertyValue(ref _MCSDChannelIndex, value, () => MCSDChannelIndex);
            }
        }

        public string HostDeviceFactoryNo
        {
            get { return _HostDeviceFactoryNo; }
            set
            {
                SetPropertyValue(ref _HostDeviceFactoryNo, value, () => HostDeviceFactoryNo);
            }
        }
        public List<UUTBaseInfo> UUTInfoList
        {
            get { return _UUTInfoList; }
            set
            {
                SetPropertyValue(ref _UUTInfoList, value, () => UUTInfoList);
            }
        }

        public ObservableCollection<string> ModuleIDList
        {
            get { return _ModuleIDList; }
            set
            {
                SetPropertyValue(ref _ModuleIDList, value, () => ModuleIDList);
            }
        }

        public string SelectedModuleID
        {
            get { return _SelectedModuleID; }
            set
            {
                SetPropertyValue(ref _SelectedModuleID, value, () => SelectedModuleID);
            }
        }

        public ConfigurableDevice DeviceInfo
        {
            get { return _DeviceInfo; }
            set
            {
                SetPropertyValue(ref _DeviceInfo, value, () => DeviceInfo);
            }
        }

        public List<ConfigurableDevice> DeviceInfoList
        {
            get { return _DeviceInfoList; }
            set { SetPropertyValue(ref _DeviceInfoList, value, () => DeviceInfoList); }
        }

        public CommunicationConfiguration CommConfig
        {
            get { return _CommConfig; }
            set
            {
                SetPropertyValue(ref _CommConfig, value, () => CommConfig);
            }
        }
        /// <summary>
        /// 显示模块信息列
        /// </summary>
        public Visibility ShowModuleColumn
        {
            get { return _ShowModuleColumn; }
            set
            {
                SetPropertyValue(ref _ShowModuleColumn, value, () => ShowModuleColumn);
            }
        }

        /// <summary>
        /// 显示模块被置灰过程
        /// </summary>
        public Visibility ShowModuleGrid
        {
            get { return _ShowModuleGrid; }
            set
            {
                SetPropertyValue(ref _ShowModuleGrid, value, () => ShowModuleGrid);
            }
        }

        /// <summary>
        /// 该模块是不是被设置成为了主机模块
        /// </summary>
        public bool IsSetWirelessMaster
        {
            get { return _IsSetWirelessMaster; }
            set
            {
                SetPropertyValue(ref _IsSetWirelessMaster, value, () => IsSetWirelessMaster);
            }
        }

        /// <summary>
        /// zigBee主机厂号
        /// </summary>
        public string ZigbeeMacAddress
        {
            get { return _ZigbeeMacAddress; }
            set
            {
                SetPropertyValue(ref _ZigbeeMacAddress, value, () => ZigbeeMacAddress);
            }
        }

        /// <summary>
        /// This is a plain auto-property with no change notification, so a bound view does not
        /// update if it changes later.
        /// </summary>
        public bool IsRescan { get; set; }

        /// <summary>
        /// 源压力站名称
        /// </summary>
        public string StationName
        {
            get { return _StationName; }
            set { SetPropertyValue(ref _StationName, value, () => StationName); }
        }

        public bool IsWaitOpen
        {
            get
            {
                return _IsWaitOpen;
            }
            set
            {
                SetPropertyValue(ref _IsWaitOpen, value, () => IsWaitOpen);
            }
        }
        public int WaitTime
        {
            get
            {
                return _WaitTime;
            }
            set
            {
                SetPropertyValue(ref _WaitTime, value, () => WaitTime);
            }
        }

        /// <summary>
        /// IsChecked and SequenceNumber notify like the other properties, and neither has any side
        /// effect in this class.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, () => IsChecked); }
        }

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        /// <summary>
        /// 通过搜索出来的模块切换UUTInfo和DeviceInfo
        /// </summary>
        void ModuleSelectionChanged()
        {
            // The position of SelectedModuleID in ModuleIDList is used as the index into both
            // parallel lists. For example, with IDs ["A","B"] and "B" selected, index 1 picks the
            // second UUTInfo and DeviceInfo. An ID not in the list gives -1, and indexing with it
            // throws.
            UUTInfo = UUTInfoList[ModuleIDList.IndexOf(SelectedModuleID)];
            DeviceInfo = DeviceInfoList[ModuleIDList.IndexOf(SelectedModuleID)];
        }
    }
}
