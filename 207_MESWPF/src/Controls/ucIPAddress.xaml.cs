/*
 * Provides a WPF user control for editing an IPv4 address in four octet text boxes plus an
 * optional port box, and exposes the result as the IPandPort end point. Typed text first passes
 * the PreviewTextInput filters, which allow only digits and at most three characters per octet. It
 * then reaches the TextChanged handlers, which parse the boxes, write IP1–IP4, IP, Port and
 * IPandPort, and set IsIPAddressCorrect and IsPortCorrect. The change callbacks of those two flags
 * show or hide the error markers, swap the tooltips and combine both flags into
 * IsIPandPortCorrect. Setting IPandPort or IP from outside pushes the values back into the boxes,
 * and the key handlers move focus on arrows, Space, Delete, Backspace and period.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MES.WPF.Controls
{
    // ucIPAddress.xaml 的交互逻辑
    public partial class ucIPAddress : UserControl
    {
        /// <summary>
        /// Tooltip for the four octet boxes while the address is valid; OnIsIPAddressCorrect swaps
        /// it for IPErrorMessage when the address turns invalid.
        /// </summary>
        private const string IPTOOLTIP = "0~255";
        /// <summary>
        /// Tooltip for the port box while the port is valid; OnIsPortCorrect swaps it for
        /// PortErrorMessage when the port turns invalid.
        /// </summary>
        private const string PORTTOOLTIP = "0~65536";

        #region IPEndPoint
        /// <summary>
        /// Bound end point; setting a new instance from outside copies its address and port into IP
        /// and Port, and IP in turn fills the octet boxes.
        /// </summary>
        public static readonly DependencyProperty IPandPortProperty =
            DependencyProperty.Register("IPandPort", typeof(System.Net.IPEndPoint), typeof(ucIPAddress), new PropertyMetadata(null, OnIPandPortChanged));
        public IPEndPoint IPandPort
        {
            get { return (IPEndPoint)GetValue(IPandPortProperty); }
            set { SetValue(IPandPortProperty, value); }
        }
        /// <summary>
        /// A null new value is ignored, so clearing the end point leaves the boxes showing the last
        /// address.
        /// </summary>
        private static void OnIPandPortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            var ipEndPoint = (System.Net.IPEndPoint)e.NewValue;
            if (ipEndPoint == null)
                return;
            // Assigning IP runs OnIPChanged, which splits the address into IP1–IP4 and the text
            // boxes; Port has no callback, so txtPort is not refreshed here.
            control.IP = ipEndPoint.Address;
            control.Port = (ushort)ipEndPoint.Port;
        }

        /// <summary>
        /// Combined validity flag, false by default. The control's own code sets it true only when
        /// IsIPAddressCorrect and IsPortCorrect are both true at that moment.
        /// </summary>
        public static readonly DependencyProperty IsIPandPortCorrectProperty =
            DependencyProperty.Register("IsIPandPortCorrect", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(false));
        public bool IsIPandPortCorrect
        {
            get { return (bool)GetValue(IsIPandPortCorrectProperty); }
            set { SetValue(IsIPandPortCorrectProperty, value); }
        }
        #endregion

        #region IP

        /// <summary>
        /// Address assembled from or pushed into the four octet boxes; its change callback does the
        /// splitting.
        /// </summary>
        public static readonly DependencyProperty IPProperty =
            DependencyProperty.Register("IP", typeof(System.Net.IPAddress), typeof(ucIPAddress), new PropertyMetadata(null, OnIPChanged));
        public System.Net.IPAddress IP
        {
            get { return (System.Net.IPAddress)GetValue(IPProperty); }
            set { SetValue(IPProperty, value); }
        }
        /// <summary>
        /// A null value is ignored. The callback reads bytes 0 to 3 of the address, which is the
        /// whole of an IPv4 address.
        /// </summary>
        private static void OnIPChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            var ip = (System.Net.IPAddress)e.NewValue;
            if (ip == null)
                return;
            var bytes = ip.GetAddressBytes();
            control.IP1 = bytes[0];
            control.IP2 = bytes[1];
            control.IP3 = bytes[2];
            control.IP4 = bytes[3];
            // The boxes are also written directly, because a dependency property callback runs
            // only when its value changes; if IP1 already held 192, OnIP1Changed would not fire
            // and txt1 could keep other text.
            control.txt1.Text = bytes[0].ToString();
            control.txt2.Text = bytes[1].ToString();
            control.txt3.Text = bytes[2].ToString();
            control.txt4.Text = bytes[3].ToString();
            // A match in the disabled list is the only case that marks the address invalid here;
            // an address not in the list leaves IsIPAddressCorrect as it was, so this callback
            // never sets it back to true.
            if (control.DisableIPAddressList != null)
            {
                if (control.DisableIPAddressList.Contains(ip))
                {
                    // The message is assigned before the flag because OnIsIPAddressCorrect copies
                    // IPErrorMessage into the tooltips at the moment the flag turns false.
                    control.IPErrorMessage = "Disable IPAddress";
                    control.IsIPAddressCorrect = false;
                }
            }
        }

        /// <summary>
        /// First octet; its callback and those of IP2–IP4 each write the byte back as decimal text
        /// into the matching box.
        /// </summary>
        public static readonly DependencyProperty IP1Property =
            DependencyProperty.Register("IP1", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0, OnIP1Changed));
        public byte IP1
        {
            get { return (byte)GetValue(IP1Property); }
            set { SetValue(IP1Property, value); }
        }
        /// <summary>
        /// Text is rebuilt from the byte, so after a change the box shows the plain decimal form of
        /// the stored octet, e.g. 5 shows as "5".
        /// </summary>
        private static void OnIP1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            byte ip = (byte)e.NewValue;
            control.txt1.Text = ip.ToString();
        }

        public static readonly DependencyProperty IP2Property =
            DependencyProperty.Register("IP2", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0, OnIP2Changed));
        public byte IP2
        {
            get { return (byte)GetValue(IP2Property); }
            set { SetValue(IP2Property, value); }
        }
        private static void OnIP2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            byte ip = (byte)e.NewValue;
            control.txt2.Text = ip.ToString();
        }

        public static readonly DependencyProperty IP3Property =
            DependencyProperty.Register("IP3", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0, OnIP3Changed));
        public byte IP3
        {
            get { return (byte)GetValue(IP3Property); }
            set { SetValue(IP3Property, value); }
        }
        private static void OnIP3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            byte ip = (byte)e.NewValue;
            control.txt3.Text = ip.ToString();
        }

        public static readonly DependencyProperty IP4Property =
            DependencyProperty.Register("IP4", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0, OnIP4Changed));
        public byte IP4
        {
            get { return (byte)GetValue(IP4Property); }
            set { SetValue(IP4Property, value); }
        }
        private static void OnIP4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            byte ip = (byte)e.NewValue;
            control.txt4.Text = ip.ToString();
        }
        #endregion

        #region IPAddress
        /// <summary>
        /// Address validity flag, true by default; its callback updates the error marker, the
        /// tooltips and the combined flag.
        /// </summary>
        public static readonly DependencyProperty IsIPAddressCorrectProperty =
            DependencyProperty.Register("IsIPAddressCorrect", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(true, OnIsIPAddressCorrect));
        public bool IsIPAddressCorrect
        {
            get { return (bool)GetValue(IsIPAddressCorrectProperty); }
            set { SetValue(IsIPAddressCorrectProperty, value); }
        }
        /// <summary>
        /// Returns early while IP is null, so before any address has been set, a change of the flag
        /// leaves the marker, the tooltips and IsIPandPortCorrect untouched.
        /// </summary>
        private static void OnIsIPAddressCorrect(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            bool correct = (bool)e.NewValue;
            if (control.IP == null)
                return;
            if (correct)
            {
                // Valid address: hide the error marker and restore the range tooltip on all four
                // boxes.
                control.errIP.Visibility = Visibility.Hidden;
                control.txt1.ToolTip = IPTOOLTIP;
                control.txt2.ToolTip = IPTOOLTIP;
                control.txt3.ToolTip = IPTOOLTIP;
                control.txt4.ToolTip = IPTOOLTIP;
                // The combined flag is raised only if the port is valid too; otherwise it is left
                // as it is.
                if (control.IsPortCorrect)
                {
                    control.IsIPandPortCorrect = true;
                }
            }
            else
            {
                // Invalid address: show the marker and use the current IPErrorMessage as tooltip,
                // so the message has to be set before the flag changes.
                control.errIP.Visibility = Visibility.Visible;
                control.txt1.ToolTip = control.IPErrorMessage;
                control.txt2.ToolTip = control.IPErrorMessage;
                control.txt3.ToolTip = control.IPErrorMessage;
                control.txt4.ToolTip = control.IPErrorMessage;
                // An invalid address lowers the combined flag whatever the port state is.
                control.IsIPandPortCorrect = false;
            }

        }
        /// <summary>
        /// Tooltip text for an invalid address; this control sets it to "Disable IPAddress" or
        /// "Illegal IPAddress".
        /// </summary>
        public static readonly DependencyProperty IPErrorMessageProperty =
            DependencyProperty.Register("IPErrorMessage", typeof(string), typeof(ucIPAddress), new PropertyMetadata(string.Empty));
        public string IPErrorMessage
        {
            get { return (string)GetValue(IPErrorMessageProperty); }
            set { SetValue(IPErrorMessageProperty, value); }
        }
        /// <summary>
        /// Addresses treated as invalid. It is checked only in OnIPChanged, with Contains, which
        /// compares by IPAddress.Equals (by value) rather than by reference.
        /// </summary>
        public static readonly DependencyProperty DisableIPAddressListProperty =
            DependencyProperty.Register("DisableIPAddressList", typeof(ObservableCollection<System.Net.IPAddress>), typeof(ucIPAddress), new PropertyMetadata(null));
        public ObservableCollection<System.Net.IPAddress> DisableIPAddressList
        {
            get { return (ObservableCollection<System.Net.IPAddress>)GetValue(DisableIPAddressListProperty); }
            set { SetValue(DisableIPAddressListProperty, value); }
        }
        #endregion

        #region Port
        /// <summary>
        /// Port number; it has no change callback, so setting it updates neither txtPort nor
        /// IPandPort.
        /// </summary>
        public static readonly DependencyProperty PortProperty =
            DependencyProperty.Register("Port", typeof(ushort), typeof(ucIPAddress), new PropertyMetadata((ushort)0));
        public ushort Port
        {
            get { return (ushort)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }

        /// <summary>
        /// Port validity flag, true by default; its callback handles the port marker, the tooltip
        /// and the combined flag.
        /// </summary>
        public static readonly DependencyProperty IsPortCorrectProperty =
            DependencyProperty.Register("IsPortCorrect", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(true, OnIsPortCorrect));
        public bool IsPortCorrect
        {
            get { return (bool)GetValue(IsPortCorrectProperty); }
            set { SetValue(IsPortCorrectProperty, value); }
        }
        /// <summary>
        /// Mirrors OnIsIPAddressCorrect but has no null guard, so it updates the port visuals even
        /// before any end point exists.
        /// </summary>
        private static void OnIsPortCorrect(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            bool correct = (bool)e.NewValue;

            if (correct)
            {
                // Valid port: hide the marker, restore the tooltip, and raise the combined flag
                // only if the address is valid too.
                control.errPort.Visibility = Visibility.Hidden;
                control.txtPort.ToolTip = PORTTOOLTIP;
                if (control.IsIPAddressCorrect)
                {
                    control.IsIPandPortCorrect = true;
                }
            }
            else
            {
                // Invalid port: show the marker, read the current PortErrorMessage into the
                // tooltip and lower the combined flag.
                control.errPort.Visibility = Visibility.Visible;
                control.txtPort.ToolTip = control.PortErrorMessage;
                control.IsIPandPortCorrect = false;
            }
        }

        /// <summary>
        /// Tooltip text for an invalid port; this control sets it to "Disable Port" or "Illegal
        /// Port".
        /// </summary>
        public static readonly DependencyProperty PortErrorMessageProperty =
            DependencyProperty.Register("PortErrorMessage", typeof(string), typeof(ucIPAddress), new PropertyMetadata(string.Empty));
        public string PortErrorMessage
        {
            get { return (string)GetValue(PortErrorMessageProperty); }
            set { SetValue(PortErrorMessageProperty, value); }
        }
        /// <summary>
        /// Ports treated as invalid; checked with Contains after each successful parse in
        /// txtPort_TextChanged.
        /// </summary>
        public static readonly DependencyProperty DisablePortListProperty =
            DependencyProperty.Register("DisablePortList", typeof(ObservableCollection<ushort>), typeof(ucIPAddress), new PropertyMetadata(null));
        public ObservableCollection<ushort> DisablePortList
        {
            get { return (ObservableCollection<ushort>)GetValue(DisablePortListProperty); }
            set { SetValue(DisablePortListProperty, value); }
        }
        #endregion

        #region IsPortShow
        /// <summary>
        /// Shows or hides the port box; the txt4 key handlers also read it so that forward
        /// navigation does not leave the address when the port is hidden.
        /// </summary>
        public static readonly DependencyProperty IsPortShowProperty =
            DependencyProperty.Register("IsPortShow", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(true, OnPropertyChanged));
        public bool IsPortShow
        {
            get { return (bool)GetValue(IsPortShowProperty); }
            set { SetValue(IsPortShowProperty, value); }
        }
        /// <summary>
        /// Hiding collapses gridPort and stretches gridIP over two columns so the address takes the
        /// freed space; showing reverses both steps.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ucIPAddress)d;
            var show = (bool)e.NewValue;
            if (show)
            {
                control.gridPort.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(control.gridIP, 1);
            }
            else
            {
                control.gridPort.Visibility = Visibility.Collapsed;
                Grid.SetColumnSpan(control.gridIP, 2);
            }
        }
        #endregion

        /// <summary>
        /// 输入的字符
        /// </summary>
        private System.Collections.Generic.List<char> inputList = new System.Collections.Generic.List<char>() { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// 构造函数
        /// </summary>
        public ucIPAddress()
        {
            // Creates the named boxes, grids and error markers that every change callback writes
            // to, so those callbacks depend on it having run.
            InitializeComponent();
        }

        /// <summary>
        /// WPF提供这个事件用来获得方法的剩余输入信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">TextCompositionEventArgs提供加载事件时事件的原始输入</param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Limits an octet box to three digits. Selected text counts as room, because typing
            // replaces it.
            var txt = sender as TextBox;
            // 获取当前text box的值 。
            string initString = txt.Text;
            // 当选中输入时的值
            string selectString = txt.SelectedText;
            // 新输入的值
            string text = e.Text;
            // 剩余可输入的长度
            int restLength = 3 - initString.Length + selectString.Length;
            // restLength example: box "19" with nothing selected gives 3 - 2 + 0 = 1; box "192"
            // with "92" selected gives 3 - 3 + 2 = 2; a full box with no selection gives 0, and
            // the input is dropped.
            if (restLength <= 0)
            {
                // 当剩余剩余为0时，直接屏蔽事件
                e.Handled = true;
                return;
            }
            // 首先屏蔽所有不是数字型的字符
            for (int i = 0; i < text.Length; i++)
            {
                // A non-digit marks the input handled so the TextBox does not insert it; the loop
                // stops at the first one.
                if (!inputList.Contains(text[i]))
                {
                    e.Handled = true;
                    break;
                }
            }

            // 如果长度大于剩余长度时，要把不合法的数据给切除掉。
            if (text.Length > restLength)
            {
                // Over-long input is cut to the room left and appended at the end of the text.
                // Example: box "1", restLength 2, pasted "2345" gives temp "23" and text "123".
                string temp = string.Empty;
                for (int i = 0; i < restLength; i++)
                {
                    temp += text[i];
                }
                // 当噪在text box 中加上经过处理后的数据，并且跳转到下一个text box 中。
                txt.Text += temp;
                // Handled stops the TextBox from also inserting the full, uncut input.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 文本改变事件，当请求一次数据后，这个事件会被调用。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the first entry of e.Changes is used; input is the text that change added.
            // Example: typing "2" after "19" gives offset 2, AddedLength 1 and input "2".
            var txt = sender as TextBox;
            TextChange[] textChanged = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(textChanged, 0);
            int offset = textChanged[0].Offset;
            string input = txt.Text.Substring(offset, textChanged[0].AddedLength);
            IPAddress ip;
            //当粘贴的内容中包含点字符，将尝试去解析此为IP地址字符串
            if (input.Contains("."))
            {
                // Added text that contains a dot is treated as a pasted address. On a successful
                // parse it updates the end point and the boxes, then moves focus to the last octet
                // box.
                ip = new IPAddress(new byte[4]);
                if (IPAddress.TryParse(input, out ip))
                {
                    // With no end point yet, a new one is built with the current Port; assigning
                    // it runs OnIPandPortChanged, which sets IP and fills the boxes.
                    if (IPandPort == null)
                    {
                        IPandPort = new System.Net.IPEndPoint(ip, Port);
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    else
                    {
                        // Changing Address on the existing end point raises no property change,
                        // because the object stays the same, so IP is set explicitly to refresh
                        // the octets.
                        IPandPort.Address = ip;
                        IP = ip;
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    txt4.Focus();
                }
                else//若末尾的点字符之前的内容是IP地址，将其截止点字符之前
                {
                    // Unparseable dotted text is removed and the caret goes back to where it was
                    // inserted. Assigning Text raises TextChanged again; that pass adds nothing,
                    // so it takes the manual branch and re-parses the boxes.
                    txt.Text = txt.Text.Remove(offset, textChanged[0].AddedLength);
                    txt.Select(offset, 0);
                    e.Handled = true;
                }
            }
            else//没有包含点址符，尝试手工输入
            {
                // Manual entry: the current box must still parse as a byte (0–255), or the newly
                // added characters are taken out again.
                if (!string.IsNullOrEmpty(txt.Text))
                {
                    byte b = 0;
                    // Example: "25" plus a typed "6" gives "256", which fails to parse, so the "6"
                    // at offset 2 is removed and the address is marked illegal, message first and
                    // flag second.
                    if (!byte.TryParse(txt.Text, out b))
                    {
                        txt.Text = txt.Text.Remove(offset, textChanged[0].AddedLength);
                        txt.Select(offset, 0);
                        IPErrorMessage = "Illegal IPAddress";
                        IsIPAddressCorrect = false;
                        e.Handled = true;
                        return;
                    }
                    // A valid three-digit octet such as "192" sends focus on to the next box.
                    if (txt.Text.Length == 3)
                        txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // All four boxes are parsed on every change, not only the sender. Each octet that
                // parses is stored even when another fails, and an empty box fails and clears
                // flag.
                byte t1 = 0, t2 = 0, t3 = 0, t4 = 0;
                bool flag = true;
                if (byte.TryParse(txt1.Text, out t1))
                    IP1 = t1;
                else
                    flag = false;

                if (byte.TryParse(txt2.Text, out t2))
                    IP2 = t2;
                else
                    flag = false;

                if (byte.TryParse(txt3.Text, out t3))
                    IP3 = t3;
                else
                    flag = false;

                if (byte.TryParse(txt4.Text, out t4))
                    IP4 = t4;
                else
                    flag = false;
                if (flag)
                {
                    IsIPAddressCorrect = true;
                    // The address is built from IP1–IP4 in box order, so boxes "10", "0", "0", "1"
                    // give 10.0.0.1.
                    ip = new IPAddress(new byte[4] { IP1, IP2, IP3, IP4 });
                    if (IPandPort == null)
                    {
                        IPandPort = new System.Net.IPEndPoint(ip, Port);
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    else
                    {
                        // Same as the pasted case: the end point is changed in place, so IP is set
                        // to refresh the octets.
                        IPandPort.Address = ip;
                        IP = ip;
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                }
                else
                {
                    // Any empty or out-of-range box marks the address illegal, and the combined
                    // flag follows.
                    IPErrorMessage = "Illegal IPAddress";
                    IsIPAddressCorrect = false;
                    IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                }
            }
        }

        /// <summary>
        /// Port box handler. Its dotted-text branch matches the octet handler, so an address pasted
        /// into the port box sets the address and sends focus to txt4.
        /// </summary>
        private void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            TextChange[] textChanged = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(textChanged, 0);
            int offset = textChanged[0].Offset;
            string input = txt.Text.Substring(offset, textChanged[0].AddedLength);
            IPAddress ip;
            //当粘贴的内容中包含点字符，将尝试去解析此为IP地址字符串
            if (input.Contains("."))
            {
                ip = new IPAddress(new byte[4]);
                if (IPAddress.TryParse(input, out ip))
                {
                    if (IPandPort == null)
                    {
                        IPandPort = new System.Net.IPEndPoint(ip, Port);
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    else
                    {
                        IPandPort.Address = ip;
                        IP = ip;
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    txt4.Focus();
                }
                else//若末尾的点字符之前的内容是IP地址，将其截止点字符之前
                {
                    txt.Text = txt.Text.Remove(offset, textChanged[0].AddedLength);
                    txt.Select(offset, 0);
                    e.Handled = true;
                }
            }
            else//没有包含点址符，尝试手工输入
            {
                // ushort.TryParse accepts 0–65535. Example: "6553" plus a typed "6" gives "65536",
                // which fails, so the "6" is removed and the port is marked illegal. An empty box
                // fails as well; a deletion adds nothing, so Remove leaves the text unchanged.
                ushort port = 0;
                if (ushort.TryParse(txtPort.Text, out port))
                {
                    // Port is stored before the end point is built or changed, so both read the
                    // new value.
                    Port = port;
                    if (IPandPort == null)
                    {
                        // If IP was never set, the address comes from IP1–IP4, which default to 0,
                        // giving 0.0.0.0.
                        if (IP == null)
                            IPandPort = new System.Net.IPEndPoint(new System.Net.IPAddress(new byte[4] { IP1, IP2, IP3, IP4 }), Port);
                        else
                            IPandPort = new System.Net.IPEndPoint(IP, Port);
                    }
                    else
                    {
                        // The existing end point's port is changed in place, which raises no
                        // IPandPort change.
                        IPandPort.Port = Port;
                    }
                    // A disabled port sets its message before the flag so the tooltip shows it;
                    // any other parsed port marks the port valid.
                    if (DisablePortList != null && DisablePortList.Contains(port))
                    {
                        PortErrorMessage = "Disable Port";
                        IsPortCorrect = false;
                    }
                    else
                        IsPortCorrect = true;
                }
                else
                {
                    txt.Text = txt.Text.Remove(offset, textChanged[0].AddedLength);
                    txt.Select(offset, 0);
                    PortErrorMessage = "Illegal Port";
                    IsPortCorrect = false;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Filters the port box to digits only, with no length limit; the range is enforced by the
        /// parse in txtPort_TextChanged.
        /// </summary>
        private void txtPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 新输入的值
            string text = e.Text;
            // 首先屏蔽所有不是数字型的字符
            for (int i = 0; i < text.Length; i++)
            {
                if (!inputList.Contains(text[i]))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Empty first box: Delete moves focus on without marking the key handled. Non-empty box:
        /// Space moves focus on and is marked handled so no space is inserted.
        /// </summary>
        private void txt1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            //当IP1中的值为空时，输入delete或其它跳到下个控件的事件
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Delete)
                {
                    //进行焦点交换
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else//清除空格
            {
                if (e.Key == Key.Space)
                {
                    //进行焦点交换
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same as the first box, plus Backspace in an empty box goes back to the previous box;
        /// both keys are marked handled.
        /// </summary>
        private void txt2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            //当IP1中的值为空时，输入delete或其它跳到下个控件的事件
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Delete)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
                if (e.Key == Key.Back)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
            else//清除空格
            {
                if (e.Key == Key.Space)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Same rules as the second box.
        /// </summary>
        private void txt3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            //当IP1中的值为空时，输入delete或其它跳到下个控件的事件
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Delete)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
                if (e.Key == Key.Back)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
            else//清除空格
            {
                if (e.Key == Key.Space)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Forward moves on Delete or Space happen only while the port box is shown, so focus stays
        /// in the address when the port is hidden; Backspace in an empty box always goes back.
        /// </summary>
        private void txt4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            //当IP1中的值为空时，输入delete或其它跳到下个控件的事件
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (IsPortShow)
                {
                    if (e.Key == Key.Delete)
                    {
                        txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                }
                if (e.Key == Key.Back)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
            else//清除空格
            {
                if (e.Key == Key.Space)
                {
                    if (IsPortShow)
                    {
                        txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Only Backspace in an empty port box is acted on, returning focus to the last octet box.
        /// </summary>
        private void txtPort_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;

            //当IP1中的值为空时，输入delete或其它跳到下个控件的事件
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Back)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 当方向键指向右侧时，焦点往下移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt1_KeyUp(object sender, KeyEventArgs e)
        {
            // Acts on key up. Right in an empty box moves on; period or decimal in a non-empty box
            // moves on. The dot itself is never inserted, because PreviewTextInput rejects
            // non-digits.
            var txt = sender as TextBox;
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Right)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
            else//当字符串不为空，按decimal或OemPeriod时，跳至下个控件
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Adds Left in an empty box to go back; period or decimal in a non-empty box moves on as
        /// in the first box.
        /// </summary>
        private void txt2_KeyUp(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Right)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                if (e.Key == Key.Left)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else//当字符串不为空，按decimal或OemPeriod时，跳至下个控件
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Same rules as the second box.
        /// </summary>
        private void txt3_KeyUp(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Right)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                if (e.Key == Key.Left)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else//当字符串不为空，按decimal或OemPeriod时，跳至下个控件
            {
                if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        /// <summary>
        /// Right and period move on only while the port is shown; Left in an empty box always goes
        /// back.
        /// </summary>
        private void txt4_KeyUp(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (IsPortShow)
                {
                    if (e.Key == Key.Right)
                    {
                        txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                if (e.Key == Key.Left)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else//当字符串不为空，按decimal或OemPeriod时，跳至下个控件
            {
                if (IsPortShow)
                {
                    if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                    {
                        txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
            }
        }

        /// <summary>
        /// Left in an empty port box returns focus to the last octet box; other keys are left to
        /// the TextBox.
        /// </summary>
        private void txtPort_KeyUp(object sender, KeyEventArgs e)
        {
            var txt = sender as TextBox;
            if (string.IsNullOrEmpty(txt.Text))
            {
                if (e.Key == Key.Left)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
        }
    }
}
