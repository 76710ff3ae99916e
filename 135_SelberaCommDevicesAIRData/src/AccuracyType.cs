namespace Selbera.Comm.Devices.AIR.Data
{
    //准确度等级类型
    public enum AccuracyType
    {
        //校验点
        VerificationLevel,

        //全量程
        FullSpan,
    }
}
