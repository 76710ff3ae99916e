/*
 * Provides WPF binding converters that show enum values as localized text and back, plus one that
 * turns an evaluation type into a Visibility. Each text converter reads the member's
 * DescriptionAttribute, treats its text as a resource key and asks LanguageHelper for the
 * translation. Members without a description are skipped or shown by name. ConvertBack searches
 * all members for one whose translated description equals the given text, so it depends on the
 * current language. The list converters work only one way.
 */
using System.Windows.Data;
using System.Globalization;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty.Helpers
{
    public class DistributionTypeListToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source shows as an empty string rather than an empty list.
            if (value == null)
                return "";

            // The value must be a List<DistributionTypeEnum>; any other non-null type throws
            // InvalidCastException here.
            System.Collections.Generic.List<DistributionTypeEnum> Types = (System.Collections.Generic.List<DistributionTypeEnum>)value;
            System.Collections.Generic.List<string> newTypes = new System.Collections.Generic.List<string>();
            System.Type type = typeof(DistributionTypeEnum);
            foreach (DistributionTypeEnum item in Types)
            {
                var memInfo = type.GetMember(item.ToString());
                if (memInfo != null && memInfo.Length > 0)
                {
                    // Only the first DescriptionAttribute counts, and members without one are left
                    // out, so the returned list can be shorter than the input.
                    var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                        newTypes.Add(LanguageHelper.Instance.GetString((attrs[0] as System.ComponentModel.DescriptionAttribute).Description));
                }
            }
            return newTypes;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding must be one-way, since converting back always throws.
            throw new System.NotImplementedException();
        }
    }

    public class DistributionTypeToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "";

            // Enum.Parse accepts a member name or a numeric string and throws for text matching
            // neither.
            DistributionTypeEnum type = (DistributionTypeEnum)System.Enum.Parse(typeof(DistributionTypeEnum), value.ToString());
            string[] names = System.Enum.GetNames(typeof(DistributionTypeEnum));
            System.Type t = typeof(DistributionTypeEnum);
            // Walks every name to find the parsed member; a number that is not a defined member
            // matches no name and falls through to value.ToString().
            foreach (string name in names)
            {
                if (name == type.ToString())
                {
                    var memInfo = t.GetMember(name);
                    if (memInfo != null && memInfo.Length > 0)
                    {
                        var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                        if (attrs != null && attrs.Length > 0)
                            return LanguageHelper.Instance.GetString((attrs[0] as System.ComponentModel.DescriptionAttribute).Description);
                    }
                }
            }

            // Reached when no description is found, for an undefined number or a member without
            // DescriptionAttribute, so the raw text is shown.
            return value.ToString();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            string[] names = System.Enum.GetNames(typeof(DistributionTypeEnum));
            System.Type t = typeof(DistributionTypeEnum);
            // Translates every member's description and returns the first whose text equals the
            // value, in Enum.GetNames order, which is by underlying value. Two members with the
            // same translation resolve to the earlier one.
            foreach (string name in names)
            {
                var memInfo = t.GetMember(name);
                if (memInfo != null && memInfo.Length > 0)
                {
                    var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                    {
                        if (LanguageHelper.Instance.GetString((attrs[0] as System.ComponentModel.DescriptionAttribute).Description) == value.ToString())
                        {
                            return System.Enum.Parse(t, name);
                        }
                    }
                }
            }
            // No match, for example text in a language other than the current one, gives null.
            return null;
        }
    }

    public class EvaluationTypeListToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "";

            // The same rules as the distribution list converter apply: a List<EvaluationTypeEnum>
            // is required, and members without a description are dropped.
            System.Collections.Generic.List<EvaluationTypeEnum> Types = (System.Collections.Generic.List<EvaluationTypeEnum>)value;
            System.Collections.Generic.List<string> newTypes = new System.Collections.Generic.List<string>();
            System.Type type = typeof(EvaluationTypeEnum);
            foreach (EvaluationTypeEnum item in Types)
            {
                var memInfo = type.GetMember(item.ToString());
                if (memInfo != null && memInfo.Length > 0)
                {
                    var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                        newTypes.Add(LanguageHelper.Instance.GetString((attrs[0] as System.ComponentModel.DescriptionAttribute).Description));
                }
            }
            return newTypes;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; converting back always throws.
            throw new System.NotImplementedException();
        }
    }

    public class EvaluationTypeToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "";

            // Accepts an enum name or a numeric string, as in DistributionTypeToStringConverter,
            // and throws for anything else.
            EvaluationTypeEnum type = (EvaluationTypeEnum)System.Enum.Parse(typeof(EvaluationTypeEnum), value.ToString());
            string[] names = System.Enum.GetNames(typeof(EvaluationTypeEnum));
            System.Type t = typeof(EvaluationTypeEnum);
            foreach (string name in names)
            {
                if (name == type.ToString())
                {
                    var memInfo = t.GetMember(name);
                    if (memInfo != null && memInfo.Length > 0)
                    {
                        var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                        if (attrs != null && attrs.Length > 0)
                            return LanguageHelper.Instance.GetString((attrs[0] as System.ComponentModel.DescriptionAttribute).Description);
                    }
                }
            }

            // Falls back to the raw text when no translated description was found.
            return value.ToString();
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            string[] names = System.Enum.GetNames(typeof(EvaluationTypeEnum));
            System.Type t = typeof(EvaluationTypeEnum);
            // Returns the first member, by underlying value, whose translated description equals
            // the given text, or null if none does.
            foreach (string name in names)
            {
                var memInfo = t.GetMember(name);
                if (memInfo != null && memInfo.Length > 0)
                {
                    var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                        if (LanguageHelper.Instance.GetString((attrs[0] as System.ComponentModel.DescriptionAttribute).Description) == value.ToString())
                        {
                            return System.Enum.Parse(t, name);
                        }
                }
            }
            return null;
        }
    }

    public class EvaluationTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value hides the element.
            if (value == null)
                return System.Windows.Visibility.Collapsed;
            System.Windows.Visibility visibility = System.Windows.Visibility.Collapsed;
            // The value is unboxed as EvaluationTypeEnum, and the converter parameter must be
            // non-null, since its ToString is called next.
            EvaluationTypeEnum evaluationtype = (EvaluationTypeEnum)value;
            // Visible only when the parameter's text equals the member name exactly, case
            // included, so a ConverterParameter holding a member name shows the element for that
            // one type.
            if (parameter.ToString() == evaluationtype.ToString())
                visibility = System.Windows.Visibility.Visible;
            return visibility;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
