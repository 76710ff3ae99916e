using System;

namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// 精度类型
  /// </summary>
  public enum AccuracyType
  {
    /// <summary>
    /// 没有指定
    /// </summary>
    None = 0,
    /// <summary>
    /// 按照示值计算
    /// </summary>
    NumericLevel = 1,
    /// <summary>
    /// 按照量程计算
    /// </summary>
    FullSpan = 2,
    /// <summary>
    /// 固定数值
    /// </summary>
    FixedValue = 3,
    /// <summary>
    /// 按照ASME公式计算
    /// </summary>
    ASME = 4,
    /// <summary>
    /// 分段式满量程&示值&固定值 为实际极差
    /// </summary>
    SegmentFullSpanAndReadingAndConstant = 5,
    /// <summary>
    /// 按照温度传感器计算
    /// </summary>
    TemperatureSensorLevel = 6,
    /// <summary>
    /// 按照范围计算
    /// </summary>
    Range = 7,
    /// <summary>
    /// 按照回程偏差计算
    /// </summary>
    DeadBand = 8,
    /// <summary>
    /// 按照计算表达式计算
    /// </summary>
    CustomToleranceAccuracy = 9,
  }
}
