/*
 * Holds the layout of a meter's rotary switch: the list of GearPosition entries plus start angle,
 * end angle and gear count, each serializable and raising change notifications. The code here does
 * not keep GearCount equal to GearPositions.Count or check the angles against each other, so
 * callers must set them consistently.
 */
using System.Collections.ObjectModel;
using System;
using Cal2.Windows.Mvvm;


namespace Cal2.DomainModel.Calibration.Profiles.Electrical
{
    [Serializable]
    public class MultimeterGearPositionInfo : SimpleViewModel
    {

        #region Properties

        private ObservableCollection<GearPosition> _GearPositions;

        public ObservableCollection<GearPosition> GearPositions
        {
            get { return _GearPositions; }
            set { SetPropertyValue(ref _GearPositions, value, () => GearPositions); }
        }

        private double _StartAngle;

        public double StartAngle
        {
            get { return _StartAngle; }
            set { SetPropertyValue(ref _StartAngle, value, () => StartAngle); }
        }

        private double _EndAngle;

        public double EndAngle
        {
            get { return _EndAngle; }
            set { SetPropertyValue(ref _EndAngle, value, () => EndAngle); }
        }

        private int _GearCount;

        public int GearCount
        {
            get { return _GearCount; }
            set { SetPropertyValue(ref _GearCount, value, () => GearCount); }
        }

        #endregion
    }
}
