/*
 * Drives a 16-channel pressure scanner through short text commands, on top of the inherited
 * SCPIBaseDevice. Each public command builds a command string and pairs it with a handler that
 * reads only the first reply line, after FilterPrintableCharacters strips control characters. Both
 * go to the inherited OnExecute, which returns the iResponse. Channels are chosen either by a
 * 16-bit mask written as four hex digits (reads, zero/span and multi-point calibration) or by a
 * two-digit channel number (coefficient access). Pressure reads depend on the scaler cached in
 * _EUTransferScaler, and multi-point calibration needs StartMultiPointCal, then ExecutePointCal
 * per point, then SaveMultiPointCal or CancelMultiPointCal.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Calsaren;

public class WTNDAQ_P_1605 : SCPIBaseDevice
{
    /// <summary>
    /// Table from the numeric range code the device reports to a span in psi and a gage/absolute
    /// type; entries are not in code order, and the codes in this initial list are all distinct.
    /// Codes 62, 63 and 64 carry PressureRange.Empty instead of a span. The list is public and
    /// mutable, so callers can change what GetPressureRange compares against.
    /// </summary>
    public List<CodeRangeInfo> Ranges = new List<CodeRangeInfo>
    {
        new CodeRangeInfo { Code = 1, Range = new PressureRange(-0.36, 0.36, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 2, Range = new PressureRange(-0.72, 0.72, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 3, Range = new PressureRange(-1, 1, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 51, Range = new PressureRange(-1.2, 1.2, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 4, Range = new PressureRange(-2.5, 2.5, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 5, Range = new PressureRange(-5, 5, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 6, Range = new PressureRange(-5, 10, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 7, Range = new PressureRange(-5, 15, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 8, Range = new PressureRange(-5, 30, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 16, Range = new PressureRange(-10, 10, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 23, Range = new PressureRange(-10, 15, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 17, Range = new PressureRange(-12, 15, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 20, Range = new PressureRange(-12, 20, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 18, Range = new PressureRange(-12, 30, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 19, Range = new PressureRange(-12, 45, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 74, Range = new PressureRange(-12, 50, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 24, Range = new PressureRange(0, 5, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 25, Range = new PressureRange(0, 10, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 22, Range = new PressureRange(0, 15, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 21, Range = new PressureRange(0, 20, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 26, Range = new PressureRange(0, 30, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 9, Range = new PressureRange(0, 45, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 27, Range = new PressureRange(0, 50, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 44, Range = new PressureRange(0, 75, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 10, Range = new PressureRange(0, 100, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 38, Range = new PressureRange(0, 150, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 39, Range = new PressureRange(0, 200, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 11, Range = new PressureRange(0, 250, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 14, Range = new PressureRange(0, 300, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 12, Range = new PressureRange(0, 500, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 15, Range = new PressureRange(0, 750, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 47, Range = new PressureRange(0, 850, PressureUnit.psi), Type = PressureType.Gage },
        new CodeRangeInfo { Code = 35, Range = new PressureRange(2.5, 15, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 34, Range = new PressureRange(2.5, 30, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 31, Range = new PressureRange(2.5, 50, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 50, Range = new PressureRange(2.5, 75, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 29, Range = new PressureRange(2.5, 100, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 30, Range = new PressureRange(25, 250, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 32, Range = new PressureRange(25, 500, PressureUnit.psi), Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 62, Range = PressureRange.Empty, Type = PressureType.Gage },
        new CodeRangeInfo { Code = 63, Range = PressureRange.Empty, Type = PressureType.Absolute },
        new CodeRangeInfo { Code = 64, Range =PressureRange.Empty, Type = PressureType.Unknown }
    };
    
    /// <summary>
    /// Scaler that raw pressure readings are divided by; NaN means it has not been fetched yet.
    /// GetAllChannelPressure and GetChannelPressure fill it on their first call. Nothing shown
    /// resets it afterwards, so the first fetched value is used for the life of the object.
    /// </summary>
    private double _EUTransferScaler = double.NaN;
    
    /// <summary>
    /// Every constructor lets the base set up the transport and then calls ConstructDefaultInfo, so
    /// the same defaults apply whichever transport is used.
    /// </summary>
    public WTNDAQ_P_1605(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
    {
        ConstructDefaultInfo();
    }

    public WTNDAQ_P_1605(System.Net.IPAddress ipAddress, int port) : base(ipAddress, port)
    {
        ConstructDefaultInfo();
    }

    public WTNDAQ_P_1605(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
    {
        ConstructDefaultInfo();
    }

    /// <summary>
    /// Serial-only overload that supplies the same defaults ConstructDefaultInfo registers: 9600
    /// baud, 8 data bits, one stop bit, no parity.
    /// </summary>
    public WTNDAQ_P_1605(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
    {
        ConstructDefaultInfo();
    }

    public WTNDAQ_P_1605(CommSettings settings) : base(settings)
    {
        ConstructDefaultInfo();
    }

    public WTNDAQ_P_1605(ICommClient commInstance) : base(commInstance)
    {
        ConstructDefaultInfo();
    }

    /// <summary>
    /// Overwrites the identity fields and defaults after the base constructor has run. CmdPostfixs
    /// becomes a one-element array holding the null character '\0'. Policy is the default passed to
    /// OnExecute by calls that do not supply their own; the per-call policies further down differ
    /// from it only in the third argument (1 instead of 3).
    /// </summary>
    private void ConstructDefaultInfo()
    {
        SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
        Name = "WTNDAQ_P_1605";
        SN = string.Empty;
        Tag = new object();
        CmdPostfixs = new char[1];
        Policy = new iPolicy(1000, 500, 3);
    }

    /// <summary>
    /// Sends "A" and succeeds only if the reply echoes "A"; IsExist uses this as its presence
    /// probe.
    /// </summary>
    public iResponse PowerOnClear()
    {
        string cmd = "A";
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                // Acknowledgement check shared by every set command here: once control characters
                // are removed and the text is trimmed, the reply must be exactly "A". Any other
                // text, including an error message, counts as failure.
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }
    
    public iResponse<string> GetDeviceType()
    {
        string cmd = "q00";
        
        AnalyseReturnValueHandler<string> analyseReturnValueHandler = (string[] returnValue, out string result) =>
        {
            result = string.Empty;

            // Any non-empty first line succeeds. A reply made only of control characters still
            // returns true, with an empty result.
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                result = tmpString.Trim();
                
                return true;
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    public iResponse<string> GetVersion()
    {
        string cmd = "q01";
        
        AnalyseReturnValueHandler<string> analyseReturnValueHandler = (string[] returnValue, out string result) =>
        {
            result = string.Empty;

            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                // There is no Trim before the hex check, so a reply with spaces fails it and the
                // call reports failure.
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(tmpString) && IsHexadecimal(tmpString))
                {
                    // The reply is a hex number scaled down by 100, for example "0132" gives 306
                    // and then "3.06". ToString uses the current culture, so the decimal separator
                    // may be a comma. More than eight hex digits would overflow Convert.ToInt32
                    // and throw inside the handler.
                    int val = Convert.ToInt32(tmpString, 16);
                    result = (val / 100.0).ToString();
                    
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Makes no device call; it always returns a fixed 80–120 psi range.
    /// </summary>
    public iResponse<PressureRange> GetPushCalValvePressureRange()
    {
        var response = new iResponse<PressureRange>(new(), new PressureRange(80, 120, PressureUnit.psi));

        return response;
    }

    public iResponse<List<ChannelData>> GetAllChannelPressure(List<int> channels)
    {
        // Sorts the caller's list in place. This happens before any check, so the list stays
        // sorted even when the call fails. The ascending order is what the reversed reply values
        // are zipped against below.
        channels.Sort();

        // On first use the scaler is written as 1.0 and then read back. The result of the write is
        // ignored; only a failed read aborts the call, with Fault2001.
        if (double.IsNaN(_EUTransferScaler))
        {
            SetEUTransferScaler();
            
            var euTransferScalerResponse = GetEUTransferScaler();

            if (!euTransferScalerResponse.IsCorrect)
            {
                return new iResponse<List<ChannelData>>(new(), iErrorCode.Fault2001);
            }
            
            _EUTransferScaler = euTransferScalerResponse.Result;
        }

        // Copied into a local so the handler uses the scaler as it was when the command was built.
        var scaler = _EUTransferScaler;
        
        string channelHex = string.Empty;
        bool getChannelHexValueResult = GetChannelHexValue(channels, out channelHex);

        if (!getChannelHexValueResult)
        {
            return new iResponse<List<ChannelData>>(new(), iErrorCode.Fault4000);
        }

        // Read command built from the channel mask plus a trailing "0", for example channels [1,3]
        // give mask 0005 and "r00050".
        string cmd = $"r{channelHex}0"; 
        
        AnalyseReturnValueHandler<List<ChannelData>> analyseReturnValueHandler = (string[] returnValue, out List<ChannelData> result) =>
        {
            result = new();
            
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                List<double> tmpArray = ExtractDoubles(tmpString.Split(' '));

                // The number of parsed values must equal channels.Count. Duplicate channels still
                // count here even though the mask sets each bit only once, so a list with
                // duplicates expects more values than the device is asked for. An empty list gives
                // mask "0000" and accepts a reply with no numbers.
                if (tmpArray != null && tmpArray.Count == channels.Count)
                {
                    // Reply values are taken as highest channel first, so reversing them lines up
                    // with the ascending channel list. For example, with channels [1,3], scaler 1
                    // and reply "12.5 10.0", channel 1 gets 10.0 psi and channel 3 gets 12.5 psi.
                    List<Pressure> pressureArray =
                        tmpArray.Select(channelVal => new Pressure(channelVal / scaler, PressureUnit.psi)).Reverse()
                            .ToList();
                    List<int> sourceChannels = new List<int>(channels);

                    result = sourceChannels.Zip(pressureArray,
                        (channelNum, pressure) => new ChannelData(channelNum, pressure)).ToList();
                    
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Single-channel read using the same scaler caching as GetAllChannelPressure. The mask has one
    /// bit set, for example channel 5 gives 1&lt;&lt;4 = 0x0010 and the command "r00100". Channels
    /// outside 1–16 return Fault4000.
    /// </summary>
    public iResponse<Pressure> GetChannelPressure(int channelNumber)
    {
        if (double.IsNaN(_EUTransferScaler))
        {
            SetEUTransferScaler();
            
            var euTransferScalerResponse = GetEUTransferScaler();

            if (!euTransferScalerResponse.IsCorrect)
            {
                return new iResponse<Pressure>(new(), iErrorCode.Fault2001);
            }
            
            _EUTransferScaler = euTransferScalerResponse.Result;
        }
        
        var scaler = _EUTransferScaler;
        
        string channelHex = string.Empty;
        bool getChannelHexValueResult = GetChannelHexValue(channelNumber, out channelHex);

        if (!getChannelHexValueResult)
        {
            return new iResponse<Pressure>(new(), iErrorCode.Fault4000);
        }

        string cmd = $"r{channelHex}0";
        
        AnalyseReturnValueHandler<Pressure> analyseReturnValueHandler = (string[] returnValue, out Pressure result) =>
        {
            result = Pressure.Empty;

            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                double val = double.NaN;

                // The whole trimmed reply must parse as one number; it is then divided by the
                // scaler and reported in psi.
                if (iAnalyzer.ICStringToDouble(tmpString.Trim(), out val))
                {
                    result = new Pressure(val / scaler, PressureUnit.psi);
                    
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    public iResponse SetCalValveState(CalValveState state)
    {
        // "w1200" is the command for any state other than Run, Cal and Purge.
        string cmd = "w1200";

        switch (state)
        {
            case CalValveState.Run:
                cmd = "w0C00";
                break;
            case CalValveState.Cal:
                cmd = "w0C01";
                break;
            case CalValveState.Purge:
                cmd = "w1201";
                break;
        }

        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        // Uses its own policy with third argument 1 instead of the default 3.
        var policy = new iPolicy(1000, 500, 1);
        
        return OnExecute(analyseReturnValueHandler, policy, cmd);
    }

    public iResponse<CalValveState> GetCalValveState()
    {
        string cmd = "@01";
        
        AnalyseReturnValueHandler<CalValveState> analyseReturnValueHandler = (string[] returnValue, out CalValveState result) =>
        {
            result = CalValveState.Run;

            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]).Trim();

                // Only a trimmed "1" maps to Cal. Any other non-empty reply, including an error
                // text, is reported as Run with success, so Purge is never returned.
                if (filterPrintableCharacters.Equals("1"))
                {
                    result = CalValveState.Cal;
                    return true;
                }

                result = CalValveState.Run;
                
                return true;
            }
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }
    
    /// <summary>
    /// Reads the scaler as one number from the trimmed reply. The pressure reads call this right
    /// after SetEUTransferScaler and cache the value it returns.
    /// </summary>
    public iResponse<double> GetEUTransferScaler()
    {
        string cmd = "u01101-01";
        AnalyseReturnValueHandler<double> analyseReturnValueHandler = (string[] returnValue, out double result) =>
        {
            result = double.NaN;
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);

                if (iAnalyzer.ICStringToDouble(tmpString.Trim(), out result))
                {
                    return true;
                }
            }
            return false;
        };
        
        return OnExecute(analyseReturnValueHandler, cmd);
    }

    public iResponse SetEUTransferScaler()
    {
        // Always writes 1.0; no other value can be set through this method.
        string cmd = $"v01101 1.0";

        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    public iResponse<CodeRangeInfo> GetPressureRange()
    {
        string cmd = "u00109-0A";
        
        AnalyseReturnValueHandler<CodeRangeInfo> analyseReturnValueHandler = (string[] returnValue, out CodeRangeInfo result) =>
        {
            result = null;
            
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                // If FilterPrintableCharacters returned null, the ?. would pass null on and Split
                // would throw.
                string tmpString = FilterPrintableCharacters(returnValue[0])?.Trim();
                List<double> tmpArray = ExtractDoubles(tmpString.Split(' '));

                // At least two numeric tokens are needed. The second is the one compared against
                // the Code of each Ranges entry, and the first is not used.
                if (tmpArray.Count < 2) return false;

                var code = Ranges.FirstOrDefault(r => r.Code.Equals(tmpArray[1]));

                if (code != null)
                {
                    result = code;
                    return true;
                }
            }
            
            return false;
        };
        
        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// The device counts as present only when PowerOnClear receives the "A" acknowledgement.
    /// </summary>
    public override bool IsExist()
    {
        var result = PowerOnClear();

        return result.IsCorrect;
    }

    public override string GetSN()
    {
        return base.GetSN();
    }

    public iResponse<List<double>> ZeroCal(List<int> channels, Pressure calPoint)
    {
        // Same in-place sort as GetAllChannelPressure, so the reversed reply values match
        // ascending channel order.
        channels.Sort();

        string channelHex = string.Empty;
        bool getChannelHexValueResult = GetChannelHexValue(channels, out channelHex);

        if (!getChannelHexValueResult)
        {
            return new iResponse<List<double>>(new(), iErrorCode.Fault4000);
        }

        var pressureInPsi = calPoint.ToUnit(PressureUnit.psi);
        // The calibration pressure is sent in psi, using invariant number formatting of the
        // double.
        string cmd = FormattableString.Invariant($"h{channelHex} {pressureInPsi.Value}");

        AnalyseReturnValueHandler<List<double>> analyseReturnValueHandler = (string[] returnValue, out List<double> result) =>
        {
            result = new();
            
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                List<double> tmpArray = ExtractDoubles(tmpString.Split(' '));

                // Returns the raw per-channel numbers, not Pressure values. The count must equal
                // channels.Count, and after reversing, index 0 belongs to the lowest channel.
                if (tmpArray != null && tmpArray.Count == channels.Count)
                {
                    foreach (var item in tmpArray)
                    {
                        result.Add(item);
                    }

                    result.Reverse();
                    
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Same flow as ZeroCal with the "Z" command, for example channels [4] at 100 psi give "Z0008
    /// 100". The calibration point is converted to psi and written with invariant formatting.
    /// </summary>
    public iResponse<List<double>> FullSpanCal(List<int> channels, Pressure calPoint)
    {
        channels.Sort();
        
        string channelHex = string.Empty;
        bool getChannelHexValueResult = GetChannelHexValue(channels, out channelHex);

        if (!getChannelHexValueResult)
        {
            return new iResponse<List<double>>(new(), iErrorCode.Fault4000);
        }

        var pressureInPsi = calPoint.ToUnit(PressureUnit.psi);
        string cmd = FormattableString.Invariant($"Z{channelHex} {pressureInPsi.Value}");
        
        AnalyseReturnValueHandler<List<double>> analyseReturnValueHandler = (string[] returnValue, out List<double> result) =>
        {
            result = new();
            
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                List<double> tmpArray = ExtractDoubles(tmpString.Split(' '));

                if (tmpArray != null && tmpArray.Count == channels.Count)
                {
                    foreach (var item in tmpArray)
                    {
                        result.Add(item);
                    }

                    result.Reverse();
                    
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Opens a multi-point session for the masked channels, for example channels [1,2] with 3
    /// points give "C 00 0003 3 1 32". pointCount is not checked here.
    /// </summary>
    public iResponse StartMultiPointCal(List<int> channels, int pointCount)
    {
        channels.Sort();
        
        string channelHex = string.Empty;
        bool getChannelHexValueResult = GetChannelHexValue(channels, out channelHex);

        if (!getChannelHexValueResult)
        {
            return new iResponse<List<double>>(new(), iErrorCode.Fault4000);
        }

        string cmd = $"C 00 {channelHex} {pointCount} 1 32";
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    public iResponse<List<Pressure>> ExecutePointCal(int pointIndex, Pressure calPoint)
    {
        // Only the lower bound is checked; nothing compares pointIndex with the pointCount given
        // to StartMultiPointCal.
        if (pointIndex < 1)
        {
            return new iResponse<List<Pressure>>(new(), iErrorCode.Fault4000);
        }

        var psiPressure = calPoint.ToUnit(PressureUnit.psi);
        string cmd = FormattableString.Invariant($"C 01 {pointIndex} {psiPressure.Value}");
        
        AnalyseReturnValueHandler<List<Pressure>> analyseReturnValueHandler = (string[] returnValue, out List<Pressure> result) =>
        {
            result = new();
            
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                List<double> tmpArray = ExtractDoubles(tmpString.Split(' '));

                // Accepts any non-zero number of values, without checking them against the
                // session's channel count. Each value is wrapped as psi and the list is reversed,
                // the same way as the other multi-channel replies.
                if (tmpArray != null && tmpArray.Count > 0)
                {
                    foreach (var item in tmpArray)
                    {
                        result.Add(new Pressure(item, PressureUnit.psi));
                    }
                    
                    result.Reverse();
                    
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Ends the multi-point session opened by StartMultiPointCal and keeps its points.
    /// </summary>
    public iResponse SaveMultiPointCal()
    {
        string cmd = "C 02";
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Ends the multi-point session without saving it.
    /// </summary>
    public iResponse CancelMultiPointCal()
    {
        string cmd = "C 03";
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    /// <summary>
    /// Stores the zero calibration with the single-retry-count policy, the same as
    /// SetCalValveState.
    /// </summary>
    public iResponse SaveZeroCalDataToPersistentStorage()
    {
        string cmd = "w08";
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        var policy = new iPolicy(1000, 500, 1);
        
        return OnExecute(analyseReturnValueHandler, policy, cmd);
    }

    /// <summary>
    /// Stores the span calibration with the same per-call policy as
    /// SaveZeroCalDataToPersistentStorage.
    /// </summary>
    public iResponse SaveFullSpanCalDataToPersistentStorage()
    {
        string cmd = "w09";
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        var policy = new iPolicy(1000, 500, 1);
        
        return OnExecute(analyseReturnValueHandler, policy, cmd);
    }

    public iResponse<CalCoefficient> GetChannelCalCoefficient(int channelNumber)
    {
        string channelHex = string.Empty;
        // The 1–16 check comes first, so the channel 0 branch of GetChannelHexAA is never reached
        // from here.
        bool getChannelHexValueResult = channelNumber <= 16 && channelNumber > 0 && GetChannelHexAA(channelNumber, out channelHex);

        if (!getChannelHexValueResult)
        {
            return new iResponse<CalCoefficient>(new(), iErrorCode.Fault4000);
        }
        
        // Example: channel 10 becomes "0A", which gives "u00A00-01".
        string cmd = $"u0{channelHex}00-01";
        
        AnalyseReturnValueHandler<CalCoefficient> analyseReturnValueHandler = (string[] returnValue, out CalCoefficient result) =>
        {
            result = new();
            
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                string tmpString = FilterPrintableCharacters(returnValue[0]);
                List<double> tmpArray = ExtractDoubles(tmpString.Split(' '));

                // The reply must hold exactly two numbers, offset first and then slope.
                if (tmpArray != null && tmpArray.Count == 2)
                {
                    result = new CalCoefficient
                    {
                        ChannelNumber = channelNumber, 
                        Offset = tmpArray[0], 
                        Slope = tmpArray[1]
                    };
                    return true;
                }
            }
            
            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }

    public iResponse SetChannelCalCoefficient(CalCoefficient coefficient)
    {
        string channelHex = string.Empty;
        // The property pattern also rejects a null coefficient, so null returns Fault4000 instead
        // of throwing.
        bool getChannelHexValueResult = coefficient is { ChannelNumber: <= 16, ChannelNumber: > 0 } && GetChannelHexAA(coefficient.ChannelNumber, out channelHex);
        
        if (!getChannelHexValueResult)
        {
            return new iResponse<CalCoefficient>(new(), iErrorCode.Fault4000);
        }

        // Invariant formatting keeps '.' as the decimal separator. For example, channel 3 with
        // offset 0.1 and slope 1 gives "v00300-01 0.1 1".
        string cmd = FormattableString.Invariant($"v0{channelHex}00-01 {coefficient.Offset} {coefficient.Slope}");
        AnalyseReturnValueHandler analyseReturnValueHandler = (returnValue) =>
        {
            if (returnValue.Length > 0 && !string.IsNullOrEmpty(returnValue[0]))
            {
                var filterPrintableCharacters = FilterPrintableCharacters(returnValue[0]);
                
                if (!string.IsNullOrEmpty(filterPrintableCharacters) && "A".Equals(filterPrintableCharacters.Trim()))
                {
                    return true;
                }
            }

            return false;
        };

        return OnExecute(analyseReturnValueHandler, cmd);
    }
    
    /// <summary>
    /// Removes control characters, lone surrogate halves (so any character outside the Basic
    /// Multilingual Plane drops out entirely) and '?'. Spaces are kept, so callers that split on
    /// spaces still work.
    /// </summary>
    private string FilterPrintableCharacters(string input)
    {
        string result;
        
        try
        {
            result = new string(input.Where(c => !char.IsControl(c) && !char.IsSurrogate(c) && c != '?').ToArray());
        }
        catch
        {
            // Any exception, such as null input making Where throw, returns the input unchanged,
            // so null comes back as null.
            result = input;
        }

        return result;
    }
    
    /// <summary>
    /// Turns one channel into a one-bit mask of four upper-case hex digits: channel 1 gives "0001",
    /// channel 16 gives 1&lt;&lt;15 = "8000". Outside 1–16 it returns false with an empty string.
    /// </summary>
    public bool GetChannelHexValue(int channel, out string channelHex)
    {
        channelHex = string.Empty;

        if (channel < 1 || channel > 16)
        {
            return false;
        }
        
        int index = channel - 1;
        int result = 1 << index; 
        
        string hexadecimalResult = result.ToString("X4"); 
        channelHex = hexadecimalResult;
        
        return true;
    }
    
    public bool GetChannelHexValue(List<int> channels, out string channelHex)
    {
        channelHex = string.Empty;
        
        // Null or empty means no channels: mask "0000" with success, which the callers pass on as
        // a valid command.
        if (channels == null || channels.Count == 0)
        {
            channelHex = "0000";
            return true;
        }
        
        // Checks every channel before building the mask, so one bad entry fails the whole call and
        // no partial mask is produced.
        foreach (var channel in channels)
        {
            if (channel < 1 || channel > 16)
            {
                return false;
            }
        }
        
        ushort result = 0;
        
        // Distinct keeps duplicates from mattering, although OR-ing the same bit twice would also
        // be harmless. Example: [1,3,16] gives 0x8005, written as "8005".
        foreach (var channel in channels.Distinct())
        {
            int index = channel - 1;
            result |= (ushort)(1 << index); 
        }
        
        string hexadecimalResult = result.ToString("X4"); 
        channelHex = hexadecimalResult;
        
        return true;
    }

    /// <summary>
    /// Two-digit upper-case hex of the channel number, for example 10 gives "0A" and 16 gives "10".
    /// Channel 0 gives the fixed "11", and any other value fails.
    /// </summary>
    public bool GetChannelHexAA(int channelNum, out string channelHex)
    {
        channelHex = string.Empty;
        
        if (channelNum >= 1 && channelNum <= 16)
        {
            channelHex = channelNum.ToString("X2");
            return true;
        }

        if (channelNum == 0)
        {
            channelHex = "11";
            return true;
        }
        
        return false;
    }
    
    private bool IsHexadecimal(string input)
    {
        // Anchored and requires at least one digit, so an empty string and strings with spaces
        // both fail.
        string pattern = @"^[0-9a-fA-F]+$";
        return Regex.IsMatch(input, pattern);
    }

    /// <summary>
    /// Parses each token with ICStringToDouble and silently drops the ones that fail. The result
    /// can be shorter than the input, which is why callers compare the count with what they
    /// expected.
    /// </summary>
    private List<double> ExtractDoubles(string[] input)
    {
        return input.Select(s =>
            {
                double result;
                return iAnalyzer.ICStringToDouble(s, out result) ? result : (double?)null;
            })
            .Where(d => d.HasValue)
            .Select(d => d.Value)
            .ToList();
    }
    
    /// <summary>
    /// Makes no device call. It returns a response with one fresh iResult and a default iErrorCode.
    /// </summary>
    public override iResponse ERR()
    {
        var error = new iErrorCode();
        var result = new iResult();

        return new iResponse(new() { result }, error);
    }

    /// <summary>
    /// The policy is ignored; this gives the same result as ERR().
    /// </summary>
    public override iResponse ERR(iPolicy policy)
    {
        return ERR();
    }
}
