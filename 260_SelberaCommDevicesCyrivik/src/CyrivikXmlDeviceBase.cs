/*
 * Base class for devices driven by text commands over the base device's transport. Every
 * constructor, the network ones included, ends by calling ConstructDefaultInfo, which installs
 * serial defaults of 9600 baud, 8 data bits, one stop bit and no parity and resets name, tag,
 * policy and retry settings. OnExecute and OnExecuteCheckError wrap the string in an iTextCommand,
 * run it under ExecuteLock and retry, collecting every attempt's iResult in the returned response.
 */
using System.Collections.Generic;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Cyrivik.Xml; 

namespace Selbera.Comm.Devices.Cyrivik
{
    public class CyrivikXmlDeviceBase: CyrivikDeviceBase
    {
        #region 构造函数
        /// <summary>
        /// 创建串口实例
        /// </summary>
        /// <param name="serialPortName"></param>
        public CyrivikXmlDeviceBase(string serialPortName)
            : base(serialPortName)
        { 
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用TCP | UDP方式连接
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public CyrivikXmlDeviceBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用TCP方式连接
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public CyrivikXmlDeviceBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 使用设备通讯配置连接
        /// </summary>
        /// <param name="settings"></param>
        public CyrivikXmlDeviceBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        #endregion

        #region 构造默认信息
        /// <summary>
        /// 构建默认的参数信息
        /// </summary>
        public virtual void ConstructDefaultInfo()
        {
            // Because this method is virtual and called from all four constructors, an override
            // runs before a derived class's constructor body and cannot rely on fields that body
            // sets.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true,
              9600, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));

            Name = "CyrivikXmlDevice";
            SN = string.Empty;
            Tag = new object();
            // A new policy each time: timeout 3000 and Policy.TryCount 3 are handed to Execute,
            // while RetryCount 2 and RetryTimeSpan 300 ms drive the retry loops below.
            Policy = new iPolicy();
            Policy.RequestTimeOut = 3000;
            Policy.TryCount = 3;
            RetryCount = 2;
            RetryTimeSpan = 300;
        }
        #endregion

        #region execute 
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="analyseReturnValue"></param>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, string cmd)
        {
            // The lock is held across all attempts and sleeps, so concurrent callers queue behind
            // the full retry sequence. tryCount > RetryCount ends the loop, giving RetryCount + 1
            // attempts, three with the default of 2.
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                int tryCount = 0;

                while (true)
                {
                    iResult result = Execute(new iTextCommand(cmd), Policy);

                    resultList.Add(result);

                    T value;
                    // Only the analyser's verdict on result.Data counts; result.IsCorrect is not
                    // checked. Each failure sets Fault3001, and the pause between attempts is a
                    // fixed 300 ms regardless of RetryTimeSpan.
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
                            System.Threading.Thread.Sleep(300);
                        };
                    }
                }
                return new iResponse<T>(resultList, errorCode);
            }
        }

        /// <summary>
        /// 执行命令 检查error
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected virtual iResponse OnExecuteCheckError(string cmd)
        {
            lock (ExecuteLock)
            {
                List<iResult> resultList = new List<iResult>();
                iErrorCode errorCode = new iErrorCode();

                int tryCount = 0;

                while (true)
                {
                    iResult result = Execute(new iTextCommand(cmd), Policy);

                    resultList.Add(result);

                    // Success is result.IsCorrect alone, and a derived class can override this
                    // virtual method to add a content check. After the last failure the returned
                    // errorCode is the freshly constructed one, not Fault3001.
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
                return new iResponse(resultList, errorCode);
            }
        }
        #endregion
    }
}
