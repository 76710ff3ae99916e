/*
 * Maps device fault codes, given as four-digit strings from "1000" to "1029", to text describing
 * each fault. The table is built on the first read of FaultDictionary, and every later read
 * returns that same instance. A volatile ready flag lets reads after the build skip the lock. The
 * first callers queue on a private lock, so only one of them fills the table.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Data.SELVENO2003
{
    /// <summary>
    ///定义静态只读的字典为故障代码的转义字符串
    /// </summary>
    public static class FaultIDConverter
    {
        /// <summary>
        /// 提供故障代码与其字符串对应的字典
        /// </summary>
        private static Dictionary<string, string> _FaultDictionary;
        /// <summary>
        /// Becomes true only after all thirty entries are added. Because it is volatile, a thread
        /// that sees it true also sees the filled dictionary.
        /// </summary>
        private static volatile bool _FaultDictionaryReady;
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                if(!_FaultDictionaryReady)
                {
                        lock (_lock)
                        {  
                            // A thread that waited on the lock while another built the table finds
                            // it non-null here and returns the existing instance instead of
                            // building a second one.
                            if(_FaultDictionary == null)
                            {
                                // The field is assigned before the entries are added. Threads that
                                // see the flag false must wait on the lock, so none of them reads
                                // the half-filled table.
                                _FaultDictionary = new Dictionary<string, string>();
                                _FaultDictionary.Add("1000","接受缓冲区溢出");
                                _FaultDictionary.Add("1001","越级操作");
                                _FaultDictionary.Add("1002","没有这个放大倍数");
                                _FaultDictionary.Add("1003","没有这个恒流");
                                _FaultDictionary.Add("1004","数字字符串含非法字符");
                                _FaultDictionary.Add("1005","单位不合法");
                                _FaultDictionary.Add("1006","量程非法");
                                _FaultDictionary.Add("1007","参数不正确");
                                _FaultDictionary.Add("1008","仪表没有做过量程标定");
                                _FaultDictionary.Add("1009","温补总数超范围");
                                _FaultDictionary.Add("1010","温补参考点超范围");
                                _FaultDictionary.Add("1011","温补点号超范围");
                                _FaultDictionary.Add("1012","线性点号超范围");
                                _FaultDictionary.Add("1013","线性点总数超范围");
                                _FaultDictionary.Add("1014","工作模式错误");
                                _FaultDictionary.Add("1015","仪表编号超长");
                                _FaultDictionary.Add("1016","数据不可以清0");
                                _FaultDictionary.Add("1017","参数个数不够");
                                _FaultDictionary.Add("1018","没有这个指令");
                                _FaultDictionary.Add("1019","操作码错误");
                                _FaultDictionary.Add("1020","r/w错误");
                                _FaultDictionary.Add("1021","文件号超范围");
                                _FaultDictionary.Add("1022","电池检测温度值太低");
                                _FaultDictionary.Add("1023","压力单位名称错误");
                                _FaultDictionary.Add("1024","不正确的压力单位");
                                _FaultDictionary.Add("1025","串口地址超范围1-255");
                                _FaultDictionary.Add("1026","波特率不正确");
                                _FaultDictionary.Add("1027","24v关断时间参数不正确");
                                _FaultDictionary.Add("1028","标签号不对");
                                _FaultDictionary.Add("1029","参数超长");
                                // Set last and inside the lock, so the flag is never true for a
                                // partly filled table.
                                _FaultDictionaryReady = true;
                            }
                        }
                 }
                // Keys match only the exact string, e.g. "1005"; indexing with a code outside
                // 1000–1029 throws KeyNotFoundException.
                return _FaultDictionary;
            }
        }
        
        /// <summary>
        /// Static field initializers run before the getter can first use this field, so declaring
        /// it after the property is harmless.
        /// </summary>
        private static object _lock = new object();
    }
}
