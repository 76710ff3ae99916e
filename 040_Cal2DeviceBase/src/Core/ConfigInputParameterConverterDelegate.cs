namespace Cal2.Device.Base.Core
{
    /// <summary>
    /// 配置输入参数取值回调
    /// </summary>
    /// <param name="para"></param>
    public delegate void ConfigInputParameterConverterDelegate(XDeviceInputParameter para);
}
