/*
 * Converts a DistributionTypeEnum value into display text. Reflection finds the enum member with
 * the same name and reads its DescriptionAttribute, and LanguageHelper then localizes that
 * description. When the value has no matching member or no description, the member name or the
 * number text is returned.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty
{    
    public class DistributionTypeEnumHelper
    {
        public static string ConvertEnumToString(DistributionTypeEnum value)
        {
            // An undefined value such as (DistributionTypeEnum)99 prints as "99". It matches no
            // name from GetNames, so the loop finds nothing and the fallback returns "99".
            DistributionTypeEnum type = (DistributionTypeEnum)Enum.Parse(typeof(DistributionTypeEnum), value.ToString());
            Array array = Enum.GetNames(typeof(DistributionTypeEnum));
            Type aType = typeof(DistributionTypeEnum);

            foreach (string s in array)
            {
                if (s == type.ToString())
                {
                    MemberInfo[] memberInfo = aType.GetMember(s);
                    if (memberInfo != null && memberInfo.Length > 0)
                    {
                        object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                        // Only the first DescriptionAttribute is used. Its text is passed to
                        // LanguageHelper as a lookup key rather than shown directly.
                        if (attributes != null && attributes.Length > 0)
                            return LanguageHelper.Instance.GetString(((DescriptionAttribute)attributes[0]).Description);
                    }
                }
            }
            // This is reached when no member matches or the matching member has no
            // DescriptionAttribute.
            return value.ToString();
        }
    }
}
