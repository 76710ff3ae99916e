/*
 * Two independent lists of names and manufacturers, both null until they are assigned.
 */
using System.Collections.Generic;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class DutArchiveInfo
    {
        public List<string> Names { get; set; }
        public List<string> Manufacturers { get; set; }
    }
}
