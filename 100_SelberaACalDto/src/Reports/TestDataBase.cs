/*
 * Abstract root of every calibration data block in a report. The attribute routes JSON reading
 * through TestDataJsonConverter, and TestReport.Calculate matches calculators against Type.
 */
using System;
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Json.Converters;

namespace Selbera.ACal.Dto.Reports
{
    [JsonConverter(typeof(TestDataJsonConverter))]
    public abstract class TestDataBase
    {
        public string ID { get; set; }
        public TestDataModel Type { get; set; }
        public bool IsAsLeftData { get; set; }
        public InstrumentTestProfileBase Profile { get; set; }
        public TestItemState Result { get; set; }
        public string NoPassContent { get; set; }
    }
}
