/*
 * Maps device fault codes to text through a lazily built static table, and answers identity
 * queries by parsing the *IDN? reply through GetDevType and GetCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;


namespace Selbera.Comm.Devices
{
  public partial class Fluke7250LP
  {
    private static Dictionary<string, string> _FaultDictionary;
    /// <summary>
    /// Set only after the table is filled, so a reader that sees true outside the lock never meets
    /// a half-built dictionary.
    /// </summary>
    private static volatile bool _FaultDictionaryReady;

    public static Dictionary<string, string> FaultDictionary
    {
      get
      {
        if (!_FaultDictionaryReady)
        {
          lock (_lock)
          {
            if (_FaultDictionary == null)
            {
              _FaultDictionary = new Dictionary<string, string>();
              _FaultDictionary.Add("1001", "标准器温度不在50℃±0.05℃范围内，无法获取标准值");
              _FaultDictionaryReady = true;
            }
          }
        }
        return _FaultDictionary;
      }
    }

    protected override iErrorCode GetDeviceErrorCode(string code)
    {
      // An unknown code still yields an iErrorCode that carries the code, with empty text.
      if (FaultDictionary.ContainsKey(code))
        return new iErrorCode(code, FaultDictionary[code]);
      else
        return new iErrorCode(code, string.Empty);
    }

    /// <summary>
    /// 反馈是否存在该设备
    /// </summary>
    /// <returns></returns>
    public override bool IsExist()
    {
      var devType = GetDevType();
      // True only when the model field of the *IDN? reply contains 7250; a failed query also gives
      // false.
      if (devType.IsCorrect)
        if (devType.Result.Contains("7250"))
          return true;
        else
          return false;
      else
        return false;
    }

    /// <summary>
    /// 获取设备名字
    /// </summary>
    /// <returns></returns>
    public override string GetName()
    {
      return this.Name;
    }

    public override string GetSN()
    {
      var val = this.GetCode();
      // The serial number is the third comma-separated field of the *IDN? reply, or empty when the
      // query fails.
      if (val.IsCorrect)
        return val.Result;
      else
        return string.Empty;
    }

    /// <summary>
    /// 显示信息
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      return this.Name;
    }
  }
}
