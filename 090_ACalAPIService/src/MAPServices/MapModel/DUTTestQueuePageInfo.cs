/*
 * Pairs a count with a list of MyUUTTestQueueView entries for one page of test-queue items.
 */
using Cal2.DomainModel.TestConfiguration;
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.MAPServices.MapModel
{
    public class DUTTestQueuePageInfo
    {
        public int Count { get; set; }

        public List<MyUUTTestQueueView> InstrumentList { get; set; }
    }
}
