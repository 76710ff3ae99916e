/*
 * Declares an empty internal class with no members or behavior.
 */
using System.ComponentModel.Composition;

namespace Cal2.DomainModel.Calibration.UUTInfo.Temperature
{
    class ThermostaticBathInfo
    {
    }
}
