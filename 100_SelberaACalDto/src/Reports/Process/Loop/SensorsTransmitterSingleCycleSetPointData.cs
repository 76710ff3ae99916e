/*
 * Extends the per-cycle loop set point record with the reference EMF on the rising and falling
 * passes. Both values are nullable and stored without computation.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class SensorsTransmitterSingleCycleSetPointData : LoopSingleCycleSetPointData
    {
        private double? _AscRefEMFValue;

        private double? _DescRefEMFValue;

        /// <summary>
        /// 标准值电势上升上升
        /// </summary>
        public double? AscRefEMFValue
        {
            get { return _AscRefEMFValue; }
            set { _AscRefEMFValue = value; }
        }

        public double? DescRefEMFValue
        {
            get { return _DescRefEMFValue; }
            set { _DescRefEMFValue = value; }
        }
    }
}
