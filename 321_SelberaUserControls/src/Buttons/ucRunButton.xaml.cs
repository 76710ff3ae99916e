/*
 * Shows a run or stop glyph chosen by IsStop, and plays a storyboard on an overlay grid while the
 * control is disabled. The IsStop change callback swaps which glyph is visible. OnInitialized
 * hides the stop canvas so the starting look matches the default of false. The IsEnabled handler
 * shows the overlay grid and starts the storyboard, or hides the grid and stops it.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;

namespace Selbera.UserControls.Buttons
{
    /// <summary>
    /// !new button have no event.
    /// </summary>

    public partial class ucRunButton
    {
        public static readonly DependencyProperty IsStopProperty = DependencyProperty.Register(
            "IsStop", typeof(bool), typeof(ucRunButton), new PropertyMetadata(false, IsStopPropertyChanged));
        /// <summary>
        /// Runs only when IsStop actually changes. True shows the stop canvas and hides the run
        /// polygon, and false does the reverse, so one glyph is visible after each change.
        /// </summary>
        private static void IsStopPropertyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var myUserControl = (ucRunButton)sender;
            myUserControl.stopCanvas.Visibility = ((bool)e.NewValue) ? Visibility.Visible : Visibility.Hidden;
            myUserControl.runRegularPolygon.Visibility = ((bool)e.NewValue) ? Visibility.Hidden : Visibility.Visible;

        }

        public bool IsStop
        {
            get { return (bool)GetValue(IsStopProperty); }
            set { SetValue(IsStopProperty, value); }
        }

        public ucRunButton()
        {
            // Required to initialize variables
            InitializeComponent();
        }
        /// <summary>
        /// WPF does not run the change callback for the default value of false, so the stop canvas
        /// is hidden here to give the run glyph as the starting state.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            stopCanvas.Visibility = System.Windows.Visibility.Hidden;
            base.OnInitialized(e);
        }
        /// <summary>
        /// Disabling begins the Storyboard_WiteAndRotate resource and enabling stops the same
        /// resource. FindResource throws if that key cannot be resolved.
        /// </summary>
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!((bool)e.NewValue))
            {
                Grid_Animation.Visibility = System.Windows.Visibility.Visible;
                var sb = (Storyboard)FindResource("Storyboard_WiteAndRotate");
                sb.Begin();
            }
            else
            {
                Grid_Animation.Visibility = System.Windows.Visibility.Hidden;
                var sb = (Storyboard)FindResource("Storyboard_WiteAndRotate");
                sb.Stop();               

            }
        }

    }
}
