/*
 * Holds one point per RadialTestPoint enum value and a horizontal canvas offset, so a view can
 * mark which radial position is being tested and where along the axis it sits. The constructor
 * fills the collection once, in the order Enum.GetValues returns the values. SetTestPoint first
 * calls Reset to stop every twinkle and restore the offset, then moves CanvasLeft to the axial
 * slot and twinkles the matching point. Because of that order, at most one point is started by
 * each call.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnace
{
    public class CalibratingFurnaceTestPointList : SimpleViewModel
    {
        /// <summary>
        /// Layout constants used only by the offset formula in SetTestPoint and by Reset.
        /// </summary>
        const int Base_Position = 30;
        const int Base_Spacing = 25;
        const int Base_Addition = 7;

        #region CalibratingFurnacePoints

        private ObservableCollection<CalibratingFurnacePoint> _CalibratingFurnacePoints;

        public ObservableCollection<CalibratingFurnacePoint> CalibratingFurnacePoints
        {
            get { return _CalibratingFurnacePoints; }
            set { SetPropertyValue(ref _CalibratingFurnacePoints, value, () => CalibratingFurnacePoints); }
        }

        #endregion
        #region CanvasLeft

        public int CanvasLeft
        {
            get { return canvasleft; }
            set { SetPropertyValue(ref canvasleft, value, () => CanvasLeft); }
        }

        /// <summary>
        /// The offset starts at Base_Position, the same value Reset restores.
        /// </summary>
        private int canvasleft = Base_Position;
        #endregion

        public CalibratingFurnaceTestPointList()
        {
            CalibratingFurnacePoints = new ObservableCollection<CalibratingFurnacePoint>();

            var radialTestPoints = Enum.GetValues(typeof(RadialTestPoint));
            foreach (RadialTestPoint radialTestPoint in radialTestPoints)
            {
                var calibratingFurnacePoint = new CalibratingFurnacePoint(radialTestPoint);

                CalibratingFurnacePoints.Add(calibratingFurnacePoint);
            }
        }

        public void SetTestPoint(int axialTestPoint, RadialTestPoint radialTestPoint)
        {
            Reset();

            // Worked example: axial point 0 gives 30 + (0 + 7) * 25 = 205, and each further axial
            // point moves the offset 25 further.
            CanvasLeft = Base_Position + (axialTestPoint + Base_Addition) * Base_Spacing;

            var testPoint = CalibratingFurnacePoints.FirstOrDefault(t => t.RadialTestPoint == radialTestPoint);
            if (testPoint != null)
                testPoint.StartTwinkle();
            else
                CalibratingFurnacePoints[0].StartTwinkle();
        }

        public void Reset()
        {
            CanvasLeft = Base_Position;
            foreach (var calibratingFurnacePoint in CalibratingFurnacePoints)
            {
                calibratingFurnacePoint.CloseTwinkle();
            }
        }
    }
}
