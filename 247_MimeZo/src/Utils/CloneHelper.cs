/*
 * Makes a shallow copy of any object: it creates a new instance of the same runtime type and
 * copies every public writable property's value onto it.
 */
using System;
using System.Reflection;

namespace MimeZo.Utils
{
    public static class CloneHelper
    {
        /// <summary>   
        /// 复制对象实体
        /// </summary>   
        /// <param name="o"></param>
        /// <returns></returns>   
        public static object CloneObject(this object o)
        {
            if (o == null)
                return null;

            var t = o.GetType();
            PropertyInfo[] properties = t.GetProperties();

            // Calls the public parameterless constructor; a type without one throws here.
            var p = t.InvokeMember("", BindingFlags.CreateInstance, null, o, null);
            foreach (PropertyInfo pi in properties)
            {
                // Failures on individual properties, such as indexers or throwing getters, are
                // swallowed, and those properties keep their constructor values. Reference values
                // end up shared between both objects.
                try
                {
                    if (pi.CanWrite)
                    {
                        var value = pi.GetValue(o, null);
                        pi.SetValue(p, value, null);
                    }
                }
                catch (Exception)
                {
                }
            }
            return p;
        }

    }
}
