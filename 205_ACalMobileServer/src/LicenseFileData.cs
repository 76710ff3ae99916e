/*
 * Defines plain data shapes for a parsed license file: a result pairing one LicenseTerminalInfo
 * with a list of per-terminal entries. Each entry carries license and product ids, a terminal
 * type, up to four Mid strings each with a type code, a properties string and soft-delete fields.
 * The first type code is non-nullable while the other three are nullable.
 */
using Cal2.DomainModel.Common;
using System;
using System.Collections.Generic;

namespace ACalMobileServer
{
    public class LicenseFileResult
    {
        public LicenseTerminalInfo LicenseInfo { get; set; }
        public List<LicenseTerminalResultBase> LicenseTerminals { get; set; }
    }

    public class LicenseTerminalResultBase
    {
        public string LicenseId { get; set; }
        public string ProductId { get; set; }
        public LicenseTerminalType TerminalType { get; set; }
        public string Mid1 { get; set; }
        public short Mid1Type { get; set; }
        public string Mid2 { get; set; }
        public short? Mid2Type { get; set; }
        public string Mid3 { get; set; }
        public short? Mid3Type { get; set; }
        public string Mid4 { get; set; }
        public short? Mid4Type { get; set; }
        public string Properties { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? DeletedTime { get; set; }
    }
}
