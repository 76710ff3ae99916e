using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Cal2.Util
{
    public static class CloneHelper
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

        /// <summary>
        /// Deep copy of a [Serializable] object: it is written with the binary formatter and read
        /// back, so nothing is shared with the original.
        /// </summary>
        public static T CloneSerialiableObject<T>(this T obj)
        {
            if (obj == null) return default(T);

            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, obj);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Copies the public properties that TIn and TOut share by name and type into a new TOut
        /// (a shallow copy), through a compiled expression built once for each pair of types.
        /// </summary>
        public static class CloneObjectWithExpression<TIn, TOut>
        {
            private static readonly Func<TIn, TOut> _Clone = Build();

            private static Func<TIn, TOut> Build()
            {
                ParameterExpression source = Expression.Parameter(typeof(TIn), "source");
                var bindings = typeof(TOut).GetProperties()
                    .Where(target => target.CanWrite && target.GetSetMethod() != null && target.GetIndexParameters().Length == 0)
                    .Select(target => new { Target = target, Source = typeof(TIn).GetProperty(target.Name) })
                    .Where(p => p.Source != null && p.Source.CanRead && p.Source.GetGetMethod() != null && p.Source.PropertyType == p.Target.PropertyType)
                    .Select(p => (MemberBinding)Expression.Bind(p.Target, Expression.Property(source, p.Source)));
                MemberInitExpression body = Expression.MemberInit(Expression.New(typeof(TOut)), bindings);
                return Expression.Lambda<Func<TIn, TOut>>(body, source).Compile();
            }

            /// <summary>
            /// The copy of <paramref name="source"/>.
            /// </summary>
            public static TOut CloneObject(TIn source)
            {
                return _Clone(source);
            }
        }
    }
}
