using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Search criteria for the instrument query, held as plain auto-properties with no constructor,
    /// defaults or checks, so every field starts at its language default. The strings, pagingConfig
    /// and the DUTTypes list start null, not empty, so a reader must handle null before calling
    /// Count or string methods. The int members nDateType, dutTypeID and CycleCal start at 0, and
    /// the flags IsOverdue, IsNullDueDate and isTemplate start false. Zero or false cannot be told
    /// apart from a value set on purpose. DateLow and DateHigh are nullable, so either end of the
    /// date range may be missing. Nothing here checks that DateLow is before DateHigh, or that
    /// RangeLow and RangeUp, which are held as strings, are numbers or in order.
    /// </summary>
    public class NewQueryModel
    {
        /// <summary>
        /// 分页配置
        /// </summary>
        public PagingConfig pagingConfig { get; set; }

        /// <summary>
        /// 查询时间类型
        /// </summary>
        public int nDateType { get; set; }

        /// <summary>
        /// 被校类型ID
        /// </summary>
        public int dutTypeID { get; set; }

        /// <summary>
        /// 客户文本
        /// </summary>
        public string customerText { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string NameValue { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string ModelValue { get; set; }

        /// <summary>
        /// 制造厂
        /// </summary>
        public string ManufacturerValue { get; set; }

        /// <summary>
        /// 出厂编号
        /// </summary>
        public string FactoryNoValue { get; set; }

        /// <summary>
        /// 样品编号
        /// </summary>
        public string SampleNoValue { get; set; }

        /// <summary>
        /// 委托编号
        /// </summary>
        public string ConsignationNoValue { get; set; }

        /// <summary>
        /// 备用一
        /// </summary>
        public string ReserveNoOneValue { get; set; }

        /// <summary>
        /// 备用二
        /// </summary>
        public string ReserveNoTwoValue { get; set; }


        /// <summary>
        /// 管理编号
        /// </summary>
        public string DUTNo { get; set; }

        /// <summary>
        /// 量程
        /// </summary>
        public string PressureRangeValue { get; set; }


        /// <summary>
        /// 量程_1
        /// </summary>
        public string PressureRangeValue1 { get; set; }


        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorValue { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? DateLow { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? DateHigh { get; set; }

        /// <summary>
        /// 是否超期
        /// </summary>
        public bool IsOverdue { get; set; }

        /// <summary>
        /// 是否未送检
        /// </summary>
        public bool IsNullDueDate { get; set; }

        /// <summary>
        /// 校准周期
        /// </summary>
        public int CycleCal { get; set; } //校准周期

        /// <summary>
        /// 存放地点
        /// </summary>
        public string installLocation { get; set; }

        /// <summary>
        /// 是否模板
        /// </summary>
        public bool isTemplate { get; set; }

        /// <summary>
        /// 测量上限
        /// </summary>
        public string RangeUp { get; set; }

        /// <summary>
        /// 测量下限
        /// </summary>
        public string RangeLow { get; set; }

        /// <summary>
        /// 测量单位
        /// </summary>
        public string RangeUnit { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public List<long> DUTTypes { get; set; }
        /// <summary>
        /// 校验模式
        /// </summary>
        public string InstallMode { get; set; }


    }
}
