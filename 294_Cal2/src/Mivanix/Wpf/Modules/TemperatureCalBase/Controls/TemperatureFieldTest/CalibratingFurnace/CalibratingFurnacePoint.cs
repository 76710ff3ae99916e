/*
 * Represents one radial test position as a furnace point. The list class builds one point per
 * RadialTestPoint value and highlights points through StartTwinkle and CloseTwinkle.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.Tank;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace
{
    public class CalibratingFurnacePoint : TemperatureTestPointBase
    {

        #region RadialTestPoint

        private RadialTestPoint _RadialTestPoint;
        public RadialTestPoint RadialTestPoint
        {
            get { return _RadialTestPoint; }
            set { SetPropertyValue(ref _RadialTestPoint, value, () => RadialTestPoint); }
        }

        #endregion

        /// <summary>
        /// The base constructor gets the enum member's ToString text. That text is fixed here,
        /// while RadialTestPoint itself can still be reassigned later.
        /// </summary>
        public CalibratingFurnacePoint(RadialTestPoint radialTestPoint) : base(radialTestPoint.ToString())
        {
            RadialTestPoint = radialTestPoint;
        }
    }
}
