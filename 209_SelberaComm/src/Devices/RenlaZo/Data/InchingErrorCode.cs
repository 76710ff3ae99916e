/*
 * Turns generic error codes returned for inching requests (stepwise pressure increase or decrease)
 * into shared InchingErrorCode instances that carry an explanatory message. Seven static instances
 * are built once, when the type is first used. ParseOnePiston and ParseBigSmallPiston match the
 * incoming code string against "1014" and "1020" to "1023" and return one of these instances. Any
 * other code is returned unchanged. The two parsers differ only in how 1020 to 1023 are mapped.
 */
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.RenlaZo.Data
{
    public class InchingErrorCode : iErrorCode
    {
        /// <summary>
        /// Passes the enum member's name (for example "OverrunMaxPressure", not "1020") and the
        /// message to the base constructor, and keeps the enum value for typed checks.
        /// </summary>
        public InchingErrorCode(InchingInfo inchingInfo,string msg):base(inchingInfo.ToString(),msg)
        {
            InchingInfo = inchingInfo;
        }

        public InchingInfo InchingInfo { get; private set; }

        /// <summary>
        /// The parsers return these same objects, so callers can compare results by reference. Err
        /// and None are never produced by either parser here.
        /// </summary>
        public static InchingErrorCode CannotInching { get; private set; } = new InchingErrorCode(InchingInfo.CannotInching, "当前不是手动控制状态不允许加减压");
        public static InchingErrorCode OverrunMaxPressure { get; private set; } = new InchingErrorCode(InchingInfo.OverrunMaxPressure, "当前压力超最大压力不允许加压");
        public static InchingErrorCode OverrunMinPressure { get; private set; } = new InchingErrorCode(InchingInfo.OverrunMinPressure, "当前压力超最小压力不允许减压");
        public static InchingErrorCode PistonAtMaxPressure { get; private set; } = new InchingErrorCode(InchingInfo.PistonAtMaxPressure, "当前活塞位置在最大压力端不允许加压");
        public static InchingErrorCode PistonAtMinPressure { get; private set; } = new InchingErrorCode(InchingInfo.PistonAtMinPressure, "当前活塞位置在最小压力端不允许减压");
        public static InchingErrorCode Err { get; private set; } = new InchingErrorCode(InchingInfo.Err, "当前操作失败");
        public static InchingErrorCode None { get; private set; } = new InchingErrorCode(InchingInfo.None, "正常");

        /// <summary>
        /// Single-piston mapping: 1020 means over max pressure, 1021 over min pressure, 1022 piston
        /// at the max end and 1023 piston at the min end. A null errorCode throws when Code is
        /// read.
        /// </summary>
        public static iErrorCode ParseOnePiston(iErrorCode errorCode)
        {
            iErrorCode code = errorCode;
            switch(errorCode.Code)
            {
                case "1014":
                    code = InchingErrorCode.CannotInching;
                    break;
                case "1020":
                    code = InchingErrorCode.OverrunMaxPressure;
                    break;
                case "1021":
                    code = InchingErrorCode.OverrunMinPressure;
                    break;
                case "1022":
                    code = InchingErrorCode.PistonAtMaxPressure;
                    break;
                   
                case "1023":
                    code = InchingErrorCode.PistonAtMinPressure;
                    break;
            }
            return code;
        }

        /// <summary>
        /// Same codes with a different mapping: 1020 means over min pressure, 1021 piston at min
        /// end, 1022 over max pressure, 1023 piston at max end. For example, "1020" yields
        /// OverrunMinPressure here but OverrunMaxPressure from ParseOnePiston.
        /// </summary>
        public static iErrorCode ParseBigSmallPiston(iErrorCode errorCode)
        {
            iErrorCode code = errorCode;
            switch (errorCode.Code)
            {
                case "1014":
                    code = InchingErrorCode.CannotInching;
                    break;
                case "1020":
                    code = InchingErrorCode.OverrunMinPressure;
                    break;
                case "1021":
                    code = InchingErrorCode.PistonAtMinPressure;
                    break;
                case "1022":
                    code = InchingErrorCode.OverrunMaxPressure;
                    break;

                case "1023":
                    code = InchingErrorCode.PistonAtMaxPressure;
                    break;
            }
            return code;
        }


    }
    
}
