using System;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Windows.Converters
{
	/// <summary>
	/// Converts <see cref="bool"/> to <see cref="FontWeight"/>.
	/// Values in converts are reverted.
	/// <list type="table">
	///		<listheader>
	///			<term>Convert()</term>
	///			<description>✔ True: <see cref="FontWeights.Normal"/>   ✔ False: <see cref="FontWeights.Bold"/></description>
	///		</listheader>
	///		<listheader>
	///			<term>ConvertBack()</term>
	///			<description>✔ True: <see langword="false"/>   ✔ False: <see langword="true"/></description>
	///		</listheader>
	/// </list></summary>
	public class ReverseBooleanToFontWeightConverter : IValueConverter
	{
		/// <inheritdoc/>
		/// <returns>
		/// <list type="bullet">
		///		<item><description><see cref="FontWeights.Normal"/> if <see langword="true"/>;</description></item>
		///		<item><description><see cref="FontWeights.Bold"/> if <see langword="false"/>.</description></item>
		/// </list></returns>
		public object Convert(object value, Type? targetType, object parameter, System.Globalization.CultureInfo? culture)
		{
			// Reversed mapping: only a boxed true yields Normal, so null or a non-boolean value
			// renders Bold.
			if (value is bool isBoldable && isBoldable)
			{
				return FontWeights.Normal;
			}
			return FontWeights.Bold;
		}
		/// <inheritdoc/>
		/// <returns>
		/// <list type="bullet">
		///		<item><description><see langword="true"/> if any other <see cref="FontWeight"/>;</description></item>
		///		<item><description><see langword="false"/> otherwise.</description></item>
		/// </list></returns>
		public object ConvertBack(object value, Type? targetType, object parameter, System.Globalization.CultureInfo? culture) => bind(value);

		/// <summary>
		/// Any weight other than Bold, such as Normal, SemiBold or Black, reads back as true, while
		/// a value that is not a FontWeight reads back as false.
		/// </summary>
		private static bool bind(object? value) => value is FontWeight fontWeight && fontWeight != FontWeights.Bold;
	}
}
