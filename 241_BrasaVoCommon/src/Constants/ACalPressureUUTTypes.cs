/*
 * Holds the instrument sub-type IDs as integer constants, each value repeated in its name, so
 * callers compare against a named field rather than a bare number. Because they are const, each
 * value is copied into the referencing code when that code is built. A changed value therefore
 * takes effect only after those callers are rebuilt. The class carries no logic or state and is a
 * flat list in ascending numeric order.
 */
namespace BrasaVo.Common.Constants
{
    /// <summary>
    /// The instrument sub-type IDs the task converters look up, each named after its ID.
    /// </summary>
    public static class ACalPressureUUTTypes
    {
        /// <summary>
        /// Each value must equal the digits in its name. A new ID means a new constant whose suffix
        /// and value match, placed to keep the ascending order.
        /// </summary>
        public const int UUTType_10030010 = 10030010;
        public const int UUTType_10030020 = 10030020;
        public const int UUTType_10030030 = 10030030;
        public const int UUTType_10030040 = 10030040;
        public const int UUTType_10040010 = 10040010;
        public const int UUTType_10040020 = 10040020;
        public const int UUTType_10040030 = 10040030;
        public const int UUTType_10060010 = 10060010;
        public const int UUTType_10060020 = 10060020;
        public const int UUTType_10080001 = 10080001;
        public const int UUTType_10080002 = 10080002;
        /// <summary>
        /// The IDs beginning with 2 continue the same ascending order. Numeric value is the only
        /// ordering in the list.
        /// </summary>
        public const int UUTType_20000001 = 20000001;
        public const int UUTType_20000002 = 20000002;
        public const int UUTType_20000003 = 20000003;
        public const int UUTType_20010001 = 20010001;
        public const int UUTType_20010002 = 20010002;
        public const int UUTType_20010003 = 20010003;
        public const int UUTType_20010004 = 20010004;
        public const int UUTType_20010005 = 20010005;
        public const int UUTType_20011001 = 20011001;
        public const int UUTType_20011002 = 20011002;
        public const int UUTType_20011003 = 20011003;
        public const int UUTType_20011004 = 20011004;
        public const int UUTType_20011005 = 20011005;
        public const int UUTType_20011006 = 20011006;
        public const int UUTType_20011007 = 20011007;
        public const int UUTType_20040010 = 20040010;
        public const int UUTType_20040020 = 20040020;
        public const int UUTType_21000010 = 21000010;
        public const int UUTType_21000020 = 21000020;
        public const int UUTType_21000030 = 21000030;
        public const int UUTType_21001010 = 21001010;
        public const int UUTType_21001020 = 21001020;
        public const int UUTType_21001030 = 21001030;
        public const int UUTType_21005010 = 21005010;
        public const int UUTType_21005020 = 21005020;
        public const int UUTType_21005030 = 21005030;
        public const int UUTType_22000001 = 22000001;
        public const int UUTType_22000003 = 22000003;
        public const int UUTType_22000005 = 22000005;
        public const int UUTType_22000007 = 22000007;
        public const int UUTType_22000009 = 22000009;
        public const int UUTType_22000010 = 22000010;
        public const int UUTType_22000011 = 22000011;
        public const int UUTType_22000020 = 22000020;
        public const int UUTType_22000030 = 22000030;
        public const int UUTType_22000040 = 22000040;
        public const int UUTType_22001010 = 22001010;
        public const int UUTType_22001020 = 22001020;
        public const int UUTType_22001030 = 22001030;
        public const int UUTType_22001040 = 22001040;
        public const int UUTType_60004001 = 60004001;
        public const int UUTType_60004002 = 60004002;
        /// <summary>
        /// These nine-digit IDs stay well below int.MaxValue of 2,147,483,647, so int still holds
        /// every value in the class.
        /// </summary>
        public const int UUTType_100100010 = 100100010;
        public const int UUTType_100100020 = 100100020;
        public const int UUTType_100120000 = 100120000;
        public const int UUTType_100120005 = 100120005;
        public const int UUTType_100120010 = 100120010;
        public const int UUTType_100120015 = 100120015;
        public const int UUTType_100120020 = 100120020;
    }
}
