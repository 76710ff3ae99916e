/*
 * Temperature-field profile built directly on InstrumentTestProfileBase, holding a field model
 * name and a list of TempFieldTestSetPointInfo points; its constructor sets ProfileType to
 * TemperatureFiled_Instrument.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Profiles.SpaceTemperatureFields.Data;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.SpaceTemperatureFields
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.TemperatureFiled_Instrument)]
    public class TempFieldDUTTestProfile : InstrumentTestProfileBase
    {
        public TempFieldDUTTestProfile()
        {
            ProfileType = InstrumentTestProfileType.TemperatureFiled_Instrument;
        }

        /// <summary>
        /// FieldModel is free text, and SetPoints stays null until assigned.
        /// </summary>
        public string FieldModel { get; set; }

        /// <summary>
        /// 检定点信息
        /// </summary>
        public List<TempFieldTestSetPointInfo> SetPoints { get; set; }
    }
}
