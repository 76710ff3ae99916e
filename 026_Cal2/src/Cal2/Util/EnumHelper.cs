/*
 * Maps enum members to and from the text of their DescriptionAttribute by reflecting over the
 * member names of T. The static constructor rejects any T whose base type isn't Enum, so a misuse
 * fails on first access to EnumHelper<T> rather than deep inside a lookup. Each call scans every
 * name in the order Enum.GetNames returns them, and nothing is cached between calls. GetValue and
 * TryGetValue run the same search and differ only in how a miss is reported.
 */
using System;
using System.ComponentModel;

namespace Cal2.Util
{
    /// <summary>
    /// 枚举助手
    /// </summary>
    /// <typeparam name="T">枚举类型</typeparam>
    public class EnumHelper<T> where T : struct
    {
        static EnumHelper()
        {
            // The struct constraint still admits non-enum value types such as int, so this check
            // is the enum guard; an exception thrown here reaches callers wrapped in a
            // TypeInitializationException.
            if (typeof(Enum) != typeof(T).BaseType)
            {
                throw new InvalidCastException();
            }
        }
        #region 获取字符串
        /// <summary>
        /// 获取枚举项的描述信息
        /// </summary>
        /// <param name="t">枚举项</param>
        /// <returns>描述信息</returns>
        public static string GetDescription(T t)
        {
            Array arr = Enum.GetNames(typeof(T));
            Type type = typeof(T);
            foreach (string item in arr)
            {
                // Matching is by name through ToString, so a value that is not a single named
                // member, such as a combined flags value or an undefined number, matches nothing
                // and yields an empty string.
                if (item != t.ToString())
                {
                    continue;
                }
                var fieldInfo = type.GetMember(item);
                if (fieldInfo != null && fieldInfo.Length > 0)
                {
                    // Only the first DescriptionAttribute on the member is read; a matching member
                    // without one falls through and also yields an empty string.
                    var attribute = fieldInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attribute != null && attribute.Length > 0)
                      return ((DescriptionAttribute)attribute[0]).Description;
                }
            }
            //没有找到描述时返回空字符串
            return "";
        }
        #endregion
        #region 根据描述获取枚举
        /// <summary>
        /// 根据描述获取枚举项
        /// </summary>
        /// <param name="desc">描述</param>
        /// <returns>枚举项</returns>
        public static T GetValue(string desc)
        {
            Array arr = Enum.GetNames(typeof(T));
            Type type = typeof(T);
            foreach (string item in arr)
            {
                var fieldInfo = type.GetMember(item);
                if (fieldInfo != null && fieldInfo.Length > 0)
                {
                    var attribute = fieldInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attribute != null && attribute.Length > 0)
                    {
                        // The comparison is exact and case-sensitive, and members without a
                        // DescriptionAttribute never match even when desc equals their name; the
                        // first match in name order wins.
                        if (((DescriptionAttribute)attribute[0]).Description == desc)
                        {
                            //转码为强类型的方法
                            T enum1;
                            if (Enum.TryParse(item, out enum1))
                                return enum1;
                        }
                    }
                }
            }
            // A miss returns default(T), the zero value, which can't be told apart from a member
            // whose value is zero; TryGetValue reports the miss separately.
            return default(T);
        }

        /// <summary>
        /// 试图通过传入对应的描述，返回对应的枚举结果
        /// </summary>
        /// <param name="desc">描述</param>
        /// <param name="enumValue">返回出参</param>
        /// <returns>返回布尔指示操作成功与否，成功则返回出参有效的值</returns>
        public static bool TryGetValue(string desc, out T enumValue)
        {
            // Set before the search so the out value is default(T) whenever false is returned.
            enumValue = default(T);
            Array arr = Enum.GetNames(typeof(T));
            Type type = typeof(T);
            foreach (string item in arr)
            {
                var fieldInfo = type.GetMember(item);
                if (fieldInfo != null && fieldInfo.Length > 0)
                {
                    var attribute = fieldInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attribute != null && attribute.Length > 0)
                    {
                        if (((DescriptionAttribute)attribute[0]).Description == desc)
                        {
                            //转码为强类型的方法
                            T enum1;
                            if (Enum.TryParse(item, out enum1))
                            {
                                enumValue = enum1;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion 
       
    }
}
