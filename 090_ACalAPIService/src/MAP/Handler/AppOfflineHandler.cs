/*
 * Tracks app devices going offline: it decodes the incoming message into a request that carries
 * the client's details, then drops that device from the shared ServerStatus.OnlineAppIds list.
 * Initialize must be called first, because it sets up the instance that holds the config, the
 * service and the subscribe topic. A message with no content is ignored, and any failure is only
 * logged, so the sender never gets a reply.
 */
using ACalAPIService.MAPServices.MapModel;
using ACalAPIService.Json;
using Cal2.DomainModel.Common;
using System;
using ACalAPIService.MAPServices;
using Cal2.Util;

namespace ACalAPIService.MAP.Handler
{
    public class AppOfflineHandler : IHandlerBase
    {
        /// <summary>
        /// MAP 服务节点配置信息
        /// </summary>
        public MapServiceInfoConfig mapConfig { get; set; }
        /// <summary>
        /// 是否本地连接
        /// </summary>
        public bool IsLocal { get; set; }
        /// <summary>
        /// 本地MAP连接
        /// </summary>
        public ACalMAPService ACalMAPService { get; set; }
        /// <summary>
        /// 发布主题
        /// </summary>
        public string Topic { get; set; }

        public string Key
        {
            get
            {
                return "common/app_offline";
            }
        }
        /// <summary>
        /// 获取请求数据信息解析类信息
        /// </summary>
        public byte MyMqttMsgBase
        {
            get
            {
                return 1;
            }
        }

        #region 工程化方法

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="_mapConfig">MAP服务节点配置信息</param>
        /// <param name="isLocal">是否本地连接</param>
        public IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version)
        {
            // Initialize builds and returns a new instance rather than setting up this one, so the
            // object it is called on only acts as a factory.
            var _Instance = new AppOfflineHandler();
            _Instance.mapConfig = _mapConfig;

            _Instance.IsLocal = isLocal;
            _Instance.ACalMAPService = aCalMAPService;
            // For example, version "v1", productKey "pk" and group "g1" give
            // "map/v1/pk/g1/0/common/app_offline". The "0" segment is the one that replies later
            // swap for a device id.
            _Instance.Topic = "map/" + version + "/" + productKey + "/" + aCalMAPService.ServerGroupid + "/0/" + Key;
            return _Instance;

        }
        /// <summary>
        /// 实际处理方法
        /// </summary>
        /// <param name="parm">订阅到的数据内容</param>
        /// <param name="topic">topic主题</param>
        /// <returns></returns>
        public void HandleAsync(MqttSubscribeParm parm, string topic)
        {
            try
            {
                var request = ObjectToBase64Converter.Base64BytesToObject<MqttRequest<APPClientInfo>>(parm.Message);
                //解析请求的数据
                var clientInfo = request.Content;
                if (clientInfo != null)
                {
                    // RemoveAll drops every entry with this DeviceId, so duplicate entries are
                    // also cleared. An id that is not in the list is a no-op.
                    ACalAPIService.ServerStatus.OnlineAppIds.RemoveAll(x => x == clientInfo.DeviceId);
                    Cal2Logger.Instance.Info("app_offline" + clientInfo.DeviceId + "&" + clientInfo.DeviceSN);
                }
            }
            catch (Exception ex)
            {
                // A decode failure or any other error ends here. It is logged with no reply,
                // because the request id may not be known.
                Cal2Logger.Instance.Exception(ex);
            }

        }
        #endregion
    }
}
