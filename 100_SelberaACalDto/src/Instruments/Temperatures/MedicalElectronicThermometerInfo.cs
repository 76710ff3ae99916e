/*
 * Describes a medical electronic thermometer; it adds no fields, so everything it holds comes from
 * the thermometer and temperature-instrument bases.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 医用电子体温计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperarure_MedicalElectronicThermometer)]
    public class MedicalElectronicThermometerInfo : ThermometerInfo
    {
        
        public MedicalElectronicThermometerInfo()
        {
            InstrumentType = InstrumentType.Temperarure_MedicalElectronicThermometer;
        }
    }
}
