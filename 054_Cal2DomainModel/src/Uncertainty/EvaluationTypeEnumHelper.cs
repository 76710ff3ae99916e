/*
 * Produces localized display text for an EvaluationTypeEnum value. It looks up the enum member by
 * name with reflection, takes the text of its DescriptionAttribute, and passes that text to
 * LanguageHelper. A member without a description falls back to its plain name.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty
{
    public class EvaluationTypeEnumHelper
    {
        public static string ConvertEnumToString(EvaluationTypeEnum value)
        {
            // An undefined value such as (EvaluationTypeEnum)7 prints as "7". That name is not in
            // GetNames, so no attribute lookup happens and "7" comes back from the fallback.
            EvaluationTypeEnum type = (EvaluationTypeEnum)Enum.Parse(typeof(EvaluationTypeEnum), value.ToString());
            Array array = Enum.GetNames(typeof(EvaluationTypeEnum));
            Type aType = typeof(EvaluationTypeEnum);

            foreach (string s in array)
            {
                if (s == type.ToString())
                {
                    MemberInfo[] memberInfo = aType.GetMember(s);
                    if (memberInfo != null && memberInfo.Length > 0)
                    {
                        // With inherit set to false, only attributes declared directly on the enum
                        // field are considered.
                        object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                        if (attributes != null && attributes.Length > 0)
                            return LanguageHelper.Instance.GetString(((DescriptionAttribute)attributes[0]).Description);
                    }
                }
            }
            // This fallback returns the bare member name when no description exists, so that name
            // can reach the UI untranslated.
            return value.ToString();
        }
    }
}
