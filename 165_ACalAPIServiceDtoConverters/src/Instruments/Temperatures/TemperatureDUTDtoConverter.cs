/*
 * Converts temperature instruments in both directions between the domain-side TemperatureUUTInfo
 * objects and the TemperatureDUTInfo transfer objects. Each Convert override first lets
 * UUTDtoConverter copy the shared instrument fields, then adds the accuracies, measure range,
 * calibration level and resolutions. AccuracyConverter and TemperatureAccuracyConverter translate
 * between the domain TemperatureAccuracy, where a Type value says which fields apply, and the
 * transfer-side Accuracy subclasses, where the runtime class says it. The two static
 * ConvertProfile helpers copy a calibration profile's range and test items, and subclasses call
 * them from their own profile overrides.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Abstract base for temperature instrument converters; subclasses such as the indicator and
    /// sensor converters create the concrete objects and map their sub-type, and this layer fills
    /// in the temperature fields shared by all of them.
    /// </summary>
    public abstract class TemperatureDUTDtoConverter : UUTDtoConverter
    {
        /// <summary>
        /// Domain-to-transfer direction. Fields whose source is null or an empty range are skipped,
        /// so the transfer object keeps whatever the base call or its constructor already set for
        /// them.
        /// </summary>
        protected override void Convert(UUTBaseInfo sourceUUT, Selbera.ACal.Dto.Instruments.Instrument targetDto)
        {
            base.Convert(sourceUUT, targetDto);

            // Both casts assume the caller passed a TemperatureUUTInfo and a TemperatureDUTInfo;
            // with any other type the as-cast yields null and the first member access below throws
            // NullReferenceException.
            TemperatureDUTInfo targetDUT = targetDto as TemperatureDUTInfo;
            TemperatureUUTInfo sourceTempUUT = sourceUUT as TemperatureUUTInfo;
            // Only the primary accuracy gets the instrument's Level as a fallback, so an ACalLevel
            // accuracy with no level of its own can still resolve here, while the same case for
            // Accuracy2 converts to null.
            if (sourceTempUUT.Accuracy != null) targetDUT.Accuracy = AccuracyConverter(sourceTempUUT.Accuracy, sourceTempUUT.Level);
            if (sourceTempUUT.Accuracy2 != null) targetDUT.Accuracy2 = AccuracyConverter(sourceTempUUT.Accuracy2);
            // IsEmpty guards the .Value reads on Lower and Upper; the unit is carried across as
            // its Value text and parsed back into a transfer-side Unit.
            if (!sourceTempUUT.MeasureRange.IsEmpty())
            {
                targetDUT.MeasureRange = new Selbera.ACal.Dto.PhysicalQuantityRange(sourceTempUUT.MeasureRange.Lower.Value, sourceTempUUT.MeasureRange.Upper.Value, Selbera.ACal.Dto.Unit.Parse(sourceTempUUT.MeasureRange.Unit.Value));
            }
            // When LevelName is null the single-argument constructor is used, so the transfer
            // level carries only its ID.
            if (sourceTempUUT.Level != null) targetDUT.CalibrationLevel = sourceTempUUT.Level.LevelName != null ? new TemperatureSensorLevelAccuracy(sourceTempUUT.Level.LevelID, sourceTempUUT.Level.LevelName) : new TemperatureSensorLevelAccuracy(sourceTempUUT.Level.LevelID);
            targetDUT.Resolution = sourceTempUUT.Resolution;
            targetDUT.ElectricalResolution = sourceTempUUT.ElectricalResolution;
        }


        /// <summary>
        /// Transfer-to-domain direction. Unlike the other direction, both accuracies are always
        /// overwritten, and the classification is fixed to the temperature-instrument constant
        /// whatever the incoming object says.
        /// </summary>
        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument sourceDto, UUTBaseInfo targetUUT)
        {
            base.Convert(sourceDto, targetUUT);

            TemperatureDUTInfo sourceTempUUT = sourceDto as TemperatureDUTInfo;
            TemperatureUUTInfo targetDUT = targetUUT as TemperatureUUTInfo;

            targetDUT.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            // TemperatureAccuracyConverter never returns null, so a missing transfer accuracy
            // becomes an empty TemperatureAccuracy with its Type left at default rather than a
            // null Accuracy.
            targetDUT.Accuracy = TemperatureAccuracyConverter(sourceTempUUT.Accuracy);
            targetDUT.Accuracy2 = TemperatureAccuracyConverter(sourceTempUUT.Accuracy2);
            if (!sourceTempUUT.MeasureRange.IsEmpty())
            {
                // The range's unit text is parsed with the domain-side Unit.Parse, mirroring the
                // transfer-side parse used in the other direction.
                targetDUT.MeasureRange = new TemperatureRange(sourceTempUUT.MeasureRange.LowerValue, sourceTempUUT.MeasureRange.UpperValue, Selbera.Domain.Unit.Parse(sourceTempUUT.MeasureRange.Unit.Value));
            }
            if (sourceTempUUT.CalibrationLevel != null)
            {
                // A new level object is built from the ID and name only; no lookup against stored
                // levels happens here, unlike the ACalLevel branch of
                // TemperatureAccuracyConverter.
                targetDUT.Level = new TemperatureUUTCalibrationLevel
                {
                    LevelID = sourceTempUUT.CalibrationLevel.LevelID,
                    LevelName = sourceTempUUT.CalibrationLevel.Name
                };
            }
            targetDUT.Resolution = sourceTempUUT.Resolution;
            targetDUT.ElectricalResolution = sourceTempUUT.ElectricalResolution;
            if (sourceTempUUT.TestProfile != null)
            {
                // This calls the single-argument ConvertProfile overload on the current converter,
                // which subclasses such as TemperatureIndicationControllerDtoConverter override to
                // build a domain calibration profile from the transfer profile.
                var profile = ConvertProfile(sourceTempUUT.TestProfile);
                targetDUT.DUTProfile = profile;
            }
        }

        /// <summary>
        /// Copies a domain calibration profile into an existing transfer profile. A null source
        /// leaves the target untouched; the target itself must be non-null because its members are
        /// assigned directly.
        /// </summary>
        public static void ConvertProfile(TemperatureDUTCalibrationProfile acalProfile, TemperatureDUTTestProfile dtoProfile)
        {
            if (acalProfile == null) return;
            if (acalProfile.TemperatureMeasureRange != null) dtoProfile.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalProfile.TemperatureMeasureRange.Lower.Value, acalProfile.TemperatureMeasureRange.Upper.Value, Selbera.ACal.Dto.Unit.Parse(acalProfile.TemperatureMeasureRange.Unit.Value));
            if (acalProfile.TestItems != null)
            {
                // The target's item list is replaced rather than appended to, and each item goes
                // through TemperatureTestItemDtoConverter in source order. A null source list
                // leaves the target's existing list in place.
                dtoProfile.TestItems = new List<TemperatureTestItem>();
                foreach (TemperatureCalibrationItem acalTi in acalProfile.TestItems)
                {
                    var dtoti = TemperatureTestItemDtoConverter.GetDtoTestItem(acalTi);
                    dtoProfile.TestItems.Add(dtoti);
                }
            }
        }

        /// <summary>
        /// Reverse of the helper above, with the same rules: a null source is a no-op, the target
        /// must exist, and a non-null item list replaces the target's list in order.
        /// </summary>
        public static void ConvertProfile(TemperatureDUTTestProfile dtoProfile, TemperatureDUTCalibrationProfile acalProfile)
        {
            if (dtoProfile == null) return;
            if (dtoProfile.Range != null) acalProfile.TemperatureMeasureRange = new TemperatureRange(dtoProfile.Range.LowerValue, dtoProfile.Range.UpperValue, Selbera.Domain.Unit.Parse(dtoProfile.Range.Unit.Value));
            if (dtoProfile.TestItems != null)
            {
                acalProfile.TestItems = new List<TemperatureCalibrationItem>();
                foreach (TemperatureTestItem dtoti in dtoProfile.TestItems)
                {
                    var acalTi = TemperatureTestItemDtoConverter.GetACalTestItem(dtoti);
                    acalProfile.TestItems.Add(acalTi);
                }
            }
        }

        /// <summary>
        /// Builds the transfer Accuracy subclass matching accuracy.Type. It returns null when
        /// accuracy is null, when an ACalLevel accuracy has neither its own level nor the fallback
        /// level, when a Custom accuracy has no CustomTolerance, or when the Type matches none of
        /// the branches.
        /// </summary>
        public Accuracy AccuracyConverter(TemperatureAccuracy accuracy, TemperatureUUTCalibrationLevel level = null)
        {
            Accuracy result = null;
            if (accuracy != null)
            {
                if (accuracy.Type == TemperatureAccuracyType.ACalLevel)
                {
                    // The accuracy's own level takes priority; the level argument is used only
                    // when it is missing.
                    if (accuracy.Level != null)
                    {
                        result = new TemperatureSensorLevelAccuracy { LevelID = accuracy.Level.LevelID, Name = accuracy.Level.LevelName };
                    }
                    else if (level != null)
                    {
                        result = new TemperatureSensorLevelAccuracy { LevelID = level.LevelID, Name = level.LevelName };
                    }
                }
                else if (accuracy.Type == TemperatureAccuracyType.FixedValue)
                {
                    result = new FixedValueAccuracy(accuracy.Value);
                }
                else if (accuracy.Type == TemperatureAccuracyType.RegularLevel)
                {
                    result = new NumericLevel(accuracy.Value);
                }
                else if (accuracy.Type == TemperatureAccuracyType.FullSpan)
                {
                    result = new FullSpanAccuracy(accuracy.Value);
                }
                else if (accuracy.Type == TemperatureAccuracyType.Range)
                {
                    // Range and Deadband read the same three fields, Value as the lower bound,
                    // Value2 as the upper bound and RangeUnit as unit text, and differ only in the
                    // class they produce.
                    result = new RangeAccuracy(accuracy.Value, accuracy.Value2, Selbera.ACal.Dto.Unit.Parse(accuracy.RangeUnit));
                }
                else if (accuracy.Type == TemperatureAccuracyType.Deadband)
                {
                    result = new DeadBandAccuracy(accuracy.Value, accuracy.Value2, Selbera.ACal.Dto.Unit.Parse(accuracy.RangeUnit));
                }
                else if (accuracy.Type == TemperatureAccuracyType.Custom)
                {
                    // Each domain tolerance becomes one formula in the resulting list, keeping its
                    // order; the formula's class depends on FormulaType, with Standard giving
                    // StandardToleranceFormula and every other type giving
                    // AdvancedToleranceFormula.
                    if (accuracy.CustomTolerance != null)
                    {
                        var acuracy = new CustomToleranceAccuracy();
                        var toleranceFormulas = new List<ToleranceFormula>();
                        foreach (TemperatureTolerance tolerance in accuracy.CustomTolerance.Tolerances)
                        {
                            if (tolerance.FormulaType == TemperatureToleranceFormulaType.Standard)
                            {
                                var formula = new StandardToleranceFormula();
                                formula.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(tolerance.Range.Lower.Value, tolerance.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(tolerance.ToleranceUnit.Value));
                                // Every standard tolerance is tagged as a sensor linear formula;
                                // no other standard formula type is produced here.
                                formula.FormulaType = StandardToleranceFormulaType.SensorLinearFormula;

                                // Maps the domain tolerance type to the transfer enum by comparing
                                // IDs; an ID matching none of the five known types leaves
                                // ValueType at its default.
                                switch (tolerance.Type.ID)
                                {
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Unknow.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Unkown;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Temperature.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Temperature;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Voltage.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Voltage;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Current.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Current;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Resistance.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Resistance;
                                        break;
                                    default:
                                        break;
                                }

                                // The limit strings are parsed as numbers with the current
                                // culture: a null string gives 0 and non-numeric text throws
                                // FormatException, so standard tolerances must hold plain numbers
                                // such as "0.5".
                                formula.a = System.Convert.ToDouble(tolerance.DownToleranceFormula);
                                formula.b = System.Convert.ToDouble(tolerance.UpToleranceFormula);
                                // The third coefficient is always 0, and the reverse conversion
                                // reads back only a and b.
                                formula.c = System.Convert.ToDouble(0);

                                toleranceFormulas.Add(formula);
                            }
                            else
                            {
                                var formula = new AdvancedToleranceFormula();
                                formula.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(tolerance.Range.Lower.Value, tolerance.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(tolerance.ToleranceUnit.Value));
                                // A difference formula is marked with engine None; anything else
                                // is marked for expression evaluation, and the reverse conversion
                                // turns engine None back into IsDifferenceFormula.
                                formula.Engine = tolerance.IsDifferenceFormula ? AdvancedToleranceFormulaEngine.None : AdvancedToleranceFormulaEngine.Xmas11ExpressionCal;

                                switch (tolerance.Type.ID)
                                {
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Unknow.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Unkown;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Temperature.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Temperature;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Voltage.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Voltage;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Current.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Current;
                                        break;
                                    case int id when id == Cal2.DomainModel.Temperatures.TemperatureToleranceType.Resistance.ID:
                                        formula.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Resistance;
                                        break;
                                    default:
                                        break;
                                }

                                // Advanced formulas keep the limit text as-is instead of parsing
                                // it, so any expression string passes through unchanged.
                                formula.LowerLimitFormula = tolerance.DownToleranceFormula;
                                formula.UpperLimitFormula = tolerance.UpToleranceFormula;

                                toleranceFormulas.Add(formula);
                            }
                        }

                        acuracy.Items = toleranceFormulas;
                        result = acuracy;
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Builds a domain TemperatureAccuracy from a transfer accuracy by testing its runtime
        /// class in a fixed order. A null input, or an unmatched class, still returns a new
        /// TemperatureAccuracy, left with its default Type.
        /// </summary>
        public TemperatureAccuracy TemperatureAccuracyConverter(Selbera.ACal.Dto.Data.Accuracy accuracy)
        {
            var acalAccuracy = new TemperatureAccuracy();

            if (accuracy != null)
            {
                // Every non-null input gets an empty level object first, so Level is non-null even
                // for accuracy types that never use it.
                acalAccuracy.Level = new TemperatureUUTCalibrationLevel();

                if (accuracy is TemperatureSensorLevelAccuracy)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.ACalLevel;
                    var levelId = (accuracy as TemperatureSensorLevelAccuracy).LevelID;
                    // The level ID is looked up through the data access layer, so the resulting
                    // level carries the stored data rather than the name sent in the transfer
                    // object.
                    var level = TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(levelId);
                    if (level != null)
                    {
                        acalAccuracy.Level = level;
                    }
                    else
                    {
                        // An ID that is not found is replaced by "---" for both ID and name, so
                        // the original ID is not kept.
                        acalAccuracy.Level.LevelID = "---";
                        acalAccuracy.Level.LevelName = "---";
                    }

                }
                else if (accuracy is NumericLevel)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.RegularLevel;
                    acalAccuracy.Value = System.Convert.ToDouble((accuracy as NumericLevel).Value);
                }
                else if (accuracy is FixedValueAccuracy)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.FixedValue;
                    acalAccuracy.Value = System.Convert.ToDouble((accuracy as FixedValueAccuracy).Value);
                }
                else if (accuracy is FullSpanAccuracy)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.FullSpan;
                    acalAccuracy.Value = System.Convert.ToDouble((accuracy as FullSpanAccuracy).Value);
                }
                else if (accuracy is RangeAccuracy)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.Range;
                    // The range bounds go into Value and Value2 and the unit is stored as its
                    // Display text, which AccuracyConverter later passes to Unit.Parse when
                    // converting back.
                    acalAccuracy.Value = System.Convert.ToDouble((accuracy as RangeAccuracy).Range.LowerValue);
                    acalAccuracy.Value2 = System.Convert.ToDouble((accuracy as RangeAccuracy).Range.UpperValue);
                    acalAccuracy.RangeUnit = (accuracy as RangeAccuracy).Range.Unit.Display;
                }
                else if (accuracy is DeadBandAccuracy)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.Deadband;
                    acalAccuracy.Value = System.Convert.ToDouble((accuracy as DeadBandAccuracy).LowerValue);
                    acalAccuracy.Value2 = System.Convert.ToDouble((accuracy as DeadBandAccuracy).UpperValue);
                    acalAccuracy.RangeUnit = (accuracy as DeadBandAccuracy).Unit.Display;
                }
                else if (accuracy is CustomToleranceAccuracy)
                {
                    acalAccuracy.Type = TemperatureAccuracyType.Custom;
                    var customTolerance = accuracy as CustomToleranceAccuracy;
                    acalAccuracy.CustomTolerance = new CustomTemperatureTolerance { Tolerances = new ObservableCollection<TemperatureTolerance>() };
                    foreach (ToleranceFormula formula in customTolerance.Items)
                    {
                        // Formulas with an empty range are dropped, so the domain list can be
                        // shorter than the transfer list.
                        if (formula.Range.IsEmpty()) continue;
                        var tolerance = new TemperatureTolerance();
                        tolerance.Range = new TemperatureRange(formula.Range.LowerValue, formula.Range.UpperValue, Selbera.Domain.Unit.Parse(formula.Range.Unit.Value));
                        switch (formula.ValueType)
                        {
                            case Selbera.ACal.Dto.Data.TemperatureToleranceType.Unkown:
                                tolerance.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Unknow;
                                break;
                            case Selbera.ACal.Dto.Data.TemperatureToleranceType.Temperature:
                                tolerance.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Temperature;
                                break;
                            case Selbera.ACal.Dto.Data.TemperatureToleranceType.Voltage:
                                tolerance.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Voltage;
                                break;
                            case Selbera.ACal.Dto.Data.TemperatureToleranceType.Current:
                                tolerance.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Current;
                                break;
                            case Selbera.ACal.Dto.Data.TemperatureToleranceType.Resistance:
                                tolerance.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Resistance;
                                break;
                            default:
                                break;
                        }

                        if (formula is StandardToleranceFormula)
                        {
                            tolerance.FormulaType = TemperatureToleranceFormulaType.Standard;
                            // a and b are turned back into strings with the current culture,
                            // matching the parse in AccuracyConverter; c is not kept.
                            tolerance.DownToleranceFormula = System.Convert.ToString((formula as StandardToleranceFormula).a);
                            tolerance.UpToleranceFormula = System.Convert.ToString((formula as StandardToleranceFormula).b);
                        }
                        else
                        {
                            tolerance.FormulaType = TemperatureToleranceFormulaType.Default;
                            // Any formula that is not a StandardToleranceFormula is treated as an
                            // AdvancedToleranceFormula; another subclass would make this cast
                            // yield null and the member access throw.
                            tolerance.IsDifferenceFormula = (formula as AdvancedToleranceFormula).Engine == AdvancedToleranceFormulaEngine.None;
                            tolerance.DownToleranceFormula = (formula as AdvancedToleranceFormula).LowerLimitFormula;
                            tolerance.UpToleranceFormula = (formula as AdvancedToleranceFormula).UpperLimitFormula;
                        }
                        acalAccuracy.CustomTolerance.Tolerances.Add(tolerance);
                    }
                    
                }
            }
            // Tolerances are added in the same order as the transfer formulas, skipping only the
            // empty-range ones.
            return acalAccuracy;
        }
    }
}
