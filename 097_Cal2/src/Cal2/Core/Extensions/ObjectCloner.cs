// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Threading;

namespace Cal2.Core.Extensions
{
    /// <summary>
    /// Deep copies: every object reached through the fields is copied once (shared references and
    /// cycles are kept), as a serialize and deserialize round trip would, but without needing
    /// [Serializable]. Fields marked NonSerialized come back empty. Strings, delegates, reflection
    /// objects and UI objects (windows, controls) are not copied; the copy refers to the same ones.
    /// </summary>
    public static class ObjectCloner
    {
        public static T Clone<T>(this T source)
        {
            return (T)Copy(source, new Dictionary<object, object>(ReferenceComparer.Instance));
        }

        private static object Copy(object source, Dictionary<object, object> copies)
        {
            if (source == null)
                return null;
            Type type = source.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsPointer || source is string || source is decimal
                || source is Delegate || source is MemberInfo || source is Assembly || source is Module
                || source is DispatcherObject || source is Dispatcher)
                return source;
            object copy;
            if (copies.TryGetValue(source, out copy))
                return copy;

            var array = source as Array;
            if (array != null)
            {
                var arrayCopy = (Array)array.Clone();
                copies[source] = arrayCopy;
                Type elementType = type.GetElementType();
                if (!elementType.IsPrimitive && !elementType.IsEnum && elementType != typeof(string))
                {
                    var indices = new int[array.Rank];
                    for (int i = 0; i < array.Length; i++)
                    {
                        int rest = i;
                        for (int d = array.Rank - 1; d >= 0; d--)
                        {
                            int length = array.GetLength(d);
                            indices[d] = array.GetLowerBound(d) + rest % length;
                            rest /= length;
                        }
                        arrayCopy.SetValue(Copy(array.GetValue(indices), copies), indices);
                    }
                }
                return arrayCopy;
            }

            copy = FormatterServices.GetUninitializedObject(type);
            if (!type.IsValueType)
                copies[source] = copy;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized)
                        continue;
                    field.SetValue(copy, Copy(field.GetValue(source), copies));
                }
            }
            return copy;
        }

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
