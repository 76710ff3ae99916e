namespace Cal2.DynamicDataDisplay
{
    public static class D3AssemblyConstants
    {
        /// <summary>
        /// D3 程序集内所有类型的默认 xml 命名空间；
        /// </summary>
        public const string DefaultXmlNamespace = "http://www.charts.example/DynamicDataDisplay";
    }
}
