using System;
using System.Collections.Generic;

namespace UserPlugsBase.IPC
{
    /// <summary>
    /// A user plug-in's request to Cal2.exe to look up devices under test; Cal2.exe answers
    /// with one ACalUUTQueryResponse for each request that finds a device.
    /// </summary>
    [Serializable]
    public class QueryACalUUTIPCMessage : IPCMessage
    {
        /// <summary>
        /// The look-ups asked for; starts empty.
        /// </summary>
        public List<ACalUUTQueryRequest> Items { get; set; }

        public QueryACalUUTIPCMessage() : base()
        {
            Items = new List<ACalUUTQueryRequest>();
        }
    }

    /// <summary>
    /// One device look-up: the device type (0 or less for any) and the numbers that must all
    /// match.
    /// </summary>
    [Serializable]
    public class ACalUUTQueryRequest
    {
        public int UUTTypeID { get; set; }

        /// <summary>
        /// Pairs of number kind and number, e.g. (FactoryNo, "A123").
        /// </summary>
        public List<Tuple<UUTUniqueNumberType, string>> IdWheres { get; set; } = new List<Tuple<UUTUniqueNumberType, string>>();
    }

    /// <summary>
    /// The answer to one device look-up.
    /// </summary>
    [Serializable]
    public class ACalUUTQueryResponse
    {
        public ACalUUTQueryRequest Request { get; set; }

        /// <summary>
        /// The device's information as built by its UUT info (BuildInfo).
        /// </summary>
        public byte[] UUTInfoData { get; set; }
    }
}
