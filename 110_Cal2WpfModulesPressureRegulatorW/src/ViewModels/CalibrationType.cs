/*
 * Lists four calibration kinds: high, low and two flowmeters.
 */
namespace Cal2.Wpf.Modules.PressureRegulatorWithFlowmeterTestProgram.ViewModels
{
    public enum CalibrationType
    {
        High,
        Low,
        Flowmeter1,
        Flowmeter2
    }
}
