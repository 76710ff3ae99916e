using System.Linq;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    ///  设备类型CLASSID常量
    /// </summary>
    public class UUTClassificationConstant
    {
        public const int PRESSURE_INSTRUMENTS = 100; //压力仪表
        public const int TEMPERATURE_INSTRUMENTS = 200; //温度测试仪表
        public const int PROCESS_INSTRUMENTS = 300;   //RTD,热电阻 
        public const int TEMPERATURE_PROCESS_INSTRUMENTS = 400; //温度过程
        public const int FLOW_INSTRUMENTS = 420; // 流量过程
        public const int LOOP_INSTRUMENTS = 430; // 回路过程
        /// <summary>
        /// Field test class; not among the process classes.
        /// </summary>
        public const int TEMP_FEILD_TEST = 500;
        public const int THERMOHYGROMETER_INSTRUMENTS = 600; //温湿度
        public const int ELECTRICAL_INSTRUMENTS = 700;  //电学
        /// <summary>
        /// The class the UUT import of the user plug-in (113) fills in before the class is known; the
        /// code base knows no ID for it, so it is a value no configured class has.
        /// </summary>
        public const int UNKNOWN = int.MinValue;

        /// <summary>
        /// 所有过程仪表仪表的ClassificationsIDS
        /// </summary>
        /// <returns></returns>
        public static int[] GetProcessInstrumentClassications()
        {
            // Order here is not significant; callers use it only for membership tests.
            return new int[]{TEMPERATURE_PROCESS_INSTRUMENTS,FLOW_INSTRUMENTS,LOOP_INSTRUMENTS,PROCESS_INSTRUMENTS};
        }

        /// <summary>
        /// 是否是过程仪表的ClassificationsID
        /// </summary>
        /// <param name="insType"></param>
        /// <returns></returns>
        public static bool IsProcessInstrument(int insType)
        {
            return GetProcessInstrumentClassications().Any(t => t == insType);
        }

        /// <summary>
        /// 综合测试和搜索条件标准器，
        /// 如果是流量过程或回路过程转成温度过程，
        /// 若不是只返回原值
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public static int? SetProcessCommonTestSolution(int? classID)
        {
            // Null passes through unchanged.
            if (classID != null)
	            {
		            // Example: 420 or 430 gives 400; 300 and 200 come back as given.
		            classID = (classID.Value == FLOW_INSTRUMENTS || classID.Value == LOOP_INSTRUMENTS) ? TEMPERATURE_PROCESS_INSTRUMENTS : classID;
	            }

            return classID;
        }
    }
    
}
