using System;
using System.IO;
using System.Text;
using System.Xml;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.BarCodeMaker;
using Selbera.Comm.Core;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Device.Interfaces.Base;
using System.Diagnostics;
using System.Collections.Generic;
using Cal2.Wpf.Business.Helper;
using Selbera.Comm.Devices;
using Cal2.Wpf.Business.Views;

namespace Cal2.Device.BrotherLabelPrint
{
    /// <summary>
    /// https://download.brother.com/welcome/docp100804/cv_pt9800pc_eng_raster_107.pdf
    /// https://download.brother.com/welcome/docp000099/cv_ql1110nwbc_eng_prg_g.pdf
    /// </summary>
    public class BrotherLabelPrint : IMaker
    {
        /// <summary>
        /// Values are combined with bitwise OR and passed to the helper as one integer.
        /// </summary>
        [Flags]
        public enum PrintOptionConstants
        {
            bpoDefault = 0,

            // Brother PT-9800PCN && QL-1110NWBc
            bpoAutoCut = 0x00000001, // Specifies that the auto-cutting function supported by the printer is used, if it has one.
            /// <summary>
            /// Shares the value 0x2 with bpoCutMark, so the two cannot be told apart in a combined
            /// value.
            /// </summary>
            bpoCutPause = 0x00000002, // When using a printer that doesn't have an auto-cutter, this constant pauses at the cut point.Only applies when bpoAutoCut is set.
            bpoCutMark = 0x00000002, // Specifies that cut marks are printed.
            // Brother PT-9800PCN
            bpoMirroring = 0x00000004, // Specifies that the printer inverts left to right when printing the label.
            bpoColor = 0x00000008, // Specifies that the printer uses the color print engine when printing, if it has one.

            // Brother QL-1110NWBc
            bpoStamp = 0x00000080, // Specifies that the printer prints the label in 'stamp' mode.

            // Brother QL-1110NWBc
            bpoHalfCut = 0x00000200, // Specifies that the printer semi-cuts so that the label can be easily removed.
            bpoChainPrint = 0x00000400,
            bpoTailCut = 0x00000800, // Specifies whether the printer performs a trailing edge cut on a roll.

            // Brother PT-9800PCN
            bpoQuality = 0x00010000, // Specifies that the print quality of the printer takes precedence over the print speed.Some models only.

            // Brother PT-9800PCN
            bpoSpecialTape = 0x00080000, // Some supported printers will behave differently when special or thick tape is used. Specifies that special tape will be used.

            // Brother QL-1110NWBc
            bpoHighSpeed = 0x01000000, // Specifies that the printer prints at its highest speed if multiple speeds are possible.

            // Brother QL-1110NWBc
            bpoHighResolution = 0x02000000, // Specifies that the printer uses the high-resolution print engine when printing, if it has one.
            bpoCutAtEnd = 0x04000000,

            // Brother PT-9800PCN && QL-1110NWBc
            bpoMono = 0x10000000, // Specifies that the printer uses the mono print engine when printing, if it has one.

            // Brother QL-1110NWBc
            bpoNoCut = 0x10000000, // Specifies the printer doesn't cut the label.
            /// <summary>
            /// bpoMono, bpoNoCut and bpoIdLabel all share 0x10000000; which meaning applies depends
            /// on the printer model.
            /// </summary>
            bpoIdLabel = 0x10000000,

            // PT-9800PCN && QL-1110NWBc
            // It is a different set for each model.
            bpoRfid = 0x20000000, // Specifies that the printer rewrite RFID tag when printing
            bpoContinue = 0x40000000, // Specifies that the printer attempts to print despite a minor error.
        }       

        #region Constant
        // Brother PT-9800PCN Barcode Editor used!
        #endregion
        #region Property
        IMaker Maker;
        private object _lock = new object();
        /// <summary>
        /// Resolved against the application's startup folder, so the helper must be deployed under
        /// Tools\BrotherLabelPrintApp there.
        /// </summary>
        string BarTenderPrintApp = System.Windows.Forms.Application.StartupPath + "\\Tools\\BrotherLabelPrintApp\\BrotherLabelPrintApp.exe";
        string DUT_TEMPLATEFILE = "Brother_DUT.lbx";
        string REF_TEMPLATEFILE = "Brother_REF.lbx";
        string CERT_TEMPLATEFILE = "Brother_CERT.lbx";
        string CHANNEL_TEMPLATEFILE = "Brother_CHANNEL.lbx";
        string COMM_LINE_TEMPLATEFILE = "Brother_LINE.lbx";
        /// <summary>
        /// The task and log files live in a fixed folder under the user's roaming application data,
        /// so every print overwrites the same task file.
        /// </summary>
        string taskFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BrotherLabelPrint\\printtask.xml";
        string printLogFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BrotherLabelPrint\\printlog.xml";
        #endregion
        public BrotherLabelPrint()
        {
            // Lets interface members be called through the IMaker view of this same object.
            Maker = this;
        }
        #region IDevice
        /// <summary>
        /// Fixed address, since this device is not addressed over a bus.
        /// </summary>
        int IDevice.DeviceAddress => 255;
        bool IDevice.SupportDeviceAddress => false;
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }
        bool IDevice.SupportConfigUsbLocation => false;

        BaseDevice IDevice.DeviceCommInstance => null;

        CommSettings _CommSettings;
        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }

        /// <summary>
        /// Always reported as online; actual presence is found only through IsExist.
        /// </summary>
        bool IDevice.Online => true;

        bool _Enabled = true;
        bool IDevice.Enabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                _Enabled = value;
            }
        }
        bool IDevice.Open()
        {
            return true;
        }
        void IDevice.OnBeforeClose()
        {
        }
        void IDevice.Close()
        {
        }

        bool _IsASyncReceived;
        bool IDevice.IsASyncReceived => _IsASyncReceived;

        bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage => _IsHandlingAsyncMessage;

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        private void CommInstance_DataReceived()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion
        object _Config;
        public object Config
        {
            get
            {
                return _Config;
            }
            set
            {
                _Config = value;
            }
        }

        bool IMaker.IsExist()
        {
            lock (_lock)
            {
                // The lock keeps concurrent presence checks from running the helper at the same
                // time against the same log file. The empty first argument fills the task-file
                // position that SCAN does not use.
                return CallUserPluginApp("SCAN", new string[] { "", printLogFile }) == 0;
            }
        }

        bool IMaker.Print(BarCodePrintData printData)
        {
            // If the tip dialog is shown and the user does not confirm it, nothing is written and
            // the print is reported as failed.
            if (!ShowManualCutTip(printData))
            {
                return false;
            }

            string halfCutSetting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHalfCut");
            // A missing or empty setting counts as enabled, so half-cut is the default and only an
            // explicit value other than "1" turns it off.
            bool isHalfCut = string.IsNullOrEmpty(halfCutSetting) || halfCutSetting.Equals("1");
            string chainPrintSetting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsChainPrint");
            // Chain printing follows the same rule: on unless the setting is present and not "1".
            bool isChainPrint = string.IsNullOrEmpty(chainPrintSetting) || chainPrintSetting.Equals("1");

            // Any data type not matched below falls back to the DUT template.
            string templateName = DUT_TEMPLATEFILE;
            if (printData.DataType == ScannerDataType.UUT)
            {
                templateName = DUT_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.LaBDevice)
            {
                templateName = REF_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.Certificate)
            {
                templateName = CERT_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.CalibrationRecord)
            {
                templateName = CERT_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.Channel)
            {
                templateName = CHANNEL_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.CommLine)
            {
                templateName = COMM_LINE_TEMPLATEFILE;
            }

            TemplateTypeHelper.RefreshLocalUserTemplates();
            string templatePath = TemplateTypeHelper.GetCertificateBarcodeTemplateFilePath(printData, templateName);

            string taskFolder = Path.GetDirectoryName(taskFile);
            if (!Directory.Exists(taskFolder))
            {
                Directory.CreateDirectory(taskFolder);
            }
            // The old task file is removed first so a failed save cannot leave an earlier task to
            // be printed again.
            FileSysHelper.DeleteFile(taskFile);

            XmlDocument doc = new XmlDocument();
            XmlNode declaration = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(declaration);
            XmlElement root = doc.CreateElement("BarcodePringMsg");
            doc.AppendChild(root);

            XmlElement templateElement = doc.CreateElement("TemplateFile");
            // The path is Base64 of its UTF-8 bytes, so spaces, '|' or non-ASCII characters
            // survive the XML and the helper's argument parsing.
            templateElement.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(templatePath));
            root.AppendChild(templateElement);

            PrintOptionConstants options = PrintOptionConstants.bpoDefault;
            // Half-cut and auto-cut are exclusive here: exactly one of them is set. With both
            // settings on the value is 0x200 | 0x400 = 1536.
            if (isHalfCut)
            {
                options |= PrintOptionConstants.bpoHalfCut;
            }
            else
            {
                options |= PrintOptionConstants.bpoAutoCut;
            }
            if (isChainPrint)
            {
                options |= PrintOptionConstants.bpoChainPrint;
            }
            XmlElement optionsElement = doc.CreateElement("PrintOptionConstants");
            // Written as the decimal integer of the flag set, not the flag names.
            optionsElement.InnerText = ((int)options).ToString();
            root.AppendChild(optionsElement);

            // Each dictionary becomes one Barcode element, and each of its entries an Item with
            // Name and Value attributes; an empty list yields a task with no barcodes.
            foreach (Dictionary<string, string> barcode in printData.BarcodeData)
            {
                XmlElement barcodeElement = doc.CreateElement("Barcode");
                root.AppendChild(barcodeElement);
                foreach (KeyValuePair<string, string> pair in barcode)
                {
                    XmlElement itemElement = doc.CreateElement("Item");
                    XmlAttribute attribute = doc.CreateAttribute("Name");
                    attribute.Value = pair.Key;
                    itemElement.Attributes.Append(attribute);
                    attribute = doc.CreateAttribute("Value");
                    attribute.Value = pair.Value;
                    itemElement.Attributes.Append(attribute);
                    barcodeElement.AppendChild(itemElement);
                }
            }

            // The file must be fully saved before the helper is started, because the helper reads
            // it from disk.
            doc.Save(taskFile);
            return CallUserPluginApp("PRINT", new string[] { taskFile, printLogFile }) == 0;
        }

        ScannerDataReceivedHandler _OnInstrumentComm;
        event ScannerDataReceivedHandler IMaker.OnInstrumentComm
        {
            add
            {
                _OnInstrumentComm += value;
            }
            remove
            {
                _OnInstrumentComm -= value;
            }
        }

        bool IMaker.AutoSearchMaker()
        {
            // The result of the presence check also enables or disables this maker.
            var result = Maker.IsExist();
            Maker.Enabled = result;
            return result;
        }
        void IDisposable.Dispose()
        {
        }

        public int CallUserPluginApp(string funcCode, params string[] otherArgs)
        {
            List<string> args = new List<string>();
            args.Add(funcCode);
            if (otherArgs != null)
            {
                foreach (string arg in otherArgs)
                {
                    // Each argument is Base64-encoded so it can never contain the '|' separator;
                    // an empty string encodes to an empty field, which keeps the positions of
                    // later arguments fixed.
                    args.Add(Convert.ToBase64String(Encoding.UTF8.GetBytes(arg)));
                }
            }
            // Arguments are joined with '|' as one command-line string, e.g. "PRINT|<task>|<log>";
            // the function code stays plain text.
            string arguments = string.Join("|", args.ToArray());

            Process process = new Process
            {
                StartInfo = new ProcessStartInfo(BarTenderPrintApp, arguments)
            };
            process.Start();
            // Blocks until the helper exits, so the caller's thread waits for the whole print or
            // scan; the exit code 0 is read as success.
            process.WaitForExit();
            return process.ExitCode;
        }

        private bool ShowManualCutTip(BarCodePrintData printData)
        {
            bool result = true;
            // The dialog decides for itself whether it needs to appear; when it does not, printing
            // goes ahead.
            BrotherLabelPrinterTipsDialog dialog = new BrotherLabelPrinterTipsDialog();
            if (dialog.NeedToShowDialog())
            {
                // A null dialog result counts as cancel.
                result = dialog.ShowDialog().GetValueOrDefault();
            }
            return result;
        }
    }
}
