/*
 * Registers three IntelligentRecognizer variants under instrument-type strings through
 * ConfigurableDevice; one changes how the device is detected, and the other two change only which
 * vent valve is reported.
 */
using Selbera.Comm.Devices.AIR.Data.P24;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Device.Base.Attributes;
using System;
using VentValveType = Cal2.MetrologyBase.VentValveType;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// CAL2.V2, instrumentType = 6710
    /// </summary>
    [ConfigurableDevice("6710")]
    public class AIRecognizer : IntelligentRecognizer
    {
        protected override bool IsExist()
        {
            var idn = _XmasCommInstance.GetIDN();
            // The device counts as present only when the IDN reply is marked correct and reports
            // both a non-empty version and a non-empty name.
            if (idn.IsCorrect && !string.IsNullOrEmpty(idn.Result.Version) && !string.IsNullOrEmpty(idn.Result.Name))
                return true;
            else
                return false;
        }
    }

    [ConfigurableDevice("6750")]
    public class IntelligentRecognizer_1 : IntelligentRecognizer
    {
        protected override VentValveType GetVentValveType()
        {
            return VentValveType.valve1;
        }
    }

    /// <summary>
    /// Shares the "6750" tag with the class above; the two differ only in the returned valve.
    /// </summary>
    [ConfigurableDevice("6750")]
    public class IntelligentRecognizer_2 : IntelligentRecognizer
    {
        protected override VentValveType GetVentValveType()
        {
            return VentValveType.valve2;
        }
    }
}
