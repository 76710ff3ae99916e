/*
 * Has the same shape as the DUT calibrator request. Each queued item holds an Id and a DUT
 * InstrumentType, grouped under a test-record request.
 */
using Selbera.ACal.Dto.Instruments;
using System.Collections.Generic;

namespace ACalAPIService.DataContracts.Calibrators
{
    public class TestRecordCalibratorRequest : CalibratorRequest
    {
        public List<TestRecordCalibratorQueueItem> Items { get; set; }
    }

    public class TestRecordCalibratorQueueItem
    {
        public string Id { get; set; }
        public InstrumentType DUTType { get; set; }

    }
}
