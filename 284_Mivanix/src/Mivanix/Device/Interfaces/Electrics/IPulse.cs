/*
 * Four pulse-source setter overloads. One takes an edge with a typed amplitude and frequency; the
 * others pass frequency, amplitude or neither as plain doubles alongside the value.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain.Electricity;

namespace Cal2.Device.Interfaces.Electrics
{
   public interface IPulse
    {
       bool SetPluseSourceValue(PulseEdge edge, Voltage amplitude, Frequency frequency, double value);
       bool SetPluseSourceValue(double frequencyValue, double value);
       bool SetPluseSourceValue(double frequencyValue, double amplitudeValue, double value);
       bool SetPluseSourceValue(double value);
    }
}
