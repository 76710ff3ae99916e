using System;

namespace Selbera.ACal.Dto.Data.Enum
{
  /// <summary>
  /// 变送器类型
  /// </summary>
  public enum TransmitterType
  {
    /// <summary>
    /// 未定义
    /// </summary>
    None = 0,
    /// <summary>
    /// 一般型
    /// </summary>
    General,
    /// <summary>
    /// HART型
    /// </summary>
    HART,
    /// <summary>
    /// 现场总线型（profibus）
    /// </summary>
    Profibus,
    /// <summary>
    /// 现场总线型（FF）
    /// </summary>
    FF
  }
}
