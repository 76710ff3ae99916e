/*
 * Device communication view model for the D218 profile, built on USB settings. Open parses fixed
 * hexadecimal vendor and product ID strings, builds UsbCommSettings with the profile's Location,
 * and then calls the base Open. When a client instance opens, it clears the profile's Is218Enabled
 * flag and shows the data areas; Close sets the flag back. OperateRecData removes the zero entries
 * that the base formatting produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using System.Net.Sockets;
using System.Windows;
using Selbera.IO.USB;
using Selbera.CommTool.ADATool.Command;
using Selbera.CommTool.ADATool.Profile.ViewModel;

namespace Selbera.CommTool.ADATool.DeviceComm.ViewModel
{
    public class Device218CommViewModel : DeviceCommViewModelBase
    {
        public Device218CommViewModel() { }
        public override bool Open()
        {
            ushort vid, pid;
            // The constants are parsed as hexadecimal text in the invariant culture. The warning
            // and the false return run only if either parse fails.
            if (ushort.TryParse("1FC9", System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out vid)
                && ushort.TryParse("9003", System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out pid))
            {
                settings = new UsbCommSettings(vid, pid, ((Device218ProfileViewModel)Profile).Location);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(LanguageHelper.Manager.GetString("VID_OR_PID_ERROR"), LanguageHelper.Manager.GetString("WARNING"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                return false;
            }
            // Open returns true only when the base open succeeds, ClientInstance exists and IsOpen
            // is true; every other path returns false.
            if (base.Open())
            {
                if (ClientInstance != null)
                {
                    if (ClientInstance.IsOpen)
                    {
                        ((Device218ProfileViewModel)Profile).Is218Enabled = false;
                        AreaThickNess = "2";
                        AreaWidth = "120";
                        ButtonThickNess = "1";
                        AreaVisibility = Visibility.Visible;
                        AreaEnabled = true;
                        return true;
                    }
                }
            }
                return false;
        }
        public override void Close()
        {
            base.Close();
            ((Device218ProfileViewModel)Profile).Is218Enabled = true;
        }

        /// <summary>
        /// The base method builds the display entries first, and this override only filters them.
        /// </summary>
        public override System.Collections.Generic.List<string> OperateRecData(byte[] data, System.Collections.Generic.List<string> recs)
        {
            List<string> list = base.OperateRecData(data, recs);
            if (IsHexShow)
            {
                // List.Remove drops only the first match, so the loop repeats until no entry
                // remains. A list holding "00 " twice therefore takes two passes.
                while (list.Contains("00 "))
                {
                    list.Remove("00 ");
                }
            }
            else
            {
                // In text mode a zero byte appears as a "\0" entry, and every such entry is
                // removed the same way.
                while (list.Contains("\0"))
                {
                    list.Remove("\0");
                }
            }
            return list;
        }
    }
}
