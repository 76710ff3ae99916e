/*
 * Internal result row describing one serial-number rule. It has a prefix with an identifier and
 * separator, a numeric body set by start value, increment and digit count, a suffix with its own
 * identifier and separator, and a date separator. Most ID and flag fields are nullable.
 */
using System;

namespace ACalAPIService.DataContracts.SettingService
{
    class SerialNumberResult
    {
        public string NewSerialNumberID { get; set; }
        public int? SerialFieldID { get; set; }
        public int? SerialTypeID { get; set; }
        public int? ClassID { get; set; }
        public int? TypeID { get; set; }
        public int? PrefixID { get; set; }
        public string Prefix { get; set; }
        public int? PreIndentifierID { get; set; }
        public int? PreStyleID { get; set; }
        public string PreIndentifierValue { get; set; }
        public bool? PreReset { get; set; }
        /// <summary>
        /// DataBeginOrigin, DataBegin, DataIncrement and DataDigit are non-nullable, so an instance
        /// built with new holds 0 in each until assigned.
        /// </summary>
        public long DataBeginOrigin { get; set; }
        public long DataBegin { get; set; }
        public long DataIncrement { get; set; }
        public int DataDigit { get; set; }
        public int? SuffixID { get; set; }
        public string Suffix { get; set; }
        public int? SuffIndentifierID { get; set; }
        public int? SuffStyleID { get; set; }
        public string SuffIndentifierValue { get; set; }
        public bool? SuffReset { get; set; }
        public bool? IsEnable { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public string Operator { get; set; }
        public string PreSeparator { get; set; }
        public string SuffSeparator { get; set; }
        public string DateSeparator { get; set; }
        public string SubType { get; set; }
    }
}
