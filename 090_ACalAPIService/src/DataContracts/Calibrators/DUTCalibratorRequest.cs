/*
 * Calibrator request whose Items pair each DUT Id with its InstrumentType. UserName comes from
 * CalibratorRequest.
 */
using Selbera.ACal.Dto.Instruments;
using System.Collections.Generic;

namespace ACalAPIService.DataContracts.Calibrators
{
    public class DUTCalibratorRequest : CalibratorRequest
    {
        public List<DUTCalibratorQueueItem> Items { get; set; }
    }

    public class DUTCalibratorQueueItem
    {
        public string Id { get; set; }
        public InstrumentType DUTType { get; set; }
    }
}
