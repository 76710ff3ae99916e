/*
 * Drives a CF31 temperature and humidity unit over a serial port by sending text command packets
 * and reading replies. Every public operation goes through the state object in DevStat: CF31Stop
 * rejects the call, and CF31Read calls back into the generic internal helpers here. Each helper
 * picks the Temperature or Humidity packet by its type argument and sends it with Execute under
 * the state's iPolicy. It then checks the reply's framing and either parses a value or checks for
 * an "OK" acknowledgement. Test and IsExist both probe the device by reading the current
 * temperature.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using Selbera.Domain.Thermology;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.CF31
{
    public class CF31Dev : BaseDevice
    {
        /// <summary>
        /// 读
        /// </summary>
        public CF31State DevStat { get; set; } = new CF31Read(8000, 20, 1);

        /// <summary>
        /// 注意未知设备。
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public CF31Dev(string serialPortName, int baudrate, int databits, StopBits stopBits,
            Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Default line settings are 9600 baud, 7 data bits, one stop bit and even parity.
        /// </summary>
        public CF31Dev(string serialPortName) : base(serialPortName,
            new DefaultDeviceCommSettings(false, false, true, 9600, 7, StopBits.One, Parity.Even))
        {
        }

    
        /// <summary>
        /// Succeeds only if a real temperature reply parses, so it fails while DevStat is a
        /// CF31Stop or when no device answers.
        /// </summary>
        public override bool Test()
        {
            var val = DevStat.GetCurTempData(this);
            return val.IsCorrect;
        }

        public override bool IsExist()
        {
            var val = DevStat.GetCurTempData(this);
            return val.IsCorrect;
        }


        /// <summary>
        /// Only Temperature and Humidity are supported; any other type argument throws
        /// NotSupportedException, and so do the three selectors below.
        /// </summary>
        internal string GetCurDataDP<T>()
        {
            if (typeof(Temperature) == typeof(T))
            {
                return CF3XBase.GetCurTempDP();
            }
            else if (typeof(Humidity) == typeof(T))
            {
                return CF3XBase.GetCurRHumiDP();
            }
            throw new NotSupportedException($"不支持的类型{typeof(T)}");
        }

        internal string CtrlOpen<T>()
        {
            if (typeof(Temperature) == typeof(T))
            {
                return CF3XBase.CtrlTempOpen();
            }
            else if (typeof(Humidity) == typeof(T))
            {
                return CF3XBase.CtrlHumiOpen();
            }
            throw new NotSupportedException($"不支持的类型{typeof(T)}");
        }

        internal string CtrlClose<T>()
        {
            if (typeof(Temperature) == typeof(T))
            {
                return CF3XBase.CtrlTempClose();
            }
            else if (typeof(Humidity) == typeof(T))
            {
                return CF3XBase.CtrlHumiClose();
            }
            throw new NotSupportedException($"不支持的类型{typeof(T)}");
        }

        /// <summary>
        /// The set point is scaled by 100, rounded and sent as four hex digits, so 25.5 goes out as
        /// "09F6" before digit reversal.
        /// </summary>
        internal string SetPtDP<T>(double pt_val)
        {
            if (typeof(Temperature) == typeof(T))
            {
                return CF3XBase.SetTempDP(pt_val);
            }
            else if (typeof(Humidity) == typeof(T))
            {
                return CF3XBase.SetRHumiDP(pt_val);
            }
            throw new NotSupportedException($"不支持的类型{typeof(T)}");
        }

        /// <summary>
        /// Errors are reported by code, not thrown: Fault0000 when the transport result is not
        /// correct, Fault2021 when the reply framing is wrong, Fault2005 when the exchange throws.
        /// GetCurDataDP runs outside the try, so an unsupported T still throws to the caller.
        /// </summary>
        internal iResponse<T> GetCurData<T>()
        {
            var dp = GetCurDataDP<T>();
            var turRsList = new List<iResult>();
            var err = iErrorCode.Fault0000;
            try
            {
                var tur = Execute(new iTextCommand(dp), DevStat.Policy);
                // The raw result is added before any check, so callers get the exchange record
                // even on failure.
                turRsList.Add(tur);
                if (!tur.IsCorrect)
                {
                    return new iResponse<T>(turRsList, err);
                }

                // Checks framing only: head byte, command byte, minimum length, flag letter and
                // tail byte.
                if (!CF3XBase.IsGoodRxDP(tur.Data))
                {
                    err = iErrorCode.Fault2021;
                    return new iResponse<T>(turRsList, err);
                }

                // Reply data digits "6F90" at indexes 3 to 6 are read back to front as "09F6",
                // which is 2550, giving 25.5.
                var val = CF3XBase.GetValue(tur.Data);
                if (typeof(Temperature) == typeof(T))
                {
                    // Activator picks the constructor matching the argument list, so Temperature
                    // needs a (double, TemperatureUnit) constructor and Humidity a (double) one;
                    // temperatures are always tagged Celsius.
                    return new iResponse<T>(turRsList, (T) Activator.CreateInstance(typeof(T), val, TemperatureUnit.C));
                }
                else if (typeof(Humidity) == typeof(T))
                {
                    return new iResponse<T>(turRsList, (T) Activator.CreateInstance(typeof(T), val));
                }
                throw new NotSupportedException($"不支持的类型{typeof(T)}");
            }
            catch (Exception e)
            {
                Debug.WriteLine("CF31 read com error:" + e.Message);
                err = iErrorCode.Fault2005;
            }
            return new iResponse<T>(turRsList, err);
        }

        internal iResponse SetPt<T>(T TValue)
        {
            var turRsList=new List<iResult>();
            var err = iErrorCode.Fault0000;
            // Reads a public property named "Value" by reflection; the cast to double unboxes, so
            // that property must hold a double at runtime. Unlike GetCurData there is no try
            // block, so exceptions from Execute reach the caller.
            var ot = TValue.GetType().GetProperty("Value").GetValue(TValue, null);
            var dp = SetPtDP<T>((double)ot);

            var tur = Execute(new iTextCommand(dp), DevStat.Policy);
            turRsList.Add(tur);
            if (!tur.IsCorrect)
            {
                return new iResponse<T>(turRsList, err);
            }

            if (!CF3XBase.IsGoodRxDP(tur.Data))
            {
                err = iErrorCode.Fault2021;
                return new iResponse<T>(turRsList, err);
            }

            // A well-framed reply still fails, with Fault0000, unless its two status characters
            // read "OK".
            var rxok = CF3XBase.IsRxOKDP(tur.Data);
            if (rxok)
            {
                return new iResponse(turRsList);
            }
            return new iResponse( turRsList, err);
        }
        
        internal iResponse CtrlDev<T>(bool open)
        {
            var turRsList = new List<iResult>();
            var err = iErrorCode.Fault0000;
            // Open and close packets carry the fixed parameter "0000"; the rest follows the same
            // send, frame check and "OK" check as SetPt.
            var dp = open ? CtrlOpen<T>() : CtrlClose<T>();

            var tur = Execute(new iTextCommand(dp), DevStat.Policy);
            turRsList.Add(tur);
            if (!tur.IsCorrect)
            {
                return new iResponse<T>(turRsList, err);
            }

            if (!CF3XBase.IsGoodRxDP(tur.Data))
            {
                err = iErrorCode.Fault2021;
                return new iResponse<T>(turRsList, err);
            }

            var rxok = CF3XBase.IsRxOKDP(tur.Data);
            if (rxok)
            {
                return new iResponse(turRsList);
            }
            return new iResponse( turRsList, err);
        }

        /// <summary>
        /// The public methods from here only route through DevStat, so the current state decides
        /// whether the port is used.
        /// </summary>
        public iResponse<Temperature> GetCurTemp()
        {
            return DevStat.GetCurTempData(this);
        }

        public iResponse<Humidity> GetCurHumi()
        {
            return DevStat.GetCurHumiData(this);
        }

        public iResponse SetTempPt(double dat_val)
        {
            // Plain doubles are wrapped as a Celsius Temperature or a Humidity before the state
            // forwards them to SetPt.
            return DevStat.SetTempPt(this, new Temperature(dat_val, TemperatureUnit.C));
        }

        public iResponse SetHumiPt(double dat_val)
        {
            return DevStat.SetHumiPt(this, new Humidity(dat_val));
        }

        public iResponse TempCtrlOn()
        {
            return DevStat.TempCtrlOn(this);
        }

        public iResponse HumiCtrlOn()
        {
            return DevStat.HumiCtrlOn(this);
        }

        public iResponse TempCtrlOff()
        {
            return DevStat.TempCtrlOff(this);
        }

        public iResponse HumiCtrlOff()
        {
            return DevStat.HumiCtrlOff(this);
        }

        /// <summary>
        /// Calls CtrlDev directly instead of going through DevStat, so both close packets are sent
        /// even in the stop state; temperature is closed first, then humidity, and both results are
        /// discarded.
        /// </summary>
        public void Standby()
        {
            CtrlDev<Temperature>(false);
            CtrlDev<Humidity>(false);
        }
    }
}
