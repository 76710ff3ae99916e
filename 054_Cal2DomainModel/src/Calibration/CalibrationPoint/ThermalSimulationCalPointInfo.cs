/*
 * Calibration point for thermal simulation that owns a list of current points. The list is created
 * on first read from the full set of current-point data and sequenced then.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Core.Services;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    [Serializable]
    public class ThermalSimulationCalPointInfo : GeneralTemperatureTaskCalPointInfo
    {
        /// <summary>
        /// Starts null so the list is built only when it is first read.
        /// </summary>
        private ObservableCollection<ThermalSimulationCurrentPointInfo> _CurrentPoints = null;

        public ThermalSimulationCalPointInfo()
        {
        }

        public ThermalSimulationCalPointInfo(double setPoint, string unit)
            : base(setPoint, unit)
        {
        }

        public ObservableCollection<ThermalSimulationCurrentPointInfo> CurrentPoints
        {
            get
            {
                // Building and sequencing happen only while the field is null, so setting
                // CurrentPoints to null makes the next read build a fresh list.
                if (_CurrentPoints == null)
                {
                    _CurrentPoints = ThermalSimulationCurrentPointInfo.GetAllCurrentPointData();
                    SequencingService.SetCollectionSequence(_CurrentPoints);
                }
                return _CurrentPoints;
            }
            set => SetPropertyValue(ref _CurrentPoints, value, () => CurrentPoints);
        }
        public override GeneralTemperatureTaskCalPointInfo NewCopy()
        {
            var newPointInfo = new ThermalSimulationCalPointInfo();
            this.CopyTo(newPointInfo);
            return newPointInfo;
        }
    }
}
