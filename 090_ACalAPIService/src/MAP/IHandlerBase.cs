/*
 * Contract for MQTT message handlers. Initialize takes the MAP config, the local flag, an
 * ACalMAPService, a product key and a version, and returns a handler. HandleAsync then receives
 * each subscribed message with its topic.
 */
using Cal2.DomainModel.Common;

namespace ACalAPIService.MAP
{
    // 定义处理器的基本接口
    public interface IHandlerBase
    {
        string Topic { set; get; }
        //外部传进来的，用于重置key
        string Key { get; }
        MapServiceInfoConfig mapConfig { get; set; }

        bool IsLocal { get; set; }

        byte MyMqttMsgBase { get; }

        IHandlerBase Initialize(MapServiceInfoConfig _mapConfig, bool isLocal, ACalMAPService aCalMAPService, string productKey, string version);

        void HandleAsync(MqttSubscribeParm e, string topic);
    }
}
