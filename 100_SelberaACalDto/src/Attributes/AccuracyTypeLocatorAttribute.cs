using System;

using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Attributes
{
  /// <summary>
  /// 控制器类型定位器属性 AccuracyType
  /// </summary>
  public class AccuracyTypeLocatorAttribute : System.Attribute, ITypeLocator<AccuracyType>
  {
    /// <summary>
    /// 类型
    /// </summary>
    public AccuracyType Type { get; set; }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="type"></param>
    public AccuracyTypeLocatorAttribute(AccuracyType type)
    {
       Type = type;
    }

    /// <summary>
    /// 判断'type'类型是否与特性类型相同
    /// </summary>
    /// <param name="type"></param>
    /// <returns>返回是否相同</returns>
    public bool IsEqualType(AccuracyType type)
    {
      // Reflection lookup calls this to test whether a class marked with this attribute matches
      // the requested AccuracyType.
      return this.Type == type;
    }
  }
}
