/*
 * Converts temperature calibration data between the DTO types and the domain-model types, in both
 * directions. The abstract base supplies protected helpers that derived test-record converters
 * call: one pair maps whole DUT profiles, and the others copy set-point data into a target object
 * that the caller has already created. Most set-point helpers return without doing anything when
 * either argument is null, and they cast enum values through byte so that matching numeric values
 * carry across. UpdateSetPointRefDevices looks up lab devices through LabDeviceDAO and adds each
 * one only once to the test data's reference lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;

using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Selbera.ACal.Dto.Reports.Temperatures;

using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.Instruments.Temperatures;

using Cal2.Core.Extensions;
using TSetPointReferenceType = Selbera.ACal.Dto.Data.TSetPointReferenceType;
#region temperature test record converters

namespace ACalAPIService.DtoConverters.TestRecords
{
    /// <summary>
    /// Holds no state of its own; every helper reads its inputs and writes into the object it
    /// returns or into the object it is given.
    /// </summary>
    public abstract class TemperatureTestRecordDtoConverter : TestRecordDtoConverter
    {
        #region profile

        /// <summary>
        /// Returns null unless the argument is a TemperatureDUTTestProfile. Items come from
        /// TemperatureTestItemDtoConverter.GetACalTestItem, and then this method adds group
        /// progress entries to each item's points.
        /// </summary>
        protected CalibrationProfileBase ConvertToTemperatureCalibrationProfile(InstrumentTestProfileBase dtoProfile)
        {
            TemperatureDUTTestProfile dtoDUTProfile = dtoProfile as TemperatureDUTTestProfile;

            if (dtoDUTProfile != null)
            {
                TemperatureCalibrationProfile dutProfile = new TemperatureCalibrationProfile();
                if (dtoDUTProfile.TestItems != null)
                {
                    // Declared outside the item loop, but only a RoundTrip stroke ever sets it to
                    // true, and the check at the top of each point sets it again, so a OneWay
                    // profile leaves every point false.
                    bool isDownwardTest = false;
                    dutProfile.TestItems = new List<TemperatureCalibrationItem>();
                    foreach (var item in dtoDUTProfile.TestItems)
                    {
                        var newItem = TemperatureTestItemDtoConverter.GetACalTestItem(item);
                        foreach (var childItem in newItem.Points)
                        {
                            // Each point starts as downward only for RoundTrip. The two exclusions
                            // below then clear the flag for the item's first point or last point.
                            // Example: RoundTrip, three points, only the lower exclusion on: point
                            // one is false and points two and three are true. An item with one
                            // point is both first and last.
                            if (dtoDUTProfile.Stroke == TestStroke.RoundTrip)
                                isDownwardTest = true;

                            if (isDownwardTest && childItem == newItem.Points.FirstOrDefault() && dtoDUTProfile.EnabledExcludeDownTripLowerPoint)
                                isDownwardTest = false;

                            if (isDownwardTest && childItem == newItem.Points.LastOrDefault() && dtoDUTProfile.EnabledExcludeDownTripUpperPoint)
                                isDownwardTest = false;

                            // Adds item.Groups entries to each point, numbered from 1 and all
                            // carrying the same downward flag. With Groups at 2 a point gets (1,
                            // flag) and (2, flag); with Groups at zero or below it gets none.
                            for (int i = 0; i < item.Groups; i++)
                            {
                                var progress = new TestGroupProgress((byte)(i + 1), isDownwardTest);
                                childItem.TestGroupProgress.Add(progress);
                            }
                        }
                        dutProfile.TestItems.Add(newItem);

                    }

                }

                // Only OneWay maps to OneWay; every other stroke becomes Symmetric. The reverse
                // method maps Symmetric back to RoundTrip.
                dutProfile.PointDivisionMethod = dtoDUTProfile.Stroke == TestStroke.OneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;

                dutProfile.EnabledExcludeDownTripLowerPoint = dtoDUTProfile.EnabledExcludeDownTripLowerPoint;
                dutProfile.EnabledExcludeDownTripUpperPoint = dtoDUTProfile.EnabledExcludeDownTripUpperPoint;

                return dutProfile;
            }

            return null;
        }

        /// <summary>
        /// Does the reverse of the method above and returns null unless the argument is a
        /// TemperatureCalibrationProfile. Items are converted one by one, and no group progress
        /// data is carried back.
        /// </summary>
        protected TemperatureDUTTestProfile ConvertToTemperatureCalibrationProfile(CalibrationProfileBase acalProfile)
        {
            var dutProfile = acalProfile as TemperatureCalibrationProfile;
            if (dutProfile != null)
            {
                TemperatureDUTTestProfile dtoDUTProfile = new TemperatureDUTTestProfile();

                // When the domain list is null, the DTO's TestItems keeps whatever value its
                // constructor gives it.
                if (dutProfile.TestItems != null)
                {
                    dtoDUTProfile.TestItems = new List<TemperatureTestItem>();

                    foreach (var item in dutProfile.TestItems)
                    {
                        var newItem = TemperatureTestItemDtoConverter.GetDtoTestItem(item);
                        dtoDUTProfile.TestItems.Add(newItem);

                    }
                }

                // Any division method other than OneWay is reported as RoundTrip.
                dtoDUTProfile.Stroke = dutProfile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay ? TestStroke.OneWay : TestStroke.RoundTrip;

                dtoDUTProfile.EnabledExcludeDownTripLowerPoint = dutProfile.EnabledExcludeDownTripLowerPoint;
                dtoDUTProfile.EnabledExcludeDownTripUpperPoint = dutProfile.EnabledExcludeDownTripUpperPoint;

                return dtoDUTProfile;
            }

            return null;
        }

        #endregion

        #region setpoint data

        /// <summary>
        /// Copies domain set-point readings into the DTO. The base lists are always handled, and
        /// the extra fields only when both objects are also the thermometer or glass-liquid
        /// subtype.
        /// </summary>
        protected void ConvertToDtoTemperatureIndicatorSetPointDataBase(
Selbera.ACal.Dto.Reports.Temperatures.TemperatureIndicatorSetPointDataBase dtospd,
Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureIndicatorSetPointDataBase acalspd)
        {
            if (dtospd == null || acalspd == null)
                return;

            // A null or empty source list leaves the DTO property untouched rather than setting it
            // to an empty list. The same holds for each list below.
            if (acalspd.RefData != null && acalspd.RefData.Count > 0)
            {
                dtospd.RefData = new List<double?>();
                acalspd.RefData.ForEach(t => dtospd.RefData.Add(t.Value));
            }

            if (acalspd.RefTemperatureData != null && acalspd.RefTemperatureData.Count > 0)
            {
                dtospd.RefTemperatureData = new List<double?>();
                acalspd.RefTemperatureData.ForEach(t => dtospd.RefTemperatureData.Add(t.Value));
            }

            if (acalspd.RefElectricityData != null && acalspd.RefElectricityData.Count > 0)
            {
                dtospd.RefElectricityData = new List<double?>();
                acalspd.RefElectricityData.ForEach(t => dtospd.RefElectricityData.Add(t.Value));
            }

            if (acalspd.CoolEndRefTemperatureData != null && acalspd.CoolEndRefTemperatureData.Count > 0)
            {
                dtospd.CoolEndRefTemperatureData = new List<double?>();
                acalspd.CoolEndRefTemperatureData.ForEach(t => dtospd.CoolEndRefTemperatureData.Add(t.Value));
            }

            // Both casts must succeed; a thermometer domain object paired with a plain DTO skips
            // the UUT data, the tolerance and Corrected_t.
            var acalThermometerspd = acalspd as Cal2.DomainModel.Calibration.SetPointData.Temperatures.ThermometerSetPointDataBase;
            var thermometerspd = dtospd as Selbera.ACal.Dto.Reports.Temperatures.ThermometerSetPointDataBase;

            if (acalThermometerspd != null && thermometerspd != null)
            {
                if (acalThermometerspd.UUTData != null && acalThermometerspd.UUTData.Count > 0)
                {
                    thermometerspd.UUTData = new List<double?>();
                    acalThermometerspd.UUTData.ForEach(t => thermometerspd.UUTData.Add(t.Value));
                }

                // Only the absolute value of the upper tolerance bound is exported; the lower
                // bound is not sent.
                thermometerspd.ToleranceValue = Math.Abs(acalThermometerspd.ToleranceValue.Upper);
                thermometerspd.Corrected_t = acalThermometerspd.Corrected_t;
            }

            var acalGlassspd = acalspd as Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerSetPointData;
            var glassspd = dtospd as Selbera.ACal.Dto.Reports.Temperatures.GlassLiquidThermometerSetPointData;

            if (acalGlassspd != null && glassspd != null)
            {
                glassspd.RevealedColumnMapTemperature = acalGlassspd.RevealedColumnMapTemperature;
                glassspd.RevealedColumnTemperature = acalGlassspd.RevealedColumnTemperature;
            }

            dtospd.ReferenceID = acalspd.ReferenceID;
            dtospd.EReferenceID = acalspd.EReferenceID;
            dtospd.TemperatureControllerID = acalspd.TemperatureControllerID;
            dtospd.TemperatureFieldID = acalspd.TemperatureFieldID;
            // Converts between the two enum types by numeric value, so both enums must keep the
            // same numbering.
            dtospd.ReferenceType = (TSetPointReferenceType)((byte)acalspd.ReferenceType);
        }

        /// <summary>
        /// Writes DTO readings into the domain object's existing lists by position instead of
        /// building new lists.
        /// </summary>
        protected void ConvertToACalTemperatureIndicatorSetPointDataBase(
Selbera.ACal.Dto.Reports.Temperatures.TemperatureIndicatorSetPointDataBase dtospd,
Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureIndicatorSetPointDataBase acalspd)
        {
            if (acalspd == null || dtospd == null)
                return;

            // A single counter is shared by every lambda below, so it is reset to zero before each
            // list is copied.
            int index = 0;
            if (dtospd.RefData != null && dtospd.RefData.Count > 0)
            {
                index = 0;
                // The target list must already hold at least as many entries as the DTO list, or
                // the indexer throws. Target entries past the DTO count keep their old values.
                dtospd.RefData.ForEach(t => acalspd.RefData[index++] = new SetPointDataValue(t.ToDoubleOrNaN()));
            }

            if (dtospd.RefTemperatureData != null && dtospd.RefTemperatureData.Count > 0)
            {
                index = 0;
                dtospd.RefTemperatureData.ForEach(t => acalspd.RefTemperatureData[index++] = new SetPointDataValue(t.ToDoubleOrNaN()));
            }

            if (dtospd.RefElectricityData != null && dtospd.RefElectricityData.Count > 0)
            {
                index = 0;
                dtospd.RefElectricityData.ForEach(t => acalspd.RefElectricityData[index++] = new SetPointDataValue(t.ToDoubleOrNaN()));
            }

            if (dtospd.CoolEndRefTemperatureData != null && dtospd.CoolEndRefTemperatureData.Count > 0)
            {
                index = 0;
                dtospd.CoolEndRefTemperatureData.ForEach(t => acalspd.CoolEndRefTemperatureData[index++] = new SetPointDataValue(t.ToDoubleOrNaN()));
            }

            var thermometerspd = dtospd as Selbera.ACal.Dto.Reports.Temperatures.ThermometerSetPointDataBase;
            var acalThermometerspd = acalspd as Cal2.DomainModel.Calibration.SetPointData.Temperatures.ThermometerSetPointDataBase;

            if (thermometerspd != null && acalThermometerspd != null)
            {
                if (thermometerspd.UUTData != null && thermometerspd.UUTData.Count > 0)
                {
                    index = 0;
                    thermometerspd.UUTData.ForEach(t => acalThermometerspd.UUTData[index++] = new SetPointDataValue(t.ToDoubleOrNaN()));
                }

                // Corrected_t is the only scalar brought back for thermometers; ToleranceValue is
                // export-only in this pair of methods.
                acalThermometerspd.Corrected_t = thermometerspd.Corrected_t.ToDoubleOrNaN();
            }

            var glassspd = dtospd as Selbera.ACal.Dto.Reports.Temperatures.GlassLiquidThermometerSetPointData;
            var acalGlassspd = acalspd as Cal2.DomainModel.Calibration.SetPointData.Temperatures.GlassLiquidThermometerSetPointData;

            if (glassspd != null && acalGlassspd != null)
            {
                acalGlassspd.RevealedColumnMapTemperature = glassspd.RevealedColumnMapTemperature.ToDoubleOrNaN();
                acalGlassspd.RevealedColumnTemperature = glassspd.RevealedColumnTemperature.ToDoubleOrNaN();
            }

            acalspd.ReferenceID = dtospd.ReferenceID;
            acalspd.EReferenceID = dtospd.EReferenceID;
            acalspd.TemperatureControllerID = dtospd.TemperatureControllerID;
            acalspd.TemperatureFieldID = dtospd.TemperatureFieldID;
            acalspd.ReferenceType = (Cal2.DomainModel.Calibration.SetPointData.Temperatures.TSetPointReferenceType)((byte)dtospd.ReferenceType);
        }


        /// <summary>
        /// Copies from acalspd into dtospd. The count comes from HighSwitchingValue, so
        /// LowSwitchingValue must be at least as long.
        /// </summary>
        protected void ConvertToACalTemperatureSwitchSetPointDataBase(
Selbera.ACal.Dto.Reports.Temperatures.TemperatureSwitchSetPointDataBase dtospd,
Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureSwitchSetPointDataBase acalspd)
        {
            if (acalspd == null || dtospd == null)
                return;

            int count = acalspd.HighSwitchingValue.Count;

            for (int i = 0; i < count; i++)
            {
                // Appends to the DTO lists, so those lists must be non-null, and existing entries
                // are kept in front of the new ones.
                dtospd.HighSwitchingValues.Add(acalspd.HighSwitchingValue[i].Value);
                dtospd.LowSwitchingValues.Add(acalspd.LowSwitchingValue[i].Value);
            }

            dtospd.ReferenceID = acalspd.ReferenceID;
            dtospd.EReferenceID = acalspd.EReferenceID;
            dtospd.TemperatureControllerID = acalspd.TemperatureControllerID;
            dtospd.TemperatureFieldID = acalspd.TemperatureFieldID;
            dtospd.ReferenceType = (TSetPointReferenceType)((byte)acalspd.ReferenceType);
        }


        /// <summary>
        /// Copies from dtospd into acalspd, replacing both domain collections with new ones so that
        /// earlier values are dropped.
        /// </summary>
        protected void ConvertToDtoTemperatureSwitchSetPointDataBase(
Selbera.ACal.Dto.Reports.Temperatures.TemperatureSwitchSetPointDataBase dtospd,
Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureSwitchSetPointDataBase acalspd)
        {
            if (dtospd == null || acalspd == null)
                return;

            acalspd.LowSwitchingValue = new ObservableCollection<SetPointDataValue>();
            acalspd.HighSwitchingValue = new ObservableCollection<SetPointDataValue>();

            // Counts from HighSwitchingValues, so LowSwitchingValues must have at least that many
            // entries, or the indexer throws.
            int count = dtospd.HighSwitchingValues.Count;
            for (int i = 0; i < count; i++)
            {
                acalspd.LowSwitchingValue.Add(new SetPointDataValue(dtospd.LowSwitchingValues[i].ToDoubleOrNaN()));
                acalspd.HighSwitchingValue.Add(new SetPointDataValue(dtospd.HighSwitchingValues[i].ToDoubleOrNaN()));
            }

            acalspd.ReferenceID = dtospd.ReferenceID;
            acalspd.EReferenceID = dtospd.EReferenceID;
            acalspd.TemperatureControllerID = dtospd.TemperatureControllerID;
            acalspd.TemperatureFieldID = dtospd.TemperatureFieldID;
            acalspd.ReferenceType = (Cal2.DomainModel.Calibration.SetPointData.Temperatures.TSetPointReferenceType)((byte)dtospd.ReferenceType);
        }

        #endregion

        /// <summary>
        /// Makes sure that each device named on the set point appears in the matching list of the
        /// test data. This method has no null check, so both arguments and all four lists must be
        /// non-null.
        /// </summary>
        protected void UpdateSetPointRefDevices(Cal2.DomainModel.Calibration.SetPointData.Temperatures.TemperatureDUTSetPointDataBase acalspd, TemperatureTestData acalTestData)
        {
            // Skips empty IDs and any ID already in the list, matched by DeviceID, so a device
            // used by many set points is looked up and added once.
            if (!string.IsNullOrEmpty(acalspd.ReferenceID) && !acalTestData.TemperatureReferences.Any(t => t.DeviceID == acalspd.ReferenceID))
            {
                // When the lookup returns null, the ID stays on the set point but no device is
                // added.
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(acalspd.ReferenceID);
                if (device != null)
                {
                    acalTestData.TemperatureReferences.Add(device);
                }
            }

            // This and the next two blocks follow the same rule for the electrical reference, the
            // temperature controller and the temperature field.
            if (!string.IsNullOrEmpty(acalspd.EReferenceID) && !acalTestData.ElectricalReferences.Any(t => t.DeviceID == acalspd.EReferenceID))
            {
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(acalspd.EReferenceID);
                if (device != null)
                {
                    acalTestData.ElectricalReferences.Add(device);
                }
            }

            if (!string.IsNullOrEmpty(acalspd.TemperatureControllerID) && !acalTestData.TemperatureControllers.Any(t => t.DeviceID == acalspd.TemperatureControllerID))
            {
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(acalspd.TemperatureControllerID);
                if (device != null)
                {
                    acalTestData.TemperatureControllers.Add(device);
                }
            }

            if (!string.IsNullOrEmpty(acalspd.TemperatureFieldID) && !acalTestData.TemperatureFields.Any(t => t.DeviceID == acalspd.TemperatureFieldID))
            {
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceID(acalspd.TemperatureFieldID);
                if (device != null)
                {
                    acalTestData.TemperatureFields.Add(device);
                }
            }
        }
    }
}

#endregion
