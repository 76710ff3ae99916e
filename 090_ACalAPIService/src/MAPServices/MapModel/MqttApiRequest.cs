using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ACalAPIService.MAPServices.MapModel
{
    /// <summary>
    /// APP连接服务器的客户端信息
    /// </summary>
    [DataContract]
    public class APPClientInfo
    {
        /// <summary>
        /// 客户端名称（如Windows10）
        /// </summary>
        [DataMember] public string Name { get; set; }

        /// <summary>
        /// 系统平台（如Windows, Linux, Android, iOS）
        /// </summary>
        [DataMember] public string Platform { get; set; }

        /// <summary>
        /// 制造商
        /// </summary>
        [DataMember] public string Manufacturer { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        [DataMember] public string Model { get; set; }

        /// <summary>
        /// 系统版本号
        /// </summary>
        [DataMember] public string SystemVersion { get; set; }

        /// <summary>
        /// 应用程序版本号
        /// </summary>
        [DataMember] public string AppVersion { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        [DataMember] public string DeviceId { get; set; }

        /// <summary>
        /// 设备序列号
        /// </summary>
        [DataMember] public string DeviceSN { get; set; }
    }



    /// <summary>
    /// An MQTT message result standardized under any backend interface communications
    /// </summary>
    /// <typeparam name="T">Any supported data type of communication. </typeparam>
    [DataContract]
    [KnownType(typeof(PlatformServiceInfo))]
    [KnownType(typeof(List<MapACalUser>))]
    [KnownType(typeof(List<MAPLabInfo>))]
    [KnownType(typeof(DataContracts.DUT.DUTSaveRequest))]
    public class MqttResult<T>
    {
        /// <summary>
        ///  The sender of the current message.
        ///  This value is usually a serverID
        /// </summary>
        [DataMember] public string Publisher { get; set; }

        /// <summary>
        /// An external identifier from the client(APP) that initiated the request, 
        /// passed by the client. It is used to encapsulate requests between the client and the server.
        /// </summary>
        [DataMember] public string RequestId { get; set; }

        /// <summary>
        /// The operation result of the interface.
        /// </summary>
        [DataMember] public MqttResultCode Code { get; set; }

        /// <summary>
        /// The result of the operation.
        /// </summary>
        [DataMember] public T Content { get; set; }

        /// <summary>
        /// A message description used internally to describe the execution system(e.g., exception information).
        /// This information cannot be displayed directly in the client(APP) and requires language localization.
        /// </summary>
        [DataMember] public string Msg { get; set; }
    }


    /// <summary>
    /// 格式化规范的登录信息：
    /// 包含用户名和密码
    /// </summary>
    public class UserLoginInfo
    {
        /// <summary>
        /// 登录用户名 
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }
    }



    /// <summary>
    /// 注意： 传递到服务端的对象在此处已经进行首次压缩反序列化，没有进行jsonModel的具体规范定义；
    /// 而是采用 自己的 XXXjsonModel 对象进行的数据定义
    /// </summary>
    /// <typeparam name="TContent"></typeparam>
    [DataContract]
    [KnownType(typeof(DataContracts.DUT.DUTSaveRequest))]
    [KnownType(typeof(UserLoginInfo))]
    [KnownType(typeof(APPClientInfo))]
    [KnownType(typeof(DataContracts.TestReports.TestReportSaveRequest))]
    public class MqttRequest<TContent>
    {
        /// <summary>
        /// 请求对象userId（有特殊值）
        /// </summary>
        [DataMember] public string UserId { get; set; }

        /// <summary>
        /// 请求发送者的id（有特殊值）
        /// </summary>
        [DataMember] public string Publisher { get; set; }

        /// <summary>
        /// 单次请求拥有的唯一Id（由客户端自行分配， 服务器简单回传）
        /// </summary>
        [DataMember] public string RequestId { get; set; }

        /// <summary>
        /// 接收者的 Id
        ///  0：服务器自身
        ///  1：在线的机器人
        ///  others：已登录的客户端
        /// </summary>
        [DataMember] public List<string> ReceiveIds { get; set; } = null;
        /// <summary>
        /// 请求携带的主体内容
        /// </summary>
        [DataMember] public TContent Content { get; set; }
    }
}
