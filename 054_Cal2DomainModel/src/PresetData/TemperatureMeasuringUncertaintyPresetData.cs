/*
 * Holds a fixed set of temperature uncertainty settings, each built once in the static constructor
 * and stored under a 32-character hex key. GetPresetData is the only way out: it looks a key up
 * and hands back the stored object or null. Every call for the same key returns the same instance,
 * so changes a caller makes to its collections are seen by every later lookup.
 */
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.PresetData {
    public class TemperatureMeasuringUncertaintyPresetData {
        /// <summary>
        /// Filled once when the type is first used and never changed afterwards; keys use the
        /// default ordinal, case-sensitive comparer.
        /// </summary>
        private static readonly Dictionary<string, MeasuringUncertaintySettingsBase> _PresetData;
        static TemperatureMeasuringUncertaintyPresetData() {
            _PresetData =
                new Dictionary<string, MeasuringUncertaintySettingsBase> {
                    { "604E226DF8C745F6AD3D323BBEBF0089", CheapMetalTC_1262() },
                    { "CDA1B820170B49E0844C9EADB7F56980", CheapMetalTC_1637() }
                };
        }

        /// <summary>
        /// An unknown key yields null rather than throwing, but a null key throws from ContainsKey.
        /// Because matching is case-sensitive, the same hex digits in lower case, such as
        /// "604e226d…", return null.
        /// </summary>
        public static MeasuringUncertaintySettingsBase GetPresetData(string id) {
            return _PresetData.ContainsKey(id) ? _PresetData[id] : null;
        }

        /// <summary>
        /// Builds one Celsius settings object with a single Indicator calibration item holding one
        /// set point.
        /// </summary>
        private static MeasuringUncertaintySettingsBase CheapMetalTC_1262() {
            TemperatureMeasuringUncertaintySettings tempDGeneralMeasuringUncertaintySettings =
                new TemperatureMeasuringUncertaintySettings {
                    SetPointUnit = TemperatureUnit.C,
                    CalibrationItems =
                        new System.Collections.ObjectModel.ObservableCollection
                        <TemperatureMeasuringUncertaintyCalibrationItem> {
                            new TemperatureMeasuringUncertaintyCalibrationItem {
                                CalibrationItemType = TemperatureCalibrationItemType.Indicator,
                                Points =
                                    new System.Collections.ObjectModel.ObservableCollection
                                    <TemperatureMeasuringUncertaintySetPoint> {
                                        new TemperatureMeasuringUncertaintySetPoint {
                                            // This is the only point in this preset: 0.78 °C
                                            // uncertainty at 400 °C with K of 2.
                                            SetPoint = new Temperature(400, TemperatureUnit.C),
                                            Uncertainty = new Temperature(0.78, TemperatureUnit.C),
                                            K = 2
                                        }
                                    }
                            }
                        },
                };
            return tempDGeneralMeasuringUncertaintySettings;
        }

        /// <summary>
        /// Same shape as CheapMetalTC_1262; only the uncertainty value differs.
        /// </summary>
        private static MeasuringUncertaintySettingsBase CheapMetalTC_1637() {
            TemperatureMeasuringUncertaintySettings tempDGeneralMeasuringUncertaintySettings =
                new TemperatureMeasuringUncertaintySettings {
                    SetPointUnit = TemperatureUnit.C,
                    CalibrationItems =
                        new System.Collections.ObjectModel.ObservableCollection
                        <TemperatureMeasuringUncertaintyCalibrationItem> {
                            new TemperatureMeasuringUncertaintyCalibrationItem {
                                CalibrationItemType = TemperatureCalibrationItemType.Indicator,
                                Points =
                                    new System.Collections.ObjectModel.ObservableCollection
                                    <TemperatureMeasuringUncertaintySetPoint> {
                                        new TemperatureMeasuringUncertaintySetPoint {
                                            // Here the uncertainty at 400 °C is 0.83 °C instead of
                                            // 0.78 °C, still with K of 2.
                                            SetPoint = new Temperature(400, TemperatureUnit.C),
                                            Uncertainty = new Temperature(0.83, TemperatureUnit.C),
                                            K = 2
                                        }
                                    }
                            }
                        },
                };
            return tempDGeneralMeasuringUncertaintySettings;
        }


    }
}
