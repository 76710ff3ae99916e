/*
 * Lists the telegram kinds, each tied through EnumDescription to its hyphenated name, such as
 * Get_request to "get-request". Values count up from 0, so Unknown is last, at 8.
 */
namespace Selbera.Comm.Devices.Cyrivik.Xml
{
    /// <summary>
    /// 报文类型
    /// </summary>
    public enum TelegramType
    {
        [EnumDescription("get-request")]
        Get_request = 0,
        [EnumDescription("get-response")]
        Get_response,
        [EnumDescription("call-request")]
        Call_request,
        [EnumDescription("event")]
        Event,
        [EnumDescription("event-response")]
        Event_response,
        [EnumDescription("call-response")]
        Call_response,
        [EnumDescription("set-request")]
        Set_request,
        [EnumDescription("set-response")]
        Set_response,
        [EnumDescription("unknown")]
        Unknown//未知的类型，处理错的
    }
}
