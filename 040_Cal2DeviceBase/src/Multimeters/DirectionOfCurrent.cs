namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 电流方向
    /// </summary>
    public enum DirectionOfCurrent
    {
        None=-1,
        Positive=0,
        Negative=1
    }
}
