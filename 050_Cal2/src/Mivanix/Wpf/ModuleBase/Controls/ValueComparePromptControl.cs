/*
 * Wraps target content and, when IsDifferent is true, shows a popup with a recognized value and
 * replace buttons while the pointer is over the prompt area. Entering the area stops the close
 * timer and opens the popup. Leaving it restarts the timer, and on Tick the popup closes only if
 * the pointer is over neither TargetBorder nor the popup, so the user can move into the popup
 * within CloseDelay milliseconds. Setting IsDifferent to false or clicking either button closes
 * the popup at once. The title comes from a DataContext binding with a resource fallback.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Cal2.Wpf.ModuleBase.Controls
{
    [ContentProperty("TargetContent")]
    public partial class ValueComparePromptControl : UserControl
    {
        /// <summary>
        /// A single-shot close countdown: every Tick stops it, and only MouseLeave starts it. Its
        /// Interval follows CloseDelay.
        /// </summary>
        private readonly DispatcherTimer closeTimer;

        /// <summary>
        /// TargetContent is the ContentProperty, so child XAML placed inside the control sets it.
        /// </summary>
        public static readonly DependencyProperty TargetContentProperty = DependencyProperty.Register("TargetContent", typeof(object), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty TargetContentTemplateProperty = DependencyProperty.Register("TargetContentTemplate", typeof(DataTemplate), typeof(ValueComparePromptControl), new PropertyMetadata(null));

        /// <summary>
        /// Only a change to false has an effect here. Becoming true opens nothing until the pointer
        /// next enters the prompt area.
        /// </summary>
        public static readonly DependencyProperty IsDifferentProperty = DependencyProperty.Register(
            "IsDifferent",
            typeof(bool),
            typeof(ValueComparePromptControl),
            new PropertyMetadata(false, OnIsDifferentChanged));

        /// <summary>
        /// RecognizedValue and its template are plain values with no change callback, so changing
        /// them neither opens nor closes the popup.
        /// </summary>
        public static readonly DependencyProperty RecognizedValueProperty = DependencyProperty.Register("RecognizedValue", typeof(object), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty RecognizedValueTemplateProperty = DependencyProperty.Register("RecognizedValueTemplate", typeof(DataTemplate), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty SourceValueTitleProperty = DependencyProperty.Register("SourceValueTitle", typeof(object), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ReplaceCommandProperty = DependencyProperty.Register("ReplaceCommand", typeof(ICommand), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ReplaceAllCommandProperty = DependencyProperty.Register("ReplaceAllCommand", typeof(ICommand), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ReplaceCommandParameterProperty = DependencyProperty.Register("ReplaceCommandParameter", typeof(object), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ReplaceAllCommandParameterProperty = DependencyProperty.Register("ReplaceAllCommandParameter", typeof(object), typeof(ValueComparePromptControl), new PropertyMetadata(null));
        public static readonly DependencyProperty IsShowReplaceAllButtonProperty = DependencyProperty.Register(
            "IsShowReplaceAllButton",
            typeof(bool),
            typeof(ValueComparePromptControl),
            new PropertyMetadata(true));
        /// <summary>
        /// The delay in milliseconds between the pointer leaving the prompt area and the close
        /// check. The default of 200 gives a 200 ms timer, and each change resets the interval
        /// through OnCloseDelayChanged.
        /// </summary>
        public static readonly DependencyProperty CloseDelayProperty = DependencyProperty.Register(
            "CloseDelay",
            typeof(int),
            typeof(ValueComparePromptControl),
            new PropertyMetadata(200, OnCloseDelayChanged));
        /// <summary>
        /// Placement defaults to Right, the horizontal offset to -1 and the vertical offset to 0.
        /// None of these has a change callback in this class.
        /// </summary>
        public static readonly DependencyProperty PopupPlacementProperty = DependencyProperty.Register(
            "PopupPlacement",
            typeof(PlacementMode),
            typeof(ValueComparePromptControl),
            new PropertyMetadata(PlacementMode.Right));
        public static readonly DependencyProperty PopupHorizontalOffsetProperty = DependencyProperty.Register("PopupHorizontalOffset", typeof(double), typeof(ValueComparePromptControl), new PropertyMetadata(-1d));
        public static readonly DependencyProperty PopupVerticalOffsetProperty = DependencyProperty.Register(
            "PopupVerticalOffset",
            typeof(double),
            typeof(ValueComparePromptControl),
            new PropertyMetadata(0d));
        public static readonly DependencyProperty PromptBorderThicknessProperty = DependencyProperty.Register(
            "PromptBorderThickness",
            typeof(Thickness),
            typeof(ValueComparePromptControl),
            new PropertyMetadata(new Thickness(1)));

        public ValueComparePromptControl()
        {
            this.InitializeComponent();
            this.BindSourceValueTitle();
            this.closeTimer = new DispatcherTimer();
            this.closeTimer.Tick += this.CloseTimer_Tick;
            // ResetCloseTimerInterval dereferences closeTimer, so it must run after the timer is
            // created and its Tick handler attached. With the default CloseDelay the interval
            // becomes 200 ms.
            this.ResetCloseTimerInterval();
        }

        public object TargetContent
        {
            get
            {
                return this.GetValue(TargetContentProperty);
            }
            set
            {
                this.SetValue(TargetContentProperty, value);
            }
        }

        public DataTemplate TargetContentTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(TargetContentTemplateProperty);
            }
            set
            {
                this.SetValue(TargetContentTemplateProperty, value);
            }
        }

        public bool IsDifferent
        {
            get
            {
                return (bool)this.GetValue(IsDifferentProperty);
            }
            set
            {
                this.SetValue(IsDifferentProperty, value);
            }
        }

        public object RecognizedValue
        {
            get
            {
                return this.GetValue(RecognizedValueProperty);
            }
            set
            {
                this.SetValue(RecognizedValueProperty, value);
            }
        }

        public DataTemplate RecognizedValueTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(RecognizedValueTemplateProperty);
            }
            set
            {
                this.SetValue(RecognizedValueTemplateProperty, value);
            }
        }

        public object SourceValueTitle
        {
            get
            {
                return this.GetValue(SourceValueTitleProperty);
            }
            set
            {
                this.SetValue(SourceValueTitleProperty, value);
            }
        }

        public ICommand ReplaceCommand
        {
            get
            {
                return (ICommand)this.GetValue(ReplaceCommandProperty);
            }
            set
            {
                this.SetValue(ReplaceCommandProperty, value);
            }
        }

        public ICommand ReplaceAllCommand
        {
            get
            {
                return (ICommand)this.GetValue(ReplaceAllCommandProperty);
            }
            set
            {
                this.SetValue(ReplaceAllCommandProperty, value);
            }
        }

        public object ReplaceCommandParameter
        {
            get
            {
                return this.GetValue(ReplaceCommandParameterProperty);
            }
            set
            {
                this.SetValue(ReplaceCommandParameterProperty, value);
            }
        }

        public object ReplaceAllCommandParameter
        {
            get
            {
                return this.GetValue(ReplaceAllCommandParameterProperty);
            }
            set
            {
                this.SetValue(ReplaceAllCommandParameterProperty, value);
            }
        }

        public bool IsShowReplaceAllButton
        {
            get
            {
                return (bool)this.GetValue(IsShowReplaceAllButtonProperty);
            }
            set
            {
                this.SetValue(IsShowReplaceAllButtonProperty, value);
            }
        }

        public int CloseDelay
        {
            get
            {
                return (int)this.GetValue(CloseDelayProperty);
            }
            set
            {
                this.SetValue(CloseDelayProperty, value);
            }
        }

        public PlacementMode PopupPlacement
        {
            get
            {
                return (PlacementMode)this.GetValue(PopupPlacementProperty);
            }
            set
            {
                this.SetValue(PopupPlacementProperty, value);
            }
        }

        public double PopupHorizontalOffset
        {
            get
            {
                return (double)this.GetValue(PopupHorizontalOffsetProperty);
            }
            set
            {
                this.SetValue(PopupHorizontalOffsetProperty, value);
            }
        }

        public double PopupVerticalOffset
        {
            get
            {
                return (double)this.GetValue(PopupVerticalOffsetProperty);
            }
            set
            {
                this.SetValue(PopupVerticalOffsetProperty, value);
            }
        }

        public Thickness PromptBorderThickness
        {
            get
            {
                return (Thickness)this.GetValue(PromptBorderThicknessProperty);
            }
            set
            {
                this.SetValue(PromptBorderThicknessProperty, value);
            }
        }

        private static void OnIsDifferentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ValueComparePromptControl;
            // The as-cast skips other types, and e.NewValue carries the new bool. Only a switch to
            // false closes the popup, which also stops any pending countdown.
            if (control != null && !(bool)e.NewValue)
            {
                control.ClosePopup();
            }
        }

        private static void OnCloseDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ValueComparePromptControl;
            if (control != null)
            {
                // Keeps the timer's Interval in step with each new CloseDelay value.
                control.ResetCloseTimerInterval();
            }
        }

        private void PromptArea_MouseEnter(object sender, MouseEventArgs e)
        {
            // Stopping first cancels a countdown begun by an earlier leave, so re-entering within
            // the delay keeps the popup open. The popup opens only while IsDifferent is true.
            this.closeTimer.Stop();
            if (this.IsDifferent)
            {
                // This is the only place that opens the popup; every other path in this class
                // closes it.
                this.ValuePopup.IsOpen = true;
            }
        }

        private void PromptArea_MouseLeave(object sender, MouseEventArgs e)
        {
            // Stopping and then starting makes each leave restart the full delay instead of
            // leaving an earlier countdown running.
            this.closeTimer.Stop();
            this.closeTimer.Start();
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so the check runs once per leave.
            this.closeTimer.Stop();
            // The popup closes only when the pointer is over neither the target border nor the
            // popup. With the 200 ms default, moving from the area into the popup within 200 ms
            // keeps it open.
            if (!this.TargetBorder.IsMouseOver && !this.ValuePopup.IsMouseOver)
            {
                this.ClosePopup();
            }
        }

        private void ReplaceButton_Click(object sender, RoutedEventArgs e)
        {
            // This only closes the popup; the handler does not invoke ReplaceCommand itself.
            this.ClosePopup();
        }

        private void ReplaceAllButton_Click(object sender, RoutedEventArgs e)
        {
            // Likewise, this does not invoke ReplaceAllCommand.
            this.ClosePopup();
        }

        private void ClosePopup()
        {
            // Stopping the timer cancels any pending countdown, so no Tick follows an explicit
            // close.
            this.closeTimer.Stop();
            if (this.ValuePopup != null)
            {
                this.ValuePopup.IsOpen = false;
            }
        }

        private void ResetCloseTimerInterval()
        {
            // Negative delays are clamped to zero. A CloseDelay of -50 gives a 0 ms interval, so
            // the check runs at the next dispatcher turn, while 200 gives 200 ms.
            this.closeTimer.Interval = TimeSpan.FromMilliseconds(Math.Max(0, this.CloseDelay));
        }

        private void BindSourceValueTitle()
        {
            // TryFindResource searches this control's resource lookup chain and returns null when
            // the key is missing; in that case the literal string is used.
            object fallbackTitle = this.TryFindResource("LANG_AUTOMATICCOLLECTION_RECOGNITIONVALUE") ?? "识别结果：";
            // No Source is set, so the path resolves against the control's DataContext.
            // FallbackValue covers a DataContext without that property, and TargetNullValue covers
            // a property that yields null; both show the same title.
            var binding = new Binding("DutInfoReplaceSourceValueTitle")
            {
                FallbackValue = fallbackTitle,
                TargetNullValue = fallbackTitle
            };
            // The binding is set on this control's own SourceValueTitle, so assigning that
            // property locally later replaces the binding.
            this.SetBinding(SourceValueTitleProperty, binding);
        }
    }
}
