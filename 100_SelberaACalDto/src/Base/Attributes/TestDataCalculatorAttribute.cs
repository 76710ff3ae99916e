using System;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Base.Attributes
{
	/// <summary>
	/// Text模型计算器，该属性应用标记在ABaseTestDataCalculator衍生类类上。
	/// </summary>
	public class TestDataCalculatorAttribute : Attribute
	{
		/// <summary>
		/// 测试数据模型类型
		/// </summary>
		public TestDataModel Type { get; private set; }
		/// <summary>
		/// 带参数的构造函数
		/// </summary>
		public TestDataCalculatorAttribute(TestDataModel tdType)
		{
			// Type is the model key used to look up the calculator class marked with this
			// attribute.
			Type = tdType;
		}
	}
}
