/*
 * Carries one data item of an ACal import request as JSON: identifiers, a file name, data nested
 * under two string keys, and a free-form user payload kept as a raw JToken.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace MimeZo.Dto
{
    /// <summary>
    /// Acal数据导入Json请求对象
    /// </summary>
    public class ACalJsonRequestItem
    {
        /// <summary>
        /// 数据项ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 器具类别ID
        /// </summary>
        public int DUTClassID { get; set; }

        public int DUTTypeID { get; set; }
        /// <summary>
        /// 数据文件名
        /// </summary>
        public string File { get; set; }

        public int DataTypeID { get; set; }

        public Dictionary<string, Dictionary<string, string>> Data { get; set; }

        public JToken UserAppendData { get; set; }

        /// <summary>
        /// Newtonsoft skips this property when reading or writing JSON, so it only holds a value
        /// while the object is in memory.
        /// </summary>
        [JsonIgnoreAttribute]
        public string UserAppendDataString { get; set; }

    }
}
