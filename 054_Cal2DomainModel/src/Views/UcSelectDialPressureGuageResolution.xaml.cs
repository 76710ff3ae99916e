/*
 * User control that suggests resolutions for a dial pressure gauge. A change to Resolution, to
 * either range bound or to any accuracy property runs RefreshResolutions. It takes the span
 * |RangUp − RangDown| and the accuracy value that matches AccuracyType, and asks
 * DialPressureGaugeResolutionHelper for a diameter-to-resolution dictionary. It then either fills
 * Resolutions and enables btn, or clears the list and disables btn. Clicking btn opens popup pop;
 * clicking a row copies that row's resolution into Resolution and closes the popup. ResolutionInfo
 * is the row item.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Views
{
    /// <summary>
    /// UcSelectDialPressureGuageResolution.xaml 的交互逻辑
    /// </summary>
    public partial class UcSelectDialPressureGuageResolution : UserControl
    {
        #region dependency properties

        /// <summary>
        /// IsActive defaults to true and has no change callback, so setting it never rebuilds the
        /// list.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(true));

        public static readonly DependencyProperty ResolutionTextChangedCommandProperty =
            DependencyProperty.Register("ResolutionTextChangedCommand", typeof(ICommand), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(null));

        /// <summary>
        /// Resolutions has no callback; RefreshResolutions replaces it with a new collection each
        /// time instead of editing the existing one.
        /// </summary>
        public static readonly DependencyProperty ResolutionsProperty =
            DependencyProperty.Register("Resolutions", typeof(ObservableCollection<ResolutionInfo>), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(null));

        /// <summary>
        /// Resolution shares the refresh callback, so choosing a row also rebuilds Resolutions from
        /// the current range and accuracy.
        /// </summary>
        public static readonly DependencyProperty ResolutionProperty =
            DependencyProperty.Register("Resolution", typeof(double?), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(null, ChangedCallback));

        /// <summary>
        /// NaN means "not set yet"; while either range bound is NaN the refresh returns early.
        /// </summary>
        public static readonly DependencyProperty RangUpProperty =
            DependencyProperty.Register("RangUp", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(double.NaN, ChangedCallback));

        public static readonly DependencyProperty RangDownProperty =
            DependencyProperty.Register("RangDown", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(double.NaN, ChangedCallback));

        /// <summary>
        /// AccuracyFullSpan is read only when AccuracyType is FullSpan.
        /// </summary>
        public static readonly DependencyProperty AccuracyFullSpanProperty =
            DependencyProperty.Register("AccuracyFullSpan", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(double.NaN, ChangedCallback));

        /// <summary>
        /// AccuracyLevel is read only when AccuracyType is VerificationLevel.
        /// </summary>
        public static readonly DependencyProperty AccuracyLevelProperty =
            DependencyProperty.Register("AccuracyLevel", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(double.NaN, ChangedCallback));

        /// <summary>
        /// Defaults to FullSpan, so AccuracyFullSpan is the accuracy consulted until the type is
        /// changed.
        /// </summary>
        public static readonly DependencyProperty AccuracyTypeProperty =
            DependencyProperty.Register("AccuracyType", typeof(AccuracyType), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(AccuracyType.FullSpan, ChangedCallback));
        #endregion

        #region dependency properties

        /// <summary>
        /// is active to accept user interation?
        /// </summary>
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        /// <summary>
        /// resolution text box changed command.
        /// </summary>
        public ICommand ResolutionTextChangedCommand
        {
            get { return (ICommand)GetValue(ResolutionTextChangedCommandProperty); }
            set { SetValue(ResolutionTextChangedCommandProperty, value); }
        }

        /// <summary>
        /// Is the collection to show in popup window. 
        /// </summary>
        public ObservableCollection<ResolutionInfo> Resolutions
        {
            get { return (ObservableCollection<ResolutionInfo>)GetValue(ResolutionsProperty); }
            set { SetValue(ResolutionsProperty, value); }
        }

        public double? Resolution
        {
            get { return (double?)GetValue(ResolutionProperty); }
            set { SetValue(ResolutionProperty, value); }
        }

        public double RangUp
        {
            get { return (double)GetValue(RangUpProperty); }
            set { SetValue(RangUpProperty, value); }
        }

        public double RangDown
        {
            get { return (double)GetValue(RangDownProperty); }
            set { SetValue(RangDownProperty, value); }
        }

        public double AccuracyFullSpan
        {
            get { return (double)GetValue(AccuracyFullSpanProperty); }
            set { SetValue(AccuracyFullSpanProperty, value); }
        }

        public double AccuracyLevel
        {
            get { return (double)GetValue(AccuracyLevelProperty); }
            set { SetValue(AccuracyLevelProperty, value); }
        }

        public Cal2.MetrologyBase.AccuracyType AccuracyType
        {
            get { return (AccuracyType)GetValue(AccuracyTypeProperty); }
            set { SetValue(AccuracyTypeProperty, value); }
        }

        /// <summary>
        /// One callback serves all six registered properties; it ignores which property changed and
        /// the old and new values, and simply rebuilds the list.
        /// </summary>
        private static void ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UcSelectDialPressureGuageResolution).RefreshResolutions();
        }

        private void RefreshResolutions()
        {
            // This early return leaves Resolutions and btn exactly as they were, unlike the
            // clearing path at the end. So while bounds are being set one at a time, the earlier
            // list stays.
            if (double.IsNaN(RangUp) || double.IsNaN(RangDown)) return;//failed to get range up or range down info.

            if (AccuracyType == AccuracyType.VerificationLevel)
            {
                if (!double.IsNaN(AccuracyLevel))//failed to get verification level
                {
                    // Math.Abs makes bound order irrelevant: RangUp 0 with RangDown 1.6, or the
                    // reverse, both give a span of 1.6.
                    var dict = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(RangUp - RangDown), AccuracyLevel);

                    // An empty dictionary is treated like no dictionary, so the list is cleared and
                    // the button disabled.
                    if (dict != null && dict.Count > 0)
                    {
                        // Each dictionary key becomes a row's Diameter text and each value its
                        // Resolution; rows follow the dictionary's enumeration order.
                        Resolutions = new ObservableCollection<ResolutionInfo>(dict.Select(t => new ResolutionInfo()
                        {
                            Diameter = t.Key,
                            Resolution = t.Value
                        }));
                        btn.IsEnabled = true;
                        // Returning here skips the clearing at the end of the method.
                        return;
                    }
                }

            }
            else if (AccuracyType == AccuracyType.FullSpan)
            {
                // A NaN full-span accuracy skips the lookup and falls through to the clearing at
                // the end.
                if (!double.IsNaN(AccuracyFullSpan))//failed to get full span accuracy
                {
                    var dict = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(RangUp - RangDown), AccuracyFullSpan);

                    if (dict != null && dict.Count > 0)
                    {
                        Resolutions = new ObservableCollection<ResolutionInfo>(dict.Select(t => new ResolutionInfo()
                        {
                            Diameter = t.Key,
                            Resolution = t.Value
                        }));
                        btn.IsEnabled = true;
                        return;
                    }
                }
            }



            // Reached when AccuracyType matches neither branch, when the chosen accuracy is NaN,
            // or when the helper returns null or an empty dictionary.
            Resolutions = null;
            btn.IsEnabled = false;

        }


        /// <summary>
        /// The clicked row is found through the sender's DataContext. A row whose Resolution is NaN
        /// leaves Resolution unchanged, but the popup still closes.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                var resolutionInfo = fe.DataContext as ResolutionInfo;
                if (resolutionInfo != null && !double.IsNaN(resolutionInfo.Resolution))
                {
                    // Setting Resolution fires the change callback, which rebuilds Resolutions
                    // while the popup is being closed.
                    this.Resolution = resolutionInfo.Resolution;
                }

            }
            // The popup closes whether or not a value was taken. Marking the event handled stops
            // the mouse-down from bubbling to parent elements.
            pop.IsOpen = false;
            e.Handled = true;
        }
        #endregion


        public UcSelectDialPressureGuageResolution()
        {
            InitializeComponent();
        }

        /// <summary>
        /// btn is enabled only after a non-empty list was built, so the popup opens through the
        /// button only when there are rows to show.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            pop.IsOpen = true;
        }
    }

    /// <summary>
    /// Row item for the popup; each setter raises a change notification under the property's name
    /// so bound cells update.
    /// </summary>
    public class ResolutionInfo : Windows.Mvvm.SimpleViewModel
    {
        private string _Diameter;
        public string Diameter
        {
            get { return _Diameter; }
            set { SetPropertyValue(ref _Diameter, value, "Diameter"); }
        }

        /// <summary>
        /// Starts at 0; the mouse-down handler ignores a row only when this is NaN, not when it is
        /// 0.
        /// </summary>
        private double _Resolution;
        public double Resolution
        {
            get { return _Resolution; }
            set { SetPropertyValue(ref _Resolution, value, "Resolution"); }
        }
    }
}
