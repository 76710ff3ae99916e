namespace Selbera.ACal.Dto.Instruments
{
    /// <summary>
    /// 过程参数仪表
    /// </summary>
    public abstract class ProcessGaugeBase : Instrument
    {
    }
}
