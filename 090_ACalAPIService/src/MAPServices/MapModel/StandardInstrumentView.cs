using Selbera.ACal.Dto.References;

namespace ACalAPIService.MAPServices.MapModel
{
    /// <summary>
    /// A standard instrument as the MAP apps receive it: the DTO with the device type of its system
    /// device.
    /// </summary>
    public class StandardInstrumentView : StandardInstrument
    {
        public int DeviceTypeID { get; set; }
    }
}
