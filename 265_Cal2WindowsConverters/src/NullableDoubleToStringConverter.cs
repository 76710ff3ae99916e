using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Windows.Converters
{
	/// <summary>
	/// Converts <see cref="double"/> or <see cref="Nullable{Double}"/> to localised <see cref="string"/>.
	/// <list type="table">
	///		<listheader>
	///			<term>Convert()</term>
	///			<description>✔ Value   ✔ null, NaN, string.Empty</description>
	///		</listheader>
	///		<listheader>
	///			<term>ConvertBack()</term>
	///			<description>✔ Value   ✔ null</description>
	///		</listheader>
	/// </list>
	/// </summary>
	[ValueConversion(typeof(double?), typeof(string))]
	public class NullableDoubleToStringConverter : IValueConverter
	{
		/// <inheritdoc/>
		/// <returns>
		/// <list type="bullet">
		///		<item><description>Actual value if there is any;</description></item>
		///		<item><description><see cref="string.Empty"/> otherwise.</description></item>
		/// </list></returns>
		public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
		{
			// UnsetValue arrives before the binding resolves; showing empty text avoids printing
			// it.
			if (value == null || value == DependencyProperty.UnsetValue)
			{
				return string.Empty;
			}
			else if (value is double doubleValue)
			{
				// NaN shows as empty text, so a cleared field and a NaN value look the same.
				return double.IsNaN(doubleValue) ? string.Empty : doubleValue.ToString(culture);
			}

			var nullableDoubleValue = value as double?;
			return nullableDoubleValue == null || double.IsNaN(nullableDoubleValue.Value) ? string.Empty : (nullableDoubleValue).Value.ToString(culture);
		}
		/// <inheritdoc/>
		/// <returns>
		/// <list type="bullet">
		///		<item><description>Parsed value if it's a valid <see cref="double"/>;</description></item>
		///		<item><description><see langword="null"/> if it's an empty <see cref="string"/>;</description></item>
		///		<item><description><see cref="Binding.DoNothing"/> otherwise.</description></item>
		/// </list></returns>
		public object? ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
		{
			if (value == null || value == DependencyProperty.UnsetValue)
			{
				return null;
			}

			var numericValue = value.ToString();
			// Blank or whitespace-only text clears the source to null rather than reading as zero.
			if (string.IsNullOrWhiteSpace(numericValue))
			{
				return null;
			}

			// NumberStyles.Any accepts thousands separators, currency symbols and exponents in the
			// binding culture, so "1.234,5" parses to 1234.5 under a comma-decimal culture.
			if (double.TryParse(numericValue, NumberStyles.Any, culture, out double result))
			{
				return result;
			}

			// Text that does not parse leaves the source value unchanged instead of clearing it.
			return Binding.DoNothing;
		}
	}
}
