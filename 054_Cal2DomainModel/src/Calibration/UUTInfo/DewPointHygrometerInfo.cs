/*
 * Adds nothing to ThermohygrometerDUTInfo. Both constructors pass straight to the base, so all
 * state and UUT mapping come from that class.
 */
using System;
using Cal2.DomainModel.Calibration;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 露点湿度驱动所需UUTInfo接口
    /// </summary>
    [Serializable]
    public class DewPointHygrometerInfo : ThermohygrometerDUTInfo
    {
        public DewPointHygrometerInfo()
            : base()
        {
        }

        public DewPointHygrometerInfo(UUT uut)
            : base(uut)
        {

        }
    }
}
