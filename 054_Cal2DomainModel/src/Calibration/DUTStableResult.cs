/*
 * Holds one reading from the device under test: the numeric value, the captured image bytes, the
 * time of capture and a stability flag that defaults to false.
 */
using System;

namespace Cal2.DomainModel.Calibration
{
    public class DUTStableResult
    {
        public DUTStableResult(double value, byte[] imageData, DateTime timeStamp, bool isStable = false)
        {
            IsStable = isStable;
            Value = value;
            ImageData = imageData;
            TimeStamp = timeStamp;
        }

        public bool IsStable { get; set; }
        public double Value { get; set; }
        public byte[] ImageData { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
