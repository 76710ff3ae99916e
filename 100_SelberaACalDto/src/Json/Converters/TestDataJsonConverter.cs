/*
 * Chooses the concrete TestDataBase subclass while reading JSON, converting its "Type" property to
 * TestDataModel and matching TestDataModelLocator attributes.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 测试数据JSON转换器
    /// </summary>
    class TestDataJsonConverter : CommonJsonConverter<TestDataBase, TestDataModel, TestDataModelLocatorAttribute>
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected override string TypeName
        {
            get { return "Type"; }
        }
    }
}
