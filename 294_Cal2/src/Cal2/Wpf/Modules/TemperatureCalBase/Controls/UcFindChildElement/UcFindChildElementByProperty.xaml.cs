/*
 * Finds the first element of a bound sequence whose property, named by a dotted path, has the same
 * text as PropertyValue, and exposes it as Item, with DafultValue as the fallback. A change to
 * Source, PropertyName or PropertyValue reruns RefreshItemCallback. Matching compares strings.
 * GetModelValue walks the path by reflection and converts the final value with Convert.ToString,
 * while PropertyValue is turned into text with ToString. A change to DafultValue fills Item only
 * while Item is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcFindChildElement
{
    /// <summary>
    /// Interaction logic for UcFindChildElementByProperty.xaml
    /// </summary>
    public partial class UcFindChildElementByProperty : UserControl
    {
        public UcFindChildElementByProperty()
        {
            InitializeComponent();
        }

        public IEnumerable Source {
            get { return (IEnumerable)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IEnumerable), typeof(UcFindChildElementByProperty), new PropertyMetadata(null, new PropertyChangedCallback(RefreshItemCallback)));

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(UcFindChildElementByProperty), new PropertyMetadata(null, new PropertyChangedCallback(RefreshItemCallback)));

        public object PropertyValue
        {
            get { return GetValue(PropertyValueProperty); }
            set { SetValue(PropertyValueProperty, value); }
        }
        public static readonly DependencyProperty PropertyValueProperty =
            DependencyProperty.Register("PropertyValue", typeof(object), typeof(UcFindChildElementByProperty), new PropertyMetadata(null, new PropertyChangedCallback(RefreshItemCallback)));

        /// <summary>
        /// Item is reset to the default before any checks. Returning early on a null Source, or
        /// skipping the search on an empty PropertyName, a null PropertyValue or empty value text,
        /// still leaves the default showing.
        /// </summary>
        public static void RefreshItemCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as UcFindChildElementByProperty;
            if (uc == null) return;
            uc.Item = uc.DafultValue;
            if (uc.Source == null) return;
            if (!string.IsNullOrEmpty(uc.PropertyName) && uc.PropertyValue != null)
            {
                // Both sides are compared as text, so a PropertyValue of int 5 matches a property
                // holding double 5 or the string "5", since each converts to "5".
                string propertyValueStr = uc.PropertyValue.ToString();
                if (!string.IsNullOrEmpty(propertyValueStr))
                {
                    try
                    {
                        // OfType<object>() skips null entries, so GetModelValue is never handed a
                        // null element.
                        IEnumerable<object> s = uc.Source.OfType<object>();
                        // FirstOrDefault returns the first match or null, and a null result is
                        // replaced by the default below. String == compares contents, not
                        // references.
                        uc.Item = s.FirstOrDefault(t => GetModelValue(uc.PropertyName, t) == propertyValueStr);
                    }
                    catch { }
                }
            }
            if (uc.Item == null) uc.Item = uc.DafultValue;
        }

        public object DafultValue {
            get { return GetValue(DafultValueProperty); }
            set { SetValue(DafultValueProperty, value); }
        }
        public static readonly DependencyProperty DafultValueProperty =
            DependencyProperty.Register("DafultValue", typeof(object), typeof(UcFindChildElementByProperty), new PropertyMetadata(null, new PropertyChangedCallback(DafultValueCallback)));

        /// <summary>
        /// Reacts only to DafultValue changes. Item is filled just when it is null, so a found
        /// element or an earlier default stays.
        /// </summary>
        private static void DafultValueCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as UcFindChildElementByProperty;
            if (c == null) return;
            if (c.Item == null) c.Item = c.DafultValue;
        }

        public object Item {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }
        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(object), typeof(UcFindChildElementByProperty), new PropertyMetadata(null));

        /// <summary>
        /// For the path "A.B", the loop reads property A of obj, then property B of that value.
        /// Each lookup uses the runtime type of the current value, so derived types expose their
        /// own properties.
        /// </summary>
        public static String GetModelValue(string fieldName, object obj)
        {
            try
            {
                var fieldNames = fieldName.Split('.');
                Type type = null;
                var result = obj;
                foreach (string fName in fieldNames)
                {
                    type = result.GetType();
                    // A missing property gives a null PropertyInfo, and a null intermediate value
                    // has no type. Either case throws, and the catch returns null, so that element
                    // simply does not match.
                    result = type.GetProperty(fName).GetValue(result, null);
                }
                string modelValue = Convert.ToString(result);
                // An empty or null final text maps to null, which never equals the non-empty value
                // text the caller compares against.
                if (string.IsNullOrEmpty(modelValue)) return null;
                return modelValue;
            }
            catch { return null; }
        }

    }
}
