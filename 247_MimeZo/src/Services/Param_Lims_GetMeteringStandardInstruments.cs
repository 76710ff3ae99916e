/*
 * Groups paging, ordering and name, model, device-number and manufacturing-code filters into one
 * parameter object. PageNum and PageSize are nullable, so either can be left unset.
 */
namespace MimeZo.Services
{
    public class Param_Lims_GetMeteringStandardInstruments
    {
        public long? PageNum { get; set; }
        public long? PageSize { get; set; }
        public string OrderBy { get; set; }
        public string InstrumentationName { get; set; }
        public string InstrumentationNameE { get; set; }
        public string Model { get; set; }
        public string DeviceNumber { get; set; }
        public string ManufacturingCode { get; set; }
    }
}
