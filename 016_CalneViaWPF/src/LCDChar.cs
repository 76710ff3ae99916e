/*
 * Shows a single digit in segment style. Value holds the whole number string, which every cell
 * shares, and CharPosition picks which digit this cell displays, counting from the right and
 * ignoring dots. A change to either property goes through UpdateUI(string, int). That method picks
 * the character and decides whether the Dot element is visible. It hands the character to
 * UpdateUI(char), which shows only the layoutroot children mapped to that character in numUIs.
 * numUIs is filled in userControl_Initialized, and every redraw depends on its ' ' entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace CalneVia.WPF
{
    public partial class LCDChar : UserControl
    {
        /// <summary>
        /// Defaults to an empty string; each change triggers a redraw through
        /// NumberPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
                                                              typeof(string),
                                                              typeof(LCDChar),
                                                              new PropertyMetadata(string.Empty, NumberPropertyChanged));

        /// <summary>
        /// Defaults to -1, which UpdateUI treats as position 0, the rightmost digit.
        /// </summary>
        public static readonly DependencyProperty CharPositionProperty = DependencyProperty.Register("CharPosition",
                                                              typeof(int),
                                                              typeof(LCDChar),
                                                              new PropertyMetadata(-1, CharPositionChanged));


        public LCDChar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 数值变化事件回调
        /// </summary>
        /// <param name="d">控件</param>
        /// <param name="e"></param>
        private static void NumberPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Comparing the string forms means a change between null and "" counts as no change,
            // because Convert.ToString turns null into an empty string.
            var newValue = Convert.ToString(e.NewValue);
            var oldValue = Convert.ToString(e.OldValue);

            if (newValue != oldValue)
            {
                var converter = (LCDChar)d;

                // Redraws with the new value and the control's current CharPosition.
                converter.UpdateUI_Value(newValue);
            }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int CharPosition
        {
            get { return (int)GetValue(CharPositionProperty); }
            set { SetValue(CharPositionProperty, value); }
        }


        /// <summary>
        /// 位置变化事件回调
        /// </summary>
        /// <param name="d">控件</param>
        /// <param name="e"></param>
        private static void CharPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (int)e.NewValue;
            var oldValue = (int)e.OldValue;

            if (newValue != oldValue)
            {
                var converter = (LCDChar)d;

                // Redraws with the new position and the control's current Value.
                converter.UpdateUI_CharPosition(newValue);
            }
        }

        private void UpdateUI_Value(string newValue)
        {
            UpdateUI(newValue, CharPosition);
        }

        private void UpdateUI_CharPosition(int newCharPosition)
        {
            UpdateUI(Value, newCharPosition);
        }

        /// <summary>
        /// 数值、最后位置变化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="charPosition"></param>
        private void UpdateUI(string value, int charPosition)
        {
            var position = charPosition;
            // A negative position is treated as the rightmost digit.
            if (position < 0) position = 0;

            var value_ = value;

            string indicatedValue_ = string.Empty;

            // A null value becomes empty, so the character is a blank and the dot pass below adds
            // nothing.
            if (value_ == null) value_ = string.Empty;
            else indicatedValue_ = value_.Replace(".", string.Empty);

            // Example: "12.5" becomes "125", and position 1 reads index 1, which is '2'. A
            // position at or past the digit count shows a blank.
            if(position >= indicatedValue_.Length || indicatedValue_.Length == 0)
                UpdateUI(' ');
            else UpdateUI(indicatedValue_[indicatedValue_.Length - position - 1]);

            // Builds two entries for each digit, walking from the right. The first entry of each
            // pair is '.' when that digit carries a decimal point. Consuming a dot together with
            // the digit before it keeps every pair aligned with one digit.
            var dotValue = new List<char>(value_.Length * 2);
            for (int i = value_.Length - 1; i >= 0; )
            {
                // The last character is handled on its own. If it is a dot after a digit, that
                // digit gets the dot, and both characters are consumed.
                if (i == value_.Length - 1)
                {
                    if (i - 1 >= 0)
                    {
                        if (value_[i] == '.')
                        {
                            if (value_[i - 1] != '.')
                            {
                                dotValue.Add('.');
                                dotValue.Add(' ');
                                i -= 2;
                            }
                            else
                            {
                                // Two dots at the end: the last dot is consumed alone without
                                // marking anything, and the earlier dot is handled on the next
                                // pass.
                                dotValue.Add(' ');
                                dotValue.Add(' ');
                                i--;
                            }
                        }
                        else
                        {
                            // A final digit, or a string of one character, carries no dot.
                            dotValue.Add(' ');
                            dotValue.Add(' ');
                            i--;
                        }
                    }
                    else
                    {
                        dotValue.Add(' ');
                        dotValue.Add(' ');
                        i--;
                    }
                }
                else
                {
                    // A dot inside the string marks the digit to its left. Stepping back by two
                    // skips that digit, because its pair has just been written.
                    if (value_[i] == '.')
                    {
                        if (i - 1 >= 0 && value_[i - 1] != '.')
                        {
                            dotValue.Add('.');
                            dotValue.Add(' ');
                            i -= 2;
                        }
                        else
                        {
                            dotValue.Add('.');
                            dotValue.Add(' ');
                            i -= 2;
                        }
                    }
                    else
                    {
                        // A digit not followed by a dot carries none.
                        dotValue.Add(' ');
                        dotValue.Add(' ');
                        i--;
                    }
                }
            }

            // Reads the first entry of this digit's pair. For "12.5" the list is [' ',' ','.','
            // ',' ',' '], so position 1 (the '2') lands on index 2, '.', and the dot is shown.
            var dotIndex = position * 2;
            // Positions past the digits, such as the unused left cells of a short number, hide the
            // dot.
            if (dotIndex >= dotValue.Count || dotIndex < 0)
                Dot.Visibility = Visibility.Hidden;
            else
            {
                var isDotChar = dotValue[dotIndex];
                Dot.Visibility = isDotChar == '.' ? Visibility.Visible : Visibility.Hidden;
            }
        }

        //数字UI映射字典
        Dictionary<char, UIElement[]> numUIs = new Dictionary<char, UIElement[]>();

        /// <summary>
        /// Shows exactly the elements listed for the character and hides every other child of
        /// layoutroot. The caller sets Dot afterwards, so Dot's final visibility comes from that
        /// later assignment.
        /// </summary>
        private void UpdateUI(char newValue)
        {
            var value = newValue;
            // Any character without an entry, such as a letter or '+', falls back to the ' '
            // entry, which hides every element.
            if (numUIs.ContainsKey(value))
            {
                foreach (UIElement ui in layoutroot.Children)
                {
                    if (numUIs[value].Contains(ui)) ui.Visibility = Visibility.Visible;
                    else ui.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                foreach (UIElement ui in layoutroot.Children)
                {
                    if (numUIs[' '].Contains(ui)) ui.Visibility = Visibility.Visible;
                    else ui.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// UpdateUI(char) reads numUIs[' '], so this table must be filled before any Value or
        /// CharPosition change triggers a redraw.
        /// </summary>
        private void userControl_Initialized(object sender, EventArgs e)
        {
            // The blank entry lists no elements, so showing it hides every child.
            numUIs.Add(' ', new UIElement[] { });
            //配置负号
            numUIs.Add('-', new UIElement[] { M, M_L_C, M_R_C });
            //配置数字0
            numUIs.Add('0', new UIElement[] { 
                L_T, L_T_C, L_T_C1, 
                L_B, L_B_C, L_B_C1,
                T, T_L_C, T_R_C,
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
                B, B_L_C, B_R_C
            });
            //配置数字1
            numUIs.Add('1', new UIElement[] { 
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
            });
            //配置数字2
            numUIs.Add('2', new UIElement[] { 
                L_B, L_B_C, L_B_C1, 
                T, T_L_C, T_R_C,
                R_T, R_T_C, R_T_C1,
                B, B_L_C, B_R_C,
                M, M_L_C, M_R_C
            });
            //配置数字3
            numUIs.Add('3', new UIElement[] { 
                T, T_L_C, T_R_C,
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
                B, B_L_C, B_R_C,
                M, M_L_C, M_R_C
            });
            //配置数字4
            numUIs.Add('4', new UIElement[] { 
                L_T, L_T_C, L_T_C1, 
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
                M, M_L_C, M_R_C
            });
            //配置数字5
            numUIs.Add('5', new UIElement[] { 
                L_T, L_T_C, L_T_C1, 
                T, T_L_C, T_R_C,
                R_B, R_B_C, R_B_C1,
                B, B_L_C, B_R_C,
                M, M_L_C, M_R_C
            });
            //配置数字6
            numUIs.Add('6', new UIElement[] { 
                L_T, L_T_C, L_T_C1, 
                L_B, L_B_C, L_B_C1,
                T, T_L_C, T_R_C,
                R_B, R_B_C, R_B_C1,
                B, B_L_C, B_R_C,
                M, M_L_C, M_R_C
            });
            //配置数字7
            numUIs.Add('7', new UIElement[] { 
                T, T_L_C, T_R_C,
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
            });
            //配置数字8
            numUIs.Add('8', new UIElement[] { 
                L_T, L_T_C, L_T_C1, 
                L_B, L_B_C, L_B_C1,
                T, T_L_C, T_R_C,
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
                B, B_L_C, B_R_C,
                M, M_L_C, M_R_C
            });
            //配置数字9
            numUIs.Add('9', new UIElement[] { 
                L_T, L_T_C, L_T_C1, 
                T, T_L_C, T_R_C,
                R_T, R_T_C, R_T_C1,
                R_B, R_B_C, R_B_C1,
                B, B_L_C, B_R_C,
                M, M_L_C, M_R_C
            });
        }
    }
}
