/*
 * Three plain data holders, ConST811MItem, ConST811SItem and ConST811ExtPMItem, carry the settings
 * and readings of one pressure item. Each is a set of get/set properties over private fields, with
 * no validation, conversion or change notification, so a caller reads back exactly what was
 * written. Every number is kept as a string beside a separate unit string, and nothing here parses
 * the numbers or links them to their units. All three share the value, range, unit, pressure type,
 * control state and external module flag members. The M item adds two switch channels and a group
 * of Hart readings, and the S item adds an output set value and a supply power setting.
 */
namespace Telveria.FW.Common
{
    /// <summary>
    /// The constructor sets nothing, so a new item starts with ItemType None, the other enum
    /// members at their zero value, every string null and ExtModuleEnabled false.
    /// </summary>
    public class ConST811MItem
    {
        /// <summary>
        /// Only this enum field gets an explicit start value; PType, ControlPState and the switch
        /// states fall back to whichever member has the value 0.
        /// </summary>
        private ConST811MItemType itemType = ConST811MItemType.None;
        /// <summary>
        /// 参数类型
        /// </summary>
        public ConST811MItemType ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
            }
        }
        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        /// <summary>
        /// Value, RangeUp and RangeDown are independent strings: nothing checks that they are
        /// numeric, that RangeDown is below RangeUp, or that Value lies between them.
        /// </summary>
        private string _value;
        /// <summary>
        /// 设定值（可编辑）
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        private string _rangeUp; 
        /// <summary>
        /// 量程上限
        /// </summary>
        public string RangeUp
        {
            get
            {
                return _rangeUp;
            }
            set
            {
                _rangeUp = value;
            }
        }
        private string _rangeDown;
        /// <summary>
        /// 量程下限
        /// </summary>
        public string RangeDown
        {
            get
            {
                return _rangeDown;
            }
            set
            {
                _rangeDown = value;
            }
        }
        /// <summary>
        /// Unit is plain text, and changing it does not rescale Value or the range strings.
        /// </summary>
        private string unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }
        private PressureType pType;
        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType
        {
            get
            {
                return pType;
            }
            set
            {
                pType = value;
            }
        }
        private ControlPressureState controlPState;
        /// <summary>
        /// 压力控制状态
        /// </summary>
        public ControlPressureState ControlPState
        {
            get
            {
                return controlPState;
            }
            set
            {
                controlPState = value;
            }
        }
        /// <summary>
        /// Setting this flag changes no other member of the item.
        /// </summary>
        private bool extModuleEnabled;
        /// <summary>
        /// PM630外部模块状态
        /// </summary>
        public bool ExtModuleEnabled
        {
            get
            {
                return extModuleEnabled;
            }
            set
            {
                extModuleEnabled = value;
            }
        }

        /// <summary>
        /// CurrentSwitchState is stored apart from SwitchStateI and SwitchStateII, and no setter
        /// keeps it in step with either channel.
        /// </summary>
        private SwitchState currentSwitchState;
        /// <summary>
        /// 当前开关状态
        /// </summary>
        public SwitchState CurrentSwitchState
        {
            get
            {
                return currentSwitchState;
            }
            set
            {
                currentSwitchState = value;
            }
        }
        private SwitchState switchStateI; //开关状态
        /// <summary>
        /// 开关状态I
        /// </summary>
        public SwitchState SwitchStateI
        {
            get
            {
                return switchStateI;
            }
            set
            {
                switchStateI = value;
            }
        }

        private string switchValueI;//开关设定值
        /// <summary>
        /// 开关状态I量程
        /// </summary>
        public string SwitchValueI
        {
            get
            {
                return switchValueI;
            }
            set
            {
                switchValueI = value;
            }
        }

        private string switchUnitI;
        /// <summary>
        /// 开关状态I单位
        /// </summary>
        public string SwitchUnitI
        {
            get
            {
                return switchUnitI;
            }
            set
            {
                switchUnitI = value;
            }
        }
        private SwitchState switchStateII;//开关状态
        /// <summary>
        /// 开关状态II
        /// </summary>
        public SwitchState SwitchStateII
        {
            get
            {
                return switchStateII;
            }
            set
            {
                switchStateII = value;
            }
        }

        private string switchValueII;//开关设定值
        /// <summary>
        /// 开关状态II量程
        /// </summary>
        public string SwitchValueII
        {
            get
            {
                return switchValueII;
            }
            set
            {
                switchValueII = value;
            }
        }

        private string switchUnitII;
        /// <summary>
        /// 开关状态II单位
        /// </summary>
        public string SwitchUnitII
        {
            get {
                return switchUnitII;
            }
            set {
                switchUnitII = value;
            }
        }


        /// <summary>
        /// The Hart members come as value and unit pairs (HartPv with HartPvUnit, HartPvAo with
        /// HartPvAoUnit, HartCa with HartCaUnit), all strings, so writing one half of a pair leaves
        /// the other unchanged.
        /// </summary>
        private string hartPv;
        /// <summary>
        /// HART变送器测量值
        /// </summary>
        public string HartPv
        {
            get
            {
                return hartPv;
            }
            set
            {
                hartPv = value;
            }
        }

        private string hartPvUnit;

        /// <summary>
        /// HART变送器测量值单位
        /// </summary>
        public string HartPvUnit
        {
            get
            {
                return hartPvUnit;
            }
            set
            {
                hartPvUnit = value;
            }
        }

        private string hartPvAo;

        /// <summary>
        /// HART变送器PV的模拟输出
        /// </summary>
        public string HartPvAo
        {
            get
            {
                return hartPvAo;
            }
            set
            {
                hartPvAo = value;
            }
        }

        private string hartPvAoUnit;

        /// <summary>
        /// hartPvAo单位
        /// </summary>
        public string HartPvAoUnit
        {
            get
            {
                return hartPvAoUnit;
            }
            set
            {
                hartPvAoUnit = value;
            }
        }


        private string hartCa;
        /// <summary>
        /// HART变送器电流环路输出
        /// </summary>
        public string HartCa
        {
            get { return hartCa; }
            set { hartCa = value; }
        }

        private string hartCaUnit;

        /// <summary>
        /// hartCa单位
        /// </summary>
        public string HartCaUnit
        {
            get { return hartCaUnit; }
            set { hartCaUnit = value; }
        }

        /// <summary>
        /// HartScaleValue and HartScale are further strings; the code draws no relation between
        /// them and HartCa or the range members.
        /// </summary>
        private string hartScaleValue;

        /// <summary>
        /// 量程对应hartCa值
        /// </summary>
        public string HartScaleValue
        {
            get { return hartScaleValue; }
            set { hartScaleValue = value; }
        }


        private string hartScale;

        /// <summary>
        /// 量程
        /// </summary>
        public string HartScale
        {
            get { return hartScale; }
            set { hartScale = value; }
        }




        /// <summary>
        /// 空构造函数实现
        /// </summary>
        public ConST811MItem()
        {
        }

        /// <summary>
        /// Returns an empty string instead of the type name that object.ToString would give, so
        /// text built from an item shows nothing for it.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Repeats the leading members of ConST811MItem as separate copies rather than through a shared
    /// base class, so a change to one class does not carry over to the others.
    /// </summary>
    public class ConST811SItem
    {
        private ConST811SItemType itemType = ConST811SItemType.None;
        /// <summary>
        /// 参数类型
        /// </summary>
        public ConST811SItemType ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
            }
        }
        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        private string _value;
        /// <summary>
        /// 设定值（可编辑）
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        private string _rangeUp;
        /// <summary>
        /// 量程上限
        /// </summary>
        public string RangeUp
        {
            get
            {
                return _rangeUp;
            }
            set
            {
                _rangeUp = value;
            }
        }
        private string _rangeDown;
        /// <summary>
        /// 量程下限
        /// </summary>
        public string RangeDown
        {
            get
            {
                return _rangeDown;
            }
            set
            {
                _rangeDown = value;
            }
        }
        private string unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }
        private PressureType pType;
        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType
        {
            get
            {
                return pType;
            }
            set
            {
                pType = value;
            }
        }
        private ControlPressureState controlPState;
        /// <summary>
        /// 压力控制状态
        /// </summary>
        public ControlPressureState ControlPState
        {
            get
            {
                return controlPState;
            }
            set
            {
                controlPState = value;
            }
        }
        /// <summary>
        /// SetValue is a separate string from Value; neither setter copies into the other.
        /// </summary>
        private string setValue;
        /// <summary>
        /// 压力输出设定值
        /// </summary>
        public string SetValue
        {
            get
            {
                return setValue;
            }
            set
            {
                setValue = value;
            }
        }
        /// <summary>
        /// Has no initializer, so SupplyPower starts at the zero value of SupplyPowerFun.
        /// </summary>
        private SupplyPowerFun supplyPower;
        /// <summary>
        /// 供电开关
        /// </summary>
        public SupplyPowerFun SupplyPower
        {
            get
            {
                return supplyPower;
            }
            set
            {
                supplyPower = value;
            }
        }
        private bool extModuleEnabled;
        /// <summary>
        /// PM630外部模块状态
        /// </summary>
        public bool ExtModuleEnabled
        {
            get
            {
                return extModuleEnabled;
            }
            set
            {
                extModuleEnabled = value;
            }
        }

        /// <summary>
        /// 空构造函数实现
        /// </summary>
        public ConST811SItem()
        {
        }

        /// <summary>
        /// Returns an empty string instead of the type name, the same as the other two classes.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Has no ItemType or Name; its remaining members match the ones shared by the other two
    /// classes and start at the same defaults.
    /// </summary>
    public class ConST811ExtPMItem
    {
        
        private string _value;
        /// <summary>
        /// 设定值（可编辑）
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        private string _rangeUp;
        /// <summary>
        /// 量程上限
        /// </summary>
        public string RangeUp
        {
            get
            {
                return _rangeUp;
            }
            set
            {
                _rangeUp = value;
            }
        }
        private string _rangeDown;
        /// <summary>
        /// 量程下限
        /// </summary>
        public string RangeDown
        {
            get
            {
                return _rangeDown;
            }
            set
            {
                _rangeDown = value;
            }
        }
        private string unit;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }
        private PressureType pType;
        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType
        {
            get
            {
                return pType;
            }
            set
            {
                pType = value;
            }
        }
        private ControlPressureState controlPState;
        /// <summary>
        /// 压力控制状态
        /// </summary>
        public ControlPressureState ControlPState
        {
            get
            {
                return controlPState;
            }
            set
            {
                controlPState = value;
            }
        }
        private bool extModuleEnabled;
        /// <summary>
        /// PM630外部模块状态
        /// </summary>
        public bool ExtModuleEnabled
        {
            get
            {
                return extModuleEnabled;
            }
            set
            {
                extModuleEnabled = value;
            }
        }

        /// <summary>
        /// 空构造函数实现
        /// </summary>
        public ConST811ExtPMItem()
        {
        }

        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
