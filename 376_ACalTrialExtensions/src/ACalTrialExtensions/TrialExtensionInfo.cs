using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ACalTrialExtensions
{
    /// <summary>
    /// A request to extend the trial, which the customer exports and sends to the vendor: who
    /// asks, for which product, the request ID and the computer's hardware.
    /// </summary>
    [Serializable]
    public class TrialExtensionInfo
    {
        public string Customer { get; set; }

        public PruductType PruductType { get; set; }

        public string ApplyID { get; set; }

        public string CPUInfo { get; set; }

        public string MacAddressInfo { get; set; }

        public string MainHarddiskInfo { get; set; }

        public string MainboardInfo { get; set; }

        /// <summary>
        /// The request as bytes (binary serialisation); null when it cannot be serialised.
        /// </summary>
        public byte[] BinarySerialize()
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(ms, this);
                    return ms.ToArray();
                }
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The product a trial extension is asked for.
    /// </summary>
    public enum PruductType
    {
        ACal
    }
}
