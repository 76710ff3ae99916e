/*
 * Four enums: range codes for sources, range codes for meters, which data set is processed
 * (Unknown is -1), and import progress stages numbered from 0.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
  /// <summary>
  /// 绿串口2000内存区1中所用数源的量程标识
  /// </summary>
  public enum AppSourceNumber
  {
      /// <summary>
      /// Every member has an explicit number, so reordering the members does not change the codes
      /// they map to.
      /// </summary>
      Pulse = 0,
      Hz = 1,
      V = 2,
      mV = 3,
      mA24V = 4,
      MA = 5,
      OHM = 6,
      OHM4K = 7
  }

  /// <summary>
  /// 绿串口2000内存区1中所用表的量程标识
  /// </summary>
  public enum AppMEANumber
  {
      ST = 0,
      Pulse = 1,
      Hz = 2,
      CJC = 3,
      mA = 4,
      mV = 5,
      V = 6,
      R2 = 7,
      R3 = 8,
      R4 = 9,
      R4K2 = 10,
      R4K3 = 11,
      R4K4 = 12
  }

  public enum ExcuteState
  {
    Unknown=-1,
    AsFound = 0,
    AsLeft = 1,
    AsFoundAndAsLeft = 2
  }

  /// <summary>
  /// 本地压力
  /// </summary>
  public enum StatusType
  {
    Reading = 0,
    FinishRead,
    Importing,
    ImportSuccess,
    ImportFailed
  }
}
