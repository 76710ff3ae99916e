/*
 * Holds the small byte-backed option sets for pressure instruments: pressure reference type,
 * sensor type, sensor linearity and the fitted work line. In each set, 0 is None, so a
 * zero-initialized field reads as no choice made.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data
{
    public enum PressureType : byte
    {
        None = 0,

        Gauge = 1,
        
        Absolute = 2,

        Differential = 3
    }

    public enum PressureSensorType : byte
    {
        None = 0,

        Common = 1,

        Piezoelectric = 2
    }

    public enum SensorLinearType : byte
    {
        None = 0,

        Linear = 1,

        Nonlinear_FixedPoint = 2,

        NonlinearSensor_NonFixedPoint = 3
    }

    public enum SensorWorkLineType : byte
    {
        None = 0,

        EndpointTranslationLine = 1,

        LeastSquareLine = 2
    }
}
