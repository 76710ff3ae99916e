using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.Configuration.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Temperature;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures
{
    [Serializable]
    public class TemperatureDUTCertificateData : SimpleViewModel
    {
        protected Unit _SetPointUnit;
        public Unit SetPointUnit
        {
            get { return _SetPointUnit; }
            set { SetPropertyValue(ref _SetPointUnit, value, () => SetPointUnit); }
        }

        protected Unit _ValueUnit;
        public Unit ValueUnit
        {
            get { return _ValueUnit; }
            set { SetPropertyValue(ref _ValueUnit, value, () => ValueUnit); }
        }
        public string ValueUnitString
        {
            get
            {
                // "Ohm" in the unit text is shown as the Ω sign.
                if (ValueUnit.IsEmpty())
                    return "";
                else
                    return ValueUnit.Display.Replace("Ohm", "Ω");
            }
        }

        private ObservableCollection<TemperatureCertificateSetPointData> _Points;
        public ObservableCollection<TemperatureCertificateSetPointData> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref _Points, value, () => Points); }
        }

        public TemperatureDUTCertificateData()
        {
            Points = new ObservableCollection<TemperatureCertificateSetPointData>();
        }

        public TemperatureDUTCertificateData(Unit setPointUnit, Unit valueUnit)
            : this()
        {
            SetPointUnit = setPointUnit;
            ValueUnit = valueUnit;
        }

        public bool IsValidData()
        {
            // Data is usable only with both units set, at least one point, and every point
            // carrying a value.
            if (SetPointUnit.IsEmpty() || ValueUnit.IsEmpty() || Points == null || Points.Count == 0)
                return false;

            return !Points.Any(t => t.Value == null);
        }

        public PhysicalQuantity GetCertificateValue(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            TemperatureCertificateSetPointData foundData =
                Points.FirstOrDefault(t =>
                {
                    // Each stored set point is converted to a Temperature in SetPointUnit so that
                    // it can be subtracted from the point's temperature.
                    Temperature temp = new Temperature(t.SetPoint, SetPointUnit);

                    // A set point matches when it lies within 0.0001 of the calibration
                    // temperature; the first match wins if there are several.
                    if (System.Math.Abs((temp - cpInfo.BindingCalPointTemperature).Value) < 0.0001)
                        return true;
                    else
                        return false;
                });

            // No matching set point, or a match without a value, gives PhysicalQuantity.Empty
            // instead of an error.
            if (foundData == null || foundData.Value == null)
                return PhysicalQuantity.Empty;

            return new PhysicalQuantity(foundData.Value.Value, ValueUnit);
        }
    }


    [Serializable]
    public class TemperatureCertificateSetPointData : SimpleViewModel, ISequencedObject
    {
        private double _SetPoint;
        public double SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); }
        }

        /// <summary>
        /// Null means the certificate has no value for this set point yet, and it makes IsValidData
        /// false.
        /// </summary>
        private double? _Value;
        public double? Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }

        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        public TemperatureCertificateSetPointData() 
            : base()
        {

        }

        public TemperatureCertificateSetPointData(double setPoint, double? value)
            : base()
        {
            SetPoint = setPoint;
            Value = value;
        }
    }
}
