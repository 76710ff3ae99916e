/*
 * Lists three query kinds, record, DUT and reference, with Record numbered 0.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    public enum ATC2QueryType
    {
        Record = 0,
        DUT,
        Reference,
    }
}
