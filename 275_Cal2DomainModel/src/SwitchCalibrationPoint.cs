/*
 * Extends a calibration point with a dead band, given as a minimum and a maximum, and a switch
 * point type.
 */
using System;

namespace Cal2.DomainModel
{
    [Serializable]
    public class SwitchCalibrationPoint:CalibrationPoint
    {
        public SwitchCalibrationPoint()
        { }
        /// <summary>
        /// Sets all four values without checking that DeadBandMin lies below DeadBandMax; the
        /// parameterless constructor leaves them at zero and default.
        /// </summary>
        public SwitchCalibrationPoint(double setPoint, double deadBandMin, double deadBandMax, SwitchPointType type)
        {
            SetPoint = setPoint;
            DeadBandMin = deadBandMin;
            DeadBandMax = deadBandMax;
            Type = type;
        }

        public double DeadBandMin
        { get; set; }
        public double DeadBandMax
        { get; set; }

        public SwitchPointType Type
        {
            get;
            set;
        }
    }
}
