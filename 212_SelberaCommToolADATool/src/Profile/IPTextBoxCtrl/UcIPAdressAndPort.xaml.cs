/*
 * Backs a WPF user control that edits an IPv4 address as four octet boxes plus a port box, exposed
 * as five string dependency properties. Each property's change callback writes its value into the
 * matching box. The TextChanged handlers clean the text and write it back, so values set from code
 * and values typed by the user stay in step. The key handlers let only digits, Backspace, Tab and,
 * for octets, the period through, and the preview handlers take over Ctrl+V and Backspace.
 * Validation keeps each octet in 0–255 and the port in 0–65535, and an octet box passes focus on
 * once no further digit could fit.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Selbera.CommTool.ADATool.Profile.IPTextBoxCtrl
{
    /// <summary>
    /// UcIPAdressAndPort.xaml 的交互逻辑
    /// </summary>
    public partial class ucIPAdressAndPort : UserControl
    {
        public ucIPAdressAndPort()
        {
            // Builds the named boxes from the markup; the change callbacks and handlers below all
            // write to them.
            InitializeComponent();
        }

        /// <summary>
        /// Each of the five properties defaults to an empty string and registers a change callback.
        /// WPF calls it only when the stored value actually differs, so writing the same checked
        /// text back from a TextChanged handler stops there instead of looping.
        /// </summary>
        public static readonly DependencyProperty IP1Property =
         DependencyProperty.Register(
                // 依赖属性名
                "IP1",
                // 依赖属性类型
                typeof(string),
                // 依赖属性拥有者
                typeof(ucIPAdressAndPort),
                // 依赖属性元数据
                new PropertyMetadata(string.Empty, OnIP1Changed));
        public string IP1
        {
            set { SetValue(IP1Property, value); }
            get { return (string)GetValue(IP1Property); }
        }
        // IP1属性值改变时
        private static void OnIP1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Copies the new value into the box, where the box's TextChanged handler checks it; a
            // value such as "300" therefore ends up cleared, and the property with it.
            ucIPAdressAndPort ip = (ucIPAdressAndPort)d;
            string newValue = (string)e.NewValue;
            ip.txtIP1.Text = newValue;
        }

        public static readonly DependencyProperty IP2Property =
          DependencyProperty.Register(
                 // 依赖属性名
                 "IP2",
                 // 依赖属性类型
                 typeof(string),
                 // 依赖属性拥有者
                 typeof(ucIPAdressAndPort),
                 // 依赖属性元数据
                 new PropertyMetadata(string.Empty, OnIP2Changed));
        public string IP2
        {
            set { SetValue(IP2Property, value); }
            get { return (string)GetValue(IP2Property); }
        }
        // IP2属性值改变时
        private static void OnIP2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAdressAndPort ip = (ucIPAdressAndPort)d;
            string newValue = (string)e.NewValue;
            ip.txtIP2.Text = newValue;
        }

        public static readonly DependencyProperty IP3Property =
       DependencyProperty.Register(
              // 依赖属性名
              "IP3",
              // 依赖属性类型
              typeof(string),
              // 依赖属性拥有者
              typeof(ucIPAdressAndPort),
              // 依赖属性元数据
              new PropertyMetadata(string.Empty, OnIP3Changed));
        public string IP3
        {
            set { SetValue(IP3Property, value); }
            get { return (string)GetValue(IP3Property); }
        }
        // IP3属性值改变时
        private static void OnIP3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAdressAndPort ip = (ucIPAdressAndPort)d;
            string newValue = (string)e.NewValue;
            ip.txtIP3.Text = newValue;
        }

        public static readonly DependencyProperty IP4Property =
         DependencyProperty.Register(
                // 依赖属性名
                "IP4",
                // 依赖属性类型
                typeof(string),
                // 依赖属性拥有者
                typeof(ucIPAdressAndPort),
                // 依赖属性元数据
                new PropertyMetadata(string.Empty, OnIP4Changed));
        public string IP4
        {
            set { SetValue(IP4Property, value); }
            get { return (string)GetValue(IP4Property); }
        }
        // IP4属性值改变时
        private static void OnIP4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAdressAndPort ip = (ucIPAdressAndPort)d;
            string newValue = (string)e.NewValue;
            ip.txtIP4.Text = newValue;
        }
        
        /// <summary>
        /// Same pattern as the octets, paired with txtPort and checked by PortTextChanged.
        /// </summary>
        public static readonly DependencyProperty PortProperty =
         DependencyProperty.Register(
                // 依赖属性名
                "Port",
                // 依赖属性类型
                typeof(string),
                // 依赖属性拥有者
                typeof(ucIPAdressAndPort),
                // 依赖属性元数据
                new PropertyMetadata(string.Empty, OnPortChanged));
        public string Port
        {
            set { SetValue(PortProperty, value); }
            get { return (string)GetValue(PortProperty); }
        }

        private static void OnPortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAdressAndPort ip = (ucIPAdressAndPort)d;
            string newValue = (string)e.NewValue;
            ip.txtPort.Text = newValue;
        }

        #region IP Operation
        /// <summary>
        /// Filters keys for an octet box. Tab is left alone for focus movement, a period jumps to
        /// the next box instead of being typed, and any key other than a top-row or keypad digit or
        /// Backspace is swallowed.
        /// </summary>
        public void IPKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                return;
            }

            TextBox tb = sender as TextBox;
            //judge the oempriod
            if (e.Key == Key.OemPeriod)
            {
                e.Handled = true;
                SetNextFocus(tb);
                return;
            }

            if (!(e.Key >= Key.D0 && e.Key <= Key.D9 ||
                e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ||
                e.Key == Key.Back))
            {
                e.Handled = true;
            }
            else
            {
                // A full box takes no more keys unless some text is selected, because the typed
                // digit would then replace the selection; "192" with nothing selected rejects
                // another digit.
                if (tb.Text.Length == 3  && tb.SelectedText.Length == 0)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region Port Operation

        /// <summary>
        /// Same filter for the port box, without the period rule and with a five-character limit,
        /// the most digits 65535 needs.
        /// </summary>
        public void PortKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                return;
            }

            TextBox tb = sender as TextBox;

            if (!(e.Key >= Key.D0 && e.Key <= Key.D9 ||
                e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ||
                e.Key == Key.Back))
            {
                e.Handled = true;
            }
            else
            {
                if (tb.Text.Length == 5 && tb.SelectedText.Length == 0)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Chooses the property by the box's Name; a box with any other name leaves every property
        /// unchanged.
        /// </summary>
        private void UpdateIPProperty(TextBox tb)
        {
            if (tb.Name == "txtIP1")
                IP1 = tb.Text;
            else if (tb.Name == "txtIP2")
                IP2 = tb.Text;
            else if (tb.Name == "txtIP3")
                IP3 = tb.Text;
            else if (tb.Name == "txtIP4")
                IP4 = tb.Text;
        }

        /// <summary>
        /// Runs after every change to an octet box, including changes made by this method itself,
        /// since assigning tb.Text raises TextChanged again.
        /// </summary>
        private void IPTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // An emptied box still clears its property before leaving.
            if (tb.Text.Length == 0)
            {
                UpdateIPProperty(tb);
                return;
            }
            //判断是否为合法的数字
            string inputStr = RemoveFirstZero(tb);
            // After leading zeros are dropped ("007" becomes "7"), the text must be 1 to 3 digits
            // and at most 255; "256" or "1a" clears the whole box rather than keeping part of it.
            if (CheckIntegerNumber(inputStr, 3) == true)
            {
                if (int.Parse(inputStr) <= 255)
                {
                    tb.Text = inputStr;
                }
                else
                {
                    tb.Text = string.Empty;
                }
            }
            else
            {
                tb.Text = string.Empty;
            }

            // The bound property takes the text once it has been checked.
            UpdateIPProperty(tb);

            // Auto-advance only: focus moves on when the octet is full, as SetNextFocus decides.
            SetNextFocus(tb, false);

            
        }
        /// <summary>
        /// Port counterpart of IPTextChanged, writing Port directly instead of going through
        /// UpdateIPProperty.
        /// </summary>
        private void PortTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb.Text.Length == 0)
            {
                Port = string.Empty;
                return;
            }
            //判断是否为合法的数字
            string inputStr = RemoveFirstZero(tb);
            if (CheckIntegerNumber(inputStr, 5) == true)
            {
                if (int.Parse(inputStr) <= 65535)
                    tb.Text = inputStr;
                else
                {
                    // An over-range port is cut to its first four digits with the caret at the
                    // end, so "65536" becomes "6553" and the last digit can be retyped.
                    tb.Text = inputStr.Substring(0, 4);
                    tb.Select(tb.Text.Length, 0);
                }
            }
            else
            {
                tb.Text = string.Empty;
            }
            Port = tb.Text;
        }

        #region IP Cmd Operation
        /// <summary>
        /// Intercepts paste and Backspace in an octet box before the text box acts on them.
        /// </summary>
        public void IPPreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (e.Key == Key.V && Keyboard.IsKeyDown(Key.LeftCtrl))//判断是否为Ctrl + V
            {
                string strClipboard = string.Empty;
                if (Clipboard.ContainsText())//如果剪切板里有文本内容
                {
                    strClipboard = Clipboard.GetText();
                    if (IsIPString(strClipboard))
                    {
                        string[] strSplit = strClipboard.Split('.');
                        if (strSplit.Length != 4)
                            return;
                        txtIP1.Text = strSplit[0];
                        txtIP2.Text = strSplit[1];
                        txtIP3.Text = strSplit[2];
                        txtIP4.Text = strSplit[3];
                        
                        txtPort.Select(tb.Text.Length, 0);
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }

                }
            }

            // Backspace is always handled here. It removes the selection, or else the character before
            // the caret, and clears the box when everything is selected. On an empty box it steps
            // back to the previous octet, except in the first box.
            if (e.Key == Key.Back)
            {
                if (string.IsNullOrEmpty(tb.Text)) 
                        if(tb.Name == "txtIP1"){}
                        else{tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));}
                    
                else
                {
                    //Note: if the selectText.length = tb.Text.length just clear the content
                    if (tb.SelectionLength == tb.Text.Length)
                    {
                        tb.Text = string.Empty;
                        tb.Select(tb.Text.Length, 0);
                    }
                    else
                    {
                        // Assigning Text re-runs IPTextChanged, which may shorten or clear the
                        // text, so the caret is clamped to the new length. Example: "123" with the
                        // caret at 2 and no selection removes index 1, giving "13" with the caret
                        // at 1.
                        int start = tb.SelectionStart;
                        if (tb.SelectionLength > 0)
                        {
                            tb.Text = tb.Text.Remove(start, tb.SelectionLength);
                            tb.Select(Math.Min(start, tb.Text.Length), 0);
                        }
                        else if (start > 0)
                        {
                            tb.Text = tb.Text.Remove(start - 1, 1);
                            tb.Select(Math.Min(start - 1, tb.Text.Length), 0);
                        }
                    }
                }

                e.Handled = true;
            }
        }
        #endregion

        #region Port Cmd Operation
        /// <summary>
        /// Port counterpart of IPPreviewKeyDown. A pasted value must parse as an integer in
        /// 0–65535, such as "8080"; anything else is swallowed.
        /// </summary>
        public void PortPreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (e.Key == Key.V && Keyboard.IsKeyDown(Key.LeftCtrl))//判断是否为Ctrl + V
            {
                string strClipboard = string.Empty;
                int port = 0;
                if (Clipboard.ContainsText())//如果剪切板里有文本内容
                {
                    strClipboard = Clipboard.GetText();
                    if (int.TryParse(strClipboard, out port) == true)
                    {
                        if (port >= 0 && port <= 65535)
                        {
                            txtPort.Text = strClipboard;
                            txtPort.Select(tb.Text.Length, 0);
                            e.Handled = true;
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }

            }

            if (e.Key == Key.Back)
            {
                // Unlike the octet boxes, an empty port box always steps back to the previous
                // focusable element on Backspace.
                if (string.IsNullOrEmpty(tb.Text))
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                else
                {
                    //Note: if the selectText.length = tb.Text.length just clear the content
                    if (tb.SelectionLength == tb.Text.Length)
                    {
                        tb.Text = string.Empty;
                        tb.Select(tb.Text.Length, 0);
                    }
                    else
                    {
                        int start = tb.SelectionStart;
                        if (tb.SelectionLength > 0)
                        {
                            tb.Text = tb.Text.Remove(start, tb.SelectionLength);
                            tb.Select(Math.Min(start, tb.Text.Length), 0);
                        }
                        else if (start > 0)
                        {
                            tb.Text = tb.Text.Remove(start - 1, 1);
                            tb.Select(Math.Min(start - 1, tb.Text.Length), 0);
                        }
                    }
                }

                e.Handled = true;
            }
        }
        #endregion


        /// <summary>
        /// Returns true only for a non-blank string of at most length characters, each an ASCII
        /// digit '0'–'9'. The numeric range is left to callers, so ("999", 3) passes while ("1234",
        /// 3) and ("-1", 3) fail.
        /// </summary>
        private bool CheckIntegerNumber(string strNumber, int length)
        {
            if (string.IsNullOrWhiteSpace(strNumber))
                return false;
            if (strNumber.Length > length) //判断输入的字符串长度
                return false;
            foreach (char item in strNumber)
            {
                if (item < '0' || item > '9')
                    return false;
            }
            return true;
        }

        #region 

        /// <summary>
        /// 当在IP或端口第一位输入0时，删除0
        /// </summary>
        private string RemoveFirstZero(TextBox tb)
        {
            // Trims the box and strips leading zeros, writes the result back into the box (which
            // raises TextChanged again) and returns it. A lone zero is kept: "0" stays "0" and
            // "000" shrinks to "0". Blank text returns empty without touching the box.
            if (string.IsNullOrWhiteSpace(tb.Text))
            {
                return string.Empty;
            }
            else
            {
                tb.Text = tb.Text.Trim();
                while (true)
                {
                    if (tb.Text.Length > 1 && tb.Text[0] == '0')
                    {
                        tb.Text = tb.Text.Substring(1, tb.Text.Length - 1);
                        tb.Select(tb.Text.Length, 0);
                    }
                    else if (tb.Text.Length == 1 && tb.Text == "0")
                    {
                        return "0";
                    }
                    else
                    {
                        break;
                    }
                }
                return tb.Text;
            }

        }




        /// <summary>
        /// 判断是否为合法的IP地址
        /// </summary>
        /// <param name="iPString">IP地址字符串，存在*或者范围则不合法</param>
        /// <returns></returns>
        public bool IsIPString(string iPString)
        {
            if (string.IsNullOrWhiteSpace(iPString))
            {
                return false;
            }
            else
            {
                string[] strSplit = iPString.Split('.');
                if (strSplit.Length != 4)
                    return false;
                foreach (string item in strSplit)
                {

                    if (CheckIntegerNumber(item, 3))
                    {
                        if (int.Parse(item) > 255)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion
        #region 用于设置TextBox的焦点
        /// <summary>
        /// IsForce moves focus unconditionally, as for the period key. Otherwise focus moves only
        /// when no further digit can fit: three digits, or two digits above 25, since any third
        /// digit after "26" gives at least 260. Callers pass text already checked as digits, so the
        /// int.Parse here never meets letters.
        /// </summary>
        private void SetNextFocus(TextBox tb, bool IsForce = true)
        {
            if (IsForce)
            {
                tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
            else
            {
                if (tb.Text.Length == 3 ||
                (tb.Text.Length == 2 && int.Parse(tb.Text.Substring(0,2)) > 25))
                    tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        #endregion
    }
}
