/*
 * Converts pressure controller data in both directions between the calibration app's instrument
 * and profile models and the API's data objects, reusing the pressure gauge converter for the
 * shared fields. Instrument conversion fills a new object through the inherited Convert overloads,
 * and on import recomputes a resolution that is not a power of ten. Profile import starts from a
 * default profile built from the UUT held in UUTDtoConverter's shared state, so that UUT must be
 * set before a profile is converted. Each of the four test items is then rebuilt from its DTO set
 * point list, and export copies the set points back.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using ACalAPIService.DtoConverters.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Profiles;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    /// <summary>
    /// The attribute ties this converter to the pressure controller UUT type constant and to the
    /// Pressure_PressureController instrument type.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.P_CONTROLLER, InstrumentType.Pressure_PressureController)]
    public class PressureControllerDtoConverter : PressureGaugeDtoConverter
    {
        /// <summary>
        /// Builds a PressureController DTO and lets the inherited two-argument Convert copy the
        /// fields it shares with pressure gauges into it.
        /// </summary>
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var pressureControllerDto = new PressureController();
            Convert(uutInfo, pressureControllerDto);
            return pressureControllerDto;

        }

        /// <summary>
        /// Creates a PressureControllerInfo tagged with the controller UUT type, fills it from the
        /// DTO through the inherited overload, and then checks its resolution.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            var acalInfo = new PressureControllerInfo { UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_CONTROLLER) };
            Convert(dtoIns, acalInfo);
            string result;
            // A resolution whose text does not parse as a power of ten is not kept; it is replaced
            // below, and the parsed text itself is not used afterwards.
            if (!TryParsePowerOfTen(acalInfo.Resolution.ToString(), out result) )
            {
                // The replacement resolution is derived from the range's upper pressure with five
                // digits, so it follows the instrument's full scale rather than the value sent in
                // the DTO.
                acalInfo.Resolution = DataLengthRound.GetResolution(DataLengthRound.GetDigits(acalInfo.Range.Up.P, 5));
            }
            return acalInfo;
        }

        /// <summary>
        /// Builds the calibration profile from an API test profile and returns null when no UUT is
        /// held in UUTDtoConverter's shared state.
        /// </summary>
        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dtoProfile)
        {
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null) return null;
            PressureControllerCalibrationProfile acalProfile = null;
            // The helper supplies a default profile for the current UUT, so test items whose DTO
            // list is empty keep the helper's defaults instead of being cleared.
            var helper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, true, false, null, null);
            acalProfile = helper.Profile as PressureControllerCalibrationProfile;
            // A fresh profile is used when the helper's profile is missing or is not a pressure
            // controller profile.
            if (acalProfile == null)
            {
                acalProfile = new PressureControllerCalibrationProfile();
            }

            var dtoPressureProfile = dtoProfile as PressureControllerTestProfile;
            // If the DTO is some other profile type, the default profile is returned as is, with
            // no DTO data copied into it.
            if (dtoPressureProfile == null)
            {
                return acalProfile;
            }
            // The common fields are copied first, then each test item below is replaced only when
            // its DTO list has entries.
            ConvertProfile(dtoPressureProfile, acalProfile);

            //Indicator error
            if (dtoPressureProfile != null && dtoPressureProfile.SetPoints.Count > 0)
            {
                // Indicator error points are run for two cycles and carry the "ReadingError" item
                // ID.
                acalProfile.TestItemOfIndicatorError = new TestItemCalibrationPointSettings
                {
                    Points = new ObservableCollection<CalibrationPointInfo>(),
                    TestItemID = "ReadingError",
                    Cycles = 2
                };

                int index = 0;
                // All is used as a loop; the lambda always returns true, so every set point is
                // visited. Sequence numbers start at zero, so set points 10, 20, 30 become points
                // 0, 1, 2.
                dtoPressureProfile.SetPoints.All(t =>
                {
                    // Each point takes the profile's unit display text rather than a per-point
                    // unit.
                    var point = new CalibrationPointInfo(t)
                    {
                        SequenceNumber = index++,
                        Unit = dtoPressureProfile.Unit.Display,
                    };

                    acalProfile.TestItemOfIndicatorError.Points.Add(point);
                    return true;
                });

                // SetPointNumber is set from the number of points actually added, which gives 3 in
                // the example above.
                acalProfile.TestItemOfIndicatorError.SetPointNumber = acalProfile.TestItemOfIndicatorError.Points.Count;
                acalProfile.TestItemOfIndicatorError.SetPointsText(acalProfile.TestItemOfIndicatorError.Points);
                acalProfile.TestItemOfIndicatorError.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR");
                acalProfile.TestItemOfIndicatorError.RefreshData();
            }

            //Control Stability
            if (dtoPressureProfile != null && dtoPressureProfile.ControlStabilitySetPoints.Count > 0)
            {
                // Control stability points run for two cycles, and ContainPercent10 is set on this
                // item.
                acalProfile.TestItemOfControlStability = new TestItemCalibrationPointSettings
                {
                    Points = new ObservableCollection<CalibrationPointInfo>(),
                    TestItemID = "ControlStability",
                    Cycles = 2,
                    ContainPercent10 = true,
                };

                int index = 0;
                // Sequence numbering restarts at zero for this item, independent of the indicator
                // error points.
                dtoPressureProfile.ControlStabilitySetPoints.All(t =>
                {
                    var point = new CalibrationPointInfo(t)
                    {
                        SequenceNumber = index++,
                        Unit = dtoPressureProfile.Unit.Display,
                    };

                    acalProfile.TestItemOfControlStability.Points.Add(point);
                    return true;
                });

                acalProfile.TestItemOfControlStability.SetPointNumber = acalProfile.TestItemOfControlStability.Points.Count;
                acalProfile.TestItemOfControlStability.SetPointsText(acalProfile.TestItemOfControlStability.Points);
                acalProfile.TestItemOfControlStability.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY");
                acalProfile.TestItemOfControlStability.RefreshData();
            }

            //StableDurationtimeSetPoints
            if (dtoPressureProfile != null && dtoPressureProfile.StableDurationTimeSetPoints.Count > 0)
            {
                // Stable duration time runs a single cycle, and ContainPercent10 is set as it is
                // for control stability.
                acalProfile.TestItemOfStableDurationTime = new TestItemCalibrationPointSettings
                {
                    Points = new ObservableCollection<CalibrationPointInfo>(),
                    TestItemID = "StableDurationTime",
                    Cycles = 1,
                    ContainPercent10 = true,
                };

                int index = 0;
                dtoPressureProfile.StableDurationTimeSetPoints.All(t =>
                {
                    var point = new CalibrationPointInfo(t)
                    {
                        SequenceNumber = index++,
                        Unit = dtoPressureProfile.Unit.Display,
                    };

                    acalProfile.TestItemOfStableDurationTime.Points.Add(point);
                    return true;
                });

                acalProfile.TestItemOfStableDurationTime.SetPointNumber = acalProfile.TestItemOfStableDurationTime.Points.Count;
                acalProfile.TestItemOfStableDurationTime.SetPointsText(acalProfile.TestItemOfStableDurationTime.Points);
                acalProfile.TestItemOfStableDurationTime.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME");
                acalProfile.TestItemOfStableDurationTime.RefreshData();
            }

            //ControlResponseTimeSetPoints
            if (dtoPressureProfile != null && dtoPressureProfile.ControlResponseTimeSetPoints.Count > 0)
            {
                // Control response time starts disabled and unchecked and is marked as a points
                // item, so importing these points does not switch the item on.
                acalProfile.TestItemOfControlResponseTime = new TestItemCalibrationPointSettings
                {
                    Points = new ObservableCollection<CalibrationPointInfo>(),
                    TestItemID = "ControlResponseTime",
                    Enabled = false,
                    IsPointsItem = true,
                    IsChecked = false,
                    Cycles = 1,
                };

                int index = 0;
                dtoPressureProfile.ControlResponseTimeSetPoints.All(t =>
                {
                    // The point is built from each step range's up and down values and its unit,
                    // but the initializer runs after the constructor, so Unit ends up as the
                    // profile's unit display text.
                    var point = new StepRangeCalbrationPointInfo(t.StepRangeUp, t.StepRangeDown, t.Unit)
                    {
                        SequenceNumber = index++,
                        Unit = dtoPressureProfile.Unit.Display,
                    };

                    acalProfile.TestItemOfControlResponseTime.Points.Add(point);
                    return true;
                });

                acalProfile.TestItemOfControlResponseTime.SetPointNumber = acalProfile.TestItemOfControlResponseTime.Points.Count;
                // Instead of SetPointsText, the response time points go through the profile's
                // static rounding step before the item name is set and the data is refreshed.
                PressureControllerCalibrationProfile.RoundControlResponseTimePoints(acalProfile.TestItemOfControlResponseTime.Points);
                acalProfile.TestItemOfControlResponseTime.TestItemName = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME");
                acalProfile.TestItemOfControlResponseTime.RefreshData();
            }

            return acalProfile;
        }

        /// <summary>
        /// Converts a calibration profile back to an API test profile and returns null for a null
        /// input or for any profile that is not a pressure controller profile.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;
            var acalProfile = dutProfile as PressureControllerCalibrationProfile;
            if (acalProfile == null) return null;
            var dtoProfile = new PressureControllerTestProfile();
            // The shared fields come from the inherited converter, and each set point list is then
            // written only when its test item exists and has points. Otherwise the DTO's list
            // keeps whatever value the new object starts with.
            ConvertProfile(acalProfile, dtoProfile);

            if (acalProfile.TestItemOfIndicatorError != null && acalProfile.TestItemOfIndicatorError.Points != null && acalProfile.TestItemOfIndicatorError.Points.Count > 0)
            {
                // Only each point's SetPoint value is exported; sequence numbers and per-point
                // units are not carried back to the DTO.
                dtoProfile.SetPoints = new List<double>();
                acalProfile.TestItemOfIndicatorError.Points.All(t =>
                {
                    dtoProfile.SetPoints.Add(t.SetPoint);
                    return true;
                });
            }

            if (acalProfile.TestItemOfControlStability != null && acalProfile.TestItemOfControlStability.Points != null && acalProfile.TestItemOfControlStability.Points.Count > 0)
            {
                dtoProfile.ControlStabilitySetPoints = new List<double>();
                acalProfile.TestItemOfControlStability.Points.All(t =>
                {
                    dtoProfile.ControlStabilitySetPoints.Add(t.SetPoint);
                    return true;
                });
            }
            if (acalProfile.TestItemOfStableDurationTime != null && acalProfile.TestItemOfStableDurationTime.Points != null && acalProfile.TestItemOfStableDurationTime.Points.Count > 0)
            {
                dtoProfile.StableDurationTimeSetPoints = new List<double>();
                acalProfile.TestItemOfStableDurationTime.Points.All(t =>
                {
                    dtoProfile.StableDurationTimeSetPoints.Add(t.SetPoint);
                    return true;
                });
            }

            if (acalProfile.TestItemOfControlResponseTime != null && acalProfile.TestItemOfControlResponseTime.Points != null && acalProfile.TestItemOfControlResponseTime.Points.Count > 0)
            {
                // Each response time point is read as a step range point, and its up and down
                // steps and its unit are copied into a new StepRangeSetPointInfo.
                dtoProfile.ControlResponseTimeSetPoints = new List<StepRangeSetPointInfo>();
                acalProfile.TestItemOfControlResponseTime.Points.All(t =>
                {
                    dtoProfile.ControlResponseTimeSetPoints.Add(new StepRangeSetPointInfo
                    {
                        StepRangeUp = (t as StepRangeCalbrationPointInfo).StepRangeUp,
                        StepRangeDown = (t as StepRangeCalbrationPointInfo).StepRangeDown,
                        Unit = (t as StepRangeCalbrationPointInfo).Unit
                    });
                    return true;
                });
            }


            // The returned profile holds the common fields plus every set point list whose test
            // item had points.
            return dtoProfile;

        }
    }
}
