/*
 * Backs the connection settings window. Four flags pick the link type (serial, web, USB or 218
 * device), a matching profile view model holds that type's settings, and both are kept in
 * NewProfile.xml in a "Common ComTool Profiles" folder under the user's Personal folder. On
 * construction LoadCommType reads the flags, then OpenProfile builds the profile and LoadNew fills
 * it from the file. OK validates the profile, raises ViewClose(true), writes a default file with
 * SaveNew if none exists, then overwrites it with current values through UpdateNew. Cancel raises
 * ViewClose(false) and saves nothing.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Xml;
using System.IO;
using System.Windows.Input;
using System.Windows;

using Selbera.CommTool.ADATool.Command;

namespace Selbera.CommTool.ADATool.Profile.ViewModel
{
    public class ProfileWindowViewModel : ViewModelBase
    {
        #region Constructors

        public ProfileWindowViewModel()
        {
            OKCommand = new RelayCommand(OK);
            CancelCommand = new RelayCommand(Cancel);
            // All four open commands share OpenProfile, which ignores which button was pressed and
            // rebuilds the profile from the current flags, so the flags must already hold the new
            // choice when a command runs.
            OpenSerialProfileCommand = new RelayCommand(OpenProfile);
            OpenWebProfileCommand = new RelayCommand(OpenProfile);
            OpenUSBProfileCommand = new RelayCommand(OpenProfile);
            Open218ProfileCommand = new RelayCommand(OpenProfile);

            // LoadCommType must run before OpenProfile. Without a saved file all four flags stay
            // false, OpenProfile creates nothing and Profile stays null, which OK then treats as
            // no link type chosen.
            LoadCommType();
            OpenProfile();

        }

        #endregion


        #region Event handlers

        /// <summary>
        /// 申请于设置视图的关闭事件, 可以根据逻辑封装对应的方法
        /// </summary>
        public event ViewCloseEventHandler ViewClose;
        /// <summary>
        /// The handler receives true when OK passed validation and false on Cancel. Both invoke the
        /// event directly, so a handler must be attached before either command runs.
        /// </summary>
        public delegate void ViewCloseEventHandler(bool result);

        #endregion


        #region Commands

        // Instance of command
        public ICommand OKCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand CommTypeChangedCommand { get; private set; }


        // Instances of opening profile command
        public ICommand OpenSerialProfileCommand { get; private set; }
        public ICommand OpenWebProfileCommand { get; private set; }
        public ICommand OpenUSBProfileCommand { get; private set; }
        public ICommand Open218ProfileCommand { get; private set; }

        #endregion


        #region Combobox Items~


        /// <summary>
        /// The four link flags are independent fields, and nothing here clears the others when one
        /// is set. If several are true, OpenProfile keeps the last match in the order serial, web,
        /// USB, 218.
        /// </summary>
        private bool _IsSerial;
        /// <summary>
        /// 当前是串口通讯连接
        /// </summary>
        public bool IsSerial
        {
            get { return _IsSerial; }
            set
            {
                if (_IsSerial != value)
                {
                    _IsSerial = value;

                    NotifyPropertyChanged("IsSerial");
                }
            }
        }

        private bool _IsWeb;
        /// <summary>
        /// 当前是Web连接
        /// </summary>
        public bool IsWeb
        {
            get { return _IsWeb; }
            set
            {
                if (_IsWeb != value)
                {
                    _IsWeb = value;

                    NotifyPropertyChanged("IsWeb");
                }
            }
        }

        private bool _IsUSB;
        /// <summary>
        /// 当前是USB连接
        /// </summary>
        public bool IsUSB
        {
            get { return _IsUSB; }
            set
            {
                if (_IsUSB != value)
                {
                    _IsUSB = value;

                    NotifyPropertyChanged("IsUSB");
                }
            }
        }

        private bool _Is218;
        /// <summary>
        /// 当前是218设备连接
        /// </summary>
        public bool Is218
        {
            get { return _Is218; }
            set
            {
                if (_Is218 != value)
                {
                    _Is218 = value;

                    NotifyPropertyChanged("Is218");
                }
            }
        }



        /// <summary>
        /// Holds one of the four profile view models, or null when no flag is set. OK casts it
        /// according to the flags, and UpdateNew picks the XML node by its Identify value.
        /// </summary>
        private ProfileViewModelBase _Profile;
        /// <summary>
        /// 当前所选择的Profile
        /// </summary>
        public ProfileViewModelBase Profile
        {
            get { return _Profile; }
            set
            {
                if (_Profile != value)
                {
                    _Profile = value;

                    NotifyPropertyChanged("Profile");
                }
            }
        }




        /// for cancel command binding
        /// <summary>
        /// 取消所有更改, 关闭配置窗口
        /// </summary>
        public void Cancel()
        {
            // Closes without touching NewProfile.xml, so edits made in the window are dropped.
            ViewClose(false);
        }

        /// for ok command binding
        /// <summary>
        /// 应用所有更改, 关闭配置窗口
        /// </summary>
        public void OK()
        {
            // Serial settings need no check, so a serial profile passes straight through.
            if (IsSerial) { }

            if (IsWeb)
            {
                WebProfileViewModel wvm = Profile as WebProfileViewModel;
                // Only emptiness is checked: any non-empty IP and Port text, even "abc", passes.
                if (wvm.IP == "" || wvm.Port == "" || wvm.IP == null || wvm.Port == null)
                {
                    // The message text comes from LanguageHelper resources by key. The early
                    // return keeps the window open and nothing is saved.
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager
    .GetString("IP_OR_PORT_IS_NULL"), LanguageHelper.Manager
    .GetString("REMINDER"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }

            if (IsUSB)
            {
                USBProfileViewModel uvm = Profile as USBProfileViewModel;
                // Both a missing selection and one equal to "" are rejected.
                if (uvm.SelectedDevice == null || uvm.SelectedDevice.Equals(""))
                {
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager
    .GetString("NO_SELECETED_DEVICE"), LanguageHelper.Manager
    .GetString("REMINDER"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
            }

            if (Is218)
            {
                // The 218 profile gets the same selection check and the same message as USB.
                Device218ProfileViewModel dvm = Profile as Device218ProfileViewModel;
                if (dvm.SelectedDevice == null || dvm.SelectedDevice.Equals(""))
                {
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager
    .GetString("NO_SELECETED_DEVICE"), LanguageHelper.Manager
    .GetString("REMINDER"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;

                }
            }

            // With no link type chosen there is no profile to open or save, so the window stays open.
            if (Profile == null)
                return;

            ///only ok do close the config window

            ViewClose(true);
            // Saving runs after ViewClose(true) has been raised, so the handler sees the result
            // before NewProfile.xml is written.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");

            // On first use the file does not exist, so SaveNew writes the skeleton that UpdateNew
            // needs. UpdateNew only edits existing attributes and writes nothing when the file is
            // missing.
            if (!File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml"))
            {
                SaveNew();
            }
            UpdateNew();
        }


        /// <summary>
        /// open e certain profile view
        /// </summary>
        private void OpenProfile()
        {
            // Each matching flag replaces Profile with a fresh instance holding its constructor
            // defaults. When the file exists, LoadNew then replaces it again with values read from
            // it.
            if (IsSerial)
                Profile = new SerialProfileViewModel();
            if (IsWeb)
                Profile = new WebProfileViewModel();
            if (IsUSB)
                Profile = new USBProfileViewModel();
            if (Is218)
                Profile = new Device218ProfileViewModel();
            // LoadNew has no branch for the 218 type, so for that type the fresh
            // Device218ProfileViewModel created above is the one kept.
            LoadNew();
        }

        #endregion





        #region New profile xml



        /// save profile data, include profiles' datas
        /// <summary>
        /// 保存配置窗口的配置项
        /// </summary>
        private void SaveNew()
        {
            // Builds the default file: root NewProfile, a CommType element carrying the four flags
            // with serial selected, and Serial, Web and USB child elements. Empty attribute values
            // mean not set and are skipped by LoadNew, so a fresh serial profile keeps its
            // constructor defaults. There is no child element for the 218 type; only its flag is
            // stored.
            XmlDocument NewXml = new XmlDocument();

            //create declaration
            NewXml.CreateXmlDeclaration("1.0", "utf-8", "yes");
            //create root node
            XmlNode NewProfile = NewXml.CreateElement("NewProfile");
            NewXml.AppendChild(NewProfile);

            //create type choose node
            XmlElement CommTypeNode = NewXml.CreateElement("CommType");
            //create different profile node
            XmlElement SerialNode = NewXml.CreateElement("Serial");
            XmlElement WebNode = NewXml.CreateElement("Web");
            XmlElement USBNode = NewXml.CreateElement("USB");


            //the CommType node is opend by default
            CommTypeNode.SetAttribute("IsSerial", true.ToString());
            CommTypeNode.SetAttribute("IsWeb", false.ToString());
            CommTypeNode.SetAttribute("IsUSB", false.ToString());
            CommTypeNode.SetAttribute("Is218", false.ToString());

            //whatever for other types node
            NewProfile.AppendChild(CommTypeNode);
            CommTypeNode.AppendChild(SerialNode);
            CommTypeNode.AppendChild(WebNode);
            CommTypeNode.AppendChild(USBNode);

            //type Serial's attributes
            SerialNode.SetAttribute("SelectedSerialPort", "");
            SerialNode.SetAttribute("SelectedBaudRate", "");
            SerialNode.SetAttribute("SelectedDataBit", "");
            SerialNode.SetAttribute("SelectedStopBit", "");
            SerialNode.SetAttribute("SelectedParityBit", "");
            // Handshake is stored by enum name, and LoadNew reads "None" back with Enum.Parse.
            SerialNode.SetAttribute("SelectedHandshake", "None");
            SerialNode.SetAttribute("IsDTR", false.ToString());
            SerialNode.SetAttribute("IsRTS", false.ToString());

            //type Web's attributes
            WebNode.SetAttribute("IP", "");
            WebNode.SetAttribute("Port", "");
            WebNode.SetAttribute("SelectedProtocol", "");

            //type USB's attributes
            USBNode.SetAttribute("VID", "");
            USBNode.SetAttribute("PID", "");
            // IsHex and IsDecimal use the same "True"/"False" text that bool.ToString produces, so
            // bool.Parse can read them back.
            USBNode.SetAttribute("IsHex", "True");
            USBNode.SetAttribute("IsDecimal", "False");


            //Save
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");
            NewXml.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml");
        }




        /// update profile data, including profiles' datas
        /// <summary>
        /// 更新窗口所有数据
        /// </summary>
        private void UpdateNew()
        {
            // When the file exists, writes the window's state into it: the four flags, then only
            // the node that matches Profile.Identify. The saved values of the other nodes are left
            // as they were.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml"))
            {
                XmlDocument NewXml = new XmlDocument();
                NewXml.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml");

                //xmlnodes for below judgment
                XmlNode xn1 = NewXml.SelectSingleNode("/NewProfile/CommType");
                // These lookups assume SaveNew's layout. If a node or attribute is missing, the
                // lookup yields null and the assignment below throws.
                XmlNode xn2 = NewXml.SelectSingleNode("/NewProfile/CommType/Serial");
                XmlNode xn3 = NewXml.SelectSingleNode("/NewProfile/CommType/Web");
                XmlNode xn4 = NewXml.SelectSingleNode("/NewProfile/CommType/USB");


                //store the different communication's state, the program will automatically know the communication should be established
                xn1.Attributes["IsSerial"].Value = IsSerial.ToString();
                xn1.Attributes["IsWeb"].Value = IsWeb.ToString();
                xn1.Attributes["IsUSB"].Value = IsUSB.ToString();
                xn1.Attributes["Is218"].Value = Is218.ToString();


                // OK returns before saving when Profile is null, so it is set here.
                switch (Profile.Identify)
                {
                    case DeviceCommTypes.Serial:
                        SerialProfileViewModel vmSerial = Profile as SerialProfileViewModel;
                        xn2.Attributes["SelectedSerialPort"].Value = vmSerial.SelectedSerialPort;
                        // Numbers and enums are stored as text, for example baud 9600 as "9600"
                        // and StopBits.Two as "Two", which is what LoadNew parses back.
                        xn2.Attributes["SelectedBaudRate"].Value = vmSerial.SelectedBaudRate.ToString();
                        xn2.Attributes["SelectedDataBit"].Value = vmSerial.SelectedDataBit.ToString();
                        xn2.Attributes["SelectedStopBit"].Value = vmSerial.SelectedStopBit.ToString();
                        xn2.Attributes["SelectedParityBit"].Value = vmSerial.SelectedParityBit.ToString();
                        xn2.Attributes["SelectedHandshake"].Value = vmSerial.SelectedHandshake.ToString();
                        xn2.Attributes["IsDTR"].Value = vmSerial.IsDTR.ToString();
                        xn2.Attributes["IsRTS"].Value = vmSerial.IsRTS.ToString();
                        break;

                    case DeviceCommTypes.Web:
                        WebProfileViewModel vmWeb = Profile as WebProfileViewModel;
                        xn3.Attributes["IP"].Value = vmWeb.IP;
                        xn3.Attributes["Port"].Value = vmWeb.Port;
                        // The protocol is stored as its index in ProtocolList rather than as its
                        // text, so the second entry is saved as "1". With nothing selected, the
                        // previously saved index stays.
                        if (!(vmWeb.SelectedProtocol == null || vmWeb.SelectedProtocol.Equals("") || vmWeb.SelectedProtocol == string.Empty))
                            xn3.Attributes["SelectedProtocol"].Value = vmWeb.ProtocolList.IndexOf(vmWeb.SelectedProtocol).ToString();
                        break;

                    case DeviceCommTypes.USB:
                        USBProfileViewModel vmUSB = Profile as USBProfileViewModel;
                        xn4.Attributes["VID"].Value = vmUSB.VID;
                        xn4.Attributes["PID"].Value = vmUSB.PID;
                        xn4.Attributes["IsHex"].Value = vmUSB.IsHex.ToString();
                        xn4.Attributes["IsDecimal"].Value = vmUSB.IsDecimal.ToString();
                        break;
                }
                // An Identify value with no case above changes only the four flags before this
                // save.
                NewXml.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml");

            }
        }



        /// 读取新Profile, 其中读取的是通讯类型
        /// <summary>
        /// load new profile, only including commtype profile
        /// </summary>
        private void LoadCommType()
        {
            // Restores the four flags from the CommType element; without a file they keep their
            // default false. Each attribute must be present and hold "True" or "False" in any
            // case, or bool.Parse throws. Setting them through the properties raises change
            // notifications.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");

            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml"))
            {
                XmlDocument NewXml = new XmlDocument();
                NewXml.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml");

                string xnNewProfile1 = @"/NewProfile/CommType";

                //whivh node, their attributes stand for which type the user selected
                XmlNode xnChoose = NewXml.SelectSingleNode(xnNewProfile1);
                IsSerial = bool.Parse(xnChoose.Attributes["IsSerial"].Value);
                IsWeb = bool.Parse(xnChoose.Attributes["IsWeb"].Value);
                IsUSB = bool.Parse(xnChoose.Attributes["IsUSB"].Value);
                Is218 = bool.Parse(xnChoose.Attributes["Is218"].Value);

            }
        }





        /// 加载对应配置项的值到配置窗口
        /// load new profile
        /// <summary>
        /// 加载对应配置项的值到配置窗口
        /// </summary>
        private void LoadNew()
        {
            // Rebuilds Profile from the file for whichever flags are set. Each branch starts from
            // a fresh view model and applies only non-empty attributes, so blanks written by
            // SaveNew keep the constructor defaults. Branches run in the order serial, web, USB,
            // so a later true flag replaces an earlier profile.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml"))
            {
                XmlDocument NewXml = new XmlDocument();
                NewXml.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/NewProfile.xml");

                #region if IsSerial is true, then the values store in XML will display, otherwise will be empty or default state


                /*the first init operation is fostering in the open profile command, 
                 * which will check the comm type, then access the special profile init operation 
                 * following the choosed type
                 * Specially, if the profile(ssuch as Web's comm profile) has no idensity's vlues, this means what user chosed's
                 * comm type has no profile values detailed
                 * */

                if (IsSerial)
                {
                    Profile = new SerialProfileViewModel();
                    string xnNewProfile2 = @"/NewProfile/CommType/Serial";
                    XmlNode xnRelatedProfile = NewXml.SelectSingleNode(xnNewProfile2);

                    // A saved port is restored even if that port is no longer in SerialList.
                    if (xnRelatedProfile.Attributes["SelectedSerialPort"].Value != "")
                        (Profile as SerialProfileViewModel).SelectedSerialPort = xnRelatedProfile.Attributes["SelectedSerialPort"].Value;

                    if (xnRelatedProfile.Attributes["SelectedBaudRate"].Value != "")
                        (Profile as SerialProfileViewModel).SelectedBaudRate = int.Parse(xnRelatedProfile.Attributes["SelectedBaudRate"].Value);

                    if (xnRelatedProfile.Attributes["SelectedDataBit"].Value != "")
                        (Profile as SerialProfileViewModel).SelectedDataBit = int.Parse(xnRelatedProfile.Attributes["SelectedDataBit"].Value);

                    // Enum.Parse accepts the enum names UpdateNew writes, for example "One" or
                    // "Two" for stop bits.
                    if (xnRelatedProfile.Attributes["SelectedStopBit"].Value != "")
                        (Profile as SerialProfileViewModel).SelectedStopBit = (StopBits)Enum.Parse(typeof(StopBits), xnRelatedProfile.Attributes["SelectedStopBit"].Value);

                    if (xnRelatedProfile.Attributes["SelectedParityBit"].Value != "")
                        (Profile as SerialProfileViewModel).SelectedParityBit = (Parity)Enum.Parse(typeof(Parity), xnRelatedProfile.Attributes["SelectedParityBit"].Value);

                    if (xnRelatedProfile.Attributes["SelectedHandshake"].Value != "")
                        (Profile as SerialProfileViewModel).SelectedHandshake = (Handshake)Enum.Parse(typeof(Handshake), xnRelatedProfile.Attributes["SelectedHandshake"].Value);

                    if (xnRelatedProfile.Attributes["IsDTR"].Value != "")
                        (Profile as SerialProfileViewModel).IsDTR = bool.Parse(xnRelatedProfile.Attributes["IsDTR"].Value);

                    if (xnRelatedProfile.Attributes["IsRTS"].Value != "")
                        (Profile as SerialProfileViewModel).IsRTS = bool.Parse(xnRelatedProfile.Attributes["IsRTS"].Value);
                }
                #endregion


                #region if IsWeb is true
                if (IsWeb)
                {

                    Profile = new WebProfileViewModel();
                    string xnNewProfile3 = @"/NewProfile/CommType/Web";
                    XmlNode xnRelatedProfile = NewXml.SelectSingleNode(xnNewProfile3);

                    //since program default open the LAN connect, so, only store value just, no trigger
                    (Profile as WebProfileViewModel).IP = xnRelatedProfile.Attributes["IP"].Value;
                    (Profile as WebProfileViewModel).Port = xnRelatedProfile.Attributes["Port"].Value;

                    // The saved index picks the protocol from ProtocolList, so "1" restores the
                    // second entry. IP and Port above are copied even when empty.
                    if (xnRelatedProfile.Attributes["SelectedProtocol"].Value != "")
                        (Profile as WebProfileViewModel).SelectedProtocol = (Profile as WebProfileViewModel).ProtocolList[int.Parse(xnRelatedProfile.Attributes["SelectedProtocol"].Value)];
                }
                #endregion


                #region if IsUSB is true
                if (IsUSB)
                {
                    Profile = new USBProfileViewModel();
                    string xnNewProfile4 = @"/NewProfile/CommType/USB";
                    XmlNode xnRelatedProfile = NewXml.SelectSingleNode(xnNewProfile4);

                    (Profile as USBProfileViewModel).VID = xnRelatedProfile.Attributes["VID"].Value;
                    (Profile as USBProfileViewModel).PID = xnRelatedProfile.Attributes["PID"].Value;

                    // VID and PID are copied as text, empty or not. Only the two radix flags are
                    // skipped when blank.
                    if (xnRelatedProfile.Attributes["IsHex"].Value != "")
                        (Profile as USBProfileViewModel).IsHex = bool.Parse(xnRelatedProfile.Attributes["IsHex"].Value);

                    if (xnRelatedProfile.Attributes["IsDecimal"].Value != "")
                        (Profile as USBProfileViewModel).IsDecimal = bool.Parse(xnRelatedProfile.Attributes["IsDecimal"].Value);
                }
                #endregion

            }
        }

        #endregion



    }


}
