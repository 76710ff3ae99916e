/*
 * Tells whether a sub-step runs automatically or is done by hand.
 */
namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    public enum SubStepExecuteType
    {
        Auto,//自动步骤
        Manual//手动步骤
    }
}
