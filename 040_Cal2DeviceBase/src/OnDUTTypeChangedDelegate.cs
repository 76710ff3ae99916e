namespace Cal2.Device.Base
{
    /// <summary>
    /// 当DUTType改变时引发该回调
    /// </summary>
    public delegate void OnDUTTypeChangedDelegate();
}
