/*
 * Keeps temperature uncertainty settings as calibration items of Temperature-valued set points and
 * converts them to and from the numeric DUT settings. Four temperature item types map one-to-one
 * onto four DUT item types: Indicator to IndicationError, Switch to SetPointDeviation,
 * ElectricContact to DifferentialGap and IndicatorOfLow to IndicationErrorOfLow.
 * CompatibleSettings copies points outward into a given DUT settings object, and
 * SaveCalibrationItemSettings copies them back, replacing each matching item's points. Changing
 * SetPointUnit relabels stored points through SetUnit, and GetFilterPoints picks the point nearest
 * a calibration temperature.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Cal2.Core;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Cal2.MetrologyBase;
using DomainType = Cal2.DomainModel;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.Uncertainty
{
    [Serializable]
    public class TemperatureMeasuringUncertaintySettings : MeasuringUncertaintySettingsBase
    {
        private Unit _SetPointUnit;

        public Unit SetPointUnit
        {
            get { return _SetPointUnit; }
            set
            {
                // SetUnit runs only when SetPropertyValue reports true for the new unit.
                if (SetPropertyValue(ref this._SetPointUnit, value, () => this.SetPointUnit))
                {
                    SetUnit(value);
                }
            }
        }

        private ObservableCollection<TemperatureMeasuringUncertaintyCalibrationItem> _CalibrationItems;

        public ObservableCollection<TemperatureMeasuringUncertaintyCalibrationItem> CalibrationItems
        {
            get { return _CalibrationItems; }
            set { SetPropertyValue(ref this._CalibrationItems, value, () => this.CalibrationItems); }
        }

        public TemperatureMeasuringUncertaintySettings()
        {
            CalibrationItems = new ObservableCollection<TemperatureMeasuringUncertaintyCalibrationItem>();
            // A new settings object starts with one Indicator item holding an empty point list, so
            // IsValid is false until points are added.
            var indicator = new TemperatureMeasuringUncertaintyCalibrationItem()
            {
                CalibrationItemType = TemperatureCalibrationItemType.Indicator,
                Points = new ObservableCollection<TemperatureMeasuringUncertaintySetPoint>()
            };
            CalibrationItems.Add(indicator);
        }

        /// <summary>
        /// Assigns the unit to both the set point and the uncertainty of every point without
        /// converting values; null items and items without a point list are skipped.
        /// </summary>
        public void SetUnit(Unit unit)
        {
            if (CalibrationItems == null) return;

            foreach (var calibrationItem in CalibrationItems)
            {
                if (calibrationItem == null || calibrationItem.Points == null) continue;
                foreach (var point in calibrationItem.Points)
                {
                    point.SetPoint.Unit = unit;
                    point.Uncertainty.Unit = unit;
                }
            }
        }

        public override bool IsValid()
        {
            return CalibrationItems != null && CalibrationItems.Any(t => t.Points != null && t.Points.Count > 0);
        }

        /// <summary>
        /// Only the set-point unit of every point is reset to SetPointUnit; uncertainty units stay
        /// as they are.
        /// </summary>
        public override void Update(TestConfiguration.MeasuringUncertainty mu)
        {
            if (CalibrationItems == null) return;

            foreach (var calibrationItem in CalibrationItems)
            {
                if (calibrationItem == null || calibrationItem.Points == null) continue;
                // All is used as a loop: the lambda always returns true, so every point is visited
                // rather than stopping early.
                calibrationItem.Points.All(t => { t.SetPoint.Unit = this.SetPointUnit; return true; });
            }
        }

        /// <summary>
        /// Points are appended, not replaced, so passing the same settings twice adds each point
        /// again; the same settings object is returned.
        /// </summary>
        public DUTMeasuringUncertaintySettings CompatibleSettings(DUTMeasuringUncertaintySettings settings)
        {
            var itemType = TemperatureCalibrationItemType.Indicator;
            CompatibleSetting(settings, itemType, UncertaintyCalibrationItemType.IndicationError);
            itemType = TemperatureCalibrationItemType.Switch;
            CompatibleSetting(settings, itemType, UncertaintyCalibrationItemType.SetPointDeviation);
            itemType = TemperatureCalibrationItemType.ElectricContact;
            CompatibleSetting(settings, itemType, UncertaintyCalibrationItemType.DifferentialGap);
            itemType = TemperatureCalibrationItemType.IndicatorOfLow;
            CompatibleSetting(settings, itemType, UncertaintyCalibrationItemType.IndicationErrorOfLow);
            return settings;
        }

        /// <summary>
        /// The source is the first item of the given temperature type and is skipped if missing or
        /// empty; when it has points, an item of the mapped DUT type must already exist in
        /// settings, since it is used without a null check.
        /// </summary>
        private void CompatibleSetting(DUTMeasuringUncertaintySettings settings, TemperatureCalibrationItemType itemType, UncertaintyCalibrationItemType type)
        {
            var item = CalibrationItems.Where(t => t.CalibrationItemType == itemType).FirstOrDefault();
            if (item != null && item.Points != null && item.Points.Count > 0)
            {
                var destItem = settings.CalibrationItems.Where(t => t.CalibrationItemType == type).FirstOrDefault();
                foreach (var setPoint in item.Points)
                {
                    // Units travel as their Display text, which ConvertToTemperaure later parses
                    // back with Unit.Parse.
                    destItem.Points.Add(new DUTMeasuringUncertaintySetPoint()
                    {
                        SequenceNumber = setPoint.SequenceNumber,
                        SetPoint = setPoint.SetPoint.Value,
                        K = setPoint.K,
                        UncertaintyValue = setPoint.Uncertainty.Value,
                        Unit = setPoint.SetPoint.Unit.Display,
                        EUnit = setPoint.Uncertainty.Unit.Display
                    });
                }
            }
        }

        public void SaveCalibrationItemSettings(DUTMeasuringUncertaintySettings tmuSettings)
        {
            if (tmuSettings == null) return;
            // Each of the four DUT types is looked up separately; a type absent from tmuSettings
            // leaves its temperature item untouched.
            var item = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.IndicationError).FirstOrDefault();
            if(item != null) SaveCalibrationItesSetting(item, TemperatureCalibrationItemType.Indicator);
            item = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation).FirstOrDefault();
            if (item != null) SaveCalibrationItesSetting(item, TemperatureCalibrationItemType.Switch);
            item = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.DifferentialGap).FirstOrDefault();
            if (item != null) SaveCalibrationItesSetting(item, TemperatureCalibrationItemType.ElectricContact);
            item = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.IndicationErrorOfLow).FirstOrDefault();
            if (item != null) SaveCalibrationItesSetting(item, TemperatureCalibrationItemType.IndicatorOfLow);
        }

        private void SaveCalibrationItesSetting(DUTMeasuringUncertaintyCalibrationItem dutItem,TemperatureCalibrationItemType type)
        {
            // An existing item of this type has its points cleared before refilling, so saving
            // replaces rather than merges; a missing item is created and added.
            var destItem = CalibrationItems.Where(t => t.CalibrationItemType == type).FirstOrDefault();
            if (destItem != null) destItem.Points.Clear();
            else
            {
                destItem = new TemperatureMeasuringUncertaintyCalibrationItem(type);
                CalibrationItems.Add(destItem);
            }
            foreach (var setPoint in dutItem.Points)
            {
                // ConvertToTemperaure also fills a missing uncertainty and empty units on the DUT
                // point itself, so the source settings change too.
                destItem.Points.Add(setPoint.ConvertToTemperaure());
            }
        }
    }

    /// <summary>
    /// One temperature calibration item: its type and its Temperature-valued uncertainty points;
    /// both constructors give it an empty point list.
    /// </summary>
    [Serializable]
    public class TemperatureMeasuringUncertaintyCalibrationItem : SimpleViewModel
    {
        private TemperatureCalibrationItemType _CalibrationItemType;

        public TemperatureCalibrationItemType CalibrationItemType
        {
            get { return _CalibrationItemType; }
            set { SetPropertyValue(ref this._CalibrationItemType, value, () => this.CalibrationItemType); }
        }

        private ObservableCollection<TemperatureMeasuringUncertaintySetPoint> _Points;

        public ObservableCollection<TemperatureMeasuringUncertaintySetPoint> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref this._Points, value, () => this.Points); }
        }

        public TemperatureMeasuringUncertaintyCalibrationItem()
        {
            Points = new ObservableCollection<TemperatureMeasuringUncertaintySetPoint>();
        }

        public TemperatureMeasuringUncertaintyCalibrationItem(TemperatureCalibrationItemType type)
            :this()
        {
            this.CalibrationItemType = type;
        }

        /// <summary>
        /// The result is typed IndicationError whatever this item's type is, and the copied points
        /// get Unit but no EUnit.
        /// </summary>
        public DUTMeasuringUncertaintyCalibrationItem CompatibleData()
        {
            var item = new DUTMeasuringUncertaintyCalibrationItem()
            {
                CalibrationItemType = UncertaintyCalibrationItemType.IndicationError,
                Points = new ObservableCollection<DUTMeasuringUncertaintySetPoint>()
            };
            if (Points != null && Points.Count > 0)
            {
                foreach (var point in Points)
                {
                    item.Points.Add(new DUTMeasuringUncertaintySetPoint()
                    {
                        SetPoint = point.SetPoint.Value,
                        K = point.K,
                        Unit = point.SetPoint.Unit.Display,
                        UncertaintyValue = point.Uncertainty.Value,
                        SequenceNumber = point.SequenceNumber
                    });
                }
            }

            return item;
        }

        /// <summary>
        /// Converts each point's set point into the calibration temperature's unit and returns an
        /// equal point at once; otherwise it keeps the smallest absolute difference. Because the
        /// test is &lt;=, a tie goes to the later point: for 25 with points 20 and 30 both errors
        /// are 5, so 30 is returned. An empty list returns null.
        /// </summary>
        public TemperatureMeasuringUncertaintySetPoint GetFilterPoints(TemperatureDUTSetPointDataBase setPointData)
        {
            var calTemperature = setPointData.TemperatureSetPoint;
            // Starting at double.MaxValue lets the first point with any finite difference become
            // the candidate.
            double max = double.MaxValue;
            double temperatureError = 0;
            TemperatureMeasuringUncertaintySetPoint result = null;
            foreach (var p in Points)
            {
                var pointTemp = p.SetPoint.ToUnit(calTemperature.Unit);
                if (pointTemp == setPointData.TemperatureSetPoint)
                    return p;
                temperatureError = Math.Abs(pointTemp.Value - calTemperature.Value);
                if (temperatureError <= max)
                {
                    max = temperatureError;
                    result = p;
                }
            }
            return result;
        }
    }
}
