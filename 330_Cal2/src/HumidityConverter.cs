/*
 * Performs humidity conversions between temperature, dew and frost points, vapour pressures and
 * moisture ratios, working internally in °C, K and Pa. Nearly every method starts from
 * GetSaturationVaporPressure, which picks one of three formulas by temperature, or from
 * GetVaporPressure, which scales that pressure by relative humidity in percent. The ratio methods
 * chain GetPPM into GetMassRatio, which feeds GetSpecificHumidity and GetMixingRatio.
 * GetWetBulbTemp bisects on FG to invert the same wet/dry-bulb relation that
 * GetRelativeHumidityByWetAndDryBulb evaluates directly. All methods are static and keep no state.
 */
using System;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

/// <summary>
/// 温湿度计量转换
/// </summary>
public class HumidityConverter
{
    /// <summary>
    /// 通过干湿球转换相对湿度
    /// </summary>
    /// <param name="dryBulbTemp">干球温度</param>
    /// <param name="wetBulbTemp">湿球温度</param>
    /// <remarks>温度为干湿球要求</remarks>
    public static double GetRelativeHumidityByWetAndDryBulb(Temperature dryBulbTemp, Temperature wetBulbTemp)
    {
        double DryBulbTemp = dryBulbTemp.ToUnit(TemperatureUnit.C).Value;
        double WetBulbTemp = wetBulbTemp.ToUnit(TemperatureUnit.C).Value;

        //大气压的单位:Pa
        double pressure = 101325;
        double temp = 0.000662;
        double low, up, relativeHumidity;
        Pressure tempUp = GetSaturationVaporPressure(new Temperature(WetBulbTemp, TemperatureUnit.C));
        tempUp = tempUp.ToUnit(PressureUnit.Pa);
        up = tempUp.Value;
        tempUp = GetSaturationVaporPressure(new Temperature(DryBulbTemp, TemperatureUnit.C));
        tempUp = tempUp.ToUnit(PressureUnit.Pa);
        low = tempUp.Value;
        // Vapour pressure is the wet-bulb saturation pressure minus 0.000662 × pressure × (dry −
        // wet), with pressure fixed at 101325 Pa here, unlike FG. Example: dry 25 °C and wet 20 °C
        // give about 2339 − 335 = 2004 Pa, and 2004 / 3169 × 100 ≈ 63.2 %. Equal temperatures give
        // exactly 100.
        double vaporPressure = up - temp * pressure * (DryBulbTemp - WetBulbTemp);
        relativeHumidity = vaporPressure / low * 100;
        return relativeHumidity;
    }
    /// <summary>
    /// 通过露点得到相对湿度
    /// (使用范围：-40~50度)
    /// </summary>
    /// <param name="temperature">当前温度</param>
    /// <param name="dewPoint">露点</param>
    public static double GetRelativeHumidityByDewpoint(Temperature temperature, Temperature dewPoint)
    {
        double temp = temperature.ToUnit(TemperatureUnit.C).Value;
        double dew = dewPoint.ToUnit(TemperatureUnit.C).Value;
        Pressure SaturationVaporPressure = GetSaturationVaporPressure(new Temperature(temp, TemperatureUnit.C));
        SaturationVaporPressure = SaturationVaporPressure.ToUnit(PressureUnit.Pa);
        double low = SaturationVaporPressure.Value;

        SaturationVaporPressure = GetSaturationVaporPressure(new Temperature(dew, TemperatureUnit.C));
        SaturationVaporPressure = SaturationVaporPressure.ToUnit(PressureUnit.Pa);
        double up = SaturationVaporPressure.Value;
        // This is the saturation pressure at the dew point divided by that at the air temperature.
        // For 25 °C with a 13.86 °C dew point it is about 1584.6 / 3169 ≈ 50 %, which inverts
        // GetDewPoint.
        double relativeHumidity = up / low * 100;
        return relativeHumidity;
    }
    /// <summary>
    /// 通过温度及相对湿度得到绝对湿度
    /// </summary>
    /// <param name="temperature">当前温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <remarks>绝对湿度单位:g/m3</remarks>
    public static double GetAbsoluteHumidity(Temperature temperature, double relativeHumidity)
    {
        double temp = temperature.ToUnit(TemperatureUnit.C).Value;
        Pressure pressure = GetVaporPressure(new Temperature(temp, TemperatureUnit.C), relativeHumidity);
        pressure = pressure.ToUnit(PressureUnit.Pa);
        double vaporPressure = pressure.Value;
        double r = 8.31451;   //理想气体常量
        double m = 18.015;    //水的摩尔质量
        //kelvin单位的绝对气温
        temp = UnitConverter.Transfer(temp, TemperatureUnit.C, TemperatureUnit.K);
        // Gives the ideal-gas density of water vapour in g/m³ as e × M / (R × T). At 25 °C and 50
        // %, 1584.5 × 18.015 / (8.31451 × 298.15) ≈ 11.5.
        double absoluteHumidity = vaporPressure * m / (temp * r);
        return absoluteHumidity;
    }
    /// <summary>
    /// 通过温度和相对湿度求露点
    /// (使用范围:-50~100度)
    /// </summary>
    /// <param name="temperature">当前温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <returns>露点的单位和当前温度的单位一样</returns>
    public static Temperature GetDewPoint(Temperature temperature, double relativeHumidity)
    {
        double k = temperature.ToUnit(TemperatureUnit.K).Value;
        double tempC = temperature.ToUnit(TemperatureUnit.C).Value;
        double tempCDew = 273.15;
        double ew = 0;
        // Uses the same three-branch saturation formula as GetSaturationVaporPressure, repeated
        // inline.
        if (k <= tempCDew)
            ew = 611.2 * Math.Pow(Math.E, ((22.46 * tempC) / (272.62 + tempC)));
        else if (tempC < 1)
            ew = 611.2 * Math.Pow(Math.E, ((17.62 * tempC) / (243.12 + tempC)));
        else
            ew = Math.Pow(10, (((10.286 * k) - 2148.4909) / (k - 35.85)));
        double em = ew * (relativeHumidity * 0.01);
        double edew;
        // 657 Pa is about what GetSaturationVaporPressure yields at 1 °C (≈656.9 Pa from either
        // upper formula), so this split mirrors its 1 °C switch and each branch inverts the
        // matching formula. Example: 25 °C at 50 % gives em ≈ 1584.5, so the second branch runs
        // and returns about 287.0 K, i.e. 13.86 °C.
        if (em < 657)
        {
            // With relativeHumidity 0, em is 0, Math.Log returns negative infinity and t1 becomes
            // NaN.
            double t1 = 243.12 * Math.Log(em / 611.2) / (17.62 - Math.Log(em / 611.2));
            return new Temperature(t1, TemperatureUnit.C).ToUnit(temperature.Unit);
        }
        else
        {
            // Solves log10(em) = (10.286k − 2148.4909) / (k − 35.85) for k, so the result is in
            // kelvin.
            edew = (-2148.4909 + Math.Log10(em) * 35.85) / (Math.Log10(em) - 10.286);
            return new Temperature(edew, TemperatureUnit.K).ToUnit(temperature.Unit);
        }
    }
    /// <summary>
    /// 通过温度和相对湿度求霜点
    /// (使用范围:-50~0度)
    /// </summary>
    /// <param name="temperature">当前温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <returns>霜点的单位和当前温度的单位一样</returns>
    public static Temperature GetFrostPoint(Temperature temperature, double relativeHumidity)
    {
        double k = temperature.ToUnit(TemperatureUnit.K).Value;
        double tempC = temperature.ToUnit(TemperatureUnit.C).Value;
        double tempCDew = 273.15;
        double ew = 0;
        if (k <= tempCDew)
            ew = 611.2 * Math.Pow(Math.E, ((22.46 * tempC) / (272.62 + tempC)));
        else if (tempC < 1)
            ew = 611.2 * Math.Pow(Math.E, ((17.62 * tempC) / (243.12 + tempC)));
        else
            ew = Math.Pow(10, (((10.286 * k) - 2148.4909) / (k - 35.85)));
        double em = ew * (relativeHumidity * 0.01);
        // Always inverts the below-zero formula with 22.46 and 272.62, whatever em is. Example:
        // −10 °C at 80 % gives es ≈ 259.9 Pa, em ≈ 207.9 Pa and a frost point near −12.5 °C.
        double t1 = 272.62 * Math.Log(em / 611.2) / (22.46 - Math.Log(em / 611.2));
        return new Temperature(t1, TemperatureUnit.C).ToUnit(temperature.Unit);

    }
    /// <summary>
    /// 通过温度得到饱和蒸汽压
    /// </summary>
    /// <param name="temperature">当前温度</param>
    public static Pressure GetSaturationVaporPressure(Temperature temperature)
    {
        double k = temperature.ToUnit(TemperatureUnit.K).Value;
        double tempC = temperature.ToUnit(TemperatureUnit.C).Value;
        double tempCDew = 273.15;
        double SaturationVaporPressure = 0;
        // At or below 273.15 K the 22.46/272.62 exponential applies, from above 0 °C to below 1 °C
        // the 17.62/243.12 exponential, and from 1 °C up the base-10 kelvin formula. At 0 °C the
        // first gives 611.2 Pa; at 20 °C the last gives about 2339 Pa.
        if (k <= tempCDew)
            SaturationVaporPressure = 611.2 * Math.Pow(Math.E, ((22.46 * tempC) / (272.62 + tempC)));
        else if (tempC < 1)
            SaturationVaporPressure = 611.2 * Math.Pow(Math.E, ((17.62 * tempC) / (243.12 + tempC)));
        else
            SaturationVaporPressure = Math.Pow(10, (((10.286 * k) - 2148.4909) / (k - 35.85)));
        return new Pressure(SaturationVaporPressure, PressureUnit.Pa);
    }
    /// <summary>
    /// 通过温度及相对湿度得到蒸气压
    /// </summary>
    /// <param name="temperature">当前温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    public static Pressure GetVaporPressure(Temperature temperature, double relativeHumidity)
    {
        Pressure pressure = GetSaturationVaporPressure(temperature).ToUnit(PressureUnit.Pa);
        double saturationVaporPressure = pressure.Value;
        // relativeHumidity is in percent, so a value of 50 halves the saturation pressure.
        double vaporPressure = saturationVaporPressure * (relativeHumidity * 0.01);
        return new Pressure(vaporPressure, PressureUnit.Pa);
    }

    /// <summary>
    /// 通过温度、相对湿度以及大气压力得到组分(ppm)
    /// </summary>
    /// <param name="temperature">温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <param name="pressure">大气压力</param>
    public static double GetPPM(Temperature temperature, double relativeHumidity, Pressure pressure)
    {
        Pressure tempPressure = pressure.ToUnit(PressureUnit.Pa);
        double p = tempPressure.Value;
        tempPressure = GetVaporPressure(temperature, relativeHumidity);
        tempPressure = tempPressure.ToUnit(PressureUnit.Pa);
        double e = tempPressure.Value;
        // Gives parts per million of vapour relative to the dry-air share p − e. At 25 °C, 50 %
        // and 101325 Pa this is 1584.5 / 99740.5 × 10^6 ≈ 15886. If e reaches p, the divisor is
        // zero.
        double ppm = e / (p - e) * Math.Pow(10, 6);
        return ppm;
    }



    /// <summary>
    /// 通过温度、相对湿度以及大气压力得到质量比(g/kg)
    /// </summary>
    /// <param name="temperature">温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <param name="pressure">大气压力</param>
    public static double GetMassRatio(Temperature temperature, double relativeHumidity, Pressure pressure)
    {
        double ppm = GetPPM(temperature, relativeHumidity, pressure);
        // Multiplies by 18.0152 / 28.959 (≈ 0.622), so the 15886 example becomes about 9883.
        return ppm * 18.0152 / 28.959;
    }

    /// <summary>
    /// 通过温度、相对湿度以及大气压力得到比湿(kg/kg)
    /// </summary>
    /// <param name="temperature">温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <param name="pressure">大气压力</param>
    public static double GetSpecificHumidity(Temperature temperature, double relativeHumidity, Pressure pressure)
    {
        double massRatio = GetMassRatio(temperature, relativeHumidity, pressure);
        // The same example gives 9883 / 1009883 × 1000 ≈ 9.79.
        return massRatio / (1000000 + massRatio) * 1000;
    }

    /// <summary>
    /// 通过温度、相对湿度以及大气压力得到混合比(kg/kg)
    /// </summary>
    /// <param name="temperature">温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <param name="pressure">大气压力</param>
    public static double GetMixingRatio(Temperature temperature, double relativeHumidity, Pressure pressure)
    {
        double massRatio = GetMassRatio(temperature, relativeHumidity, pressure);
        // The same example gives 9.883.
        return massRatio / 1000;
    }

    /// <summary>
    /// 通过温度、相对湿度以及大气压力得到含水量(%mol)
    /// </summary>
    /// <param name="temperature">温度</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <param name="pressure">大气压力</param>
    public static double GetWaterContent(Temperature temperature, double relativeHumidity, Pressure pressure)
    {
        double absoluteHumidity = GetAbsoluteHumidity(temperature, relativeHumidity);
        double T0 = 273.15;
        double temp = temperature.ToUnit(TemperatureUnit.K).Value;
        double T1 = temp;
        // Rescales absolute humidity from the actual temperature and pressure to 273.15 K and
        // 101.325 kPa by multiplying by T / T0 and by 101.325 / p. At 25 °C, 50 % and 101.325 kPa,
        // 11.51 becomes about 12.57.
        double waterContent = absoluteHumidity * T1 * 101.325 / (T0 * pressure.ToUnit(PressureUnit.kPa).Value);
        return waterContent;
    }



    /// <summary>
    /// 通过干球温度 大气压和相对湿度求湿球温度
    /// </summary>
    /// <param name="dryBulbTemp">当前温度</param>
    /// <param name="pressure">压力</param>
    /// <param name="relativeHumidity">相对湿度</param>
    /// <returns>湿球温度,单位和当前温度的单位一致</returns>
    public static Temperature GetWetBulbTemp(Temperature dryBulbTemp, Pressure pressure, double relativeHumidity)
    {
        double dryBulbTempC = dryBulbTemp.ToUnit(TemperatureUnit.C).Value;
        double tempPressure = pressure.ToUnit(PressureUnit.Pa).Value;
        double resultC = double.NaN;
        double a, c, b, fc, fa, fb;
        double err = 0.01;
        // The wet bulb is sought between 20 °C below the dry bulb and the dry bulb itself. If FG
        // has no sign change in that span, the midpoints drift to one end of it.
        a = dryBulbTempC - 20;
        b = dryBulbTempC;
        fa = FG(dryBulbTempC, a, tempPressure, relativeHumidity);
        fb = FG(dryBulbTempC, b, tempPressure, relativeHumidity);
        // The width of 20 halves each pass until it is at most 0.01, so the loop runs 11 times and
        // returns the last midpoint. resultC starts as NaN but is replaced on the first pass for
        // any finite input.
        while (Math.Abs(a - b) > err)
        {
            resultC = (a + b) / 2;
            fc = FG(dryBulbTempC, resultC, tempPressure, relativeHumidity);
            // fa is evaluated once at the starting a, so only its sign steers each step: a
            // midpoint with the same sign moves the lower end up.
            if (fc * fa >= 0)
                a = resultC;
            else
                b = resultC;
        }
        return new Temperature(resultC, TemperatureUnit.C).ToUnit(dryBulbTemp.Unit);
    }
    /// <summary>
    /// 用于计算湿球温度的方程
    /// </summary>
    private static double FG(double dryBulbTemp, double wetBulbTemp, double pressure, double relativeHumidity)
    {
        double temp = 0.000662;
        double fresult;
        Pressure tempPre = GetSaturationVaporPressure(new Temperature(wetBulbTemp, TemperatureUnit.C));
        tempPre = tempPre.ToUnit(PressureUnit.Pa);
        double vs = tempPre.Value;
        double ratio = relativeHumidity * 0.01;
        tempPre = GetSaturationVaporPressure(new Temperature(dryBulbTemp, TemperatureUnit.C));
        tempPre = tempPre.ToUnit(PressureUnit.Pa);
        // This is zero when the wet-bulb saturation pressure equals the target vapour pressure
        // plus 0.000662 × pressure × (dry − wet). The target is relativeHumidity percent of the
        // dry-bulb saturation pressure. GetRelativeHumidityByWetAndDryBulb uses the same relation
        // with pressure fixed at 101325 Pa.
        fresult = vs - ratio * tempPre.Value - temp * pressure * (dryBulbTemp - wetBulbTemp);
        return fresult;
    }
}
