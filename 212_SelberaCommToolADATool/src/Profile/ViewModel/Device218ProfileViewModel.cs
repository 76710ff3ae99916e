/*
 * View model for choosing a 218 device by its USB location. Find searches for devices with one
 * fixed VID/PID pair, lists each match as a "VID_xxxx&PID_xxxx location" string, and selects the
 * first one. Choosing an entry sets Location to the text between the first space after the '&' and
 * the next space. If the search reports failure, the list is emptied and a localized warning box
 * is shown. ProfileViewModelBase, defined below, holds the Identify tag, which the constructor
 * sets to D218.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.CommTool.ADATool.Command;
using System.Collections.ObjectModel;
using Selbera.IO.USB;
using System.Windows.Input;

namespace Selbera.CommTool.ADATool.Profile.ViewModel
{
    public class Device218ProfileViewModel :ProfileViewModelBase
    {
        public Device218ProfileViewModel()
        {
            FindDeviceCommand = new RelayCommand(Find);
            // The control starts enabled, and the profile is tagged as a 218 device before any
            // search runs.
            Is218Enabled = true;
            Identify = DeviceCommTypes.D218;
        }

        private string _Location;

        public string Location
        {
            get { return _Location; }
            set
            {
                if (_Location != value)
                {
                    _Location = value;
                }
            }
        }

        private ObservableCollection<string> _DeviceList = new ObservableCollection<string>();

        public ObservableCollection<string> DeviceList
        {
            get { return _DeviceList; }
            set
            {
                if (_DeviceList != value)
                {
                    _DeviceList = value;
                    NotifyPropertyChanged("DeviceList");
                }
            }
        }

        public ICommand FindDeviceCommand
        {
            get;
            private set;
        }

        private string _SelectedDevice;

        public string SelectedDevice
        {
            get { return _SelectedDevice; }
            set
            {
                if (_SelectedDevice != value)
                {
                    _SelectedDevice = value;
                    // The location follows the chosen entry, so another device in the list is opened
                    // by its own location.
                    if (value != null)
                        Location = value.Split(new char[] { '&' })[1].Split(new char[] { ' ' })[1];
                    NotifyPropertyChanged("SelectedDevice");
                }
            }
        }

        private bool _Is218Enabled;

        public bool Is218Enabled
        {
            get { return _Is218Enabled; }
            set
            {
                if (_Is218Enabled != value)
                {
                    _Is218Enabled = value;
                    NotifyPropertyChanged("Is218Enabled");
                }
            }
        }
        
        public void Find()
        {
            List<DeviceProperties> dplist = new List<DeviceProperties>();

            int VID=0;
            int PID=0;

            // AllowHexSpecifier reads the digits as hex with no 0x prefix, so "1FC9" gives 8137
            // and "9003" gives 36867.
            Int32.TryParse("1FC9", System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out VID);
            Int32.TryParse("9003", System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out PID);

             // Find fills dplist through ref, and its bool result decides between listing the
             // devices and showing the warning.
             if (USBDevice.Find(VID, PID,ref dplist))
             {
                 // The list is cleared before it is refilled, so repeated searches don't pile up
                 // duplicate entries.
                 DeviceList.Clear();
                 foreach (DeviceProperties dp in dplist)
                 {
                     // With VID 0x1FC9, PID 0x9003 and location L, the entry reads
                     // "VID_1FC9&PID_9003 L". Splitting on '&' gives "PID_9003 L", and splitting
                     // that on ' ' gives L as element 1.
                     string deviceString = "VID_" +
                           dp.VID.ToString("X4").Trim()
                           + "&PID_" +
                           dp.PID.ToString("X4").Trim()
                           + " " + dp.DeviceLocation;
                     DeviceList.Add(deviceString);
                 }
                 // A successful search can still return no devices; SelectedDevice is then not
                 // reassigned here.
                 if (DeviceList.Count != 0)
                 {
                     SelectedDevice = DeviceList.First();
                     // If the first entry was already selected, the setter skips because the value
                     // is unchanged, so this line still refreshes Location.
                     Location = SelectedDevice.Split(new char[] { '&' })[1].Split(new char[] { ' ' })[1];
                 }
             }
             else
             {
                 DeviceList.Clear();
                 // The warning box is modal, so Find returns only after the user dismisses it.
                 System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("DO_NOT_FIND_THE_DEVICE"),
                                                      LanguageHelper.Manager.GetString("WARNING"),
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Warning);
             }
        }

    }

    /// <summary>
    /// Base for profile view models. Identify tags which device communication type a profile
    /// belongs to, and it stays Empty until a subclass sets it.
    /// </summary>
    public class ProfileViewModelBase: ViewModelBase 
    {
        public DeviceCommTypes Identify = DeviceCommTypes.Empty;
        public ProfileViewModelBase()
        { }
    }
}
