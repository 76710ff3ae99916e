using System;

namespace Selbera.ACal.Dto.Data.Enum
{
  /// <summary>
  /// HART变送器工艺流程数据类型
  /// </summary>
  public enum HARTProcessType
  {
    /// <summary>
    /// 未知
    /// </summary>
    None = 0,
    /// <summary>
    /// PV(HART测量单元数值常量)
    /// </summary>
    PV,
    /// <summary>
    /// AO(HART输出电流常量)
    /// </summary>
    AO,
    /// <summary>
    /// 量程%(用于HART对应电流值反算)
    /// </summary>
    Percent,
    /// <summary>
    /// HART对应电流值反算
    /// </summary>
    Loop
  }
}
