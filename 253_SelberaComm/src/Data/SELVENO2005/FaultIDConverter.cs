/*
 * Provides a lazily built, process-wide table from four-digit fault code strings to their message
 * text, grouped by leading digit (1xxx, 2xxx, 3xxx, 4xxx). The table is filled once under a lock
 * on the first read of FaultDictionary, and every caller after that shares the same mutable
 * instance.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Data.SELVENO2005
{
    public static class FaultIDConverter
    {
        #region FaultDictionary
        private static Dictionary<string, string> _FaultDictionary;
        /// <summary>
        /// Set only after every entry has been added, so a reader that sees true can skip the lock
        /// and still get a complete table; it is volatile so that check reads the latest value.
        /// </summary>
        private static volatile bool _FaultDictionaryReady;
        public static Dictionary<string, string> FaultDictionary
        {
            get
            {
                if (!_FaultDictionaryReady)
                {
                    lock (_lock)
                    {
                        // The re-check inside the lock stops a second thread that waited here from
                        // rebuilding the table; Add throws on a duplicate key, so each code string
                        // may appear only once below.
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
                            _FaultDictionary.Add("0000", "没有相匹配的指令");
                            _FaultDictionary.Add("1000", "设定测量或读测量没有匹配的种类");
                            _FaultDictionary.Add("1001", "热阻的传感器种类错误");
                            _FaultDictionary.Add("1002", "对测量不支持此类操作");
                            _FaultDictionary.Add("1003", "对倒计时测量的计时时间错误");
                            _FaultDictionary.Add("1005", "当前测量状态下,不支持此类操作");
                            _FaultDictionary.Add("1006", "当前测量状态不支持清零操作,或零点太大,不予清除");
                            _FaultDictionary.Add("1007", "将要读出的数值超过范围");
                            _FaultDictionary.Add("1008", "本压力模块不支持的压力单位");

                            _FaultDictionary.Add("2001", "设定输出的单位或热偶\\热阻的传感器种类错误");
                            _FaultDictionary.Add("2002", "对输出不支持此类操作");
                            _FaultDictionary.Add("2005", "当前输出状态下,不支持此类操作");
                            _FaultDictionary.Add("2007", "将要设定的数值超过范围");

                            _FaultDictionary.Add("3000", "写其他设定没有匹配的种类");
                            _FaultDictionary.Add("3001", "压力模块超时");
                            _FaultDictionary.Add("3002", "压力测量超量程");

                            _FaultDictionary.Add("4001", "文件操作不支持的指令");
                            _FaultDictionary.Add("4002", "超过文件容量(对CST2005而言为10个文件),不能建立文件");
                            _FaultDictionary.Add("4003", "文件重名,不能建立");
                            _FaultDictionary.Add("4004", "要删除的文件不存在");
                            _FaultDictionary.Add("4005", "正在使用的文件不能被删除");
                            _FaultDictionary.Add("4006", "要读出的文件不存在");
                            // Set last, so until this point other threads wait on the lock instead
                            // of reading a half-filled table.
                            _FaultDictionaryReady = true;

                        }
                    }
                }
                // Codes not listed, such as "1004", are absent, so a lookup with the indexer
                // throws KeyNotFoundException; TryGetValue avoids that.
                return _FaultDictionary;
            }
        }
        #endregion
        /// <summary>
        /// Static field initializers run before any static member is used, so this lock exists
        /// before the getter first runs even though it is declared below it.
        /// </summary>
        private static object _lock = new object();

    }
}
