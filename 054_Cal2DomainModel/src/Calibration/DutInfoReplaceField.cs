namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// 被校仪表面板描述的替代字段.
    /// </summary>
    public enum DutInfoReplaceField
    {
        /// <summary>
        /// 量程.
        /// </summary>
        Range = 0,
        /// <summary>
        /// 电压等级.
        /// </summary>
        StopPin,
        /// <summary>
        /// 等级.
        /// </summary>
        Accuracy,
        /// <summary>
        /// 分度值.
        /// </summary>
        Resolution,
        /// <summary>
        /// 委托编号.
        /// </summary>
        ConsignationNo,
        /// <summary>
        /// 样品编号.
        /// </summary>
        SampleNo,
        /// <summary>
        /// 送校单位.
        /// </summary>
        Customer,
        /// <summary>
        /// 仪器名称.
        /// </summary>
        UUTName,
        /// <summary>
        /// 制造单位.
        /// </summary>
        Manufacturer,
        /// <summary>
        /// 出厂编号.
        /// </summary>
        FactoryNo,
        /// <summary>
        /// 型号规格.
        /// </summary>
        DUTModel,
        /// <summary>
        /// 预留字段一.
        /// </summary>
        ReserveNoOne,
        /// <summary>
        /// 预留字段二.
        /// </summary>
        ReserveNoTwo,
        /// <summary>
        /// 校准环境.
        /// </summary>
        ServiceCondition,
        /// <summary>
        /// 费用.
        /// </summary>
        CalFee,
        /// <summary>
        /// 安装位置
        /// </summary>
        DUTInstallLocation,
        /// <summary>
        /// 安装方式
        /// </summary>
        DUTInstallMode,
        /// <summary>
        /// 接线方式
        /// </summary>
        ConnectionType,
        /// <summary>
        /// 其它自定义项
        /// </summary>
        OtherInformation,
        /// <summary>
        /// 被检装置编号
        /// </summary>
        DUTNo
    }
}
