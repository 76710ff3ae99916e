/*
 * Shows a toggle switch that moves a thumb grid between two grid columns and shows either an on or
 * an off rectangle with matching text. A mouse press flips IsOn, and its change callback updates
 * the column, the rectangles and the label. Loaded applies the optional brushes and then sets the
 * same layout itself, because IsOn defaults to true and WPF runs no change callback for a default
 * value. TextOn, TextOff, BrushOn and BrushOff have no callbacks of their own; they are read only
 * in the IsOn callback and at Loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace Selbera.UserControls.Buttons
{
    public partial class ucSwitchButton2 : UserControl
    {
        public ucSwitchButton2()
        {
            InitializeComponent();
        }

        #region 自定义属性

        public static readonly DependencyProperty TextOnProperty = DependencyProperty.Register(
            "TextOn", typeof(string), typeof(ucSwitchButton2), new PropertyMetadata("On"));

        public string TextOn
        {
            get { return (string)GetValue(TextOnProperty); }

            set { SetValue(TextOnProperty, value); }
        }

        /// <summary>
        /// Null by default. Loaded copies a non-null value into RecOn.Fill, and a null value leaves
        /// the rectangle's existing fill.
        /// </summary>
        public static readonly DependencyProperty BrushOnProperty = DependencyProperty.Register(
            "BrushOn", typeof(Brush), typeof(ucSwitchButton2), new PropertyMetadata(null));

        public Brush BrushOn
        {
            get
            {
                return (Brush)GetValue(BrushOnProperty);
            }
            set
            {
                SetValue(BrushOnProperty, value);
            }
        }

        public static readonly DependencyProperty TextOffProperty = DependencyProperty.Register(
            "TextOff", typeof(string), typeof(ucSwitchButton2), new PropertyMetadata("Off"));

        public string TextOff
        {
            get { return (string)GetValue(TextOffProperty); }
            set { SetValue(TextOffProperty, value); }
        }

        public static readonly DependencyProperty BrushOffProperty = DependencyProperty.Register(
            "BrushOff", typeof(Brush), typeof(ucSwitchButton2), new PropertyMetadata(null));

        public Brush BrushOff
        {
            get
            {
                return (Brush)GetValue(BrushOffProperty);
            }
            set
            {
                SetValue(BrushOffProperty, value);
            }
        }

        /// <summary>
        /// The default of true means a new switch shows the on layout once Loaded runs, even though
        /// no change callback fires.
        /// </summary>
        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(
            "IsOn", typeof(bool), typeof(ucSwitchButton2), new PropertyMetadata(true, IsOnPropertyChanged));

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        /// <summary>
        /// On puts the thumb in column 0, shows RecOn and labels it with TextOn. Off moves the
        /// thumb to column 1, shows RecOff and uses TextOff. Each branch sets both rectangles, so
        /// one is visible and the other hidden after every change.
        /// </summary>
        private static void IsOnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var switchBtn = (ucSwitchButton2)d;

            if ((bool)e.NewValue)
            {
                Grid.SetColumn(switchBtn.GridSwitch, 0);
                switchBtn.RecOn.Visibility = Visibility.Visible;
                switchBtn.RecOff.Visibility = Visibility.Hidden;
                switchBtn.TextOnOff.Text = switchBtn.TextOn;
            }
            else
            {
                Grid.SetColumn(switchBtn.GridSwitch, 1);
                switchBtn.RecOn.Visibility = Visibility.Hidden;
                switchBtn.RecOff.Visibility = Visibility.Visible;
                switchBtn.TextOnOff.Text = switchBtn.TextOff;
            }

        }
        #endregion
        /// <summary>
        /// Each press handled here toggles IsOn, which runs the callback above. For example, true
        /// becomes false, the thumb moves to column 1 and the label shows TextOff.
        /// </summary>
        private void ucSwitch1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsOn = !IsOn;
        }

        /// <summary>
        /// Brushes are applied only when set. The state block repeats IsOnPropertyChanged and is
        /// needed for the default true, which never raised a callback.
        /// </summary>
        private void ucSwitch1_Loaded(object sender, RoutedEventArgs e)
        {
            if (BrushOn != null) RecOn.Fill = BrushOn;
            if (BrushOff != null) RecOff.Fill = BrushOff;

            if (IsOn) 
            {
                Grid.SetColumn(GridSwitch, 0);
                RecOn.Visibility = Visibility.Visible;
                RecOff.Visibility = Visibility.Hidden;
                TextOnOff.Text = TextOn;
            }
            else
            {
                Grid.SetColumn(GridSwitch, 1);
                RecOn.Visibility = Visibility.Hidden;
                RecOff.Visibility = Visibility.Visible;
                TextOnOff.Text =  TextOff ;
            }
        }
    }
}
