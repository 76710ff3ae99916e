/*
 * Holds one calibration set point, plus the SequenceNumber that ISequencedObject requires; the
 * parameterless constructor leaves SetPoint at 0.
 */
using System;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel
{
    [Serializable]
    public class CalibrationPoint : ISequencedObject
    {


        #region ISequencedObject 成员

        public int SequenceNumber
        {
            get;
            set;
        }

        #endregion
        public CalibrationPoint()
        { }
        public CalibrationPoint(double point)
        {
            SetPoint = point;
        }


        public double SetPoint
        {
            get;
            set;
        }
    }
}
