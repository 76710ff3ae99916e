/*
 * Shows a popup with an image from a file path while the mouse is over a target element, and
 * closes it once the mouse has left both the target and the popup. The target's MouseEnter and
 * MouseLeave handlers are hooked up on Loaded and removed on Unloaded, and a TargetElement change
 * re-hooks them only while loaded. The isMouseOverTarget and isMouseOverPopup flags are shared by
 * the handlers and a 200 ms close timer, and together they decide whether a pending close goes
 * ahead. An ImagePath change reloads the read-only PopupImageSource. It also closes the popup
 * unless the path names an existing file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for RecognizerImagePopup.xaml
    /// </summary>
    public partial class RecognizerImagePopup : UserControl
    {
        /// <summary>
        /// The element whose mouse enter and leave drive the popup; a new value is wired up through
        /// OnTargetElementChanged.
        /// </summary>
        public static readonly DependencyProperty TargetElementProperty = DependencyProperty.Register(
            "TargetElement",
            typeof(UIElement),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(null, new PropertyChangedCallback(OnTargetElementChanged)));

        /// <summary>
        /// Defaults to true; setting it to false closes an open popup, but setting it back to true
        /// opens nothing until the next MouseEnter on the target.
        /// </summary>
        public static readonly DependencyProperty IsPopupEnabledProperty = DependencyProperty.Register(
            "IsPopupEnabled",
            typeof(bool),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(true, new PropertyChangedCallback(OnIsPopupEnabledChanged)));

        public static readonly DependencyProperty ButtonCommandProperty = DependencyProperty.Register(
            "ButtonCommand",
            typeof(ICommand),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonVisibilityProperty = DependencyProperty.Register(
            "ButtonVisibility",
            typeof(Visibility),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Typed as object, but only a non-empty string naming an existing file lets the popup
        /// open; any other value closes it.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register(
            "ImagePath",
            typeof(object),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(null, new PropertyChangedCallback(OnImagePathChanged)));

        /// <summary>
        /// Width and height default to 240 and 320 and have no change callbacks.
        /// </summary>
        public static readonly DependencyProperty PopupWidthProperty = DependencyProperty.Register(
            "PopupWidth",
            typeof(double),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(240d));

        public static readonly DependencyProperty PopupHeightProperty = DependencyProperty.Register(
            "PopupHeight",
            typeof(double),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(320d));

        /// <summary>
        /// The key stays private so only RefreshPopupImageSource can set PopupImageSource; the
        /// public field below exposes it for binding.
        /// </summary>
        private static readonly DependencyPropertyKey PopupImageSourcePropertyKey = DependencyProperty.RegisterReadOnly(
            "PopupImageSource",
            typeof(ImageSource),
            typeof(RecognizerImagePopup),
            new PropertyMetadata(null));

        public static readonly DependencyProperty PopupImageSourceProperty = PopupImageSourcePropertyKey.DependencyProperty;
        /// <summary>
        /// Delays the close after the mouse leaves the target, giving it 200 ms to reach the popup
        /// before CloseTimer_Tick checks the flags.
        /// </summary>
        private readonly DispatcherTimer closeTimer;
        /// <summary>
        /// The element whose events are actually subscribed, kept separately from TargetElement so
        /// the same instance can be unsubscribed later.
        /// </summary>
        private UIElement attachedTargetElement;
        private bool isMouseOverTarget;
        private bool isMouseOverPopup;

        public RecognizerImagePopup()
        {
            InitializeComponent();
            // Points the popup's bindings at this control's own properties, such as
            // PopupImageSource and the button settings.
            PART_Popup.DataContext = this;

            closeTimer = new DispatcherTimer();
            closeTimer.Interval = TimeSpan.FromMilliseconds(200d);
            closeTimer.Tick += new System.EventHandler(CloseTimer_Tick);
            Loaded += new RoutedEventHandler(RecognizerImagePopup_Loaded);
            Unloaded += new RoutedEventHandler(RecognizerImagePopup_Unloaded);
        }

        public UIElement TargetElement
        {
            get => (UIElement)GetValue(TargetElementProperty);
            set => SetValue(TargetElementProperty, value);
        }

        public bool IsPopupEnabled
        {
            get => (bool)GetValue(IsPopupEnabledProperty);
            set => SetValue(IsPopupEnabledProperty, value);
        }

        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);
            set => SetValue(ButtonCommandProperty, value);
        }

        public Visibility ButtonVisibility
        {
            get => (Visibility)GetValue(ButtonVisibilityProperty);
            set => SetValue(ButtonVisibilityProperty, value);
        }

        public object ImagePath
        {
            get => GetValue(ImagePathProperty);
            set => SetValue(ImagePathProperty, value);
        }

        public double PopupWidth
        {
            get => (double)GetValue(PopupWidthProperty);
            set => SetValue(PopupWidthProperty, value);
        }

        public double PopupHeight
        {
            get => (double)GetValue(PopupHeightProperty);
            set => SetValue(PopupHeightProperty, value);
        }

        public ImageSource PopupImageSource => (ImageSource)GetValue(PopupImageSourceProperty);

        private static void OnTargetElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecognizerImagePopup popup = d as RecognizerImagePopup;
            // Before Loaded nothing is attached; RecognizerImagePopup_Loaded picks up the current
            // TargetElement then.
            if (popup == null || !popup.IsLoaded)
            {
                return;
            }

            // Detaching first drops the old element's handlers; a null new value leaves nothing
            // attached, because AttachTargetElement ignores null.
            popup.DetachTargetElement();
            popup.AttachTargetElement(e.NewValue as UIElement);
        }

        private static void OnImagePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecognizerImagePopup popup = d as RecognizerImagePopup;
            if (popup == null)
            {
                return;
            }

            // Runs before the validity check, so PopupImageSource and txtImagePath reflect even an
            // invalid path.
            popup.RefreshPopupImageSource();

            if (!IsValidImagePath(e.NewValue))
            {
                popup.ClosePopup();
                return;
            }

            // With the mouse already over the target, the new image shows at once instead of
            // waiting for a fresh MouseEnter.
            if (popup.isMouseOverTarget)
            {
                popup.OpenPopup();
            }
        }

        private static void OnIsPopupEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecognizerImagePopup popup = d as RecognizerImagePopup;
            if (popup == null)
            {
                return;
            }

            if (!(bool)e.NewValue)
            {
                popup.ClosePopup();
            }
        }

        private void RecognizerImagePopup_Loaded(object sender, RoutedEventArgs e)
        {
            // Also loads the image for an ImagePath that was set before the control was loaded.
            AttachTargetElement(TargetElement);
            RefreshPopupImageSource();
        }

        private void RecognizerImagePopup_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing handlers and stopping the timer keeps a tick or target event from reaching
            // an unloaded control; a later Loaded attaches again.
            DetachTargetElement();
            closeTimer.Stop();
        }

        private void AttachTargetElement(UIElement targetElement)
        {
            // The equality check keeps the handlers from being added twice to the same element.
            if (targetElement == null || attachedTargetElement == targetElement)
            {
                return;
            }

            attachedTargetElement = targetElement;
            attachedTargetElement.MouseEnter += new MouseEventHandler(TargetElement_MouseEnter);
            attachedTargetElement.MouseLeave += new MouseEventHandler(TargetElement_MouseLeave);
        }

        private void DetachTargetElement()
        {
            if (attachedTargetElement == null)
            {
                return;
            }

            // Removing with new delegate instances works because delegates compare equal when
            // target and method match.
            attachedTargetElement.MouseEnter -= new MouseEventHandler(TargetElement_MouseEnter);
            attachedTargetElement.MouseLeave -= new MouseEventHandler(TargetElement_MouseLeave);
            attachedTargetElement = null;
        }

        private void TargetElement_MouseEnter(object sender, MouseEventArgs e)
        {
            isMouseOverTarget = true;
            // Cancels a close scheduled by a recent leave, so moving back onto the target within
            // 200 ms keeps the popup open.
            closeTimer.Stop();
            OpenPopup();
        }

        private void TargetElement_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseOverTarget = false;
            // Closing waits for the timer so the mouse can cross from the target into the popup
            // without the popup vanishing.
            ScheduleClose();
        }

        private void PopupContent_MouseEnter(object sender, MouseEventArgs e)
        {
            isMouseOverPopup = true;
            // Entering the popup cancels the close scheduled when the mouse left the target.
            closeTimer.Stop();
        }

        private void PopupContent_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isMouseOverPopup = true;
            // A press inside the content also marks the mouse as over the popup and cancels any
            // pending close.
            closeTimer.Stop();
        }

        private void PopupContent_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the popup closes it at once with no delay; returning to the target reopens
            // it through TargetElement_MouseEnter.
            isMouseOverPopup = false;
            ClosePopup();
        }

        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            // The close is queued on the dispatcher, so it runs after the current click handling
            // finishes rather than during it.
            Dispatcher.BeginInvoke(
                new System.Action(ClosePopup));
        }

        private void CloseTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes each scheduled close fire only once.
            closeTimer.Stop();

            if (isMouseOverTarget || isMouseOverPopup)
            {
                return;
            }

            ClosePopup();
        }

        private void OpenPopup()
        {
            // All three checks are needed; IsValidImagePath looks at the disk on every call, so a
            // file deleted since the last check blocks opening.
            if (!IsPopupEnabled || TargetElement == null || !IsValidImagePath(ImagePath))
            {
                return;
            }

            PART_Popup.IsOpen = true;
        }

        private static bool IsValidImagePath(object parameter)
        {
            // File.Exists returns false rather than throwing for a malformed or inaccessible path,
            // and a non-string value such as a Uri fails the type test.
            return parameter is string imagePath
                && !string.IsNullOrEmpty(imagePath)
                && File.Exists(imagePath);
        }

        private void ScheduleClose()
        {
            // Stop then Start restarts the full 200 ms interval, so repeated leaves each get the
            // whole delay.
            closeTimer.Stop();
            closeTimer.Start();
        }

        private void ClosePopup()
        {
            // Stopping the timer keeps a pending tick from acting after an explicit close.
            closeTimer.Stop();
            PART_Popup.IsOpen = false;
        }

        private void RefreshPopupImageSource()
        {
            // A non-string ImagePath becomes null here; txtImagePath shows the raw path whether or
            // not the file exists.
            string imagePath = ImagePath as string;
            BitmapImage bitmapImage = BitmapImageHelper.GetBitmapImage(imagePath);
            SetValue(PopupImageSourcePropertyKey, bitmapImage);
            txtImagePath.Text = imagePath;
        }
    }
}
