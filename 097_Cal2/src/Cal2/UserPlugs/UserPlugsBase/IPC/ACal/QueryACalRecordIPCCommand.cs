/*
 * Sends a record query through the base IPC command, passing a 30-second wait. It then reads the
 * reply as JSON from the fixed path in UserPluginProfile.Search_ACal_Record_Interface_FileName.
 * Parsing happens only after the send call returns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UserPlugsBase.IPC;

namespace Cal2.UserPlugs.UserPlugsBase.IPC.ACal
{
    /// <summary>
    /// 表示向Cal2.exe【检定记录查询】模块查询返校记录的指令。
    /// </summary>
    public class QueryACalRecordIPCCommand : UserPluginIPCCommand
    {
        /// <summary>
        /// 初始化一个进程间通讯独享
        /// </summary>
        /// <param name="sessionID">进程间通讯会话标识。会话标识应该在一次完整的通讯过程中保持一致。</param>
        public QueryACalRecordIPCCommand(string sessionID) : base(sessionID) { }
        /// <summary>
        /// 根据指定的查询参数查询检定记录。
        /// </summary>
        public List<ACalRecordQueryResponse> SearchACalRecord(QueryACalRecordIPCMessage msg)
        {
            // Whatever the base call does, the file read below carries no session check, so it
            // parses whatever file is at the path.
            SendMessageAndWaitResponse(msg, new TimeSpan(0, 0, 30));
            List<ACalRecordQueryResponse> results = ParsingResponseFile();
            return results;
        }
        /// <summary>
        /// 解析Cal2.exe应用程序生成的响应文件
        /// </summary>
        private List<ACalRecordQueryResponse> ParsingResponseFile()
        {
            string folder = Path.GetDirectoryName(UserPluginProfile.Search_ACal_Record_Interface_FileName);
            // The folder is created so that the path exists for later writes. With no file
            // present, the method returns null rather than an empty list, so callers must check
            // for null.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            if (!File.Exists(UserPluginProfile.Search_ACal_Record_Interface_FileName))
                return null;
            String jsonContent = File.ReadAllText(UserPluginProfile.Search_ACal_Record_Interface_FileName, Encoding.UTF8);
            // The whole file is read as a JSON array of ACalRecordQueryResponse; a file holding
            // the JSON literal null also gives null.
            return JsonConvert.DeserializeObject<List<ACalRecordQueryResponse>>(jsonContent);
        }
    }
}
