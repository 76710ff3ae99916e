using Cal2.DomainModel;

namespace ACalAPIService.MAPServices.MapModel
{
    //格式：OK，resultCode=:错误码，resultData: 对象:{"testRecordNo":"0100bd5d-814b-4b1d-bbdc-5cfeadf8837b","runStatus":"READY"},labelCount: 0,exception:"异常信息 "
    public enum MqttResultCode
    {
        /// <summary>
        /// Numeric values are part of the messaging contract and travel as plain integers, so
        /// renumbering any member changes what receivers decode.
        /// </summary>
        ERROR = 0,
        SUCCESS = 1,
        /// <summary>
        /// These codes carry no meaning in the shown code; keep each value equal to the number in
        /// its name.
        /// </summary>
        _10001 = 10001,
        _10002 = 10002,
        _10003 = 10003
    }

    /// <summary>
    /// DynamicQuery is negative so it stays apart from None at zero and from the positive lookup
    /// kinds.
    /// </summary>
    public enum QueryType
    {
        /// <summary>
        /// 动态查询
        /// </summary>
        DynamicQuery = -2,
        /// <summary>
        /// 无查询类型
        /// </summary>
        None = 0,
        /// <summary>
        /// 产品二维码
        /// </summary>
        QRCode = 1,
        /// <summary>
        /// 产品序列号
        /// </summary>
        SerialNumber = 2,
        /// <summary>
        /// 编号
        /// </summary>
        NumberSetting = 3
    }
    
}
