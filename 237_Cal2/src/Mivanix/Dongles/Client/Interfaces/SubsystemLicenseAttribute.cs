/*
 * Attribute that tags a target with a byte index and a name, plus an optional subsystem ID that
 * stays 0 when the two-argument constructor is used.
 */
using System;

namespace Cal2.Dongles.Client.Interfaces
{
    public class SubSystemLicenseAttribute : Attribute
    {
        public byte Index { get; set; }
        public string Name { get; set; }
        public int SubSystemId { get; set; }
        
        public SubSystemLicenseAttribute(byte index, string name)
        {
            Index = index;
            Name = name;
        }

        public SubSystemLicenseAttribute(byte index, string name, int subSystemId)
        {
            Index = index;
            Name = name;
            SubSystemId = subSystemId;
        }
    }
}
