using System;
using System.Collections.Generic;

namespace BrasaVo.Common
{
    /// <summary>
    /// 数据项
    /// </summary>
    public class ACalReportDataItem
    {
        /// <summary>
        /// 数据项ID
        /// </summary>
        public string ID { set; get; }

        /// <summary>
        /// 测试项分类
        /// </summary>
        public int DUTClassID { set; get; }

        /// <summary>
        /// 测试项类型
        /// </summary>
        public int DUTTypeID { set; get; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string File { set; get; }

        /// <summary>
        /// 数据类型
        /// 1：应有值
        /// 2：被检表示值
        /// 3:读数修正值
        /// 4:实测示值
        /// </summary>
        public int DataTypeID { set; get; }

        /// <summary>
        /// 是否允许更改
        /// 1:不允许更改
        /// 2:允许更改
        /// </summary>
        public int AdjustType { set; get; }
        
        /// <summary>
        /// 数据存负容器,可以用如下方式取得值：
        /// 1. Dictionary.TryGetValue();
        /// 2. Data["project_3_2_3_4"]["AirPressure"]
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Data { get; set; }

        /// <summary>
        /// 根据配置的JsonPath找到对应的数据项
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <returns></returns>
        public string GetValueByJsonPath(string jsonPath)
        {
            // Only paths of the form "$.Data.<key>.<subKey>" are understood. Anything else,
            // including null or empty, gives null rather than an exception.
            if (string.IsNullOrEmpty(jsonPath) || !jsonPath.StartsWith("$.Data.", StringComparison.Ordinal))
                return null;

            // Example: "$.Data.project_3_2_3_4.AirPressure" leaves "project_3_2_3_4.AirPressure"
            // here.
            string sTmp = jsonPath.Substring("$.Data.".Length);
            // Only the first dot splits key from subkey, so "$.Data.a.b.c" looks up
            // Data["a"]["b.c"].
            int iPos = sTmp.IndexOf('.');
            if (iPos < 0) return null;

            string sKey = sTmp.Substring(0, iPos);
            string sSubKey = (sTmp.Substring(iPos + 1));
            // Each level is checked before indexing, so a missing dictionary, key or inner key
            // gives null instead of throwing.
            if (Data == null || !Data.ContainsKey(sKey) || Data[sKey] == null || !Data[sKey].ContainsKey(sSubKey))
                return null;

            // A key that is present but holds null comes back as "", which lets callers tell
            // "present but empty" apart from "not found" (null).
            return Data[sKey][sSubKey] ?? "";
        }
    }
}
