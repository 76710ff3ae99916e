/*
 * Static helpers for calibration results: packing and unpacking bit-field codes for instrument
 * types and application numbers, looking up display precision, and doing error arithmetic on
 * readings that arrive as strings. Each list calculator parses its entries with decimal.TryParse
 * under the current culture. It compares them by index with standard points, a set point or the
 * opposite stroke, and emits one string per index, with "------" wherever the needed values did
 * not parse. Null inputs, or lists of unequal length, yield an empty list. The single-string
 * reducers take such per-point lists and return the largest or smallest magnitude, or the mean. No
 * state is shared; every method is static and independent.
 */
using Telveria.FW.Common;
using System;
using System.Collections.Generic;

namespace Telveria.FW.Machine.IXVOTRA
{
    public class IXVOTRAMethod
    {
        #region Util Method
        /// <summary>
        /// 获取仪表类型编号
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="taskSN"></param>
        public static uint GetInstrumentType(uint taskType, uint taskSN)
        {
            // Puts the task type above the low four bits and the serial in them; e.g. type 3 and
            // SN 5 give 0x35 = 53. A taskSN above 15 overlaps the type bits, since it is not
            // masked.
            return ((taskType << 4) | taskSN);
        }

        public static int GetTaskType(int instrumentType)
        {
            // Reads bits 4 to 7 only, so 0x35 gives 3, and a task type above 15 packed by
            // GetInstrumentType does not come back whole.
            return (instrumentType & 0xF0) >> 4;
        }

        public static int GetTaskSN(int instrumentType)
        {
            // Low four bits: 0x35 gives 5.
            return instrumentType & 0x0F;
        }

        public static int GetAppNumber(int itemType, int itemNumber, int param1, int param2)
        {
            // Packs four byte-wide fields, item type highest; e.g. (2, 1, 0, 4) gives 0x02010004.
            // Nothing masks the fields, so a value wider than eight bits or a negative one spreads
            // into its neighbours, and an itemType of 128 or more sets the sign bit of the int.
            int appnumber = (itemType << 24) | (itemNumber << 16) | (param1 << 8) | param2;
            return appnumber;
        }

        public static uint GetItemType(uint appNumber)
        {
            // Unlike GetItemNumber this works on uint, so the shift is unsigned and 0x02010004
            // gives 2 even when the top bit is set.
            uint typeraw = appNumber & 0xFF000000;
            return typeraw >> 24;
        }

        public static int GetItemNumber(int appNumber)
        {
            // 0x02010004 masked to 0x00010000 and shifted gives item number 1.
            int numberraw = appNumber & 0x00FF0000;
            return numberraw >> 16;
        }
        public static bool GetDataBitsAndDecimals(int appNumber, ItemStruct[] items, out int databits, out int decimals)
        {
            // With an empty unit name the nickname filter in the overload below is skipped, so the
            // first entry with a matching AppNumber wins.
            return GetDataBitsAndDecimals(appNumber, items, string.Empty, out databits, out decimals);
        }

        public static bool GetDataBitsAndDecimals(int appNumber, ItemStruct[] items, string unitName, out int databits, out int decimals)
        {
            // Defaults of 6 data bits and 4 decimals are written before the search, so the out
            // values are set even when the method returns false. A null items array throws at the
            // foreach.
            databits = 6;
            decimals = 4;
            foreach (ItemStruct itemInfo in items)
            {
                if (itemInfo.AppNumber == appNumber)
                {
                    // When a unit name is given, an entry with the right AppNumber but another
                    // NickName is passed over and the search goes on to later entries with the
                    // same AppNumber.
                    if (!string.IsNullOrEmpty(unitName) && itemInfo.NickName != unitName) continue;

                    databits = itemInfo.DataBits;
                    decimals = itemInfo.Decimals;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取数据小数点位数(从数据中判断)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetDataDecimals(string data)
        {
            // Counts the digits after the first non-digit character. For "12.345" the separator is
            // at index 2, so the result is 6 - 1 - 2 = 3. A string with no non-digit gives 0. A
            // leading minus sign is skipped, so "-5" gives 0 and "-1.5" gives 1.
            char[] datas = data.ToCharArray();
            int flag = -1;
            for (int i = 0; i < datas.Length; i++)
            {
                int value = 0;
                // Only position 0 may hold '-' without ending the scan, so "1-2" treats the '-' as
                // the separator and gives 1.
                if (!int.TryParse(datas[i].ToString(), out value) && !(i == 0 && datas[i] == '-'))
                {
                    flag = i;
                    break;
                }
            }

            if (flag == -1) return 0;
            // A trailing separator, as in "12.", gives 12 - 1 - 2... more exactly 3 - 1 - 2 = 0;
            // an empty string never enters the loop and gives 0.
            return data.Length - 1 - flag;
        }

        public static int GetCalibratedAsFound(int isCalibrated)
        {
            // The flag holds two decimal digits: the tens digit is the as-found state and the
            // units digit the as-left state, so 12 gives 1 here and 2 from GetCalibratedAsLeft.
            return isCalibrated / 10;
        }

        public static int GetCalibratedAsLeft(int isCalibrated)
        {
            return isCalibrated % 10;
        }

        /// <summary>
        /// 开关或报警误差
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="upProcessListNative"></param>
        /// <param name="downProcessListNative"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static List<string> CaculatorSwitchReadingValueError(decimal setPoint, List<string> upProcessListNative, List<string> downProcessListNative, int decimals)
        {
            // For each index the result is the up or down reading minus setPoint. When both parse
            // it keeps the one with the larger magnitude, and a tie keeps the up stroke. E.g.
            // setPoint 10, up "10.2", down "9.7": errors 0.2 and -0.3, so -0.3 is formatted.
            List<string> errorlistResult = new List<string>();
            // The two stroke lists are paired by index, so a null list or a count mismatch returns
            // no rows at all rather than a partial list.
            if (upProcessListNative == null || downProcessListNative == null || upProcessListNative.Count != downProcessListNative.Count)
            {
                return errorlistResult;
            }
            string strValue = string.Empty;
            for (int i = 0; i < upProcessListNative.Count; i++)
            {
                decimal valueup = 0;
                decimal valuedown = 0;
                decimal errorUp = 0;
                decimal errorDown = 0;

                bool resultUp=decimal.TryParse(upProcessListNative[i], out valueup);
                bool resultDown=decimal.TryParse(downProcessListNative[i], out valuedown);
                if (resultUp && !resultDown)
                {
                    errorUp = valueup - setPoint;
                    strValue = CommonMethod.StringFormat(errorUp,1, decimals);
                    errorlistResult.Add(strValue);
                }
                else if (!resultUp && resultDown)
                {
                    errorDown = valuedown - setPoint;
                    strValue = CommonMethod.StringFormat(errorDown, 1, decimals);
                    errorlistResult.Add(strValue);
                }
                else if (resultUp && resultDown)
                {
                    decimal errorvalue = 0;
                    errorUp = valueup - setPoint;
                    errorDown = valuedown - setPoint;
                    if(Math.Abs(errorUp)>=Math.Abs(errorDown))
                    {
                        errorvalue=errorUp;
                    }
                    else
                    {
                        errorvalue=errorDown;
                    }
                    strValue = CommonMethod.StringFormat(errorvalue,1,decimals);
                    errorlistResult.Add(strValue);
                }
                else
                {
                    // Placeholder keeps the output aligned index for index with the inputs.
                    errorlistResult.Add("------");
                }
            }
            return errorlistResult;
        }

        /// <summary>
        /// Single-list form: each parsed reading minus setPoint. E.g. setPoint 5 and "4.8" give
        /// -0.2 before formatting. A null list gives an empty result, and an unparsable entry gives
        /// "------".
        /// </summary>
        public static List<string> CaculatorSwitchReadingValueError(decimal setPoint, List<string> pointList, int decimals)
        {
            List<string> errorlistResult = new List<string>();
            if (pointList == null)
            {
                return errorlistResult;
            }

            for (int i = 0; i < pointList.Count; i++)
            {
                decimal valueNative = 0;
                decimal errorvalue = 0;
                bool resultNative=decimal.TryParse(pointList[i], out valueNative);
                if(resultNative)
                {
                    errorvalue = valueNative - setPoint;
                    string str= CommonMethod.StringFormat(errorvalue, 1, decimals);
                    errorlistResult.Add(str);
                }
                else
                {
                    errorlistResult.Add("------");
                }
            }
            return errorlistResult;
        }

        /// <summary>
        /// Error as percent of input span, per point: reading minus standard point, divided by
        /// inputMax - inputMin, times 100, rounded with decimal.Round before formatting. E.g. span
        /// 0..200, point 50, up "51", down "49.5": errors 1 and -0.5; the larger magnitude 1 gives
        /// 0.5.
        /// </summary>
        public static List<string> CaculatorIndicatorReadingValueErrorList(List<double> pointList, List<string> upProcessList, List<string> downProcessList, decimal inputMin, decimal inputMax, int decimals)
        {
            List<string> errorlistResult = new List<string>();
            if (pointList == null || upProcessList == null || downProcessList == null || pointList.Count != upProcessList.Count || upProcessList.Count != downProcessList.Count)
            {
                return errorlistResult;
            }

            decimal range = inputMax - inputMin;
            //保护量程范围为0的时候除数为0的异常
            if (range == 0)
            {
                // With the span forced to 1 the result becomes the raw difference times 100, not a
                // percent of span.
                range = 1;
            }

            for (int i = 0; i < upProcessList.Count; i++)
            {
                decimal valueup = 0;
                decimal valuedown = 0;
                decimal errorup = 0;
                decimal errordown = 0;
                // The double-to-decimal cast throws OverflowException for NaN, infinity or values
                // beyond decimal's range.
                decimal errValue = (decimal)pointList[i];
                // Despite the names, resultNative reports the up-stroke parse and resultup the
                // down-stroke parse.
                bool resultNative = decimal.TryParse(upProcessList[i], out valueup);
                bool resultup = decimal.TryParse(downProcessList[i], out valuedown);

                string str = "------";//正常为符号-百分比
                decimal valueCal = 0;
                if (resultNative && !resultup)
                {
                    errorup = valueup - errValue;
                    valueCal = errorup / range * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);

                }
                else if (!resultNative && resultup)
                {
                    errordown = valuedown - errValue;
                    valueCal = errordown / range * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);
                }
                else if (resultNative && resultup)
                {
                    decimal error = 0;
                    errorup = valueup - errValue;
                    errordown = valuedown - errValue;
                    // A tie in magnitude keeps the up-stroke error.
                    if (Math.Abs(errorup) >= Math.Abs(errordown))
                    {
                        error = errorup;
                    }
                    else
                    {
                        error = errordown;
                    }
                    valueCal = error / range * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);
                }
                errorlistResult.Add(str);
            }
            return errorlistResult;
        }

        /// <summary>
        /// 计算表显判断误差
        /// </summary>
        /// <param name="upReadingErrorList"></param>
        /// <param name="downReadingErrorList"></param>
        /// <returns></returns>
        public static List<string> CaculatorIndicatorReadingValueErrorList(List<string> upReadingErrorList, List<string> downReadingErrorList)
        {
            // Chooses, per index, whichever of two already computed error strings has the larger
            // magnitude, and returns that string unchanged, keeping its formatting; a tie keeps
            // the up entry. If either side fails to parse the result is "------", even when the
            // other side is a number. This differs from the calculators above, which fall back to
            // the stroke that parsed.
            List<string> readingErrorListResult = new List<string>();
            if (upReadingErrorList == null || downReadingErrorList == null || upReadingErrorList.Count != downReadingErrorList.Count)
            {
                return readingErrorListResult;
            }

            for (int i = 0; i < upReadingErrorList.Count; i++)
            {
                decimal valueup = 0, valuedown = 0;
                bool resultup = decimal.TryParse(upReadingErrorList[i], out valueup);
                bool resultdown = decimal.TryParse(downReadingErrorList[i], out valuedown);
                if (resultup && resultdown)
                {
                    readingErrorListResult.Add(Math.Abs(valueup) >= Math.Abs(valuedown) ? upReadingErrorList[i] : downReadingErrorList[i]);
                }
                else
                {
                    readingErrorListResult.Add("------");
                }
            }
            return readingErrorListResult;
        }

        /// <summary>
        /// 计算表显判断误差
        /// </summary>
        /// <param name="pointList"></param>
        /// <param name="processList"></param>
        /// <param name="inputMin"></param>
        /// <param name="inputMax"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static List<string> CaculatorIndicatorReadingValueErrorList(List<double> pointList, List<string> processList, decimal inputMin, decimal inputMax, int decimals)
        {
            // Same percent-of-span formula as the two-stroke overload but with one reading list.
            // E.g. span 0..10, point 4 and reading "4.05" give 0.05 / 10 * 100 = 0.5.
            List<string> errorlistResult = new List<string>();
            if (pointList == null || processList == null || pointList.Count != processList.Count)
            {
                return errorlistResult;
            }

            decimal range = inputMax - inputMin;
            //保护量程范围为0的时候除数为0的异常
            if (range == 0)
            {
                range = 1;
            }

            for (int i = 0; i < processList.Count; i++)
            {
                decimal valueNative = 0;
                decimal valueup = 0;
                decimal errValue = (decimal)pointList[i];

                // The parsed reading goes into valueup, and valueNative is reused below to hold
                // the difference.
                bool resultNative = decimal.TryParse(processList[i], out valueup);
                string str = "------";//正常为符号-百分比
                decimal valueCal = 0;
                if (resultNative)
                {
                    valueNative = valueup - errValue;
                    valueCal = valueNative / range * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);

                }
                errorlistResult.Add(str);
            }
            return errorlistResult;
        }

        public static List<string> CaculatorIndicatorReadingValueErrorList(List<string> pointList, List<string> processList, decimal inputMin, decimal inputMax, int decimals)
        {
            // Standard points arrive as strings here, and an index yields a number only when both
            // the point and the reading parse.
            List<string> errorlistResult = new List<string>();
            if (pointList == null || processList == null || pointList.Count != processList.Count)
            {
                return errorlistResult;
            }

            decimal range = inputMax - inputMin;
            //保护量程范围为0的时候除数为0的异常
            if (range == 0)
            {
                range = 1;
            }

            for (int i = 0; i < pointList.Count; i++)
            {
                decimal valueNative = 0, valueup = 0, valueError = 0;
                bool isDouble = decimal.TryParse(pointList[i], out valueNative);
                bool isstring = decimal.TryParse(processList[i], out valueup);
                if (isDouble && isstring)
                {
                    valueError = (valueup - valueNative) / range * 100;
                    // Unlike the other calculators, this skips decimal.Round and
                    // CommonMethod.StringFormat. It uses the standard "F" format with the given
                    // digit count, which does the rounding and uses the current culture's decimal
                    // separator.
                    errorlistResult.Add(valueError.ToString(String.Format("F{0}", decimals)));
                }
                else
                {
                    errorlistResult.Add("------");
                }
            }
            return errorlistResult;
        }

        /// <summary>
        /// Compares the measured span, last point minus first point, with the nominal range. E.g.
        /// range 0..100, up first "0.2" and last "100.5" give a span of 100.3 and (100.3 / 100 - 1)
        /// * 100 = 0.3. If down also gives "-0.1" and "99.5", its span of 99.6 deviates by -0.4,
        /// which is larger, so the result is -0.4.
        /// </summary>
        public static string CaculatorSpanError(List<string> upProcessList, List<string> downProcessList, decimal minRange, decimal maxRange, int decimals)
        {
            string str = "------";
            // At least two points are needed so the first and last entries are distinct ends of
            // the span.
            if (upProcessList == null || downProcessList == null || upProcessList.Count != downProcessList.Count || upProcessList.Count < 2)
            {
                return str;
            }

            string valueMin1 = upProcessList[0];
            string valueMin2 = downProcessList[0];
            string valueMax1 = upProcessList[upProcessList.Count - 1];
            string valueMax2 = downProcessList[downProcessList.Count - 1];
            decimal range = maxRange - minRange;
            if (range == 0)
            {
                // With a zero range forced to 1 the one-stroke branches give (span - 1) * 100, and
                // the two-stroke branch gives the raw deviation times 100.
                range = 1;
            }
            decimal errValue = 0;
            decimal valueMin1Decimal = 0;
            decimal valueMin2Decimal = 0;
            decimal valueMax1Decimal = 0;
            decimal valueMax2Decimal = 0;
            bool resMin1 = decimal.TryParse(valueMin1, out valueMin1Decimal);
            bool resMin2 = decimal.TryParse(valueMin2, out valueMin2Decimal);
            bool resMax1 = decimal.TryParse(valueMax1, out valueMax1Decimal);
            bool resMax2 = decimal.TryParse(valueMax2, out valueMax2Decimal);
            decimal finalValue = 0;
            // A stroke is usable only when both its end points parse. This branch runs when the up
            // stroke is usable and the down stroke is not; if neither is usable, "------" is
            // returned.
            if (resMin1 && resMax1 && (!resMax2 || !resMin2))
            {
                errValue = valueMax1Decimal - valueMin1Decimal;
                // (span / range - 1) * 100 equals (span - range) / range * 100, the same deviation
                // used in the two-stroke branch.
                finalValue = (errValue / range - 1) * 100;
                finalValue = decimal.Round(finalValue, decimals);
                str = CommonMethod.StringFormat(finalValue, 1, decimals);
            }
            else if ((!resMin1 || !resMax1) && resMax2 && resMin2)
            {
                errValue = valueMax2Decimal - valueMin2Decimal;
                finalValue = (errValue / range - 1) * 100;
                finalValue = decimal.Round(finalValue, decimals);
                str = CommonMethod.StringFormat(finalValue, 1, decimals);
            }
            else if (resMin1 && resMin2 && resMax1 && resMax2)
            {
                decimal diff = valueMax1Decimal - valueMin1Decimal - range;
                decimal diff1 = valueMax2Decimal - valueMin2Decimal - range;
                // The comparison is strict, so a tie in magnitude keeps the down-stroke deviation,
                // unlike the reading-error calculators.
                if (Math.Abs(diff) > Math.Abs(diff1))
                {
                    errValue = diff;
                }
                else
                {
                    errValue = diff1;
                }
                finalValue = errValue / range * 100;
                finalValue = decimal.Round(finalValue, decimals);
                str = CommonMethod.StringFormat(finalValue, 1, decimals);
            }
            return str;
        }

        /// <summary>
        /// Error of a transmitter output as percent of output span. The expected output is the
        /// point's fraction of the input span, square-rooted when transferFun is Square, scaled to
        /// the output span. E.g. input 0..100, output 4..20, point 25: linear gives 0.25 * 16 + 4 =
        /// 8, square gives 0.5 * 16 + 4 = 12. A linear reading of "8.1" gives 0.1 / 16 * 100 =
        /// 0.625.
        /// </summary>
        public static List<string> CaculatorTransmitterReadingValueErrorList(List<double> pointList, List<string> upProcessList, List<string> downProcessList, decimal inputMin, decimal inputMax, decimal outputMin, decimal outputMax, TransferFunction transferFun, int decimals)
        {
            List<string> errorlistResult = new List<string>();
            if (pointList == null || upProcessList == null || downProcessList == null || pointList.Count != upProcessList.Count || upProcessList.Count != downProcessList.Count)
            {
                return errorlistResult;
            }

            //输出量程
            decimal outRange = outputMax - outputMin;
            //保护量程范围为0的时候除数为0的异常
            if (outRange == 0)
            {
                outRange = 1;
            }

            for (int i = 0; i < upProcessList.Count; i++)
            {
                string str = "------";//正常为符号-百分比

                decimal valueup = 0, valuedown = 0, erroup = 0, erroDown = 0;
                //获取标准值点
                decimal errValue = (decimal)pointList[i];
                //输入量程
                decimal inRange = inputMax - inputMin;

                //输入量程范围为0，返回----
                if (inRange == 0)
                {
                    // One placeholder is still added for each point, so the result keeps the input
                    // length even though every entry is "------".
                    errorlistResult.Add(str);
                    continue;
                }
                //计算输出理论值
                decimal result = (errValue - inputMin) / inRange;
                if (transferFun == TransferFunction.Square)
                {
                    // Taking Abs first means a point below inputMin, with fraction -0.25, also
                    // becomes 0.5. The trip through double can lose decimal digits.
                    result = (decimal)Math.Sqrt(Math.Abs(((double)result)));
                }
                decimal theoreticalValue = result * outRange + outputMin;

                //正反行程
                bool isNativeUp = decimal.TryParse(upProcessList[i], out valueup);
                bool isNativeDown = decimal.TryParse(downProcessList[i], out valuedown);
                decimal valueCal = 0;
                if (isNativeUp && !isNativeDown)
                {
                    erroup = valueup - theoreticalValue;
                    valueCal = erroup / outRange * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);

                }
                else if (!isNativeUp && isNativeDown)
                {
                    erroDown = valuedown - theoreticalValue;
                    valueCal = erroDown / outRange * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);
                }
                else if (isNativeUp && isNativeDown)
                {
                    decimal errortemp = 0;
                    erroup = valueup - theoreticalValue;
                    erroDown = valuedown - theoreticalValue;
                    // A tie in magnitude keeps the up-stroke error.
                    if (Math.Abs(erroup) >= Math.Abs(erroDown))
                    {
                        errortemp = erroup;
                    }
                    else
                    {
                        errortemp = erroDown;
                    }
                    valueCal = errortemp / outRange * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);
                }
                errorlistResult.Add(str);
            }
            return errorlistResult;
        }

        /// <summary>
        /// 计算最大误差
        /// 要保证输入对应输出的传递函数以及两者量程，最终结果保存长度一致
        /// </summary>
        /// <param name="strandardList"></param>
        /// <param name="processList"></param>
        /// <param name="inputMin"></param>
        /// <param name="inputMax"></param>
        /// <param name="outputMin"></param>
        /// <param name="outputMax"></param>
        /// <param name="transferFun"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static List<string> CaculatorTransmitterReadingValueErrorList(List<string> strandardList, List<string> processList, decimal inputMin, decimal inputMax, decimal outputMin, decimal outputMax, TransferFunction transferFun, int decimals)
        {
            // Standard inputs arrive as strings. A point is computed only when both the standard
            // and the reading parse; otherwise it is "------". The parsed reading is held in
            // valuedown.
            List<string> errorlistResult = new List<string>();
            if (strandardList == null || processList == null || strandardList.Count != processList.Count)
            {
                return errorlistResult;
            }

            //输出量程
            decimal outRange = outputMax - outputMin;
            //保护量程范围为0的时候除数为0的异常
            if (outRange == 0)
            {
                outRange = 1;
            }

            for (int i = 0; i < strandardList.Count; i++)
            {
                string str = "------";//正常为符号-百分比
                decimal err = 0, valueNative = 0, valuedown = 0;
                //输入量程
                decimal inRange = inputMax - inputMin;
                //输入量程范围为0，返回----
                if (inRange == 0)
                {
                    errorlistResult.Add(str);
                    continue;
                }
                bool isNative = decimal.TryParse(strandardList[i], out valueNative);
                bool isDown = decimal.TryParse(processList[i], out valuedown);

                if (isNative && isDown)
                {
                    //计算输出理论值
                    decimal result = (valueNative - inputMin) / inRange;
                    if (transferFun == TransferFunction.Square)
                    {
                        // Same square-root handling as the two-stroke overload: Abs of the
                        // fraction before the root, computed in double.
                        result = (decimal)Math.Sqrt(Math.Abs(((double)result)));
                    }
                    decimal theoreticalValue = result * outRange + outputMin;

                    err = (valuedown - theoreticalValue) / outRange * 100;
                    str = CommonMethod.StringFormat(decimal.Round(err, decimals), 1, decimals);
                }

                errorlistResult.Add(str);
            }
            return errorlistResult;
        }

        /// <summary>
        /// Single-reading form of the two-stroke transmitter calculator: the same expected output,
        /// and the one reading's error as percent of output span.
        /// </summary>
        public static List<string> CaculatorTransmitterReadingValueErrorList(List<double> pointList, List<string> processList, decimal inputMin, decimal inputMax, decimal outputMin, decimal outputMax, TransferFunction transferFun, int decimals)
        {
            List<string> errorlistResult = new List<string>();
            if (pointList == null || processList == null || pointList.Count != processList.Count)
            {
                return errorlistResult;
            }

            //输出量程
            decimal outRange = outputMax - outputMin;
            //保护量程范围为0的时候除数为0的异常
            if (outRange == 0)
            {
                outRange = 1;
            }

            for (int i = 0; i < processList.Count; i++)
            {
                string str = "------";//正常为符号-百分比

                decimal valueNative = 0, valueup = 0;
                //获取标准值点
                decimal errValue = (decimal)pointList[i];
                //输入量程
                decimal inRange = inputMax - inputMin;

                //输入量程范围为0，返回----
                if (inRange == 0)
                {
                    errorlistResult.Add(str);
                    continue;
                }
                //计算输出理论值
                decimal result = (errValue - inputMin) / inRange;
                if (transferFun == TransferFunction.Square)
                {
                    result = (decimal)Math.Sqrt(Math.Abs(((double)result)));
                }
                decimal theoreticalValue = result * outRange + outputMin;

                //正反行程
                bool isNative = decimal.TryParse(processList[i], out valueup);
                decimal valueCal = 0;
                if (isNative)
                {
                    valueNative = valueup - theoreticalValue;
                    valueCal = valueNative / outRange * 100;
                    valueCal = decimal.Round(valueCal, decimals);
                    str = CommonMethod.StringFormat(valueCal, 1, decimals);
                }
                errorlistResult.Add(str);
            }
            return errorlistResult;
        }

        /// <summary>
        /// 滞后
        /// </summary>
        /// <param name="upProcessList"></param>
        /// <param name="downProcessList"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        public static List<string> CaculatorHysteresisErrorList(List<string> upProcessList, List<string> downProcessList, int decimals)
        {
            // Absolute difference between the down and up readings per point, in reading units
            // with no span scaling. It is written with decimal.ToString, so the digits follow the
            // subtraction's scale under the current culture; e.g. up "10.2" and down "10.50" give
            // "0.30".
            List<string> errorlistResult = new List<string>();
            if (upProcessList == null || downProcessList == null || upProcessList.Count != downProcessList.Count)
            {
                return errorlistResult;
            }

            for (int i = 0; i < upProcessList.Count; i++)
            {
                decimal resultValueUp = 0, resultValueDown = 0;
                bool isDoubleUp = decimal.TryParse(upProcessList[i], out resultValueUp);
                bool isDoubleDown = decimal.TryParse(downProcessList[i], out resultValueDown);
                if (isDoubleUp && isDoubleDown)
                {
                    decimal valueError = Math.Abs(resultValueDown - resultValueUp);
                    string valueResult = valueError.ToString();
                    errorlistResult.Add(valueResult);
                }
                else
                {
                    errorlistResult.Add("------");
                }
            }
            return errorlistResult;
        }

        /// <summary>
        /// Keeps the parsed entry of largest magnitude and expresses it as percent of rangeMax -
        /// rangeMin. E.g. "0.3" and "-0.5" over 0..50 give -0.5 / 50 * 100 = -1.
        /// </summary>
        public static string CaculatorMaxHysteresisError(List<string> hysteresisList, decimal rangeMin, decimal rangeMax, int decimals)
        {
            string str = "------";
            bool isHaveValue = false;
            decimal valueresult = 0;
            decimal range = rangeMax - rangeMin;
            if (hysteresisList == null || hysteresisList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < hysteresisList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(hysteresisList[i], out tempvalue);
                // Because the test is >=, a later entry of equal magnitude replaces an earlier
                // one, and a parsed zero still marks that a value was found.
                if (res && Math.Abs(tempvalue) >= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            // Unlike the per-point calculators, a zero range is not replaced by 1; it gives
            // "------".
            if (isHaveValue && range != 0)
            {
                decimal showvalue = valueresult / range * 100;
                showvalue = decimal.Round(showvalue, decimals);
                str = CommonMethod.StringFormat(showvalue, 1, decimals);
            }
            return str;
        }

        /// <summary>
        /// Same scan as the ranged overload, but the winning value is formatted as is, without
        /// conversion to percent.
        /// </summary>
        public static string CaculatorMaxHysteresisError(List<string> hysteresisList, int decimals)
        {
            string str = "------";
            bool isHaveValue = false;
            decimal valueresult = 0;
            if (hysteresisList == null || hysteresisList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < hysteresisList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(hysteresisList[i], out tempvalue);
                if (res && Math.Abs(tempvalue) >= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            if (isHaveValue)
            {
                str = CommonMethod.StringFormat(valueresult, 1, decimals);
            }
            return str;
        }

        //取绝对值最大的误差值
        public static string CaculatorMaxError(List<string> maxErrorList, int decimals)
        {
            // Returns the signed entry of largest magnitude; later ties win. E.g. "0.2", "-0.4",
            // "0.4" gives 0.4. Entries that do not parse are skipped, and "------" is returned
            // only when none parse.
            string str = "------";
            bool isHaveValue = false;
            decimal valueresult = 0;
            if (maxErrorList == null || maxErrorList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < maxErrorList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(maxErrorList[i], out tempvalue);
                if (res && Math.Abs(tempvalue) >= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            if (isHaveValue)
            {
                str = CommonMethod.StringFormat(valueresult, 1, decimals);
            }
            return str;
        }

        //取绝对值最大的误差值
        public static string CaculatorMaxSwitchReadingError(List<string> errorList, int decimals)
        {
            // Same selection as CaculatorMaxError, keeping the sign of the winning entry.
            string str = "------";
            bool isHaveValue = false;
            decimal valueresult = 0;
            if (errorList == null || errorList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < errorList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(errorList[i], out tempvalue);
                if (res && Math.Abs(tempvalue) >= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            if (isHaveValue)
            {
                str = CommonMethod.StringFormat(valueresult, 1, decimals);
            }
            return str;
        }

        //取绝对值最大的误差值
        public static string CaculatorMaxSwitchError(List<string> errorList, int decimals)
        {
            // Same selection as CaculatorMaxError, but the sign is dropped, so "-0.4" comes back
            // as 0.4.
            string str = "------";
            bool isHaveValue = false;
            decimal valueresult = 0;
            if (errorList == null || errorList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < errorList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(errorList[i], out tempvalue);
                if (res && Math.Abs(tempvalue) >= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            if (isHaveValue)
            {
                str = CommonMethod.StringFormat(Math.Abs(valueresult), 1, decimals);
            }
            return str;
        }

        //取绝对值最小的误差值
        public static string CaculatorMinSwitchError(List<string> errorList, int decimals)
        {
            string str = "------";
            bool isHaveValue = false;
            // decimal.MinValue has the magnitude of decimal.MaxValue, so the first parsed entry
            // always passes the <= test that follows.
            decimal valueresult = decimal.MinValue;
            if (errorList == null || errorList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < errorList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(errorList[i], out tempvalue);
                // Keeps the smallest magnitude, later ties winning, and the sign is dropped when
                // formatting. E.g. "-0.3", "0.1", "-0.1" ends on -0.1 and gives 0.1.
                if (res && Math.Abs(tempvalue) <= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            if (isHaveValue)
            {
                str = CommonMethod.StringFormat(Math.Abs(valueresult), 1, decimals);
            }
            return str;
        }

        //取绝对值最大的误差值
        public static string CaculatorMaxFlowVolumeTotalizersError(List<string> errorList, int decimals)
        {
            // Same selection as CaculatorMaxError: the signed entry of largest magnitude, with
            // later ties winning.
            string str = "------";
            bool isHaveValue = false;
            decimal valueresult = 0;
            if (errorList == null || errorList.Count == 0)
            {
                return str;
            }
            for (int i = 0; i < errorList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(errorList[i], out tempvalue);
                if (res && Math.Abs(tempvalue) >= Math.Abs(valueresult))
                {
                    isHaveValue = true;
                    valueresult = tempvalue;
                }
            }
            if (isHaveValue)
            {
                str = CommonMethod.StringFormat(valueresult, 1, decimals);
            }
            return str;
        }

        //仪表示值
        public static string CaculatorAverageValue(List<string> valueList, int decimals)
        {
            // Mean of the entries that parse; the others count in neither sum nor count, so "1",
            // "x", "3" gives 2. The result is "------" when none parse, and a sum beyond decimal's
            // range throws OverflowException.
            string str = "------";
            if (valueList == null || valueList.Count == 0)
            {
                return str;
            }

            decimal valueError = 0;
            decimal count = 0;
            for (int i = 0; i < valueList.Count; i++)
            {
                decimal tempvalue = 0;
                bool res = decimal.TryParse(valueList[i], out tempvalue);
                if (res)
                {
                    valueError += tempvalue;
                    count++;
                }
            }
            if (count > 0)
            {
                str = CommonMethod.StringFormat(valueError / count, 1, decimals);
            }
            return str;
        }

        //计算平均误差
        public static string CaculatorAverageError(string averageValueAsFound, string averageValueAsLeft, decimal setPoint, int decimals)
        {
            // Deviation of the as-found and as-left averages from setPoint. An empty string on
            // either side returns "------" at once, so the one-sided branches below run only when
            // a non-empty string fails to parse.
            string str = "------";
            if (string.IsNullOrEmpty(averageValueAsFound) || string.IsNullOrEmpty(averageValueAsLeft))
            {
                return str;
            }
            decimal valueDecimal1, valueDecimal2;
            valueDecimal1 = valueDecimal2 = 0;
            bool resfound = false;
            bool resleft = false;
            decimal valueResult = 0;
            resfound = decimal.TryParse(averageValueAsFound, out valueDecimal1);
            resleft = decimal.TryParse(averageValueAsLeft, out valueDecimal2);
            if (resfound && !resleft)
            {
                valueResult = valueDecimal1 - setPoint;
                str = CommonMethod.StringFormat(valueResult, 1, decimals);
            }
            else if (!resfound && resleft)
            {
                valueResult = valueDecimal2 - setPoint;
                str = CommonMethod.StringFormat(valueResult, 1, decimals);
            }
            else if (resfound && resleft)
            {
                decimal errorFound = valueDecimal1 - setPoint;
                decimal errorLeft = valueDecimal2 - setPoint;
                // The comparison is strict, so a tie goes to as-left. E.g. setPoint 10, found
                // "10.3", left "9.7": both deviations have magnitude 0.3, so -0.3 is returned.
                if (Math.Abs(errorFound) > Math.Abs(errorLeft))
                {
                    valueResult = errorFound;
                }
                else
                {
                    valueResult = errorLeft;
                }
                str = CommonMethod.StringFormat(valueResult, 1, decimals);
            }
            return str;
        }

        //计算流量测量并压平均误差
        public static string CaculatorFlowAverageError(string averageErrorValue, decimal setPoint, int decimals)
        {
            // One average minus setPoint; e.g. "2.5" with setPoint 2 gives 0.5. Empty or
            // unparsable input gives "------".
            string str = "------";
            if (string.IsNullOrEmpty(averageErrorValue))
            {
                return str;
            }
            decimal value = 0;
            bool res = false;
            res = decimal.TryParse(averageErrorValue, out value);
            if (res)
            {
                value = value - setPoint;
                str = CommonMethod.StringFormat(value, 1, decimals);
            }
            return str;
        }
        #endregion
    }
}
