/*
 * Callback signature receiving the MetroDialogInfo of an asynchronous dialog.
 */
namespace Cal2.Wpf.ModuleBase
{
    public delegate void MetroDialogAsyncCallbackDelegate(MetroDialogInfo mdInfo);
}
