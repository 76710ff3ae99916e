/*
 * Represents one saved VID/PID entry in the parent USB profile's ID list, with three commands for
 * it. A double-click copies the entry back into the parent: the first character picks hex or
 * decimal, the '&'-separated fields give the VID and PID, and then the parent's search runs.
 * Delete removes the entry from the list, and also removes its matching ID element under the
 * VIDPID root of the profile XML file in the user's documents folder. Clear empties both the list
 * and that root. The file is rewritten only if it already exists.
 */
using System;
using System.Collections.Generic;
using Selbera.CommTool.ADATool.Command;
using System.IO;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using System.Xml;

namespace Selbera.CommTool.ADATool.Profile
{
    public class DeviceVIDandPID:ViewModelBase
    {
        public DeviceVIDandPID(USBProfileViewModel usbvm)
        {
            Parent = usbvm;
            MouseDoubleClickCommand = new RelayCommand(MouseDoubleClick);
            ClearIDListCommand = new RelayCommand(ClearIDList);
            DeleteIDCommand = new RelayCommand(DeleteID);
        }
        public System.Windows.Input.ICommand MouseDoubleClickCommand { get; private set; }
        public System.Windows.Input.ICommand ClearIDListCommand { get; private set; }
        public System.Windows.Input.ICommand DeleteIDCommand { get; private set; }
        private string _VIDPID;

        public string VIDPID
        {
            get { return _VIDPID; }
            set
            {
                if (_VIDPID != value)
                {
                    _VIDPID = value;
                }
            }
        }

        private USBProfileViewModel _Parent;

        public USBProfileViewModel Parent
        {
            get { return _Parent; }
            set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                }
            }
        }
        private void MouseDoubleClick()
        {
            // The popup is closed before the values are filled in.
            Parent.IsPopup = false;
            // The first character selects the number format: 'H' means hex, and anything else
            // means decimal.
            if (VIDPID[0] == 'H')
            {
                Parent.IsHex = true;
            }
            else
                Parent.IsDecimal = true;
            // Needs at least two '&' separators. If fields 1 and 2 read "VID_1FC9" and "PID_9003",
            // Substring(4) drops the four-character prefix, which gives "1FC9" and "9003".
            Parent.VID = VIDPID.Split(new char[] { '&' })[1].Substring(4);
            Parent.PID = VIDPID.Split(new char[] { '&' })[2].Substring(4);

            Parent.Find();

        }
        private void DeleteID()
        {
            Parent.IDList.Remove(this);
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles");

            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml"))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml");
                XmlNode node = xDoc.SelectSingleNode("/VIDPID");
                // The ID attribute is matched against VIDPID without its first two characters.
                // Apostrophes are stripped so the value cannot end the quoted XPath literal.
                XmlElement element = xDoc.SelectSingleNode(string.Format(@"//ID[@ID='{0}']", VIDPID.Substring(2).Replace("'", ""))) as XmlElement;
                // Only an element directly under the root is removed; a match nested deeper is
                // left in place.
                if (node != null && element != null && element.ParentNode == node)
                {
                    node.RemoveChild(element);
                    xDoc.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml");
                }


            }
        }
        private void ClearIDList()
        {
            Parent.IDList.Clear();
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles");

            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml"))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml");
                XmlNode node = xDoc.SelectSingleNode("/VIDPID");
                // RemoveAll also drops the root's attributes, not only its child elements.
                node.RemoveAll();
                xDoc.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Common ComTool Profiles/VIDPID.xml");


            }
        }
    }
}
