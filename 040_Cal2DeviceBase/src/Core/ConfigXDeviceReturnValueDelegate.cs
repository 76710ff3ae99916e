namespace Cal2.Device.Base.Core
{
    /// <summary>
    /// 配置返回值的回调函数
    /// </summary>
    /// <param name="rv"></param>
    public delegate void ConfigXDeviceReturnValueDelegate(XDeviceReturnValue rv);
}
