/*
 * Holds a number as text in ValueZHCNString and exposes it as a double through ValueDouble, which
 * parses the text again on every read.
 */
using System.Globalization;

namespace Telveria.FW.Common
{
    public class NumericValue
    {
        private string valueZHCNString;

        private double valueDouble;

        public string ValueZHCNString
        {
            get
            {
                return valueZHCNString;
            }
            set
            {
                valueZHCNString = value;
            }
        }

        public double ValueDouble
        {
            get
            {
                double value = 0;
                // NumberStyles.Any with the invariant culture reads "1,234.5" as 1234.5; null or
                // unparseable text gives 0, and valueDouble only keeps the last result.
                if (double.TryParse(valueZHCNString, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                {
                    valueDouble = value;
                }
                else
                {
                    valueDouble = 0;
                }

                return valueDouble;
            }
        }
    }
}
