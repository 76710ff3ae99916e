/*
 * Pairs a Pressure reading with a DateTime and contains no other logic.
 */
using System;
using Cal2.Core;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase
{
    public class PressureWithTimestamp
    {
        public Pressure PressureData { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
