/*
 * Builds two shared lookup tables for the GaltaRex protocol on first use. One maps numeric device
 * fault codes, held as strings, to message text. The other maps pressure Unit values to the unit
 * names the device accepts. Both use the same lazy pattern: a volatile ready flag is read without
 * locking, and only while it is false does a caller take the class's lock, build the dictionary if
 * it is still null, and set the flag last. GaltaRex uses the fault table to resolve device error
 * codes and the unit table to build its unit-setting command.
 */
namespace Selbera.Comm.Data.GaltaRex
{
    using System.Collections.Generic;
    using Selbera.Domain.Mechanics;
    using Selbera.Domain;

    /// <summary>
    /// Holds the fault text table; only the code strings 1000 through 1029 are known, and lookups
    /// elsewhere match the key text exactly.
    /// </summary>
    public static class FaultIDConverter
    {
        private static Dictionary<string, string> _FaultDictionary;
        /// <summary>
        /// Set last, after every entry is added, so a thread that reads true without taking the
        /// lock gets the finished dictionary; being volatile, this write is not moved ahead of the
        /// Add calls.
        /// </summary>
        private static volatile bool _faultsReady;
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                if (!_faultsReady)
                    lock (_lock)
                    {
                        // Re-checked under the lock: a second thread that waited here while the
                        // first built the map finds it non-null and goes straight to the return.
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                            _FaultDictionary.Add("1000", "接受缓冲区溢出");
                            _FaultDictionary.Add("1001", "越级操作");
                            _FaultDictionary.Add("1002", "没有这个放大倍数");
                            _FaultDictionary.Add("1003", "没有这个恒流"); 
                            _FaultDictionary.Add("1004", "数字字符串含非法字符");
                            _FaultDictionary.Add("1005", "单位不合法");
                            _FaultDictionary.Add("1006", "量程非法");
                            _FaultDictionary.Add("1007", "参数不正确");
                            _FaultDictionary.Add("1008", "仪表没有做过量程标定");
                            _FaultDictionary.Add("1009", "温补总数超范围");
                            _FaultDictionary.Add("1010", "温补参考点超范围");
                            _FaultDictionary.Add("1011", "温补点号超范围");
                            _FaultDictionary.Add("1012", "线性点号超范围");
                            _FaultDictionary.Add("1013", "线性点总数超范围");
                            _FaultDictionary.Add("1014", "工作模式错误");
                            _FaultDictionary.Add("1015", "仪表编号超长");
                            _FaultDictionary.Add("1016", "数据不可以清0");
                            _FaultDictionary.Add("1017", "参数个数不够");
                            _FaultDictionary.Add("1018", "没有这个指令"); 
                            _FaultDictionary.Add("1019", "操作码错误");
                            _FaultDictionary.Add("1020", "r/w错误");
                            _FaultDictionary.Add("1021", "文件号超范围");
                            _FaultDictionary.Add("1022", "电池检测温度值太低");
                            _FaultDictionary.Add("1023", "压力单位名称错误");
                            _FaultDictionary.Add("1024", "不正确的压力单位");
                            _FaultDictionary.Add("1025", "串口地址超范围1-255");
                            _FaultDictionary.Add("1026", "波特率不正确");
                            _FaultDictionary.Add("1027", "24v关断时间参数不正确");
                            _FaultDictionary.Add("1028", "标签号不对");
                            _FaultDictionary.Add("1029", "参数超长");
                            _faultsReady = true;
                        }
                    }
                return _FaultDictionary;
            }
        }


        /// <summary>
        /// Each class has its own lock object, so building the fault table never blocks building
        /// the unit table.
        /// </summary>
        private static object _lock = new object();
    }

    /// <summary>
    /// Translates a Unit into the name sent after OUNIT:, and a Unit missing from this table makes
    /// GaltaRex.SetPressureUnit fail with Fault4000 before anything is sent.
    /// </summary>
    public static class UnitIDConverter
    {
        //GaltaRex用到的压力单位字典

        private static Dictionary<Unit, string> _UnitStringDictionary;
        private static volatile bool _unitsReady;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // As in FaultIDConverter, the second null check inside the lock keeps two
                // threads that both see the map unbuilt from each rebuilding the dictionary.
                if (!_unitsReady)
                    lock (_lock)
                    {
                        if (_UnitStringDictionary == null)
                        {
                        _UnitStringDictionary = new Dictionary<Unit, string>();
                        _UnitStringDictionary.Add(PressureUnit.Pa, "PA");
                        _UnitStringDictionary.Add(PressureUnit.hPa, "HPA");
                        _UnitStringDictionary.Add(PressureUnit.kPa, "KPA");
                        _UnitStringDictionary.Add(PressureUnit.MPa, "MPA");
                        _UnitStringDictionary.Add(PressureUnit.mbar, "MBAR");
                        _UnitStringDictionary.Add(PressureUnit.bar, "BAR");
                        _UnitStringDictionary.Add(PressureUnit.psi, "PSI");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O, "MMH2O");
                        // Keys differ but names repeat: mmH2O and mmH2O_4C both send MMH2O, and
                        // mmHg and mmHg_0C below both send MMHG, so the device is told the same
                        // unit for either.
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_4C, "MMH2O");
                        _UnitStringDictionary.Add(PressureUnit.mmHg, "MMHG");
                        _UnitStringDictionary.Add(PressureUnit.mmHg_0C, "MMHG");
                        _UnitStringDictionary.Add(PressureUnit.kg_cm2, "KGF");
                        _unitsReady = true;
                        }
                    }
                return _UnitStringDictionary;
            }
        }

        private static object _lock = new object();
    }
}
