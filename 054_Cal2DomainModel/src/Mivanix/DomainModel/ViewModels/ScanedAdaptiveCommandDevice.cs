/*
 * Holds one device found by a scan as a bindable list entry. It carries the communication instance
 * and configuration, the reported name and version, an existence flag, and the check state and
 * sequence number required by ICheckedObject and ISequencedObject. Each property is a plain stored
 * value set through the base class's SetPropertyValue, and no property reads or updates another.
 */
using Cal2.Core.Interfaces;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;

namespace Cal2.DomainModel.ViewModels
{
    /// <summary>
    /// 扫描自身类型、自身版本的设备
    /// </summary>
    public class ScanedAdaptiveCommandDevice : Cal2.Windows.Mvvm.SimpleViewModel, ICheckedObject, ISequencedObject
    {
        private ISolutionDevice _CommInstance;
        /// <summary>
        /// 获取或设置扫描到的设备通信实例
        /// </summary>
        public ISolutionDevice CommInstance
        {
            get => _CommInstance;
            set
            {
                SetPropertyValue(ref _CommInstance, value, nameof(CommInstance));
            }
        }

        private CommunicationConfiguration _CommConfig;
        /// <summary>
        /// 获取或设置扫描到的设备的通讯配置
        /// </summary>
        public CommunicationConfiguration CommConfig
        {
            get => _CommConfig;
            set
            {
                SetPropertyValue(ref _CommConfig, value, nameof(CommConfig));
            }
        }

        private string _DeviceName;
        /// <summary>
        /// 获取或设置扫描到的设备对象的名称
        /// </summary>
        public string DeviceName
        {
            get => _DeviceName;
            set
            {
                SetPropertyValue(ref _DeviceName, value, nameof(DeviceName));
            }
        }

        private string _DeviceVersion;
        /// <summary>
        /// 获取或设置扫描到的设备的版本号
        /// </summary>
        public string DeviceVersion
        {
            get => _DeviceVersion;
            set
            {
                SetPropertyValue(ref _DeviceVersion, value, nameof(DeviceVersion));
            }
        }

        private bool _IsExist;

        /// <summary>
        /// Stores whatever existence result the code that creates the entry assigns. This class
        /// never sets or reads it.
        /// </summary>
        public bool IsExist
        {
            get { return _IsExist; }
            set { SetPropertyValue(ref _IsExist, value, () => this.IsExist); }
        }

        private bool _IsChecked;
        /// <summary>
        /// 获取或设置该设备对象是否被选中
        /// </summary>
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                SetPropertyValue(ref _IsChecked, value, nameof(IsChecked));
            }
        }

        private int _SequenceNumber;
        /// <summary>
        /// 获取或设置该设备的序号
        /// </summary>
        public int SequenceNumber
        {
            get => _SequenceNumber;
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, nameof(SequenceNumber));
            }
        }
    }
}
