/*
 * Shows a switch whose open or closed look is set by IsOpen, with an optional overlay that covers
 * it while IsDisable is true. The IsOpen change callback moves a grid vertically and swaps the
 * light ellipse with the closed-state rectangle. A left press on the border raises a bubbling
 * Click routed event but leaves IsOpen unchanged, so the switch changes state only when a caller
 * sets IsOpen. IsDisable only toggles the visibility of Border_Disable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selbera.UserControls.Buttons
{
    public partial class ucSwitchButton1 : UserControl
    {
        public ucSwitchButton1()
        {
            InitializeComponent();
        }

        #region 自定义属性

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(ucSwitchButton1), new PropertyMetadata(false, IsOpenPropertyChanged));

        [System.ComponentModel.Category("公共属性")]
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Open moves the grid down by 9 units, shows the light and hides the closed-state
        /// rectangle. Closed resets the offset to 0 and reverses both visibilities, so the two
        /// states undo each other.
        /// </summary>
        private static void IsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var switchBtn = (ucSwitchButton1)d;

            if ((bool)e.NewValue)
            {
                switchBtn.grid_TranslateTransform.Y = 9;
                switchBtn.Ellipse_Light.Visibility = Visibility.Visible;
                switchBtn.Rectangle_CloseState.Visibility = Visibility.Hidden;
            }
            else
            {
                switchBtn.grid_TranslateTransform.Y = 0;
                switchBtn.Ellipse_Light.Visibility = Visibility.Hidden;
                switchBtn.Rectangle_CloseState.Visibility = Visibility.Visible;
            }

        }
        #endregion
        #region Click event

        // A new event static field
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent(
                                    "Click", RoutingStrategy.Bubble,
                                    typeof(RoutedEvent), typeof(ucSwitchButton1));

        // An event wrapper - the snazzy new C# 2.0 syntax keeps it
        // clean and tidy. ("add" and "remove" become keywords...)
        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        // A method for raising the event, and an event handler for
        // a button press and release. These encapsulate the logic
        // I really want to expose with my new event, without
        // needing to reveal any of the underlying plumbing, in
        // good OO style.
        void RaiseTapEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ClickEvent);
            RaiseEvent(newEventArgs);
        }
        #endregion
        #region IsDisable属性
        public static readonly DependencyProperty IsDisableProperty = DependencyProperty.Register(
            "IsDisable", typeof(bool), typeof(ucSwitchButton1), new PropertyMetadata(false, IsDisablePropertyChanged));

        [System.ComponentModel.Category("公共属性")]
        public bool IsDisable
        {
            get { return (bool)GetValue(IsDisableProperty); }
            set { SetValue(IsDisableProperty, value); }
        }

        /// <summary>
        /// True shows Border_Disable and false hides it. Nothing else in the control reads
        /// IsDisable.
        /// </summary>
        private static void IsDisablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var switchBtn = (ucSwitchButton1)d;

            switchBtn.Border_Disable.Visibility = ((bool)e.NewValue) ? Visibility.Visible : System.Windows.Visibility.Hidden;

        }

        #endregion
        /// <summary>
        /// Sets the closed-state visuals explicitly, because the IsOpen callback does not run for
        /// the default of false. The offset of 0 and the visibilities match the closed branch of
        /// IsOpenPropertyChanged.
        /// </summary>
        private void UserControl_Initialized(object sender, EventArgs e)
        {
            grid_TranslateTransform.Y = 0;
            Rectangle_CloseState.Visibility = Visibility.Visible;
            Ellipse_Light.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Each left press here raises Click and is marked handled, so later handlers on the route
        /// skip it.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            RaiseTapEvent();
            e.Handled = true;
        }
        /// <summary>
        /// Only swallows left presses on the disable overlay by marking them handled. It raises no
        /// Click and changes no state.
        /// </summary>
        private void Border_Disable_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

    }

}
