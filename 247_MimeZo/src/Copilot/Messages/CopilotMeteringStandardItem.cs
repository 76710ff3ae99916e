namespace MimeZo.Copilot.Messages
{
    /// <summary>
    /// Copilot 计量器具项
    /// </summary>
    public class CopilotMeteringStandardItem
    {
        /// <summary>
        /// 中文准确度等级
        /// </summary>
        public string ClassAccuracy { get; set; }
        /// <summary>
        /// 英文准确度等级
        /// </summary>
        public string ClassAccuracyE { get; set; }
        /// <summary>
        /// 标准属性代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 标准装置注册id
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// 中文测量范围
        /// </summary>
        public string MeasuringRange { get; set; }
        /// <summary>
        /// 英文测量范围
        /// </summary>
        public string MeasuringRangeE { get; set; }

        /// <summary>
        /// 计量专业领域代码
        /// </summary>
        public string ProFessionnalField { get; set; }
        /// <summary>
        /// 考核证书编号，可用于查询的唯一证书编号
        /// </summary>
        public string SocCerNo { get; set; }
        /// <summary>
        /// 计量标准考核发证日期
        /// </summary>
        public string SocReleaseDate { get; set; }
        /// <summary>
        /// 计量标准考核证书有效日期，整数，单位为年
        /// </summary>
        public string SocValidDate { get; set; }
        /// <summary>
        /// 计量标准器或主标准装置证书编号
        /// </summary>
        public string StandardCerNo { get; set; }
        /// <summary>
        /// 中文标准装置名称
        /// </summary>
        public string StandardName { get; set; }
        /// <summary>
        /// 英文标准装置名称
        /// </summary>
        public string StandardNameE { get; set; }
        /// <summary>
        /// 标准器或主标准具属性代码
        /// </summary>
        public long? StandardProp { get; set; }
        /// <summary>
        /// 计量标准器或主标准装置证书发证日期
        /// </summary>
        public string StandardReleaseDate { get; set; }
        /// <summary>
        /// 计量标准器或主标准装置证书生效日期
        /// </summary>
        public string StandardValidDate { get; set; }

    }
}
