/*
 * Holds the editable state of a USB connection profile: vendor and product IDs typed as text, the
 * chosen device's location, and a list of found devices. Find searches for the typed IDs and Scan
 * lists every attached device, both through USBDevice.Find, and both fill DeviceList with entries
 * shaped like "VID_0483&PID_5740 location". Scan, Find and USBDeviceChanged then cut VID, PID and
 * Location back out of that text, so the entry format and this parsing must change together. BeHex
 * and BeDecimal rewrite the ID text between the two number formats, and the ID popup reloads saved
 * IDs from an XML file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Selbera.CommTool.ADATool.Command;
using Selbera.IO.USB;
using System.Windows.Input;
using System.Windows.Forms;
using System.Xml;
using System.IO;
namespace Selbera.CommTool.ADATool.Profile.ViewModel
{
    public class USBProfileViewModel : ProfileViewModelBase
    {
        public ICommand FindDeviceCommand {  get; private set; }
        
        public ICommand ScanDeviceCommand { get; private set; }

        public ICommand OpenIDListPopupCommand { get; private set; }

        public ICommand IsHexCommand { get; private set; }

        public ICommand IsDecimalCommand { get; private set; }
        public ICommand USBDeviceChangedCommand { get; private set; }

        #region Private Variables
        private string _VID;
        private string _PID;

        private string _Location;

        private ObservableCollection<string> _DeviceList = new ObservableCollection<string>();
        private string _SelectedDevice;

        private bool _USBEnabled;
        private bool _IsHex;
        private bool _IsDecimal;
        private bool _IsPopup;
        private ObservableCollection<DeviceVIDandPID> _IDList = new ObservableCollection<DeviceVIDandPID>();
        #endregion

        #region Public Properties
        /// <summary>
        /// IsHex and IsDecimal are separate flags that start as true and false. BeHex and BeDecimal
        /// convert the text but leave both flags alone, while Find and Scan read IsDecimal and
        /// USBDeviceChanged reads IsHex.
        /// </summary>
        public USBProfileViewModel()
        {
            Identify = DeviceCommTypes.USB;
            FindDeviceCommand = new RelayCommand(Find);
            ScanDeviceCommand = new RelayCommand(Scan);
            USBDeviceChangedCommand = new RelayCommand(USBDeviceChanged);
            OpenIDListPopupCommand = new RelayCommand(OpenIDListPopup);
            IsHexCommand = new RelayCommand(BeHex);
            IsDecimalCommand = new RelayCommand(BeDecimal);
            USBEnabled = true;

            IsHex = true;
            IsPopup = false;

            IDList.Clear();
        }
        public string VID
        {
            get
            {
                return _VID;
            }
            set
            {
                if (_VID != value)
                {
                    _VID = value;
                    NotifyPropertyChanged("VID");
                }
            }
        }
        public string PID
        {
            get
            {
                return _PID;
            }
            set
            {
                if (_PID != value)
                {
                    _PID = value;
                    NotifyPropertyChanged("PID");
                }
            }
        }
        /// <summary>
        /// Unlike the other properties, setting Location raises no change notification.
        /// </summary>
        public string Location
        {
            get
            {
                return _Location;
            }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                }
            }

        }
        /// <summary>
        /// Find and Scan clear and refill this same collection rather than replacing it, so
        /// listeners see each change through the collection's own events.
        /// </summary>
        public ObservableCollection<string> DeviceList
        {
            get
            {
                return _DeviceList;
            }
            set
            {
                if (_DeviceList != value)
                {
                    _DeviceList = value;
                    NotifyPropertyChanged("DeviceList");
                }
            }
        }
        public string SelectedDevice
        {
            get
            {
                return _SelectedDevice;
            }
            set
            {
                if (_SelectedDevice != value)
                {
                    _SelectedDevice = value;
                    NotifyPropertyChanged("SelectedDevice");
                }
            }
        }
        public bool USBEnabled
        {
            get
            {
                return _USBEnabled;
            }
            set
            {
                if (_USBEnabled != value)
                {
                    _USBEnabled = value;
                    NotifyPropertyChanged("USBEnabled");
                }
            }

        }

        public bool IsHex
        {
            get
            {
                return _IsHex;
            }

            set
            {
                if (_IsHex != value)
                {
                    _IsHex = value;
                    NotifyPropertyChanged("IsHex");
                }
            }
        }

        public bool IsDecimal
        {
            get
            {
                return _IsDecimal;
            }

            set
            {
                if (_IsDecimal != value)
                {
                    _IsDecimal = value;
                    NotifyPropertyChanged("IsDecimal");
                }
            }
        }

        public bool IsPopup
        {
            get
            {
                return _IsPopup;
            }

            set
            {
                if (_IsPopup != value)
                {
                    _IsPopup = value;
                    NotifyPropertyChanged("IsPopup");
                }
            }
        }

        public ObservableCollection<DeviceVIDandPID> IDList
        {
            get
            {
                return _IDList;
            }

            set
            {
                if (_IDList != value)
                {
                    _IDList = value;
                    NotifyPropertyChanged("IDList");
                }
            }
        }
        #endregion
        #region 戴入DLL里的函数然后响应

        /// <summary>
        /// Needs both IDs non-empty; otherwise it warns and leaves the list as it was.
        /// </summary>
        public void Find()
        {
            if (VID == null || VID.Equals("") || PID == null || PID.Equals(""))
            {
                MessageBox.Show(LanguageHelper.Manager.GetString("VID_OR_PID_IS_NULL"), LanguageHelper.Manager.GetString("WARNING"),
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            List<DeviceProperties> list = new List<DeviceProperties>();
            int vid, pid;
            // IsDecimal decides how the text is read. Text that does not parse, in either format,
            // leaves the ID at zero and still searches.
            if (IsDecimal)
            {
                int.TryParse(VID, out vid);
                int.TryParse(PID, out pid);
            }
            else
            {
                // Hex reading takes bare digits, so "0483" gives 1155.
                int.TryParse(VID, System.Globalization.NumberStyles.AllowHexSpecifier, 
                    System.Globalization.CultureInfo.InvariantCulture, out vid);
                int.TryParse(PID, System.Globalization.NumberStyles.AllowHexSpecifier, 
                    System.Globalization.CultureInfo.InvariantCulture, out pid);
            }
            
            // On success the list is rebuilt from the results; a successful search with no results
            // leaves the list empty and shows no warning.
            if (USBDevice.Find(vid, pid, ref list))
            {
                DeviceList.Clear();
                foreach (var item in list)
                {
                    // X4 pads to four upper-case hex digits, so 1155 is shown as "0483" whatever
                    // format the text boxes use.
                    DeviceList.Add("VID_" + item.VID.ToString("X4").Trim() + "&" + "PID_" + item.PID.ToString("X4").Trim() + " " + item.DeviceLocation);
                }

                if (DeviceList.Count != 0)
                {
                    SelectedDevice = DeviceList.First();
                    // Splitting "VID_0483&PID_5740 LOC" at '&' and then at spaces yields the word
                    // after the first space, so a location containing a space keeps only its first
                    // word.
                    Location = SelectedDevice.Split('&')[1].Split(' ')[1];
                }
            }
            else
            {
                DeviceList.Clear();
                MessageBox.Show(LanguageHelper.Manager.GetString("DO_NOT_FIND_THE_USB_DEVICE"), LanguageHelper.Manager.GetString("WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Lists devices of every ID, flattening the per-ID groups into DeviceList, and fills VID
        /// and PID from the first entry in the current format. Success is judged only by whether
        /// any entry was added.
        /// </summary>
        public void Scan()
        {
            Dictionary<USBVidPid, List<DeviceProperties>> deviceList = new Dictionary<USBVidPid, List<DeviceProperties>>();

            USBDevice.Find(ref deviceList);
            DeviceList.Clear();
            foreach (USBVidPid k in deviceList.Keys)
            {
                foreach (DeviceProperties p in deviceList[k])
                {
                    DeviceList.Add("VID_" + p.VID.ToString("X4").Trim() + "&" + "PID_" + p.PID.ToString("X4").Trim() + " " + p.DeviceLocation);
                }
            }

            if(DeviceList.Count != 0)
            {
                SelectedDevice = DeviceList.First();
                if (IsDecimal)
                {
                    // Substring(4) drops the "VID_" or "PID_" prefix; in decimal mode "0483" is
                    // read as hex and shown as "1155".
                    VID = Convert.ToInt32(SelectedDevice.Split('&')[0].Substring(4), 16).ToString();
                    PID = Convert.ToInt32(SelectedDevice.Split('&')[1].Split(' ')[0].Substring(4), 16).ToString();
                }
                else
                {
                    VID = SelectedDevice.Split('&')[0].Substring(4);
                    PID = SelectedDevice.Split('&')[1].Split(' ')[0].Substring(4);
                }
                
                Location = SelectedDevice.Split('&')[1].Split(' ')[1];
            }
            else
                MessageBox.Show(LanguageHelper.Manager.GetString("DO_NOT_SCAN_THE_USB_DEVICE"), LanguageHelper.Manager.GetString("WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        #endregion

        /// <summary>
        /// this code about the Device ListBox
        /// </summary>
        #region 处理USB设备列表里的列表项，响应匹配UI

        public void USBDeviceChanged()
        {
            // Mirrors the selected entry into VID, PID and Location; a null selection changes
            // nothing.
            if (SelectedDevice != null)
            {
                if (IsHex)
                {
                    VID = SelectedDevice.Split('&')[0].Substring(4);
                    PID = SelectedDevice.Split('&')[1].Split(' ')[0].Substring(4);
                }
                else
                {
                    VID = Convert.ToInt32(SelectedDevice.Split('&')[0].Substring(4), 16).ToString();
                    PID = Convert.ToInt32(SelectedDevice.Split('&')[1].Split(' ')[0].Substring(4), 16).ToString();
                }

                Location = SelectedDevice.Split('&')[1].Split(' ')[1];
            }
        }
        #endregion

        #region IDList & Load
        /// <summary>
        /// Toggles the popup and reloads the list on every toggle, opening or closing, so the list
        /// reflects the file at that moment.
        /// </summary>
        public void OpenIDListPopup()
        {
            IsPopup = !IsPopup;
            IDList.Clear();

            LoadVidPidXml();
        }
        /// <summary>
        /// Reads both IDs as decimal and writes four-digit hex, so "1155" becomes "0483". Any parse
        /// failure is swallowed; because VID is written first, a bad PID leaves VID converted and
        /// PID as it was. The text is assumed decimal: hex "0483" would be read as 483 and become
        /// "01E3".
        /// </summary>
        public void BeHex()
        {
            try
            {
                if (VID != null && PID != null)
                {
                    VID = int.Parse(VID).ToString("X4");
                    PID = int.Parse(PID).ToString("X4");
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Inverse of BeHex: "0483" is read as hex and becomes "1155". Failures are swallowed the
        /// same way, and calling it twice turns "1155" into "4437".
        /// </summary>
        public void BeDecimal()
        {
            try
            {
                if (VID != null && PID != null)
                {
                    VID = Convert.ToInt32(VID, 16).ToString();
                    PID = Convert.ToInt32(PID, 16).ToString();
                }
            }
            catch
            { }
        }
        /// <summary>
        /// The IDs that a USB connection saved on opening (USBDeviceCommViewModel) and that the
        /// list's delete and clear remove. When the file is missing the list simply stays empty.
        /// </summary>
        private void LoadVidPidXml()
        {
            // The file sits in a fixed folder under the user's Personal (Documents) folder.
            // Clearing XmlResolver stops the document from fetching any external DTD or entity.
            // Every ID element anywhere in the file becomes one entry "System&ID" built from its
            // System and ID attributes. An element lacking either attribute throws, and so does
            // Load on a malformed file, with nothing caught here.
            if (System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml"))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml");

                XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("ID");

                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // Each entry is given a reference to this view model.
                    DeviceVIDandPID idList = new DeviceVIDandPID(this)
                    {
                        VIDPID = xmlNode.Attributes["System"].Value + "&" + xmlNode.Attributes["ID"].Value
                    };

                    IDList.Add(idList);
                }
            }
        }
        #endregion

    }
}
