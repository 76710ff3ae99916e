/*
 * Turns a device error from a pressurise/depressurise command into one of a fixed set of shared
 * InchingErrorCode instances. Each instance carries an InchingInfo value and a message. The same
 * numeric codes 1020 to 1023 mean different things depending on which parse method is used, so the
 * caller must pick the method that matches the piston layout. Codes that are unmatched, null or
 * empty come back as the original object.
 */
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;

namespace Selbera.Comm.Device.ValsaRel.Data
{
    public class InchingErrorCode : iErrorCode
    {
        /// <summary>
        /// The base code string is built from inchingInfo.ToString(), not from the numeric device
        /// code.
        /// </summary>
        public InchingErrorCode(InchingInfo inchingInfo, string msg) : base(inchingInfo.ToString(), msg)
        {
            this.InchingInfo = inchingInfo;
        }

        /// <summary>
        /// errorCode must not be null, because its Code is read directly. In the one-piston
        /// mapping, 1020 and 1021 are the max and min pressure overruns, and 1022 and 1023 are the
        /// piston at its max and min ends. For example, "1022" returns PistonAtMaxPressure.
        /// </summary>
        public static iErrorCode ParseOnePiston(iErrorCode errorCode)
        {
            iErrorCode result = errorCode;
            string code = errorCode.Code;
            if(string.IsNullOrEmpty(code) == false)
            {
                switch (code)
                {
                    case "1014":
                        result = CannotInching;
                        break;
                    case "1020":
                        result = OverrunMaxPressure;
                        break;
                    case "1021":
                        result = OverrunMinPressure;
                        break;
                    case "1022":
                        result = PistonAtMaxPressure;
                        break;
                    case "1023":
                        result = PistonAtMinPressure;
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The codes are ordered differently from ParseOnePiston: min-side codes come before
        /// max-side codes. For example, "1022" here returns OverrunMaxPressure rather than
        /// PistonAtMaxPressure, and "1014" is CannotInching in both methods.
        /// </summary>
        public static iErrorCode ParseBigSmallPiston(iErrorCode errorCode)
        {
            iErrorCode result = errorCode;
            string code = errorCode.Code;
            if (string.IsNullOrEmpty(code) == false)
            {
                switch (code)
                {
                    case "1014":
                        result = CannotInching;
                        break;
                    case "1020":
                        result = OverrunMinPressure;
                        break;
                    case "1021":
                        result = PistonAtMinPressure;
                        break;
                    case "1022":
                        result = OverrunMaxPressure;
                        break;
                    case "1023":
                        result = PistonAtMaxPressure;
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        public InchingInfo InchingInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// These static instances are created once when the type initializes. The private setters
        /// mean only this class can replace them, so every parse call hands back these same
        /// objects.
        /// </summary>
        public static InchingErrorCode CannotInching
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.CannotInching, "当前不是手动控制状态不允许加减压");
        
        public static InchingErrorCode OverrunMaxPressure
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.OverrunMaxPressure, "当前压力超最大压力不允许加压");

        public static InchingErrorCode OverrunMinPressure
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.OverrunMinPressure, "当前压力超最小压力不允许减压");

        public static InchingErrorCode PistonAtMaxPressure
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.PistonAtMaxPressure, "当前活塞位置在最大压力端不允许加压");
        
        public static InchingErrorCode PistonAtMinPressure
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.PistonAtMinPressure, "当前活塞位置在最小压力端不允许减压");

        /// <summary>
        /// Neither parse method returns Err or None.
        /// </summary>
        public static InchingErrorCode Err
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.Err, "当前操作失败");

        public static InchingErrorCode None
        {
            get;
            private set;
        } = new InchingErrorCode(InchingInfo.None, "正常");

    }
}
