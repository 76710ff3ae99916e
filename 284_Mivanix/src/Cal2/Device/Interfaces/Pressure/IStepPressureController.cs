/*
 * Declares stepwise pressure control with a settable step size bounded by read-only min and max
 * step properties. Raising and lowering calls return success as a bool and hand back error details
 * through an out StepPressureControlException.
 */
using Cal2.Device.Base.Exceptions;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IStepPressureController
    {
        double MaxStepValue { get; }
        double MinStepValue { get; }

        double StepValue { get; }

        bool SetStepValue(double stepValue);

        bool StepAddPressure(out StepPressureControlException errorInfo);

        bool StepLessPressure(out StepPressureControlException errorInfo);
    }
}
