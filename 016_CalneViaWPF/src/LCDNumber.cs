/*
 * Builds a multi-digit display from the LCDChar cells in StackPanel1. At initialization, each
 * cell's Value is bound to this control's Number, and each cell's CharPosition is set so the
 * rightmost child is 0 and the numbers rise to the left. Every cell therefore receives the full
 * string and picks out its own digit and dot. Lenght decides how many of the rightmost cells stay
 * visible.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace CalneVia.WPF
{
    public partial class LCDNumber : UserControl
    {
        /// <summary>
        /// The default lights every cell: "8.8.8.8.8.8." has six digits, and each one is followed
        /// by a dot.
        /// </summary>
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register("Number",
                                                              typeof(string),
                                                              typeof(LCDNumber),
                                                              new PropertyMetadata("8.8.8.8.8.8."));

        /// <summary>
        /// Defaults to 7. The callback runs only when the value changes, so the cells keep their
        /// markup visibility until Lenght is set to something other than 7.
        /// </summary>
        public static readonly DependencyProperty LenghtProperty = DependencyProperty.Register("Lenght",
                                                          typeof(int),
                                                          typeof(LCDNumber),
                                                          new PropertyMetadata(7, DecimalPlacesPropertyChanged));

        public LCDNumber()
        {
            InitializeComponent();
        }

        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        private void userControl_Initialized(object sender, EventArgs e)
        {
            for (int i = StackPanel1.Children.Count - 1; i >= 0; i--)
            {
                var binding = new Binding("Number");
                binding.Source = this;
                // Every child of StackPanel1 is cast to LCDChar.
                var numberUI = (LCDChar)StackPanel1.Children[i];
                numberUI.SetBinding(LCDChar.ValueProperty, binding);
                // With seven children, i = 6 gets position 0 and i = 0 gets position 6.
                numberUI.CharPosition = StackPanel1.Children.Count -1 - i;
            }
        }

        public int Lenght
        {
            get { return (int)GetValue(LenghtProperty); }
            set { SetValue(LenghtProperty, value); }
        }

        /// <summary>
        /// 长度变化事件回调
        /// </summary>
        /// <param name="d">控件</param>
        /// <param name="e"></param>
        private static void DecimalPlacesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var converter = (LCDNumber)d;
            var newValue = (int)e.NewValue;

            // Keeps only the rightmost Lenght cells visible. With seven cells and Lenght 4, cells
            // 0–2 collapse because 4 + i < 7, and cells 3–6 stay visible. A Lenght of 0 or less
            // collapses all of them.
            for (int i = 0; i < converter.StackPanel1.Children.Count; i++)
            {
                converter.StackPanel1.Children[i].Visibility = Visibility.Collapsed;
                if ((newValue + i) < converter.StackPanel1.Children.Count)
                    converter.StackPanel1.Children[i].Visibility = Visibility.Collapsed;
                else converter.StackPanel1.Children[i].Visibility = Visibility.Visible;
            }
        }
    }
}
