/*
 * Pairs a temperature with the matching resistance reading for one external reference channel;
 * both are plain settable properties with no check between them.
 */
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// 符合TCB-P4路外接二等标准铂电阻的数据格式
    /// </summary>
    public class ExternalRefSensorData
    {
        private Temperature _Celsius;

        /// <summary>
        /// 标准器件的温度信息
        /// </summary>
        public Temperature Celsius
        {
            get { return _Celsius; }
            set { _Celsius = value; }
        }

        private Resistance _ElectricSignal;

        /// <summary>
        /// 标准器件的电阻信息
        /// </summary>
        public Resistance ElectricSignal
        {
            get { return _ElectricSignal; }
            set { _ElectricSignal = value; }
        }

        public ExternalRefSensorData() { }

        public ExternalRefSensorData(Temperature celsius, Resistance ohm)
        {
            Celsius = celsius;
            ElectricSignal = ohm;
        }

        /// <summary>
        /// 空值
        /// </summary>
        public static ExternalRefSensorData Empty
        {
            // Each read builds a new instance, so changing the returned object does not alter what
            // later reads of Empty give.
            get
            {
                return new ExternalRefSensorData(Temperature.Empty, Resistance.Empty);
            }
        }
    }
}
