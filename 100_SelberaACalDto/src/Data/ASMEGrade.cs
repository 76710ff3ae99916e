namespace Selbera.ACal.Dto.Data
{
  /// <summary>
  /// ASME精度等级
  /// </summary>
  public enum ASMEGrade
  {
    /// <summary>
    /// 没有指定
    /// </summary>
    None = 0,
    /// <summary>
    /// 0.04级
    /// </summary>
    A4 = 10,
    /// <summary>
    /// 0.08级
    /// </summary>
    A3 = 20,
    /// <summary>
    /// 0.10级
    /// </summary>
    A2 = 30,
    /// <summary>
    /// 0.16级
    /// </summary>
    A1 = 40,
    /// <summary>
    /// 0.25级
    /// </summary>
    A = 50,
    /// <summary>
    /// 0.5级
    /// </summary>
    B = 60,
    /// <summary>
    /// 1.0级
    /// </summary>
    C = 70,
    /// <summary>
    /// 1.5级
    /// </summary>
    D = 80,
    /// <summary>Same as <see cref="A4"/>.</summary>
    Grade0 = A4,
    /// <summary>Same as <see cref="A3"/>.</summary>
    Grade1 = A3,
    /// <summary>Same as <see cref="A2"/>.</summary>
    Grade2 = A2,
    /// <summary>Same as <see cref="A1"/>.</summary>
    Grade3 = A1,
    /// <summary>Same as <see cref="A"/>.</summary>
    Grade4 = A,
    /// <summary>Same as <see cref="B"/>.</summary>
    Grade5 = B,
    /// <summary>Same as <see cref="C"/>.</summary>
    Grade6 = C,
    /// <summary>Same as <see cref="D"/>.</summary>
    Grade7 = D,
  }
}
