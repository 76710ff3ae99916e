/*
 * Import progress stages, numbered from 0, running from reading through importing to success or
 * failure.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
  /// <summary>
  /// 远传绝压ex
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
