/*
 * Drives the main docking window. Each open tab is a LayoutAnchorable in view.dockingManager, and
 * it holds a device connection view, the socket server view or a read-only help text box. Commands
 * create tabs, and they close, disconnect or clear every connection tab. Saving a session writes
 * the layout with the AvalonDock serializer, then appends a DeviceComms section with each
 * connection's settings, texts and sent commands to the same XML file; restoring rebuilds the
 * layout first and reads that section back. ContentIDs keeps one index per tab, and the first
 * letter and trailing number of a ContentId are what restoration uses to rebuild the right view
 * and key. The enabled state and icons of the Disconnect, Close and Clear buttons follow whether
 * connection tabs remain, and changing the language saves the layout and restarts the application.
 */
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.DeviceComm;
using Selbera.CommTool.ADATool.DeviceComm.View;
using Selbera.CommTool.ADATool.Profile.View;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using WinForms=System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Selbera.CommTool.ADATool.Profile.ViewModel;
/////////////////////////////////////////////
namespace Selbera.CommTool.ADATool
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region fields

        //page status
        private bool _IsCheckSC;
        /// <summary>
        /// The three language flags are saved to and read from Language.xml as booleans, and
        /// SetLanguage picks the culture from them.
        /// </summary>
        private bool _IsCheckTC;
        private bool _IsCheckEN;

        //button status
        private bool _IsConnectionOperateEnable;

        //button recover path image
        private bool _IsRecoverEnable;
        /// <summary>
        /// Icon paths are pack URIs into the application's Image resources, and each button has an
        /// Enable and a Disable icon that is swapped together with the matching enabled flag.
        /// </summary>
        private string _RecoverPath;

        //button disc path image
        private string _DiscPath;

        //button Close path image
        private string _CloseConnectionPath;

        //button Clear path image
        private string _ClearSessionPath;

        //command button
        public ICommand OpenProfileCommand { get; private set; }
        /// <summary>
        /// Each command is a RelayCommand built in the constructor from only a parameterless method
        /// of this class, so button availability is carried by IsConnectionOperateEnable and
        /// IsRecoverEnable.
        /// </summary>
        public ICommand CustomLoadConfigCommand { get; private set; }
        public ICommand CustomSaveConfigCommand { get; private set; }
        public ICommand CreateSocketServerCommand { get; private set; }
        public ICommand LanguageCheckedCommand { get; private set; }
        public ICommand DisconnectAllCommand { get; private set; }
        public ICommand DeleteAllConnectingCommand { get; private set; }
        public ICommand RecoverPreviousSessionCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand ClearAllCommand { get; private set; }

        #endregion

        /// <summary>
        /// Must be assigned by the owning window before any command or handler runs, since every
        /// tab operation goes through view.dockingManager and restores are queued on
        /// view.Dispatcher.
        /// </summary>
        public MainWindowView view = null;
        /// <summary>
        /// Holds the serializer of the most recent ReadLayoutXml run; SaveLayout builds its own and
        /// does not use this one.
        /// </summary>
        public XmlLayoutSerializer serializer = null;

        #region Fields

        /// <summary>
        /// Maps an index to a tab ContentId. Key 0 is the help tab, key 101 is the socket server
        /// tab, and connection tabs take keys from 1 upwards. The key of a restored tab is read
        /// back from the number after the last '_' of its ContentId, so the key and that trailing
        /// number have to agree.
        /// </summary>
        private SortedList<int, string> _ContentIDs = new SortedList<int, string>();

        //list that record ContentID to name tab when defult name has been used

        #endregion

        #region Class Logic
        /// <summary>
        /// constructor for MainWindowVM
        /// init command button
        /// init page status and button status and button image path
        /// create "Common ComTool Profiles" folder in My Documents path to save and load setting profiles
        /// judge whether exit "Layout.xml" file to enable or disable recover button
        /// </summary>
        public MainWindowViewModel()
        {
            this.OpenProfileCommand = new RelayCommand(new Action(CreateNew));
            this.CustomLoadConfigCommand = new RelayCommand(new Action(CustomLoadConfig));
            this.CustomSaveConfigCommand = new RelayCommand(new Action(CustomSaveConfig));
            this.CreateSocketServerCommand = new RelayCommand(new Action(CreateNewSocketServer));
            this.LanguageCheckedCommand = new RelayCommand(new Action(SetLanguage));
            this.RecoverPreviousSessionCommand = new RelayCommand(new Action(RecoverPreviousSession));
            this.DisconnectAllCommand = new RelayCommand(new Action(DisconnectAll));
            this.DeleteAllConnectingCommand = new RelayCommand(new Action(DeleteAllConnecting));
            this.HelpCommand = new RelayCommand(new Action(OpenHelpPage));
            this.ClearAllCommand = new RelayCommand(new Action(ClearAll));
            //default page status
            this.IsCheckSC = true;
            this.IsCheckTC = false;
            this.IsCheckEN = false;
            //default button status
            this.IsConnectionOperateEnable = false;
            //default button image path
            this.DiscPath = "pack://application:,,,/Image/DisconnectDisable.ico";
            this.CloseConnectionPath = "pack://application:,,,/Image/CloseDisable.ico";
            this.ClearSessionPath = "pack://application:,,,/Image/ClearDisable.ico";
            //clear list every startup
            ContentIDs.Clear();
            //create "Common ComTool Profiles" folder in My Documents path to save and load setting profiles
            Directory.CreateDirectory(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles");
            //judge whether exit "Layout.xml" file
            if (File.Exists((System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Layout.xml")))
            {
                // Only the presence of Layout.xml is checked here, not its content; SetLanguage
                // writes that file just before it restarts the application.
                this.IsRecoverEnable = true;
                this.RecoverPath = "pack://application:,,,/Image/RecoverEnable.ico";
            }
            //if it exits, recover button is enable
            else
            {
                this.IsRecoverEnable = false;
                this.RecoverPath = "pack://application:,,,/Image/RecoverDisable.ico";
            }
            //if it not exits, recover button is disable
        }

        #endregion

        #region properties
        /// <summary>
        /// The getter returns the live list, so code outside this class sees and changes the same
        /// keys that NamedContentID scans.
        /// </summary>
        public SortedList<int, string> ContentIDs
        {
            get { return _ContentIDs; }
            set { _ContentIDs = value; }
        }

        /// <summary>
        /// Each setter raises a change notification only when the value actually changes, so bound
        /// controls refresh once per real change.
        /// </summary>
        public bool IsCheckSC
        {
            get
            {
                return _IsCheckSC;
            }

            set
            {
                if (_IsCheckSC != value)
                {
                    _IsCheckSC = value;
                    NotifyPropertyChanged("IsCheckSC");
                }
            }
        }

        public bool IsCheckTC
        {
            get
            {
                return _IsCheckTC;
            }

            set
            {
                if (_IsCheckTC != value)
                {
                    _IsCheckTC = value;
                    NotifyPropertyChanged("IsCheckTC");
                }
            }
        }

        public bool IsCheckEN
        {
            get
            {
                return _IsCheckEN;
            }

            set
            {
                if (_IsCheckEN != value)
                {
                    _IsCheckEN = value;
                    NotifyPropertyChanged("IsCheckEN");
                }
            }
        }

        /// <summary>
        /// Bound to the Disconnect, Close and Clear buttons; every place that changes it also swaps
        /// DiscPath, CloseConnectionPath and ClearSessionPath to the matching Enable or Disable
        /// icon.
        /// </summary>
        public bool IsConnectionOperateEnable
        {
            get
            {
                return _IsConnectionOperateEnable;
            }

            set
            {
                if (_IsConnectionOperateEnable != value)
                {
                    _IsConnectionOperateEnable = value;
                    NotifyPropertyChanged("IsConnectionOperateEnable");
                }
            }
        }

        /// <summary>
        /// Set only in the constructor, so a Layout.xml written later in the same run does not
        /// enable Recover until the next start.
        /// </summary>
        public bool IsRecoverEnable
        {
            get
            {
                return _IsRecoverEnable;
            }

            set
            {
                if (_IsRecoverEnable != value)
                {
                    _IsRecoverEnable = value;
                    NotifyPropertyChanged("IsRecoverEnable");
                }
            }
        }

        //notify path changed
        public string RecoverPath
        {
            get { return _RecoverPath; }
            set
            {
                if (_RecoverPath != value)
                {
                    _RecoverPath = value;
                    NotifyPropertyChanged("RecoverPath");
                }
            }
        }

        public string DiscPath
        {
            get { return _DiscPath; }
            set
            {
                if (_DiscPath != value)
                {
                    _DiscPath = value;
                    NotifyPropertyChanged("DiscPath");
                }
            }
        }

        public string CloseConnectionPath
        {
            get { return _CloseConnectionPath; }
            set
            {
                if (_CloseConnectionPath != value)
                {
                    _CloseConnectionPath = value;
                    NotifyPropertyChanged("CloseConnectionPath");
                }
            }
        }

        public string ClearSessionPath
        {
            get { return _ClearSessionPath; }
            set
            {
                if (_ClearSessionPath != value)
                {
                    _ClearSessionPath = value;
                    NotifyPropertyChanged("ClearSessionPath");
                }
            }
        }

        #endregion

        #region Member function

        //create serial port connection
        public void CreateNew()
        {
            // ShowDialog blocks until the profile window closes, and a tab is created only when it
            // returns true; a cancelled or closed dialog gives false or null.
            ProfileWindowView pv = new ProfileWindowView();
            bool? result = pv.ShowDialog();
            if (result == true)
            {
                // The profile from the dialog is passed to the view and also set on its view
                // model, so dcbvm.Profile is the object that the switch below and NamedContentID
                // read.
                DeviceCommView dcv = new DeviceCommView(pv.pwvm.Profile);
                dcv.dcbvm.Profile = pv.pwvm.Profile;
                string title = null;
                // The title follows the device: the port name for serial, the IP and port joined
                // by ':' for web, and the selected device for USB and D218; other types leave it
                // null.
                switch (dcv.dcbvm.Profile.Identify)
                {
                    //link title with device name
                    case DeviceCommTypes.Serial:
                        title = (dcv.dcbvm.Profile as SerialProfileViewModel).SelectedSerialPort;
                        break;
                    case DeviceCommTypes.Web:
                        title = (dcv.dcbvm.Profile as WebProfileViewModel).IP + ":" + (dcv.dcbvm.Profile as WebProfileViewModel).Port;
                        break;
                    case DeviceCommTypes.USB:
                        title = (dcv.dcbvm.Profile as USBProfileViewModel).SelectedDevice;
                        break;
                    case DeviceCommTypes.D218:
                        title = (dcv.dcbvm.Profile as Device218ProfileViewModel).SelectedDevice;
                        break;
                    default:
                        break;
                }
                // Title and Content have to be set before NamedContentID, which reads both to
                // build the ContentId and records the new key in ContentIDs.
                LayoutAnchorable anchor = new LayoutAnchorable { Title = title };
                anchor.Content = dcv;
                dcv.anchor = anchor;
                NamedContentID(title, anchor);
                // The tab docks on the right, and the Hiding handler closes this connection
                // whenever the tab is closed.
                anchor.AddToLayout(view.dockingManager, AnchorableShowStrategy.Right);
                anchor.Hiding += CloseComAnchorable;
                anchor.IsSelected = true;
                //if tabitem has created, button Disconnect and Close and Clear is enable
                this.IsConnectionOperateEnable = true;
                this.DiscPath = "pack://application:,,,/Image/DisconnectEnable.ico";
                this.CloseConnectionPath = "pack://application:,,,/Image/CloseEnable.ico";
                this.ClearSessionPath = "pack://application:,,,/Image/ClearEnable.ico";
            }

        }
        //create socket server
        public void CreateNewSocketServer()
        {
            // No Hiding handler is attached to this tab, so closing it neither changes the
            // connection buttons nor removes key 101.
            LayoutAnchorable anchor = new LayoutAnchorable();
            WebServerView wsv = new WebServerView();
            anchor.Content = wsv;
            // This fixed ContentId is how the other methods recognise the socket server tab and
            // leave it out of connection handling. Key 101 is outside the small numbers used for
            // connection tabs. A second server tab reuses the same key.
            anchor.ContentId = "192.168.81.16";
            ContentIDs[101] = anchor.ContentId;
            anchor.AddToLayout(view.dockingManager, AnchorableShowStrategy.Right);
            anchor.IsSelected = true;
        }
        //create help page
        private void OpenHelpPage()
        {
            // Key 0 marks an open help tab, so this command toggles: it creates the tab when the
            // key is absent and hides the existing tab otherwise.
            if (!ContentIDs.ContainsKey(0))
            {
                LayoutAnchorable anchor = new LayoutAnchorable();
                var tb = new TextBox();
                anchor.Content = tb;
                // The help text comes from the current language's resources, so an open help tab
                // keeps its text until the restart after a language change rebuilds it in
                // LoadProfile.
                tb.Text = LanguageHelper.Manager.GetString("HELP_TEXT");
                tb.IsReadOnly = true;
                tb.TextWrapping = TextWrapping.Wrap;
                tb.FontSize = 16;
                tb.Background = new SolidColorBrush(Color.FromArgb(255, 195, 200, 178));
                anchor.ContentId = "HelperText";
                ContentIDs.Add(0, anchor.ContentId);
                anchor.AddToLayout(view.dockingManager, AnchorableShowStrategy.Right);
                // CloseHelpAnchorable frees key 0 when this tab hides, which lets the next call
                // create a fresh help tab.
                anchor.Hiding += CloseHelpAnchorable;
                anchor.IsSelected = true;
            }else{
                //help page already exists
                var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
                // Hide(true) raises the tab's Hiding event, so CloseHelpAnchorable runs and
                // removes key 0.
                foreach (var u in panel)
                {
                    if(u.ContentId.Equals("HelperText"))
                        u.Hide(true);
                }
                //hide help page
            }

        }
        /// <summary>
        /// Runs from a connection tab's Hiding event. It closes that tab's connection, empties the
        /// layout's hidden list, and then counts the connection tabs to decide whether the buttons
        /// stay enabled.
        /// </summary>
        private void CloseComAnchorable(object sender, CancelEventArgs e)
        {
            // The cast assumes a DeviceCommView, and this handler is attached only to connection
            // tabs, in CreateNew and LoadProfile.
            LayoutAnchorable anchor = sender as LayoutAnchorable;
            (anchor.Content as DeviceCommView).dcbvm.Close();
            view.dockingManager.Layout.Hidden.Clear();
            //if all connections has been closed, button Disconnect and Close and Clear is disalbe
            var num = 0;
            // num counts every anchorable except the help and socket server tabs, and the tab
            // being hidden is still in the layout here. For example, with two connection tabs
            // open, closing one gives num 2 and the buttons stay enabled; with one tab, num is 1
            // and they are disabled.
            var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>();
            foreach (var u in panel)
            {
                if (!u.ContentId.Equals("HelperText") && !u.ContentId.Equals("192.168.81.16"))
                {
                    num++;
                }
            }
            //count connections
            if (num > 1)
            {

            }
            else
            {
                // Reached when at most one connection tab is counted, which happens when the tab
                // being closed is the last one.
                this.IsConnectionOperateEnable = false;
                this.DiscPath = "pack://application:,,,/Image/DisconnectDisable.ico";
                this.CloseConnectionPath = "pack://application:,,,/Image/CloseDisable.ico";
                this.ClearSessionPath = "pack://application:,,,/Image/ClearDisable.ico";
            }
        }
        //close help page
        private void CloseHelpAnchorable(object sender, CancelEventArgs e)
        {
            // Frees key 0 so that OpenHelpPage creates a new help tab next time; the key is the
            // only state kept for the help tab.
            ContentIDs.Remove(0);
        }
        //name ContentId after the device and the first free index
        private void NamedContentID(string title, LayoutAnchorable anchor)
        {
            int index = 0;
            DeviceCommView dcv = anchor.Content as DeviceCommView;
            if (ContentIDs != null)
            {
                // index ends as the length of the unbroken run of keys 1, 2, 3 and so on in the
                // sorted list, and the new tab takes index + 1, the lowest key missing from that
                // run. For example, keys 0, 1, 2 and 4 give index 2 and new key 3, and keys 0 and
                // 101 give new key 1.
                foreach (int key in ContentIDs.Keys)
                {
                    if (index == key - 1)
                        index++;
                }
            }
            // Every ContentId ends in '_' plus the key, which ReadLayoutXml parses back from after
            // the last '_'. Its first letter is what ReadLayoutXml uses to pick the profile type:
            // 'W' for web, 'U' for USB and 'T' for D218, while a serial id is rebuilt only when
            // its title starts with 'C'.
            switch (dcv.dcbvm.Profile.Identify)
            {
                case DeviceCommTypes.Serial:
                    // Example: title COM3 with free key 3 gives COM3_3.
                    anchor.ContentId = anchor.Title + "_" + (index + 1).ToString();
                    break;
                case DeviceCommTypes.Web:
                    // The ':' between IP and port becomes '_', so title host:8080 with key 2 gives
                    // Whost_8080_2, and the key is still the text after the last '_'.
                    anchor.ContentId = "W" + anchor.Title.Replace(":", "_") + "_" + (index + 1).ToString();
                    break;
                case DeviceCommTypes.USB:
                    // Keeps the first 17 characters of the title and drops the one at position 8,
                    // leaving 16; a title shorter than 17 characters makes Substring throw.
                    anchor.ContentId = "U" + anchor.Title.Substring(0, 17).Remove(8, 1) + "_" + (index + 1).ToString();
                    break;
                case DeviceCommTypes.D218:
                    // Built the same way as the USB id, with 'T' as the prefix.
                    anchor.ContentId = "T" + anchor.Title.Substring(0, 17).Remove(8, 1) + "_" + (index + 1).ToString();
                    break;
                default:
                    break;
            }
            // The scan above leaves index + 1 absent from the keys, so Add does not throw here.
            ContentIDs.Add(index + 1, anchor.ContentId);
        }
        //save connection info to layout
        public void SaveLayout(string pathConfig)
        {
            // Hidden tabs are dropped first, so the serialized layout and the DeviceComms section
            // both cover only the tabs still shown.
            view.dockingManager.Layout.Hidden.Clear();
            var layoutSerializer = new XmlLayoutSerializer(view.dockingManager);
            // StreamWriter overwrites the file, and the using block closes it before SaveProfile
            // loads the same path to append the connection data.
            using (var stream = new StreamWriter(pathConfig))
            {
                layoutSerializer.Serialize(stream);
            }
            // SaveProfile needs the LayoutRoot element that the serializer has just written to
            // this file.
            SaveProfile(pathConfig);
        }
        //recover layout from layout and profile
        public void RecoverLayout(string pathConfig)
        {
            // Each ReadLayoutXml call only queues work on the dispatcher, so both reads run later
            // in order and this method returns before anything is restored; callers queue their
            // follow-up work after these reads.
            ReadLayoutXml(pathConfig);
            ReadLayoutXml(pathConfig);
        }
        //reload layout.xml
        //[tab connect layout,text layout tree]
        public void ReadLayoutXml(string pathConfig)
        {
            //reload layout after clear now connection
            view.Dispatcher.BeginInvoke((System.Threading.ThreadStart)delegate
               {
                   // This delegate runs later on the UI thread, and each run builds a new
                   // serializer and keeps it in the field.
                   serializer = new XmlLayoutSerializer(view.dockingManager);
                   try
                   {

                       using (var stream = new StreamReader(pathConfig))
                       {
                           serializer.Deserialize(stream);
                           // panel is a deferred query, so LoadProfile walks the layout again and
                           // sees the content set in the loop below.
                           var panel = serializer.Manager.Layout.Descendents().OfType<LayoutAnchorable>();
                           // The keys are cleared only after Deserialize has succeeded, so a file
                           // that fails to deserialize leaves the old keys in place.
                           ContentIDs.Clear();
                           //clear connection info list
                           foreach (var u in panel)
                           {
                               if (u.ContentId == "HelperText")
                               {
                                   // Add throws on a second help tab in the file, and the catch
                                   // below reports that as a missing profile.
                                   ContentIDs.Add(0, u.ContentId);

                               }
                               else
                               {
                                   // The key is the number after the last '_' of the ContentId,
                                   // and the socket server tab keeps key 101.
                                   ContentIDs[u.ContentId == "192.168.81.16" ? 101 : int.Parse(u.ContentId.Substring(u.ContentId.LastIndexOf('_') + 1))] = u.ContentId;
                               }
                               //save connection info to ContentIds list

                               if (u.Content == null)
                               {
                                   // The first character of the ContentId picks the profile type,
                                   // matching the prefixes NamedContentID writes; the new view
                                   // gets an empty profile that LoadProfile fills from the
                                   // DeviceComms section, and ids starting with any other letter
                                   // get no content.
                                   switch (u.ContentId[0])
                                   {
                                       case 'C':
                                           u.Content = new DeviceCommView(new SerialProfileViewModel());
                                           break;
                                       case 'W':
                                           u.Content = new DeviceCommView(new WebProfileViewModel());
                                           break;
                                       case 'U':
                                           u.Content = new DeviceCommView(new USBProfileViewModel());
                                           break;
                                       case 'T':
                                           u.Content = new DeviceCommView(new Device218ProfileViewModel());
                                           break;
                                       case 'V':
                                           break;
                                       default:
                                           break;
                                   }
                               }
                           }
                           //create new connection
                           LoadProfile(panel, pathConfig);
                           //set connection
                       }
                   }
                   catch
                   {
                       // Any failure while reading, parsing or rebuilding ends here with one
                       // warning, and the keys and views built before the failure remain.
                       WinForms.MessageBox.Show(LanguageHelper.Manager.GetString("DO_NOT_FIND_THE_PROFILE"), LanguageHelper.Manager.GetString("REMINDER"), WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Warning);
                   }

               }, null);
        }
        //save all connection config xml file
        private void SaveProfile(string path)
        {
            // Reopens the layout file that SaveLayout has just written and adds a DeviceComms
            // element under LayoutRoot. Each connection tab gets a child named after its ContentId
            // with SendProfile, profile, Text and Commands children, and LoadProfile rebuilds
            // those names into XPath queries.
            var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>();
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(path);
            XmlNode nodelist = xmldoc.SelectSingleNode("LayoutRoot");
            XmlNode result = xmldoc.CreateElement("DeviceComms");
            nodelist.AppendChild(result);
            foreach (LayoutAnchorable l in panel)
            {
                // The help and socket server tabs hold no DeviceCommView, so they are left out.
                if (!l.ContentId.Equals("HelperText") && !l.ContentId.Equals("192.168.81.16"))
                {
                    DeviceCommView dcv = l.Content as DeviceCommView;
                    XmlElement anchorableXml = xmldoc.CreateElement(l.ContentId);
                    XmlElement sendProfileXml = xmldoc.CreateElement(l.ContentId + "_SendProfile");
                    // The profile element name puts the connection type first; for example, a
                    // serial tab with ContentId COM3_3 gets Serial_COM3_3.
                    XmlElement profileXml = xmldoc.CreateElement(dcv.dcbvm.Profile.Identify.ToString() + "_" + l.ContentId);
                    XmlElement textXml = xmldoc.CreateElement(l.ContentId + "_Text");
                    XmlElement commandsXml = xmldoc.CreateElement(l.ContentId + "_Commands");

                    result.AppendChild(anchorableXml);
                    anchorableXml.AppendChild(sendProfileXml);
                    anchorableXml.AppendChild(profileXml);
                    anchorableXml.AppendChild(textXml);
                    anchorableXml.AppendChild(commandsXml);

                    // Texts and counters are stored as attribute values, so the whole receive log
                    // of a tab goes into one attribute.
                    textXml.SetAttribute("ReceiveText", dcv.dcbvm.ReceiveText);
                    textXml.SetAttribute("RecCount", dcv.dcbvm.RecCount);
                    textXml.SetAttribute("SendCount", dcv.dcbvm.SendCount);
                    textXml.SetAttribute("SendedText", dcv.dcbvm.SendedText);
                    textXml.SetAttribute("SendingText", dcv.dcbvm.SendingText);

                    sendProfileXml.SetAttribute("IsHexSend", dcv.dcbvm.IsHexSend.ToString());
                    sendProfileXml.SetAttribute("IsHexShow", dcv.dcbvm.IsHexShow.ToString());
                    sendProfileXml.SetAttribute("TimeInterval", dcv.dcbvm.TimeInterval);
                    // Selections from fixed lists are stored as an index into their list rather
                    // than as text, and only when something is selected.
                    if (dcv.dcbvm.SelectedRecInterval != null && !dcv.dcbvm.SelectedRecInterval.Equals("") && dcv.dcbvm.SelectedRecInterval != string.Empty)
                        sendProfileXml.SetAttribute("SelectedRecInterval", dcv.dcbvm.RecIntervalList.IndexOf(dcv.dcbvm.SelectedRecInterval).ToString());
                    sendProfileXml.SetAttribute("SelectedTerminator", dcv.dcbvm.SelectedTerminator);
                    if (dcv.dcbvm.SelectedTimeShow != null && !dcv.dcbvm.SelectedTimeShow.Equals("") && dcv.dcbvm.SelectedTimeShow != string.Empty)
                        sendProfileXml.SetAttribute("SelectedTimeShow", dcv.dcbvm.TimeShowList.IndexOf(dcv.dcbvm.SelectedTimeShow).ToString());

                    // D218 connections write an empty profile element, so only their shared send
                    // settings, texts and commands are saved.
                    switch (dcv.dcbvm.Profile.Identify)
                    {
                        case DeviceCommTypes.Serial:
                            SerialProfileViewModel sv = dcv.dcbvm.Profile as SerialProfileViewModel;
                            profileXml.SetAttribute("SelectedSerialPort", sv.SelectedSerialPort);
                            profileXml.SetAttribute("SelectedBaudRate", sv.SelectedBaudRate.ToString());
                            profileXml.SetAttribute("SelectedDataBit", sv.SelectedDataBit.ToString());
                            profileXml.SetAttribute("SelectedStopBit", sv.SelectedStopBit.ToString());
                            profileXml.SetAttribute("SelectedParityBit", sv.SelectedParityBit.ToString());
                            profileXml.SetAttribute("SelectedHandshake", sv.SelectedHandshake.ToString());
                            profileXml.SetAttribute("IsDTR", sv.IsDTR.ToString());
                            profileXml.SetAttribute("IsRTS", sv.IsRTS.ToString());
                            break;
                        case DeviceCommTypes.Web:
                            WebProfileViewModel wv = dcv.dcbvm.Profile as WebProfileViewModel;
                            profileXml.SetAttribute("IP", wv.IP);
                            profileXml.SetAttribute("Port", wv.Port);
                            if (wv.SelectedProtocol != null && !wv.SelectedProtocol.Equals("") && wv.SelectedProtocol != string.Empty)
                                profileXml.SetAttribute("SelectedProtocol", wv.ProtocolList.IndexOf(wv.SelectedProtocol).ToString());
                            break;
                        case DeviceCommTypes.USB:
                            USBProfileViewModel uv = dcv.dcbvm.Profile as USBProfileViewModel;
                            profileXml.SetAttribute("VID", uv.VID);
                            profileXml.SetAttribute("PID", uv.PID);
                            profileXml.SetAttribute("IsHex", uv.IsHex.ToString());
                            profileXml.SetAttribute("IsDecimal", uv.IsDecimal.ToString());
                            break;
                        case DeviceCommTypes.D218:
                            break;
                        default:
                            break;
                    }
                    // Each sent command becomes one element named ContentId plus _Command, which
                    // LoadProfile finds by tag name.
                    foreach (var p in dcv.dcbvm.SendCommandList)
                    {
                        XmlElement empXml = xmldoc.CreateElement(l.ContentId + "_Command");
                        empXml.SetAttribute("ReSendedText", p.ReSendedText);
                        empXml.SetAttribute("CommandCount", p.CommandCount);
                        commandsXml.AppendChild(empXml);
                    }

                }
            }
            // Saving overwrites the file with the serializer's layout plus the appended section.
            xmldoc.Save(path);
        }
        //load connection config xml file
        private void LoadProfile(IEnumerable<LayoutAnchorable> anchors, string path)
        {
            // Called from ReadLayoutXml after the views exist. For each connection tab it links
            // the view back to its tab and attaches the Hiding handler, then copies the stored
            // settings, texts and sent commands into the view model, using the element names
            // SaveProfile wrote.
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(path);
                foreach (LayoutAnchorable l in anchors)
                {
                    if (!l.ContentId.Equals("HelperText") && !l.ContentId.Equals("192.168.81.16"))
                    {
                        DeviceCommView dcv = l.Content as DeviceCommView;
                        dcv.anchor = l;
                        l.Hiding += CloseComAnchorable;
                        // Example: ContentId COM3_3 gives
                        // /LayoutRoot/DeviceComms/COM3_3/COM3_3_SendProfile; if that node is
                        // missing, sendNodelist is null and the first attribute read throws into
                        // the catch.
                        string sendStr = "/LayoutRoot/DeviceComms/" + l.ContentId + "/" + l.ContentId + "_SendProfile";
                        XmlNode sendNodelist = xmldoc.SelectSingleNode(sendStr);
                        dcv.dcbvm.IsHexSend = bool.Parse(sendNodelist.Attributes["IsHexSend"].Value);
                        dcv.dcbvm.IsHexShow = bool.Parse(sendNodelist.Attributes["IsHexShow"].Value);
                        dcv.dcbvm.TimeInterval = sendNodelist.Attributes["TimeInterval"].Value;
                        if (sendNodelist.Attributes["SelectedRecInterval"] != null && sendNodelist.Attributes["SelectedRecInterval"].Value != "")
                            dcv.dcbvm.SelectedRecInterval = dcv.dcbvm.RecIntervalList[int.Parse(sendNodelist.Attributes["SelectedRecInterval"].Value)];
                        dcv.dcbvm.SelectedTerminator = sendNodelist.Attributes["SelectedTerminator"].Value;
                        if (sendNodelist.Attributes["SelectedTimeShow"] != null && sendNodelist.Attributes["SelectedTimeShow"].Value != "")
                            dcv.dcbvm.SelectedTimeShow = dcv.dcbvm.TimeShowList[int.Parse(sendNodelist.Attributes["SelectedTimeShow"].Value)];

                        // Identify comes from the empty profile that ReadLayoutXml created from
                        // the ContentId's first letter, so that letter decides which attributes
                        // are read.
                        switch (dcv.dcbvm.Profile.Identify)
                        {
                            case DeviceCommTypes.Serial:
                                SerialProfileViewModel sv = dcv.dcbvm.Profile as SerialProfileViewModel;
                                string profileStr = "/LayoutRoot/DeviceComms/" + l.ContentId + "/" + sv.Identify.ToString() + "_" + l.ContentId;
                                XmlNode profileNodelist = xmldoc.SelectSingleNode(profileStr);
                                sv.SelectedSerialPort = profileNodelist.Attributes["SelectedSerialPort"].Value;
                                sv.SelectedBaudRate = int.Parse(profileNodelist.Attributes["SelectedBaudRate"].Value);
                                sv.SelectedDataBit = int.Parse(profileNodelist.Attributes["SelectedDataBit"].Value);
                                // Enum.Parse takes the enum names written by ToString in
                                // SaveProfile, such as One or None.
                                sv.SelectedStopBit = (StopBits)Enum.Parse(typeof(StopBits), profileNodelist.Attributes["SelectedStopBit"].Value);
                                sv.SelectedParityBit = (Parity)Enum.Parse(typeof(Parity), profileNodelist.Attributes["SelectedParityBit"].Value);
                                sv.SelectedHandshake = (Handshake)Enum.Parse(typeof(Handshake), profileNodelist.Attributes["SelectedHandshake"].Value);
                                sv.IsDTR = bool.Parse(profileNodelist.Attributes["IsDTR"].Value);
                                sv.IsRTS = bool.Parse(profileNodelist.Attributes["IsRTS"].Value);
                                break;
                            case DeviceCommTypes.Web:
                                WebProfileViewModel wv = dcv.dcbvm.Profile as WebProfileViewModel;
                                string profileStr1 = "/LayoutRoot/DeviceComms/" + l.ContentId + "/" + wv.Identify.ToString() + "_" + l.ContentId;
                                XmlNode profileNodelist1 = xmldoc.SelectSingleNode(profileStr1);
                                wv.IP = profileNodelist1.Attributes["IP"].Value;
                                wv.Port = profileNodelist1.Attributes["Port"].Value;
                                if (profileNodelist1.Attributes["SelectedProtocol"] != null && profileNodelist1.Attributes["SelectedProtocol"].Value != "")
                                    wv.SelectedProtocol = wv.ProtocolList[int.Parse(profileNodelist1.Attributes["SelectedProtocol"].Value)];
                                break;
                            case DeviceCommTypes.USB:
                                USBProfileViewModel uv = dcv.dcbvm.Profile as USBProfileViewModel;
                                string profileStr2 = "/LayoutRoot/DeviceComms/" + l.ContentId + "/" + uv.Identify.ToString() + "_" + l.ContentId;
                                XmlNode profileNodelist2 = xmldoc.SelectSingleNode(profileStr2);
                                uv.VID = profileNodelist2.Attributes["VID"].Value;
                                uv.PID = profileNodelist2.Attributes["PID"].Value;
                                uv.IsHex = bool.Parse(profileNodelist2.Attributes["IsHex"].Value);
                                uv.IsDecimal = bool.Parse(profileNodelist2.Attributes["IsDecimal"].Value);
                                break;
                            case DeviceCommTypes.D218:
                                break;
                            default:
                                break;
                        }
                        string textStr = "/LayoutRoot/DeviceComms/" + l.ContentId + "/" + l.ContentId + "_Text";
                        XmlNode textNodelist = xmldoc.SelectSingleNode(textStr);
                        dcv.dcbvm.RecCount = textNodelist.Attributes["RecCount"].Value;
                        dcv.dcbvm.ReceiveText = textNodelist.Attributes["ReceiveText"].Value;
                        dcv.dcbvm.SendingText = textNodelist.Attributes["SendingText"].Value;
                        dcv.dcbvm.SendedText = textNodelist.Attributes["SendedText"].Value;
                        dcv.dcbvm.SendCount = textNodelist.Attributes["SendCount"].Value;
                        // GetElementsByTagName searches the whole document, so commands are
                        // matched by their ContentId-based tag rather than by their position under
                        // this tab's element.
                        XmlNodeList commandlist = xmldoc.GetElementsByTagName(l.ContentId + "_Command");
                        // The list is cleared first, so loading replaces any existing commands
                        // instead of adding to them.
                        dcv.dcbvm.SendCommandList.Clear();
                        foreach (XmlNode p in commandlist)
                        {
                            // Each restored command is built with this tab's view model.
                            SendedCommand sc = new SendedCommand(dcv.dcbvm);
                            sc.ReSendedText = p.Attributes["ReSendedText"].Value;
                            sc.CommandCount = p.Attributes["CommandCount"].Value;
                            dcv.dcbvm.SendCommandList.Add(sc);
                        }
                    }
                    // The help tab's TextBox is not part of the serialized layout, so it is
                    // rebuilt here with the current language's help text and attached to
                    // CloseHelpAnchorable again.
                    if (l.ContentId.Equals("HelperText"))
                    {
                        var tb = new TextBox();
                        l.Content = tb;
                        tb.Text = LanguageHelper.Manager.GetString("HELP_TEXT");
                        tb.IsReadOnly = true;
                        tb.TextWrapping = TextWrapping.Wrap;
                        tb.FontSize = 16;
                        tb.Background = new SolidColorBrush(Color.FromArgb(255, 195, 200, 178));
                        l.Hiding += CloseHelpAnchorable;
                    }
                }
            }
            catch
            {
                // A failure on one tab ends the loop, so tabs after it keep their empty profiles
                // and get no Hiding handler.
                WinForms.MessageBox.Show(LanguageHelper.Manager.GetString("DO_NOT_FIND_THE_PROFILE"), LanguageHelper.Manager.GetString("REMINDER"), WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Warning);
            }

        }
        //save ui config
        //[layout path_layout]
        private void CustomSaveConfig()
        {
            // Only .xml files are offered; SaveLayout runs to completion before the success
            // message is shown.
            WinForms.SaveFileDialog sfd = new WinForms.SaveFileDialog();
            sfd.Filter = "文本文件(*.xml)|*.xml";
            if (sfd.ShowDialog() == WinForms.DialogResult.OK)
            {
                SaveLayout(sfd.FileName);
                WinForms.MessageBox.Show(LanguageHelper.Manager.GetString("SAVE_LAYOUT_SUCCESSFULLY"), LanguageHelper.Manager.GetString("REMINDER"), WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Exclamation);
            }
        }
        //load ui config
        //[layout path_connect]
        private void CustomLoadConfig()
        {
            WinForms.OpenFileDialog sfd = new WinForms.OpenFileDialog();
            sfd.Filter = "文本文件(*.xml)|*.xml";
            if (sfd.ShowDialog() == WinForms.DialogResult.OK)
            {
                // RecoverLayout only queues the restore, so the button update below is queued
                // after it and runs once the restored tabs exist.
                RecoverLayout(sfd.FileName);
                //set connection enable
                view.Dispatcher.BeginInvoke((System.Threading.ThreadStart)delegate
                {
                var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
                foreach (var u in panel)
                {
                    // Any connection tab enables the buttons; when there are none, the current
                    // button state is left as it is.
                    if (!u.ContentId.Equals("HelperText") && !u.ContentId.Equals("192.168.81.16"))
                    {
                        this.IsConnectionOperateEnable = true;
                        this.DiscPath = "pack://application:,,,/Image/DisconnectEnable.ico";
                        this.CloseConnectionPath = "pack://application:,,,/Image/CloseEnable.ico";
                        this.ClearSessionPath = "pack://application:,,,/Image/ClearEnable.ico";
                    }
                }
                }, null);

            }
        }
        //display and save language
        //[config language_language path]
        private void SetLanguage()
        {
            // Simplified Chinese wins when its flag is set, then Traditional Chinese, and English
            // is the fallback, so IsCheckEN itself is not read here.
            string strLang = null;
            if (this.IsCheckSC) strLang = "zh-CHS";
            else if (this.IsCheckTC) strLang = "zh-CHT";
            else strLang = "en-US";
            // The chosen culture is set on LanguageHelper.Manager, where the help text and message
            // box strings are looked up.
            LanguageHelper.Manager.Lang = strLang;
            //save user select language
            SaveLanguageProfile();
            // The language's XAML dictionary is added to the application's merged dictionaries,
            // where WPF resolves keys from the last added dictionary first.
            var dictionary = new ResourceDictionary()
            {
                Source = new Uri(string.Format(@"pack://application:,,,/Lang/{0}.xaml", strLang), UriKind.RelativeOrAbsolute)
            };
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
            //add new language string to App source
            var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
            // Every connection is closed before the layout is saved, and the Layout.xml written
            // below is what enables Recover on the next start.
            foreach (var u in panel)
            {
                //clear now connection
                if (!u.ContentId.Equals("HelperText") && !u.ContentId.Equals("192.168.81.16"))
                    (u.Content as DeviceCommView).dcbvm.Close();
            }
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles");
            SaveLayout(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Layout.xml");
            //save now layout
            WinForms.Application.Restart();
            // Restart starts a new instance of the application, and Shutdown then ends this WPF
            // instance.
            System.Windows.Application.Current.Shutdown();
            //restart application
        }
        //save LanguageProfile
        //[language path]
        public void SaveLanguageProfile()
        {
            // Writes Root/Language with the three flags as True or False strings and replaces any
            // earlier Language.xml; LoadLanguageProfile reads the same path and attributes.
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode xnode = xmldoc.CreateElement("Root");
            XmlElement xemp1Node = xmldoc.CreateElement("Language");
            xmldoc.AppendChild(xnode);
            xnode.AppendChild(xemp1Node);
            xemp1Node.SetAttribute("IsCheckSC", this.IsCheckSC.ToString());
            xemp1Node.SetAttribute("IsCheckTC", this.IsCheckTC.ToString());
            xemp1Node.SetAttribute("IsCheckEN", this.IsCheckEN.ToString());
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles");
            xmldoc.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Language.xml");
        }
        //load LanguageProfile
        //[language path]
        public void LoadLanguageProfile()
        {
            // A missing file leaves the flags as they are. A file without the Language node, or
            // with a value that is not a boolean, throws into the catch, and any flag set before
            // the failure keeps its new value.
            try
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles");
                if (File.Exists((Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Language.xml")))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Language.xml");
                    XmlNode nodelist = xmldoc.SelectSingleNode("/Root/Language");
                    this.IsCheckSC = bool.Parse(nodelist.Attributes["IsCheckSC"].Value);
                    this.IsCheckTC = bool.Parse(nodelist.Attributes["IsCheckTC"].Value);
                    this.IsCheckEN = bool.Parse(nodelist.Attributes["IsCheckEN"].Value);
                }
            }
            catch
            {
                WinForms.MessageBox.Show(LanguageHelper.Manager.GetString("DO_NOT_FIND_THE_PROFILE"), LanguageHelper.Manager.GetString("REMINDER"), WinForms.MessageBoxButtons.OK, WinForms.MessageBoxIcon.Warning);
            }
        }
        //recover previous layout
        //[layout path_connect]
        private void RecoverPreviousSession()
        {
            // Follows the same steps as CustomLoadConfig but uses the fixed Layout.xml that
            // SetLanguage writes, and does nothing when that file is absent.
            if (File.Exists((Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Layout.xml")))
            {
                RecoverLayout(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/Layout.xml");
                //set connection enable
                view.Dispatcher.BeginInvoke((System.Threading.ThreadStart)delegate
                {
                var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
                foreach (var u in panel)
                {
                    if (!u.ContentId.Equals("HelperText") && !u.ContentId.Equals("192.168.81.16"))
                    {
                        this.IsConnectionOperateEnable = true;
                        this.DiscPath = "pack://application:,,,/Image/DisconnectEnable.ico";
                        this.CloseConnectionPath = "pack://application:,,,/Image/CloseEnable.ico";
                        this.ClearSessionPath = "pack://application:,,,/Image/ClearEnable.ico";
                    }
                }
                }, null);
            }
        }
        //close and clear all connection
        //connect layout
        private void DeleteAllConnecting()
        {
            // ToList copies the tab list first, so hiding tabs during the loop does not change the
            // sequence being walked.
            var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
            foreach (var u in panel)
            {
                // Hide(true) raises Hiding on each connection tab, so CloseComAnchorable closes
                // its connection; the buttons are then disabled here whatever count that handler
                // made.
                if (!u.ContentId.Equals("HelperText")&& !u.ContentId.Equals("192.168.81.16"))
                    u.Hide(true);
            }
            //all anchorable display close trigger
            this.IsConnectionOperateEnable = false;
            this.DiscPath = "pack://application:,,,/Image/DisconnectDisable.ico";
            this.CloseConnectionPath = "pack://application:,,,/Image/CloseDisable.ico";
            this.ClearSessionPath = "pack://application:,,,/Image/ClearDisable.ico";
        }
        //disconnect all connection
        //connect layout
        private void DisconnectAll()
        {
            // Closes every connection but keeps the tabs, so the button state is left unchanged.
            var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
            foreach (var u in panel)
            {
                if (!u.ContentId.Equals("HelperText")&& !u.ContentId.Equals("192.168.81.16"))
                    (u.Content as DeviceCommView).dcbvm.Close();
            }
        }
        //clear all
        //connect layout
        private void ClearAll()
        {
            // Closes each connection, clears its received and sent data and resets the text
            // waiting to be sent to null; the tabs and the button state stay as they are.
            var panel = view.dockingManager.Layout.Descendents().OfType<LayoutAnchorable>().ToList();
            foreach (var u in panel)
            {
                if (!u.ContentId.Equals("HelperText")&& !u.ContentId.Equals("192.168.81.16"))
                {
                    (u.Content as DeviceCommView).dcbvm.Close();
                    (u.Content as DeviceCommView).dcbvm.RecClear();
                    (u.Content as DeviceCommView).dcbvm.SendClear();
                    (u.Content as DeviceCommView).dcbvm.SendingText = null;
                }
            }
        }
        #endregion

    }
}
