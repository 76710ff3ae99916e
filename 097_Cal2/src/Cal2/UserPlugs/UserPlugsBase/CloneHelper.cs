using System;
using System.Reflection;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public class CloneHelper
    {
        /// <summary>
        /// Shallow copy that needs a public parameterless constructor. Only writable public
        /// properties are copied, and their values are shared. A property whose get or set throws
        /// is skipped.
        /// </summary>
        public static object CloneObject(object o)
        {
            if (o == null) return null;

            Type t = o.GetType();

            PropertyInfo[] properties = t.GetProperties();

            Object p = t.InvokeMember("", BindingFlags.CreateInstance, null, o, null);

            foreach (PropertyInfo pi in properties)
            {
                try
                {
                    if (pi.CanWrite)
                    {
                        object value = pi.GetValue(o, null);
                        pi.SetValue(p, value, null);
                    }
                }
                catch (System.Exception)
                {
                    continue;
                }
            }
            return p;
        }
    }
}
