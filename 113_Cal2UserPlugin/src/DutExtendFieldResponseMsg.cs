using System;
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugs.UserPlugsBase.Entities;


namespace Cal2.UserPlugin
{
    // 响应 扩展字段 报文
    public class DutExtendFieldResponseMsg
    {
        /// <summary>
        /// 查询对象的扩展字段的实例化值集合
        /// </summary>
        public Dictionary<UUT, Dictionary<DutExtendFieldInfo, Object>> DutExtendFieldValues { get; set; }

        /// <summary>
        /// 指示响应是否成功(主要是指服务端对请求处理成功）
        /// </summary>
        public Boolean IsSuccess { get; set; }

        /// <summary>
        /// 错误消息(主要是指服务端对请求进行处理时发生的服务端本地异常）
        /// </summary>
        public String ErrorMsg { get; set; }
    }
}
