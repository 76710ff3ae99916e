/*
 * Reads identification data from a HART or Profibus transmitter after connecting to it. The device
 * returns one text record. GetTransmitterDeviceInfo splits it into fields and fills
 * TransmitterDeviceInfo with tag, manufacturer, name, serial number and range, plus resolution and
 * transfer function for HART. A failed connect, a record with too few fields or a parse error
 * gives null. DisconnectTransmitter reports success without contacting the device.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;
using System.Security;

using Cal2.Util;
using Selbera.Comm.Devices;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.DomainModel;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;

namespace Cal2.Device.P23
{
    public partial class P23 : IFieldbusTransmitter
    {
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo info = null;

                // Connects first, with reConnect false and no cancellation source, which can run
                // the full HART or Profibus search. For the fixed type IDs the connect succeeds
                // but neither branch below matches, so null is returned.
                if ((ISolutionDeviceInterface as IHARTTransmitter).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    if (transmitterTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_HART)
                    {
                        iResponse<string> dtarreponse = _DeviceCommInstance.GetHartDeviceAllInfo();
                        if (dtarreponse.IsCorrect)
                        {
                            // In the HART record, ';' separates groups and '|' separates fields.
                            // Group 1 gives tag, manufacturer, name and serial number, and field 4
                            // of group 2 gives the resolution. Group 3 holds unit, lower and upper
                            // range in fields 0 to 2 and the transfer function in field 4.
                            string[] responseValue = dtarreponse.Result.Split(';');
                            if (responseValue.Length > 2)
                            {
                                string[] p1 = responseValue[0].Split('|');
                                string[] p2 = responseValue[1].Split('|');
                                string[] p3 = responseValue[2].Split('|');
                                // These length checks cover every index read below, and a shorter
                                // record leaves info null.
                                if (p1.Length > 3 && p2.Length > 4 && p3.Length > 4)
                                {
                                    try
                                    {
                                        info = new TransmitterDeviceInfo();
                                        info.Tag = p1[0];
                                        info.Manufacturer = p1[1];
                                        info.Name = p1[2];
                                        info.SerialNumber = p1[3];
                                        // The reply uses '.' as decimal separator, so the values
                                        // are parsed with the invariant culture.
                                        info.Range = new PressureRange(double.Parse(p3[1], CultureInfo.InvariantCulture), double.Parse(p3[2], CultureInfo.InvariantCulture), PressureUnit.Parse(p3[0]));
                                        //设备解析度
                                        if (p2[4].Contains("."))
                                        {
                                            // Resolution is one step of the last shown digit. For
                                            // "12.345" the length is 6 and the dot is at index 2,
                                            // so Bit is 3 and Resolution is 0.001. Text without a
                                            // dot gets 0.1.
                                            int Bit = p2[4].Length - p2[4].IndexOf('.') - 1;
                                            info.Resolution = 1 / Math.Pow(10, Bit);
                                        }
                                        else
                                        {
                                            info.Resolution = 0.1;
                                        }
                                        // Any text containing "Linear" counts as linear;
                                        // everything else, including empty text, is taken as
                                        // square.
                                        info.TransferFunction = p3[4].Contains("Linear") ? Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.Square;
                                    }
                                    catch
                                    {
                                        // A parse failure drops the whole record instead of
                                        // returning it partly filled.
                                        info = null;
                                    }

                                }
                            }
                        }
                    }
                    else if (transmitterTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS)
                    {
                        iResponse<string> dtarreponse = _DeviceCommInstance.GetPADeviceAllInfo();
                        if (dtarreponse.IsCorrect)
                        {
                            if (dtarreponse.IsCorrect)
                            {
                                // The Profibus record is ';'-separated and needs at least six
                                // parts. Part 1 is ','-separated, with manufacturer at index 1 and
                                // name at index 3. Parts 2 to 5 are serial number, lower range,
                                // upper range and unit.
                                string[] responseValue = dtarreponse.Result.Split(';');
                                if (responseValue.Length > 5)
                                {
                                    string[] p1 = responseValue[1].Split(',');
                                    if (p1.Length > 3)
                                    {
                                        try
                                        {
                                            info = new TransmitterDeviceInfo();
                                            info.Name = p1[3];
                                            info.Manufacturer = p1[1];
                                            info.SerialNumber = responseValue[2];
                                            info.Range = new PressureRange(double.Parse(responseValue[3], CultureInfo.InvariantCulture), double.Parse(responseValue[4], CultureInfo.InvariantCulture), PressureUnit.Parse(responseValue[5]));
                                        }
                                        catch
                                        {
                                            info = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return info;
            }
        }

        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            // Returns true without any device command, for every type ID.
            return true;
        }
    }
}
