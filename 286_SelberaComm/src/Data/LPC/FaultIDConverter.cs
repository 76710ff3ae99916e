/*
 * Maps fault code strings such as "1001" to their descriptive text, building the table once on the
 * first read of FaultDictionary. The getter uses double-checked locking: it reads a volatile ready
 * flag without the lock, and only while that flag is false does a caller take _lock and fill the
 * table if it is still null.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Data.LPC
{
    public static class FaultIDConverter
    {
        private static Dictionary<String, String> _FaultDictionary;
        private static volatile bool _FaultDictionaryReady;
        public static Dictionary<String, String> FaultDictionary
        {
            get
            {
                // Once the flag is true, readers take this fast path and never touch the lock.
                if (!_FaultDictionaryReady)
                {
                    lock (_lock)
                    {
                        // A thread that waited on the lock finds the table already built and skips
                        // it, so Add never sees a duplicate key.
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                            _FaultDictionary.Add("1001", "指令格式非法");
                            _FaultDictionary.Add("1002", "地址错误");
                            _FaultDictionary.Add("1003", "属性错误");
                            _FaultDictionary.Add("1004", "指令超长");
                            _FaultDictionary.Add("1005", "参数超长");
                            _FaultDictionary.Add("1006", "未在指令集中找到匹配指令");
                            _FaultDictionary.Add("1011", "当前状态不支持此指令");
                            _FaultDictionary.Add("1012", "参数格式非法");
                            _FaultDictionary.Add("1013", "参数超范围");
                            _FaultDictionary.Add("1014", "密码错误");
                            _FaultDictionary.Add("1015", "不支持此压力单位");
                            _FaultDictionary.Add("1016", "文件名已存在(指定的文件名与现有文件重名)");
                            _FaultDictionary.Add("1021", "已进入串口命令校准中.");
                            _FaultDictionary.Add("1022", "校准过程正在执行中");
                            _FaultDictionary.Add("1023", "校准过程没有完成");
                            // The flag is set only after every entry is added, so a thread that
                            // sees true through the volatile read also sees the full table.
                            _FaultDictionaryReady = true;
                        }
                    }
                }
                return _FaultDictionary;
            }
        }
        private static object _lock = new object();
    }
}
