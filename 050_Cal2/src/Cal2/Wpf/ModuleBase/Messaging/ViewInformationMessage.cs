namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 查看详设置
    /// </summary>
    public class ViewInformationMessage 
    {
        /// <summary>
        /// UUTID，比如9131已校准的编号
        /// </summary>
        public string UUTID
        {
            get;
            set;
        }

        /// <summary>
        /// UUTTypeID，比如9112
        /// </summary>
        public int UUTTypeID
        {
            get;
            set;
        }
    }
}
