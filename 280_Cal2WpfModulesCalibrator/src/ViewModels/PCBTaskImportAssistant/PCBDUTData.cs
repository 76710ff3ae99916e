/*
 * Holds one device-under-test entry read from an imported file as a bindable row. It adds device
 * type, category, creation and update times and the instrument record to the name, serial number
 * and selection fields inherited from PCBDataBase. Every setter goes through the base class's
 * SetPropertyValue, and GetDeviceInfo turns the row into a one-line description.
 */
using Cal2.Wpf.ModuleBase;
using System;
using System.Linq.Expressions;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// 保存被检设备导入的文件中的数据
    /// </summary>
    public class PCBDUTData : PCBDataBase
    {
        #region 属性
        private UUTType _DeviceType;
        /// <summary>
        /// 获取或设置DeviceType
        /// </summary>
        public UUTType DeviceType
        {
            get { return _DeviceType; }
            set
            {
                // Each setter in this class passes its backing field by ref, plus an expression
                // that names the property. Because the property is referenced in code rather than
                // written as a string literal, the compiler checks the name.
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

        /// <summary>
        /// CreateDate, like UpdateDate, stays at DateTime.MinValue until an importer assigns it,
        /// because DateTime is a value type.
        /// </summary>
        private DateTime _CreateDate;
        /// <summary>
        /// 获取或设置产品创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set
            {
                SetPropertyValue<DateTime>(ref _CreateDate, value, () => CreateDate);
            }
        }

        private DateTime _UpdateDate;
        /// <summary>
        /// 获取或编辑产品最后更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set
            {
                SetPropertyValue<DateTime>(ref _UpdateDate, value, () => UpdateDate);
            }
        }

        private DIInstrument _DIInstrument;
        /// <summary>
        /// 获取或设置仪表信息
        /// </summary>
        public DIInstrument DIInstrument
        {
            get { return _DIInstrument; }
            set
            {
                SetPropertyValue<DIInstrument>(ref _DIInstrument, value, () => DIInstrument);
            }
        }

        #endregion
        #region 方法
        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public override string GetDeviceInfo()
        {
            // Joins the enum name of DeviceType with DeviceName and DeviceNo, one space apart. A
            // null name or number formats as empty text, so a missing name leaves two spaces
            // between the type and the serial number.
            return string.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
        #endregion 
    }
}
