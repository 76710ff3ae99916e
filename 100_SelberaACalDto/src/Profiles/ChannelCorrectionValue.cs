namespace Selbera.ACal.Dto.Profiles
{
    /// <summary>
    /// The correction of one channel of a multi-channel process instrument, numbered by its
    /// position, in the unit of the input signal.
    /// </summary>
    public class ChannelCorrectionValue
    {
        public int SequenceNumber { get; set; }

        public double CorrectionValue { get; set; }

        public string Unit { get; set; }
    }
}
