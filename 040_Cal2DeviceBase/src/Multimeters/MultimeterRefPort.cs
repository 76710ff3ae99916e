/*
 * Describes multimeter wiring terminals as fixed, shared instances in two sets: MultimeterRefPort
 * (IDs 100–122) and MultimeterPort (IDs 0–22). Each terminal lists the gear IDs it can be used
 * with. A common terminal lists every gear that pairs with it, and a composite terminal lists the
 * union of the terminals it joins. The instances are built once in each static constructor and
 * reached through static properties. Every property, including the GearIDs list, is publicly
 * settable, so a change to a shared instance is seen by all its users. MultimeterRefPort can also
 * give a terminal a range limit on extra gears.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Domain.Electricity;

namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 接线端口
    /// </summary>
    [Serializable]
    public class MultimeterRefPort
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        private byte _ID = 0;
        /// <summary>
        /// 是否公共端
        /// </summary>
        private bool _IsCom = false;
        /// <summary>
        /// 是否可用
        /// </summary>
        private bool _IsEnable = false;
        /// <summary>
        /// 档位
        /// </summary>
        private List<int> _GearIDs = new List<int>();
        /// <summary>
        /// 名称
        /// </summary>
        private string _Name = "";

        /// <summary>
        /// 无
        /// </summary>
        private static MultimeterRefPort _Null;
        public static MultimeterRefPort Null
        {
            get { return _Null; }
        }

        /// <summary>
        /// Ω(四线)
        /// </summary>
        private static MultimeterRefPort _RefΩ_4Wire ;
        public static MultimeterRefPort RefΩ_4Wire
        {
            get { return _RefΩ_4Wire; }
        }

        /// <summary>
        /// Ω(四线,COM)
        /// </summary>
        private static MultimeterRefPort _RefΩ_4Wire_Com;
        public static MultimeterRefPort RefΩ_4Wire_Com
        {
            get { return _RefΩ_4Wire_Com; }
        }

        /// <summary>
        /// U Ω mA
        /// </summary>
        private static MultimeterRefPort _V_Ω_mA;
        public static MultimeterRefPort V_Ω_mA
        {
            get { return _V_Ω_mA; }
        }

        /// <summary>
        /// 公共端
        /// </summary>
        private static MultimeterRefPort _RefCOM;
        public static MultimeterRefPort RefCOM
        {
            get { return _RefCOM; }
        }

        /// <summary>
        /// 电流
        /// </summary>
        private static MultimeterRefPort _RefCOMA;
        public static MultimeterRefPort RefCOMA
        {
            get { return _RefCOMA; }
        }

        /// <summary>
        /// 电压
        /// </summary>
        private static MultimeterRefPort _RefCOMV;
        public static MultimeterRefPort RefCOMV
        {
            get { return _RefCOMV; }
        }

        /// <summary>
        /// V Ω
        /// </summary>
        private static MultimeterRefPort _RefV_Ω;
        public static MultimeterRefPort RefV_Ω
        {
            get { return _RefV_Ω; }
        }

        /// <summary>
        /// mA
        /// </summary>
        private static MultimeterRefPort _RefmA;
        public static MultimeterRefPort RefmA
        {
            get { return _RefmA; }
        }

        /// <summary>
        /// A
        /// </summary>
        private static MultimeterRefPort _RefA;
        public static MultimeterRefPort RefA
        {
            get { return _RefA; }
        }

        static MultimeterRefPort()
        {
            // Gear numbers run from 1 to 16, and COM lists all of them. COM(V) and COM(A) split
            // them into {1–6, 16} and {7–15}, so each split common matches the gears of the V Ω
            // terminal or of the mA and A terminals together.
            _RefCOM = new MultimeterRefPort(100, "COM", new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, true, true);
            _RefCOMV = new MultimeterRefPort(101, "COM(V)", new List<int>() { 1, 2, 3, 4, 5, 6, 16 }, true, true);
            _RefCOMA = new MultimeterRefPort(102, "COM(A)", new List<int>() { 8, 9, 11, 12, 14, 15, 13, 7, 10 }, true, true);
            _RefV_Ω = new MultimeterRefPort(103, "V Ω", new List<int> { 1, 2, 3, 4, 5, 6, 16 });
            // AUX(mA) is the only terminal built with a limit. Besides its own gears {8, 9, 11,
            // 12, 14, 15}, it carries the A terminal's gears {13, 7, 10} as limit gears, with a
            // range of −2.2 A to 2.2 A and IsLimitRange true.
            _RefmA = new MultimeterRefPort(104, "AUX(mA)", new List<int> { 8, 9, 11, 12, 14, 15 }, new List<int> { 13, 7, 10 }, new CurrentRange(-2.2, 2.2, CurrentUnit.A), true );
            _RefA = new MultimeterRefPort(105, "A", new List<int> { 13, 7, 10 });
            // V Ω mA is the union of V Ω {1–6, 16} and AUX(mA) {8, 9, 11, 12, 14, 15}.
            _V_Ω_mA = new MultimeterRefPort(106, "V Ω mA", new List<int> { 1, 2, 3, 4, 5, 6, 16, 8, 9, 11, 12, 14, 15 });
            // Null is disabled, not common and has no gears.
            _Null = new MultimeterRefPort(120, "", new List<int>(), false, false);
            // The four-wire ports have no gears. Their IDs 121 and 122 sit with Null (120), apart
            // from the 100–106 terminals.
            _RefΩ_4Wire = new MultimeterRefPort(121, "Ω 4 Wire", new List<int>());
            // Unlike Ω 4 Wire, its four-wire partner is a common terminal and has an empty name.
            _RefΩ_4Wire_Com = new MultimeterRefPort(122, "", new List<int>(), true, true);
            
        }


        /// <summary>
        /// 标识
        /// </summary>
        public byte ID
        {
            // IDs are bytes, and the static instances use values from 100 to 122. The public
            // setter lets any instance, shared ones included, be renumbered.
            set { this._ID = value; }
            get { return this._ID; }
        }

        /// <summary>
        /// 是否公共端
        /// </summary>
        public bool IsCom
        {
            set { this._IsCom = value; }
            get { return this._IsCom; }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable
        {
            set { this._IsEnable = value; }
            get { return this._IsEnable; }
        }

        /// <summary>
        /// Stays false unless the six-argument constructor or the setter changes it. LimitGearIDs
        /// and LimitRange stay null on every other instance, so read them only when this is true.
        /// </summary>
        private bool _IsLimitRange = false;
        /// <summary>
        /// 是否有限制量程
        /// </summary>
        public bool IsLimitRange
        {
            get { return _IsLimitRange; }
            set { _IsLimitRange = value; }
        }

        private List<int> _LimitGearIDs = null;
        /// <summary>
        /// 限制档位
        /// </summary>
        public List<int> LimitGearIDs
        {
            get { return _LimitGearIDs; }
            set { _LimitGearIDs = value; }
        }

        /// <summary>
        /// Holds the allowed range for the limit gears, for example −2.2 A to 2.2 A for AUX(mA).
        /// </summary>
        private PhysicalQuantityRange _LimitRange =null;
        /// <summary>
        /// 限制量程
        /// </summary>
        public PhysicalQuantityRange LimitRange
        {
            get { return _LimitRange; }
            set { _LimitRange = value; }
        }

        /// <summary>
        /// 档位
        /// </summary>
        public List<int> GearIDs
        {
            // Returns the stored list itself, so adding to it changes the terminal for every
            // caller sharing the static instance.
            set { this._GearIDs = value; }
            get { return this._GearIDs; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            set { this._Name = value; }
            get { return this._Name; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultimeterRefPort(byte id, string name, List<int> gearIDs)
        {
            // Makes an ordinary terminal that is not common, is enabled and has no limit; the gear
            // list is kept by reference, not copied.
            _ID = id;
            _Name = name;
            _GearIDs = gearIDs;
            _IsCom = false;
            _IsEnable = true;
            _IsLimitRange = false;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultimeterRefPort(byte id, string name, List<int> gearIDs,bool isCom,bool isEnable=true)
        {
            // Lets the caller set common and enabled. Because isEnable defaults to true, a
            // disabled terminal such as Null must pass false explicitly.
            _ID = id;
            _Name = name;
            _GearIDs = gearIDs;
            _IsCom = isCom;
            _IsEnable = isEnable;
            _IsLimitRange = false;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MultimeterRefPort(byte id, string name, List<int> gearIDs, List<int> limitGearIDs,PhysicalQuantityRange range, bool isLimitRange)
        {
            // Always makes a non-common, enabled terminal and stores the limit gears and range as
            // given, even when isLimitRange is false.
            _ID = id;
            _Name = name;
            _GearIDs = gearIDs;
            _IsCom = false;
            _IsEnable = true;
            _IsLimitRange = isLimitRange;
            _LimitGearIDs = limitGearIDs;
            _LimitRange = range;

        }
    }

    /// <summary>
    /// 多用表接线端子
    /// </summary>
    [Serializable]
    public class MultimeterPort
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        private byte _ID = 0;
        /// <summary>
        /// 是否公共端
        /// </summary>
        private bool _IsCom = false;
        /// <summary>
        /// 是否可用
        /// </summary>
        private bool _IsEnable = false;
        /// <summary>
        /// 档位
        /// </summary>
        private List<int> _GearIDs = new List<int>();
        /// <summary>
        /// 名称
        /// </summary>
        private string _Name = "";

        /// <summary>
        /// COM端口
        /// </summary>
        private static MultimeterPort _COM;
        /// <summary>
        /// Unlike MultimeterRefPort, this class has a single COM, with ID 0; IDs 0–4 cover its
        /// physical and composite terminals.
        /// </summary>
        public static MultimeterPort COM
        {
            get { return _COM; }
        }

        /// <summary>
        /// 端口(A)
        /// </summary>
        private static MultimeterPort _A;
        public static MultimeterPort A
        {
            get { return _A; }
        }

        /// <summary>
        /// 端口(mA)
        /// </summary>
        private static MultimeterPort _mA;
        public static MultimeterPort mA
        {
            get { return _mA; }
        }

        /// <summary>
        /// 端口(V Ω)
        /// </summary>
        private static MultimeterPort _V_Ω;
        public static MultimeterPort V_Ω
        {
            get { return _V_Ω; }
        }

        /// <summary>
        /// 无
        /// </summary>
        private static MultimeterPort _Null;
        public static MultimeterPort Null
        {
            get { return _Null; }
        }

        /// <summary>
        /// Ω(四线)
        /// </summary>
        private static MultimeterPort _Ω_4Wire;
        public static MultimeterPort Ω_4Wire
        {
            get { return _Ω_4Wire; }
        }

        /// <summary>
        /// Ω(四线,COM)
        /// </summary>
        private static MultimeterPort _Ω_4Wire_Com;
        public static MultimeterPort Ω_4Wire_Com
        {
            get { return _Ω_4Wire_Com; }
        }

        /// <summary>
        /// U Ω mA
        /// </summary>
        private static MultimeterPort _V_Ω_mA;
        public static MultimeterPort V_Ω_mA
        {
            get { return _V_Ω_mA; }
        }


        static MultimeterPort()
        {
            // Same gear layout as MultimeterRefPort, but with one COM covering all 16 gears, no
            // split commons and no limit data. The mA terminal is named "mA μA" here.
            _COM = new MultimeterPort(0, "COM", new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 },true,true);
            _V_Ω = new MultimeterPort(1, "V Ω", new List<int> { 1, 2, 3, 4, 5, 6, 16 });
            _mA = new MultimeterPort(2, "mA μA", new List<int> { 8, 9, 11, 12, 14, 15 });
            _A = new MultimeterPort(3, "A", new List<int> { 13, 7, 10 });
            _V_Ω_mA = new MultimeterPort(4, "V Ω mA", new List<int> { 1, 2, 3, 4, 5, 6, 16,  8, 9, 11, 12, 14, 15 });
            // Null (20) and the four-wire terminals (21, 22) mirror the ones at 120–122: Null is
            // disabled with no gears, and only the four-wire COM is common.
            _Null = new MultimeterPort(20, "", new List<int>(),false,false);
            _Ω_4Wire = new MultimeterPort(21, "Ω 4 Wire", new List<int>());
            _Ω_4Wire_Com = new MultimeterPort(22, "", new List<int>(),true,true);
        }


        /// <summary>
        /// 标识
        /// </summary>
        public byte ID
        {
            set { this._ID = value; }
            get { return this._ID; }
        }

        /// <summary>
        /// 是否公共端
        /// </summary>
        public bool IsCom
        {
            set { this._IsCom = value; }
            get { return this._IsCom; }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable
        {
            set { this._IsEnable = value; }
            get { return this._IsEnable; }
        }

        /// <summary>
        /// 档位
        /// </summary>
        public List<int> GearIDs
        {
            set { this._GearIDs = value; }
            get { return this._GearIDs; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            set { this._Name = value; }
            get { return this._Name; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultimeterPort(byte id, string name, List<int> gearIDs)
        {
            // Makes an ordinary terminal that is not common and is enabled; the gear list is
            // stored by reference.
            _ID = id;
            _Name = name;
            _GearIDs = gearIDs;
            _IsCom = false;
            _IsEnable = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MultimeterPort(byte id, string name, List<int> gearIDs,bool isCom,bool isEnable=true)
        {
            // isEnable defaults to true, and Null passes false, which makes it the only disabled
            // terminal here.
            _ID = id;
            _Name = name;
            _GearIDs = gearIDs;
            _IsCom = isCom;
            _IsEnable = isEnable;
        }


        /// <summary>
        /// 获取所有的接线端子
        /// </summary>
        /// <returns></returns>
        public static List<MultimeterPort> GetMultimeterPorts()
        {
            // Returns only the four physical terminals, in a fixed order with COM third; Null, the
            // four-wire terminals and the composite V Ω mA are left out. A new list is built on
            // each call.
            return new List<MultimeterPort>()
            { 
                MultimeterPort.A,
                MultimeterPort.mA,
                MultimeterPort.COM,
                MultimeterPort.V_Ω
            };
        }

        /// <summary>
        /// 获取所有的接线端子(包括复合端子)
        /// </summary>
        /// <returns></returns>
        public static List<MultimeterPort> GetAllMultimeterPorts()
        {
            // Adds the composite V Ω mA to the four physical terminals; Null and the four-wire
            // terminals are still not included.
            return new List<MultimeterPort>()
            { 
                MultimeterPort.A,
                MultimeterPort.mA,
                MultimeterPort.COM,
                MultimeterPort.V_Ω,
                MultimeterPort.V_Ω_mA
            };
        }
    }
}
