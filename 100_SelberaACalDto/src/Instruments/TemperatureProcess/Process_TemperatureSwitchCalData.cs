
/*
 * Holds process-instrument control modes, record types and base-error calculation modes. The last
 * of these defaults to CalWithAccurate = 0, since it has no Unknow member.
 */
namespace Selbera.ACal.Dto.Instruments.TemperatureProcess
{
    public enum Pro_ControlModeType
    {
        Unknow = 0,

        SimulatedType = 100,

        NumericType = 200
    }

    public enum Pro_RecordDataType
    {
        Unknow = 0,
        SimulatedRecord = 100,
        NumericRecord = 200,
    }

    public enum Pro_BaseErrorCalType
    {
        //调校高度使用的换算误差
        CalWithAccurate = 0,
        CalWithAccurateAndResolution = 1,
        CalWithFixedValue = 2
    }
}
