/*
 * Lists three query kinds, record, DUT and reference, with Record numbered 0.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    public enum PCBQueryType
    {
        Record = 0,
        DUT,
        Reference,
    }
}
