namespace ACalMobileServer
{
    /// <summary>
    /// 终端MAC数据模型
    /// </summary>
    public class TerminalMac
    {
     
        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// 终端类型
        /// </summary>
        public short TerminalType { get; set; }

        /// <summary>
        /// 中间件1
        /// </summary>
        public string Mid1 { get; set; }

        /// <summary>
        /// 中间件1类型
        /// </summary>
        public short Mid1Type { get; set; }

        /// <summary>
        /// 中间件2
        /// </summary>
        public string Mid2 { get; set; }

        /// <summary>
        /// 中间件2类型
        /// </summary>
        public short? Mid2Type { get; set; }

        /// <summary>
        /// 中间件3
        /// </summary>
        public string Mid3 { get; set; }

        /// <summary>
        /// 中间件3类型
        /// </summary>
        public short? Mid3Type { get; set; }

        /// <summary>
        /// 中间件4
        /// </summary>
        public string Mid4 { get; set; }

        /// <summary>
        /// 中间件4类型
        /// </summary>
        public short? Mid4Type { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public string Properties { get; set; }

        /// <summary>
        /// 终端时间
        /// </summary>
        public string TerminalTime { get; set; }
    }
}
