/*
 * Adds no members to ThermohygrometerDUTInfo. The parameterless constructor and the UUT-taking
 * constructor each forward to the matching base constructor, so all properties, parsing and
 * conversion are the base class's.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;
using Cal2.Device.Base.Multimeters;
using Selbera.Domain.Electricity;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 数字式温湿度驱动所需UUTInfo接口
    /// </summary>
    [Serializable]
    public class DigitalThermohygrometerInfo : ThermohygrometerDUTInfo
    {
        public DigitalThermohygrometerInfo()
            : base()
        {
        }

        public DigitalThermohygrometerInfo(UUT uut)
            : base(uut)
        {

        }
    }
}
