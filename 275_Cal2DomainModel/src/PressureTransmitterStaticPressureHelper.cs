/*
 * Looks up the allowed static pressure difference for a pressure transmitter from a fixed table.
 * The static pressure, expressed in MPa, picks one of five bands up to 40 MPa, and the accuracy
 * class picks the row. In the two lowest bands a span of at most 6 kPa picks the larger of two
 * values. Any combination outside the table can show a warning and returns -1.0.
 */
using System;
using System.Globalization;
using System.Text;

using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 压力变送器管道静压工具类
    /// </summary>
    public class PressureTransmitterStaticPressureHelper
    {
        /// <summary>
        /// 计算当前静压对应的静压差容限值
        /// </summary>
        /// <param name="staticPressure"></param>
        /// <param name="accuracy"></param>
        /// <param name="range"></param>
        /// <param name="showTip"></param>
        /// <returns></returns>
        public static double GetStaticPressureTolerance(Pressure staticPressure, double accuracy, PressureRange range, bool showTip)
        {
            double staticPressureTemp = Pressure.ConvertTo(staticPressure, Unit.GetUnit("MPa")).P;
            // Math.Abs makes the span the same whether Up lies above or below Down.
            double rangeTemp = Math.Abs(Pressure.ConvertTo(range.Up - range.Down, Unit.GetUnit("kPa")).P);

            bool rangeLow = rangeTemp <= 6.0;

            // Bands are upper bounds checked in rising order, so any value at or below 6.4 MPa
            // lands here, negatives included. Example: 10 MPa, accuracy 0.5 and a span of 4 kPa
            // fall in the 16 MPa band with rangeLow true and return 4.0.
            if (staticPressureTemp <= 6.4)
            {
                // Accuracy is matched by its invariant text, so only 0.2, 0.25, 0.5, 1 and 1.5 hit
                // a case (1.0 prints as "1"). A value such as 0.3 falls through to the -1.0 path.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return rangeLow ? 1.5 : 1.0;
                    case "0.5":
                        return rangeLow ? 3.0 : 2.0;
                    case "1":
                        return rangeLow ? 3.5 : 2.5;
                    case "1.5":
                        return rangeLow ? 4.0 : 3.0;
                }
            }
            else if (staticPressureTemp <= 16.0)
            {
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return rangeLow ? 2.0 : 1.5;
                    case "0.5":
                        return rangeLow ? 4.0 : 3.0;
                    case "1":
                        return rangeLow ? 4.5 : 3.5;
                    case "1.5":
                        return rangeLow ? 5.0 : 4.0;
                }
            }
            else if (staticPressureTemp <= 25.0)
            {
                // From this band upward the span no longer changes the result.
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return 2.0;
                    case "0.5":
                        return 3.5;
                    case "1":
                        return 4.0;
                    case "1.5":
                        return 4.5;
                }
            }
            else if (staticPressureTemp <= 32.0)
            {
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return 2.0;
                    case "0.5":
                        return 4.5;
                    case "1":
                        return 5.0;
                    case "1.5":
                        return 5.5;
                }
            }
            else if (staticPressureTemp <= 40.0)
            {
                switch (accuracy.ToString(CultureInfo.InvariantCulture))
                {
                    case "0.2":
                    case "0.25":
                        return 2.5;
                    case "0.5":
                        return 5.0;
                    case "1":
                        return 5.5;
                    case "1.5":
                        return 6.0;
                }
            }
            // Reached for a static pressure above 40 MPa or an accuracy outside the table; with
            // showTip false it returns without a message.
            if (showTip) ACalMessageBox.ShowWarning(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRESSURETRANSMITTER_CALCULATESTATICPRESSURETOLERANCE"));
            // Callers must treat a negative result as no tolerance found.
            return -1.0;
        }
    }
}
