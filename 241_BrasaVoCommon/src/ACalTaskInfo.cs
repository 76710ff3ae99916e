/*
 * Holds one task's device and customer data as plain properties over private fields, with no
 * validation or derived values; callers fill it and read it back. Most details are fixed fields.
 * TestProperties is an open dictionary of named test conditions, and each value holds a value and
 * a unit separated by a tab.
 */
using System;
using System.Collections.Generic;

namespace BrasaVo.Common
{
    /// <summary>
    /// 当前任务的关键数据，做了最方便客户使用的设计。
    /// 可以直接通过基础属性取值，也可以使用某个有效的【特性编码（TestPropertyCode）】直接获取某个属性的字符串值/或者有效值列表
    /// </summary>
    public class ACalTaskInfo
    {
        /// <summary>
        /// The string backing fields start as null, except _Name.
        /// </summary>
        private TaskType _TaskType;
        private string _ID;
        private string _Category;
        /// <summary>
        /// Name alone starts as an empty string, so reading it before it is set gives empty text
        /// rather than null.
        /// </summary>
        private string _Name = "";
        private string _Model;
        private string _FactoryNo;
        private string _SampleNo;
        private string _OrderNo;

        /// <summary>
        /// The two reserve numbers are free-form text slots; this class gives them no meaning.
        /// </summary>
        private string _ReserveNoOne;
        private string _ReserveNoTwo;
        private string _Manufacturer;
        /// <summary>
        /// Nullable, so an unknown manufacture date stays null instead of falling back to
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _ManufactureDate;
        private string _Remark;
        /// <summary>
        /// Likewise null until a received date is supplied.
        /// </summary>
        private DateTime? _ReceivedDate;
        private string _InstallLocation;
        private string _InstallMode;
        private string _Customer;
        private string _CustomerAddress;
        /// <summary>
        /// 环境条件
        /// </summary>
        private ServiceCondition _Condition;


        /// <summary>
        /// Not initialized, so it holds its type's default value until set.
        /// </summary>
        private BusinessType _BusinessType;
        /// <summary>
        /// 任务类型
        /// 强制检定，后续检定，仲裁检定
        /// </summary>
        public TaskType TaskType { get => _TaskType; set => _TaskType = value; }

        /// <summary>
        /// 业务主键ID
        /// </summary>
        public string ID { get => _ID; set => _ID = value; }

        /// <summary>
        /// 类型。
        /// </summary>
        public string Category { get => _Category; set => _Category = value; }

        /// <summary>
        /// 名称。
        /// </summary>
        public string Name { get => _Name; set => _Name = value; }

        /// <summary>
        /// 型号。
        /// </summary>
        public string Model { get => _Model; set => _Model = value; }

        /// <summary>
        /// 出厂编号
        /// </summary>
        public string FactoryNo { get => _FactoryNo; set => _FactoryNo = value; }

        /// <summary>
        /// 资产编号。
        /// </summary>
        public string SampleNo { get => _SampleNo; set => _SampleNo = value; }

        /// <summary>
        /// 订单编号。
        /// </summary>
        public string OrderNo { get => _OrderNo; set => _OrderNo = value; }

        /// <summary>
        /// 预留编号1
        /// </summary>
        public string ReserveNoOne { get => _ReserveNoOne; set => _ReserveNoOne = value; }

        /// <summary>
        /// 预留编号2
        /// </summary>
        public string ReserveNoTwo { get => _ReserveNoTwo; set => _ReserveNoTwo = value; }

        /// <summary>
        /// 制造厂商名称
        /// </summary>
        public string Manufacturer { get => _Manufacturer; set => _Manufacturer = value; }

        /// <summary>
        /// 制造日期
        /// </summary>
        public DateTime? ManufactureDate { get => _ManufactureDate; set => _ManufactureDate = value; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => _Remark; set => _Remark = value; }

        /// <summary>
        /// A plain pass-through to _BusinessType; it has no link to the static
        /// ACalPluginProfile.BusinessType setting, which is a separate int.
        /// </summary>
        public BusinessType BusinessType { get => _BusinessType; set => _BusinessType = value; }

        /// <summary>
        /// 接收日期。
        /// </summary>
        public DateTime? ReceivedDate { get => _ReceivedDate; set => _ReceivedDate = value; }

        /// <summary>
        /// 安装地点
        /// </summary>
        public string InstallLocation { get => _InstallLocation; set => _InstallLocation = value; }

        /// <summary>
        /// 安装方式
        /// </summary>
        public string InstallMode { get => _InstallMode; set => _InstallMode = value; }

        /// <summary>
        /// 委托单位
        /// </summary>
        public string Customer { get => _Customer; set => _Customer = value; }

        /// <summary>
        /// 委托单位地址
        /// </summary>
        public string CustomerAddress { get => _CustomerAddress; set => _CustomerAddress = value; }

        /// <summary>
        /// 环境条件
        /// </summary>
        public ServiceCondition Condition { get => _Condition; set => _Condition = value; }

        /// <summary>
        /// 测试条件，传入的任务特性数据列表，具体格式使用的是：TestProperties属性名称，值与单位之间使用\t分割，例如：
        /// RangeValue	3MPa
        /// </summary>
        public Dictionary<string, string> TestProperties { set; get; } = new Dictionary<string, string>();
    }
}
