namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// Int_Ref is 0 and Ext_Ref is 1 implicitly; reordering the members would change stored values.
    /// </summary>
    public enum CJCTypeEnum
    {
        /// <summary>
        /// 内部参考点, 冷端(温度自行监视)
        /// </summary>
        Int_Ref,

        /// <summary>
        /// 外部参考点
        /// </summary>
        Ext_Ref
    }

    /// <summary>
    /// 冷端补偿接口
    /// </summary>
    public interface ITC_Compensate
    {
        /// <summary>
        /// 冷端类型选择
        /// </summary>
        CJCMode CJCModeSelected { get; set; }

        /// <summary>
        /// 外部参考点设置值
        /// </summary>
        float CJCValue { get; set; }
    }

    /// <summary>
    /// Process range described by an upper and lower bound plus a unit; ProRange is a read-only
    /// text form of them.
    /// </summary>
    public interface IPro_Range
    {
        double ProRangeUp { get; set; }
        double ProRangeDown { get; set; }
        string ProRangeUnit { get; set; }

        string ProRange { get; }
    }
}
