/*
 * Holds what the device learned from one transmitter's parameter frame, decoded from fixed byte
 * offsets, together with its 64-bit address and the time of its last frame. It also keeps a
 * one-slot queue of the latest pressure reading. The device fills that queue from common frames
 * through _Add_CurrentPressureList, and GetPressure drains it through _Get_CurrentPressureList;
 * both take the same lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Data.QYP100WX
{
    public class QYP100WXParam
    {
        private PressureRange _Range = new PressureRange();
        private DateTime _RecvTime = new DateTime();

        private string _Manufacturer;
        /// <summary>
        /// 生产商代码
        /// </summary>
        public string Manufacturer
        {
            get { return _Manufacturer; }
            private set { _Manufacturer = value; }
        }

        private string _FactoryNo;
        /// <summary>
        /// 厂家接口地址【出厂编号】
        /// </summary>
        public string FactoryNo
        {
            get { return _FactoryNo; }
            private set { _FactoryNo = value; }
        }

        /// <summary>
        /// 量程
        /// </summary>
        public PressureRange Range
        {
            get { return _Range; }
            private set { _Range = value; }
        }

        private double _Accuracy;
        /// <summary>
        /// 精度
        /// </summary>
        public double Accuracy
        {
            get { return _Accuracy; }
            private set { _Accuracy = value; }
        }

        /// <summary>
        /// 接受最后时间
        /// </summary>
        public DateTime RecvTime
        {
            get { return _RecvTime; }
            set { _RecvTime = value; }
        }

        private byte[] _Address64 = new byte[8];
        /// <summary>
        /// 物理地址
        /// </summary>
        public byte[] Address64
        {
            get { return _Address64; }
            private set { _Address64 = value; }
        }

        private byte[] _RFData = new byte[0];
        /// <summary>
        /// 仪表回应信息
        /// </summary>
        public byte[] RFData
        {
            get { return _RFData; }
            private set { _RFData = value; }
        }

        private readonly object _CurrentPressureLock = new object();
        private List<double> _CurrentPressureList = new List<double>();
        public List<double> CurrentPressureList
        {
            get { return _CurrentPressureList; }
            private set { _CurrentPressureList = value; }
        }

        public QYP100WXParam(byte[] rfData, byte[] address64)
        {
            // Starts at construction. The device refreshes it on each common frame, and
            // IsTransmitterExist compares its age with SleepTimeout.
            RecvTime = DateTime.Now;
            Unit unit = PressureUnit.Parse("MPa");
            RFData = rfData;
            // Bytes 2 and 3 become four upper-case hex digits: 0x12, 0x34 gives "1234".
            Manufacturer = ((rfData[2] << 8) | rfData[3]).ToString("X4");
            // Bytes 18-33, the same span A11ParamFrame reads as SerialNumber.
            FactoryNo = Encoding.ASCII.GetString(rfData, 18, 16).Trim(); //ASCII转码返回一个字符串。
            // The raw word is divided by 100: 0x01, 0xF4 = 500 gives 5.00. The range bounds below
            // use the same scale and are given in MPa.
            Accuracy = Convert.ToDouble(rfData[42] << 8 | rfData[43]) / 100;//精度 保留两位小数
            Address64 = address64;
            Range = new PressureRange(
                Convert.ToDouble(rfData[38] << 8 | rfData[39]) / 100,//下限 保留两位小数
                Convert.ToDouble(rfData[40] << 8 | rfData[41]) / 100, unit);//上限 保留两位小数
        }

        internal void _Add_CurrentPressureList(double value)
        {
            lock (_CurrentPressureLock)
            {
                CurrentPressureList.Add(value);
                // Only the newest reading survives. After an Add the list holds at most one value,
                // so a reading not yet taken is replaced.
                if (CurrentPressureList.Count > 1) CurrentPressureList.RemoveAt(0);
            }
        }

        internal double _Get_CurrentPressureList()
        {
            DateTime now = DateTime.Now;
            // Polls every 100 ms and removes the value it returns, so each reading is handed out
            // once. If nothing arrives for more than 2 s it returns NaN, which GetPressure reports
            // as Fault0000.
            while (true)
            {
                lock (_CurrentPressureLock)
                {
                    if (CurrentPressureList.Count > 0)
                    {
                        double value = CurrentPressureList[0];
                        CurrentPressureList.RemoveAt(0);
                        return value;
                    }
                }
                System.Threading.Thread.Sleep(100);
                if ((DateTime.Now - now).TotalSeconds > 2) return double.NaN;
            }
        }

        internal void ClearCurrentPressureList()
        {
            lock (_CurrentPressureLock)
            {
                CurrentPressureList.Clear();
            }
        }
    }
}
