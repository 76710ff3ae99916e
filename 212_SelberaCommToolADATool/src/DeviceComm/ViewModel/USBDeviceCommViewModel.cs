/*
 * Opens a USB connection from the profile's VID, PID and location, parsing the IDs as decimal or
 * as hex digits and warning the user when either one does not fit a ushort. After a successful
 * open it records the typed VID/PID pair in VIDPID.xml under the user's personal (Documents)
 * folder. It also reveals the extra control area for one specific device and locks the USB profile
 * controls until Close. OperateRecData filters received items for that same device.
 */
using Xceed.Wpf.AvalonDock.Layout;
using Selbera.CommTool.ADATool.Profile.ViewModel;
using Selbera.Comm.Core;
using Selbera.IO.USB;
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using System.Collections.Generic;
using System.Globalization;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class USBDeviceCommViewModel : DeviceCommViewModelBase
    {
        public USBDeviceCommViewModel()
            : base()
        {

        }

        public override bool Open()
        {
            if (((USBProfileViewModel)Profile).IsDecimal)
            {
                ushort vID, pID;
                // In decimal mode a plain TryParse is used, so "8137" gives 8137. Anything
                // negative, non-numeric or above 65535 fails, the warning below is shown, and
                // false is returned before anything is opened.
                if (ushort.TryParse(((USBProfileViewModel)Profile).VID, out vID) &&
                    ushort.TryParse(((USBProfileViewModel)Profile).PID, out pID))
                    settings = new UsbCommSettings(vID, pID, ((USBProfileViewModel)Profile).Location);
                else
                {
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("VID_OR_PID_ERROR"), LanguageHelper.Manager.GetString("WARNING"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                ushort vID, pID;
                // In hex mode AllowHexSpecifier takes bare hex digits in either case but no 0x
                // prefix, so "1FC9" or "1fc9" both give 8137 and "9003" gives 36867.
                if (ushort.TryParse(((USBProfileViewModel)Profile).VID, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out vID) &&
                    ushort.TryParse(((USBProfileViewModel)Profile).PID, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pID))
                {
                    settings = new UsbCommSettings(vID, pID, ((USBProfileViewModel)Profile).Location);
                } 
                else
                {
                    System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("VID_OR_PID_ERROR"), LanguageHelper.Manager.GetString("WARNING"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            if (base.Open())
            {
                if (ClientInstance != null)
                {
                    if (ClientInstance.IsOpen == true)
                    {
                        // CreateDirectory does nothing when the folder already exists. The file is
                        // then updated if it is present, or created with a first entry if it is
                        // not.
                        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");
                        if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/VIDPID.xml"))
                        {
                            UpdateVidPidXml();
                        }
                        else
                        {
                            SaveVidPidXml();
                        }


                        // VID is upper-cased before matching, as OperateRecData does, so hex "1fc9"
                        // also enables the area here.
                        if (((USBProfileViewModel)Profile).IsHex == true)
                        {
                            // PID is compared as typed, which only matters for letters, and "9003"
                            // has none. The hex pair 1FC9/9003 and the decimal pair 8137/36867
                            // name the same IDs in the two notations.
                            if (((USBProfileViewModel)Profile).VID.ToUpper() == "1FC9" && ((USBProfileViewModel)Profile).PID == "9003")
                            {
                                // These properties show and enable the extra area only for that
                                // device; for any other device they are left as they were.
                                AreaThickNess = "2";
                                AreaWidth = "120";
                                ButtonThickNess = "1";
                                AreaVisibility = System.Windows.Visibility.Visible;
                                AreaEnabled = true;
                            }
                        }
                        else
                        {
                            if (((USBProfileViewModel)Profile).VID == "8137" && ((USBProfileViewModel)Profile).PID == "36867")
                            {
                                AreaThickNess = "2";
                                AreaWidth = "120";
                                ButtonThickNess = "1";
                                AreaVisibility = System.Windows.Visibility.Visible;
                                AreaEnabled = true;
                            }
                        }
                        ((USBProfileViewModel)Profile).USBEnabled = false;
                        return true;
                    }
                }
            }

            return false;
        }

        public override void Close()
        {
            base.Close();
            ((USBProfileViewModel)Profile).USBEnabled = true;
        }

        /// <summary>
        /// Writes a new VIDPID.xml holding a single ID element, replacing any file already at that
        /// path. System is "H" or "D" depending on IsHex, and the ID text uses VID and PID exactly
        /// as typed. For example, hex "1FC9"/"9003" gives System="H" ID="VID_1FC9&amp;PID_9003",
        /// with the &amp; written as &amp;amp;.
        /// </summary>
        void SaveVidPidXml()
        {
            XmlDocument myDoc = new XmlDocument();
            myDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode root = myDoc.CreateElement("VIDPID");
            myDoc.AppendChild(root);

            XmlElement vidPidElement = myDoc.CreateElement("ID");
            if (((USBProfileViewModel)Profile).IsHex == true)
            {
                vidPidElement.SetAttribute("System", "H");
            }
            else
            {
                vidPidElement.SetAttribute("System", "D");
            }
            vidPidElement.SetAttribute("ID", "VID_" + ((USBProfileViewModel)Profile).VID + "&PID_" + ((USBProfileViewModel)Profile).PID);
            root.AppendChild(vidPidElement);

            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");
            myDoc.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/VIDPID.xml");
        }
        void UpdateVidPidXml()
        {
            XmlDocument myDoc = new XmlDocument();
            // With no resolver set, loading does not fetch any external DTD or entity that the
            // file may reference.
            myDoc.XmlResolver = null;

            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles");
            myDoc.Load(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/VIDPID.xml");
            XmlNode root = myDoc.SelectSingleNode("VIDPID");

            // Matching is an exact string comparison against the typed IDs, so a pair that is
            // already listed returns without saving and no duplicate is added. Because of this,
            // "1fc9" and "1FC9" count as different entries.
            XmlNodeList list = myDoc.GetElementsByTagName("ID");
            foreach (XmlNode node in list)
            {
                if (node.Attributes["ID"].Value == "VID_" + ((USBProfileViewModel)Profile).VID + "&PID_" + ((USBProfileViewModel)Profile).PID)
                {
                    return;
                }
            }

            // A new entry is appended under the VIDPID root in the same shape that SaveVidPidXml
            // writes, and then the whole file is saved back.
            XmlElement vidPidElement = myDoc.CreateElement("ID");
            if (((USBProfileViewModel)Profile).IsHex == true)
            {
                vidPidElement.SetAttribute("System", "H");
            }
            else
            {
                vidPidElement.SetAttribute("System", "D");
            }
            vidPidElement.SetAttribute("ID", "VID_" + ((USBProfileViewModel)Profile).VID + "&PID_" + ((USBProfileViewModel)Profile).PID);
            root.AppendChild(vidPidElement);

            myDoc.Save(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"/Common ComTool Profiles/VIDPID.xml");
        }


        public override List<string> OperateRecData(byte[] data, List<string> recs)
        {
            // The base result is filtered only when the profile names the special device. Both the
            // hex and the decimal ID pairs are checked whatever IsHex says.
            List<string> result = base.OperateRecData(data, recs);
            if ((((USBProfileViewModel)Profile).VID.ToUpper() == "1FC9" && ((USBProfileViewModel)Profile).PID == "9003")
                   || (((USBProfileViewModel)Profile).VID == "8137" && ((USBProfileViewModel)Profile).PID == "36867"))
            {
                if (IsHexShow == true)
                {
                    // List.Remove drops one matching item per call, so the loop repeats until none
                    // is left. For example, ["41 ", "00 ", "42 ", "00 "] becomes ["41 ", "42 "].
                    // Only items exactly equal to "00 " are removed.
                    while (result.Contains("00 "))
                    { 
                        result.Remove("00 "); 
                    }
                }
                else
                {
                    // In text mode the same loop drops items that consist of a single NUL
                    // character.
                    while (result.Contains("\0"))
                    {
                        result.Remove("\0");
                    }
                }
            }

            return result;
        }
    }
}
