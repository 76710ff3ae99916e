using Newtonsoft.Json.Linq;
using System;

namespace MimeZo.Copilot.Messages
{
    /// <summary>
    /// Copilot 的待校项
    /// </summary>
    public class CopilotTaskItem
    {
        /// <summary>
        /// 仪器（指示器）分类 Copilot 端 ID
        /// </summary>
        public string InstrumentClassifyId { get; set; }
        /// <summary>
        /// 返回证书准确度等级或检定结论
        /// </summary>
        public string Accuracy { get; set; }
        /// <summary>
        /// 绝对日期，以首次返回数据的格式为准
        /// </summary>
        public object CalibrationDate { get; set; }
        /// <summary>
        /// 在CEMIS预算任务或检定收费 需按相符合检定规程优先收费
        /// </summary>
        public string CalibrationFee { get; set; }
        /// <summary>
        /// The fields from here on are taken as raw strings, with no parsing or validation here.
        /// That includes flags and status codes such as FinishFlag and CertificateType, which
        /// arrive as text like "true" or "0" rather than as bool or int.
        /// </summary>
        public string CertificateFlag { get; set; }
        public string CheckType { get; set; }
        /// <summary>
        /// 检测类型编码
        /// 取值：LOWER,RETEST,FIRST,BLIND
        /// </summary>
        public string DetectionTypeCode { get; set; }
        /// <summary>
        /// 证书类型 
        /// 优先级：证书，原始记录，校准记录
        /// 证书(0)
        /// 原始记录(2)
        /// 校准记录(4)
        /// </summary>
        public string CertificateType { get; set; }
        /// <summary>
        /// Customer and manufacturer names are passed to the tool as received.
        /// </summary>
        public string Customer { get; set; }
        /// <summary>
        /// 指示器代码
        /// </summary>
        public string Equipment { get; set; }
        public string EquipmentActualName { get; set; }
        /// <summary>
        /// 费用状态
        /// 草稿(0)
        /// 待收费(1)
        /// 已收费(2)
        /// 已撤回(3)
        /// 已撤回(4)
        /// </summary>
        public string FeeStatus { get; set; }
        /// <summary>
        /// 小项是否完成
        /// 未完成(false)
        /// 已完成(true)
        /// </summary>
        public string FinishFlag { get; set; }
        public string IsCompulsory { get; set; }
        /// <summary>
        /// 小项id
        /// </summary>
        public string ItemId { get; set; }
        /// <summary>
        /// 校次检定地点
        /// </summary>
        public string Location { get; set; }
        public string ManagementNum { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// 整单订单号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 单据订单号
        /// </summary>
        public string OrderSingleNo { get; set; }
        public string Period { get; set; }
        public string Range { get; set; }
        public string RecordState { get; set; }
        /// <summary>
        /// 检测明细状态
        /// 未检
        /// 检测中
        /// 已完成
        /// 不完整
        /// 不完整返签
        /// 签字返签
        /// 签字返签
        /// </summary>
        public string DetailStatus { get; set; }

        /// <summary>
        /// 小样本检定规程代码
        /// </summary>
        public string SampleId { get; set; }
        public string SerialNum { get; set; }
        /// <summary>
        /// 服务受理日期
        /// </summary>
        public string ServiceDate { get; set; }
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 首页查询_传输_唯一则检定字典_业务编码
        /// </summary>
        public string DutTypeId { get; set; }
        /// <summary>
        /// 首页查询_传输_非唯一则检定字典_业务编码
        /// </summary>
        public string CategoryCode { get; set; }
        /// <summary>
        /// 指示器名称
        /// </summary>
        public string IndicatorTypeName { get; set; }

        /// <summary>
        /// 检测类别名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 检测明细状态
        /// </summary>
        public string DetectionStatus { get; set; }
        /// <summary>
        /// Raw indicator JSON, with no fixed type. Readers must cope with it being null or taking
        /// any shape.
        /// </summary>
        public JToken Indicator { get; set; }

    }
}
