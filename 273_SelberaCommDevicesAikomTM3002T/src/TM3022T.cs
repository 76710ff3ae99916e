/*
 * Drives a two-channel thermometer through BaseDevice, over a TCP/IP socket or a serial port.
 * Every constructor hands transport setup to the base class and then applies the same device
 * defaults. IsExist sends "TX" and reports presence only when the reply is exactly "ok*".
 * GetTemperature clamps the channel to 1 or 2, sends "T1" or "T2" and parses the starred reply
 * into a Temperature. Each outcome returns an iResponse that carries the raw command result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.AikomTM3002T
{
    /// <summary>
    /// アイコム TM-3022T 温度計制御
    /// </summary>
    public class TM3022T: BaseDevice
    {
        #region コンストラクタ
        /// <summary>
        /// ソケット通信(TCP/IP)コンストラクタ
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="isConnectionOriented">コネクション型 or Connectionless型</param>
        public TM3022T(IPAddress ipAddress, int port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// ソケット通信(TCP/IP)コンストラクタ
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        public TM3022T(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }


        /// <summary>
        /// シリアル通信（RS232）用コンストラクタ
        /// </summary>
        /// <param name="serialPortName">シリアルポート名：COMx(x:0~254の整数)</param>
        /// <param name="baudrate">ボーレート：</param>
        /// <param name="databits">データビット：１語のビット数</param>
        /// <param name="stopBits">ストップビット：Noneビット(0.0)，1ビット，1.5ビット，2ビット</param>
        /// <param name="parity">パリティ：None(なし)，Odd(奇数)，Even(偶数)</param>
        public TM3022T(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// デフォルト設定でのシリアル通信（RS232）用コンストラクタ
        /// </summary>
        /// <param name="serialPortName">シリアルポート名：COMx(x:0~254の整数)</param>
        public TM3022T(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None))
        {
            // Fixed serial defaults used when only a port name is given: 19200 baud, 8 data bits,
            // one stop bit and no parity.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// 設定値(CommSetting)によるコンストラクタ
        /// </summary>
        /// <param name="settings"></param>
        public TM3022T(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        #endregion

        #region privateメソッド
        /// <summary>
        /// Runs after the base constructor in every overload, so name, serial number, tag and
        /// command policy are the same whatever the transport.
        /// </summary>
        private void ConstructDefaultInfo()
        {

            this.Name = "TM3022T";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new Commander.iPolicy(2000, 500, 3);
        }
        #endregion

        #region プロパティ,メソッド(override)
        public override bool IsExist()
        {
            //テキストコマンド作成
            var text_command = new iTextCommand("TX");

            //テキストコマンドを送信
            var result = this.Execute(text_command);

            //送信成否
            if (result.IsCorrect)
            {
                var str_result = result.GetResultString(); //結果取得
                // The match is exact and case-sensitive, so a reply with extra spaces or a line
                // ending counts as not present. A failed transport also returns false.
                if (str_result.Equals("ok*")) return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Always true, matching the two channels that ChannelNoFiltration allows.
        /// </summary>
        public bool IsMultiChannel
        {
            get { return true; }
        }

        #region メソッド
        /// <summary>
        /// 温度データを取得
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public iResponse<Temperature> GetTemperature(int channelNo)
        {
            // Out-of-range channels are clamped, not rejected. For example, 0 becomes 1 and the
            // command is "T1", while 5 becomes 2 and the command is "T2".
            channelNo = ChannelNoFiltration(channelNo);

            //テキストコマンド作成
            var text_command = new iTextCommand(string.Format("T{0}",channelNo));

            //テキストコマンドを送信
            var result = this.Execute(text_command);

            //送信成否
            if (result.IsCorrect)
            {
                //データ取得
                double value;
                // A reply that arrived but cannot be parsed maps to Fault2005. A failed transport
                // maps to Fault0000 below.
                Boolean isSuccess = DataParsing(result.GetResultString(), out value);

                if (isSuccess)
                {

                    //温度データ
                    var temperature = new Domain.Thermology.Temperature(value, Unit.Parse(1001));  //ユニットは摂氏

                    // On success the response holds the single command result together with the
                    // parsed value.
                    return new iResponse<Temperature>(new List<iResult> { result }, temperature);
                    
                }
                else
                    return new iResponse<Temperature>(new List<Commander.iResult> { result }, iErrorCode.Fault2005);
            }
            else
                return new iResponse<Temperature>(new List<Commander.iResult> { result }, iErrorCode.Fault0000);
        }

        /// <summary>
        /// データ部を切り出す
        /// </summary>
        /// <param name="res"></param>
        /// <param name="data"></param>
        /// <returns>成功:true</returns>

        private Boolean DataParsing(string res, out double data)
        {
            try
            {
                // A null or empty reply skips parsing and ends in the NaN/false path.
                if (!string.IsNullOrEmpty(res))
                {
                    // The terminator is checked on the raw reply, before any characters are
                    // stripped.
                    var last = res.LastOrDefault();
                    // Removes every '*', 'T' and space wherever they appear. For example, "T
                    // 23.5*" becomes "23.5".
                    var dist = res.Replace("*", "").Replace("T","").Replace(" ","");

                    //終端チェック
                    if (last.Equals('*'))
                    {
                        //値を抽出
                        double value;
                        // The value is returned only when iAnalyzer's conversion reports success.
                        // Otherwise control falls through to the failure path.
                        if (iAnalyzer.ICStringToDouble(dist, out value))
                        {
                            data = value;
                            return true;
                        }
                    }
                }
            }
            catch { }
            // Every failure path sets the out value to NaN, so callers never read an unassigned
            // value.
            data = double.NaN;
            return false;

        }

        /// <summary>
        /// Limits the channel to the range 1 to 2. For example, -3 gives 1, 2 stays 2 and 7 gives
        /// 2.
        /// </summary>
        private int ChannelNoFiltration(int channelNo)
        {
            if (channelNo < 1)
                channelNo = 1;
            else if (channelNo > 2)
                channelNo = 2;

            return channelNo;
        }
       
        
        #endregion
    }
}
