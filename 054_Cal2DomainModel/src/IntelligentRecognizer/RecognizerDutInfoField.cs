namespace Cal2.DomainModel.IntelligentRecognizer
{
    /// <summary>
    /// Values are explicit and not contiguous: 1 to 3 are unused, and the numbers match
    /// DutInfoReplaceField for Range, Manufacturer and UUTName.
    /// </summary>
    public enum RecognizerDutInfoField
    {
        /// <summary>
        /// 量程.
        /// </summary>
        Range=0,
        /// <summary>
        /// 制造单位.
        /// </summary>
        Manufacturer=4,
        /// <summary>
        /// 仪器名称.
        /// </summary>
        UUTName=5,
        /// <summary>
        /// 出厂编号.
        /// </summary>
        FactoryNo=6,
        /// <summary>
        /// 等级.
        /// </summary>
        Accuracy=7,
        /// <summary>
        /// 分度值.
        /// </summary>
        Resolution=8,
   }
}
