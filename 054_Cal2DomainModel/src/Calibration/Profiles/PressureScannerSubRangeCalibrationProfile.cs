/*
 * Adds a group identifier and a selected tolerance value to the pressure calibration profile for
 * one sub-range of a scanner. The scanner profile lists these and joins each one's Range with its
 * text.
 */
using System;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using System.Windows;

namespace Cal2.DomainModel.Calibration.Profiles
{
    [Serializable]
    public class PressureScannerSubRangeCalibrationProfile : PressureCalibrationProfile
    {
        private string _GroupID;

        public string GroupID
        {
            get { return _GroupID; }
            // Both setters go through the base SetPropertyValue, which gets the backing field by
            // reference and an expression naming the property.
            set { SetPropertyValue(ref _GroupID, value, () => GroupID); }
        }

        private double _ToleranceLevelSelectedItem;

        public double ToleranceLevelSelectedItem
        {
            get { return _ToleranceLevelSelectedItem; }
            set { SetPropertyValue(ref _ToleranceLevelSelectedItem, value, () => ToleranceLevelSelectedItem); }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public PressureScannerSubRangeCalibrationProfile()
            :base()
        {
        }
    }
}
