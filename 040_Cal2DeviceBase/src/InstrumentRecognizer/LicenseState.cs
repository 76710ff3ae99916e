namespace Cal2.Device.Base.InstrumentRecognizer
{
    /// <summary>
    /// 公式程序状态
    /// </summary>
    public enum LicenseState
    {
        Unknow,
        OK,
        Expired,
        Invalid
    }
}
