namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// The SPRT converter under the name the program uses for it; the conversion is that of
    /// <see cref="SPRTConverterV2"/>.
    /// </summary>
    public class SPRTConverter : SPRTConverterV2
    {
        public SPRTConverter(TSensorTechnicalIndicator parameter)
            : base(parameter, DEFAULT_PRECISION_LIMIT)
        {
        }

        public SPRTConverter(TSensorTechnicalIndicator parameter, double precisionLimit)
            : base(parameter, precisionLimit)
        {
        }
    }
}
