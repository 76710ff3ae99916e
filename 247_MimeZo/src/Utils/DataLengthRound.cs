using System;

namespace MimeZo.Utils
{
	/// <summary>
	/// 数值按照指定长度智能四舍五入
	/// </summary>
	public class DataLengthRound
	{
		/// <summary>
		/// 指定的舍入数据长度内部划分上限
		/// </summary>
		private static readonly double[] _roundLimit = new double[]{10,100,1000, 10000,100000,1000000,
			10000000,100000000,1000000000};

		/// <summary>
		/// 按照指定长度舍入计算
		/// </summary>
		/// <param name="value"></param>
		/// <param name="length">保留的数据长度</param>
		/// <returns></returns>
		public static double Round(double value, int length)
		{
			if (length <= 0) return value;
			//计算要舍入的小数位数
			var digits = GetDigits(value, length);
			//根据小数位数进行直接舍入
			return Math.Round(value, digits);
		}

		/// <summary>
		/// 按照指定长度舍入计算，并返回舍入的字串
		/// </summary>
		/// <param name="value"></param>
		/// <param name="length">保留的数据长度</param>
		/// <returns></returns>
		public static string RoundToString(double value, int length)
		{
			if (length <= 0) return value.ToString();
			//计算要舍入的小数位数
			var digits = GetDigits(value, length);
			//根据小数位数进行直接舍入
			return Math.Round(value, digits).ToString("F" + digits.ToString());
		}

		/// <summary>
		/// 获取指定长度要保留的小数位数
		/// </summary>
		/// <param name="value"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static int GetDigits(double value, int length)
		{
			// length is the total count of kept digits. For 123.456 with length 5, the value is
			// below 1000 at index 2, giving 3 integer digits, so 2 decimals and 123.46. Any value
			// below 10 counts as one integer digit, so 0.0012 with length 3 keeps 2 decimals and
			// gives 0.00. Values of 1e9 or more keep 0 decimals.
			int digits = -1;
			//先求取原值的绝对值
			var absValue = Math.Abs(value);
			//根据不同的数值大小，获得整数部分的数据长度
			for (int index = 0; index < _roundLimit.Length; index++)
			{
				if (absValue < _roundLimit[index])
				{
					digits = index + 1;
					break;
				}
			}
			//根据整数部分的位数，算出指定长度能保留的小数位数
			if (digits < 0) digits = 0;
			else digits = length - digits;
			//不能是负数
			if (digits < 0) digits = 0;
			return digits;
		}

		/// <summary>
		/// 获取指定长度要保留的小数位数
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static int GetDigits(double value)
		{
			//先求取原值的绝对值
			var absValue = Math.Abs(value);
			// Zero returns early because multiplying it never reaches 1. For example 0.0045 gives
			// 3.
			if (absValue == 0 || double.IsNaN(absValue)) return 0;
			int digits = 0;
			while (true)
			{
				if (absValue >= 1)
				{
					break;
				}
				digits++;
				absValue *= 10;
			}
			return digits;
		}

		/// <summary>
		/// 获取位分辨率
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		public static double GetResolution(int length)
		{
			// A negative length gives 1. GetResolution(3) gives 0.001.
			if (length < 0) return 1;
			return Math.Pow(10, -length);
		}
	}
}
