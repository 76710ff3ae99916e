using System;
using Selbera.Domain;

namespace Selbera.Comm.Devices.ATCU.Data
{
    /// <summary>
    /// The ids of the numbers stored with an instrument.
    /// </summary>
    public static class SerialNumberType
    {
        /// <summary>
        /// The factory number.
        /// </summary>
        public const int FACTORY_NO_ID = 0;

        /// <summary>
        /// The bill number.
        /// </summary>
        public const int BILL_NO_ID = 1;

        /// <summary>
        /// The consignation number.
        /// </summary>
        public const int CONSIGNATION_NO_ID = 2;

        /// <summary>
        /// The first reserved number.
        /// </summary>
        public const int RESERVE_NO_ONE_ID = 3;
    }
}
