/*
 * Drives a Godex EZ1100Plus label printer for printing barcode labels, through a serial
 * communication object that the device interface opens, closes and queries. A print picks a
 * template command file by the kind of data, loads it into the printer under one name, then prints
 * one label per data entry by filling that template's fields. Auto search probes every serial port
 * at once, each on its own thread, and keeps a new connection on a port whose probe found the
 * printer. Connection state lives in one shared comm instance that the open, search, print and
 * dispose paths all replace or read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.Exceptions;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.Business.Helper;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using System.IO.Ports;


namespace Cal2.Device.GodexEZ1100Plus
{
  public class GodexEZ1100Plus:IMaker, IDevice, IDisposable
  {
      private const string DUT_TEMPLATEFILE = "GodexEZ1100Plus_DUT.cmd";
      private const string REF_TEMPLATEFILE = "GodexEZ1100Plus_REF.cmd";
      private const string CERT_TEMPLATEFILE = "GodexEZ1100Plus_CERT.cmd";

      /// <summary>
      /// Set to this object so the class can reach its own explicitly implemented interface
      /// members, which are not callable through this without a cast.
      /// </summary>
      private IMaker Maker;

      private CommSettings _CommSettings;
      private Selbera.Comm.Devices.GodexEZ1100Plus _DeviceCommInstance = null;
      /// <summary>
      /// Port parameters read from the stored config under this device's name; only auto search
      /// uses them, while Open uses CommSettings instead.
      /// </summary>
      private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
      /// <summary>
      /// Serialises IsExist and Print so a presence check cannot run in the middle of a template
      /// upload and label loop.
      /// </summary>
      private object _lock = new object();

      public GodexEZ1100Plus()
      {
          Maker = this;
          _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("GodexEZ1100Plus");
      }

      int IDevice.DeviceAddress
      {
          get { return 0xff; }
      }


      bool IDevice.SupportDeviceAddress
      {
          get { return false; }
      }

      void IDevice.SetDeviceAddress(int deviceAddress)
      {
      }

      bool IDevice.SupportConfigUsbLocation
      {
          get { return false; }
      }

      BaseDevice IDevice.DeviceCommInstance
      {
          get { return _DeviceCommInstance; }
      }

      CommSettings IDevice.CommSettings
      {
          get { return _CommSettings; }
          set { _CommSettings = value; }
      }

      bool IDevice.Online
      {
          // False both before any Open or search and after a connection drops.
          get { return _DeviceCommInstance != null && _DeviceCommInstance.Connected == true; }
      }

      bool IDevice.Enabled
      {
          get { return _DeviceCommInstance != null && _DeviceCommInstance.Enabled == true; }
          set { _DeviceCommInstance.Enabled = value; }
      }

      bool IDevice.Open()
      {
          if (Maker.CommSettings == null)
              throw new MissingCommSettingException("please set communication parameter before connecting");

          try
          {
              // An old connected instance is closed before being replaced, so the port is freed
              // for the new one; any exception is logged and reported as false.
              if (_DeviceCommInstance != null && _DeviceCommInstance.Connected == true)
                  _DeviceCommInstance.Close();
              _DeviceCommInstance = new Selbera.Comm.Devices.GodexEZ1100Plus(Maker.CommSettings);
              return _DeviceCommInstance.Open();
          }
          catch (Exception e)
          {
              Cal2Logger.Instance.Exception(e);
              return false;
          }
      }

      void IDevice.OnBeforeClose()
      {
      }

      void IDevice.Close()
      {
          _DeviceCommInstance.Close();
      }

      private bool _IsASyncReceived;

      bool IDevice.IsASyncReceived
      {
          get { return _IsASyncReceived; }
      }

      void IDevice.RegisterAsyncReceivedHandler()
      {
          _IsASyncReceived = true;
          Maker.DeviceCommInstance.CommInstance.DataReceived += new DataReceivedEventHandler(CommInstance_DataReceived);
      }

      private void CommInstance_DataReceived()
      {

      }

      private bool _IsHandlingAsyncMessage;

      bool IDevice.IsHandlingAsyncMessage
      {
          get
          {
              return _IsHandlingAsyncMessage;
          }
      }


      void IDevice.UnRegisiterAsyncReceivedHandler()
      {
          // A new delegate for the same target and method compares equal in C#, so this removes
          // the handler that Register added.
          Maker.DeviceCommInstance.CommInstance.DataReceived -= new DataReceivedEventHandler(CommInstance_DataReceived);
          _IsASyncReceived = false;
      }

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
              return this._DeviceCommInstance != null && this._DeviceCommInstance.IsExist();
          }
      }

      bool IMaker.Print(BarCodePrintData printData)
      {
          lock (_lock)
          {
              // False here means nothing was sent; an empty list still reaches the loop and prints
              // nothing.
              if (printData.BarcodeData == null || _DeviceCommInstance == null)
                  return false;

              // DUT is the fallback, so any DataType not matched below still prints with the DUT
              // template; certificates and calibration records share the CERT template.
              string _TemplateFile = GodexEZ1100Plus.DUT_TEMPLATEFILE;

              if (printData.DataType == ScannerDataType.UUT)
              {
                  _TemplateFile = GodexEZ1100Plus.DUT_TEMPLATEFILE;
              }
              else if (printData.DataType == ScannerDataType.LaBDevice)
              {
                  _TemplateFile = GodexEZ1100Plus.REF_TEMPLATEFILE;
              }
              else if (printData.DataType == ScannerDataType.Certificate)
              {
                  _TemplateFile = GodexEZ1100Plus.CERT_TEMPLATEFILE;
              }
              else if (printData.DataType == ScannerDataType.CalibrationRecord)
              {
                  _TemplateFile = GodexEZ1100Plus.CERT_TEMPLATEFILE;
              }
              // Local templates are refreshed first so the path lookup sees files added since the
              // last print.
              TemplateTypeHelper.RefreshLocalUserTemplates();
              string filepath = TemplateTypeHelper.GetCertificateBarcodeTemplateFilePath(printData, _TemplateFile);

              if (!File.Exists(filepath))
                  return false;

              string cmd = File.ReadAllText(filepath);
              // The same name is used for the upload and every print call below, so each label
              // uses the template just loaded.
              string template = "template1";

              _DeviceCommInstance.UpdateLabelTemplate(template, cmd); //右邊的 template1 是起的名子

              //用一個 foreach 輪巡印出標籤...
              foreach (Dictionary<string, string> item in printData.BarcodeData)
              {
                  // Entries lacking either key are skipped silently rather than failing the whole
                  // print.
                  if (!item.ContainsKey("BarcodeData") || !item.ContainsKey("TextData"))
                      continue;

                  string _barcodedata = item["BarcodeData"];
                  string _textdata = item["TextData"];
                  // Empty or null values become a single space, so each label always gets three
                  // fields; the third is always a space. For example BarcodeData "A12" with
                  // TextData "" sends "A12", " ", " ".
                  string _barcodedata3 = " ";
                  string _textdata1 = " ";
                  string _textdata2 = " ";
                  if (!string.IsNullOrEmpty(_barcodedata)) _barcodedata3 = _barcodedata; 
                  if (!string.IsNullOrEmpty(_textdata)) _textdata1 = _textdata; 
                  
                  _DeviceCommInstance.PrintLabelTemplate(template, new string[] { _barcodedata3, _textdata1, _textdata2 });
                  // Waits 100 ms after each label before sending the next one.
                  Thread.Sleep(100);
              }

              // True even when every entry was skipped.
              return true;
          }
      }

      private ScannerDataReceivedHandler _OnInstrumentComm;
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
          try
          {
              // Closed first so this instance does not hold a port that one of the probes needs to
              // open.
              if (Maker.DeviceCommInstance != null && Maker.DeviceCommInstance.Connected )
                  Maker.DeviceCommInstance.Close();

              string[] portnames = SerialPort.GetPortNames();
              if (portnames.Length == 0) return false;

              // One event per port; each probe thread sets its own, letting the loop below wait
              // until every probe has finished.
              WaitHandle[] handles = new AutoResetEvent[portnames.Length];

              FindUsablePort[] fuse = new FindUsablePort[portnames.Length];

              for (int i = 0; i < fuse.Length; i++)
              {
                  BaseDevice device = new Selbera.Comm.Devices.GodexEZ1100Plus(portnames[i], _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                  AutoResetEvent f = new AutoResetEvent(false);

                  handles[i] = f;
                  fuse[i] = new FindUsablePort(device, portnames[i], f);
                  Thread t = new Thread(fuse[i].Find);
                  t.Start();
              }

              for (int i = 0; i < handles.Length; i++)
              {
                  handles[i].WaitOne();
              }

              // Cleared before checking results so a search with no hit leaves no instance behind.
              _DeviceCommInstance = null;

              for (int i = 0; i < fuse.Length; i++)
              {
                  // A fresh instance is built from the port name because the probe device is
                  // closed and dropped; if several ports answer, the later one in the list
                  // overwrites the earlier one.
                  if (fuse[i]._IsUsable)
                  {
                      _DeviceCommInstance = new Selbera.Comm.Devices.GodexEZ1100Plus(fuse[i]._port, _SerialPortConfig.Baudrate, _SerialPortConfig.DataBits, _SerialPortConfig.StopBits, _SerialPortConfig.Parity);
                  }
                  // Disposes every probe, whether it was used or not.
                  fuse[i].Dispose();
              }

              // Null when no probe succeeded.
              if (_DeviceCommInstance == null)
              {
                  return false;
              }

              // The found port still has to open; a failed open returns false but keeps the
              // instance.
              if ( _DeviceCommInstance.Open() )
              {
                  return true;
              }
              else return false;
          }
          catch (Exception)
          {
              // Any failure during the search, such as thread or port errors, is reported only as
              // false.
              return false;
          }

      }

      /// <summary>
      /// Disposes the underlying comm object of the current instance, if there is one.
      /// </summary>
      void IDisposable.Dispose()
      {
          if (_DeviceCommInstance != null)
              _DeviceCommInstance.CommInstance.Dispose();
      }
      /// <summary>
      /// Runs one port probe on a worker thread and reports the outcome through a field the caller
      /// reads after the event is set.
      /// </summary>
      private class FindUsablePort:IDisposable
      {
          internal bool _IsUsable;
          AutoResetEvent _are;
          internal string _port;
          BaseDevice _device;
          internal FindUsablePort(BaseDevice device, String port, AutoResetEvent state)
          {
              _are = state;
              _device = device;
              _port = port;
          }
          /// <summary>
          /// Opens the port, asks the device whether the printer answers, then closes it; an
          /// exception leaves _IsUsable at its default false.
          /// </summary>
          internal void Find()
          {
              try
              {
                  _device.Open();
                  if (_device.IsExist())
                      _IsUsable = true;
                  else
                      _IsUsable = false;
                  _device.Close();

              }
              catch (Exception)
              {

              }
              finally
              {
                  // The event is set whatever happens above, so the caller's WaitOne on this port
                  // cannot hang on a failed probe.
                  try
                  {
                      _are.Set();
                  }
                  catch (Exception)
                  {
                  }
              }
          }

          /// <summary>
          /// Signals the event again and drops it, then closes the probe device if it is still
          /// connected, so no port stays held after the search.
          /// </summary>
          public void Dispose()
          {
              if (_are != null)
              {
                  _are.Set();
                  _are = null;
              }
              if (_device != null)
              {
                  if (_device.Connected)
                      _device.Close();
                  _device = null;
              }
          }
      }
  }
}
