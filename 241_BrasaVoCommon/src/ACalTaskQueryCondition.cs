using System.Collections.Generic;

namespace BrasaVo.Common
{
    /// <summary>
    /// 对应searchuut返回结果的请求查询对应的条件集合
    /// </summary>
    public class ACalTaskQueryCondition
    {
        /// <summary>
        /// 查询参数集合
        /// </summary>
        public List<ACalUUTQueryParameter> Parameters { set; get; } = new List<ACalUUTQueryParameter>();
    }
}
