/*
 * Lets the user pick a dial pressure gauge resolution from a popup list. Changes to the range
 * bounds, the accuracy type, either accuracy value, or Resolution itself all go through
 * ChangedCallback into RefreshResolutions. That method asks DialPressureGaugeResolutionHelper for
 * a diameter-to-resolution table and rebuilds Resolutions from it, enabling btn only when the
 * table has entries. Clicking btn opens pop, and a mouse-down on a row copies that row's
 * Resolution into the Resolution property and closes the popup.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Cal2.UserPlugs.UserPlugsBase.Mvvm;
using Cal2.UserPlugs.UserPlugsBase.Metrology;
namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    /// <summary>
    /// Interaction logic for UcSelectDialPressureGuageResolution.xaml
    /// </summary>
    public partial class UcSelectDialPressureGuageResolution : UserControl
    {
        /// <summary>
        /// Defaults to true and has no callback, so changing it never rebuilds the list.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
          DependencyProperty.Register("IsActive", typeof(bool), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(true));

        /// <summary>
        /// Exposed for binding only; nothing in this class invokes the command.
        /// </summary>
        public static readonly DependencyProperty ResolutionTextChangedCommandProperty =
         DependencyProperty.Register("ResolutionTextChangedCommand", typeof(System.Windows.Input.ICommand), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(null));

        /// <summary>
        /// RefreshResolutions replaces this collection with a new one, or sets it to null, rather
        /// than editing it in place.
        /// </summary>
        public static readonly DependencyProperty ResolutionsProperty =
         DependencyProperty.Register("Resolutions", typeof(ObservableCollection<ResolutionInfo>), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(null));


        /// <summary>
        /// Nullable, so an unset selection is distinct from any number; a change here also reruns
        /// RefreshResolutions.
        /// </summary>
        public static readonly DependencyProperty ResolutionProperty =
           DependencyProperty.Register("Resolution", typeof(double?), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(null,new PropertyChangedCallback(ChangedCallback)));


        /// <summary>
        /// Both range bounds default to NaN, meaning not set yet; RefreshResolutions does nothing
        /// until both are numbers.
        /// </summary>
        public static readonly DependencyProperty RangUpProperty =
                       DependencyProperty.Register("RangUp", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(Double.NaN, new PropertyChangedCallback(ChangedCallback)));


        public static readonly DependencyProperty RangDownProperty =
                   DependencyProperty.Register("RangDown", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(Double.NaN, new PropertyChangedCallback(ChangedCallback)));

        /// <summary>
        /// Read only when AccuracyType is FullSpan; AccuracyLevel is read only for
        /// VerificationLevel.
        /// </summary>
        public static readonly DependencyProperty AccuracyFullSpanProperty =
            DependencyProperty.Register("AccuracyFullSpan", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(Double.NaN, new PropertyChangedCallback(ChangedCallback)));


        public static readonly DependencyProperty AccuracyLevelProperty =
        DependencyProperty.Register("AccuracyLevel", typeof(double), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(Double.NaN, new PropertyChangedCallback(ChangedCallback)));


        public static readonly DependencyProperty AccuracyTypeProperty =
        DependencyProperty.Register("AccuracyType", typeof(AccuracyType), typeof(UcSelectDialPressureGuageResolution), new PropertyMetadata(AccuracyType.FullSpan, new PropertyChangedCallback(ChangedCallback)));


        public UcSelectDialPressureGuageResolution()
        {
            InitializeComponent();

        }
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public ICommand ResolutionTextChangedCommand
        {
            get { return (ICommand)GetValue(ResolutionTextChangedCommandProperty); }
            set { SetValue(ResolutionTextChangedCommandProperty, value); }
        }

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

        public AccuracyType AccuracyType
        {
            get { return (AccuracyType)GetValue(AccuracyTypeProperty); }
            set { SetValue(AccuracyTypeProperty, value); }
        }
        /// <summary>
        /// Shared callback for every property that affects the list; the cast targets this control
        /// because the properties are registered for this owner type.
        /// </summary>
        private static void ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UcSelectDialPressureGuageResolution).RefreshResolutions();
        }

        /// <summary>
        /// The span is Math.Abs(RangUp - RangDown), so the order of the bounds does not matter: 0
        /// and 10 give 10, and so do 10 and 0. Each key/value pair from the helper becomes a
        /// ResolutionInfo, with the key as Diameter and the value as Resolution.
        /// </summary>
        private void RefreshResolutions()
        {
            // Returning here leaves the previous list and button state untouched instead of
            // clearing them.
            if (double.IsNaN(RangUp) || double.IsNaN(RangDown))  return;

            // A NaN AccuracyLevel skips the lookup and falls through to the clearing step.
            if(AccuracyType == Metrology.AccuracyType.VerificationLevel)
            {
                if (!double.IsNaN(AccuracyLevel))
                {
                    var temp = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(RangUp - RangDown), AccuracyLevel);
                    // An empty result is treated as no choice at all, and the
                    // code falls through to clear the list and disable the button.
                    if (temp != null && temp.Count > 0)
                    {
                        this.Resolutions = new ObservableCollection<ResolutionInfo>(temp.Select(t => new ResolutionInfo()
                        {
                            Diameter = t.Key,
                            Resolution = t.Value
                        }));

                        this.btn.IsEnabled = true;
                        // Returning keeps the clearing step below from discarding the new list.
                        return;
                    }
                }
            }
            else if (AccuracyType == Metrology.AccuracyType.FullSpan && !double.IsNaN(AccuracyFullSpan))
            { 
                // Same lookup as the VerificationLevel branch, but using AccuracyFullSpan as the
                // accuracy value.
                var temp = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionDictionary(Math.Abs(RangUp - RangDown), AccuracyFullSpan);
                if (temp != null && temp.Count > 0)
                {
                    this.Resolutions = new ObservableCollection<ResolutionInfo>(temp.Select(t => new ResolutionInfo()
                    {
                        Diameter = t.Key,
                        Resolution = t.Value
                    }));

                    this.btn.IsEnabled = true;
                    return;
                }
                 
            }

            // Reached when the selected accuracy value is NaN, the accuracy type matches neither
            // branch, or the helper returns null or an empty table. Disabling btn stops the empty
            // popup from being opened.
            this.Resolutions = null;
            this.btn.IsEnabled = false;
        }


        /// <summary>
        /// The row's DataContext is expected to be a ResolutionInfo; a row whose Resolution is NaN
        /// is ignored, but the popup still closes. Setting Resolution fires ChangedCallback, which
        /// rebuilds the list from the same inputs.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var item = sender as FrameworkElement;
            if (item != null)
            {
                ResolutionInfo info = item.DataContext as ResolutionInfo;
                if (info != null && !double.IsNaN(info.Resolution))
                {
                    Resolution = info.Resolution;
                }
            }

            this.pop.IsOpen = false;
            // Marks the routed event handled so the press does not bubble further up the tree.
            e.Handled = true;
        }

        /// <summary>
        /// Only opens pop; RefreshResolutions disables btn when it finds no table.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            this.pop.IsOpen = true;
        }
    }
}
