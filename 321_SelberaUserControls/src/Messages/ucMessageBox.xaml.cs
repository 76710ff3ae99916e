/*
 * Shows and hides a message panel whenever the shared MessageBox.Instance raises VisibleChanged,
 * and sends the user's mouse or keyboard choice back to the MessageBox held in
 * GridMessageBox.DataContext. OnInitialized looks up the hide storyboard, hides the grid and
 * subscribes to the event. The handler runs its work on the grid's dispatcher: showing makes the
 * grid visible, focuses btn2 and starts the show storyboard, while hiding starts the hide
 * storyboard, whose Completed handler hides the grid. Mouse and key handlers turn input into an
 * index from 0 to 3, and btnClick maps that index to one of the message's button callbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Selbera.UserControls.Messages
{
    /// <summary>
    /// 消息确认框
    /// </summary>
    public partial class ucMessageBox : UserControl
    {
        /// <summary>
        /// Kept in a field so the Completed handler is attached once in OnInitialized and then
        /// reused on every later hide.
        /// </summary>
        Storyboard animation_HideMessageBox;
  
        public ucMessageBox()
        {
            this.InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // FindResource throws if no resource has this key, so the control's XAML must define
            // StoryboardHideMessageBox.
            animation_HideMessageBox = (Storyboard)this.FindResource("StoryboardHideMessageBox");
            // The grid is hidden only when the animation completes, so the hide animation plays
            // out before the panel disappears.
            animation_HideMessageBox.Completed += (o, a) =>
            {
                this.GridMessageBox.Visibility = Visibility.Hidden;
            };
            this.GridMessageBox.Visibility = System.Windows.Visibility.Hidden;

            // Every instance of this control subscribes to the same MessageBox.Instance, so all of
            // them react to each notification.
            MessageBox.Instance.VisibleChanged += new EventHandler<MessageBoxArgs>(MessageBoxInfo_VisibleChanged);
        }

        /// <summary>
        /// Both branches use Dispatcher.Invoke, which runs the action on the grid's dispatcher
        /// thread and waits for it to finish before returning.
        /// </summary>
        void MessageBoxInfo_VisibleChanged(object sender, MessageBoxArgs e)
        {
            if (e.Visible)
            {
                EventHandler action = (obj, args) =>
                {
                    // The grid must be visible before Focus is called, because WPF does not give
                    // keyboard focus to an element that is not visible.
                    this.GridMessageBox.Visibility = System.Windows.Visibility.Visible;
                    //Pull the focus (to handle keyboard input)
                    this.btn2.Focus();
                    //begin the popup Storyboard
                    Storyboard sb = (Storyboard)this.FindResource("StoryboardShowMessageBox");
                    sb.Begin();
                };
                this.GridMessageBox.Dispatcher.Invoke(action, sender, e);
            }
            else
            {
                // This branch only starts the animation; the Completed handler attached in
                // OnInitialized sets the grid to Hidden afterwards.
                EventHandler<MessageBoxArgs> action = (obj, args) =>
                {
                    animation_HideMessageBox.Begin();
                };
                this.GridMessageBox.Dispatcher.Invoke(action, sender, e);
            }
        }

        /// <summary>
        /// The tunnelling Preview event reaches the grid before its children, and e.Source tells
        /// which child was hit. Clicking the X border or its text maps to index 0, the default
        /// action. The event is not marked handled, so it keeps routing.
        /// </summary>
        private void GridMessageBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The cast throws unless DataContext holds a MessageBox.
            var msg = (MessageBox)this.GridMessageBox.DataContext;
            if (e.Source == this.btn1)
                btnClick(msg, 1);
            else if (e.Source == this.btn2)
                btnClick(msg, 2);
            else if (e.Source == this.btn3)
                btnClick(msg, 3);
            else if (e.Source == this.Border_X || e.Source == this.TextBlock_X)
                btnClick(msg, 0);
        }

        /// <summary>
        /// Return acts on whichever of the three buttons has focus (btn2 right after showing),
        /// Escape takes the default action, and the per-button keys from msg.Buttons act directly.
        /// </summary>
        private void GridMessageBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var msg = (MessageBox)this.GridMessageBox.DataContext;
            if (e.Key == Key.Return)
            {
                //The keydown listener is on the Grid, so need to check focus to see the
                //which of the 3 buttons it's occurring for.
                if (btn1.IsFocused)
                {
                    btnClick(msg, 1);
                    e.Handled = true;
                }
                else if (btn2.IsFocused)
                {
                    btnClick(msg, 2);
                    e.Handled = true;
                }
                else if (btn3.IsFocused)
                {
                    btnClick(msg, 3);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                // No index is passed, so btnClick uses its default of 0 and calls
                // ButtonDefault_Click.
                btnClick(msg);
                e.Handled = true;
            }
            else if (e.Key == msg.Buttons.Button1Key)
            {
                btnClick(msg, 1);
                e.Handled = true;
            }
            else if (e.Key == msg.Buttons.Button2Key)
            {
                btnClick(msg, 2);
                e.Handled = true;
            }
            else if (e.Key == msg.Buttons.Button3Key)
            {
                btnClick(msg, 3);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Indexes 1 to 3 call the matching button callback; 0 or any other value calls
        /// ButtonDefault_Click.
        /// </summary>
        private void btnClick(MessageBox msg, int index = 0)
        {
            switch (index)
            {
                case 1:
                    msg.Button1_Click(); break;
                case 2:
                    msg.Button2_Click(); break;
                case 3:
                    msg.Button3_Click(); break;
                default:
                    msg.ButtonDefault_Click(); break;
            }
        }

        /// <summary>
        /// This property has no change callback and is read only in UserControl_Loaded, so setting
        /// it after the control has loaded does not repaint the border.
        /// </summary>
        public System.Windows.Media.Brush BoxBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(BoxBrushProperty); }
            set { SetValue(BoxBrushProperty, value); }
        }
        public static readonly DependencyProperty BoxBrushProperty =
            DependencyProperty.Register("BoxBrush", typeof(System.Windows.Media.Brush), typeof(ucMessageBox));

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A null BoxBrush leaves the border with the background set in XAML.
            if (BoxBrush != null)
                this.border.Background = BoxBrush;
        }
    }
}
