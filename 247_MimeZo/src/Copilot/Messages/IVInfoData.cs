namespace MimeZo.Copilot.Messages
{
    /// <summary>
    /// Key-exchange parameters sent by the platform. Expiresin is read together with Expiresinunit,
    /// since the number alone has no unit.
    /// </summary>
    internal class IVInfoData
    {
        /// <summary>
        /// 失效时间
        /// </summary>
        public int Expiresin { get; set; }

        /// <summary>
        /// 失效时间单位
        /// </summary>
        public string Expiresinunit { get; set; }

        /// <summary>
        /// 动态ecdh生成的算法密钥，用于AES-CBC 虚拟初始化
        /// </summary>
        public string IV { get; set; }


    }
}
