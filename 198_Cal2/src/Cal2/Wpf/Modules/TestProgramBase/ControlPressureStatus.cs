/*
 * Three pressure-control states the code can report: Error, OK and Skip.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// 控制压力状态
    /// </summary>
    public enum ControlPressureStatus
    {
        Error,
        OK,
        Skip
    }
}
