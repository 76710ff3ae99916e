/*
 * Drives a label printer by handing each job to an external helper executable instead of a device
 * channel. The device-side members report a fixed, always-online, always-enabled state and do no
 * work when opening or closing. Print picks a template by data type, writes that template path and
 * each label's name/value pairs into an XML task file under the user's application data folder,
 * and then runs the helper with PRINT. IsExist runs the helper with SCAN for the configured
 * printer name. Both calls go through CallUserPluginApp and count as success only when the helper
 * exits with code 0.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.BarCodeMaker;
using Selbera.Comm.Core;
using Cal2.Device.Interfaces;
using Cal2.Util;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;

namespace Cal2.Device.IntermecPC42t
{
    public class IntermecPC42t : IDevice, IMaker
    {
        /// <summary>
        /// 线程锁
        /// </summary>
        private object _lock = new object();

        IMaker Maker;
        public IntermecPC42t()
        {
            // Maker refers to this same instance, so AutoSearchMaker can reach the explicitly
            // implemented IMaker.IsExist, which cannot be called through the class type directly.
            this.Maker = this;
        }

        #region IDevice
        int IDevice.DeviceAddress
        {
            get { return 255; }//全部设备都用全址信道
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress) { }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get { return null; }
        }

        private CommSettings _CommSettings;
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

        bool IDevice.Online
        {
            get { return true; }
        }

        bool IDevice.Enabled
        {
            get
            {
                return true;
            }
            set { }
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

        private bool _IsASyncReceived;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }


        private bool _IsHandlingAsyncMessage;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {

        }

        void CommInstance_DataReceived()
        {

        }
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {

        }

        private object _Config;
        public object Config
        {
            get { return _Config; }
            set { _Config = value; }
        }
        #endregion

        #region IMaker
        void System.IDisposable.Dispose()
        {
        }

        /// <summary>
        /// These paths are fixed relative to the application startup folder when the object is
        /// built, so the helper and the templates must be installed beside the executable.
        /// </summary>
        private string BarTenderPrintApp = Application.StartupPath + "\\Tools\\BarTenderPrintApp\\BarTenderPrintApp.exe";
        private string DUT_TEMPLATEFILE = Application.StartupPath + "\\Templates\\Barcode\\PC42t_DUT.btw";
        private string REF_TEMPLATEFILE = Application.StartupPath + "\\Templates\\Barcode\\PC42t_REF.btw";
        private string CERT_TEMPLATEFILE = Application.StartupPath + "\\Templates\\Barcode\\PC42t_CERT.btw";

        /// <summary>
        /// Every Print call overwrites this single task file path, and the log path is passed to
        /// the helper on every SCAN and PRINT call.
        /// </summary>
        private string taskFile = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\IntermecPC42t\printtask.xml";
        private string printLogFile = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\IntermecPC42t\printlog.xml";

        private string findPrintName = "Honeywell PC42t";

        /// <summary>
        ///  作为判断是否为Maker的识别。
        /// </summary>
        /// <returns></returns>
        bool IMaker.IsExist()
        {
            // Only one SCAN runs at a time on this instance, because the helper call blocks until
            // its process exits.
            lock (_lock)
            {
                return 0 == CallUserPluginApp("SCAN", findPrintName, "", printLogFile);
            }
        }

        bool IMaker.Print(BarCodePrintData printData)
        {
            // 根据模板读取类型
            string printTemplate = DUT_TEMPLATEFILE;
            if (printData.DataType == ScannerDataType.UUT)
            {
                printTemplate = DUT_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.LaBDevice)
            {
                printTemplate = REF_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.Certificate)
            {
                printTemplate = CERT_TEMPLATEFILE;
            }
            else if (printData.DataType == ScannerDataType.CalibrationRecord)
            {
                printTemplate = CERT_TEMPLATEFILE;
            }

            string taskDir = Path.GetDirectoryName(taskFile);
            // The folder must exist before doc.Save, which does not create missing directories, so
            // this matters on the first run for a user.
            if (!Directory.Exists(taskDir)) Directory.CreateDirectory(taskDir);

            // Removes the task left by an earlier print before the new one is built and saved.
            FileSysHelper.DeleteFile(taskFile);
            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(docNode);
            XmlElement _templateInfo = doc.CreateElement("BarcodePringMsg");

            doc.AppendChild(_templateInfo);

            XmlElement templateFile = doc.CreateElement("TemplateFile");
            // The helper receives the template path as Base64 of its UTF-8 bytes and must decode
            // it before use.
            templateFile.InnerText = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(printTemplate));
            _templateInfo.AppendChild(templateFile);
            // Each dictionary becomes one Barcode element, and each of its pairs becomes an Item
            // with Name and Value attributes. For example, {"SN":"A1"} gives <Barcode><Item
            // Name="SN" Value="A1"/></Barcode>, and an empty dictionary gives an empty Barcode
            // element.
            foreach (Dictionary<string, string> PrintData in printData.BarcodeData)
            {
                XmlElement _data = doc.CreateElement("Barcode");
                _templateInfo.AppendChild(_data);
                foreach (KeyValuePair<string, string> data in PrintData)
                {
                    XmlElement dataItem = doc.CreateElement("Item");
                    XmlAttribute attr = doc.CreateAttribute("Name");
                    attr.Value = data.Key;
                    dataItem.Attributes.Append(attr);

                    attr = doc.CreateAttribute("Value");
                    attr.Value = data.Value;
                    dataItem.Attributes.Append(attr);
                    _data.AppendChild(dataItem);
                }
            }
            doc.Save(taskFile);
            // The helper gets the path of the task file, not its contents, so the file must be
            // saved before this call.
            return 0 == CallUserPluginApp("PRINT", findPrintName, taskFile, printLogFile);
        }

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

        private ScannerDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// 自动搜索产品
        /// </summary>
        /// <returns></returns>
        bool IMaker.AutoSearchMaker()
        {
            // Goes through the Maker reference, so searching is the same single SCAN call that
            // IsExist makes.
            return Maker.IsExist();
        }
        #endregion

        /// <summary>
        /// 调用本地BarTender打印
        /// </summary>
        /// <param name="funcCode">SCAN:搜索打印机；PRINT：打印</param>
        /// <param name="otherArgs"></param>
        /// <returns>Process return code</returns>
        public int CallUserPluginApp(string funcCode, params string[] otherArgs)
        {
            string arguments = "";
            List<string> callArgs = new List<string>();
            callArgs.Add(funcCode);
            // Every extra argument is Base64-encoded so that spaces, quotes or pipes inside it
            // cannot break the command line. The function code stays plain text. For example,
            // ("PRINT", printer, file) becomes "PRINT|b64(printer)|b64(file)|b64(log)".
            if (otherArgs != null)
            {
                for (int i = 0; i < otherArgs.Length; i++)
                    callArgs.Add(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(otherArgs[i])));
            }


            // The helper must split its single argument string on '|'. This is unambiguous because
            // Base64 output never contains a pipe.
            arguments = string.Join("|", callArgs.ToArray());

            Process p = new Process
            {
                StartInfo = new ProcessStartInfo(BarTenderPrintApp, arguments)
            };
            // Blocks the calling thread until the helper ends, with no timeout. The helper's exit
            // code is the only result; its output is not read.
            p.Start();
            p.WaitForExit();
            return p.ExitCode;
        }
    }
}
