/*
 * Lists three query kinds, record, DUT and reference, with Record numbered 0.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public enum ATCQueryType
    {
        Record = 0,
        DUT,
        Reference,
    }
}
