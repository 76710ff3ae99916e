/*
 * Drives a pressure controller through SCPI text commands over the serial or network link the base
 * class opens. Most queries share one loop: send, check with AnalyseResult, parse, and on failure
 * sleep RetryTimeSpan and try again until RetryCount extra attempts are spent. Every raw iResult
 * is gathered into the returned response. Mode changes write OUTP:MODE, wait, then confirm through
 * GetControlMode, and several finish by reading the error queue through HadNoneErrorMessage.
 * JustOnlySetPressureValue chains these steps and stores the rounded target in _currentTargetP,
 * which SetControlStat later reads.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Fluke7250LP;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices
{
  [Serializable]
  public partial class Fluke7250LP : SCPIBaseDevice
  {
    /// <summary>
    /// Static, so one lock object is shared by every instance; the FaultDictionary getter locks on
    /// it while building the table.
    /// </summary>
    private static object _lock = new object();

    /// <summary>
    /// Holds the last target handed to JustOnlySetPressureValue, converted to MPa, rounded to 7
    /// decimals and forced to 0 below 0.1. It stays NaN until the first setpoint. Since NaN is not
    /// equal to 0, SetControlStat switches to control mode even before any setpoint has been given.
    /// </summary>
    private double _currentTargetP = Double.NaN;

    /// <summary>
    /// Every constructor runs ConstructDefaultInfo after its base constructor, so each instance
    /// starts with the same name, command terminator and retry settings whatever transport it uses.
    /// </summary>
    public Fluke7250LP(IPAddress ipAddress, int port, bool isConnectionOriented)
      : base(ipAddress, port, isConnectionOriented)
    {
      ConstructDefaultInfo();
    }

    public Fluke7250LP(IPAddress ipAddress, int port)
      : base(ipAddress, port)
    {
      ConstructDefaultInfo();
    }

    public Fluke7250LP(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
      : base(serialPortName, baudrate, databits, stopBits, parity)
    {
      ConstructDefaultInfo();
    }

    /// <summary>
    /// Serial-only form: supplies 9600 baud, 8 data bits, one stop bit and no parity to the base
    /// constructor.
    /// </summary>
    public Fluke7250LP(string serialPortName)
      : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
    {
      ConstructDefaultInfo();
    }

    public Fluke7250LP(CommSettings settings)
      : base(settings)
    {
      ConstructDefaultInfo();
    }

    public Fluke7250LP(ICommClient commInstance)
      : base(commInstance)
    {
      ConstructDefaultInfo();
    }

    private void ConstructDefaultInfo()
    {
      // Registers default serial parameters equal to those of the serial-only constructor: 9600
      // baud, 8 data bits, one stop bit, no parity.
      this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
      this.Name = "Fluke7250LP"; //设备名
      this.SN = string.Empty; //设备功能代码
      this.Tag = new object(); //TAG
      this.Policy = new iPolicy(); //策略

      // Each command is terminated with a single line feed.
      this.CmdPostfixs = new char[] { '\n' };    //命令后缀
      // With RetryCount 0, every retry loop below makes exactly one attempt: reTry becomes 1, 1 >
      // 0, and the loop breaks. RetryTimeSpan is the pause in milliseconds between attempts.
      this.RetryCount = 0;
      this.RetryTimeSpan = 300;

    }

    /// <summary>
    /// 获取版本号
    /// </summary>
    /// <returns></returns>
    public iResponse<string> GetVersion()
    {
      // Returns the whole *IDN? reply with CR, LF and NUL characters removed; no field is
      // extracted.
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      // Retry pattern used throughout: with RetryCount n there are at most n + 1 attempts. The
      // sleep falls only between attempts, and a success returns at once.
      while (true)
      {
        iResult res = this.Execute("*IDN?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
          return new iResponse<string>(resList, message.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty));
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      // On failure the response keeps the error code and raw message of the last attempt, along
      // with every attempt's raw result.
      return new iResponse<string>(resList, ErrorCode, message);
    }

    /// <summary>
    /// 获取设备的厂商代码
    /// </summary>
    /// <returns></returns>
    public iResponse<string> GetCode()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      while (true)
      {
        iResult res = this.Execute("*IDN?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          // The reply is split on commas and must have at least four fields; field index 2 is
          // returned. For example, A,B,C,D gives C, while a three-field reply sets Fault2001 and
          // retries.
          string[] infos = message.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Split(new char[] { ',' });

          if (infos.Length < 4)
            ErrorCode = iErrorCode.Fault2001;
          else
            return new iResponse<string>(resList, infos[2]);
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<string>(resList, ErrorCode, message);
    }


    /// <summary>
    /// 获取设备型号
    /// </summary>
    /// <returns></returns>
    public iResponse<string> GetDevType()
    {
      List<iResult> resList = new List<iResult>();
      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      while (true)
      {
        iResult res = this.Execute("*IDN?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          string[] infos = message.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Split(new char[] { ',' });

          // Same split as GetCode, but field index 1 is returned with double quotes removed. A
          // second field of "7250LP" becomes 7250LP, which IsExist then looks for.
          if (infos.Length < 4)
            ErrorCode = iErrorCode.Fault2001;
          else
            return new iResponse<string>(resList, infos[1].Replace("\"", string.Empty));
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<string>(resList, ErrorCode, message);
    }

    /// <summary>
    /// 获取压力量程
    /// </summary>
    /// <returns></returns>
    public iResponse<PressureRange> GetPressureRange()
    {
      List<iResult> resList = new List<iResult>();
      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // Range replies are bare numbers, so the current unit is read first and attached to both
      // bounds.
      Unit unit = PressureUnit.unknown;

      int reTry = 0;

      while (true)
      {
        bool ok = true;

        Pressure lowP = Pressure.Empty;
        Pressure uppP = Pressure.Empty;

        #region 获取压力量纲

        #region 获取当前单位 ...
        iResponse<Unit> resUnit = this.GetPressureUnit();
        resList.AddRange(resUnit.Content);
        if (resUnit.IsCorrect)
        {
          unit = resUnit.Result;
        }
        else
        {
          // A Fault0000 from the unit query ends the call at once with no further attempts; any
          // other unit error only fails this attempt.
          if (resUnit.ErrorCode == iErrorCode.Fault0000)
            return new iResponse<PressureRange>(resList, resUnit.ErrorCode);
          ErrorCode = resUnit.ErrorCode;
          ok = false;
        }
        #endregion

        #endregion

        // The ok flag gates each stage, so a failed stage skips the rest of the attempt and falls
        // through to the retry count.
        if (ok)
        {
          #region 获取下限 ...
          var resLowP = this.Execute("SENSE:RANGE:Lower?");
          resList.Add(resLowP);
          // AnalyseResult writes ErrorCode through its out parameter, so a failed exchange keeps
          // the code it reported. Only a number that will not parse is turned into Fault3001.
          if (this.AnalyseResult(out message, out ErrorCode, resLowP))
          {
            double r = Double.NaN;
            if (iAnalyzer.ICStringToDouble(message, out r))
              lowP = new Pressure(r, unit);
            else
            {
              ok = false;
              ErrorCode = iErrorCode.Fault3001;
            }
          }
          else
          {
            ok = false;
          }
          #endregion
        }

        if (ok)
        {
          #region 获取上限 ...
          var resUppP = this.Execute("SENSE:RANGE:Upper?");
          resList.Add(resUppP);
          if (this.AnalyseResult(out message, out ErrorCode, resUppP))
          {
            double r = Double.NaN;
            if (iAnalyzer.ICStringToDouble(message, out r))
              uppP = new Pressure(r, unit);
            else
            {
              ok = false;
              ErrorCode = iErrorCode.Fault3001;
            }
          }
          else
          {
            ok = false;
          }
          #endregion
        }

        if (ok)
        {
          // Both bounds carry the unit read at the start of this same attempt.
          return new iResponse<PressureRange>(resList, new PressureRange(lowP, uppP));
        }

        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      // After the last attempt, the error of the failing stage is returned with
      // PressureRange.Empty.
      return new iResponse<PressureRange>(resList, ErrorCode, PressureRange.Empty);
    }

    /// <summary>
    /// Same steps as the lower half of GetPressureRange, returning as soon as the bound parses; the
    /// unit is read again on every attempt.
    /// </summary>
    public iResponse<Pressure> GetPressureRangeLow()
    {
      List<iResult> resList = new List<iResult>();
      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      Unit unit = PressureUnit.unknown;

      int reTry = 0;

      while (true)
      {
        bool ok = true;

        #region 获取压力量纲

        #region 获取当前单位 ...
        iResponse<Unit> resUnit = this.GetPressureUnit();
        resList.AddRange(resUnit.Content);
        if (resUnit.IsCorrect)
        {
          unit = resUnit.Result;
        }
        else
        {
          if (resUnit.ErrorCode == iErrorCode.Fault0000)
            return new iResponse<Pressure>(resList, resUnit.ErrorCode);
          ErrorCode = resUnit.ErrorCode;
          ok = false;
        }
        #endregion

        #endregion

        if (ok)
        {
          #region 获取下限 ...
          var resLowP = this.Execute("SENSE:RANGE:Lower?");
          resList.Add(resLowP);
          if (this.AnalyseResult(out message, out ErrorCode, resLowP))
          {
            double r = Double.NaN;
            if (iAnalyzer.ICStringToDouble(message, out r))
              return new iResponse<Pressure>(resList, new Pressure(r, unit));
            ErrorCode = iErrorCode.Fault3001;
          }
          #endregion
        }

        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<Pressure>(resList, ErrorCode, Pressure.Empty);
    }

    /// <summary>
    /// Mirror of GetPressureRangeLow, using the upper-bound query.
    /// </summary>
    public iResponse<Pressure> GetPressureRangeUpp()
    {
      List<iResult> resList = new List<iResult>();
      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      Unit unit = PressureUnit.unknown;

      int reTry = 0;

      while (true)
      {
        bool ok = true;

        #region 获取压力量纲

        #region 获取当前单位 ...
        iResponse<Unit> resUnit = this.GetPressureUnit();
        resList.AddRange(resUnit.Content);
        if (resUnit.IsCorrect)
        {
          unit = resUnit.Result;
        }
        else
        {
          if (resUnit.ErrorCode == iErrorCode.Fault0000)
            return new iResponse<Pressure>(resList, resUnit.ErrorCode);
          ErrorCode = resUnit.ErrorCode;
          ok = false;
        }
        #endregion

        #endregion

        if (ok)
        {
          #region 获取上限 ...
          var resUppP = this.Execute("SENSE:RANGE:Upper?");
          resList.Add(resUppP);
          if (this.AnalyseResult(out message, out ErrorCode, resUppP))
          {
            double r = Double.NaN;
            if (iAnalyzer.ICStringToDouble(message, out r))
              return new iResponse<Pressure>(resList, new Pressure(r, unit));
            ErrorCode = iErrorCode.Fault3001;
          }
          #endregion
        }


        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<Pressure>(resList, ErrorCode, Pressure.Empty);
    }

    /// <summary>
    /// 获取压力实时值
    /// </summary>
    /// <returns></returns>
    public iResponse<Pressure> GetPressure()
    {
      List<iResult> resList = new List<iResult>();
      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();
      Pressure pressure = Pressure.Empty;
      int reTry = 0;
      while (true)
      {
        // Both queries go in one command joined by a semicolon, so one reply carries both value
        // and unit.
        iResult res = this.Execute("MEASure?;UNIT?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          // Spaces, CR, LF and NUL are removed before splitting on ';'. A reply of 1.2345; kPa
          // becomes the two fields 1.2345 and kPa.
          string[] infos = message.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "").Split(new char[] { ';' });
          if (infos.Length < 2)
          {
            ErrorCode = iErrorCode.Fault2001;
          }
          else
          {
            double rtdb = double.NaN;
            if (!iAnalyzer.ICStringToDouble(infos[0], out rtdb))
            {
              ErrorCode = iErrorCode.Fault3001;
            }
            else
            {
              Unit unit = PressureUnit.Parse(infos[1]);

              pressure = new Pressure(rtdb, unit);

              // An unrecognised unit gives Fault2003 and another attempt. The pressure variable
              // keeps the parsed value with the unknown unit, and that value is what the failure
              // response at the end carries.
              if (unit != PressureUnit.unknown)
                return new iResponse<Pressure>(resList, pressure);

              ErrorCode = iErrorCode.Fault2003;
            }
          }
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<Pressure>(resList, ErrorCode, pressure);
    }

    /// <summary>
    /// 设置压力量纲
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public iResponse SetPressureUnit(Unit unit)
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      string u = string.Empty;

      // A unit absent from UnitIDConverter.UnitStringDictionary is rejected with Fault4000 before
      // anything is sent to the device.
      if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
        u = UnitIDConverter.UnitStringDictionary[unit];
      else
        return new iResponse(resList, iErrorCode.Fault4000);

      int reTry = 0;

      while (true)
      {
        // Each attempt writes the unit again, waits 50 ms, then reads UNIT? back. The echo must
        // match the sent text after trimming and ignoring case; otherwise Fault3001 is set and the
        // unit is written again on the next attempt.
        iResult res = this.ExetuteNonQuery("UNIT " + u);

        resList.Add(res);

        Thread.Sleep(50);

        res = this.Execute("UNIT?");

        resList.Add(res);

        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          string unitStr = message.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty);
          if (unitStr.Trim().ToUpper() == u.ToUpper()) //与设定的量纲一致
            return new iResponse(resList);
          ErrorCode = iErrorCode.Fault3001;
        }

        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse(resList, ErrorCode);
    }

    /// <summary>
    /// 获取压力单位
    /// </summary>
    /// <returns></returns>
    public iResponse<Unit> GetPressureUnit()
    {
      // GetPressureRange and its Low and Upp variants call this inside their own loops, so with
      // RetryCount n a range call can make up to (n+1)² unit queries.
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      Unit unit = PressureUnit.unknown;

      int reTry = 0;

      while (true)
      {
        iResult res = this.Execute("UNIT?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          // Spaces and line endings are stripped, and the text is checked with PressureUnit.IsUnit
          // before parsing. On final failure the result is PressureUnit.unknown.
          string unitStr = message.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "");
          if (PressureUnit.IsUnit(unitStr))
            return new iResponse<Unit>(resList, PressureUnit.Parse(unitStr));
          ErrorCode = iErrorCode.Fault3001;
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }

      return new iResponse<Unit>(resList, ErrorCode, unit);
    }

    /// <summary>
    /// 获取设备的内部温度
    /// </summary>
    /// <returns>返回℃值，如果出错将会返回 0℃</returns>
    public iResponse<InnerTemperature> GetInnerTemperature()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      while (true)
      {
        iResult res = this.Execute("MEASure:TEMPerature2?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          // The first ';'-separated field of the reply is taken as the value and tagged as °C.
          string[] infos = message.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "").Split(new char[] { ';' });
          if (infos.Length < 1)
          {
            ErrorCode = iErrorCode.Fault2001;
          }
          else
          {
            double rtdb = double.NaN;
            if (iAnalyzer.ICStringToDouble(infos[0], out rtdb))
            {
              // The second and third temperatures are the constants 50 °C and 0.5 °C, not read
              // from the device. The failure path below uses 0 °C for the measured value, with the
              // same constants.
              return new iResponse<InnerTemperature>(resList,
                  new InnerTemperature(
                      new Temperature(rtdb, TemperatureUnit.C),
                      new Temperature(50, TemperatureUnit.C),
                      new Temperature(0.5, TemperatureUnit.C)
                      ));
            }

            ErrorCode = iErrorCode.Fault3001;
          }
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<InnerTemperature>(resList, ErrorCode, new InnerTemperature(
                      new Temperature(0, TemperatureUnit.C),
                      new Temperature(50, TemperatureUnit.C),
                      new Temperature(0.5, TemperatureUnit.C)
                      ));
    }

    /// <summary>
    /// 清空错误信息
    /// </summary>
    public iResponse ClearErrorInfo()
    {
      List<iResult> resList = new List<iResult>();

      // Makes one SYSTem:ERRor? read with no retry and no AnalyseResult check; the response only
      // wraps the raw result, so its contents are not inspected.
      iResult res = this.Execute("SYSTem:ERRor?");
      resList.Add(res);
      return new iResponse(resList);
    }

    /// <summary>
    /// 获取压力控制器工作模式
    /// </summary>
    /// <returns></returns>
    public iResponse<PressureControlMode> GetControlMode()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      while (true)
      {
        iResult res = this.Execute("OUTP:MODE?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          // Matching is by substring, tested in the order VENT, MEASURE, ZEROSET, CONTROL, and the
          // first hit wins. A reply matching none gives Fault3001 and a retry; the final fallback
          // is PressureControlMode.Unknown.
          if (message.ToUpper().Contains("VENT"))
            return new iResponse<PressureControlMode>(resList, PressureControlMode.Vent);

          if (message.ToUpper().Contains("MEASURE"))
            return new iResponse<PressureControlMode>(resList, PressureControlMode.Measure);

          if (message.ToUpper().Contains("ZEROSET"))
            return new iResponse<PressureControlMode>(resList, PressureControlMode.StartZero);

          if (message.ToUpper().Contains("CONTROL"))
            return new iResponse<PressureControlMode>(resList, PressureControlMode.Control);

          ErrorCode = iErrorCode.Fault3001;
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<PressureControlMode>(resList, ErrorCode, PressureControlMode.Unknown);
    }

    /// <summary>
    /// 设置排气
    /// </summary>
    public iResponse Vent()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // The write is sent once with no retry, and the mode is read back 50 ms later to confirm the
      // change.
      iResult res = this.ExetuteNonQuery("OUTP:MODE VENT");
      resList.Add(res);

      Thread.Sleep(50);

      bool ok = false;

      var resMode = GetControlMode();
      resList.AddRange(resMode.Content);
      if (resMode.IsCorrect)
      {
        if (resMode.Result == PressureControlMode.Vent)
          ok = true;
      }

      // If the mode reads correctly but is not Vent, the failure is reported as Fault3002.
      if (!ok)
        ErrorCode = resMode.IsCorrect ? iErrorCode.Fault3002 : resMode.ErrorCode;

      if (ok)
        return new iResponse(resList);
      else
        return new iResponse(resList, ErrorCode);

    }

    /// <summary>
    /// 设置测量
    /// </summary>
    /// <returns></returns>
    public iResponse Measure()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // Same write-then-confirm sequence as Vent, with MEASURE as the mode.
      iResult res = this.ExetuteNonQuery("OUTP:MODE MEASURE");
      resList.Add(res);

      Thread.Sleep(50);
      var resMode = GetControlMode();
      resList.AddRange(resMode.Content);
      if (resMode.IsCorrect)
      {
        if (resMode.Result == PressureControlMode.Measure)
          return new iResponse(resList);
        else
          ErrorCode = iErrorCode.Fault3002;
      }
      else
        ErrorCode = resMode.ErrorCode;

      return new iResponse(resList, ErrorCode);
    }

    /// <summary>
    /// 开始置零
    /// </summary>
    /// <returns></returns>
    public iResponse SetStartZero()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // The current mode is read first; if the device already reports zeroing, Fault3002 is
      // returned without sending any zero command.
      var resMode = GetControlMode();
      // This 500 ms pause runs whatever the first mode read returned.
      Thread.Sleep(500);

      resList.AddRange(resMode.Content);
      if (resMode.IsCorrect)
      {
        if (resMode.Result != PressureControlMode.StartZero)
        {

          // Zeroing takes two writes, INIT then RUN, with 500 ms and 1000 ms pauses before the
          // mode is checked for StartZero, which GetControlMode derives from a ZEROSET reply.
          iResult res = this.ExetuteNonQuery("CAL:ZERO:INIT");
          resList.Add(res);
          Thread.Sleep(500);


          res = this.ExetuteNonQuery("CAL:ZERO:RUN");
          resList.Add(res);
          Thread.Sleep(1000);

          resMode = GetControlMode();

          resList.AddRange(resMode.Content);
          if (resMode.IsCorrect)
          {
            if (resMode.Result == PressureControlMode.StartZero)
              return new iResponse(resList);
            else
              return new iResponse(resList, iErrorCode.Fault3002);
          }
          else
            ErrorCode = resMode.ErrorCode;
        }
        else
          return new iResponse(resList, iErrorCode.Fault3002);
      }
      else
        ErrorCode = resMode.ErrorCode;

      return new iResponse(resList, ErrorCode);
    }

    public iResponse Zero()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // Starts zeroing; a failed start returns its error and raw results without waiting.
      var resSetZero = SetStartZero();
      Thread.Sleep(500);

      resList.AddRange(resSetZero.Content);
      if (resSetZero.IsCorrect)
      {
        // After a confirmed start, the call waits 60 s before it begins polling, so Zero blocks
        // for at least a minute.
        Thread.Sleep(60000);
        int r = 0;

        int tryTimes = 0;

        while (true)
        {
          // At most 30 polls run, each after a 2 s sleep. tryTimes goes 0..29 through this check;
          // on the 31st pass tryTimes is 30, so Fault3002 is returned after about 60 s of polling.
          if (tryTimes > 29)
            return new iResponse(resList, iErrorCode.Fault3002);

          tryTimes++;
          Thread.Sleep(2000);

          var resMode = GetControlMode();
          resList.AddRange(resMode.Content);
          if (resMode.IsCorrect)
          {
            r = 0;
            // Zeroing counts as finished as soon as the mode reads as anything other than
            // StartZero.
            if (resMode.Result == PressureControlMode.StartZero)
              continue;
            else
              return new iResponse(resList);
          }
          else
          {
            // A good read resets this streak, so only three failed reads in a row (r reaching 3)
            // end the wait with that read's error.
            r++;
            if (r > 2)
              return new iResponse(resList, resMode.ErrorCode);
          }
        }
      }
      else
        return new iResponse(resList, resSetZero.ErrorCode);
    }

    public iResponse<bool> SetControlStat()
    {
      List<iResult> resList = new List<iResult>();
      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // A target rounded to exactly 0 MPa (anything below 0.1 MPa, see JustOnlySetPressureValue)
      // returns true without sending a command. Otherwise this works like AutoControl.
      if (_currentTargetP == 0)
        return new iResponse<bool>(resList, true);
      else
      {
        iResult res = this.ExetuteNonQuery("OUTP:MODE CONTrol");
        resList.Add(res);

        Thread.Sleep(50);

        bool ok = false;

        var resMode = GetControlMode();
        resList.AddRange(resMode.Content);
        if (resMode.IsCorrect)
        {
          if (resMode.Result == PressureControlMode.Control)
            ok = true;
          else
            ErrorCode = iErrorCode.Fault3002;
        }

        // A mode read that failed reports its own error; a wrong mode keeps Fault3002 set above.
        if (!resMode.IsCorrect)
          ErrorCode = resMode.ErrorCode;

        // The error queue is read even after a failed mode check, and its error code replaces any
        // set above.
        var resErr = this.HadNoneErrorMessage();
        resList.AddRange(resErr.Content);
        if (resErr.IsCorrect)
        {
          if (!resErr.Result)
          {
            ok = false;
            ErrorCode = resErr.ErrorCode;
          }
        }
        else
        {
          ErrorCode = resErr.ErrorCode;
        }

        if (ok)
          return new iResponse<bool>(resList, true);
        else
          return new iResponse<bool>(resList, ErrorCode, false);
      }
    }

    private iResponse<bool> HadNoneErrorMessage()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      while (true)
      {
        iResult res = this.Execute("SYSTem:ERRor?");
        resList.Add(res);
        if (this.AnalyseResult(out message, out ErrorCode, res))
        {
          // Spaces and line endings are removed and the reply is split on commas. At least two
          // fields are needed; otherwise Fault2001 is set and the read is retried. For example, a
          // reply 0,x gives true, while -100,x returns false with an iErrorCode built from -100.
          string[] errors = message.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\0", string.Empty).Replace(" ",string.Empty).Split(new char[] { ',' });

          Thread.Sleep(50);

          if (errors == null || (errors.Length == 1 && string.IsNullOrEmpty(errors[0])))
            ErrorCode = iErrorCode.Fault2001;
          else if (errors.Length < 2)
            ErrorCode = iErrorCode.Fault2001;
          else
          {
            if (errors[0] == "0")
            {
              return new iResponse<bool>(resList, true);
            }
            else
            {
              // A device error is returned on the first read that carries one; the retry loop only
              // covers failed or malformed replies.
              return new iResponse<bool>(resList, new iErrorCode(errors[0]), false);
            }
          }
        }
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<bool> (resList,ErrorCode,false);
    }



    /// <summary>
    /// 设置界面锁定状态
    /// </summary>
    /// <param name="state">设置的状态</param>
    /// <returns></returns>
    public iResponse<bool> SetKeyboardState(OpenCloseState state)
    {
      List<iResult> resList = new List<iResult>();

      // UnKnown is rejected with Fault4000 before any command is sent. Close is sent as 1 and any
      // other state as 0.
      if (state == OpenCloseState.UnKnown)
      {
        return new iResponse<bool>(resList, iErrorCode.Fault4000, false);
      }

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      int reTry = 0;

      while (true)
      {
        bool ok = true;

        iResult res = this.ExetuteNonQuery(string.Format("SYSTem:KLOCk {0}", state == OpenCloseState.Close ? 1 : 0));

        resList.Add(res);

        Thread.Sleep(100);

        var resErr = this.HadNoneErrorMessage();
        resList.AddRange(resErr.Content);
        // Success rests only on HadNoneErrorMessage's IsCorrect; its Result is not inspected here.
        if (!resErr.IsCorrect)
        {
          ok = false;
          ErrorCode = resErr.ErrorCode;
        }

        if (ok)
          return new iResponse<bool>(resList, true);

        // A failed error read leads to a full retry, so the keyboard command is sent again.
        reTry++;
        if (reTry > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }
      return new iResponse<bool>(resList, ErrorCode, false);
    }

    /// <summary>
    /// 设定压力值(现在，进行设置压力的时候，当前模式一定会处于控制模式)
    /// </summary>
    /// <param name="p">压力值</param>
    /// <returns></returns>
    public Boolean SetPressureValue(Pressure p)
    {
      int r = 0;

      // Reads the error queue up to 11 times until a read returns true. This consumes entries
      // queued before this call before the final error check inside JustOnlySetPressureValue.
      while (true)
      {
        var res = HadNoneErrorMessage();
        if (res.Result)
          break;
        r++;
        if (r > 10)
          break;
      }

      bool ok = true;
      // Only the boolean result is kept; the error code and raw results of the set are dropped.
      if (!JustOnlySetPressureValue(p).Result)
        ok = false;

      return ok;
    }

    /// <summary>
    /// 设置为受控模式
    /// </summary>
    /// <returns></returns>
    public iResponse<bool> AutoControl()
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      // Writes once and confirms after 50 ms: a wrong mode gives Fault3002, and a failed read
      // gives that read's error.
      iResult res = this.ExetuteNonQuery("OUTP:MODE CONTrol");
      resList.Add(res);

      Thread.Sleep(50);

      bool ok = false;

      var resMode = GetControlMode();
      resList.AddRange(resMode.Content);
      if (resMode.IsCorrect)
      {
        if (resMode.Result == PressureControlMode.Control)
          ok = true;
      }

      if (!ok)
        ErrorCode = resMode.IsCorrect ? iErrorCode.Fault3002 : resMode.ErrorCode;

      // The error queue is always checked afterwards; a device-reported error clears ok and
      // replaces the earlier code.
      var resErr = this.HadNoneErrorMessage();
      resList.AddRange(resErr.Content);
      if (resErr.IsCorrect)
      {
        if (!resErr.Result)
        {
          ok = false;
          ErrorCode = resErr.ErrorCode;
        }
      }
      else
      {
        ErrorCode = resErr.ErrorCode;
      }

      if (ok)
        return new iResponse<bool>(resList, true);
      else
        return new iResponse<bool>(resList, ErrorCode, false);
    }

    /// <summary>
    /// 设定压力值
    /// </summary>
    /// <param name="p">压力值</param>
    /// <returns></returns>
    private iResponse<bool> JustOnlySetPressureValue(Pressure p)
    {
      List<iResult> resList = new List<iResult>();

      string message = string.Empty;
      iErrorCode ErrorCode = new iErrorCode();

      bool ok = true;

      #region 处于受控模式 ...

      // Control mode is requested before the setpoint. A Fault0000 here aborts at once, while
      // other failures clear ok but the sequence continues.
      var resControl = AutoControl();
      resList.AddRange(resControl.Content);

      if (resControl.IsCorrect)
      {
        if (!resControl.Result)
        {
          ErrorCode = resControl.ErrorCode;
          ok = false;
        }
      }
      else
      {
        if (resControl.ErrorCode == iErrorCode.Fault0000)
          return new iResponse<bool>(resList, resControl.ErrorCode, false);
        ErrorCode = resControl.ErrorCode;
        ok = false;
      }



      #endregion

      #region 设置设定的压力值 ...

      /*--------------------------------------修复BUG---------------------------------------------------*/
      /*   当发送压力给压力控制器的时候 2013-07-10                                                       */
      /*   MPa 和 kPa 在最后第七位出现误差，压力控制器可以正常工作。                                      */
      /*   但是 Torr 和 Psi 在最后第七位出现误差，压力控制器将不能正常工作。                              */
      /*   所以此处的算法： 将实际目标值 换算为 MPa 单位值，舍去最后的第七位，如果小于0.1，则舍去不要。  */
      /*--------------------------------------修复BUG---------------------------------------------------*/
      double d = UnitConverter.Transfer(p.Value, p.Unit, PressureUnit.MPa);

      // Worked values: 50 kPa converts to 0.05 MPa, which is below 0.1, so d becomes 0;
      // 1.234567891 MPa rounds to 1.2345679. d feeds only _currentTargetP, and the level command
      // below sends p.Value in p.Unit.
      d = Math.Round(d, 7);

      if (d < 0.1)
        d = 0;

      // Stored before the unit and level steps run, so it reflects the request even if a later
      // step fails.
      this._currentTargetP = d;

      #region 量纲 ...

      // The unit is set before the level is written, so the device reads the number sent in
      // p.Unit. A Fault0000 here aborts.
      var resUnit = SetPressureUnit(p.Unit);
      resList.AddRange(resUnit.Content);
      if (!resUnit.IsCorrect)
      {
        if (resUnit.ErrorCode == iErrorCode.Fault0000)
          return new iResponse<bool>(resList, resUnit.ErrorCode, false);
        ErrorCode = resUnit.ErrorCode;
        ok = false;
      }

      #endregion

      Thread.Sleep(20);

      // p.Value is formatted with the invariant culture, so the command always uses a decimal dot.
      iResult res = this.ExetuteNonQuery("SOURCE:PRESsure:LEVel " + p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
      resList.Add(res);

      // In the read-back loop only the reply is retried; the level is written once. A parsed value
      // ends the loop whether or not it matches.
      int reTry2 = 0; //位置重试2...

      while (true)
      {
        res = this.Execute("SOURCE:PRESsure:LEVel?");
        resList.Add(res);
        string value;
        if (this.AnalyseResult(out value, out ErrorCode, res))
        {
          string valueStr = value.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "");
          if (valueStr.Length < 1)
          {
            ErrorCode = iErrorCode.Fault2001;
            ok = false;
          }
          else
          {
            double readBack = double.NaN;
            if (!iAnalyzer.ICStringToDouble(valueStr, out readBack))
            {
              ErrorCode = iErrorCode.Fault3001;
              ok = false;
            }
            else
            {
              // The tolerance is 0.0001 MPa expressed in p.Unit. In kPa it is 0.1, so a setpoint
              // of 100 with a read-back of 100.05 passes, while 100.2 gives Fault3002.
              if ((Math.Abs(p.Value - readBack)) > UnitConverter.Transfer(0.0001,PressureUnit.MPa,p.Unit)) /*允许若干压力的偏差*/
              {
                ErrorCode = iErrorCode.Fault3002;
                ok = false;
              }
              break;
            }
          }
        }
        reTry2++;
        if (reTry2 > this.RetryCount)
        {
          break;
        }
        Thread.Sleep(this.RetryTimeSpan);
      }

      #endregion

      #region 设置压力目标值，曾已经出现过单一设置之后设备并没有处于压力控制模式中。

      // Control mode is requested again after the level is written, with the same handling as the
      // first request.
      resControl = AutoControl();
      resList.AddRange(resControl.Content);

      if (resControl.IsCorrect)
      {
        if (!resControl.Result)
        {
          ErrorCode = resControl.ErrorCode;
          ok = false;
        }
      }
      else
      {
        if (resControl.ErrorCode == iErrorCode.Fault0000)
          return new iResponse<bool>(resList, resControl.ErrorCode, false);
        ErrorCode = resControl.ErrorCode;
        ok = false;
      }

      #endregion

      // A final error-queue read; a device error here fails the whole set even when every earlier
      // step passed.
      var resErr = this.HadNoneErrorMessage();
      resList.AddRange(resErr.Content);
      if (resErr.IsCorrect)
      {
        if (!resErr.Result)
        {
          ok = false;
          ErrorCode = resErr.ErrorCode;
        }
      }
      else
      {
        ErrorCode = resErr.ErrorCode;
      }

      if (ok)
        return new iResponse<bool>(resList, true);
      else
        return new iResponse<bool>(resList, ErrorCode, false);
    }

    /// <summary>
    /// 获取当前受控模式下设定的目标压力
    /// </summary>
    /// <returns></returns>
    public iResponse<Pressure> GetTargetPressure()
    {
      try
      {
        List<iResult> resList = new List<iResult>();

        string message = string.Empty;
        iErrorCode ErrorCode = new iErrorCode();

        double currentP = Double.NaN;

        int r = 0;

        while (true)
        {
          iResult res = this.Execute("SOURCE:PRESsure:LEVel?");
          // GetPressure runs on each attempt only to supply a unit: the level number is tagged
          // with the unit of the current pressure reading, and GetPressure's raw results are not
          // added to resList.
          var resUnit = GetPressure();
          resList.Add(res);
          if (this.AnalyseResult(out message, out ErrorCode, res))
          {
            string currentStr = message.Replace("\0", string.Empty).Replace(" ", string.Empty).Replace("\r", "").Replace("\n", "");
            if (!iAnalyzer.ICStringToDouble(currentStr, out currentP))
            {
              ErrorCode = iErrorCode.Fault3001;
            }
            else
            {
              return new iResponse<Pressure>(resList, new Pressure(currentP, resUnit.Result.Unit));
            }
          }
          r++;
          if (r > this.RetryCount)
          {
            break;
          }
          Thread.Sleep(this.RetryTimeSpan);
        }

        // Failure returns default(Pressure) rather than Pressure.Empty.
        return new iResponse<Pressure>(resList, ErrorCode, default(Pressure));
      }
      finally
      {
        // Adds a 50 ms pause after every return, whether it succeeded or failed.
        Thread.Sleep(50);
      }
    }


    public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData()
    {
      PressureControllerData_AllData cotrollerData = new PressureControllerData_AllData();

      List<iResult> resList = new List<iResult>();

      // Performs three reads in a fixed order: target, mode, current pressure. The first failure
      // returns its error with the raw results gathered so far, and the data object is filled only
      // when all three succeed.
      var resTargetP = GetTargetPressure();
      resList.AddRange(resTargetP.Content);

      if (!resTargetP.IsCorrect)
      {
        return new iResponse<PressureControllerData_AllData>(resList, resTargetP.ErrorCode);
      }

      var resControllMode = GetControlMode();
      resList.AddRange(resControllMode.Content);

      if (!resControllMode.IsCorrect)
      {
        return new iResponse<PressureControllerData_AllData>(resList, resControllMode.ErrorCode);
      }

      var resCurrentP = GetPressure();
      resList.AddRange(resCurrentP.Content);

      if (!resCurrentP.IsCorrect)
      {
        return new iResponse<PressureControllerData_AllData>(resList, resCurrentP.ErrorCode);
      }

      cotrollerData.TargetPressure = resTargetP.Result;
      cotrollerData.ControlMode = resControllMode.Result;
      cotrollerData.CurrentPressure = resCurrentP.Result;

      return new iResponse<PressureControllerData_AllData>(resList, cotrollerData);
    }
  }
}
