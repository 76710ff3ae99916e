/*
 * Stateless helpers for the ConST811 tasks. They build colon-separated parameter strings, expand
 * comma-separated point text into per-point string lists, and map calibration points onto a
 * standard range, either linearly or through a square root. They also compute reading, hysteresis,
 * set-point, deadband, repeatability and tapping errors from readings held as strings. Unparsable
 * readings usually yield a dash marker ("-------" for reading and hysteresis errors, "-----" for
 * maxima) instead of an exception, but the overloads that take range or set-point text use
 * double.Parse and do throw. The list methods call the single-point methods index by index, so
 * those markers pass straight into the lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telveria.FW.Common;
namespace Telveria.FW.Machine.ConST811
{
    public class ConST811Method
    {
        /// <summary>
        /// 组装有格式冒号的字符串，以4个为标准，此函数保证最后均有":"，少数也不影响
        /// </summary>
        public static string CombineTaskParamter(int num, object param, object param2, object param3)
        {
            // Null arguments become empty text, so the result always has four colon-terminated
            // fields: (5, 1.5, null, "x") gives "5:1.5::x:". A call with an int followed by
            // exactly three more arguments binds to this overload rather than to the params one.
            if (param == null)
            {
                param = "";
            }
            if (param2 == null)
            {
                param2 = "";
            }
            if (param3 == null)
            {
                param3 = "";
            }
            string result = num.ToString() + ":" + param + ":" + param2 + ":" + param3 + ":";
            return result;
        }
        /// <summary>
        /// Each argument's ToString is appended and followed by a colon, so ("A", 2) yields "A:2:".
        /// A null or empty array gives "" rather than a lone colon.
        /// </summary>
        public static string CombineTaskParamter(params object[] parameters)
        {
            StringBuilder builder = new StringBuilder();
            if (parameters == null || parameters.Length == 0)
            {
                return builder.ToString();
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                builder.Append(parameters[i].ToString());
                builder.Append(":");
            }
            return builder.ToString();
        }
        /// <summary>
        /// 组装笼统的数据，告诉取几个数据，以正式数据格式的字符串组装给你，也包括了格式化
        /// 当值是float.MinValue时，返回"-------"
        /// </summary>
        public static string CombineCalibrationPoints(double[] pointArray, int startIndex, int length)
        {
            StringBuilder builder = new StringBuilder();
            double value;
            // The first value is always read and appended, even when length is 0 or startIndex is
            // past the array. What comes back in that case is decided by
            // CommonMethod.GetDoubleValue.
            value = CommonMethod.GetDoubleValue(pointArray, startIndex);
            builder.Append(CommonMethod.ConvertToZHCNString(value));

            for (int i = 1; i < length; i++)
            {
                // Later values stop at the end of the array without error. For a three-element
                // array, startIndex 1 and length 5 produce only indexes 1 and 2, joined by commas.
                if (i + startIndex < pointArray.Length)
                {
                    builder.Append(",");
                    value = CommonMethod.GetDoubleValue(pointArray, i + startIndex);
                    builder.Append(CommonMethod.ConvertToZHCNString(value));
                }
            }
            return builder.ToString();
        }
        /// <summary>
        /// 根据校准量程将校准点转换为标准量程上的校准点
        /// 如果是平方根转换的话，根据格式化的数字对最中间的点进行舍入
        /// </summary>
        public static List<double> TrunsferCalibrationPointToStandard(double calibrationRangeDownDouble, double calibrationRangeUpDouble, double standardRangeDownDouble, double standardRangeUpDouble, List<double> calibrationPoints, int decimals, TransferFunction transferFun)
        {
            List<double> trunsfeedPoints = new List<double>();
            // A null or empty point list gives an empty list, not a list holding only the two
            // range ends.
            if (calibrationPoints == null || calibrationPoints.Count == 0)
            {
                return trunsfeedPoints;
            }
            // Zero-width ranges also give an empty list, which keeps the fraction below from
            // dividing by zero.
            if (calibrationRangeUpDouble == calibrationRangeDownDouble || standardRangeUpDouble == standardRangeDownDouble)
            {
                return trunsfeedPoints;
            }

            double tmpPoint = 0;
            double point = 0;
            // The first and last results are always the standard range ends, whatever the first
            // and last calibration points are; only the interior points are mapped. A single input
            // point therefore still produces two entries: down and up.
            trunsfeedPoints.Add(standardRangeDownDouble);
            for (int kk = 1; kk < calibrationPoints.Count - 1; kk++)
            {
                point = calibrationPoints[kk];
                // Worked example with calibration range 0..10, standard range 4..20 and point 2.5:
                // the fraction is 0.25. Linear mapping gives 4 + 0.25 × 16 = 8. Square-root
                // mapping takes sqrt(0.25) = 0.5 and gives 12.
                double tmpPoint1 = (point - calibrationRangeDownDouble) / (calibrationRangeUpDouble - calibrationRangeDownDouble); //小数
                if (transferFun == TransferFunction.SquareRoot)
                {
                    // Math.Abs keeps Math.Sqrt from returning NaN for a point below the
                    // calibration lower end. Such a point ends up above the standard lower end
                    // instead of below it.
                    tmpPoint1 = Math.Sqrt(Math.Abs(tmpPoint1));
                }
                tmpPoint = tmpPoint1 * (standardRangeUpDouble - standardRangeDownDouble) + standardRangeDownDouble;//根据line kk 计算标定量程值
                //进行格式化字符串，保证数据校准结果前后一致
                tmpPoint = CommonMethod.CaculateRound(tmpPoint, decimals);
                trunsfeedPoints.Add(tmpPoint);
            }
            trunsfeedPoints.Add(standardRangeUpDouble);
            return trunsfeedPoints;
        }

        public static List<double> TrunsferCalibrationPointToStandard(string calibrationRangeDownString, string calibrationRangeUpString, string standardRangeDownString, string standardRangeUpString, List<double> calibrationPoints, int decimals, TransferFunction transferFun)
        {
            // All four texts are parsed with double.Parse in the current culture before the
            // empty-list check. Bad or null range text therefore throws even when there are no
            // points to convert.
            double calibrationRangeDownDouble = double.Parse(calibrationRangeDownString);
            double calibrationRangeUpDouble = double.Parse(calibrationRangeUpString);
            double standardRangeDownDouble = double.Parse(standardRangeDownString);
            double standardRangeUpDouble = double.Parse(standardRangeUpString);
            List<double> trunsfeedPoints = TrunsferCalibrationPointToStandard(calibrationRangeDownDouble, calibrationRangeUpDouble, standardRangeDownDouble, standardRangeUpDouble, calibrationPoints, decimals, transferFun);
            return trunsfeedPoints;
        }

        /// <summary>
        /// 补足校准数据，以最大点的数据进行补足
        /// </summary>
        public static List<string> MakeUpCalibrationDataList(int points, string rangeValue)
        {
            List<string> returnList = new List<string>();
            // Fewer than two points gives an empty list.
            if (points < 2)
            {
                return returnList;
            }

            // rangeValue is split directly, so it must not be null. An empty string splits into a
            // single empty element.
            string[] rangeValue_vector = rangeValue.Split(',');
            //以最大点的值直接进行补足
            //以数组大小为绝对控制的大小，以配置的大小为活动大小，如果超过数组大小，则取最大点大小
            for (int i = 0; i < points; i++)
            {
                string tmpPoint = CommonMethod.GetZHCNStringValue(rangeValue_vector, i);//汉语格式字符串
                // Each value is converted to the native number format before it is stored. The
                // result differs from GetZHCNListFromZHCNString, which leaves the text
                // unconverted.
                string tmpNativeString = CommonMethod.ConvertToNativeStringFromZHCN(tmpPoint);//本地格式字符串
                returnList.Add(tmpNativeString);
            }
            return returnList;

        }
        /// <summary>
        /// 补足碰撞标定数据，可转换的值取绝对值
        /// </summary>
        public static List<string> MakeUpTappingDataList(int points, string rangeNativeString)
        {
            List<string> returnList = new List<string>();
            if (points < 2)
            {
                return returnList;
            }

            string[] rangeValue_vector = rangeNativeString.Split(',');
            //以数组大小为绝对控制的大小，以配置的大小为活动大小，如果超过数组大小，则取最大点大小
            for (int i = 0; i < points; i++)
            {
                string tmp = CommonMethod.GetZHCNStringValue(rangeValue_vector, i);//汉语格式字符串
                decimal tmpPoint = 0;
                // Only values that parse as decimal are made positive and reprinted with
                // decimal.ToString in the current culture, so a reading of -0.02 becomes 0.02.
                // Text that fails to parse is added unchanged.
                bool convertSuccessPoint = CommonMethod.ConvertToDecimalFromZHCNString(tmp, out tmpPoint);
                if (convertSuccessPoint == true)
                {
                    tmpPoint = Math.Abs(tmpPoint);
                    tmp = tmpPoint.ToString();
                }
                returnList.Add(tmp);
            }
            return returnList;

        }
        #region"读数误差计算方法集"
        /// <summary>
        ///计算回差误差  最大值-最小值 返回值为字符串
        /// </summary>
        public static string CalculateBackhaulError(string downNativeString, string upNativeString, int length, int points)
        {
            double tmpDown, tmpUp = 0;
            bool convertSuccessDown = double.TryParse(downNativeString, out tmpDown);
            bool convertSuccessUp = double.TryParse(upNativeString, out tmpUp);
            // If either reading fails double.TryParse in the current culture, the result is the
            // seven-dash marker "-------" and no partial result is given.
            if (convertSuccessDown == false || convertSuccessUp == false)
            {
                return "-------";
            }
            // The order of the two readings does not matter because only the absolute difference
            // is used. With down "1.20", up "1.25" and points 2, the result is 0.05, rounded and
            // then formatted to two places.
            double back = Math.Abs(tmpUp - tmpDown);
            back = CommonMethod.CaculateRound(back, points);
            return CommonMethod.StringFormat(back, points);
        }
        /// <summary>
        ///计算读数误差
        /// </summary>
        public static string CalculateReadingError(string downNativeString, string upNativeString, double calPoint, int length, int points)
        {
            decimal tmpDown, tmpUp;
            decimal tmpCalPoint = (decimal)calPoint;
            decimal readingErrorDown = 0, readingErrorUp = 0;
            // Each side is parsed separately, so one unreadable reading does not block the error
            // from the other.
            bool convertSuccessDown = decimal.TryParse(downNativeString, out tmpDown);
            if (convertSuccessDown == true)
            {
                readingErrorDown = tmpDown - tmpCalPoint;
            }
            bool convertSuccessUp = decimal.TryParse(upNativeString, out tmpUp);
            if (convertSuccessUp == true)
            {
                readingErrorUp = tmpUp - tmpCalPoint;
            }
            // Only when both readings fail is the "-------" marker returned.
            if (convertSuccessDown == false && convertSuccessUp == false)
            {
                return "-------";
            }

            decimal tmpError = 0;
            if (convertSuccessDown == true && convertSuccessUp == true)
            {
                // With both readings valid, the error with the larger absolute size wins and keeps
                // its sign; on a tie the up-side error is chosen. With calPoint 10, down 10.03 and
                // up 9.95, the errors are 0.03 and -0.05, so -0.05 is returned.
                if (Math.Abs(readingErrorDown) > Math.Abs(readingErrorUp))
                {
                    tmpError = readingErrorDown;
                }
                else
                {
                    tmpError = readingErrorUp;
                }
            }
            else if (convertSuccessUp == true)
            {
                tmpError = readingErrorUp;
            }
            else if (convertSuccessDown == true)
            {
                tmpError = readingErrorDown;
            }
            tmpError = (decimal)CommonMethod.CaculateRound(tmpError, points);
            return CommonMethod.StringFormat(tmpError, points);

        }

        public static string CalculateMaxValue(List<string> valueList, int length, int points)
        {
            decimal maxValue = 0;
            string maxValueString = string.Empty;
            bool convertSuccess = false;
            // Entries that do not parse are skipped. Because the comparison is >= and the running
            // maximum starts at 0, the first valid entry is always taken, and a later entry of
            // equal size replaces an earlier one.
            foreach (string valueString in valueList)
            {
                decimal tmpValue = 0;
                bool convertSuccessLine = decimal.TryParse(valueString, out tmpValue);
                if (convertSuccessLine == true)
                {
                    if (Math.Abs(tmpValue) >= Math.Abs(maxValue))
                    {
                        maxValue = tmpValue;
                        // The original text of the winning entry is returned, not a reformatted
                        // number, so its own digits and sign are kept.
                        maxValueString = valueString;
                        convertSuccess = true;
                    }
                }
            }
            // An empty list, or a list where nothing parses, returns the five-dash marker "-----".
            // A null list throws at the foreach.
            if (convertSuccess == false)
            {
                maxValueString = "-----";
            }
            return maxValueString;
        }
        public static string CalculateMaxTappingValue(List<string> valueList, int length, int points)
        {
            decimal maxValue = 0;
            string returnStringValue = string.Empty;
            bool convertSuccess = false;
            foreach (string valueString in valueList)
            {
                decimal tmpValue = 0;
                bool convertSuccessLine = decimal.TryParse(valueString, out tmpValue);
                if (convertSuccessLine == true)
                {
                    if (Math.Abs(tmpValue) >= Math.Abs(maxValue))
                    {
                        maxValue = tmpValue;
                        // Unlike CalculateMaxValue, the winner is reprinted from the parsed
                        // decimal. A leading plus sign is dropped, while trailing zeros are kept
                        // because decimal preserves scale.
                        returnStringValue = maxValue.ToString();
                        convertSuccess = true;
                    }
                }
            }
            if (convertSuccess == false)
            {
                returnStringValue = "-----";
            }
            return returnStringValue;

        }
        #endregion

        #region"设定值计算相关方法集"
        /// <summary>
        /// 计算平均值
        /// </summary>
        public static decimal CalculateAverageValue(List<string> switchValueList)
        {
            decimal returnValue = 0;
            // An empty list returns 0. A null list throws on the Count access.
            if (switchValueList.Count == 0)
            {
                return returnValue;
            }

            decimal tmpValue = 0;
            int countOfDataOK = 0;
            // Unparsable entries such as "-----" are left out of both the sum and the count, so
            // ["1.0", "-----", "2.0"] averages to 1.5.
            foreach (string data in switchValueList)
            {
                decimal tmpValueLine = 0;
                bool convertSuccess = decimal.TryParse(data, out tmpValueLine);
                if (convertSuccess == true)
                {
                    tmpValue += tmpValueLine;
                    countOfDataOK++;
                }
            }
            // When no entry parses, 0 is returned, which cannot be told apart from a real average
            // of zero.
            if (countOfDataOK == 0)
            {
                return returnValue;
            }
            returnValue = tmpValue / countOfDataOK;
            return returnValue;
        }
        /// <summary>
        /// 计算设定值误差
        /// </summary>
        public static string CalculateMaxSetPointError(List<string> upSwitchList, double setPoint, int decimals)
        {
            string returnValue = string.Empty;
            decimal averageValue = ConST811Method.CalculateAverageValue(upSwitchList);
            decimal point = (decimal)setPoint;
            decimal maxSetPointError = 0;
            // The error keeps its sign: readings ["10.2", "10.4"] against set point 10 give 0.3.
            // If no reading parses, the average is 0 and the result is minus the set point.
            maxSetPointError = averageValue - point;
            //进行格式化字符串，保证数据校准结果前后一致
            maxSetPointError = (decimal)CommonMethod.CaculateRound(maxSetPointError, decimals);
            returnValue = maxSetPointError.ToString();
            return returnValue;

        }
        public static string CalculateMaxSetPointError(List<string> upSwitchList, string setPointNativeString, int decimals)
        {
            // double.Parse in the current culture throws on bad or null set-point text.
            double point = double.Parse(setPointNativeString);
            string maxSetPointError = CalculateMaxSetPointError(upSwitchList, point, decimals);
            return maxSetPointError;
        }
        /// <summary>
        /// 计算死区误差,有效::最大值
        /// </summary>
        public static string CalculateMaxSwitchError(List<string> upSwitchList, List<string> downSwitchList, int decimals)
        {
            string returnValue = string.Empty;
            //两组数据都不是小数点，过滤一下元组
            List<string> tmpUpList = new List<string>();
            List<string> tmpDownList = new List<string>();
            for (int i = 0; i < upSwitchList.Count; i++)
            {
                // Pairs are dropped together when either side is exactly "-----", so the two
                // filtered lists stay aligned by index. downSwitchList must be at least as long as
                // upSwitchList, because it is read at every up index.
                if (upSwitchList[i].Equals("-----") || downSwitchList[i].Equals("-----"))
                {
                    continue;
                }
                tmpUpList.Add(upSwitchList[i]);
                tmpDownList.Add(downSwitchList[i]);
            }
            decimal averageValueUp = CalculateAverageValue(tmpUpList);
            decimal averageValueDown = CalculateAverageValue(tmpDownList);
            // With up ["5.2", "5.4"] and down ["4.8", "-----"], only the first pair survives, so
            // the result is 5.2 - 4.8 = 0.4. The value is rounded first and then made positive.
            decimal maxSetPointError = averageValueUp - averageValueDown;
            //进行格式化字符串，保证数据校准结果前后一致
            maxSetPointError = (decimal)CommonMethod.CaculateRound(maxSetPointError, decimals);
            maxSetPointError = Math.Abs(maxSetPointError);
            returnValue = maxSetPointError.ToString();
            return returnValue;

        }
        /// <summary>
        /// 计算重复性,扰动
        /// </summary>
        public static string CalculateMaxCycleError(List<string> upSwitchList, List<string> downSwitchList)
        {
            string maxCycleError = string.Empty;
            // If either list has fewer than two readings, an empty string is returned rather than
            // a number.
            if (upSwitchList.Count < 2 || downSwitchList.Count < 2)
            {
                return maxCycleError;
            }
            decimal maxCycleErrorUp = 0;
            decimal tmpUp1 = 0;
            decimal tmpUp2 = 0;
            decimal tmpUp3 = 0;
            decimal maxCycleErrorDown = 0;
            decimal tmpDown1 = 0;
            decimal tmpDown2 = 0;
            decimal tmpDown3 = 0;

            // With two readings, the spread is the absolute difference between them. Any parse
            // failure leaves that side at 0.
            if (upSwitchList.Count == 2)
            {
                bool convertSuccessUp = decimal.TryParse(upSwitchList[0], out tmpUp2);
                bool convertSuccessDown = decimal.TryParse(upSwitchList[1], out tmpUp3);
                if (convertSuccessUp == true && convertSuccessDown == true)
                {
                    decimal up1 = tmpUp2 - tmpUp3;
                    maxCycleErrorUp = Math.Abs(up1);
                }
            }
            else if (upSwitchList.Count == 3)
            {
                bool convertSuccessUp = decimal.TryParse(upSwitchList[0], out tmpUp1);
                bool convertSuccessDown = decimal.TryParse(upSwitchList[1], out tmpUp2);
                bool convertSuccessLine3 = decimal.TryParse(upSwitchList[2], out tmpUp3);
                // All three values must parse; otherwise that side's spread stays 0 rather than
                // being taken from the valid pair.
                if (convertSuccessUp == true && convertSuccessDown == true && convertSuccessLine3 == true)
                {
                    decimal up1 = tmpUp1 - tmpUp2;
                    decimal up2 = tmpUp1 - tmpUp3;
                    decimal up3 = tmpUp2 - tmpUp3;
                    if (Math.Abs(up1) < Math.Abs(up2))
                    {
                        if (Math.Abs(up2) < Math.Abs(up3))
                        {
                            maxCycleErrorUp = Math.Abs(up3);
                        }
                        else
                        {
                            maxCycleErrorUp = Math.Abs(up2);
                        }
                    }
                    else
                    {
                        if (Math.Abs(up1) < Math.Abs(up3))
                        {
                            maxCycleErrorUp = Math.Abs(up3);
                        }
                        else
                        {
                            maxCycleErrorUp = Math.Abs(up1);
                        }
                    }
                }
            }

            if (downSwitchList.Count == 2)
            {
                bool convertSuccessUp = decimal.TryParse(downSwitchList[0], out tmpDown2);
                bool convertSuccessDown = decimal.TryParse(downSwitchList[1], out tmpDown3);
                if (convertSuccessUp == true && convertSuccessDown == true)
                {
                    decimal down1 = tmpDown2 - tmpDown3;
                    maxCycleErrorDown = Math.Abs(down1);
                }
            }
            else if (downSwitchList.Count == 3)
            {
                bool convertSuccessUp = decimal.TryParse(downSwitchList[0], out tmpDown1);
                bool convertSuccessDown = decimal.TryParse(downSwitchList[1], out tmpDown2);
                bool convertSuccessLine3 = decimal.TryParse(downSwitchList[2], out tmpDown3);
                if (convertSuccessUp == true && convertSuccessDown == true && convertSuccessLine3 == true)
                {
                    decimal down1 = tmpDown1 - tmpDown2;
                    decimal down2 = tmpDown1 - tmpDown3;
                    decimal down3 = tmpDown2 - tmpDown3;
                    if (Math.Abs(down1) < Math.Abs(down2))
                    {
                        if (Math.Abs(down2) < Math.Abs(down3))
                        {
                            maxCycleErrorDown = Math.Abs(down3);
                        }
                        else
                        {
                            maxCycleErrorDown = Math.Abs(down2);
                        }
                    }
                    else
                    {
                        if (Math.Abs(down1) < Math.Abs(down3))
                        {
                            maxCycleErrorDown = Math.Abs(down3);
                        }
                        else
                        {
                            maxCycleErrorDown = Math.Abs(down1);
                        }
                    }
                }
            }
            // The larger of the up and down spreads is returned through decimal.ToString without
            // rounding, so its digits follow the scale of the input readings.
            decimal maxCycleError1 = 0;
            if (Math.Abs(maxCycleErrorUp) < Math.Abs(maxCycleErrorDown))
            {
                maxCycleError1 = Math.Abs(maxCycleErrorDown);
            }
            else
            {
                maxCycleError1 = Math.Abs(maxCycleErrorUp);
            }
            return maxCycleError1.ToString();
        }
        #endregion

        #region"精度计算相关方法集"
        public static string CalculateStandardValue(string accuracy, double downRangeDouble, double upRangeDouble, int dataLength, int doubles)
        {
            double stValue = double.MinValue;
            double doubleAccuracy = double.MinValue;
            // If accuracy fails to parse, TryParse sets the value to 0, so the tolerance comes out
            // as zero instead of an error marker.
            double.TryParse(accuracy, out doubleAccuracy);
            // The tolerance is the span times the accuracy percentage: range 0..1.6 with accuracy
            // "0.25" gives 1.6 × 0.25 / 100 = 0.004.
            stValue = (upRangeDouble - downRangeDouble) * doubleAccuracy / 100;
            stValue = CommonMethod.CaculateRound(stValue, doubles);
            return CommonMethod.StringFormat(stValue, doubles);
        }
        public static string CalculateStandardValue(string accuracy, string downRangeNativeString, string upRangeNativeString, int dataLength, int doubles)
        {
            // The range texts are parsed with double.Parse, so unlike accuracy, bad range text
            // throws.
            double downRange = double.Parse(downRangeNativeString);
            double upRange = double.Parse(upRangeNativeString);
            string stValue = CalculateStandardValue(accuracy, downRange, upRange, dataLength, doubles);
            return stValue;

        }

        public static List<string> CaculateReadingErrorList(int pointNum, List<string> upRangeList, List<string> downRangeList, List<double> pointList, int dataLength, int doubles)
        {
            List<string> returnList = new List<string>();
            // If any list is null or any count differs from pointNum, every point gets "-------"
            // instead of a partial calculation. A pointNum of zero or less gives an empty list.
            if (upRangeList == null || downRangeList == null || pointList == null || pointNum != upRangeList.Count || pointNum != downRangeList.Count || pointNum != pointList.Count)
            {
                for (int i = 0; i < pointNum; i++)
                {
                    returnList.Add("-------");
                }
                return returnList;
            }
            for (int i = 0; i < pointNum; i++)
            {
                // Each index is passed to CalculateReadingError with the up-list entry in its
                // first reading slot and the down-list entry in its second. Since the larger
                // absolute error wins, this order only matters on an exact tie.
                string tmp = CalculateReadingError(upRangeList[i], downRangeList[i], pointList[i], dataLength, doubles);
                returnList.Add(tmp);
            }
            return returnList;

        }

        public static List<string> CaculateBackhaulErrorList(int pointNum, List<string> upRangeList, List<string> downRangeList, int length, int points)
        {
            List<string> returnList = new List<string>();
            // The same all-or-nothing check as for reading errors applies, but no point list is
            // needed, because hysteresis uses only the two readings.
            if ((upRangeList == null) || (downRangeList == null) || (pointNum != upRangeList.Count) || (pointNum != downRangeList.Count))
            {
                for (int i = 0; i < pointNum; i++)
                {
                    returnList.Add("-------");
                }
                return returnList;
            }
            for (int i = 0; i < pointNum; i++)
            {
                string tmp = ConST811Method.CalculateBackhaulError(upRangeList[i], downRangeList[i], length, points);
                returnList.Add(tmp);
            }
            return returnList;

        }
        #endregion
        #region"显示相关相关方法集"
        public static string FloatToString(float data)
        {
            // Going through decimal avoids exponent notation: 1E-05f prints as 0.00001. A float
            // beyond decimal's range, or NaN or infinity, makes the cast throw OverflowException.
            return ((decimal)data).ToString();
        }
        /// <summary>
        /// 将用","分隔的汉语格式的字符串中的数据转换为List<string>
        /// 当需要转换的点大于可转换的点，将最后的不能转换的点填充为上一个点的值
        /// </summary>
        public static List<string> GetZHCNListFromZHCNString(int points, string valueZHCNString)
        {
            List<string> returnList = new List<string>();
            if (points < 2)
            {
                return returnList;
            }
            // The result has exactly points entries and the text is left unconverted. Fewer than
            // two points gives an empty list, and a null string throws at Split.
            string[] rangeValue_vector = valueZHCNString.Split(',');
            for (int i = 0; i < points; i++)
            {
                string tmp = CommonMethod.GetZHCNStringValue(rangeValue_vector, i);//汉语格式字符串
                returnList.Add(tmp);
            }
            return returnList;

        }
        /// <summary>
        /// 将List<string>中的数据转换为List<string>本地格式的字符串
        /// </summary>
        public static List<string> ConvertToNativeListFromZHCNArray(List<string> valueZHCNList, int doubles)
        {
            List<string> returnList = new List<string>();
            if (valueZHCNList == null || valueZHCNList.Count == 0)
            {
                return returnList;
            }
            for (int i = 0; i < valueZHCNList.Count; i++)
            {
                // Each entry goes through ConvertToNativeStringFromZHCN with doubles decimal
                // places, so every entry in the result uses the same precision.
                string tmp = CommonMethod.ConvertToNativeStringFromZHCN(valueZHCNList[i], doubles);//本地格式字符串
                returnList.Add(tmp);
            }
            return returnList;

        }

        /// <summary>
        /// 得到汉语数值的位数
        /// </summary>
        public static int GetZHCNDataDoubles(List<string> valueZHCNList)
        {
            int doubles = 0;
            if (valueZHCNList == null || valueZHCNList.Count == 0)
            {
                return doubles;
            }
            foreach (string value in valueZHCNList)
            {
                if (value.Contains("."))
                {
                    // The count is the number of characters after the last '.', so ["1.5",
                    // "2.125", "3"] gives 3. Entries without a '.' count as 0.
                    int temp = value.Length - value.LastIndexOf(".") - 1;
                    if (temp > doubles)
                    {
                        doubles = temp;
                    }
                }
            }
            return doubles;

        }


        /// <summary>
        /// 得到数值的小数位数
        /// </summary>
        /// <param name="valueList">值列表</param>
        /// <param name="numberDecimalSeparator">小数点符号</param>
        public static int GetDataDoubles(List<string> valueList, string numberDecimalSeparator)
        {
            int doubles = 0;
            // An empty separator returns 0 at once, which also keeps Contains from matching every
            // value.
            if ((valueList == null) || (valueList.Count == 0) || string.IsNullOrEmpty(numberDecimalSeparator))
            {
                return doubles;
            }
            foreach (string value in valueList)
            {
                if (value.Contains(numberDecimalSeparator))
                {
                    int temp = value.Length - value.LastIndexOf(numberDecimalSeparator) - 1;
                    if (temp > doubles)
                    {
                        doubles = temp;
                    }
                }
            }
            return doubles;
        }
        /// <summary>
        /// 计算数字位数
        /// </summary>
        public static int GetDataDigits(string data)
        {
            int maxPoints = 15;
            int doubles = 0;
            for (int i = 0; i < maxPoints; i++)
            {
                // The value is parsed once per format and reprinted with F0 through F14 in the
                // current culture; the first exact match to the input wins. For "2.50", F0 and F1
                // do not reproduce the text but F2 does, so the result is 2. Text that no format
                // reproduces, such as a value with a leading plus sign, gives 15, and unparsable
                // text makes double.Parse throw.
                if (double.Parse(data).ToString(string.Format("F{0}", i)) == data)
                {
                    doubles = i;
                    break;
                }
                else if (i == maxPoints - 1)
                {
                    doubles = maxPoints;
                }
            }
            return doubles;
        }
        public static string IsValid(float value, string format)
        {
            string returnString = string.Empty;
            // Any value from -255.1 to -254.9, exclusive, becomes "-----", the same marker
            // CalculateMaxSwitchError filters out. All other values are formatted with the given
            // format string.
            if ((value == -255) || (value > -255.1 && value < -254.9))
            {
                returnString = "-----";
            }
            else
            {
                returnString = value.ToString(format);
            }
            return returnString;
        }
        /// <summary>
        /// 计算小数位数
        /// </summary>
        public static int ValueDecimal(float value)
        {
            string separatorString = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;//系统数字类型识别符
            int index = 0;
            // The digits after the current culture's decimal separator in the float's default text
            // are counted: 1.25f gives 2. Text without a separator, including exponent forms such
            // as 1E-05, gives 0.
            int decimaCount = value.ToString().IndexOf(separatorString);
            if (!(decimaCount == -1))
            {
                index = value.ToString().Length - decimaCount - 1;
            }
            return index;

        }

        #endregion

    }

}
