using System;

using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Attributes
{
  /// <summary>
  /// 控制器类型定位器属性 ToleranceFormulaType
  /// </summary>
  public class ToleranceFormulaTypeLocatorAttribute : System.Attribute, ITypeLocator<ToleranceFormulaType>
  {
    /// <summary>
    /// 类型
    /// </summary>
    public ToleranceFormulaType Type { get; set; }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="type"></param>
    public ToleranceFormulaTypeLocatorAttribute(ToleranceFormulaType type)
    {
      // Key that TypeAttributeHelper compares against the requested formula type, so a class can
      // be found by Standard or Advanced.
      Type = type;
    }

    /// <summary>
    /// 判断'type'类型是否与特性类型相同
    /// </summary>
    /// <param name="type"></param>
    /// <returns>返回是否相同</returns>
    public bool IsEqualType(ToleranceFormulaType type)
    {
      // Plain enum equality, so a class tagged None only matches a request for None.
      return Type == type;
    }
  }
}
