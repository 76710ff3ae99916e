/*
 * Lets a user enter an IPv4 address in four octet text boxes and a port in a fifth, and exposes
 * the result as dependency properties for binding. Typed text is filtered by the PreviewTextInput
 * handlers, which allow digits only and at most three per octet box. The TextChanged handlers then
 * parse it into IP1–IP4, IP, Port and the combined endpoint IPandPort. Values set from outside
 * flow the other way: IPandPort feeds IP and Port, and IP feeds IP1–IP4 and the box texts.
 * IsIPAddressCorrect and IsPortCorrect drive the error markers and tooltips and are combined into
 * IsIPandPortCorrect, while IsPortShow hides or shows the port box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Net;
using System.Collections.ObjectModel;


namespace Selbera.UserControls.TextBoxs
{
    public partial class ucIPAddress : UserControl
    {
        #region IPandPortIP.Port関連
        /// <summary>
        /// Endpoint holding both the address and the port, null by default. Assigning a new
        /// endpoint pushes its parts down into IP and Port through OnIPandPortChanged.
        /// </summary>
        public static readonly DependencyProperty IPandPortProperty
            = DependencyProperty.Register("IPandPort", typeof(IPEndPoint), typeof(ucIPAddress), new PropertyMetadata(null,
                                          new PropertyChangedCallback(OnIPandPortChanged)));

        public IPEndPoint IPandPort
        {
            get { return (IPEndPoint)GetValue(IPandPortProperty); }
            set { SetValue(IPandPortProperty, value); }
        }

        /// <summary>
        /// Splits a newly assigned endpoint into IP and Port. A null value returns early, so
        /// clearing IPandPort leaves IP, Port and the boxes showing their previous values.
        /// </summary>
        private static void OnIPandPortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            IPEndPoint ipEntPoi = (IPEndPoint)e.NewValue;
            if (ipEntPoi == null) return;
            thisControl.IP = ipEntPoi.Address;
            // IPEndPoint keeps its port within 0–65535, so the cast to ushort loses nothing. Port
            // has no change callback, so this assignment does not rewrite txtPort.
            thisControl.Port = (ushort)ipEntPoi.Port;
        }

        /// <summary>
        /// Combined validity flag, false by default. It has no callback of its own and is written
        /// by OnIsIPAddressCorrect, OnIsPortCorrect and the TextChanged handlers.
        /// </summary>
        public static readonly DependencyProperty IsIPandPortCorrectProperty
                = DependencyProperty.Register("IsIPandPortCorrect", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(false));

        public bool IsIPandPortCorrect
        {
            get { return (bool)GetValue(IsIPandPortCorrectProperty); }
            set { SetValue(IsIPandPortCorrectProperty, value); }
        }
        #endregion

        #region IPaddress
        #region IP
        /// <summary>
        /// The full address. Setting it redistributes its bytes into IP1–IP4 and the four boxes.
        /// </summary>
        public static readonly DependencyProperty IPProperty
            = DependencyProperty.Register("IP", typeof(IPAddress), typeof(ucIPAddress), new PropertyMetadata(null,
                                          new PropertyChangedCallback(OnIPChanged)));
        public IPAddress IP
        {
            get { return (IPAddress)GetValue(IPProperty); }
            set { SetValue(IPProperty, value); }
        }

        private static void OnIPChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            IPAddress ipEntPoi = (IPAddress)e.NewValue;
            if (ipEntPoi == null) return;
            byte[] ipAry = ipEntPoi.GetAddressBytes();
            thisControl.IP1 = ipAry[0];
            thisControl.IP2 = ipAry[1];
            thisControl.IP3 = ipAry[2];
            thisControl.IP4 = ipAry[3];
            thisControl.txt1.Text = ipAry[0].ToString();
            thisControl.txt2.Text = ipAry[1].ToString();
            thisControl.txt3.Text = ipAry[2].ToString();
            thisControl.txt4.Text = ipAry[3].ToString();
            // Only a match is acted on: the address is flagged as disabled. A non-matching address
            // does not set IsIPAddressCorrect back to true here. Contains compares IPAddress
            // values with Equals, so a different instance with the same bytes still matches.
            if (thisControl.DisableIPAddressList != null)
            {
                if (thisControl.DisableIPAddressList.Contains(ipEntPoi))
                {
                    // The message is set before the flag so that OnIsIPAddressCorrect copies the
                    // new text into the tooltips.
                    thisControl.IPErrorMessage = "Disable IPAddress";
                    thisControl.IsIPAddressCorrect = false;
                }
            }
        }

        /// <summary>
        /// First octet, 0 by default; its callback only mirrors the value into txt1. IP2–IP4 below
        /// follow the same pattern for txt2–txt4.
        /// </summary>
        public static readonly DependencyProperty IP1Property
            = DependencyProperty.Register("IP1", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0,
                                          new PropertyChangedCallback(OnIP1Changed)));

        public byte IP1
        {
            get { return (byte)GetValue(IP1Property); }
            set { SetValue(IP1Property, value); }
        }

        private static void OnIP1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            byte ipAry1 = (byte)e.NewValue;
            thisControl.txt1.Text = ipAry1.ToString();
        }

        public static readonly DependencyProperty IP2Property
            = DependencyProperty.Register("IP2", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0,
                                          new PropertyChangedCallback(OnIP2Changed)));

        public byte IP2
        {
            get { return (byte)GetValue(IP2Property); }
            set { SetValue(IP2Property, value); }
        }

        private static void OnIP2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            byte ipAry = (byte)e.NewValue;
            thisControl.txt2.Text = ipAry.ToString();
        }

        public static readonly DependencyProperty IP3Property
            = DependencyProperty.Register("IP3", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0,
                                          new PropertyChangedCallback(OnIP3Changed)));

        public byte IP3
        {
            get { return (byte)GetValue(IP3Property); }
            set { SetValue(IP3Property, value); }
        }

        private static void OnIP3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            byte ipAry = (byte)e.NewValue;
            thisControl.txt3.Text = ipAry.ToString();
        }

        public static readonly DependencyProperty IP4Property
            = DependencyProperty.Register("IP4", typeof(byte), typeof(ucIPAddress), new PropertyMetadata((byte)0,
                                          new PropertyChangedCallback(OnIP4Changed)));

        public byte IP4
        {
            get { return (byte)GetValue(IP4Property); }
            set { SetValue(IP4Property, value); }
        }

        private static void OnIP4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            byte ipAry = (byte)e.NewValue;
            thisControl.txt4.Text = ipAry.ToString();
        }
        #endregion
        #region IsIPAddressCorrect
        /// <summary>
        /// Address validity flag, true by default. As with any dependency property, the callback
        /// runs only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsIPAddressCorrectProperty
                        = DependencyProperty.Register("IsIPAddressCorrect", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(true,
                                          new PropertyChangedCallback(OnIsIPAddressCorrect)));

        public bool IsIPAddressCorrect
        {
            get { return (bool)GetValue(IsIPAddressCorrectProperty); }
            set { SetValue(IsIPAddressCorrectProperty, value); }
        }

        /// <summary>
        /// Tooltip for the octet boxes while the address is valid.
        /// </summary>
        static readonly string IPTOOLTIP = "0~255";
        /// <summary>
        /// Shows or hides the address error marker and swaps the octet tooltips between IPTOOLTIP
        /// and IPErrorMessage. Nothing happens while IP is null. A valid address sets
        /// IsIPandPortCorrect to true only when IsPortCorrect is also true; an invalid address
        /// always clears it.
        /// </summary>
        private static void OnIsIPAddressCorrect(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            bool ipIsOk = (bool)e.NewValue;

            if (thisControl.IP != null)
            {
                if (ipIsOk)
                {
                    thisControl.errIP.Visibility = System.Windows.Visibility.Hidden;
                    thisControl.txt1.ToolTip = IPTOOLTIP;
                    thisControl.txt2.ToolTip = IPTOOLTIP;
                    thisControl.txt3.ToolTip = IPTOOLTIP;
                    thisControl.txt4.ToolTip = IPTOOLTIP;
                    if (thisControl.IsPortCorrect)
                    {
                        thisControl.IsIPandPortCorrect = true;
                    }
                }
                else
                {
                    thisControl.errIP.Visibility = System.Windows.Visibility.Visible;
                    thisControl.txt1.ToolTip = thisControl.IPErrorMessage;
                    thisControl.txt2.ToolTip = thisControl.IPErrorMessage;
                    thisControl.txt3.ToolTip = thisControl.IPErrorMessage;
                    thisControl.txt4.ToolTip = thisControl.IPErrorMessage;
                    thisControl.IsIPandPortCorrect = false;
                }
            }
        }
        #endregion
        #region IPErrorMessage
        /// <summary>
        /// Text shown as the octet tooltip while the address is flagged invalid. It is set to
        /// "Disable IPAddress" or "Illegal IPAddress" before the flag is cleared.
        /// </summary>
        public static readonly DependencyProperty IPErrorMessageProperty
           = DependencyProperty.Register("IPErrorMessage", typeof(string), typeof(ucIPAddress), new PropertyMetadata(string.Empty));

        public string IPErrorMessage
        {
            get { return (string)GetValue(IPErrorMessageProperty); }
            set { SetValue(IPErrorMessageProperty, value); }
        }
        #endregion
        #region DisableIPAddressList
        /// <summary>
        /// Addresses to be flagged as disabled. It is consulted only in OnIPChanged, when a new IP
        /// is assigned.
        /// </summary>
        public static readonly DependencyProperty DisableIPAddressListProperty
          = DependencyProperty.Register("DisableIPAddressList", typeof(ObservableCollection<IPAddress>), typeof(ucIPAddress), new PropertyMetadata(null));
        public ObservableCollection<IPAddress> DisableIPAddressList
        {
            get { return (ObservableCollection<IPAddress>)GetValue(DisableIPAddressListProperty); }
            set { SetValue(DisableIPAddressListProperty, value); }
        }
        #endregion
        #endregion

        #region Port型
        #region Port
        /// <summary>
        /// Port number, 0 by default. It has no change callback, so assigning it does not update
        /// txtPort or IPandPort.
        /// </summary>
        public static readonly DependencyProperty PortProperty
           = DependencyProperty.Register("Port", typeof(ushort), typeof(ucIPAddress), new PropertyMetadata((ushort)0));

        public ushort Port
        {
            get { return (ushort)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }
        #endregion
        #region IsPortCorrect
        /// <summary>
        /// Port validity flag, true by default; its callback updates the port error marker and
        /// tooltip.
        /// </summary>
        public static readonly DependencyProperty IsPortCorrectProperty
           = DependencyProperty.Register("IsPortCorrect", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(true,
                                          new PropertyChangedCallback(OnIsPortCorrect)));

        public bool IsPortCorrect
        {
            get { return (bool)GetValue(IsPortCorrectProperty); }
            set { SetValue(IsPortCorrectProperty, value); }
        }

        /// <summary>
        /// Tooltip for the port box while the port is valid.
        /// </summary>
        static readonly string PORTTOOLTIP = "0~65536";
        /// <summary>
        /// Does for the port what OnIsIPAddressCorrect does for the address: shows or hides errPort
        /// and swaps its tooltip with PortErrorMessage. Unlike the address callback, it runs even
        /// when IP is null. A valid port sets IsIPandPortCorrect only when the address is also
        /// valid; an invalid port always clears it.
        /// </summary>
        private static void OnIsPortCorrect(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            bool isOk = (bool)e.NewValue;

            if (isOk)
            {
                thisControl.errPort.Visibility = System.Windows.Visibility.Hidden;
                thisControl.txtPort.ToolTip = PORTTOOLTIP;
                if (thisControl.IsIPAddressCorrect)
                {
                    thisControl.IsIPandPortCorrect = true;
                }
            }
            else
            {
                thisControl.errPort.Visibility = System.Windows.Visibility.Visible;
                thisControl.txtPort.ToolTip = thisControl.PortErrorMessage;
                thisControl.IsIPandPortCorrect = false;
            }
        }
        #endregion
        #region PortErrorMessage
        /// <summary>
        /// Tooltip text while the port is flagged invalid, set to either "Disable Port" or "Illegal
        /// Port".
        /// </summary>
        public static readonly DependencyProperty PortErrorMessageProperty
           = DependencyProperty.Register("PortErrorMessage", typeof(string), typeof(ucIPAddress), new PropertyMetadata(string.Empty));

        public string PortErrorMessage
        {
            get { return (string)GetValue(PortErrorMessageProperty); }
            set { SetValue(PortErrorMessageProperty, value); }
        }
        #endregion
        #region DisablePortList
        /// <summary>
        /// Ports to be flagged as disabled. The list is checked in txtPort_TextChanged each time
        /// the port text parses.
        /// </summary>
        public static readonly DependencyProperty DisablePortListProperty =
             DependencyProperty.Register("DisablePortList", typeof(ObservableCollection<ushort>), typeof(ucIPAddress), new PropertyMetadata(null));
        public ObservableCollection<ushort> DisablePortList
        {
            get { return (ObservableCollection<ushort>)GetValue(DisablePortListProperty); }
            set { SetValue(DisablePortListProperty, value); }
        }
        #endregion
        #endregion
        #region IsPortShow
        /// <summary>
        /// Whether the port box is shown, true by default. The key handlers read it to decide
        /// whether focus may move forward from txt4.
        /// </summary>
        public static readonly DependencyProperty IsPortShowProperty
          = DependencyProperty.Register("IsPortShow", typeof(bool), typeof(ucIPAddress), new PropertyMetadata(true,
                                          new PropertyChangedCallback(OnPropertyChanged)));

        public bool IsPortShow
        {
            get { return (bool)GetValue(IsPortShowProperty); }
            set { SetValue(IsPortShowProperty, value); }
        }

        /// <summary>
        /// Toggles the port grid. When the port is shown, the address grid spans one column; when
        /// it is collapsed, the address grid spans two so it takes over the port's column.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ucIPAddress thisControl = (ucIPAddress)d;
            bool isShow = (bool)e.NewValue;
            if (isShow)
            {
                thisControl.gridPort.Visibility = Visibility.Visible;
                Grid.SetColumnSpan(thisControl.gridIP, 1);
            }
            else
            {
                thisControl.gridPort.Visibility = Visibility.Collapsed;
                Grid.SetColumnSpan(thisControl.gridIP, 2);
            }
        }
        #endregion

        // 入力を取り込むための文字条件
        List<char> inputList = new List<char>() { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        /// <summary>
        /// InitializeComponent creates the named elements (txt1–txt4, txtPort, errIP, errPort,
        /// gridIP, gridPort) that the callbacks and handlers use.
        /// </summary>
        public ucIPAddress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// IPAddressのテキストボックス用のプレビュー入力イベント
        /// プログラムからテキストボックスに入力されたときは反応しない
        /// 255以上入力しようとしたときはそこまでだけ残す
        /// 255以下で残したものでない文字を入力しようとしたとき反応しない
        /// 全く見に覚えの無い文字が混じっていた場合反応しない
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Shared by all four octet boxes; it decides, before any text is inserted, whether the
            // typed text may enter.
            TextBox tb = sender as TextBox;
            string origTxt = tb.Text;
            string origSlTxt = tb.SelectedText;
            string texts = e.Text;
            // Free room in the box: three digits minus the current length, plus whatever is
            // selected, since the selection will be replaced. For example, "19" with nothing
            // selected gives 1, and "255" with "55" selected gives 2.
            int num = 3 - origTxt.Length + origSlTxt.Length;
            if (num <= 0)
            {//入力可能な文字数が無い
                e.Handled = true;
            }
            else
            {//入力可能な文字数がある
                // Any character outside inputList (the digits 0–9) cancels the whole input. So "."
                // and spaces never reach the box, and the key handlers use those keys for
                // navigation instead.
                for (int i = 0; i < texts.Length; i++)
                {//入力された文字がこの変更でも不要なもの
                    if (!(inputList.Contains(texts[i])))
                    {
                        e.Handled = true;
                        break;
                    }
                }
                // When more is typed or pasted than fits, only the first num characters are kept
                // and appended to the end of the existing text, and the original input is
                // cancelled. For example, "1" plus a pasted "234" gives num 2, so the box becomes
                // "123".
                if (texts.Length > num)
                {//入力可能な文字数より入力された文字数の方が多い
                    string sendMessage = string.Empty;
                    for (int i = 0; i < num; i++)
                    {
                        sendMessage += texts[i];
                    }
                    tb.Text += sendMessage;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// IPAddressのテキストボックス用のProperty
        /// 変更された箇所が"."だった場合はIPadressクラスにして返す
        /// "."以外ならば入力された数値で各byteのプロパティを変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shared by the four octet boxes. Only the first reported change is examined, and key
            // is the text that change added.
            TextBox tb = sender as TextBox;
            TextChange[] tcs = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(tcs, 0);
            int addingOffset = tcs[0].Offset;
            string key = tb.Text.Substring(addingOffset, tcs[0].AddedLength);
            if (key.Contains("."))
            {//"."は区切り
                // This initial value is replaced by the out result of TryParse.
                IPAddress nowIPAddress = new IPAddress(new byte[4]);
                if (IPAddress.TryParse(key, out nowIPAddress))
                {
                    if (IPandPort == null)
                    {
                        // Assigning a new endpoint runs OnIPandPortChanged, which sets IP and so
                        // fills the boxes.
                        IPandPort = new IPEndPoint(nowIPAddress, Port);
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    else
                    {
                        // Changing Address on the existing endpoint object raises no property
                        // change, so IP is assigned explicitly to refresh IP1–IP4 and the boxes.
                        IPandPort.Address = nowIPAddress;
                        IP = nowIPAddress;
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    txt4.Focus();
                }
                else
                {//Parse出来ない。不要な"."だったなど。
                    // Dotted text that does not parse is removed again and the caret is put back
                    // at its start. This reassignment of Text raises TextChanged once more.
                    tb.Text = tb.Text.Remove(addingOffset, tcs[0].AddedLength);
                    tb.Select(addingOffset, 0);
                    e.Handled = true;
                }
            }
            else
            {
                
                // An empty box skips the per-box check; it then fails the four-box parse below and
                // marks the address invalid.
                if (!string.IsNullOrEmpty(tb.Text))
                {
                    byte value = 0;
                    // Anything over 255 fails. For example, typing "6" after "25" gives "256", so
                    // only the added "6" is removed, restoring "25", and the address is flagged
                    // illegal.
                    if (!byte.TryParse(tb.Text, out value))
                    {
                        tb.Text = tb.Text.Remove(addingOffset, tcs[0].AddedLength);
                        tb.Select(addingOffset, 0);
                        IPErrorMessage = "Illegal IPAddress";
                        IsIPAddressCorrect = false;
                        e.Handled = true;
                        return;
                    }
                    // A full three-digit octet moves focus to the next control in tab order.
                    if (tb.Text.Length == 3)
                        tb.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                //プロパティを変更する
                byte ipAry1 = 0, ipAry2 = 0, ipAry3 = 0, ipAry4 = 0;
                // All four boxes must parse. Each box that does parse updates its IPn at once,
                // even when another box fails.
                bool isOk = true;

                if (byte.TryParse(txt1.Text, out ipAry1)) IP1 = ipAry1; else isOk = false;
                if (byte.TryParse(txt2.Text, out ipAry2)) IP2 = ipAry2; else isOk = false;
                if (byte.TryParse(txt3.Text, out ipAry3)) IP3 = ipAry3; else isOk = false;
                if (byte.TryParse(txt4.Text, out ipAry4)) IP4 = ipAry4; else isOk = false;
                if (isOk)
                {
                    // The flag is set to true before IP is assigned, so a disabled-list match in
                    // OnIPChanged can still clear it before the combined flag is computed. For
                    // example, boxes "192", "168", "0", "1" give the address 192.168.0.1.
                    IsIPAddressCorrect = true;
                    IPAddress newIPAddress = new IPAddress(new byte[] { IP1, IP2, IP3, IP4 });
                    if (IPandPort == null)
                    {
                        IPandPort = new IPEndPoint(newIPAddress, Port);
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    else
                    {
                        IPandPort.Address = newIPAddress;
                        IP = newIPAddress;
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                }
                else
                {
                    // Any box that is empty or does not parse leaves the address flagged illegal
                    // and the combined flag false.
                    IPErrorMessage = "Illegal IPAddress";
                    IsIPAddressCorrect = false;
                    IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                }
            }
        }

        /// <summary>
        /// PortのTextBox用のプレビュー入力イベント
        /// プログラムで変更されたときは反応しない
        // 入力を取り込むための文字条件に含まれない文字が入力されたときはキャンセルする
        // 文字数往年は気にしてない。Tryparseのときに判定している。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only digits are let through. There is no length limit here, because ushort.TryParse
            // in txtPort_TextChanged rejects values above 65535.
            string texts = e.Text;
            for (int i = 0; i < texts.Length; i++)
            {//入力されたすべての文字を判定する
                if (!(inputList.Contains(texts[i])))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// PortのTextBox用Property
        /// 変更された箇所が"."だった場合はIPadressクラスにして返す
        /// "."以外ならば入力された数値Portプロパティを変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Port-box counterpart of TextBox_TextChanged. Dotted text added here is also parsed
            // as an address and applied to IP and IPandPort, just as in the octet boxes.
            TextBox tb = sender as TextBox;
            TextChange[] tcs = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(tcs, 0);
            int addingOffset = tcs[0].Offset;
            string key = tb.Text.Substring(addingOffset, tcs[0].AddedLength);
            if (key.Contains("."))
            {//"."は区切り
                IPAddress nowIPAddress = new IPAddress(new byte[4]);
                if (IPAddress.TryParse(key, out nowIPAddress))
                {
                    if (IPandPort == null)
                    {
                        IPandPort = new IPEndPoint(nowIPAddress, Port);
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    else
                    {
                        IPandPort.Address = nowIPAddress;
                        IP = nowIPAddress;
                        IsIPandPortCorrect = IsIPAddressCorrect && IsPortCorrect;
                    }
                    txt4.Focus();
                }
                else
                {//Parse出来ない。不要な"."だったなど。
                    tb.Text = tb.Text.Remove(addingOffset, tcs[0].AddedLength);
                    tb.Select(addingOffset, 0);
                    e.Handled = true;
                }
            }
            else
            {//"."以外を打ち込んだ
                ushort port = 0;
                // Values over 65535 fail, such as "65536" after typing a final "6". A box left
                // empty also fails; both cases go to the illegal branch.
                if (ushort.TryParse(txtPort.Text, out port))
                {//Parseできた
                    Port = port;//Portの変更
                    if (IPandPort == null)
                    {
                        if (IP == null)
                        {
                            IPandPort = new IPEndPoint(new IPAddress(new byte[] { IP1, IP2, IP3, IP4 }), Port);

                        }
                        else
                        {
                            IPandPort = new IPEndPoint(IP, Port);
                        }
                    }
                    else
                    {
                        // Changing Port on the existing endpoint raises no property change; Port
                        // itself was already assigned above.
                        IPandPort.Port = Port;            //IPandPortの変更
                    }
                    // The disabled check runs after the endpoint was updated, so IPandPort holds
                    // the port even when it is flagged.
                    if (DisablePortList != null && DisablePortList.Contains(port))
                    {
                        PortErrorMessage = "Disable Port";
                        IsPortCorrect = false;
                    }
                    else
                        IsPortCorrect = true;
                }
                else
                {//Parse出来ない→変な文字を打ち込もうとしている
                    // Removes only the characters just added, for example turning "65536" back
                    // into "6553", and puts the caret where they began. PortErrorMessage is set
                    // before the flag so the tooltip picks up the new message.
                    tb.Text = tb.Text.Remove(addingOffset, tcs[0].AddedLength);
                    tb.Select(addingOffset, 0);
                    PortErrorMessage = "Illegal Port";
                    IsPortCorrect = false;
                    e.Handled = true;
                }
            }
        }
    }
}
