/*
 * Picks one element out of a bound sequence by position and exposes it as Item, with DafultValue
 * as the fallback. A change to Source or Index reruns RefreshItemCallback, which resets Item to
 * the default and then tries ElementAt over the sequence viewed as objects. A change to
 * DafultValue fills Item only while Item is still null.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcFindChildElement
{
    /// <summary>
    /// Interaction logic for UcFindChildElementByIndex.xaml
    /// </summary>
    public partial class UcFindChildElementByIndex : UserControl
    {
        public UcFindChildElementByIndex()
        {
            InitializeComponent();
        }

        public IEnumerable Source {
            get { return (IEnumerable)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("Source", typeof(IEnumerable), typeof(UcFindChildElementByIndex), new PropertyMetadata(null, new PropertyChangedCallback(RefreshItemCallback)));

        public int Index {
            get { return (int)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register("Index", typeof(int), typeof(UcFindChildElementByIndex), new PropertyMetadata(0, new PropertyChangedCallback(RefreshItemCallback)));

        /// <summary>
        /// Item is reset first, so a stale element never survives a failed lookup. An Index that is
        /// out of range or negative makes ElementAt throw, and the empty catch leaves the default
        /// in place. For example, a three-item Source with Index 5 yields DafultValue.
        /// </summary>
        private static void RefreshItemCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as UcFindChildElementByIndex;
            if (c == null) return;
            c.Item = c.DafultValue;
            if (c.Source != null)
            {
                // OfType<object>() accepts any non-generic sequence but drops null entries, so
                // Index counts only non-null elements: for [a, null, b], Index 1 yields b.
                try { c.Item = c.Source.OfType<object>().ElementAt(c.Index); }
                catch { }
            }
            if (c.Item == null) c.Item = c.DafultValue;
        }

        public object DafultValue {
            get { return GetValue(DafultValueProperty); }
            set { SetValue(DafultValueProperty, value); }
        }
        public static readonly DependencyProperty DafultValueProperty =
            DependencyProperty.Register("DafultValue", typeof(object), typeof(UcFindChildElementByIndex), new PropertyMetadata(null, new PropertyChangedCallback(DafultValueCallback)));

        /// <summary>
        /// Runs only when DafultValue changes. An Item that already holds a non-null value,
        /// including an earlier default, is kept.
        /// </summary>
        private static void DafultValueCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as UcFindChildElementByIndex;
            if (c == null) return;
            if (c.Item == null) c.Item = c.DafultValue;
        }

        public object Item {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }
        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register("Item", typeof(object), typeof(UcFindChildElementByIndex), new PropertyMetadata(null));


    }
}
