/*
 * Marks DutExtendFieldHost as an extend-field interpreter with default behaviour. Initialize
 * stores the raw string and reports success, and every field lookup returns null unless a subclass
 * overrides GetExtendFieldValue.
 */
using System;

namespace Cal2.UserPlugs.UserPlugsBase.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DutExtendFieldInterpreterAttribute : Attribute
    {
    }

    [DutExtendFieldInterpreter]
    public class DutExtendFieldHost
    {
        public string ExtendFieldsString { get; set; }

        public virtual bool Initialize(string extendFieldsString)
        {
            ExtendFieldsString = extendFieldsString;

            return true;
        }

        public virtual object GetExtendFieldValue(Entities.DutExtendFieldInfo extendFieldInfo)
        {
            return null;
        }
    }
}
