using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.MapModels;

namespace ACalAPIService.MAPServices.MapModel
{
    public class DUTPageInfo
    {
        public int Count { get; set; }

        public List<InstrumentView> InstrumentList { get; set; }
    }
}
