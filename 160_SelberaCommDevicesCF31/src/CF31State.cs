/*
 * Defines the states a CF31Dev delegates to through its DevStat property. CF31State lists each
 * read, set-point and on/off operation, plus IsRunning and the iPolicy the device uses when it
 * transmits. CF31Stop answers every call with error code Fault3004 and an empty result list, and
 * never touches the device. CF31Read forwards each call to the device's generic helpers with the
 * matching Temperature or Humidity type argument. Swapping the object in DevStat therefore
 * switches the device between refusing and performing its operations.
 */
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.CF31
{
    public abstract class CF31State
    {
        public abstract iResponse<Temperature> GetCurTempData(CF31Dev dev);
        public abstract iResponse SetTempPt(CF31Dev dev, Temperature TValue);
        public abstract iResponse<Humidity> GetCurHumiData(CF31Dev dev);
        public abstract iResponse SetHumiPt(CF31Dev dev, Humidity HValue);

        public abstract iResponse TempCtrlOn(CF31Dev dev);
        public abstract iResponse HumiCtrlOn(CF31Dev dev);

        public abstract iResponse TempCtrlOff(CF31Dev dev);
        public abstract iResponse HumiCtrlOff(CF31Dev dev);
        public abstract bool IsRunning
        {
            get;
        }
        /// <summary>
        /// CF31Dev passes this policy to every Execute call it makes.
        /// </summary>
        public abstract iPolicy Policy { get; }
    }

    /// <summary>
    /// A refusing state: no method reads from or writes to the port, so callers see Fault3004
    /// rather than a transport error.
    /// </summary>
    public class CF31Stop : CF31State
    {
        public override bool IsRunning { get; } = false;

        public CF31Stop()
        {
        }

        public override iResponse<Temperature> GetCurTempData(CF31Dev dev)
        {
            return new iResponse<Temperature>(null,  new iErrorCode("Fault3004"));
        }

        public override iResponse SetTempPt(CF31Dev dev, Temperature TValue)
        {
            // Set-point and control refusals return typed or untyped responses, but each carries a
            // null result list and Fault3004.
            return new iResponse<Temperature>( null , new iErrorCode("Fault3004"));
        }

        public override iResponse<Humidity> GetCurHumiData(CF31Dev dev)
        {
            return new iResponse<Humidity>( null ,new iErrorCode("Fault3004"));
        }

        public override iResponse SetHumiPt(CF31Dev dev, Humidity HValue)
        {
            return new iResponse<Humidity>( null ,new iErrorCode("Fault3004"));
        }

        public override iResponse TempCtrlOn(CF31Dev dev)
        {
            return new iResponse(null, new iErrorCode("Fault3004"));
        }

        public override iResponse HumiCtrlOn(CF31Dev dev)
        {
            return new iResponse( null, new iErrorCode("Fault3004"));
        }

        public override iResponse TempCtrlOff(CF31Dev dev)
        {
            return new iResponse(null, new iErrorCode("Fault3004"));
        }

        public override iResponse HumiCtrlOff(CF31Dev dev)
        {
            return new iResponse( null ,new iErrorCode("Fault3004"));
        }

        /// <summary>
        /// Never assigned, so it keeps its default of null; CF31Dev.Standby still reads it when it
        /// sends its close packets.
        /// </summary>
        public override iPolicy Policy { get; }
    }

    /// <summary>
    /// The working state: each method forwards to the matching CF31Dev helper, and the policy built
    /// in the constructor governs every exchange.
    /// </summary>
    public class CF31Read : CF31State
    {
        public CF31Read(int requestTimeOut,int receiveIdleTimeOut,int retryCount)
        {
            // The policy is built once, so all operations in this state share the same timeouts
            // and retry count.
            Policy = new iPolicy(requestTimeOut, receiveIdleTimeOut, retryCount);
        }

        public override bool IsRunning { get; } = true;

        public override iResponse<Temperature> GetCurTempData(CF31Dev dev)
        {
            return dev.GetCurData<Temperature>();
        }

        public override iResponse SetTempPt(CF31Dev dev, Temperature TValue)
        {
            return dev.SetPt<Temperature>(TValue);
        }

        public override iResponse<Humidity> GetCurHumiData(CF31Dev dev)
        {
            return dev.GetCurData<Humidity>();
        }

        public override iResponse SetHumiPt(CF31Dev dev, Humidity HValue)
        {
            return dev.SetPt<Humidity>(HValue);
        }

        /// <summary>
        /// The on and off methods pass true or false to CtrlDev, which picks the open or close
        /// packet for the type argument.
        /// </summary>
        public override iResponse TempCtrlOn(CF31Dev dev)
        {
            return dev.CtrlDev<Temperature>(true);
        }

        public override iResponse HumiCtrlOn(CF31Dev dev)
        {
            return dev.CtrlDev<Humidity>(true);
        }

        public override iResponse TempCtrlOff(CF31Dev dev)
        {
            return dev.CtrlDev<Temperature>(false);
        }

        public override iResponse HumiCtrlOff(CF31Dev dev)
        {
            return dev.CtrlDev<Humidity>(false);
        }
        public override iPolicy Policy { get; }
    }
}
