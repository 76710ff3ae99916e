/*
 * Plain settings object naming a device and holding groups of values: four measurement and supply
 * capabilities, three wireless scan values, and two range-switch scan values. Defaults come from
 * the field initializers. Each grouped constructor first chains to the name constructor with a
 * fixed name, then sets only its own group, so the constructor chosen fixes DeviceName while the
 * other groups keep their defaults. No setter raises change notices or checks its value.
 */
namespace Cal2.Device.Base.DeviceInfo
{
    /// <summary>表示设备的基本信息类，用于唯一的表示一个设备。
    ///     所有设备如果类型不同，那么派生一个新的DeviceInfo派生类，
    ///     如果只是属性不同，那么只需要用该类即可。
    ///     所有派生类都不能再添加或删除已有的属性。
    /// </summary>
    public class DeviceInfoBase
    {  
        #region 字段

        /// <summary>
        /// Each group keeps these defaults unless its constructor sets it. For example, the
        /// parameterless constructor leaves DeviceName null and OhmMeasureWires at 2.
        /// </summary>
        private bool _isInnerPowerSupply = true;
        private bool _is4000ohmMeasureRanges = true; 
        private int _ohmMeasureWires=2;
        private bool _is4000ohmSourceRanges = true;

        /// <summary>
        /// Default scan values. The units are up to the code that reads them.
        /// </summary>
        private int _WirelessMasterCreatNetworkScanInterval = 300;
        private int _DeviceConnectScanInterval = 500;
        private int _DeviceConnectScanNumber = 20;

        private int _ChangeRangeScanInterval = 500;
        private int _ChangeRangeScanNumber = 100;
        #endregion

        #region 属性
        /// <summary>
        /// Only constructors and derived classes can set the name; after the grouped constructors
        /// it is the fixed name passed through this(...).
        /// </summary>
        public string DeviceName { get; protected set; }
        /// <summary>设备是否有内供电。属于 DLINK22x 
        /// </summary>
        public bool IsInnerPowerSupply
        {
            get { return _isInnerPowerSupply; }
            set { _isInnerPowerSupply = value; }
        }
        /// <summary> 设备是否有4000欧姆测量档位。属于 DLINK22x 
        /// </summary>
        public bool Is4000ohmMeasureRanges
        {
            get { return _is4000ohmMeasureRanges; }
            set { _is4000ohmMeasureRanges = value; }
        }
        /// <summary>设备欧姆测量时的接线方式。属于 DLINK22x 
        /// </summary>
        public int OhmMeasureWires
        {
            // Any integer is accepted without checking.
            get { return _ohmMeasureWires; }
            set { _ohmMeasureWires = value; }
        }
        /// <summary>设备是否有4000欧姆输出档位。属于 DLINK22x 
        /// </summary>
        public bool Is4000ohmSourceRanges
        {
            get { return _is4000ohmSourceRanges; }
            set { _is4000ohmSourceRanges = value; }
        }

        /// <summary>Master无线创建搜索网络 扫描间隔时间 属于 680W
        /// </summary>
        public int WirelessMasterCreatNetworkScanInterval {
            get { return _WirelessMasterCreatNetworkScanInterval; }
            set { _WirelessMasterCreatNetworkScanInterval = value; }
        }
        /// <summary>Master无线搜索设备 扫描间隔时间 属于 680W
        /// </summary>
        public int DeviceConnectScanInterval {
            get { return _DeviceConnectScanInterval; }
            set { _DeviceConnectScanInterval = value; }
        }
        /// <summary>Master无线搜索设备 扫描次数
        /// </summary>
        public int DeviceConnectScanNumber {
            get { return _DeviceConnectScanNumber; }
            set { _DeviceConnectScanNumber = value; }
        }
        /// <summary>761量程切换扫描间隔时间 属于 761
        /// </summary>
        public int ChangeRangeScanInterval {
            get { return _ChangeRangeScanInterval; }
            set { _ChangeRangeScanInterval = value; }
        }
        /// <summary>761量程切换扫描 扫描次数
        /// </summary>
        public int ChangeRangeScanNumber {
            get { return _ChangeRangeScanNumber; }
            set { _ChangeRangeScanNumber = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>构造函数。
        /// </summary>
        public DeviceInfoBase()
        {

        }
        /// <summary>构造函数。
        /// </summary>
        /// <param name="name">设备的基本名称。</param>
        public DeviceInfoBase(string name)
        {            
            // The grouped constructors reach this through this(...), so the name is set before
            // their own bodies run.
            this.DeviceName = name;
        }
        /// <summary>构造函数。不同的派生类，应调用不同的构造函数。（属性区分）
        /// </summary>
        /// <param name="isInnerPowerSupply">设备是否有内供电</param> 
        /// <param name="is4000ohmMeasureRanges">设备是否有4000欧姆测量档</param>
        /// <param name="ohmMeasureWires">设备的欧姆测量接线方式</param>
        /// <param name="is4000ohmSourceRanges">设备是否有4000欧姆输出档</param>  
        public DeviceInfoBase(
            bool isInnerPowerSupply,
            bool is4000ohmMeasureRanges,
            int ohmMeasureWires,
            bool is4000ohmSourceRanges)
            :this("FenvaRex")
        {           
            // Example: new DeviceInfoBase(false, true, 4, true) gets the fixed name, inner supply
            // off and 4 wires, while the scan values stay at 300, 500, 20, 500 and 100.
            _isInnerPowerSupply = isInnerPowerSupply;
            _is4000ohmMeasureRanges = is4000ohmMeasureRanges;
            _ohmMeasureWires = ohmMeasureWires;
            _is4000ohmSourceRanges = is4000ohmSourceRanges;            
        }
        /// <summary>构造函数。不同的派生类，应调用不同的构造函数。（属性区分）
        /// </summary> 
        /// <param name="wirelessMasterCreatNetworkScanInterval">Master无线创建搜索网络 扫描间隔时间</param>
        /// <param name="deviceConnectScanInterval">Master无线搜索设备 扫描间隔时间</param>
        /// <param name="deviceConnectScanNumber">Master无线搜索设备 扫描次数</param>
        public DeviceInfoBase(             
            int wirelessMasterCreatNetworkScanInterval,
            int deviceConnectScanInterval,
            int deviceConnectScanNumber)
            : this("GalneTor")
        {          
            // These go through the property setters; since the setters only assign, the effect is
            // the same as writing the fields directly.
            this.WirelessMasterCreatNetworkScanInterval = wirelessMasterCreatNetworkScanInterval;
            this.DeviceConnectScanInterval = deviceConnectScanInterval;
            this.DeviceConnectScanNumber = deviceConnectScanNumber;
        }
        /// <summary>构造函数。不同的派生类，应调用不同的构造函数。（属性区分）
        /// </summary>
        /// <param name="changeRangeScanInterval">761量程切换扫描间隔时间</param>
        /// <param name="changeRangeScanNumber">761量程切换扫描 扫描次数</param>
        public DeviceInfoBase(             
            int changeRangeScanInterval,
            int changeRangeScanNumber)
            : this("Lorlavex")
        {
            // Overloads are chosen by argument count and type: two ints select this constructor,
            // three ints select the wireless one, and (bool, bool, int, bool) selects the
            // capability one.
            this.ChangeRangeScanInterval = changeRangeScanInterval;
            this.ChangeRangeScanNumber = changeRangeScanNumber;
        }
        #endregion
    }//End DeviceInfoBase
}
