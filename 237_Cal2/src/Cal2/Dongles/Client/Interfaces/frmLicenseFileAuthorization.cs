using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Cal2.Dongles.Client.Interfaces
{
    /// <summary>
    /// Shown when a licence file is bound to no computer yet: binding it to this computer needs the
    /// maker's authorization. The dialog shows this computer's hardware codes and saves them as an
    /// authorization request (a LicenseFileAuthorizationInfo file) to send to the maker. No
    /// authorization can be checked here, so the dialog always ends with Cancel and the licence
    /// file stays unbound; the maker answers with a licence file bound to this computer.
    /// </summary>
    public class frmLicenseFileAuthorization : Form
    {
        private readonly LicenseFileAuthorizationInfo _Request;

        public frmLicenseFileAuthorization(LicenseInfo license, string macAddressInfo, string mainHarddiskInfo, string cpuInfo, string mainboardInfo)
        {
            _Request = new LicenseFileAuthorizationInfo
            {
                Software = license.GetSoftwareVersion().ToString(),
                ApplyID = Guid.NewGuid().ToString("N").ToUpperInvariant(),
                MacAddressInfo = macAddressInfo ?? string.Empty,
                MainHarddiskInfo = mainHarddiskInfo ?? string.Empty,
                CPUInfo = cpuInfo ?? string.Empty,
                MainboardInfo = mainboardInfo ?? string.Empty
            };

            Text = "Licence file authorization";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(480, 260);

            var info = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Location = new Point(12, 12),
                Size = new Size(456, 196),
                Text = "This licence file is not bound to a computer. Save the authorization request "
                       + "and send it to the maker, who returns a licence file bound to this computer."
                       + Environment.NewLine + Environment.NewLine
                       + "Request ID: " + _Request.ApplyID + Environment.NewLine
                       + "Software: " + _Request.Software + Environment.NewLine
                       + "MAC address: " + _Request.MacAddressInfo + Environment.NewLine
                       + "Hard disk: " + _Request.MainHarddiskInfo + Environment.NewLine
                       + "CPU: " + _Request.CPUInfo + Environment.NewLine
                       + "Mainboard: " + _Request.MainboardInfo
            };
            var save = new Button { Text = "Save request...", Location = new Point(266, 220), Size = new Size(110, 28) };
            save.Click += (s, e) => SaveRequest();
            var close = new Button { Text = "Close", Location = new Point(384, 220), Size = new Size(84, 28), DialogResult = DialogResult.Cancel };

            Controls.Add(info);
            Controls.Add(save);
            Controls.Add(close);
            CancelButton = close;
        }

        private void SaveRequest()
        {
            using (var dialog = new SaveFileDialog { FileName = "LicenseAuthorization_" + _Request.ApplyID + ".req", Filter = "Authorization request (*.req)|*.req" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                byte[] data = _Request.BinarySerialize();
                if (data != null)
                    File.WriteAllBytes(dialog.FileName, data);
            }
        }
    }
}
