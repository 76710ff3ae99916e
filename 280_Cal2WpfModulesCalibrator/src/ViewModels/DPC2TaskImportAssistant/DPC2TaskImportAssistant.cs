/*
 * Two enums: import progress stages from reading to success or failure, and which data set is
 * processed, with Unknown numbered -1.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
  /// <summary>
  /// 远传压力
  /// </summary>
  public enum StatusType
  {
    Reading = 0,
    FinishRead,
    Importing,
    ImportSuccess,
    ImportFailed
  }

  public enum ExcuteState
  {
    Unknown = -1,
    AsFound = 0,
    AsLeft = 1,
    AsFoundAndAsLeft = 2
  }
}
