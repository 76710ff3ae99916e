/*
 * Attribute that gives an enum member a display text; GetEnumDescription finds the member by name
 * and returns that text, or the name itself when no attribute is attached.
 */
using System;

namespace Selbera.Comm.Devices.Cyrivik.Xml
{
    public class EnumDescription : Attribute
    {
        public string Text;
        public EnumDescription(string text)
        {
            Text = text;
        }

        /// <summary>
        /// 获取枚举的描述
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        public static string GetEnumDescription(Enum en)
        {
            Type type = en.GetType();
            // A value with no single member name, such as an undefined number, yields no member
            // and falls back to ToString.
            var tInfo = type.GetMember(en.ToString());
            if (tInfo != null && tInfo.Length > 0)
            {
                object[] objs = tInfo[0].GetCustomAttributes(typeof(EnumDescription), false);
                if (objs != null && objs.Length > 0)
                    return ((EnumDescription)objs[0]).Text;
            }

            return en.ToString();
        }
    }
}
