namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// The field keys of the SELVENO-2000 records: SELVENO2000HashTable looks a field up by the member's name.
    /// </summary>
    public enum FN
    {
        工厂编号,
        送检编号,
        型号,
        制造单位,
        出厂日期,
        委托单位,
        压力工作介质,
        压力测量范围LES,
        压力测量范围UES,
        压力单位,
        数据CST2000,
        精度等级,
        唯一性号,
        最小示数值,
        压力开关类型,
        仪表冲击类型,
        压开动作型式,
        压关动作型式,
        开关状态,
        记录号,
        证书编号,
        检定周期,
        送检日期,
        循环次数
    }
}
