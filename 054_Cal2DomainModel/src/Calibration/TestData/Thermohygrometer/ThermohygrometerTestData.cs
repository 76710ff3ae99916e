/*
 * Holds thermohygrometer calibration test data: display digit counts, temperature and humidity
 * units, the ordering of profile set points, and the extraction of repeatability samples for a
 * Type A uncertainty component. The constructor runs three steps in order: calibration-item setup,
 * profile initialization, then collection binding. DataMapping reruns only the binding step.
 * InitilizeProfile makes sure a thermohygrometer profile exists and takes each unit from the
 * profile's set-point unit text, falling back to the device's measure-range unit.
 * GetIndicationRepeatabiletyData finds the indication item's set point that matches a requested
 * value and turns its readings into one sample series.
 */
namespace Cal2.DomainModel.Calibration.TestData.Thermohygrometer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Xml.Serialization;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
    using Cal2.DomainModel.Calibration.TestItem;
    using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Uncertainty.Components;
    using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
    using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
    using Cal2.MetrologyBase;
    using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Abstract base whose hooks here are empty or return true, leaving item setup, binding and
    /// validation to subclasses; fields marked NonSerialized are left out when instances are
    /// serialized.
    /// </summary>
    [Serializable]
    public abstract class ThermohygrometerTestData : TestDataBase
    {
        /// <summary>
        /// The base getter builds a new empty collection on every read, so anything added to the
        /// returned collection is not kept; GetIndicationRepeatabiletyData reads its indication
        /// item through this property.
        /// </summary>
        public virtual ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>();
            }
        }

        /// <summary>
        /// Like TestItems, the base getter returns a new empty collection on each read.
        /// </summary>
        public virtual ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>();
            }
        }

        #region Data Fields

        /// <summary>
        /// Number of decimals shown for device temperature readings; InitializeDecimalDigits sets
        /// it to 2. Every property in this region stores its value through SetPropertyValue,
        /// passing a lambda that names the property.
        /// </summary>
        private int _TemperatureDigits;
        public int TemperatureDigits
        {
            get { return this._TemperatureDigits; }
            set
            {
                this.SetPropertyValue(ref this._TemperatureDigits, value, () => this.TemperatureDigits);
            }
        }

        /// <summary>
        /// Number of decimals for reference humidity readings; InitializeDecimalDigits sets it to
        /// 0.
        /// </summary>
        private int _RefHumidityDigits;
        public int RefHumidityDigits
        {
            get { return this._RefHumidityDigits; }
            set
            {
                this.SetPropertyValue(ref this._RefHumidityDigits, value, () => this.RefHumidityDigits);
            }
        }

        private int _RefTemperatureDigits;
        public int RefTemperatureDigits
        {
            get { return this._RefTemperatureDigits; }
            set
            {
                this.SetPropertyValue(ref this._RefTemperatureDigits, value, () => this.RefTemperatureDigits);
            }
        }

        private int _HumidityDigits;
        public int HumidityDigits
        {
            get { return this._HumidityDigits; }
            set
            {
                this.SetPropertyValue(ref this._HumidityDigits, value, () => this.HumidityDigits);
            }
        }

        /// <summary>
        /// Unit for temperature set points, assigned by InitilizeProfile from the profile text or
        /// the device's temperature measure range.
        /// </summary>
        private Unit _TemperatureUnit;
        public Unit TemperatureUnit
        {
            get { return this._TemperatureUnit; }
            set
            {
                this.SetPropertyValue(ref this._TemperatureUnit, value, () => this.TemperatureUnit);
            }
        }

        /// <summary>
        /// Unit for humidity set points, chosen the same way as TemperatureUnit but from the
        /// humidity settings.
        /// </summary>
        private Unit _HumidityUnit;
        public Unit HumidityUnit
        {
            get { return this._HumidityUnit; }
            set
            {
                this.SetPropertyValue(ref this._HumidityUnit, value, () => this.HumidityUnit);
            }
        }	
		
        /// <summary>
        /// Not serialized, so after deserialization this is null until something assigns it again.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<string> _ReadingTimeTexts;
        public ObservableCollection<string> ReadingTimeTexts
        {
            get { return this._ReadingTimeTexts; }
            set
            {
                this.SetPropertyValue(ref this._ReadingTimeTexts, value, () => this.ReadingTimeTexts);
            }
        }

        /// <summary>
        /// Not serialized, so after deserialization this reads false until it is set again.
        /// </summary>
        [NonSerialized]
        private bool _IsOneTime;
        public bool IsOneTime
        {
            get { return this._IsOneTime; }
            set
            {
                this.SetPropertyValue(ref this._IsOneTime, value, () => this.IsOneTime);
            }
        }
        #endregion

        /// <summary>
        /// Items are set up first with isNew true, then the profile and units, then the bindings.
        /// Because all three calls are virtual, subclass overrides run before the subclass
        /// constructor body has executed.
        /// </summary>
        public ThermohygrometerTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            this.InitialCalibrationItems(true, calItemsSetting);
            this.InitilizeProfile();
            this.InitializeCollectionBinding();
        }

        /// <summary>
        /// Accepts every set point; together with InitialSingleSetPoint and CalculateSingleSetPoint
        /// this leaves per-point work to subclasses.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override void InitialSingleSetPoint(Cal2.DomainModel.Calibration.SetPointData.SetPointDataBase spData)
        {

        }

        /// <summary>
        /// Reports success without computing anything.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override void Initialize()
        {

        }

        /// <summary>
        /// Units must be chosen before the base overload at the end runs. Whenever a fallback unit
        /// is needed, UUTInfo has to be a ThermohygrometerDUTInfo, because thePhysUUT is
        /// dereferenced without a check.
        /// </summary>
        public override void InitilizeProfile()
        {
            var thePro = this.Profile as ThermohygrometerCalibrationProfile;
            var thePhysUUT = this.UUTInfo as ThermohygrometerDUTInfo;

            // A missing profile, or one of another type, is replaced by a new default
            // thermohygrometer profile, so thePro is non-null from here on.
            if (thePro == null)
            {
                this.Profile = new ThermohygrometerCalibrationProfile();
                thePro = this.Profile as ThermohygrometerCalibrationProfile;
            }

            // 溫度設定點單位
            if (string.IsNullOrEmpty(thePro?.SetPointTemperatureUnit))
            {   
                this.TemperatureUnit = thePhysUUT.TemperatureMeasureRange.Unit;
            }
            else
            {
                // Non-empty text is parsed. If it parses to an empty unit, the device range unit
                // is used, the same as for null or "" text.
                Unit setPointUnit = Unit.Parse(thePro.SetPointTemperatureUnit);
                this.TemperatureUnit = setPointUnit.IsEmpty() ? thePhysUUT.TemperatureMeasureRange.Unit : setPointUnit;
            }

            // 濕度設定點單位
            if (string.IsNullOrEmpty(thePro?.SetPointHumidityUnit))
            {
                this.HumidityUnit = thePhysUUT.HumidityMeasureRange.Unit;
            }
            else
            {
                // Same rule as for temperature: the parsed humidity unit is used unless it is
                // empty.
                Unit setPointUnit = Unit.Parse(thePro.SetPointHumidityUnit);
                this.HumidityUnit = setPointUnit.IsEmpty() ? thePhysUUT.HumidityMeasureRange.Unit : setPointUnit;
            }

            // Calls the base overload only after TemperatureUnit and HumidityUnit are both
            // assigned.
            this.InitilizeProfile(true);
        }

        /// <summary>
        /// Constructor hook, called first with isNew true and the calibration item settings passed
        /// in.
        /// </summary>
        public virtual void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {

        }

        public virtual bool ValidFullData()
        {
            return true;
        }

        /// <summary>
        /// Mapping here consists only of rebuilding the collection bindings.
        /// </summary>
        public override void DataMapping()
        {
            this.InitializeCollectionBinding();
        }

        public virtual void InitializeCollectionBinding()
        {

        }

        /// <summary>
        /// Device readings get two decimals and reference readings none.
        /// </summary>
        public virtual void InitializeDecimalDigits()
        {
            this.TemperatureDigits = 2;
            this.RefTemperatureDigits = 0;
            this.HumidityDigits = 2;
            this.RefHumidityDigits = 0;
        }

        /// <summary>
        /// Profile must be a ThermohygrometerCalibrationProfile, since thePro is used without a
        /// null check. Each test item's points are regrouped in the order temperature, humidity,
        /// single humidity, dew point. Only these four point types are put back.
        /// </summary>
        public void SortSetPoint()
        {
            var thePro = this.Profile as ThermohygrometerCalibrationProfile;
            for (int i = 0; i < thePro.TestItems.Count; i++)
            {
                //製作顯示順序
                int displaySeq = 1;

                // Temperature and dew point groups sort by SetPoint, and the two humidity groups
                // by HumiditySetPoint. OrderBy is stable, so points with equal set points keep
                // their relative order.
                IEnumerable<ThermohygroGeneralCalibrationPoint> tempPoints = thePro.TestItems[i].Points.OrderBy(point => point.SetPoint)
                    .Where(point => point.PointType == ThermohygroCalibrationPointType.TemperaturePoint);

                IEnumerable<ThermohygroGeneralCalibrationPoint> humidityPoints = thePro.TestItems[i].Points.OrderBy(point => point.HumiditySetPoint)
                    .Where(point => point.PointType == ThermohygroCalibrationPointType.HumidityPoint);

                IEnumerable<ThermohygroGeneralCalibrationPoint> singleHumidityPoints = thePro.TestItems[i].Points.OrderBy(point => point.HumiditySetPoint)
                    .Where(point => point.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint);

                IEnumerable<ThermohygroGeneralCalibrationPoint> dewPoints = thePro.TestItems[i].Points.OrderBy(point => point.SetPoint)
                    .Where(point => point.PointType == ThermohygroCalibrationPointType.DewpointPoint);

                // The four queries are deferred, but their source was fixed when they were built,
                // so they still read the old collection. The new collection starts empty and is
                // filled without enumerating the collection being added to.
                thePro.TestItems[i].Points = new ObservableCollection<ThermohygroGeneralCalibrationPoint>();

                foreach (var point in tempPoints)
                {
                    point.SequenceNumber = displaySeq++;
                    thePro.TestItems[i].Points.Add(point);
                }

                foreach (var point in humidityPoints)
                {
                    point.SequenceNumber = displaySeq++;
                    thePro.TestItems[i].Points.Add(point);
                }

                foreach (var point in singleHumidityPoints)
                {
                    point.SequenceNumber = displaySeq++;
                    thePro.TestItems[i].Points.Add(point);
                }

                foreach (var point in dewPoints)
                {
                    point.SequenceNumber = displaySeq++;
                    thePro.TestItems[i].Points.Add(point);
                }
            }
        }

        /// <summary>
        /// Builds at most one SingleGroupRepeatabiletyData group. dataSourceTypeID selects device
        /// readings, standard readings, or their difference.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var retDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Takes the first test item that is an IndicationTestItemBase; its binding collections
            // hold the set point data.
            var indicationTestItem = this.TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
            var thePhysUUT = this.UUTInfo as ThermohygrometerDUTInfo;

            bool isHumidity = thePhysUUT.IsHumidity;
            // Dual unit covers transmitters, and sensors whose sub-type ID is 60004001. For those,
            // device readings use the converted values instead of the raw ones.
            bool isDualUnit = (this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER || (this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR	&& this.UUTInfo.SubUUTType?.UUTTypeID == 60004001))? true : false;
            // Dew point meters are checked first in every branch below, so they always sample dew
            // point temperature, whatever isHumidity says.
            bool isDewpoint = this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER;
			
            ThermohygrometerSetPointData spData = null;

            // Lookup tries the entry at setpointIndex first and scans by value only when that
            // entry's set point differs. Both checks use exact double equality. Example: if index
            // 2 holds 25.0 and setpoint is 25.0, entry 2 is taken directly; a request for 30.0
            // returns the first entry equal to 30.0. setpointIndex must be a valid index, or the
            // indexer throws ArgumentOutOfRangeException.
            if (!isHumidity)
            {
                // Temperature-only data may be stored in the humidity collection. It is still
                // matched on SetPoint there.
                if (indicationTestItem.IsTemperatureDataInHumidity)
                {
                    spData = indicationTestItem.HumidityBindingCollection[setpointIndex].SetPoint == setpoint ?
                    indicationTestItem.HumidityBindingCollection[setpointIndex] :
                    indicationTestItem.HumidityBindingCollection.FirstOrDefault(t => t.SetPoint == setpoint);
                }
                else 
                {
                    spData = indicationTestItem.TemperatureBindingCollection[setpointIndex].SetPoint == setpoint ?
                    indicationTestItem.TemperatureBindingCollection[setpointIndex] :
                    indicationTestItem.TemperatureBindingCollection.FirstOrDefault(t => t.SetPoint == setpoint);
                }
            }
            else
            {
                // Humidity devices match on HumiditySetPoint rather than SetPoint.
                spData = indicationTestItem.HumidityBindingCollection[setpointIndex].HumiditySetPoint == setpoint ?
                indicationTestItem.HumidityBindingCollection[setpointIndex] :
                indicationTestItem.HumidityBindingCollection.FirstOrDefault(t => t.HumiditySetPoint == setpoint);
            }

            // With no matching set point the caller gets an empty collection, not null.
            if (spData == null)
                return retDatas;

            // The group is sized by the device reading count and uses UUTDecimalDigits. Its Datas
            // list is replaced on the next line before any values are added.
            var newData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, spData.UUTReadingValues.Count, this.UUTDecimalDigits);
            newData.Datas = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();

            // If the parsed source is none of the three handled kinds, the loop adds nothing, and
            // the group is still returned with empty Datas.
            var TypeASource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            // Reading i of the device list is paired with reading i of the standard list in the
            // reference and difference branches. The standard list therefore needs at least as
            // many entries as UUTReadingValues.
            for (int i = 0; i < spData.UUTReadingValues.Count; i++)
            {
                if (TypeASource == TypeAComponentDataSource.FromData)
                {
                    if (isDewpoint)
                    {
                        // Decimals come from the device's temperature data digits, because dew
                        // point is a temperature.
                        newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.UUTReadingValues[i].DewPointTemperature.Value });
                    }
                    else if (isHumidity)
                    {
                        if (isDualUnit)
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.HumidityDataDigits, Value = spData.UUTReadingValues[i].HumidityValueConverted.Value });
                        else
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.HumidityDataDigits, Value = spData.UUTReadingValues[i].HumidityValue.Value });
                    }
                    else
                    {
                        if (isDualUnit)
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.UUTReadingValues[i].TemperatureValueConverted.Value });
                        else
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.UUTReadingValues[i].TemperatureValue.Value });
                    }
                }
                else if (TypeASource == TypeAComponentDataSource.FromRefData)
                {
                    // Reference readings are always taken unconverted, even for dual-unit devices.
                    if (isDewpoint)
                    {
                        newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.StandardReadingValues[i].DewPointTemperature.Value });
                    }
                    else if (isHumidity)
                        newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.HumidityDataDigits, Value = spData.StandardReadingValues[i].HumidityValue.Value });
                    else
                        newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.StandardReadingValues[i].TemperatureValue.Value });
                }
                else if (TypeASource == TypeAComponentDataSource.FromDIFData)
                {
                    // Each sample is device minus standard. Example: device 25.3 and standard 25.1
                    // give 0.2, subject to floating-point rounding. For dual-unit devices the
                    // converted device value is subtracted from the standard's raw value.
                    if (isDewpoint)
                    {
                        newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.UUTReadingValues[i].DewPointTemperature.Value - spData.StandardReadingValues[i].DewPointTemperature.Value });
                    }
                    else if (isHumidity)
                    {
                        if (isDualUnit)
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.HumidityDataDigits, Value = spData.UUTReadingValues[i].HumidityValueConverted.Value - spData.StandardReadingValues[i].HumidityValue.Value });
                        else
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.HumidityDataDigits, Value = spData.UUTReadingValues[i].HumidityValue.Value - spData.StandardReadingValues[i].HumidityValue.Value });
                    }
                    else
                    {
                        if (isDualUnit)
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.UUTReadingValues[i].TemperatureValueConverted.Value - spData.StandardReadingValues[i].TemperatureValue.Value });
                        else
                            newData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = thePhysUUT.TemperatureDataDigits, Value = spData.UUTReadingValues[i].TemperatureValue.Value - spData.StandardReadingValues[i].TemperatureValue.Value });
                    }
                }
            }

            // The result always holds exactly one group when a set point was found.
            retDatas.Add(newData);

            return retDatas;
        }
    }
}
