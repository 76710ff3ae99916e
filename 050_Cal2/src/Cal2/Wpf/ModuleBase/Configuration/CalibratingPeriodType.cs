/*
 * Describes one kind of calibration period as a bindable object: its name, a resource name, the
 * sub-type IDs it applies to, and a default interval with the ID of that interval's date type.
 * Every setter passes the field, the new value and the property's name to SetPropertyValue from
 * the SimpleViewModel base. The class is marked Serializable.
 */
using System;
using System.Collections.Generic;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    [Serializable]
    public class CalibratingPeriodType : SimpleViewModel
    {
        /// <summary>
        /// A null list and an empty list are both accepted as they are; the class itself never
        /// creates or copies the list, so whoever assigns it shares it with this object.
        /// </summary>
        private List<Int32> _SubUUTTypeIDList;
        /// <summary>
        /// 关联的副机型ID，如修正书中只有"修条目"和"修检定点"
        /// 而检定规程里有不同的副机型(SubUUT)，如SubUUTType为1，2，3的"变差检查"，就有几个固定的SubUUTTypeIDList，如：1，2，3
        /// </summary>
        public List<Int32> SubUUTTypeIDList
        {
            get { return _SubUUTTypeIDList; }
            set { SetPropertyValue(ref _SubUUTTypeIDList, value, () => SubUUTTypeIDList); }
        }

        private String _ResxName;
        /// <summary>
        /// 资源文件名
        /// </summary>
        public String ResxName
        {
            get { return _ResxName; }
            // The string form of the property name is not checked by the compiler, unlike the
            // lambda form used by the other setters, so renaming this property means editing the
            // literal by hand.
            set { SetPropertyValue(ref _ResxName, value, "ResxName"); }
        }

        private String _Name;
        /// <summary>
        /// 名称, 如：变差检查, 有功功率检查, 二次零位检验等
        /// </summary>
        public String Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        private Int32 _DefaultValue;
        /// <summary>
        /// 默认时间间隔
        /// </summary>
        public Int32 DefaultValue
        {
            get { return _DefaultValue; }
            set { SetPropertyValue(ref _DefaultValue, value, () => DefaultValue); }
        }

        private Int32 _DefaultDateTypeID;
        /// <summary>
        /// 默认时间间隔类型ID
        /// </summary>
        public Int32 DefaultDateTypeID
        {
            get { return _DefaultDateTypeID; }
            set { SetPropertyValue(ref _DefaultDateTypeID, value, () => DefaultDateTypeID); }
        }
    }
}
