/*-------------------------------CF610Device--------------------------------------+
 |CF610设备 API V1.2                                                                    
 |1. 在这个版本中(v1.0)实现了获取目标设置点，实时温湿度、控制模式等的状态信息。
 |2. 直接返回值为“操作是否正确完成”; 读取方法返回值为实际的的值。
 |3. !!!对于有关温度的读写，统一用摄氏度(C).
 +-------------------------------------------------------------------------------*/

using System;
using System.Net;

using Selbera.Comm.Commander;
using Selbera.Domain.Thermology;


namespace Selbera.Comm.Devices.CF610
{
    /// <summary>
    /// Carries the value passed to the SetTempPointHandler and SetHumiPointHandler events: the
    /// Temperature.Value or Humidity.Value exactly as the caller gave it.
    /// </summary>
    public class SetPointEventArgs:EventArgs
    {
        public SetPointEventArgs(double pointVal)
        {
            PointValue = pointVal;
        }
        public double PointValue { get; }
    }

    public class CF610Dev
    {
        /// <summary>
        /// Created once in the constructor, and every device read and write in this class goes
        /// through this one instance.
        /// </summary>
        private readonly CF610Bas _Dev;

        /// <summary>
        /// When false, the set-point and control methods still raise their events but return a
        /// locally built iResponse without contacting the device, and IsExist reports true.
        /// GetCurTemp and GetCurHumi ignore this flag.
        /// </summary>
        public bool IsAutoCtrl { get; set; } = true;
        /// <summary>
        /// Gates only the humidity writes, and only together with IsAutoCtrl. Temperature writes
        /// and Standby do not look at it.
        /// </summary>
        public bool IsHRCtrl { get; set; } = true;

        /// <summary>
        /// The constructor arguments overwrite the property initializers, so both flags end up as
        /// the caller passed them, true by default.
        /// </summary>
        public CF610Dev(IPAddress ip,int port = 8000, bool AutoCtrl = true,bool HRCtrl = true)
        {
            _Dev = new CF610Bas(ip,port);

            IsAutoCtrl = AutoCtrl;
            IsHRCtrl = HRCtrl;
        }
        #region Internal methods
        internal iResponse SetTempVal(Temperature TValue)
        {
            // The event fires before the flag check, so subscribers hear of every request,
            // including those that are never sent.
            SetTempPointHandler?.Invoke(this,new SetPointEventArgs(TValue.Value));
            if (IsAutoCtrl)
            {
                // TValue.Value is passed without unit conversion. SetTempPt always builds the
                // value in C.
                return _Dev.SetTargetHumiture(TValue.Value,Double.NaN);
            }
            else
                return new iResponse(null,true,iErrorCode.Fault0000);
        }
        internal iResponse SetHumiVal(Humidity HValue)
        {
            SetHumiPointHandler?.Invoke(this, new SetPointEventArgs(HValue.Value));
            // The non-short-circuit & evaluates both flags but gives the same result as &&.
            if (IsAutoCtrl & IsHRCtrl)
            {
                // The current targets are read first so that element 0, the present temperature
                // target, is written back unchanged alongside the new humidity.
                var dRes = _Dev.GetTargetHumiture();
                return _Dev.SetTargetHumiture(dRes.Result[0],HValue.Value);
            }
            else
                return new iResponse(null, true, iErrorCode.Fault0000);
        }
        internal iResponse CtrlTempOn()
        {
            CtrlTempOnHandler?.Invoke(this,new EventArgs());
            if (IsAutoCtrl)
            {
                // Read-modify-write: the current humidity control state is sent back as it is, so
                // only the temperature mode changes.
                var cdRes = _Dev.GetCurrentControlData();
                var cd = cdRes.Result;
                return _Dev.SetHumitureControlMode(true,cd.HumStatus);
            }
            else
                return new iResponse(null, true, iErrorCode.Fault0000);
        }
        internal iResponse CtrlTempOff()
        {
            CtrlTempOffHandler?.Invoke(this, new EventArgs());
            if (IsAutoCtrl)
            {
                var cdRes = _Dev.GetCurrentControlData();
                var cd = cdRes.Result;
                return _Dev.SetHumitureControlMode(false,cd.HumStatus);
            }
            else
                return new iResponse(null, true, iErrorCode.Fault0000);
        }
        internal iResponse CtrlHumiOn()
        {
            CtrlHumiOnHandler?.Invoke(this, new EventArgs());
            if (IsHRCtrl & IsAutoCtrl)
            {
                var cdRes = _Dev.GetCurrentControlData();
                var cd = cdRes.Result;
                // Keeps the current temperature control state and switches only humidity control.
                return _Dev.SetHumitureControlMode(cd.TemStatus, true);
            }
            else
                return new iResponse(null, true, iErrorCode.Fault0000);
        }
        internal iResponse CtrlHumiOff()
        {
            CtrlHumiOffHandler?.Invoke(this, new EventArgs());
            if (IsHRCtrl&IsAutoCtrl)
            {
                var cdRes = _Dev.GetCurrentControlData();
                var cd = cdRes.Result;
                return _Dev.SetHumitureControlMode(cd.TemStatus,false);
            }
            else
                return new iResponse(null,true,iErrorCode.Fault0000);
        }
        #endregion

        //事件声明
        public event Action<object,SetPointEventArgs> SetTempPointHandler;
        public event Action<object,EventArgs> CtrlTempOnHandler;
        public event Action<object,EventArgs> CtrlTempOffHandler;
        public event Action<object,SetPointEventArgs> SetHumiPointHandler;
        public event Action<object,EventArgs> CtrlHumiOnHandler;
        public event Action<object,EventArgs> CtrlHumiOffHandler;

        /// <summary>
        /// Probes the device only in automatic mode. Otherwise it reports true without any
        /// communication.
        /// </summary>
        public bool IsExist()
        {
            if (IsAutoCtrl)
            {
                return _Dev.IsExist();  
            }
            else
            {
                return true;
            }
        }

        public iResponse<Temperature> GetCurTemp()
        {
            var res = _Dev.GetControllerDataStatus_CurrentTemperature();
            // On success the raw reading is wrapped as a Celsius Temperature. On failure the
            // Content and ErrorCode are passed through with no value.
            if (res.IsCorrect)
            {
                return new iResponse<Temperature>(res.Content, new Temperature(res.Result, TemperatureUnit.C));
            }
            else
            {                
                return new iResponse<Temperature>(res.Content, res.ErrorCode);
            }
        }
        public iResponse<Humidity> GetCurHumi()
        {
            var res = _Dev.GetControllerDataStatus_CurrentHumidity();
            if (res.IsCorrect)
            {
                return new iResponse<Humidity>(res.Content, new Humidity(res.Result));
            }
            else
            {
                return new iResponse<Humidity>(res.Content, res.ErrorCode);
            }
        }

        /// <summary>
        /// 以下函数请确保在手动控温模式下才被使用
        /// </summary>
        /// <param name="dat_val"></param>
        /// <returns></returns>
        #region Interface
        public iResponse SetTempPt(double dat_val) => SetTempVal(new Temperature(dat_val,TemperatureUnit.C));
        public iResponse SetHumiPt(double dat_val) => SetHumiVal(new Humidity(dat_val));
        public iResponse TempCtrlOn() => CtrlTempOn();
        public iResponse HumiCtrlOn() => CtrlHumiOn();
        public iResponse TempCtrlOff() => CtrlTempOff();
        public iResponse HumiCtrlOff() => CtrlHumiOff();

        /// <summary>
        /// Turns off temperature and humidity control in one write and discards the response.
        /// IsHRCtrl is not consulted, and nothing is sent when IsAutoCtrl is false.
        /// </summary>
        public void Standby()
        {
            if (IsAutoCtrl)
            {
                _Dev.SetHumitureControlMode(false, false);
            };
        }
        #endregion
    }

}
