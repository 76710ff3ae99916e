namespace BrasaVo.Common.IPC.ProcessCommunication
{
    /// <summary>
    /// Default and NamedPipe share the value 1, so the two names cannot be told apart at run time.
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// 采用默认的通讯方式，采用命名管道
        /// </summary>        
        Default = 1, // =NamedPipe
        /// <summary>
        /// 采用命名管道方式创建Client和Server
        /// </summary>
        NamedPipe = 1,
        /// <summary>
        /// 采用线程消息方式创建Client和Server
        /// </summary>
        ThreadMsg = 2
    }
}
