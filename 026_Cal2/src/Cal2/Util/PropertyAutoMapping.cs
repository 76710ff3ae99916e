/*
 * Copies values between objects of different types by matching public instance property names
 * through reflection. AutoMapping copies any non-null value directly. AutoMappingV2 also converts
 * enums and simple types and builds nested target objects recursively. AutoMappingV3 applies the
 * same rules but also skips empty strings and hands nested objects to AutoMappingV2. A failure on
 * one property is swallowed and leaves that target property unchanged, so mapping never stops
 * partway.
 */
using System;
using System.Collections.Generic;

namespace Cal2.Util
{
    public class PropertyAutoMapping
    {
        /// <summary>
        /// Per-thread stack of the source objects being mapped by nested AutoMappingV2 calls; it
        /// stops endless recursion on cyclic graphs. It is created lazily because a ThreadStatic
        /// initializer would run on only one thread.
        /// </summary>
        [ThreadStatic]
        private static List<object> _mappingSources;
        /// <summary>
        /// Apply auto mapping
        /// </summary>
        /// <typeparam name="S">Source type to mapping</typeparam>
        /// <typeparam name="T">Target type to mapping</typeparam>
        /// <param name="s"></param>
        /// <param name="t"></param>
        public static void AutoMapping<S, T>(S s, T t)
        {
            // Both arguments must be non-null, since GetType here runs outside the try. Values are
            // copied without type checks, so a mismatched or read-only target property throws
            // inside the loop and is skipped.
            var sType = s.GetType();
            var sProperties = sType.GetProperties(System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.Instance);
            var tType = t.GetType();
            foreach (var prop in sProperties)
            {
                try
                {
                    var targetProp = tType.GetProperty(prop.Name);
                    var sValue = prop.GetValue(s, null);
                    if (targetProp != null && sValue != null)
                    {
                        targetProp.SetValue(t, sValue, null);
                    }
                }
                catch (Exception)
                {
                    // Ignore any exceptions here.
                }
            }
        }

        /// <summary>
        /// 节点映射，没有的默认类型，需要new对象
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="s"></param>
        /// <param name="t"></param>
        public static void AutoMappingV2<S, T>(S s, T t)
        {
            if (s == null || t == null)
                return;

            var sType = s.GetType();
            var sProperties = sType.GetProperties(System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.Instance);
            var tType = t.GetType();
            foreach (var prop in sProperties)
            {
                try
                {
                    var targetProp = tType.GetProperty(prop.Name);
                    // Skips the property when the target lacks it or has no setter, or when the
                    // source has no getter. A null source value also leaves the target's current
                    // value in place.
                    if (targetProp == null || !targetProp.CanWrite || !prop.CanRead)
                        continue;

                    var sValue = prop.GetValue(s, null);
                    if (sValue == null)
                        continue;
                    var sPropertyType = prop.PropertyType;
                    var tPropertyType = targetProp.PropertyType;
                    // Assignable types copy the value itself, so reference-type values end up
                    // shared between source and target rather than duplicated.
                    if (tPropertyType.IsAssignableFrom(sPropertyType))
                    {
                        //类型相同
                        targetProp.SetValue(t, sValue, null);
                    }
                    else if (sPropertyType.IsEnum && tPropertyType.IsEnum)
                    {
                        //枚举类型
                        try
                        {
                            // Maps by underlying number, e.g. a source member with value 2 becomes
                            // the target member with value 2. The unboxing cast needs an int-based
                            // source enum; otherwise the property is left unchanged.
                            var obj = Enum.ToObject(tPropertyType, (int)sValue);
                            targetProp.SetValue(t, obj, null);
                        }
                        catch
                        {
                        }
                    }
                    else if (IsSimpleType(sPropertyType) && IsSimpleType(tPropertyType))
                    {
                        // 类型通用数据
                        object convertedValue;
                        // Example: a string "42" going into an int property becomes 42, while
                        // "abc" fails conversion and leaves the target untouched.
                        if (TryConvert(sValue, tPropertyType, out convertedValue))
                            targetProp.SetValue(t, convertedValue, null);
                    }
                    else if (!tPropertyType.IsPrimitive && !tPropertyType.IsEnum && !tPropertyType.Namespace.StartsWith("System")
                        && !tPropertyType.IsInterface && !tPropertyType.IsAbstract)
                    {
                        //复杂类型
                        if (_mappingSources == null)
                            _mappingSources = new List<object>();
                        // Cycle guard. The top-level source is never pushed, so for a.Child = b
                        // and b.Parent = a, mapping a copies b, then copies a again as b's parent.
                        // It stops when that copy reaches b a second time, leaving the copy's
                        // Child at its default.
                        if (_mappingSources.Exists(x => ReferenceEquals(x, sValue)))
                            continue;
                        // Only non-abstract, non-interface types outside System namespaces reach
                        // here. Nullable or List properties that are not directly assignable are
                        // therefore skipped. The new target instance needs a parameterless
                        // constructor and replaces whatever the target held.
                        var obj = Activator.CreateInstance(tPropertyType);
                        _mappingSources.Add(sValue);
                        try
                        {
                            AutoMappingV2(sValue, obj);
                        }
                        finally
                        {
                            // Pops in finally so the stack stays balanced even if the nested
                            // mapping throws.
                            _mappingSources.RemoveAt(_mappingSources.Count - 1);
                        }
                        targetProp.SetValue(t, obj, null);
                    }
                }
                catch (Exception)
                {
                    // Ignore any exceptions here.
                }
            }
        }

        /// <summary>
        /// 节点映射，必须属性有非空值
        /// </summary>
        /// <typeparam name="S"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="s"></param>
        /// <param name="t"></param>
        public static void AutoMappingV3<S, T>(S s, T t)
        {
            if (s == null || t == null)
                return;

            var sType = s.GetType();
            var sProperties = sType.GetProperties(System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.Instance);
            var tType = t.GetType();
            foreach (var prop in sProperties)
            {
                try
                {
                    var targetProp = tType.GetProperty(prop.Name);
                    if (targetProp == null || !targetProp.CanWrite || !prop.CanRead)
                        continue;

                    var sValue = prop.GetValue(s, null);

                    //判断属性值是否为空
                    if (sValue == null)
                        continue;
                    // Unlike AutoMappingV2, empty strings count as no value here, so they never
                    // overwrite the target.
                    if (sValue is string && string.IsNullOrEmpty(sValue as string))
                        continue;

                    var sPropertyType = prop.PropertyType;
                    var tPropertyType = targetProp.PropertyType;
                    if (tPropertyType.IsAssignableFrom(sPropertyType))
                    {
                        //类型相同
                        targetProp.SetValue(t, sValue, null);
                    }
                    else if (sPropertyType.IsEnum && tPropertyType.IsEnum)
                    {
                        //枚举类型
                        try
                        {
                            var obj = Enum.ToObject(tPropertyType, (int)sValue);
                            targetProp.SetValue(t, obj, null);
                        }
                        catch
                        {
                        }
                    }
                    else if (IsSimpleType(sPropertyType) && IsSimpleType(tPropertyType))
                    {
                        // 类型通用数据
                        object convertedValue;
                        if (TryConvert(sValue, tPropertyType, out convertedValue))
                            targetProp.SetValue(t, convertedValue, null);
                    }
                    else if (!tPropertyType.IsPrimitive && !tPropertyType.IsEnum && !tPropertyType.Namespace.StartsWith("System")
                        && !tPropertyType.IsInterface && !tPropertyType.IsAbstract)
                    {
                        //复杂类型
                        var obj = Activator.CreateInstance(tPropertyType);
                        // Nested objects follow AutoMappingV2 rules, so empty strings below the
                        // top level are copied. This branch does not push sValue onto the cycle
                        // stack.
                        AutoMappingV2(sValue, obj);
                        targetProp.SetValue(t, obj, null);
                    }
                }
                catch (Exception)
                {
                    // Ignore any exceptions here.
                }
            }
        }

        private static bool IsSimpleType(Type type)
        {
            // Nullable types are not simple here, because Nullable<T> is neither primitive nor one
            // of the listed types.
            return type.IsPrimitive || type.IsEnum
                || type == typeof(string)
                || type == typeof(decimal)
                || type == typeof(DateTime)
                || type == typeof(Guid);
        }

        private static bool TryConvert(object value, Type targetType, out object result)
        {
            result = null;
            try
            {
                // Strings going into enums are parsed by member name or number; everything else
                // goes through Convert.ChangeType, e.g. 3.7 to int gives 4. Any failure returns
                // false with a null result.
                if (targetType.IsEnum && value is string)
                    result = Enum.Parse(targetType, value.ToString());
                else
                    result = Convert.ChangeType(value, targetType);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
