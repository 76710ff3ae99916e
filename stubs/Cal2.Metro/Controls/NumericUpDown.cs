// Stand-in for Cal2.Metro.Controls.NumericUpDown (a MahApps.Metro-style number box): a text box
// (template part PART_TextBox) holding a nullable number, with up/down buttons that step it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// A number entry box with step buttons.
    /// </summary>
    [TemplatePart(Name = PART_TextBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_NumericUp, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_NumericDown, Type = typeof(ButtonBase))]
    public class NumericUpDown : Control
    {
        private const string PART_TextBox = "PART_TextBox";
        private const string PART_NumericUp = "PART_NumericUp";
        private const string PART_NumericDown = "PART_NumericDown";

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<double?>), typeof(NumericUpDown));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private const double StepSize = 1d;

        private TextBox _textBox;

        static NumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        /// <summary>
        /// Raised when Value changes, with the old and the new value.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<double?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// The number shown; null while the box is empty.
        /// </summary>
        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            if (_textBox != null)
            {
                _textBox.LostFocus -= TextBox_LostFocus;
                _textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }
            base.OnApplyTemplate();

            _textBox = GetTemplateChild(PART_TextBox) as TextBox;
            if (_textBox != null)
            {
                _textBox.LostFocus += TextBox_LostFocus;
                _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                ShowValue();
            }
            var up = GetTemplateChild(PART_NumericUp) as ButtonBase;
            if (up != null)
                up.Click += (s, e) => Step(StepSize);
            var down = GetTemplateChild(PART_NumericDown) as ButtonBase;
            if (down != null)
                down.Click += (s, e) => Step(-StepSize);
        }

        private void Step(double delta)
        {
            CommitText();
            Value = (Value ?? 0d) + delta;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    Step(StepSize);
                    e.Handled = true;
                    break;
                case Key.Down:
                    Step(-StepSize);
                    e.Handled = true;
                    break;
                case Key.Enter:
                    CommitText();
                    break;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CommitText();
        }

        /// <summary>
        /// Takes the typed text as the new value; text that is no number puts the old value back.
        /// </summary>
        private void CommitText()
        {
            if (_textBox == null)
                return;
            string text = _textBox.Text == null ? string.Empty : _textBox.Text.Trim();
            double parsed;
            if (text.Length == 0)
            {
                Value = null;
            }
            else if (double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out parsed))
            {
                Value = parsed;
            }
            ShowValue();
        }

        private void ShowValue()
        {
            if (_textBox == null)
                return;
            double? value = Value;
            _textBox.Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var nud = (NumericUpDown)d;
            nud.ShowValue();
            var args = new RoutedPropertyChangedEventArgs<double?>((double?)e.OldValue, (double?)e.NewValue, ValueChangedEvent);
            nud.RaiseEvent(args);
        }
    }
}
