/*
 * Groups DUT uncertainty items, one per calibration item type, together with optional accuracy and
 * resolution values. The list constructor creates one empty item per given type.
 * GetMeasuringUncertaintyPoint looks up an item by its type ID and returns the stored point
 * nearest a requested set point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Domain;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    [Serializable]
    public class DUTMeasuringUncertaintySettings : MeasuringUncertaintySettingsBase
    {
        private ObservableCollection<DUTMeasuringUncertaintyCalibrationItem> _CalibrationItems;
        private double? _Accuracy;
        private double? _Resolution;

        public ObservableCollection<DUTMeasuringUncertaintyCalibrationItem> CalibrationItems
        {
            get { return _CalibrationItems; }
            set { SetPropertyValue(ref this._CalibrationItems, value, () => this.CalibrationItems); }
        }

        public double? Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref this._Accuracy, value, () => this.Accuracy); }
        }

        public double? Resolution
        {
            get { return _Resolution; }
            set { SetPropertyValue(ref this._Resolution, value, () => this.Resolution); }
        }

        public DUTMeasuringUncertaintySettings()
        {
            CalibrationItems = new ObservableCollection<DUTMeasuringUncertaintyCalibrationItem>();
        }

        public DUTMeasuringUncertaintySettings(List<UncertaintyCalibrationItemType> items)
            : this()
        {
            // A null or empty list leaves the collection empty, which IsValid then reports as
            // invalid.
            if (items == null || items.Count == 0) return;
            foreach (var item in items)
            {
                CalibrationItems.Add(new DUTMeasuringUncertaintyCalibrationItem(item));
            }
        }

        public void SetUnit(Unit unit)
        {

        }

        public override bool IsValid()
        {
            // Valid once any single item has at least one point; the other items may stay empty.
            return CalibrationItems != null && CalibrationItems.Any(t => t.Points != null && t.Points.Count > 0);
        }

        public override void Update(TestConfiguration.MeasuringUncertainty mu)
        {
        }

        public DUTMeasuringUncertaintySetPoint GetMeasuringUncertaintyPoint(double setPoint, int CalibrationItemID)
        {
            // Only the first item whose type ID matches is used.
            var item = CalibrationItems.Where(t => t.CalibrationItemType.ID == CalibrationItemID).FirstOrDefault();
            if (item == null || item.IsValid() == false) return null;
            // Only points with an uncertainty value take part, sorted by set point ascending;
            // maxPoint starts at the highest, so a request above every point returns that highest
            // point after the loop.
            var setPoints = item.Points.Where(t => t.UncertaintyValue.HasValue).OrderBy(t => t.SetPoint);
            var maxPoint = setPoints.LastOrDefault();
            // For points 10, 20 and 30, a request of 12 returns 10 because 24 < 30. A request of 5
            // meets 30 as maxPoint, so the first test fails and the lowest point, 10, is returned.
            foreach (var p in setPoints)
            {
                // Points below the request only advance maxPoint, leaving it on the nearest lower
                // neighbour when the first point at or above the request is reached.
                if (p.SetPoint < setPoint)
                {
                    maxPoint = p;
                    continue;
                }
                if (p.SetPoint == setPoint) return p;
                // Picks the nearer of the two neighbours; an exact midpoint goes to the upper one.
                // With neighbours 10 and 20 and a set point of 15, 30 < 30 is false, so the point
                // at 20 is returned.
                if (maxPoint.SetPoint < setPoint && setPoint * 2 < maxPoint.SetPoint + p.SetPoint)
                {
                    return maxPoint;
                }
                else return p;
            }

            return maxPoint;
        }
    }
}
