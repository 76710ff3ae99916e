/*
 * Pairs a count with a list of InstrumentView entries as one page of instruments.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.MAPServices.MapModel
{
    public class DUTPageInfo
    {
        public int Count { get; set; }

        public List<InstrumentView> InstrumentList { get; set; }
    }
}
