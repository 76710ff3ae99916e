/*
 * Rounds numbers and prints them for display in three ways: through decimal.Round, whose midpoints
 * go to the even neighbour; through the "F" numeric format of a double, in the methods ending in
 * 45; and by snapping a value to the nearest multiple of a resolution times a factor. Most string
 * and nullable overloads trim and convert their input, then delegate to a numeric overload, with
 * blank input giving 0 or empty text. Most methods catch exceptions and fall back to the unrounded
 * value, the input text or an empty string. Deviation variants prefix a plus sign to positive
 * non-zero text.
 */
using System;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Base.Rounds
{
  /// <summary>
  /// 提供待格式字符串小数位及格式保留小数位格式化
  /// </summary>
  public static class DecimalDigitsRound
  {
    /// <summary>
    /// 格式化 decimal 数值
    /// </summary>
    /// <param name="gValue">数值</param>
    /// <param name="gDigits">格式化位数（小数点后保留位数），当位数</param>
    /// <returns></returns>
    public static decimal RoundDecimal(decimal gValue, int gDigits)
    {
      // The input comes back unchanged when rounding throws; decimal.Round throws above 28 places,
      // so RoundDecimal(1.5m, 30) gives 1.5.
      decimal result = gValue;
      try
      {
        // A negative digit count rounds to the left of the decimal point: -3 scales 20157138 down
        // to 20157.138, rounds to a whole number (20157), then scales back up by 1000 to 20157000.
        if (gDigits < 0)
        {
          gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));                      // For 20157138将数值转化成 20157.138
          // No decimal is kept in the scaled value, so with -3 the digits below the thousands
          // place are rounded away.
          gValue = decimal.Round(gValue, 0);
          // Because the whole-number rounding is banker's, 1250 with -2 becomes 12.5, then 12,
          // then 1200, while 1350 becomes 13.5, then 14, then 1400.
          result = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
        }
        else
        {
          // Midpoints go to the even neighbour: 2.345m with 2 digits gives 2.34, but 2.355m gives
          // 2.36.
          result = decimal.Round(gValue, gDigits);
        }
      }
      catch
      {
        result = gValue;
      }

      return result;
    }

    /// <summary>
    /// 将小数数值转换成指定精度数值
    /// </summary>
    /// <param name="gValue">待格式小数数值</param>
    /// <param name="gDigits">格式保留小数位数</param>
    /// <returns>格式化后数值</returns>
    public static decimal RoundDecimal(double gValue, int gDigits)
    {
      decimal result;
      try
      {
        // Convert.ToDecimal keeps at most 15 significant digits of the double, so noise such as
        // 0.30000000000000004 arrives here as 0.3 before rounding.
        result = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
      }
      catch
      {
        result = Convert.ToDecimal(gValue);
      }

      return result;
    }

    public static decimal RoundDecimal(string gValue, int gDigits)
    {
      decimal result = 0;
      // Blank or whitespace-only text yields 0 without rounding; gValue must not be null, since
      // Trim is called on it before the try block.
      if (gValue.Trim() == "")
      {
        return result;
      }

      try
      {
        // Convert.ToDecimal parses the text with the current culture's number format.
        result = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
      }
      catch
      {
        result = Convert.ToDecimal(gValue);
      }

      return result;
    }

    public static decimal RoundDecimal(string gValue, string gDigits)
    {
      decimal result = 0;
      if (gValue.Trim() == "")
      {
        return result;
      }

      if (gDigits.Trim() == "")
      {
        // A blank digit count means zero places, so "2.5" with "" rounds to 2 under banker's
        // rounding.
        gDigits = "0";
      }
      try
      {
        result = RoundDecimal(Convert.ToDecimal(gValue), Convert.ToInt32(gDigits));
      }
      catch
      {
        result = Convert.ToDecimal(gValue);
      }

      return result;
    }

    public static double RoundDouble(this double? gValue, int gDigits)
    {

      // Extension on double?: null becomes NaN and NaN is returned as is, so optional readings can
      // be passed straight in.
      if (gValue == null)
        return double.NaN;

      if (double.IsNaN(gValue.Value))
        return gValue.Value;

      double result = gValue.Value;

      try
      {
        // Infinities and magnitudes beyond decimal range make Convert.ToDecimal throw, and the
        // catch then returns the original double unrounded.
        result = Convert.ToDouble(RoundDecimal(Convert.ToDecimal(gValue), gDigits));
      }
      catch
      {
        result = gValue.Value;
      }

      return result;
    }

    public static double RoundDouble(string gValue, int gDigits)
    {
      double Value = 0;
      try
      {
        if (gValue.Trim().Equals(""))
        {
          return Value;
        }

        // The converted value goes through the nullable-double overload, so a NaN result passes
        // through unrounded.
        Value = DataConverter.ToDouble(gValue);
        Value = RoundDouble(Value, gDigits);
      }
      catch
      {
        Value = DataConverter.ToDouble(gValue);
      }
      return Value;
    }

    public static double RoundDouble(string gValue, string gDigits)
    {
      double Value = 0;
      try
      {
        if (gValue.Trim().Equals(""))
        {
          return Value;
        }

        if (gDigits.Trim().Equals(""))
        {
          gDigits = "0";
        }

        // int.Parse rejects a digit count that is not a plain integer, such as "2.0"; the catch
        // then returns the converted value without rounding.
        int digits = int.Parse(gDigits);
        Value = DataConverter.ToDouble(gValue);
        Value = RoundDouble(Value, digits);
      }
      catch
      {
        Value = DataConverter.ToDouble(gValue);
      }
      return Value;
    }

    public static string Round(decimal gValue, int gDigits)
    {
      string Value = "";
      try
      {
        if (gDigits < 0)
        {
          gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
          gValue = decimal.Round(gValue, 0);
          gValue *= Convert.ToDecimal(Math.Pow(10, gDigits * -1));
          // The scaled-back value is printed with "F0", so 1350m with -2 gives "1400" with no
          // decimal part.
          Value = gValue.ToString("F0");
        }
        else
        {
          gValue = decimal.Round(gValue, gDigits);
          // "F" plus the digit count pads with trailing zeros, so 1.5m with 3 digits prints
          // "1.500"; the text uses the current culture's decimal separator.
          Value = gValue.ToString("F" + gDigits.ToString());
        }
      }
      catch
      {
        // A failure yields an empty string rather than an exception, which shows as a blank
        // display value.
        Value = "";
      }
      return Value;
    }

    public static string Round(double gValue, int gDigits)
    {
      string Value = "";
      // NaN prints as an empty string instead of the culture's NaN symbol.
      if (double.IsNaN(gValue))
        return Value;

      try
      {
        // Going through decimal rounds the double at 15 significant digits first and then by
        // banker's rounding, so 12.345 with 2 digits prints "12.34".
        Value = Round(Convert.ToDecimal(gValue), gDigits);
      }
      catch
      {
        Value = "";
      }
      return Value;
    }

    public static string RoundWithSymbol(double gValue, int gDigits)
    {
      string Value = "";
      if (double.IsNaN(gValue))
        return Value;

      try
      {
        Value = Round(Convert.ToDecimal(gValue), gDigits);

        // A plus sign is added only when the source is positive and the printed text is not zero
        // at this precision: 0.006 with 2 digits gives "+0.01", 0.004 gives an unsigned "0.00",
        // and negatives keep their own minus.
        if (Value != 0.ToString("F" + gDigits.ToString()) && gValue > 0) Value = "+" + Value;
      }
      catch
      {
        Value = "";
      }
      return Value;
    }

    public static string Round(string gValue, int gDigits)
    {
      string Value = "";
      if (gValue.Trim() == "")
      {
        return Value;
      }

      try
      {
        double gVal = DataConverter.ToDouble(gValue);
        Value = Round(gVal, gDigits);
      }
      catch
      {
        // On failure the original text is returned, not an empty string, so unparsable input is
        // displayed as typed.
        Value = gValue;
      }
      return Value;
    }

    public static string Round(string gValue, string gDigits)
    {
      string Value = "";
      if (gValue.Trim() == "")
      {
        return Value;
      }

      if (gDigits.Trim() == "")
      {
        // An empty digit count is treated as 0 decimal places, as in the other overloads that take
        // the digit count as text.
        gDigits = "0";
      }

      try
      {
        int digits = int.Parse(gDigits);
        double gVal = DataConverter.ToDouble(gValue);
        Value = Round(gVal, digits);
      }
      catch
      {
        Value = gValue;
      }
      return Value;
    }

    /// <summary>
    /// Double四舍五入
    /// </summary>
    /// <param name="gValue"></param>
    /// <param name="gDigits"></param>
    /// <returns></returns>
    public static double RoundDouble45(double gValue, int gDigits)
    {
      double Value = gValue;
      try
      {
        string strValue = "";
        if (gDigits < 0)
        {
          // With -2, 1234.0 is scaled to 12.34, printed "F0" as "12", parsed back and scaled to
          // 1200.
          gValue *= Math.Pow(10, gDigits);
          strValue = gValue.ToString("F0");
          gValue = DataConverter.ToDouble(strValue);
          Value = gValue * Math.Pow(10, gDigits * -1);
        }
        else
        {
          // Rounding happens by printing the double with the "F" format and parsing the text back,
          // so midpoints follow the numeric format's rounding rather than decimal.Round's banker's
          // rounding.
          strValue = gValue.ToString("F" + gDigits.ToString());
          Value = DataConverter.ToDouble(strValue);
        }
      }
      catch
      {
        Value = gValue;
      }
      return Value;
    }

    /// <summary>
    /// Double四舍五入
    /// </summary>
    /// <param name="gValue"></param>
    /// <param name="gDigits"></param>
    /// <returns></returns>
    public static double RoundDouble45(string gValue, int gDigits)
    {
      double Value = 0;
      try
      {
        // Blank text returns 0; a later failure falls back to the converted but unrounded value.
        if (gValue.Trim().Equals(""))
        {
          return Value;
        }

        Value = DataConverter.ToDouble(gValue);
        Value = RoundDouble45(Value, gDigits);
      }
      catch
      {
        Value = DataConverter.ToDouble(gValue);
      }
      return Value;
    }

    /// <summary>
    /// Double四舍五入
    /// </summary>
    /// <param name="gValue"></param>
    /// <param name="gDigits"></param>
    /// <returns></returns>
    public static double RoundDouble45(string gValue, string gDigits)
    {
      double Value = 0;
      try
      {
        if (gValue.Trim().Equals(""))
        {
          return Value;
        }

        if (gDigits.Trim().Equals(""))
        {
          gDigits = "0";
        }

        // A digit count that int.Parse rejects sends control to the catch, which returns the value
        // without rounding.
        int digits = int.Parse(gDigits);
        Value = DataConverter.ToDouble(gValue);
        Value = RoundDouble45(Value, digits);
      }
      catch
      {
        Value = DataConverter.ToDouble(gValue);
      }
      return Value;
    }

    /// <summary>
    /// Double四舍五入A
    /// </summary>
    /// <param name="gValue"></param>
    /// <param name="gDigits"></param>
    /// <returns></returns>
    public static string Round45(double? gValue, int gDigits)
    {
      string Value = "";

      // Null or NaN gives an empty string, so a missing reading shows as blank.
      if (gValue == null)
        return Value;

      if (double.IsNaN(gValue.Value))
        return Value;

      try
      {
        if (gDigits < 0)
        {
          // Scales down, rounds through "F0" text and scales back: 56789 with -3 becomes 56.789,
          // then "57", then 57000, printed "57000".
          gValue *= Math.Pow(10, gDigits);
          gValue = DataConverter.ToDouble(gValue.Value.ToString("F0"));
          gValue *= Math.Pow(10, gDigits * -1);
          Value = gValue.Value.ToString("F0");
        }
        else
        {
          // Non-negative digits are formatted straight from the double with trailing zeros, so 2.5
          // with 2 digits prints "2.50".
          Value = gValue.Value.ToString("F" + gDigits.ToString());
        }
      }
      catch
      {
        Value = "";
      }
      return Value;
    }

    public static string RoundDeviation45(double gValue, int gDigits)
    {
      string Value = "";
      if (double.IsNaN(gValue))
        return Value;
      try
      {
        if (gDigits < 0)
        {
          gValue *= Math.Pow(10, gDigits);
          gValue = DataConverter.ToDouble(gValue.ToString("F0"));
          gValue *= Math.Pow(10, gDigits * -1);
          Value = gValue.ToString("F0");
        }
        else
        {
          Value = gValue.ToString("F" + gDigits.ToString());
        }

        // As in RoundWithSymbol, a positive value whose text is not zero gets a plus sign: 0.3
        // with 0 digits prints "0", but 0.6 prints "+1".
        if (Value != 0.ToString("F" + gDigits.ToString()) && gValue > 0) Value = "+" + Value;
      }
      catch
      {
        Value = "";
      }
      return Value;
    }

    /// <summary>
    /// Double四舍五入
    /// </summary>
    /// <param name="gValue"></param>
    /// <param name="gDigits"></param>
    /// <returns></returns>
    public static string Round45(string gValue, int gDigits)
    {
      string Value = "";
      if (gValue.Trim() == "")
      {
        return Value;
      }

      try
      {
        double gVal = DataConverter.ToDouble(gValue);
        Value = Round45(gVal, gDigits);
      }
      catch
      {
        // Failures return the input text unchanged.
        Value = gValue;
      }
      return Value;
    }

    /// <summary>
    /// Double四舍五入
    /// </summary>
    /// <param name="gValue"></param>
    /// <param name="gDigits"></param>
    /// <returns></returns>
    public static string Round45(string gValue, string gDigits)
    {
      string Value = "";
      if (gValue.Trim() == "")
      {
        return Value;
      }

      if (gDigits.Trim() == "")
      {
        gDigits = "0";
      }

      try
      {
        int digits = int.Parse(gDigits);
        double gVal = DataConverter.ToDouble(gValue);
        Value = Round45(gVal, digits);
      }
      catch
      {
        Value = gValue;
      }
      return Value;
    }


    /// <summary>
    /// 数据精度
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static int GetDataDigits(double data)
    {
      // Finds the fewest decimal places, from 0 to 14, whose "F" text parses back to exactly the
      // same double: 2.5 fails at 0 places and matches at 1, so the result is 1.
      int limitDigits = 15;
      int currentDigits = 0;
      for (int i = 0; i < limitDigits; i++)
      {
        if (double.Parse(data.ToString(string.Format("F{0}", i))) == data)
        {
          currentDigits = i;
          break;
        }
        else if (i == limitDigits - 1)
        {
          // When no count up to 14 reproduces the value, 15 is returned; NaN ends here, since a
          // parsed NaN never equals data.
          currentDigits = limitDigits;
        }
      }
      return currentDigits;
    }


    //===========================================================
    /// <summary>
    /// 获取数据格式化后的值
    /// </summary>
    /// <param name="gSourceData">源数据</param>
    /// <param name="gFormatData">格式化数值</param>
    /// <param name="gMPL">修约系数</param>
    /// <returns>格式化后的数值</returns>
    public static string RoundDataByResolution(double gSourceData, double gFormatData, double gMPL)
    {
      // Snaps the source to the nearest multiple of step = resolution × MPL and prints it with the
      // step's decimal places: 12.37 with resolution 0.05 and MPL 1 gives 12.37 / 0.05 = 247.4,
      // rounded to 247, times 0.05, printed "12.35".
      string resultData = "";
      try
      {
        if (double.IsNaN(gSourceData))
        {
          // A NaN source yields empty text, while a NaN resolution returns the source printed
          // unrounded.
          resultData = "";
          return resultData;
        }
        if (double.IsNaN(gFormatData))
        {
          resultData = gSourceData.ToString();
          return resultData;
        }
        // The explicit double-to-decimal casts throw OverflowException for infinities or values
        // beyond decimal range, which the catch turns into an empty string.
        decimal sourceData = (decimal)gSourceData;
        decimal formatData = (decimal)gFormatData;
        decimal MPL = Convert.ToDecimal(gMPL);
        // A zero or negative factor gives empty text.
        if (MPL <= 0)
        {
          resultData = "";
          return resultData;
        }

        //正负号标志
        int isNegativeFlag = 1;
        if (sourceData < 0)
        {
          isNegativeFlag = -1;
        }

        //格式化为倍数比较小数
        formatData = formatData * MPL;

        bool isInteger = false;
        decimal forBackIncremental = decimal.One;
        // A positive whole-number step is divided by 10 raised to its digit count so it falls
        // below 1: with step 5 and source 1234, both are divided by 10, giving 0.5 and 123.4, and
        // the result is multiplied back by 10 at the end.
        if (formatData > 0 && decimal.Truncate(formatData) == formatData)
        {
          isInteger = true;
          int digits = Decimal.Truncate(formatData).ToString("F0").Length;
          forBackIncremental = System.Convert.ToDecimal(Math.Pow(10, System.Convert.ToDouble(digits)));
          sourceData = sourceData / forBackIncremental;
          formatData = formatData / forBackIncremental;

        }

        //求小数点位数
        int toRound = 0;
        decimal tempCompare = formatData;
        // Counts the step's decimal places by multiplying by 10 until no fraction is left: 0.05
        // becomes 0.5, then 5, giving 2. A zero step skips the loop, and the division below then
        // throws, giving empty text.
        while (decimal.Truncate(tempCompare) - tempCompare < 0)
        {
          tempCompare *= 10;
          toRound++;
        }

        //获取因子
        sourceData = sourceData / formatData;
        //获取整数n倍
        sourceData = Math.Round(sourceData, 0);
        // Math.Round on a decimal uses banker's rounding, so an exact midpoint such as 12.375 with
        // step 0.05 (247.5) goes to 248 and prints "12.40".
        sourceData = decimal.Truncate(sourceData) * formatData;
        if (!isInteger)
        {
          resultData = sourceData.ToString("F" + toRound.ToString());
        }
        else
        {
          // Completing the integer example: 123.4 / 0.5 = 246.8 rounds to 247, times 0.5 is 123.5,
          // times 10 is 1235, printed "1235".
          sourceData = sourceData * forBackIncremental;
          resultData = sourceData.ToString("F0");
        }
        isNegativeFlag = isNegativeFlag + 1;
      }
      catch
      {
        resultData = "";
      }
      return resultData;
    }


    /// <summary>
    /// Snaps exactly as RoundDataByResolution does, then marks positive results with a plus sign.
    /// </summary>
    public static string RoundDeviationByResolution(double gSourceData, double gFormatData, double gMPL)
    {
      string resultData = "";
      try
      {
        if (double.IsNaN(gSourceData))
        {
          resultData = "";
          return resultData;
        }
        if (double.IsNaN(gFormatData))
        {
          resultData = gSourceData.ToString();
          return resultData;
        }

        decimal sourceData = (decimal)gSourceData;
        decimal formatData = (decimal)gFormatData;

        decimal MPL = Convert.ToDecimal(gMPL);
        if (MPL <= 0)
        {
          resultData = "";
          return resultData;
        }

        //正负号标志
        int isNegativeFlag = 0;
        //0 为 符号位
        if (sourceData > 0)
        {
          isNegativeFlag = 1;
        }
        else if (sourceData < 0)
        {
          isNegativeFlag = -1;
        }

        //格式化为倍数比较小数
        formatData = formatData * MPL;

        bool isInteger = false;
        decimal forBackIncremental = decimal.One;
        if (formatData > 0 && decimal.Truncate(formatData) == formatData)
        {
          isInteger = true;
          int digits = Decimal.Truncate(formatData).ToString("F0").Length;
          forBackIncremental = System.Convert.ToDecimal(Math.Pow(10, System.Convert.ToDouble(digits)));
          sourceData = sourceData / forBackIncremental;
          formatData = formatData / forBackIncremental;

        }

        //求小数点位数
        int toRound = 0;
        decimal tempCompare = formatData;
        while (decimal.Truncate(tempCompare) - tempCompare < 0)
        {
          tempCompare *= 10;
          toRound++;
        }

        //获取因子
        sourceData = sourceData / formatData;
        //获取整数n倍
        sourceData = Math.Round(sourceData, 0);
        sourceData = decimal.Truncate(sourceData) * formatData;
        if (!isInteger)
        {
          resultData = sourceData.ToString("F" + toRound.ToString());
        }
        else
        {
          sourceData = sourceData * forBackIncremental;
          resultData = sourceData.ToString("F0");
        }

        //第三步：添加符号标志
        string zeroText = isInteger ? 0.ToString("F0") : 0.ToString("F" + toRound.ToString());
        // The sign comes from the source before rounding, and zero text has the result's precision
        // ("0" for a whole-number step, "0.00" for step 0.05), so a positive 0.01 with step 0.05
        // prints an unsigned "0.00".
        if (resultData != zeroText && isNegativeFlag == 1) resultData = "+" + resultData;
      }
      catch
      {
        resultData = "";
      }
      return resultData;
    }

    /// <summary>
    /// 获取数据格式化后的值
    /// </summary>
    /// <param name="gSourceData">源数据</param>
    /// <param name="gFormatData">格式化数值</param>
    /// <param name="gMPL">修约系数</param>
    /// <returns>格式化后的数值</returns>
    public static double RoundDoubleDataByResolution(double? gSourceData, double? gFormatData, double gMPL)
    {
      double resultData = Double.NaN;
      try
      {
        // Returns a double: a null source or resolution gives NaN, a NaN source comes back as NaN,
        // and a NaN resolution, a non-positive MPL or a failure returns the source unrounded.
        if (gSourceData == null)
        {
          return Double.NaN;
        }

        if (gFormatData == null)
        {
          return Double.NaN;
        }


        if (double.IsNaN(gSourceData.Value))
        {
          resultData = gSourceData.Value;
          return resultData;
        }
        if (double.IsNaN(gFormatData.Value))
        {
          resultData = gSourceData.Value;
          return resultData;
        }
        decimal sourceData = (decimal)gSourceData.Value;
        decimal formatData = (decimal)gFormatData.Value;
        decimal MPL = Convert.ToDecimal(gMPL);
        if (MPL <= 0)
        {
          resultData = gSourceData.Value;
          return resultData;
        }

        //正负号标志
        int isNegativeFlag = 1;
        if (sourceData < 0)
        {
          isNegativeFlag = -1;
        }

        //格式化为倍数比较小数
        formatData = formatData * MPL;

        bool isInteger = false;
        decimal forBackIncremental = decimal.One;
        if (formatData > 0 && decimal.Truncate(formatData) == formatData)
        {
          isInteger = true;
          int digits = Decimal.Truncate(formatData).ToString("F0").Length;
          forBackIncremental = System.Convert.ToDecimal(Math.Pow(10, System.Convert.ToDouble(digits)));

          sourceData = sourceData / forBackIncremental;
          formatData = formatData / forBackIncremental;
        }

        //求小数点位数
        int toRound = 0;
        decimal tempCompare = formatData;
        while (decimal.Truncate(tempCompare) - tempCompare < 0)
        {
          tempCompare *= 10;
          toRound++;
        }

        //获取因子
        sourceData = sourceData / formatData;
        //获取整数n倍
        sourceData = Math.Round(sourceData, 0);
        sourceData = decimal.Truncate(sourceData) * formatData;
        if (!isInteger)
        {
          // The snapped decimal is converted back to double and rounded to the step's decimal
          // places, so a 0.05 step yields a 2-decimal value such as 12.35.
          resultData = DecimalDigitsRound.RoundDouble(Convert.ToDouble(sourceData), toRound);
        }
        else
        {
          sourceData = sourceData * forBackIncremental;
          // For a whole-number step the restored multiple is rounded to 0 decimals, giving for
          // example 1235.
          resultData = DecimalDigitsRound.RoundDouble(Convert.ToDouble(sourceData), 0);
        }
        isNegativeFlag = isNegativeFlag + 1;
      }
      catch
      {
        resultData = gSourceData.Value;
      }
      return resultData;
    }

    /// <summary>
    /// 获取绑定的值
    /// </summary>
    /// <param name="numericValue"></param>
    /// <param name="roundDigits"></param>
    /// <returns></returns>
    public static string GetBindingValue(double numericValue,int roundDigits)
    {
      // Delegates with no unit and no plus sign.
      return GetBindingValue(numericValue, roundDigits, "", false);
    }

    /// <summary>
    /// 获取绑定的值
    /// </summary>
    /// <param name="numericValue"></param>
    /// <returns></returns>
    public static string GetBindingValue(double numericValue, int roundDigits,string unit)
    {
      return GetBindingValue(numericValue, roundDigits, unit, false);
    }

    /// <summary>
    /// 获取绑定的值
    /// </summary>
    /// <param name="numericValue"></param>
    /// <param name="roundDigits"></param>
    /// <returns></returns>
    public static string GetBindingValue(double numericValue, int roundDigits,string unit, bool symbolRound)
    {
      string strValue = "";
      // NaN gives an empty string with no unit; otherwise the rounded text and the unit are joined
      // directly, so 12.345 with 2 digits and unit "kPa" gives "12.34kPa".
      if (double.IsNaN(numericValue))
        strValue = ""; 
      else
      {
        // symbolRound switches to RoundWithSymbol, which prefixes a plus sign on positive non-zero
        // text.
        if (!symbolRound)
          strValue = DecimalDigitsRound.Round(numericValue, roundDigits) + unit;
        else
          strValue = DecimalDigitsRound.RoundWithSymbol(numericValue, roundDigits) + unit;
      }
      return strValue;
    }

    /// <summary>
    /// 未尾补0
    /// </summary>
    /// <param name="numericValue"></param>
    /// <param name="roundDigits"></param>
    /// <returns></returns>
    public static string TailComplementZeroToCertainDigits(double numericValue, int roundDigits)
    {
      string strValue = "";
      // Only pads: a value with fewer decimals than roundDigits is reprinted with trailing zeros,
      // so 1.5 with 3 gives "1.500", while 1.23456 with 2 has 5 decimals and is printed in full as
      // "1.23456", not rounded.
      int currentDigits = GetDataDigits(numericValue);
      if (currentDigits < roundDigits)
      {
        strValue = GetBindingValue(numericValue, roundDigits);
      }
      else
      {
        // The decimal text never uses exponent notation, so 1e-7 prints as "0.0000001".
        strValue = ((decimal)numericValue).ToString();
      }
      return strValue;
    }
  }

  /// <summary>
  /// double 扩展方法
  /// </summary>
  public static class DoubleExtensions
  {
    /// <summary>
    /// 可空数值转换，为空时返回 NaN
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static double ToDoubleOrNaN(this double? value)
    {
      // GetValueOrDefault returns the value when present and NaN when it is null.
      return value.GetValueOrDefault(double.NaN);
    }
  }
}
