/*
 * Implements IMaker for a label printer that fills an .alt label template and prints it through
 * the LabelComponent library. The IDevice members mostly return fixed answers: no address, always
 * online, Open always succeeds, and the close and async hooks do nothing; only CommSettings and
 * Enabled hold state. Print runs under a lock. It takes the printer from Config, or else the first
 * installed printer whose name contains a fixed driver substring. It picks a template by the data
 * type, resolves its path through TemplateTypeHelper, then fills and prints one label per
 * dictionary in BarcodeData. AutoSearchMaker stores the IsExist result into Enabled.
 */
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Cal2.LabelComponent;
using Cal2.LabelComponent.PrintSettings;
using ScannerDataReceivedHandler = Cal2.Device.Interfaces.ScannerDataReceivedHandler;
namespace Cal2.Device.CommonLabelPrinter
{
    public class LabelPrinter : IMaker
    {
        /// <summary>
        /// The DUT template serves UUT data and any unlisted type, REF serves lab devices, and CERT
        /// serves both certificates and calibration records.
        /// </summary>
        private const string DUT_TEMPLATEFILE = "CommomLabel_DUT.alt";
        private const string REF_TEMPLATEFILE = "CommomLabel_REF.alt";
        private const string CERT_TEMPLATEFILE = "CommomLabel_CERT.alt";
        /// <summary>
        /// Held for the whole of Print, so concurrent calls on one instance print one job after
        /// another.
        /// </summary>
        private object _lock = new object();

        private CommSettings _CommSettings;

        #region IDevice
        int IDevice.DeviceAddress
        {
            get
            {
                // 0xFF is reported because SupportDeviceAddress is false and SetDeviceAddress
                // ignores its argument.
                return 0xFF;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        { }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                // No comm-channel object is exposed, because printing goes through LabelDocument
                // rather than a comm instance.
                return null;
            }
        }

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
            get
            {
                // Reported as online whatever Enabled holds.
                return true;
            }
        }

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

        bool _IsASyncReceived = false;
        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool _IsHandlingAsyncMessage = false;
        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
        }

        private void CommInstance_DataReceived()
        {
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
        }
        #endregion IDevice

        #region IMaker

        object _Config;
        /// <summary>
        /// Print reads this as LabelPrintSettings; null or any other type makes Print build default
        /// settings and search for a printer.
        /// </summary>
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

        bool IMaker.IsExist()//标签打印机肯定存在的，先这么处理，BLL中做过判断
        {
            return true;
        }
        
        bool IMaker.Print(MetrologyBase.BarcodeMaker.BarCodePrintData printData)
        {
            lock (_lock)
            {
                // Null BarcodeData counts as success with nothing printed.
                if (printData.BarcodeData == null) return true;

                var settings = this.Config as LabelPrintSettings;
                if (settings == null)
                {
                    settings = new LabelPrintSettings();
                    // Installed printers are checked in the order the system lists them, and the
                    // first match wins.
                    foreach (string item in System.Drawing.Printing.PrinterSettings.InstalledPrinters)//遍历安装的打印机
                    {
                        if (item.ToLower().Contains("zdesigner"))
                        {
                            settings.PrinterName = item;
                            break;
                        }
                    }
                }
                // Fails before any template work if Config gave no printer name or no installed
                // printer matched.
                if (string.IsNullOrWhiteSpace(settings.PrinterName)) return false;
                //根据枚举找到对应的模板文件
                string templateFileName = DUT_TEMPLATEFILE;
                if (printData.DataType == ScannerDataType.UUT)
                {
                    templateFileName = DUT_TEMPLATEFILE;
                }
                else if (printData.DataType == ScannerDataType.LaBDevice)
                {
                    templateFileName = REF_TEMPLATEFILE;
                }
                else if (printData.DataType == ScannerDataType.Certificate)
                {
                    templateFileName = CERT_TEMPLATEFILE;
                }
                else if (printData.DataType == ScannerDataType.CalibrationRecord)
                {
                    templateFileName = CERT_TEMPLATEFILE;
                }

                //刷新用户模板类型缓存
                TemplateTypeHelper.RefreshLocalUserTemplates();

                //创建一个文件路径
                var templateFilePath = TemplateTypeHelper.GetCertificateBarcodeTemplateFilePath(printData, templateFileName);
                // A missing template file makes Print return false.
                if (!File.Exists(templateFilePath)) return false;

                //根据模板生成Document对象
                LabelDocument labelDocument = LabelDocument.Open(templateFilePath);

                // Open may yield no document; that is treated as failure.
                if (labelDocument == null) return false;

                labelDocument.PrinterName = settings.PrinterName;

                // Each dictionary is one printed label on the same document object, so three
                // dictionaries print three labels, and an object not named in a later dictionary
                // is not set again before that print.
                foreach (Dictionary<string, string> dictionary in printData.BarcodeData)
                {
                    foreach (var kvp in dictionary)
                    {
                        string key = kvp.Key;
                        string value = kvp.Value;

                        // Keys with no matching object in the template are skipped without error.
                        LabelObject obj = labelDocument.GetObject(key);
                        if (obj != null)
                        {
                            obj.SetValue(value);
                        }
                    }
                    labelDocument.Print();
                }

                // Also returns true when BarcodeData is empty and nothing was printed.
                return true;
            }
        }

        /// <summary>
        /// The handlers are kept in _OnInstrumentComm; no code in this class raises the event.
        /// </summary>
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
            // IsExist always returns true here, so this enables the device and returns true.
            var result=((IMaker)this).IsExist();
            ((IDevice)this).Enabled = result;
            return result;
        }

        private ScannerDataReceivedHandler _OnInstrumentComm;

        /// <summary>
        /// Nothing to release, because the label document lives only inside Print.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
