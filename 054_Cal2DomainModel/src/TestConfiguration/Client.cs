/*
 * Holds an identifier, five generic string fields and a creation date as plain settable properties
 * with no behavior.
 */
using System;

namespace Cal2.DomainModel.TestConfiguration
{
    public class Client
    {
        public string DataID { get; set; }
        public string Data1 { get; set; }
        public string Data2 { get; set; }
        public string Data3 { get; set; }
        public string Data4 { get; set; }
        public string Data5 { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
