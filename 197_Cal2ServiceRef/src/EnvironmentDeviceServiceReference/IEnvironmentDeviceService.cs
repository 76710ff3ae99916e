namespace Cal2.ServiceRef.EnvironmentDeviceServiceReference
{
    using System.ServiceModel;

    // -----------------------------------------------------------------
    /// <summary>
    /// IEnvironmentDeviceService 
    /// </summary>
    // -----------------------------------------------------------------
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "EnvironmentDeviceServiceReference.IEnvironmentDeviceService")]
    public interface IEnvironmentDeviceService
    {

        [OperationContractAttribute(Action = "http://tempuri.org/IEnvironmentDeviceService/GetAllEnvironmentLiveData", ReplyAction = "http://tempuri.org/IEnvironmentDeviceService/GetAllEnvironmentLiveDataResponse")]
        // -----------------------------------------------------------------
        /// <summary>
        /// 全部の測定装置のリアルデータ情報を取得する
        /// </summary>
        // -----------------------------------------------------------------
        System.Collections.Generic.List<EnvironmentDeviceLiveData> GetAllEnvironmentLiveData();

        [OperationContractAttribute(Action = "http://tempuri.org/IEnvironmentDeviceService/GetEnvironmentLiveData", ReplyAction = "http://tempuri.org/IEnvironmentDeviceService/GetEnvironmentLiveDataResponse")]
        // -----------------------------------------------------------------
        /// <summary>
        /// 指定した測定装置の情報をの测量データ情報を取得する
        /// </summary>
        /// <param name="deviceIDList">DeviceCode List</param>
        // -----------------------------------------------------------------
        System.Collections.Generic.List<EnvironmentDeviceLiveData> GetEnvironmentLiveData(System.Collections.Generic.List<string> deviceIDList);
    }
}
