/*
 * Temperature profile that holds a range, a stroke, a list of temperature items of mixed concrete
 * types, and two flags for the down-trip lower and upper points; its constructor sets ProfileType
 * to Temperature_Instrument.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Json.Converters;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Temperature_Instrument)]
    public class TemperatureDUTTestProfile : InstrumentTestProfileBase
    {
        public TemperatureDUTTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Temperature_Instrument;
        }

        public PhysicalQuantityRange Range { get; set; }

        public TestStroke Stroke { get; set; }

        /// <summary>
        /// Declared as the abstract TemperatureTestItem, so Newtonsoft.Json reads and writes each
        /// element through the converter on that class, which has to choose the concrete type.
        /// </summary>
        public List<TemperatureTestItem> TestItems { get; set; }

        /// <summary>
        /// 是否使用下行程检定点下限点开关
        /// </summary>
        public bool EnabledExcludeDownTripLowerPoint { get; set; }

        /// <summary>
        /// 是否使用下行程检定点上限点开关
        /// </summary>
        public bool EnabledExcludeDownTripUpperPoint { get; set; }
    }
}
