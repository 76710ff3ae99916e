using System;

using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Attributes
{
  /// <summary>
  /// 控制器类型定位器属性 TestDataModel
  /// </summary>
  public class TestDataModelLocatorAttribute : System.Attribute, ITypeLocator<TestDataModel>
  {
    /// <summary>
    /// 类型
    /// </summary>
    public TestDataModel Type { get; set; }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="type"></param>
    public TestDataModelLocatorAttribute(TestDataModel type)
    {
       // Key used to find the class that handles a given test data model.
       Type = type;
    }

    /// <summary>
    /// 判断'type'类型是否与特性类型相同
    /// </summary>
    /// <param name="type"></param>
    /// <returns>返回是否相同</returns>
    public bool IsEqualType(TestDataModel type)
    {
      return this.Type == type;
    }
  }
}
