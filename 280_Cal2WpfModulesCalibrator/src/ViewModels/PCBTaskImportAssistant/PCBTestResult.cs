/*
 * Holds one imported test result as a bindable row. It keeps the result ID, device type and
 * category, task name, data type, calibration date, pass flag and the DIResult record, alongside
 * the device identity and selection fields from PCBDataBase. All setters go through
 * SetPropertyValue, and GetDeviceInfo formats the same three-part description as PCBDUTData.
 */
using System;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.PCB.Data;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Types;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// 保存导入的测试任务数据
    /// </summary>
    public class PCBTestResult:PCBDataBase
    {
        #region 属性

        private string _ResultID;
        /// <summary>
        /// 获取或设置查询编号
        /// </summary>
        public string ResultID
        {
            get { return _ResultID; }
            set
            {
                SetPropertyValue<string>(ref _ResultID, value, () => ResultID);
            }
        }

        /// <summary>
        /// DeviceType and Category repeat the same-named properties of PCBDUTData rather than
        /// living in PCBDataBase, so a change to one class's fields does not carry over to the
        /// other.
        /// </summary>
        private UUTType _DeviceType;
        /// <summary>
        /// 获取或设置设备类型
        /// </summary>
        public UUTType DeviceType
        {
            get { return _DeviceType; }
            set
            {
                SetPropertyValue<UUTType>(ref _DeviceType, value, () => DeviceType);
            }
        }

        private InstrumentCategory _Category;
        /// <summary>
        /// 获取或设置产品分类
        /// </summary>
        public InstrumentCategory Category
        {
            get { return _Category; }
            set
            {
                SetPropertyValue<InstrumentCategory>(ref _Category, value, () => Category);
            }
        }

        private string _TaskName;
        /// <summary>
        /// 获取或设置多功能校验仪名称
        /// </summary>
        public string TaskName
        {
            get { return _TaskName; }
            set
            {
                SetPropertyValue<string>(ref _TaskName, value, () => TaskName);
            }
        }

        private TestDataType _DataType;
        /// <summary>
        /// 任务类型
        /// </summary>
        public TestDataType DataType
        {
            get { return _DataType; }
            set { SetPropertyValue<TestDataType>(ref _DataType, value, () => DataType); }
        }

        /// <summary>
        /// CalDate and Pass keep their defaults, DateTime.MinValue and false, until they are set,
        /// so an unfilled row reads as not passed.
        /// </summary>
        private DateTime _CalDate;
        /// <summary>
        /// 获取或设置校准日期
        /// </summary>
        public DateTime CalDate
        {
            get { return _CalDate; }
            set
            {
                SetPropertyValue<DateTime>(ref _CalDate, value, () => CalDate);
            }
        }

        private bool _Pass;
        /// <summary>
        /// 获取或设置是否合格
        /// </summary>
        public bool Pass
        {
            get { return _Pass; }
            set
            {
                SetPropertyValue<bool>(ref _Pass, value, () => Pass);
            }
        }

        /// <summary>
        /// The whole DIResult record is kept alongside the separate fields above. Nothing here
        /// keeps the two in step, so writing one does not update the other.
        /// </summary>
        private DIResult _DIResult;
        /// <summary>
        /// 获取或设置结果
        /// </summary>
        public DIResult DIResult
        {
            get { return _DIResult; }
            set
            {
                SetPropertyValue<DIResult>(ref _DIResult, value, () => DIResult);
            }
        }

        #endregion

        #region 方法

        public override string GetDeviceInfo()
        {
            // Formats the enum name of DeviceType, then DeviceName and DeviceNo, separated by
            // single spaces. A null name or serial number formats as empty text.
            return string.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
        #endregion
    }
}
