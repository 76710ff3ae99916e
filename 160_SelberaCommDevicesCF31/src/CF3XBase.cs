using System;

namespace Selbera.Comm.Devices.CF31
{
    public class CF3XBase
    {
        /// <summary>
        /// Scales to hundredths and formats as upper-case hex. 25.0 becomes 2500, which is "09C4".
        /// Four digits hold values up to 655.35.
        /// </summary>
        public static string Cvt2StrVal(double TRH_Value)
        {
            int val = (int)Math.Round(TRH_Value * 100);
            return val.ToString("X4");
        }
        
        /// <summary>
        /// 设置温度点
        /// </summary>
        /// <param name="temp_val"></param>
        /// <returns></returns>
        public static string SetTempDP(double temp_val)
        {
            return CF3XDatPackBase.MakeCtrlCmdDP( 'T', Cvt2StrVal(temp_val) );
        }

        /// <summary>
        /// 设置湿度点
        /// </summary>
        /// <param name="RH_val"></param>
        /// <returns></returns>
        public static string SetRHumiDP(double RH_val)
        {
            return CF3XDatPackBase.MakeCtrlCmdDP('H', Cvt2StrVal(RH_val));
        }

        /// <summary>
        /// 获取当前温度值
        /// </summary>
        /// <returns></returns>
        public static string GetCurTempDP()
        {
            return CF3XDatPackBase.MakeReqDP('R', 'T');
        }

        /// <summary>
        /// 获取当前湿度值
        /// </summary>
        /// <returns></returns>
        public static string GetCurRHumiDP()
        {
            return CF3XDatPackBase.MakeReqDP('R', 'H');
        }

        /// <summary>
        /// 启动温度
        /// </summary>
        /// <returns></returns>
        public static string CtrlTempOpen()
        {
            // Control commands still carry a four-digit parameter, so the frame keeps the same
            // length as a set-point write.
            return CF3XDatPackBase.MakeCtrlCmdDP('O', "0000");
        }

        /// <summary>
        /// 关闭温度
        /// </summary>
        /// <returns></returns>
        public static string CtrlTempClose()
        {
            return CF3XDatPackBase.MakeCtrlCmdDP('P', "0000");
        }

        /// <summary>
        /// 启动湿度
        /// </summary>
        /// <returns></returns>
        public static string CtrlHumiOpen()
        {
            return CF3XDatPackBase.MakeCtrlCmdDP('Q', "0000");
        }

        /// <summary>
        /// 关闭湿度
        /// </summary>
        /// <returns></returns>
        public static string CtrlHumiClose()
        {
            // 'R' here is a control flag at byte 2. It is not the read command.
            return CF3XDatPackBase.MakeCtrlCmdDP('R', "0000");
        }
 
        /// <summary>
        /// 验证接收是否OK
        /// </summary>
        /// <param name="dp"></param>
        /// <returns></returns>
        public static bool IsRxOKDP(byte[] dp)
        {
            // This only reads the status characters. Run IsGoodRxDP first so the indexes exist.
            return CF3XDatPackBase.GetOKFromDP(dp) == "OK";
        }

        /// <summary>
        /// 验证接收合法性
        /// </summary>
        /// <param name="dp"></param>
        /// <returns></returns>
        public static bool IsGoodRxDP(byte[] dp)
        {
            return CF3XDatPackBase.IsValidRxDP(dp);
        }

        /// <summary>
        /// 从接收的数据包计算数值
        /// </summary>
        /// <param name="dp"></param>
        /// <returns></returns>
        public static double GetValue(byte[] dp)
        {
            return CF3XDatPackBase.GetValueFromDP(dp);
        }
    }
}
