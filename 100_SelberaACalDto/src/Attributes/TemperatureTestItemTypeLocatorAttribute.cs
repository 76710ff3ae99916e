using System;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Attributes
{
  /// <summary>
  /// 控制器类型定位器属性 TemperatureCalibrationItemType
  /// </summary>
  public class TemperatureTestItemTypeLocatorAttribute : Attribute, ITypeLocator<TemperatureCalibrationItemType>
  {
    /// <summary>
    /// 类型
    /// </summary>
    public TemperatureCalibrationItemType Type { get; set; }
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="type"></param>
    public TemperatureTestItemTypeLocatorAttribute(TemperatureCalibrationItemType type)
    {
      // Key that TypeAttributeHelper compares against the requested temperature calibration item
      // type.
      Type = type;
    }

    /// <summary>
    /// 判断'type'类型是否与特性类型相同
    /// </summary>
    /// <param name="type"></param>
    /// <returns>返回是否相同</returns>
    public bool IsEqualType(TemperatureCalibrationItemType type)
    {
      // Plain enum equality, so two classes tagged with the same item type cannot be told apart,
      // and the first one found is used.
      return this.Type == type;
    }
  }
}
