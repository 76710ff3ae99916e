/*
 * Sends a command on a serial port and collects the reply by timing alone. Execute opens the port
 * if needed, clears both buffers, writes, then polls every 10 ms. With no byte within 100 ms of
 * the write, it fails; once bytes arrive, the reply ends after 50 ms without new ones. The lock
 * keeps concurrent Execute calls from interleaving on the shared port, and results come back as
 * iResult with IsCorrect set only when reply bytes were gathered.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;

namespace TDAP
{
    public class SerialPortClient
    {
        private SerialPort _Client;
        public SerialPort Client
        {
            get
            {
                // Created lazily with double-checked locking on this instance, a different lock
                // from the one Execute uses.
                if (_Client == null)
                {
                    lock (this)
                    {
                        if (_Client == null)
                            _Client = new SerialPort();
                    }
                }
                return _Client;
            }
        }
        /// <summary>
        /// Guards the whole write-and-read exchange in Execute.
        /// </summary>
        private object _lock = new object();
        /// <summary>构造函数</summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public SerialPortClient(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
        {
            // The settings go onto the closed port, and Connect opens it with them on the first
            // Execute.
            Client.PortName = serialPortName;
            Client.BaudRate = baudrate;
            Client.DataBits = databits;
            Client.StopBits = stopBits;
            Client.Parity = parity;
        }
        
        public iResult Execute(byte[] command)
        {
            List<byte> resultData = new List<byte>();
            // A null command returns a failed result without touching the port.
            if (command == null)
                return new iResult();
            lock (_lock)
            {
                if (!IsOpen)
                {
                    if (!Connect())
                    {
                        return new iResult();
                    }
                }
                // One attempt only. A larger count would repeat the clear, write and read cycle
                // after a reply that never started.
                int tryError = 1;
                for (int i = 0; i < tryError; i++)
                {
                    // Drops stale bytes from earlier exchanges so they are not taken as part of
                    // this reply.
                    ClearAllBuffer();
                    Write(command);
                    DateTime st = DateTime.Now;
                    DateTime et = DateTime.Now;
                    bool flag = false;
                    while (true)
                    {
                        System.Threading.Thread.Sleep(10);
                        if (Available > 0)
                        {
                            byte[] bytes = null;
                            int rn = Read(out bytes);
                            if (rn > 0)
                            {
                                resultData.AddRange(bytes);
                                et = DateTime.Now;
                                if (!flag) flag = true;
                            }
                        }
                        // Before the first byte arrives, it waits up to 100 ms from the write.
                        if (!flag)
                        {
                            if ((DateTime.Now - st).TotalMilliseconds > 100)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // After the first byte, the reply is finished once 50 ms pass with
                            // nothing new. Bytes at 20 ms and 40 ms end the reply a little after
                            // 90 ms.
                            TimeSpan ts = DateTime.Now - et;
                            if (ts.TotalMilliseconds > 50)
                            {
                                if (resultData.Count > 0)
                                    return new iResult(resultData.ToArray(), true);
                                else
                                    break;
                            }
                        }
                    }
                }
            }
            return new iResult();
        }
        /// <summary>端口是否开打</summary>
        public bool IsOpen
        {
            get { return Client.IsOpen; }
        }
        /// <summary>获取接收缓冲区中的字节数</summary>
        public int Available
        {
            get { return Client.BytesToRead; }
        }
        /// <summary>打开串口连接</summary>
        public bool Connect()
        {
            try
            {
                // An open port is not reopened. Any exception from Open, such as a missing or busy
                // port, yields false.
                if (!IsOpen)
                    Client.Open();
                return IsOpen;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>清空缓冲区</summary>
        public void ClearAllBuffer()
        {
            Client.DiscardInBuffer();
            Client.DiscardOutBuffer();
        }
        /// <summary>从串口中读到数据</summary>
        /// <param name="data">读到的数据</param>
        /// <returns>读到的数据长度</returns>
        public int Read(out byte[] data)
        {
            data = null;
            // Reads only what BytesToRead reports, without waiting for more.
            if (Available == 0)
                return 0;
            int length = Available;
            data = new byte[length];
            int rn = Client.Read(data, 0, length);
            // Trims the array to the count Read actually returned.
            Array.Resize(ref data, rn);
            return rn;
        }
        /// <summary>写数据</summary>
        /// <param name="data">写入的数据</param>
        public void Write(byte[] data)
        {
            // Empty arrays are not written. Execute never passes null, since it returns early on a
            // null command.
            if (data.Length == 0)
                return;
            Client.Write(data, 0, data.Length);
        }
        /// <summary>端口关闭</summary>
        public void Close()
        {
            Client.Close();
        }
    }
}
