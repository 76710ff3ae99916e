/*
 * Carries the identity fields parsed from a device's info reply as plain strings; every property
 * reads and writes its backing field directly, so any field that is never set stays null.
 */
using System;

namespace Selbera.Comm.Devices.IxteLin.Data
{
    public class LorranoDeviceInfo
    {
        private string _serialNumber;
        private string _Manufacturer;
        private string _Version;
        private string _EarmarkCode;
        private string _CommandAddrCheck;
    


        public string SerialNumber
        { 
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        public string Manufacturer
        { 
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        public string Version
        { 
            get { return _Version; }
            set { _Version = value; }
        }

        public string EarmarkCode
        { 
            get { return _EarmarkCode; }
            set { _EarmarkCode = value; }
        }

        public string CommandAddrCheck
        { 
            get { return _CommandAddrCheck; }
            set { _CommandAddrCheck = value; }
        }

        /// <summary>
        /// Renders all five fields on separate CRLF-delimited lines for display; string.Format
        /// prints null arguments as empty text, so a partly filled object still formats without
        /// error.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Serial Number: {0}\r\nManufacturer: {1}\r\nVersion: {2}\r\nEarmark Code: {3}:\r\nCommandAddrCheck: {4}",
                SerialNumber, Manufacturer, Version, EarmarkCode, CommandAddrCheck);
        }
    }
}
