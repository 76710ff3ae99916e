/*
 * Wraps the attribute's arguments into a single XDeviceMethod that is built once in the
 * constructor and exposed read-only.
 */
using System;
using Cal2.Device.Base.Core;

namespace Cal2.Device.Base.Attributes
{
    public class XDeviceMethodAttribute : Attribute
    {
        private XDeviceMethod _Method;

        public XDeviceMethod Method 
        {
            get { return _Method; } 
        }

        public XDeviceMethodAttribute(bool isNecessary, int sn, string category, string categoryResxID, string name, string desc, string descResxID)
        {
            _Method = new XDeviceMethod(isNecessary, sn, category, categoryResxID, name, desc, descResxID);
        }
    }
}
