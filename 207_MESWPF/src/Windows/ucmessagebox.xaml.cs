/*
 * Renders the shared message box as an overlay and turns user input into button actions on it. The
 * grid starts collapsed, and the control follows the singleton's visibility changes: showing makes
 * the grid visible, focuses the middle button and plays the show storyboard, while hiding plays
 * the hide storyboard, whose completion collapses the grid. Mouse and key presses become a button
 * index from 1 to 3, or 0 for close, which btnClick forwards to the message box in the grid's
 * DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MessageBox = Selbera.UserControls.Messages.MessageBox;
using MessageBoxArgs = Selbera.UserControls.Messages.MessageBoxArgs;

namespace MES.WPF.Windows
{
    /// <summary>
    /// ucMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class ucMessageBox : UserControl
    {
        /// <summary>
        /// Kept so that every hide reuses the one storyboard whose Completed handler collapses the
        /// grid.
        /// </summary>
        private Storyboard animation_HideMessageBox = null;
        public ucMessageBox()
        {
            this.InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            animation_HideMessageBox = (Storyboard)this.FindResource("StoryboardHideMessageBox");

            animation_HideMessageBox.Completed += (o, a) =>
            {
                GridMessageBox.Visibility = Visibility.Collapsed;
            };

            GridMessageBox.Visibility = Visibility.Collapsed;

            MessageBox.Instance.VisibleChanged += new EventHandler<MessageBoxArgs>(MessageBoxInfo_VisibleChanged);
        }

        private void MessageBoxInfo_VisibleChanged(object sender, MessageBoxArgs e)
        {
            if (e.Visible)
            {
                EventHandler show = (object obj, EventArgs args) =>
                {
                    GridMessageBox.Visibility = Visibility.Visible;

                    btn2.Focus();

                    Storyboard showMessageBox = (Storyboard)this.FindResource("StoryboardShowMessageBox");

                    showMessageBox.Begin();
                };

                // Dispatcher.Invoke runs the handler synchronously on the grid's UI thread, so the
                // visibility event may be raised from any thread.
                GridMessageBox.Dispatcher.Invoke(show, sender, e);
            }
            else
            {
                EventHandler<MessageBoxArgs> hide = (object obj, MessageBoxArgs args) =>
                {
                    animation_HideMessageBox.Begin();
                };

                GridMessageBox.Dispatcher.Invoke(hide, sender, e);
            }
        }

        /// <summary>
        /// In this tunneling handler, e.Source is the element pressed inside the grid; the X border
        /// or its text maps to index 0, the default action.
        /// </summary>
        private void GridMessageBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox msg = (MessageBox)GridMessageBox.DataContext;

            if (e.Source == btn1) { btnClick(msg, 1); }
            else if (e.Source == btn2) { btnClick(msg, 2); }
            else if (e.Source == btn3) { btnClick(msg, 3); }
            else if (e.Source == Border_X || e.Source == TextBlock_X) { btnClick(msg); }
        }

        private void GridMessageBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MessageBox msg = (MessageBox)GridMessageBox.DataContext;

            // Return activates whichever button has focus; if no button has focus, the key is left
            // unhandled.
            if (e.Key == Key.Return)
            {
                if (btn1.IsFocused)
                {
                    btnClick(msg, 1); e.Handled = true;
                }
                else if (btn2.IsFocused)
                {
                    btnClick(msg, 2); e.Handled = true;
                }
                else if (btn3.IsFocused)
                { 
                    btnClick(msg, 3); e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                btnClick(msg); e.Handled = true;
            }
            else if (e.Key == msg.Buttons.Button1Key)
            {
                btnClick(msg, 1); e.Handled = true;
            }
            else if (e.Key == msg.Buttons.Button2Key)
            {
                btnClick(msg, 2); e.Handled = true;
            }
            else if (e.Key == msg.Buttons.Button3Key)
            {
                btnClick(msg, 3); e.Handled = true;
            }
        }

        /// <summary>
        /// Index 0 and any value outside 1 to 3 call ButtonDefault_Click.
        /// </summary>
        private void btnClick(MessageBox msg, int index=0)
        {
            switch (index)
            {
                case 1: msg.Button1_Click(); break;
                case 2: msg.Button2_Click(); break;
                case 3: msg.Button3_Click(); break;
                default: msg.ButtonDefault_Click(); break;
            }
        }

        public static readonly DependencyProperty BoxBrushProperty = DependencyProperty.Register("BoxBrush", typeof(Brush), typeof(ucMessageBox));
        public Brush BoxBrush
        {
            get { return (Brush)GetValue(BoxBrushProperty); }
            set { SetValue(BoxBrushProperty, value); }
        }
                
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The brush is copied only once, on Loaded, so a later change to BoxBrush does not
            // reach the border; a null brush leaves the border's own background.
            if (BoxBrush != null) border.Background = BoxBrush;
        }
    }
}
