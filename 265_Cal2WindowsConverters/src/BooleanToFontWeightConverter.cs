using System;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Windows.Converters
{
	/// <summary>
	/// Converts <see cref="bool"/> to <see cref="FontWeight"/>.
	/// <list type="table">
	///		<listheader>
	///			<term>Convert()</term>
	///			<description>✔ True: <see cref="FontWeights.Bold"/>   ✔ False: <see cref="FontWeights.Normal"/></description>
	///		</listheader>
	///		<listheader>
	///			<term>ConvertBack()</term>
	///			<description>✔ True: Bold   ✔ False: N/A</description>
	///		</listheader>
	/// </list></summary>
	public class BooleanToFontWeightConverter : IValueConverter
	{
		/// <inheritdoc/>
		/// <returns>
		/// <list type="bullet">
		///		<item><description><see cref="FontWeights.Bold"/> if <see langword="true"/>;</description></item>
		///		<item><description><see cref="FontWeights.Normal"/> if <see langword="false"/>.</description></item>
		/// </list></returns>
		public object Convert(object value, Type? targetType, object parameter, System.Globalization.CultureInfo? culture)
		{
			// Anything that is not a boolean true, including null, a boxed false or another type,
			// falls through to Normal.
			if (value is bool isBoldable && isBoldable)
			{
				return FontWeights.Bold;
			}
			return FontWeights.Normal;
		}
		/// <inheritdoc/>
		/// <returns>
		/// <list type="bullet">
		///		<item><description><see langword="true"/> if <see cref="FontWeights.Bold"/>;</description></item>
		///		<item><description><see langword="false"/> otherwise.</description></item>
		/// </list></returns>
		public object ConvertBack(object value, Type? targetType, object parameter, System.Globalization.CultureInfo? culture) => bind(value);

		/// <summary>
		/// Only an exact Bold maps back to true; SemiBold, ExtraBold and any value that is not a
		/// FontWeight all give false.
		/// </summary>
		private static bool bind(object? value) => value is FontWeight fontWeight && fontWeight == FontWeights.Bold;
	}
}
