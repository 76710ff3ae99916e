/*
 * Attaches a display text to enum members and reads it back by reflection. When the member has no
 * such attribute, it falls back to the member's own name.
 */
using System;

namespace Selbera.Comm.Devices.TCB_P
{
    public class EnumDescription : System.Attribute
    {
        /// <summary>
        /// 枚举说明文本
        /// </summary>
        public string Text;

        public EnumDescription(string text)
        {
            Text = text;
        }

        public static string GetEnumDescription(Enum en)
        {
            Type type = en.GetType();   //获取类型          
            // A combined flags value or an undefined number gives a string that matches no member,
            // so the fallback below returns that string unchanged.
            System.Reflection.MemberInfo[] memInfo = type.GetMember(en.ToString());   //获取成员            
            if (null != memInfo && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(EnumDescription), false);   //获取描述属性                
                if (null != attrs && attrs.Length > 0)
                    return ((EnumDescription)attrs[0]).Text;    //返回当前描述
            }
            return en.ToString();
        }
    }
}
