/*
 * License details: the strings default to empty, the expiration to null, the count to zero and the
 * state to its enum default.
 */
using System;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class LicenseInfo
    {
        public string Number { get; set; } = "";

        public string Customer { get; set; } = "";

        public DateTime? Expiration { get; set; } = null;

        public int Count { get; set; } = 0;

        public LicenseState State { get; set; }
    }
}
