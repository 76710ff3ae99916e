using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A gauge's whole pressure calibration in either of its two stored forms; <see cref="MethodType"/>
    /// tells which one it holds.
    /// </summary>
    [Serializable]
    public class AllPressureCalData
    {
        private readonly AllPressureCalData_AD_RS_MT _AD_RS_MT;
        private readonly AllPressureCalData_AD_RS_LC_TC _AD_RS_LC_TC;

        /// <summary>
        /// Multi-temperature calibration data.
        /// </summary>
        public AllPressureCalData(AllPressureCalData_AD_RS_MT data)
        {
            _AD_RS_MT = data;
            MethodType = PressureCalMethodType.Multi_AD_RS_LC_TC;
        }

        /// <summary>
        /// Pressure-point calibration data.
        /// </summary>
        public AllPressureCalData(AllPressureCalData_AD_RS_LC_TC data)
        {
            _AD_RS_LC_TC = data;
            MethodType = PressureCalMethodType.PressurePoint_AD_RS_LC_TC;
        }

        public PressureCalMethodType MethodType { get; private set; }

        /// <summary>
        /// The multi-temperature data; null when this holds pressure-point data.
        /// </summary>
        public AllPressureCalData_AD_RS_MT GetAllCalibrateData_AD_RS_MT()
        {
            return _AD_RS_MT;
        }

        /// <summary>
        /// The pressure-point data; null when this holds multi-temperature data.
        /// </summary>
        public AllPressureCalData_AD_RS_LC_TC GetAllCalibrateData_AD_RS_LC_TC()
        {
            return _AD_RS_LC_TC;
        }
    }
}
