/*
 * An IPC message that carries a list of query conditions for the record search.
 */
using System;
using System.Collections.Generic;
using UserPlugsBase.IPC;

namespace Cal2.UserPlugs.UserPlugsBase.IPC.ACal
{
    /// <summary>
    /// 查询【检定记录查询】的请求
    /// </summary>
    [Serializable]
    public class QueryACalRecordIPCMessage : IPCMessage
    {
        /// <summary>
        /// 指示Cal2.exe查询【检定记录查询】请求的条件列表
        /// </summary>
        public List<ACalRecordQueryRequest> Items { get; set; }
        /// <summary>
        /// 初始化 QueryACalRecordIPCMessage 类的实例。
        /// </summary>
        public QueryACalRecordIPCMessage() : base()
        {
            // The list starts empty, so callers can add conditions at once without a null check.
            Items = new List<ACalRecordQueryRequest>();
        }
    }
}
