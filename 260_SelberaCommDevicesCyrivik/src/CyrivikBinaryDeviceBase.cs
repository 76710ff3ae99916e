/*
 * Base class for devices that speak the binary frame protocol over the base device's transport.
 * Both constructors pass through to CyrivikDeviceBase and then apply ConstructDefaultInfo, which
 * resets name, tag, request policy and retry settings. The three execute helpers send a byte array
 * as an iBinaryCommand while holding ExecuteLock, keep every attempt's iResult, and retry until
 * their check passes or RetryCount extra attempts are spent.
 */
using System.Collections.Generic;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Cyrivik;

namespace Selbera.Comm.Devices.Cyrivik
{
    public class CyrivikBinaryDeviceBase : CyrivikDeviceBase
    {
        public string protocolVersion { get; set; }

        public CyrivikBinaryDeviceBase(string serialPortName)
            : base(serialPortName)
        { 
            ConstructDefaultInfo();
        }

        public CyrivikBinaryDeviceBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 构建默认的参数信息
        /// </summary>
        public virtual void ConstructDefaultInfo()
        {
            // Serial defaults are 9600 baud, 8 data bits, one stop bit and no parity. These match
            // the defaults that CyrivikDeviceBase passes for serial ports.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true,  true, true,
              9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));

            // Because this method is virtual and called from the constructors, an override runs
            // before a derived constructor's body. Policy.TryCount travels with each Execute call
            // and is separate from RetryCount, which only drives the loops below; RetryTimeSpan is
            // the pause in milliseconds used by OnExecuteCheckError.
            Name = "CyrivikBinaryDevice";
            SN = string.Empty;
            Tag = new object();
            Policy = new iPolicy();
            Policy.RequestTimeOut = 3000;
            Policy.TryCount = 3;
            RetryCount = 2;
            RetryTimeSpan = 300;
        } 

        /// <summary>
        /// 不需要验证可以执行
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, byte[] cmd)
        {
            // Retries and sleeps happen inside the lock, so other callers on this device wait for
            // the whole sequence. With RetryCount 2 the loop makes at most three attempts: the
            // break fires when tryCount reaches 3.
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                int tryCount = 0;

                while (true)
                {
                    iResult result =Execute(new iBinaryCommand(cmd) ,Policy);

                    resultList.Add(result);

                    T value;
                    // Success is decided only by the analyser on result.Data, not by
                    // result.IsCorrect; each failure records Fault3001.
                    if (analyseReturnValue(result.Data, out value))
                    {
                        return new iResponse<T>(resultList, value);
                    }
                    else
                    {
                        errorCode = iErrorCode.Fault3001;
                        tryCount++;
                        if (tryCount > RetryCount)
                        {
                            break;
                        }
                        else
                        {
                            // Waits a fixed 300 ms here, so changing RetryTimeSpan does not affect
                            // this method.
                            System.Threading.Thread.Sleep(300);
                        };
                    }
                }  

                return new iResponse<T>(resultList,errorCode);
            }
        }

        /// <summary>
        /// 不需要验证可以执行
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected iResponse OnExecuteCheckError(byte[] cmd)
        {
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                int tryCount = 0;

                while (true)
                {
                    iResult result = Execute(new iBinaryCommand(cmd), Policy);

                    resultList.Add(result);

                    // Only the transport's IsCorrect flag decides success; after the last failure
                    // the response carries the freshly constructed iErrorCode, not Fault3001.
                    if (result.IsCorrect)
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        tryCount++;
                        if (tryCount > RetryCount)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(RetryTimeSpan);
                        };
                    }
                }  

                return new iResponse(resultList,errorCode);
            }
        }


        protected iResponse OnExecuteCheckError(AnalyseReturnValueHandler_Byte analyseReturnValue, byte[] cmd)
        {
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                int tryCount = 0;

                while (true)
                {
                    iResult result = Execute(new iBinaryCommand(cmd), Policy);

                    resultList.Add(result);

                    // The && short-circuits, so the analyser only sees results already marked
                    // correct.
                    if (result.IsCorrect && analyseReturnValue(result.Data))
                    {
                        return new iResponse(resultList);
                    }
                    else
                    {
                        tryCount++;
                        if (tryCount > RetryCount)
                        {
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(RetryTimeSpan);
                        };
                    }
                }

                return new iResponse(resultList, errorCode);
            }
        }
    }
}
