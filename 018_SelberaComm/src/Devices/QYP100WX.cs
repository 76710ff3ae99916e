/*
 * Drives a serial-attached radio coordinator that talks to wireless pressure transmitters.
 * Incoming bytes collect in a shared buffer and are cut into start-flagged, length-prefixed,
 * checksummed frames; frames of type 0x91 are then read as A11 data. A parameter frame from a
 * wireless pressure transmitter registers it by 64-bit address. A common frame from a registered
 * one stores its first live value and gets a common response, while an unregistered sender gets a
 * parameter response. The getters look a transmitter up by address and wrap its stored values in
 * iResponse objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Comm.Data.QYP100WX;
using Selbera.Domain.Mechanics;
using System.IO.Ports;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class QYP100WX : BaseDevice
    {
        /// <summary>
        /// While true, _DataReceived returns at once, which leaves the port for IsExist to read its
        /// own reply.
        /// </summary>
        private bool _isSending;

        /// <summary>
        /// When null, each use falls back to a fresh A11VariableParameter with its defaults: a
        /// sleep interval of 1 and a 60 s timeout.
        /// </summary>
        public A11VariableParameter A11VariableParameter { get; set; } = null;

        private object _lockSendCmd = new object();

        /// <summary>
        /// Bytes received but not yet formed into a complete frame, carried over from one
        /// DataReceived event to the next.
        /// </summary>
        private List<byte> buffer = new List<byte>();

        /// <summary>
        /// Every constructor ends in ConstructDefaultInfo, which attaches the receive handler and
        /// sets the defaults.
        /// </summary>
        public QYP100WX(string serialPortName, int baudrate , int databits , StopBits stopBits , Parity parity ) : base(serialPortName, baudrate , databits , stopBits , parity ) { ConstructDefaultInfo(); }

        public QYP100WX(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None)) { ConstructDefaultInfo(); }

        public QYP100WX(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }

        public QYP100WX(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        private void ConstructDefaultInfo()
        {
            //设置默认接收信息处理
            CommInstance.DataReceived += new DataReceivedEventHandler(_DataReceived);
            // Default link settings are 9600 baud, 8 data bits, one stop bit and no parity. Close
            // later removes the DataReceived handler attached just above.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, System.IO.Ports.StopBits.One, Parity.None));
            this.Name = "QYP100WX";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy();
        }

        private bool IsSending
        {
            get
            {
                lock (_lockSendCmd)
                {
                    return _isSending;
                }
            }
            set
            { _isSending = value; }
        }

        private object _lockCurrentValueList = new object();

        /// <summary>
        /// Arrays compare by reference as dictionary keys, so address lookups go through
        /// DicContainsMac, which compares contents, rather than through ContainsKey or the indexer.
        /// </summary>
        private Dictionary<byte[], QYP100WXParam> _WLPressureTransmitterList = new Dictionary<byte[], QYP100WXParam>();
        public Dictionary<byte[], QYP100WXParam> WLPressureTransmitterList
        {
            get
            {
                // The lock covers only fetching the reference. Code that adds or removes entries
                // takes _lockCurrentValueList itself around the call.
                lock (_lockCurrentValueList)
                {

                    return _WLPressureTransmitterList;
                }
            }
        }
        /// <summary>
        /// 发送指令帧
        /// </summary>
        /// <param name="frame"></param>
        private void SendFrame(ZigbeeTxFrame frame)
        {
            byte[] buff = new byte[frame.Datagram.Length];
            Array.Copy(frame.Datagram, buff, buff.Length);
            CommInstance.Write(buff, 0, buff.Length);
        }

        /// <summary>
        /// 发送指令帧
        /// </summary>
        /// <param name="atCmd"></param>
        private void SendFrame(ATCommand atCmd)
        {
            byte[] buff = atCmd.Datagram;
            try
            {
                // Write errors are caught and dropped, so IsExist goes on to read whatever
                // arrives.
                CommInstance.Write(buff, 0, buff.Length);
            }
            catch { }
        }

        private void _DataReceived()
        {
             if (!Enabled) return;

             if (IsSending)
             {
                 return;
             }

            try
            {
                if (CommInstance.Available > 0)
                {
                    // Waits 20 ms so more of a frame can arrive before the read. A partial frame
                    // stays in buffer until a later event completes it.
                    Thread.Sleep(20);
                    byte[] datagram = null;
                    int length = CommInstance.Read(out datagram);

                    if (length > 0) buffer.AddRange(datagram);

                    while (true)
                    {
                    // Drops bytes ahead of the first 0x7E start flag, so stray bytes between
                    // frames are skipped.
                    while (buffer.Count > 0)
                    {
                        if (buffer[0] == 0x7E) break;
                        else
                            buffer.RemoveAt(0);
                    }

                    // Five bytes are needed before the length and type can be read. With fewer,
                    // the method returns and waits for more data.
                    if (buffer.Count < 5) return;

                    // The length is big-endian in bytes 1-2, and the frame spans len + 4 bytes:
                    // flag, two length bytes, len bytes and the checksum. A length of 0x0010 means
                    // a 20-byte frame.
                    int len = buffer[1] << 8 | buffer[2];
                    if (buffer.Count < len + 4) return;
                    byte type = buffer[3];
                    byte[] bytes = new byte[len + 4];
                    Array.Copy(buffer.ToArray(), bytes, bytes.Length);
                    // The frame leaves the buffer before it is checked, so a frame that fails the
                    // checksum is discarded rather than retried.
                    buffer.RemoveRange(0, bytes.Length);

                    byte test = 0;
                    for (int i = 3; i < bytes.Length - 1; i++)
                    {
                        test += bytes[i];
                    }
                    // Uses the same checksum as ATCommand: bytes 3 through the one before last are
                    // summed to a byte and subtracted from 255. On a mismatch the frame is dropped
                    // and the loop looks for the next one.
                    if (unchecked((byte)(255 - test)) != bytes[bytes.Length - 1]) continue;

                    switch (type)
                    {
                        // Only type 0x91 is decoded. Other frames with a valid checksum are
                        // removed from the buffer and ignored.
                        case 0x91:
                            ZigbeeRxFrame rx = new ZigbeeRxFrame(bytes);
                            QYP100WXParam transmitter = null;
                            if (rx.Header.DataType == A11DataType.CommonData)
                            {
                                if (rx.Header.DeviceType == A11DeviceType.WirelessPressure)
                                {
                                    // These defaults are used below only when no
                                    // A11VariableParameter has been set.
                                    A11VariableParameter a11Parameter = new A11VariableParameter();
                                    if (DicContainsMac(rx.Address64,out transmitter))
                                    {
                                        // 接收数据
                                        A11CommonFrame i = new A11CommonFrame(rx.RFData);
                                        // Only the first float of Lives is stored; GetPressure
                                        // later reports it in MPa.
                                        double x = Convert.ToDouble(i.Lives[0])
                                            ;
                                        transmitter._Add_CurrentPressureList(x);
                                        // Refreshing RecvTime keeps IsTransmitterExist from timing
                                        // this transmitter out.
                                        transmitter.RecvTime = DateTime.Now;
                                        if (A11VariableParameter != null)
                                        {
                                            SendCommonDataFrame(A11VariableParameter, rx);
                                        }
                                        else{
                                            SendCommonDataFrame(a11Parameter, rx);
                                        }
                                    }
                                    else
                                    {
                                        // The sender is not registered yet, so it gets a parameter
                                        // response, and its reading is not stored until a
                                        // parameter frame registers it.
                                        if (A11VariableParameter != null)
                                        {
                                            SendParamDataFrame(A11VariableParameter, rx);
                                        }
                                        else
                                        {
                                            SendParamDataFrame(a11Parameter, rx);
                                        }
                                    }
                                }
                            }
                            else if (rx.Header.DataType == A11DataType.ParamData)
                            {
                                if (rx.Header.DeviceType == A11DeviceType.WirelessPressure)
                                {
                                    A11ParamFrame param = new A11ParamFrame(rx.RFData);
                                    // Only the first parameter frame from an address creates an
                                    // entry; later ones leave the stored values unchanged.
                                    if (!DicContainsMac(rx.Address64, out transmitter))
                                    {
                                        QYP100WXParam x = new QYP100WXParam(rx.RFData,rx.Address64);
                                        lock (_lockCurrentValueList) WLPressureTransmitterList.Add(rx.Address64, x);
                                    }
                                }
                            }
                            break;

                    }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 获取压力传感器当前压力值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure(byte[] address64)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            QYP100WXParam value = null;

            if (DicContainsMac(address64,out value))
            {
                Unit unit = PressureUnit.Parse("MPa");
                // Blocks for up to about 2 s waiting for a reading and consumes it, so two calls
                // in a row need two common frames.
                double result = value._Get_CurrentPressureList();
                Pressure data = new Pressure();
                iResult item = null;
                if (double.IsNaN(result))
                {
                    // No reading arrived in time: the call returns Fault0000 with an empty
                    // Pressure and a result that carries no bytes.
                    errorCode = iErrorCode.Fault0000;
                    item = new iResult(CommInstance,
                                                null,
                                                null,
                                                null,
                                                true);
                    allResult.Add(item);
                    return new iResponse<Pressure>(allResult, errorCode, data);
                }
                else
                {
                    // The result record carries the raw bytes of the double in host order.
                    byte[] buff = BitConverter.GetBytes(result);
                    data = new Pressure(result, unit);
                    item = new iResult(CommInstance,
                                                null,
                                                null,
                                                buff,
                                                true);
                    allResult.Add(item);
                    return new iResponse<Pressure>(allResult, data);
                }

            }
            else
            {
                // Unknown address: the call returns Fault0000 with an empty result list and no
                // data.
                errorCode = iErrorCode.Fault0000;
                return new iResponse<Pressure>(allResult, errorCode);
            }
        }


        /// <summary>
        /// 获取压力传感器测量范围
        /// </summary>
        /// <returns></returns>
        public iResponse<Selbera.Domain.Mechanics.PressureRange> GetPressureRange(byte[] address64)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            QYP100WXParam value = null;

            if (DicContainsMac(address64, out value))
            {
                iResult item;

                PressureRange data = value.Range;
                // An empty range still returns the range, together with Fault0000.
                if (data.IsEmpty())
                {
                    item = new iResult(CommInstance,
                        null,
                        null,
                        null,
                        true);
                    errorCode = iErrorCode.Fault0000;
                    allResult.Add(item);
                    return new iResponse<PressureRange>(allResult,errorCode, data);
                }
                byte[] buff = new byte[4];
                // RFData bytes 38-41 are the lower and upper words the range was decoded from.
                Array.Copy(value.RFData, 38, buff, 0, 4);
                item = new iResult(CommInstance,
                        null,
                        null,
                        buff,
                        true);
                allResult.Add(item);
                return new iResponse<PressureRange>(allResult,data);
            }
            else {
                errorCode = iErrorCode.Fault0000;
                return new iResponse<PressureRange>(allResult, errorCode); 
            }
        }

        /// <summary>
        /// 获取压力传感器生产商编号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetManufacturer(byte[] address64)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            QYP100WXParam value = null;

            if (DicContainsMac(address64, out value))
            {
                string data = value.Manufacturer;
                iResult item;
                if (string.IsNullOrEmpty(data))
                {
                    item = new iResult(CommInstance,
                        null,
                        null,
                        null,
                        true);
                    errorCode = iErrorCode.Fault0000;
                    allResult.Add(item);
                    return new iResponse<string>(allResult, errorCode, data);
                }
                byte[] buff = new byte[2];
                // RFData bytes 2-3 are the word that Manufacturer was formatted from.
                Array.Copy(value.RFData, 2, buff, 0, 2);
                item = new iResult(CommInstance,
                        null,
                        null,
                        buff,
                        true);
                allResult.Add(item);
                return new iResponse<string>(allResult, data);

            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return new iResponse<string>(allResult, errorCode);
            }
        }

        /// <summary>
        /// 获取压力传感器编码
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetCode(byte[] address64)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            QYP100WXParam value = null;

            if (DicContainsMac(address64, out value))
            {
                string data = value.FactoryNo;
                iResult item;
                if (string.IsNullOrEmpty(data))
                {
                    item = new iResult(CommInstance,
                                                null,
                                                null,
                                                null,
                                                true);
                    errorCode = iErrorCode.Fault0000;
                    allResult.Add(item);
                    return new iResponse<string>(allResult, errorCode, data);
                }
                byte[] buff = new byte[16];
                // RFData bytes 18-33 are the ASCII field that FactoryNo was decoded from.
                Array.Copy(value.RFData, 18, buff, 0, 16);
                item = new iResult(CommInstance,
                                            null,
                                            null,
                                            buff,
                                            true);
                allResult.Add(item);
                return new iResponse<string>(allResult, data);
            }
            else {
                errorCode = iErrorCode.Fault0000;
                return new iResponse<string>(allResult, errorCode);
            }
        }


        /// <summary>
        /// 获取压力传感器精度
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetAccuracy(byte[] address64)
        {
            List<iResult> allResult = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            QYP100WXParam value = null;

            if (DicContainsMac(address64,out value))
            {
                double data = value.Accuracy;
                iResult item ;
                if (double.IsNaN(data))
                {
                    item =  new iResult(CommInstance,
                                                null,
                                                null,
                                                null,
                                                true);
                    errorCode = iErrorCode.Fault0000;
                    allResult.Add(item);
                    return new iResponse<double>(allResult, errorCode, data);
                }
                byte[] buff = new byte[2];
                // RFData bytes 42-43 are the word that Accuracy was divided from.
                Array.Copy(value.RFData, 42, buff, 0, 2);
                 item = new iResult(CommInstance,
                                            null,
                                            null,
                                            buff,
                                            true);
                 allResult.Add(item);
                return new iResponse<double>(allResult, data);

            }
            else
            {
                errorCode = iErrorCode.Fault0000;
                return new iResponse<double>(allResult, errorCode);
            }
        }


        /// <summary>
        /// 判断指定地址的压力变送器是否存在
        /// </summary>
        /// <param name="address64"></param>
        /// <returns></returns>
        public bool IsTransmitterExist(byte[] address64)
        {
            QYP100WXParam value = null;
            if (DicContainsMac(address64,out value))
            {
                // Configured settings win; otherwise the default 60 s SleepTimeout applies.
                A11VariableParameter a11Parameter = new A11VariableParameter();
                if (A11VariableParameter != null)
                {
                    a11Parameter = A11VariableParameter;
                }

                // With the default 60 s, a transmitter last heard 65 s ago is removed and reported
                // absent. It is listed again only after it sends a new parameter frame.
                if (DateTime.Now - value.RecvTime > a11Parameter.SleepTimeout)
                {
                    // Dictionary.Remove matches keys by reference, so it finds the entry only when
                    // value.Address64 is the same array instance that was used as the key.
                    lock (_lockCurrentValueList) WLPressureTransmitterList.Remove(value.Address64);
                    return false;
                }
                return true;
            }
            return false;
        }

        public override bool IsExist()
        {
            if (CommInstance.IsOpen && CommInstance != null)
            {
                // Set before clearing and sending so the receive handler leaves the reply bytes
                // for this method.
                IsSending = true;
                if (CommInstance.Available > 0) CommInstance.ClearInBuffer();
                ATCommand cmd = new ATCommand("VR");
                SendFrame(cmd);
                // Uses a fixed 100 ms wait; only what has arrived by then is inspected.
                Thread.Sleep(100);
                byte[] datagram = null;
                CommInstance.Read(out datagram);

                IsSending = false;
                if (datagram != null)
                {
                    // Looks for a 0x7E with 0x88 three bytes later, which is where a frame's type
                    // byte sits. The loop bound keeps i + 3 inside the array.
                    for (int i = 0; i < datagram.Count() - 3; i++)
                    {
                        if (datagram[i] == 0x7E && datagram[i + 3] == 0x88)
                            return true;
                    }
                }
            }
            return false;
        }
        public override string ToString()
        {
            return this.Name;
        }


        /// <summary>
        /// 关闭资源
        /// </summary>
        public void Close()
        {
            // A new delegate for the same method and target removes the one attached in
            // ConstructDefaultInfo.
            CommInstance.DataReceived -= new DataReceivedEventHandler(_DataReceived);
            base.Close();
        }

        /// <summary>
        /// Linear search under the list lock that compares key contents. value is null when no key
        /// matches.
        /// </summary>
        private bool DicContainsMac(byte[] address64,out QYP100WXParam value)
        {
            lock (_lockCurrentValueList)
            {
            foreach (byte[] key in WLPressureTransmitterList.Keys)
            {
                if (SameArray(key, address64))
                {
                    address64 = key;
                    value = WLPressureTransmitterList[address64];
                    return true;
                }
            }
            }
            value = default(QYP100WXParam);
            return false;
        }
        private bool SameArray(byte[] a ,byte[] b)
        {
            // Compares over a's length only, so b must be at least as long; two equal 8-byte
            // addresses match.
            for (int i = 0; i < a.Count(); i++)
			{
                if (a[i] != b[i])
                {
                    return false;
                }
			}
            return true;
        }

        #region 无线压力变送器
        /// <summary>
        /// 发送数据帧（通用数据帧）
        /// </summary>
        /// <param name="a11Parameter">配置信息</param>
        /// <param name="rx">接收的无线帧</param>
        void SendCommonDataFrame(A11VariableParameter a11Parameter, ZigbeeRxFrame rx)
        {
            // The reply reuses the received header, which A11CommonResponse rewrites in place to
            // coordinator and common response, and carries the configured sleep interval.
            SendFrame(new ZigbeeTxFrame(a11Parameter, new A11CommonResponse(rx.Header, a11Parameter.SleepInterval), rx));
        }

        /// <summary>
        /// 发送数据帧（参数数据帧）
        /// </summary>
        /// <param name="a11Parameter">配置信息</param>
        /// <param name="rx">接收的无线帧</param>
        void SendParamDataFrame(A11VariableParameter a11Parameter, ZigbeeRxFrame rx)
        {
            // Same pattern as the common reply: the received header is rewritten in place by
            // A11ParamResponse to coordinator and parameter response.
            SendFrame(new ZigbeeTxFrame(a11Parameter, new A11ParamResponse(rx.Header), rx));
        }
        #endregion
    }
}
