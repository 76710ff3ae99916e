/*
 * Holds the temperature-specific settings of a unit under test (measuring range, two accuracy
 * specifications, calibration level, resolutions, communication and channel data) on top of
 * UUTBaseInfo, and maps them to and from a UUT record. ParseUUT fills the properties from a UUT,
 * turning missing nullable tolerances into NaN, and ConvertToUUT writes them back, turning NaN
 * into null, so the two form a round trip. GetTolerance and GetTolerance2 combine Accuracy or
 * Accuracy2 with MeasureRange into a tolerance band at a set point, so both must be populated
 * first. SetChannelInfo and GetUUTToolTip format the same data for acquisition channels and
 * display.
 */
using System;
using System.Text;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Controls;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class TemperatureUUTInfo : UUTBaseInfo
    {
        #region Fields
        /// <summary>
        /// Backing field for <see cref="Accuracy"/>.
        /// </summary>
        TemperatureAccuracy _Accuracy;

        /// <summary>
        /// Backing field for <see cref="Accuracy2"/>.
        /// </summary>
        TemperatureAccuracy _Accuracy2;

        /// <summary>
        /// Backing field for <see cref="Level"/>.
        /// </summary>
        TemperatureUUTCalibrationLevel _Level;

        /// <summary>
        /// Backing field for <see cref="MeasureRange"/>.
        /// </summary>
        TemperatureRange _MeasureRange;

        /// <summary>
        /// Backing field for <see cref="Resolution"/>.
        /// </summary>
        double _Resolution;

        /// <summary>
        /// Backing field for <see cref="ElectricalResolution"/>.
        /// </summary>
        double _ElectricalResolution;

        /// <summary>
        /// Holds the last string returned or assigned through AccuracyStr.
        /// </summary>
        string _AccuracyStr;
        #endregion

        #region Properties
        /// <summary>
        /// Shows the sub-type name, or the "---" placeholder when no sub-type is set.
        /// </summary>
        public virtual string Graduation
        {
            get
            {
                if (SubUUTType != null)
                {
                    return SubUUTType.Name;
                }
                else
                    return "---";

            }
        }

        /// <summary>
        /// Gets or sets the accuracy.
        /// </summary>
        /// <value>The accuracy.</value>
        public TemperatureAccuracy Accuracy
        {
            get { return _Accuracy; }
            set
            {
                SetPropertyValue<TemperatureAccuracy>(ref this._Accuracy, value, () => this.Accuracy);
            }
        }

        private TemperatureAccuracy _OriginalAccuracy = null;
        /// <summary>
        /// Gets or sets the accuracy.
        /// </summary>
        /// <value>The accuracy.</value>
        public TemperatureAccuracy OriginalAccuracy
        {
            get { return _OriginalAccuracy; }
            set
            {
                SetPropertyValue<TemperatureAccuracy>(ref this._OriginalAccuracy, value, () => this.OriginalAccuracy);
            }
        }

        /// <summary>
        /// Gets or sets the accuracy2.
        /// </summary>
        /// <value>The accuracy2.</value>
        public TemperatureAccuracy Accuracy2
        {
            get { return _Accuracy2; }
            set
            {
                SetPropertyValue<TemperatureAccuracy>(ref this._Accuracy2, value, () => this.Accuracy2);
            }
        }

        private TemperatureAccuracy _OriginalAccuracy2 = null;
        /// <summary>
        /// Gets or sets the accuracy2.
        /// </summary>
        /// <value>The accuracy2.</value>
        public TemperatureAccuracy OriginalAccuracy2
        {
            get { return _OriginalAccuracy2; }
            set
            {
                SetPropertyValue<TemperatureAccuracy>(ref this._OriginalAccuracy2, value, () => this.OriginalAccuracy2);
            }
        }

        /// <summary>
        /// Gets or sets the calibration level.
        /// </summary>
        /// <value>The calibration level.</value>
        public TemperatureUUTCalibrationLevel Level
        {
            get { return _Level; }
            set
            {
                // Passes the property name as a literal string rather than a lambda, so renaming
                // Level requires updating this text too.
                SetPropertyValue<TemperatureUUTCalibrationLevel>(ref this._Level, value, "Level");
            }
        }

        /// <summary>
        /// Gets or sets the measure range.
        /// </summary>
        /// <value>The measure range.</value>
        public TemperatureRange MeasureRange
        {
            get { return _MeasureRange; }
            set
            {
                SetPropertyValue<TemperatureRange>(ref this._MeasureRange, value, "MeasureRange");
            }
        }

        /// <summary>
        /// Written to UUTResolution by ConvertToUUT and read back from it by ParseUUT.
        /// </summary>
        public double Resolution
        {
            get { return _Resolution; }
            set
            {
                SetPropertyValue<double>(ref this._Resolution, value, "Resolution");
            }
        }

        /// <summary>
        /// Resolution/10
        /// </summary>
        public double Valuation
        {
            // Derived on every read with no backing field; for example, a Resolution of 0.1 gives
            // 0.01.
            get
            {
                return Resolution / 10;
            }
        }

        /// <summary>
        /// Round-trips through UUTResolution2 in ConvertToUUT and ParseUUT.
        /// </summary>
        public double ElectricalResolution
        {
            get { return _ElectricalResolution; }
            set
            {
                SetPropertyValue<double>(ref this._ElectricalResolution, value, () => this.ElectricalResolution);
            }
        }

        /// <summary>
        /// Gets the UUT range string.
        /// </summary>
        /// <value>The UUT range string.</value>
        public override string UUTRangeStr
        {
            get
            {
                // Returns an empty string instead of null when no range is set, so callers can
                // bind it directly.
                return MeasureRange == null ? "" : MeasureRange.ToString();
            }
        }

        public override string AccuracyStr
        {
            // The getter rebuilds the string from Accuracy on each read, so a value stored through
            // the setter is replaced the next time the property is read.
            get
            {
                _AccuracyStr = Accuracy == null ? "" : Accuracy.ToString();
                return _AccuracyStr;
            }
            set
            {
                _AccuracyStr = value;
            }
        }

        /// <summary>
        /// Gets the calibration levels.
        /// </summary>
        [field: NonSerialized()]
        ObservableCollection<TemperatureUUTCalibrationLevel> _CalibrationLevels;
        /// <summary>
        /// The backing field is excluded from serialization, so a deserialized instance starts with
        /// a null collection until one is assigned.
        /// </summary>
        public ObservableCollection<TemperatureUUTCalibrationLevel> CalibrationLevels
        {
            get { return this._CalibrationLevels; }
            set
            {
                SetPropertyValue<ObservableCollection<TemperatureUUTCalibrationLevel>>(ref this._CalibrationLevels, value, () => this.CalibrationLevels);
            }
        }

        /// <summary>
        /// A fixed default of 180 that a derived class can override.
        /// </summary>
        public virtual int PanelWith
        {
            get { return 180; }
        }

        /// <summary>
        /// Defaults to false here; a derived class can override it.
        /// </summary>
        public virtual bool IsNeedEstimateReading
        {
            get { return false; }
        }

        string _CommunicationLineNo;
        public string CommunicationLineNo
        {
            get { return _CommunicationLineNo; }
            set
            {
                SetPropertyValue<string>(ref this._CommunicationLineNo, value, () => this.CommunicationLineNo);
            }
        }

        string _CommunicableDUTDevicePrimaryKey;
        public string CommunicableDUTDevicePrimaryKey
        {
            get { return _CommunicableDUTDevicePrimaryKey; }
            set
            {
                SetPropertyValue<string>(ref this._CommunicableDUTDevicePrimaryKey, value, () => this.CommunicableDUTDevicePrimaryKey);
            }
        }

        string _Channel;
        public string Channel
        {
            get { return _Channel; }
            set
            {
                SetPropertyValue<string>(ref this._Channel, value, () => this.Channel);
            }
        }

        bool _PerEvaluationLevel;
        public bool PerEvaluationLevel
        {
            get { return _PerEvaluationLevel; }
            set
            {
                SetPropertyValue<bool>(ref this._PerEvaluationLevel, value, () => this.PerEvaluationLevel);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The parameterless constructor leaves every field at its default, so Accuracy and
        /// MeasureRange stay null until they are assigned or ParseUUT runs.
        /// </summary>
        public TemperatureUUTInfo() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureUUTInfo"/> class.
        /// </summary>
        /// <param name="uut">The uut.</param>
        public TemperatureUUTInfo(UUT uut) : base(uut) { }

        /// <summary>
        /// Converts to uut.
        /// </summary>
        /// <returns></returns>
        public override UUT ConvertToUUT()
        {
            // Begins with the base conversion and then overlays the temperature fields onto that
            // record.
            UUT ret = base.ConvertToUUT();
            // This level is overwritten below by Accuracy.Level whenever Accuracy is non-null, so
            // it only survives when there is no accuracy.
            ret.TemperatureCalibrationLevel = Level;
            ret.UUTSubType = SubUUTType;
            ret.UUTResolution = Resolution;
            ret.UUTResolution2 = ElectricalResolution;
            // The range fields are copied only for a non-empty range; otherwise ret keeps whatever
            // the base conversion produced. InputSignalTypeID is set to 0 only on this path.
            if (MeasureRange != null && !MeasureRange.IsEmpty())
            {
                ret.InputSignalTypeID = 0;
                ret.InputSignalLRV = MeasureRange.Lower.Value;
                ret.InputSignalURV = MeasureRange.Upper.Value;
                ret.TemperatureUnitObject = MeasureRange.Unit;
                ret.InputSignalString = MeasureRange.ToString();
            }

            //Accuracy
            if (Accuracy != null)
            {
                //Level
                ret.TemperatureCalibrationLevel = Accuracy.Level;
                //Tolerance type
                ret.SelectedTemperatureAccuracyType = Accuracy.Type;
                //Tolerance value
                if (double.IsNaN(Accuracy.Value))
                    ret.ToleranceSpan = null;
                else
                    ret.ToleranceSpan = Accuracy.Value;
                //Tolerance value2
                if (double.IsNaN(Accuracy.Value2))
                    ret.ToleranceReading = null;
                else
                    ret.ToleranceReading = Accuracy.Value2;

                // For full-span accuracy the unit becomes the percent-of-full-scale marker, and it
                // is written to this instance's UUT property rather than to ret.
                if (Accuracy.Type == TemperatureAccuracyType.FullSpan)
                    this.UUT.ToleranceUnit = "%FS";
                //Custom
                ret.CustomTemperatureTolerance = Accuracy.CustomTolerance;
            }



            //Accuracy2
            if (Accuracy2 != null)
            {
                //Tolerance type
                ret.SelectedTemperatureAccuracyType2 = Accuracy2.Type;
                //Tolerance value
                ret.ToleranceFullSpan2 = Accuracy2.Value;
                // ToleranceFullSpan2 above receives Value unchanged, NaN included, while
                // ToleranceSpan2 maps NaN to null the same way the first accuracy does.
                if (double.IsNaN(Accuracy2.Value))
                    ret.ToleranceSpan2 = null;
                else
                    ret.ToleranceSpan2 = Accuracy2.Value;
                //Tolerance value2
                if (double.IsNaN(Accuracy2.Value2))
                    ret.ToleranceReading2 = null;
                else
                    ret.ToleranceReading2 = Accuracy2.Value2;
                //Custom
                ret.CustomTemperatureTolerance2 = Accuracy2.CustomTolerance;

                // Mirrors the full-span unit handling of the first accuracy, writing
                // ToleranceUnit2 on this instance's UUT property.
                if (Accuracy2.Type == TemperatureAccuracyType.FullSpan)
                    this.UUT.ToleranceUnit2 = "%FS";
            }

            return ret;
        }

        /// <summary>
        /// Parses the UUT.
        /// </summary>
        /// <param name="uut">The uut.</param>
        public override void ParseUUT(UUT uut)
        {
            // The base parse runs first, so the temperature fields below can overwrite anything it
            // set.
            base.ParseUUT(uut);

            // Taken as-is, so a null sub-type makes Graduation show "---" and tooltips show an
            // empty name.
            SubUUTType = uut.UUTSubType;
            // The range is rebuilt only when both limits are present and the unit is non-empty;
            // otherwise the previous MeasureRange is kept. TemperatureUnitObject is dereferenced
            // here and again in the accuracy initializers below, so the record must supply one.
            if (uut.InputSignalLRV != null && uut.InputSignalURV != null && !uut.TemperatureUnitObject.IsEmpty())
            {
                MeasureRange = new TemperatureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.TemperatureUnitObject);
            }

            #region AccuracyParsing

            #region AccuracyParsing
            // A fresh object replaces any earlier Accuracy on each parse. A missing span or
            // reading becomes NaN, which ConvertToUUT turns back into null.
            Accuracy = new TemperatureAccuracy()
            {
                Type = uut.SelectedTemperatureAccuracyType,
                Level = uut.TemperatureCalibrationLevel,
                Value = uut.ToleranceSpan.HasValue? uut.ToleranceSpan.Value :Double.NaN,
                Value2 = uut.ToleranceReading.HasValue? uut.ToleranceReading.Value : Double.NaN,
                CustomTolerance = uut.CustomTemperatureTolerance,
                RangeUnit = uut.TemperatureUnitObject.Display,
                UUTTypeID = uut.UUTTypeID,
            };


            // Built the same way as Accuracy, except that no Level is taken from the record.
            Accuracy2 = new TemperatureAccuracy()
            {
                Type = uut.SelectedTemperatureAccuracyType2,
                Value = uut.ToleranceSpan2.HasValue?uut.ToleranceSpan2.Value: Double.NaN,
                Value2 = uut.ToleranceReading2.HasValue?uut.ToleranceReading2.Value:Double.NaN,
                CustomTolerance = uut.CustomTemperatureTolerance2,
                RangeUnit = uut.TemperatureUnitObject.Display,
                UUTTypeID = uut.UUTTypeID,
            };




            // The unit's own level comes from TMPLevelID and ToleranceLevelString, separately from
            // Accuracy.Level, which comes from TemperatureCalibrationLevel.
            Level = new TemperatureUUTCalibrationLevel()
            {
                LevelID = uut.TMPLevelID,
                LevelName = uut.ToleranceLevelString,
            };

            //Reslution
            if (uut.UUTResolution != null)
            {
                // Only overwritten when the record has a value; a null leaves the current
                // Resolution unchanged instead of resetting it.
                Resolution = uut.UUTResolution.Value;
            }
            //Electrical Resolution
            if (uut.UUTResolution2 != null)
            {
                // Same rule as Resolution: a null in the record keeps the existing
                // ElectricalResolution.
                ElectricalResolution = uut.UUTResolution2.Value;
            }

            #endregion
            #endregion


        }
        #endregion

        #region Tolerance
        /// <summary>
        /// Gets the tolerance.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <returns></returns>
        public virtual TemperatureRange GetTolerance(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            // The thermistor B-value test is checked before the accuracy type and wins over it.
            // Accuracy must be non-null, and the returned band is symmetric around zero in the
            // range unit.
            if (Accuracy.IsThermistorTestBValue)
            {
                double tolerance = Accuracy.ResistanceTolerance;
                return new TemperatureRange(-tolerance, tolerance, MeasureRange.Unit);
            }
            else
            {
                // An ACalLevel accuracy with no Level matches none of the later branches and ends
                // at the empty range.
                if (Accuracy.Type == TemperatureAccuracyType.ACalLevel && Accuracy.Level != null)
                {
                    TemperatureTolerance tolerance = Accuracy.Level.GetTemperatureTolerance(t);
                    if (tolerance != null)
                    {
                        TemperatureToleranceExpressionParameter parameter = new TemperatureToleranceExpressionParameter();
                        parameter.SetPoint = t;
                        parameter.Range = MeasureRange;
                        // The tolerance is expressed in the set point's unit, which can differ
                        // from the measuring range unit.
                        parameter.ToleranceUnit = t.Unit;

                        return tolerance.GetTemperatureToleranceRange(parameter);
                    }
                }
                else if (Accuracy.Type == TemperatureAccuracyType.FullSpan)
                {
                    // A percentage of the absolute span; for example, a span of 200 with Value 0.5
                    // gives 200 × 0.5 × 0.01 = 1, so the band is −1 to +1.
                    double tolerance = Math.Abs(MeasureRange.GetSpan()) * Accuracy.Value * 0.01;
                    return new TemperatureRange(-tolerance, tolerance, MeasureRange.Unit);
                }
                else if (Accuracy.Type == TemperatureAccuracyType.RegularLevel)
                {
                    // RegularLevel uses the same percentage-of-span formula as FullSpan.
                    double tolerance = Math.Abs(MeasureRange.GetSpan()) * Accuracy.Value * 0.01;
                    return new TemperatureRange(-tolerance, tolerance, MeasureRange.Unit);
                }
                else if (Accuracy.Type == TemperatureAccuracyType.FixedValue)
                {
                    // Value is an absolute half-width; Value 0.3 gives −0.3 to +0.3 in the range
                    // unit.
                    return new TemperatureRange(-Accuracy.Value, Accuracy.Value, MeasureRange.Unit);
                }
                else if (Accuracy.Type == TemperatureAccuracyType.Range ||
                    Accuracy.Type == TemperatureAccuracyType.Deadband)
                {
                    // The two values are used as the lower and upper bounds directly, so the band
                    // can be asymmetric; Value −0.5 and Value2 1.0 give −0.5 to 1.0.
                    return new TemperatureRange(Accuracy.Value, Accuracy.Value2, MeasureRange.Unit);
                }
                else if (Accuracy.Type == TemperatureAccuracyType.Custom)
                {
                    // The custom tolerance chooses the rule that applies at this set point; a null
                    // tolerance object or no matching rule falls through to the empty range.
                    if (Accuracy.CustomTolerance != null)
                    {
                        TemperatureTolerance tolerance = Accuracy.CustomTolerance.GetTemperatureTolerance(t);
                        if (tolerance != null)
                        {
                            TemperatureToleranceExpressionParameter parameter = new TemperatureToleranceExpressionParameter();
                            parameter.SetPoint = t;
                            parameter.Range = MeasureRange;
                            parameter.ToleranceUnit = t.Unit;

                            return tolerance.GetTemperatureToleranceRange(parameter);
                        }
                    }
                }
                // Returned for any type not handled above or when an ACalLevel or custom rule
                // yields nothing, so callers must check for an empty range.
                return TemperatureRange.Empty;
            }
        }

        /// <summary>
        /// Gets the tolerance.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <returns></returns>
        public virtual TemperatureRange GetTolerance2(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            // Handles the second accuracy with the same rules as GetTolerance, but with no
            // thermistor check and no RegularLevel branch, so a RegularLevel Accuracy2 yields the
            // empty range. Accuracy2 must be non-null.
            if (Accuracy2.Type == TemperatureAccuracyType.ACalLevel && Accuracy2.Level != null)
            {
                TemperatureTolerance tolerance = Accuracy2.Level.GetTemperatureTolerance(t);
                if (tolerance != null)
                {
                    TemperatureToleranceExpressionParameter parameter = new TemperatureToleranceExpressionParameter();
                    parameter.SetPoint = t;
                    parameter.Range = MeasureRange;
                    parameter.ToleranceUnit = t.Unit;

                    return tolerance.GetTemperatureToleranceRange(parameter);
                }
            }
            else if (Accuracy2.Type == TemperatureAccuracyType.FullSpan)
            {
                // Worked as in GetTolerance: a span of 100 with Value 1 gives −1 to +1.
                double tolerance = Math.Abs(MeasureRange.GetSpan()) * Accuracy2.Value * 0.01;
                return new TemperatureRange(-tolerance, tolerance, MeasureRange.Unit);
            }
            else if (Accuracy2.Type == TemperatureAccuracyType.FixedValue)
            {
                return new TemperatureRange(-Accuracy2.Value, Accuracy2.Value, MeasureRange.Unit);
            }
            else if (Accuracy2.Type == TemperatureAccuracyType.Range ||
                Accuracy2.Type == TemperatureAccuracyType.Deadband)
            {
                // Value and Value2 become the lower and upper bounds without reordering.
                return new TemperatureRange(Accuracy2.Value, Accuracy2.Value2, MeasureRange.Unit);
            }
            else if (Accuracy2.Type == TemperatureAccuracyType.Custom)
            {
                if (Accuracy2.CustomTolerance != null)
                {
                    TemperatureTolerance tolerance = Accuracy2.CustomTolerance.GetTemperatureTolerance(t);
                    if (tolerance != null)
                    {
                        TemperatureToleranceExpressionParameter parameter = new TemperatureToleranceExpressionParameter();
                        parameter.SetPoint = t;
                        parameter.Range = MeasureRange;
                        parameter.ToleranceUnit = t.Unit;

                        return tolerance.GetTemperatureToleranceRange(parameter);
                    }
                }
            }
            // Every unmatched type or missing rule ends here.
            return TemperatureRange.Empty;
        }
        #endregion

        /// <summary>
        /// Gets the UUTToolTip
        /// </summary>
        /// <returns></returns>
        public override string GetUUTToolTip()
        {
            // Builds three label:value lines joined by CRLF: graduation, factory number (labelled
            // by the global factory-number setting) and UUT name.
            return string.Format
                ("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}",
                     LanguageHelper.Instance.GetString("LANG_UUT_GRADUATION"),
                     SubUUTType == null ? "" : SubUUTType.Name,
                     GlobalParam.Instance.FactoryNoSetting.Name,
                     FactoryNo,
                     LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"),
                     UUTName);
        }


        /// <summary>
        /// Sets the channel info.</summary>
        /// <param name="channelInfo">The channel info.</param>
        public virtual void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            // A null channel leaves nothing to fill, so the method returns without changes.
            if (channelInfo == null)
                return;
            // Tags the channel with the sequence number and factory number; for example, sequence
            // 3 and factory number A12 give "DUT3:A12".
            channelInfo.InstrumentInfo2 = "DUT" + this.SequenceNumber.ToString() + ":" + FactoryNo;
            if (SubUUTType != null)
                channelInfo.InstrumentInfo3 = SubUUTType.Name;
            else
                channelInfo.InstrumentInfo3 = "";
            // Falls back to an empty string when there is no range or no range unit, so the
            // channel never receives null here.
            if (MeasureRange != null && MeasureRange.Unit != null)
                channelInfo.InstrumentInfo4 = MeasureRange.Unit.Display;
            else
                channelInfo.InstrumentInfo4 = "";
            // The switch type is always set to thermopile and the sensor name is cleared, whatever
            // the channel held before.
            channelInfo.SwitchType = Selbera.Comm.Data.Common.TemperatureSwitchType.Thermopile;
            channelInfo.SensorName = "";
            // Only the first measuring item is passed on; a null or empty list leaves the
            // channel's existing item unchanged.
            if (this.MeasuringItem != null && this.MeasuringItem.Count > 0)
            {
                channelInfo.MeasuringItem = this.MeasuringItem[0];
            }
            // The current measuring gear is copied on every call.
            channelInfo.Gear = PresentMeasuringGear;
        }

        /// <summary>
        /// Gets the measure range unit.
        /// </summary>
        /// <returns></returns>
        public override string GetMeasureRangeUnit()
        {
            // Returns an empty string for a null or empty range; otherwise it returns the unit's
            // display text.
            return (MeasureRange != null && !MeasureRange.IsEmpty()) ? MeasureRange.Unit.Display : string.Empty;
        }

        /// <summary>
        /// Multichannel is disabled by default; a derived class can override this.
        /// </summary>
        public virtual bool GetEnableMultichannel()
        {
            return false;
        }

        /// <summary>
        /// The default reports false for any collection, including null, without looking at the
        /// channels.
        /// </summary>
        public virtual bool VerifyChannel(ObservableCollection<DataAcquisitionChannelInfoBase> channelInfos)
        {
            return false;
        }
    }
}
