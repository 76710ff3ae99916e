/*
 * Pairs one query field type with its value, forming a single condition within an
 * ACalTaskQueryCondition list.
 */
namespace BrasaVo.Common
{
    /// <summary>
    /// 业务数据查询参数
    /// ACAL返回的条件是以 &;; 分割的查询条件的数据报格式：任务类型;器具编号;型号;出厂编号;送检单位;&;;;任务类型;器具编号;型号;出厂编号;送检单位;，以下是各自相关的查询条件的字段
    /// </summary>
    public class ACalUUTQueryParameter
    {
        /// <summary>
        /// 查询字段的类型
        /// </summary>
        public ACalUUTQueryFieldType FieldType { set; get; }

        /// <summary>
        /// 查询值
        /// </summary>
        public string Value { set; get; }

        public ACalUUTQueryParameter() { }

        /// <summary>
        /// A convenience constructor; the parameterless one leaves Value null.
        /// </summary>
        public ACalUUTQueryParameter(ACalUUTQueryFieldType type, string value)
        {
            this.FieldType = type;
            this.Value = value;
        }

    }
}
