/*
 * Extends pressure-gauge set-point data with three nullable doubles: a nominal value and the Asc
 * and Desc reference EMF readings. Each is stored exactly as assigned, with no checks, and null
 * means the value was never set.
 */
using System;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class IPConverterSetPointData : PressureGaugeSetPointData
    {
        private Double? _NominalValue;

        public Double? NominalValue
        {
            get { return _NominalValue; }
            set { _NominalValue = value; }
        }

        private Double? _AscRefEMF;

        public Double? AscRefEMF
        {
            get { return _AscRefEMF; }
            set { _AscRefEMF = value; }
        }

        private Double? _DescRefEMF;

        public Double? DescRefEMF
        {
            get { return _DescRefEMF; }
            set { _DescRefEMF = value; }
        }
    }
}
