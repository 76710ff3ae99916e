using Newtonsoft.Json.Linq;
using System;

namespace MimeZo.Copilot.Messages
{
    /// <summary>
    /// Copilot 计量标准仪器项
    /// </summary>
    public class CopilotMeteringStandardInstrumentItem
    {
        /// <summary>
        /// The platform's category ID for this instrument, which can be looked up in
        /// CopilotInstrumentClassify.TryGetById. The other fields are carried as the platform sends
        /// them: dates, ranges and accuracy are plain strings with no parsing here, and Department
        /// and Id are nullable because the reply may omit them. Indicator is kept as raw JSON
        /// (JToken), so its shape is decided by whoever reads it.
        /// </summary>
        public string InstrumentClassifyId { get; set; }
        /// <summary>
        /// 中文准确度等级
        /// </summary>
        public string AccuracyClass { get; set; }
        /// <summary>
        /// 英文准确度等级
        /// </summary>
        public string AccuracyClassE { get; set; }
        /// <summary>
        /// 资产编号
        /// </summary>
        public string AssetsNo { get; set; }
        /// <summary>
        /// 校准日期
        /// </summary>
        public string CalibrationDate { get; set; }
        /// <summary>
        /// 证书编号
        /// </summary>
        public string CertificateNo { get; set; }
        /// <summary>
        /// 使用单位名称
        /// </summary>
        public string UseCompanyName { get; set; }
        /// <summary>
        /// 使用部门id
        /// </summary>
        public long? Department { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceNumber { get; set; }
        /// <summary>
        /// 证书生效日期
        /// </summary>
        public string EffectiveDate { get; set; }
        /// <summary>
        /// 标准器具注册id
        /// </summary>
        public long? Id { get; set; }
        /// <summary>
        /// 中文器具名称
        /// </summary>
        public string InstrumentationName { get; set; }
        /// <summary>
        /// 英文器具名称
        /// </summary>
        public string InstrumentationNameE { get; set; }
        /// <summary>
        /// 是否select相符合
        /// </summary>
        public string IsSubjectMatter { get; set; }
        /// <summary>
        /// 生产制造厂商中文名
        /// </summary>
        public string Manufacturer { get; set; }
        /// <summary>
        /// 制造编号
        /// </summary>
        public string ManufacturingCode { get; set; }
        /// <summary>
        /// 测量范围
        /// </summary>
        public string MearsuringRange { get; set; }
        /// <summary>
        /// 型号
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// 型式批准型号
        /// </summary>
        public string ModelType { get; set; }
        /// <summary>
        /// 使用条件
        /// </summary>
        public string ServicesCondition { get; set; }
        /// <summary>
        /// 器具类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 计量标准考核证书有效期限
        /// </summary>
        public string VerificationPeriod { get; set; }
        /// <summary>
        /// 指示器信息
        /// </summary>
        public JToken Indicator { get; set; }
    }
}
