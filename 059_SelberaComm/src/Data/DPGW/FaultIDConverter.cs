/*
 * Maps the fault code strings "1000" to "1031" to their description text through one shared
 * dictionary that is built lazily. The first read of FaultDictionary fills it under a lock. Later
 * reads skip the lock once the volatile flag is set. Every caller gets the same mutable instance.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Data.DPGW
{
    //采集器故障码:2#
    public static class FaultIDConverter
    {
        /// <summary>
        /// Guards the one-time fill so that two first readers cannot both create and fill the
        /// table.
        /// </summary>
        private static object _lock = new object();
        private static Dictionary<String, String> _FaultDictionary;
        /// <summary>
        /// Volatile, so a thread that sees true also sees the filled dictionary; it is set only
        /// after the last Add.
        /// </summary>
        private static volatile bool _built;
        public static Dictionary<String, String> FaultDictionary
        {
            get
            {
                if (!_built)
                {
                    lock (_lock)
                    {
                        // A thread that waited on the lock while another filled the table finds it
                        // non-null and skips the fill, which avoids a duplicate-key
                        // ArgumentException from Add.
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
                            _FaultDictionary.Add("1030", "FM存储器校验错误");
                            _FaultDictionary.Add("1031", "AT存储器校验错误");
                            _built = true;
                        }
                    }
                }             
                // Lookups match the key string exactly. "1000" finds an entry, but "999" or a code
                // with spaces does not; the indexer then throws KeyNotFoundException, while
                // TryGetValue returns false.
                return _FaultDictionary;
            }
        }
    }
             
}
