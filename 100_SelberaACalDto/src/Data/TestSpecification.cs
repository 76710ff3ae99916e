using System;
using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 规程类型
    /// </summary>
    public class TestSpecification
    {
        /// <summary>
        /// 类型
        /// </summary>
        public TestSpecificationType Type { get; set; }
        /// <summary>
        /// 规程代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 规程名称
        /// </summary>
        public string Name { get; set; }
    }
}
