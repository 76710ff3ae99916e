/*
 * Holds one snapshot of controller data, filled by two separate parsers that each create a new
 * instance. DataParse reads 22 numeric fields, the set points and measured values. StatusParse
 * reads the fault bytes, the temperature and humidity control states, and the digital output bits
 * that the Is...Opened properties decode. A field one parser does not touch keeps its default, so
 * an instance from DataParse has an empty ExceptionData and DigitalOutput 0.
 */
using System;

namespace Selbera.Comm.Devices.CF610
{
    public class LiveData
    {
        /// <summary>
        /// A public field. Left at its default, it still reports five zero bytes through
        /// ControlExceptionData's lazy getter.
        /// </summary>
        public ControlExceptionData ExceptionData;

        //温控器状态参数属性
        #region Controller Status Params
        public bool IsCompressorOpened//获取一个布尔值，电源空开，冷媒泵，制冷，冷凝等（左侧竖向指示灯）
        {
            // Reads bits 3 to 7 of DigitalOutput. Bits 0 to 2 are always zero because StatusParse
            // shifts the parsed value left by 3.
            get { return ((DigitalOutput & (0x00000001 << 3)) == (0x00000001 << 3)); }
        }
        public bool IsCondensingFanOpend//获取一个布尔值，冷凝风机(左侧竖向指示灯)
        {
            get { return ((DigitalOutput & (0x00000001 << 4)) == (0x00000001 << 4)); }
        }
        public bool IsCirculatingPumpOpened//获取一个布尔值，循环泵(左侧竖向指示灯)
        {
            get { return ((DigitalOutput & (0x00000001 << 5)) == (0x00000001 << 5)); }
        }
        public bool IsCirculatingFanOpened//获取一个布尔值，循环风机(左侧竖向指示灯)
        {
            get { return ((DigitalOutput & (0x00000001 << 6)) == (0x00000001 << 6)); }
        }
        public bool IsTemperatureHeaterOpened//获取一个布尔值，加热(左侧竖向指示灯)
        {
            get { return ((DigitalOutput & (0x00000001 << 7)) == (0x00000001 << 7)); }
        }
        public bool IsHumidityHeaterOpened//获取一个布尔值，增湿(左侧竖向指示灯)
        {
            // From here on the value is shifted down by 8, so mask 0x01 reads bit 8 and 0x80 reads
            // bit 15. The lights below read bits 16 to 18.
            get { return ((DigitalOutput >> 8) & 0x0001) == (0x00000001); }
        }
        public bool IsFeedWaterPumpOpened//获取一个布尔值，补水泵(左侧竖向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000002)) == (0x00000002); }
        }
        public bool IsRefrigerantPumpOpened//获取一个布尔值，冷媒泵(左侧竖向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000004)) == (0x00000004); }
        }
        public bool IsRefrigerationSolenoidVavleOpened//获取一个布尔值，制冷电磁阀(左侧竖向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000008)) == (0x00000008); }
        }
        public bool IsLightOpened//获取一个布尔值，照明(左侧竖向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000010)) == (0x00000010); }
        }
        public bool IsFeedWaterSolenoidVavleOpened//获取一个布尔值，补水电磁阀(左侧竖向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000020)) == (0x00000020); }
        }
        public bool IsOverflowSolenoidValveOpened//获取一个布尔值，溢流电磁阀(左侧竖向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000040)) == (0x00000040); }
        }
        public bool IsRedLightOpened//获取一个布尔值，红灯(右侧横向指示灯)
        {
            get { return ((DigitalOutput >> 8) & (0x00000080)) == (0x00000080); }
        }
        public bool IsGreenLightOpened//获取一个布尔值，绿灯(右侧横向指示灯)
        {
            get { return ((DigitalOutput >> 16) & (0x00000001)) == (0x00000001); }
        }
        public bool IsBlueLightOpened//获取一个布尔值，黄灯(右侧横向指示灯)
        {
            get { return ((DigitalOutput >> 16) & (0x00000002)) == (0x00000002); }
        }
        public bool IsWhiteLightOpened//获取一个布尔值，白灯(右侧横向指示灯)
        {
            get { return ((DigitalOutput >> 16) & (0x00000004)) == (0x00000004); }
        }
        /// <summary>
        /// Set only by StatusParse, and true only when the field is exactly the string 1.
        /// </summary>
        public bool TemStatus { get; private set; }
        public bool HumStatus { get; private set; }

        #endregion

        //目标设置点参数属性
        #region Setting Point Params
        public float Temperature { get; private set; }
        public float Humidity { get; private set; }
        #endregion

        //实时数据参数属性
        #region Real-Time Data Params
        public float IntRefTemperature { get; private set; }//获取内参考温度
        public float IntRefHumidity { get; private set; }//获取内参考湿度
        public float ExtRefTemperature { get; private set; }//获取外参考温度
        public float ExtRefHumidity { get; private set; }//获取外参考湿度
        public int DigitalOutput { get; private set; }
        public float CirculatingLiquidTemperature { get; private set; }//循环液温度
        public float HumidificationTemperature { get; private set; }//获取加湿温度
        public float CompressorDischargeTemperature { get; private set; }//压缩机排气温度
        public float PipeHeaterTemperature { get; private set; }//加热管温度
        public float AmbientTemperature { get; private set; }//工况室温度
        public float HeatExchangerInletTemperature { get; private set; }//换热器进口温度
        public float HeatExchangerOutletTemperature { get; private set; }//换热器出口温度
        public float CompressorOutletPressure { get; private set; }//压缩机排气压力
        public float CompressorOutletTemperature { get; private set; }//压缩机排气温度
        public float TemHeatingOutput { get; private set; }//加热器加热量
        public float HeatingEXVOpeningDegre { get; private set; }//加热器电子膨胀阀开度
        public float SupplyVoltage { get; private set; }//电源电压
        public float Current_A { get; private set; }//电源A相电流
        public float Current_B { get; private set; }//电源B相电流
        public float Current_C { get; private set; }//电源C相电流
        public float CompressorCurrent { get; private set; }//压缩机电流

        #endregion

        //方法
        public static bool DataParse(string[] block, out LiveData live)//从子字符串中读取实时数据
        {
            // live is assigned before the try, so on failure the caller still gets an instance
            // with the fields parsed so far and zeros after them. The return value must be
            // checked.
            live = new LiveData();
            try
            {
                // Needs at least 22 fields, and any extras are ignored. Single.Parse uses the
                // current culture, so the decimal separator must match it.
                live.Temperature = Single.Parse(block[0]);
                live.Humidity = Single.Parse(block[1]);
                live.IntRefTemperature = Single.Parse(block[2]);
                live.IntRefHumidity = Single.Parse(block[3]);
                live.ExtRefTemperature = Single.Parse(block[4]);
                live.ExtRefHumidity = Single.Parse(block[5]);
                live.CirculatingLiquidTemperature = Single.Parse(block[6]);
                live.HumidificationTemperature = Single.Parse(block[7]);
                live.CompressorDischargeTemperature = Single.Parse(block[8]);
                live.PipeHeaterTemperature = Single.Parse(block[9]);
                live.AmbientTemperature = Single.Parse(block[10]);
                live.HeatExchangerInletTemperature = Single.Parse(block[11]);
                live.HeatExchangerOutletTemperature = Single.Parse(block[12]);
                live.CompressorOutletPressure = Single.Parse(block[13]);
                live.CompressorOutletTemperature = Single.Parse(block[14]);
                live.TemHeatingOutput = Single.Parse(block[15]);
                live.HeatingEXVOpeningDegre = Single.Parse(block[16]);
                live.SupplyVoltage = Single.Parse(block[17]);
                live.Current_A = Single.Parse(block[18]);
                live.Current_B = Single.Parse(block[19]);
                live.Current_C = Single.Parse(block[20]);
                live.CompressorCurrent = Single.Parse(block[21]);
                return true;
            }
            catch
            {
                return false;
            }
        }
        //从子字符串中读取控制状态和异常数据
        public static bool StatusParse(string[] block, out LiveData live)
        {
            live = new LiveData();
            try
            {
                // block[0] is dash-separated hex such as 01-00-00-00-00, the form
                // ControlExceptionData.ToString writes. The byte count follows the number of
                // parts, and fewer than four makes IsControlEnable throw later.
                string[] excTxt = block[0].Split('-');
                var excBytes = new byte[excTxt.Length];//创建用于异常的字节数组

                for (int i = 0; i < excBytes.Length; i++)
                {
                    excBytes[i] = Convert.ToByte(excTxt[i], 16); //将16进制转为数字
                }
                live.ExceptionData = new ControlExceptionData(excBytes);

                live.TemStatus = block[1] == "1";
                live.HumStatus = block[2] == "1";

                string dis_str = null;//定义用于输出的字符串
                // Fields are joined from the last one down to index 3, so the last field supplies
                // the most significant digits. For example, block[3] 101 and block[4] 11 give
                // 11101, which is 29.
                for (int i = block.Length - 1; i > 2; i--)
                    dis_str += block[i];//从左往右拼接输出字符串
                // 29 shifted left by 3 is 232, which sets bits 3, 5, 6 and 7. With no fields after
                // index 2, dis_str stays null and Convert.ToInt32 returns 0. Bits above the lowest
                // 29 of the parsed value are shifted out, and more than 32 digits throws and fails
                // the parse.
                live.DigitalOutput = Convert.ToInt32(dis_str, 2) << 3;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
