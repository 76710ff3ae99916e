/*
 * Loads shared caches from the database, builds the accuracy-type choices for a UUT, sets
 * calibration defaults, handles ambient environment readings, and counts dashboard to-do items.
 * Environment values come from MyEnvironmentMonitorService when it reports valid data. Otherwise
 * they come from the Environment section of the calibration INI file, and any values still blank
 * get fixed defaults. In range mode, GetEnvironmentInfo seeds the Up/Down ranges,
 * UpdateEnvironmentRangeInfo or GetEnvironmentRealInfo moves their ends, and
 * SaveEnvironmentInfoToIniFile turns them into averages before writing. Methods that touch the
 * database open and dispose their own Cal2Context.
 */
namespace Cal2.DataAccess
{
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cal2.MetrologyBase;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using System.Collections.ObjectModel;
    using Selbera.Domain.Electricity;
    using System.Data.Entity;
    using System.Data;
    using System.Windows;
    using Cal2.DataAccess.Config;
    using Cal2.DomainModel.TestConfiguration;
    using System.Data.Entity.Infrastructure;
    using Cal2.Dongles.Client.Interfaces;
    using Cal2.DataAccess;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.Util;
    using Cal2.DomainModel;
    using System.Collections.Generic;
    using System;
    using Cal2.Wpf.ModuleBase;
    using Selbera.Domain.Thermology;
    using Selbera.Domain.Mechanics;
    using Cal2.Dongles.Client.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Data.Entity.Migrations;
    using System.Data.Entity;
    using Cal2.Wpf.ModuleBase;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DataAccess.Config;
    using Cal2.DomainModel;
    using Selbera.Domain.Thermology;
    using System.Linq;
    using Cal2.DataAccess;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.MetrologyBase;
    using Cal2.Device.Base;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using Cal2.DomainModel;
    using System.Collections.Generic;
    using System.Data.Entity;
    using Pressure = Selbera.Domain.Mechanics.Pressure;

    /// <summary>
    /// Has only static members and no fields. Its state lives in the arguments and in singletons
    /// such as GlobalParam.Instance, MyEnvironmentMonitorService.Instance and
    /// Cal2FileSystem.Instance.
    /// </summary>
    public class GlobalDAO
    {
        /// <summary>
        /// Units are reloaded on every call. The device, user, processor, test-program, profile and
        /// settings caches are rebuilt only when AllConfigurableDeviceList is still null or force
        /// is true. A second call without force therefore refreshes units only. The context is
        /// disposed when the using block ends, but the Local collections handed to the helpers stay
        /// reachable through the caches that received them.
        /// </summary>
        public static void Initialize(bool force)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {

                UnitDAO.LoadUnits(context);

                if (TestConfigurationGlobal.AllConfigurableDeviceList == null || force)
                {
                    // Load() fills SystemDevices.Local with the non-deleted devices. That same
                    // collection goes to DeviceDAO first and then becomes
                    // TestConfigurationGlobal.AllConfigurableDeviceList, so the helpers have run
                    // on it before it is published.
                    context.SystemDevices.Where(t => t.IsDelete == false).Load();
                    DeviceDAO.SetResources(context.SystemDevices.Local);
                    DeviceDAO.LoadAllDeviceTypes(context.SystemDevices.Local);
                    TestConfigurationGlobal.AllConfigurableDeviceList = context.SystemDevices.Local;

                    // Groups and their ModuleAuthorities are loaded into this context before
                    // users. When users are loaded with their UserGroups, Entity Framework links
                    // them to groups it already tracks.
                    context.UserGroups.Include(t => t.ModuleAuthorities).Load();

                    // Deleted users are filtered with != true rather than == false. If IsDelete is
                    // nullable, rows with a null flag are kept.
                    context.Users.Include(t => t.UserGroups).Where(t => t.IsDelete != true).OrderByDescending(t => t.UpdateDate).Load();
                    UserDAO.SetResources(context.Users.Local);
                    UserHelper.Initialize(context.Users.Local);

                    // The processor, test-program and profile caches are read through this
                    // still-open context. GlobalParamDAO.LoadSettings takes no context and runs
                    // last.
                    DataProcessorDefinitionDAO.SetCache(DataProcessorDefinitionDAO.GetDataProcessors(context));
                    TestProgramDefiniationDAO.SetCache(TestProgramDefiniationDAO.GetEnableTestPrograms(context));
                    UUTProfileDAO.SetCache(context);
                    GlobalParamDAO.LoadSettings();
                }

            }
        }


        /// <summary>
        /// Gathers the distinct accuracy types offered by the user-enabled profiles whose UUTTypeID
        /// matches the UUT. Only the first profile for each StandardType contributes. Example:
        /// profile A (standard X, types 1 and 3), then B (standard X, type 4), then C (standard Y,
        /// types 3 and 2). B is skipped and the list becomes 1, 3, 2, which sorts to 1, 2, 3. As a
        /// side effect, uut.IsObsoleteAccuracyType is updated.
        /// </summary>
        public static List<AccuracyType> GetAccuracyTypeListByUUTConfiguration(UUT uut)
        {
            ObservableCollection<UUTConfiguration> dataSource = UUTProfileDAO.GetUserEnableProfiles();
            // The flag is cleared first, so it reflects only this call. It turns true only in the
            // existing-record branch below.
            uut.IsObsoleteAccuracyType = false;
            List<AccuracyType> result = new List<AccuracyType>();
            List<IndustryStandardType> standardList = new List<IndustryStandardType>();

            foreach (UUTConfiguration item in dataSource)
            {
                if (item.UUTTypeID == uut.UUTTypeID)
                {
                    // standardList records which standards have been used, so a later profile with
                    // an already-seen StandardType adds nothing, even if it lists other accuracy
                    // types.
                    if (!standardList.Contains(item.StandardType))
                    {
                        standardList.Add(item.StandardType);
                        List<AccuracyType> resultTemp = item.GetAccuracyTypeList();
                        foreach (AccuracyType accuracyType in resultTemp)
                        {
                            // Duplicates across standards are dropped with Contains, which relies
                            // on AccuracyType's equality.
                            if (!result.Contains(accuracyType))
                            {
                                result.Add(accuracyType);
                            }
                        }
                    }
                }
            }

            // For a saved UUT, the stored tolerance type stays in the list even when no enabled
            // profile offers it any more, so the current value can still be shown. New UUTs get
            // only the profile-derived types.
            if (!uut.IsNew)//如果非新增，观察當前記錄的精度類型是否存在
            {
                if (!result.Contains(uut.SelectedToleranceType))
                {
                    result.Add(uut.SelectedToleranceType);
                    uut.IsObsoleteAccuracyType = true;//若不存在则标记为过时
                }

            }
            // Sorts ascending by TypeID. List.Sort is not stable, which matters only if two
            // distinct entries share a TypeID.
            result.Sort(delegate(AccuracyType acc1, AccuracyType acc2)
            {

                return acc1.TypeID.CompareTo(acc2.TypeID);
            }
               );


            // VerificationLevel is moved to the front whenever other entries exist. Example: [1,
            // 2, VL] becomes [VL, 1, 2]. A list holding VerificationLevel alone is left as it is.
            if (result.Contains(AccuracyType.VerificationLevel) && result.Count > 1)
            {
                result.Remove(AccuracyType.VerificationLevel);
                result.Insert(0, AccuracyType.VerificationLevel);
            }

            return result;
        }



        /// <summary>
        /// 按机型的校准周期与证书用语初始化CalibrationInfo
        /// </summary>
        public static void SetCalibrationDefaultValue(CalibrationInfo calInfo, UUTConfiguration testConfiguration)
        {
            // When no period is defined for the UUT type, CalIntervalValue and CalIntervalDateType
            // keep their previous values.
            CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(testConfiguration.UUTTypeID);
            if (calibratingPeriodDefinition != null)
            {
                calInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                calInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
            }

            // Each pressure UUT type takes its certificate wording from the matching GlobalParam
            // section. Any UUT type not listed leaves WordsOfCertificate unchanged.
            if (testConfiguration.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE || testConfiguration.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                calInfo.WordsOfCertificate = GlobalParam.Instance.DialPressureGauge.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)
                calInfo.WordsOfCertificate = GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PrecisionPressureGauge.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PressureSwitch.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_SENSOR)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PressureSensor.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_CONTROLLER)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PressureController.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER)
                calInfo.WordsOfCertificate = GlobalParam.Instance.Sphygmomanometer.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PressureRegulator.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                calInfo.WordsOfCertificate = GlobalParam.Instance.LocomotivePressureGauge.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
                calInfo.WordsOfCertificate = GlobalParam.Instance.IPConverters.WordsOfCertificate;
            else if (testConfiguration.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)
                calInfo.WordsOfCertificate = GlobalParam.Instance.PressureScanner.WordsOfCertificate;
        }




        /// <summary>
        /// Fills a profile's place, temperature, humidity and atmosphere. CalPlace always comes
        /// from the INI file. In range mode, the three ranges are first parsed from the INI file.
        /// Valid live data then replaces the values and collapses each range to the reading.
        /// Without live data, the single values are read from the INI file. Whatever is still empty
        /// at the end gets a default.
        /// </summary>
        public static void GetEnvironmentInfo(CalibrationProfileBase profile)
        {
            profile.CalPlace = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.CalPlace);
            if (profile.IsEnvironmentRange)
            {
                profile.EnvitonmentTemperatureRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentTemperatureRange));
                profile.EnvitonmentHumidityRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentHumidityRange));
                profile.EnvitonmentAtmosphereRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentAtmosphereRange));
            }

            if (MyEnvironmentMonitorService.Instance.IsValidEnvironmentData)
            {
                Temperature temperature;
                Humidity humidity;
                if (MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveData(out temperature, out humidity))
                {
                    if (!temperature.IsEmpty())
                    {
                        string globalAmbientTemperatureUnit = GlobalParam.Instance.AmbientTemperatureUnit.Name;
                        // A live temperature whose unit display differs from the global ambient
                        // unit name is converted before it is stored. Otherwise the value is only
                        // formatted to the hygrothermograph's decimal digits.
                        if (temperature.Unit.Display != globalAmbientTemperatureUnit)
                        {
                            string temperatureStr = DataConverter.DoubleToICString(temperature.Value);
                            string textPressureUnit = temperature.Unit.Display;
                            // TryParseAmbientTemperatureToUnit rewrites both the value string and
                            // the unit string through ref. If it returns false, nothing is
                            // assigned: Temperature keeps its earlier content and the temperature
                            // range keeps what the INI file gave.
                            if (CalibrationInfo.TryParseAmbientTemperatureToUnit(globalAmbientTemperatureUnit, ref  temperatureStr, ref textPressureUnit))
                            {
                                profile.Temperature = DecimalDigitsRound.Round(temperatureStr, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits);
                                profile.TemperatureUnit = textPressureUnit;
                            }
                        }
                        else
                        {
                            profile.Temperature = DataConverter.DoubleToICString(temperature.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits);
                            profile.TemperatureUnit = temperature.Unit.Display;
                        }
                        // In range mode, a live reading makes the range a single point, with Up
                        // and Down both equal to the stored value.
                        if (profile.IsEnvironmentRange)
                            profile.EnvitonmentTemperatureRange = new EnvironmentRange() { Up = double.Parse(profile.Temperature), Down = double.Parse(profile.Temperature) };

                    }
                    if (!humidity.IsEmpty())
                    {
                        profile.Humidity = DataConverter.DoubleToICString(humidity.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.HumidityDecimalDigits);
                        if (profile.IsEnvironmentRange)
                            profile.EnvitonmentHumidityRange = new EnvironmentRange() { Up = double.Parse(profile.Humidity), Down = double.Parse(profile.Humidity) };
                    }
                }

                Pressure local_pressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveData();
                // A zero or negative pressure is treated as no reading. In that case the INI
                // atmosphere value is not read in this branch either, so the profile keeps its
                // prior value or gets the defaults below.
                if (!local_pressure.IsEmpty() && local_pressure.Value > 0)
                {
                    profile.AtmosphereValue = DataConverter.DoubleToICString(local_pressure.Value, MyEnvironmentMonitorService.Instance.MyBarometricPressureGauge.BarometricDecimalDigits);
                    profile.AtmosphereUnit = local_pressure.Unit.Display;
                    if (profile.IsEnvironmentRange)
                        profile.EnvitonmentAtmosphereRange = new EnvironmentRange() { Up = double.Parse(profile.AtmosphereValue), Down = double.Parse(profile.AtmosphereValue) };
                }
            }
            else
            {
                // These INI values fill only the single fields. The ranges keep whatever was
                // parsed from the INI file at the top of the method.
                profile.Temperature = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.Temperature);
                profile.TemperatureUnit = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.TemperatureUnit);
                profile.Humidity = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.Humidity);
                profile.AtmosphereValue = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.AtmosphereValue);
                profile.AtmosphereUnit = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.AtmosphereUnit);
            }

            #region 没配置则显示默认值
            // Temperature falls back to CalibrationInfo.AmbientTemperatureDefault. Its unit falls
            // back first to that default's unit and then to GlobalParam's default temperature
            // unit. Humidity defaults to "50", atmosphere to "101", and the atmosphere unit to
            // "kPa".
            if (string.IsNullOrEmpty(profile.Temperature)) profile.Temperature = CalibrationInfo.AmbientTemperatureDefault.Value.ToString();
            if (string.IsNullOrEmpty(profile.TemperatureUnit)) profile.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            if (string.IsNullOrEmpty(profile.TemperatureUnit)) profile.TemperatureUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
            if (string.IsNullOrEmpty(profile.Humidity)) profile.Humidity = "50";
            if (string.IsNullOrEmpty(profile.AtmosphereValue)) profile.AtmosphereValue = "101";
            if (string.IsNullOrEmpty(profile.AtmosphereUnit)) profile.AtmosphereUnit = "kPa";
            // Ranges still null here, because no INI range parsed and no live reading replaced
            // them, get defaults. Temperature and humidity become single points. The atmosphere
            // range defaults to Down 100, Up 101.
            if (profile.IsEnvironmentRange)
            {
                if (profile.EnvitonmentTemperatureRange == null) profile.EnvitonmentTemperatureRange = new EnvironmentRange() { Up = double.Parse(CalibrationInfo.AmbientTemperatureDefault.Value.ToString()), Down = double.Parse(CalibrationInfo.AmbientTemperatureDefault.Value.ToString()) };
                if (profile.EnvitonmentHumidityRange == null) profile.EnvitonmentHumidityRange = new EnvironmentRange() { Up = 50, Down = 50 };
                if (profile.EnvitonmentAtmosphereRange == null) profile.EnvitonmentAtmosphereRange = new EnvironmentRange() { Up = 101, Down = 100 };
            }
            #endregion
        }

        /// <summary>
        /// Writes the current live reading into one end of each existing range: Up when isRangeUp
        /// is true, Down otherwise. Nothing changes when the monitor has no valid data or the
        /// profile is not in range mode. A null range is skipped and is not created.
        /// </summary>
        public static void UpdateEnvironmentRangeInfo(CalibrationProfileBase profile, bool isRangeUp)
        {
            if (MyEnvironmentMonitorService.Instance.IsValidEnvironmentData)
            {
                if (profile.IsEnvironmentRange)
                {
                    Temperature temperature;
                    Humidity humidity;
                    if (MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveData(out temperature, out humidity))
                    {
                        if (!temperature.IsEmpty())
                        {
                            string globalAmbientTemperatureUnit = GlobalParam.Instance.AmbientTemperatureUnit.Name;

                            // Starts empty, and only the unit-conversion branch or the same-unit
                            // branch fills it before it is parsed into the chosen end.
                            string temperatureStr = string.Empty;
                            if (temperature.Unit.Display != globalAmbientTemperatureUnit)
                            {
                                string temperatureTemp = DataConverter.DoubleToICString(temperature.Value);
                                string textPressureUnit = temperature.Unit.Display;
                                if (CalibrationInfo.TryParseAmbientTemperatureToUnit(globalAmbientTemperatureUnit, ref temperatureTemp, ref textPressureUnit))
                                {
                                    temperatureStr = DecimalDigitsRound.Round(temperatureTemp, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits);
                                }
                            }
                            else
                            {
                                temperatureStr = DataConverter.DoubleToICString(temperature.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits);
                            }
                            if (isRangeUp && profile.EnvitonmentTemperatureRange != null) profile.EnvitonmentTemperatureRange.Up = double.Parse(temperatureStr);
                            if (!isRangeUp && profile.EnvitonmentTemperatureRange != null) profile.EnvitonmentTemperatureRange.Down = double.Parse(temperatureStr);
                        }
                        if (!humidity.IsEmpty())
                        {
                            string humidityStr = DataConverter.DoubleToICString(humidity.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.HumidityDecimalDigits);
                            if (isRangeUp && profile.EnvitonmentHumidityRange != null) profile.EnvitonmentHumidityRange.Up = double.Parse(humidityStr);
                            if (!isRangeUp && profile.EnvitonmentHumidityRange != null) profile.EnvitonmentHumidityRange.Down = double.Parse(humidityStr);
                        }
                    }

                    // The same positive-pressure check as GetEnvironmentInfo applies. The reading
                    // is rounded to the barometer's decimal digits and parsed back to a double.
                    Pressure local_pressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveData();
                    if (!local_pressure.IsEmpty() && local_pressure.Value > 0)
                    {
                        string atmosphereValueStr = DataConverter.DoubleToICString(local_pressure.Value, MyEnvironmentMonitorService.Instance.MyBarometricPressureGauge.BarometricDecimalDigits);
                        if (isRangeUp && profile.EnvitonmentAtmosphereRange != null) profile.EnvitonmentAtmosphereRange.Up = double.Parse(atmosphereValueStr);
                        if (!isRangeUp && profile.EnvitonmentAtmosphereRange != null) profile.EnvitonmentAtmosphereRange.Down = double.Parse(atmosphereValueStr);
                    }
                }
            }
        }

        /// <summary>
        /// Does the same job as the profile overload, with three differences: it sets no CalPlace,
        /// it stores the live temperature in the sensor's own unit without conversion, and it
        /// writes pressure to Atmosphere rather than AtmosphereValue. The INI fallback and default
        /// steps match the profile overload.
        /// </summary>
        public static void GetEnvironmentInfo(CalibrationInfo calInfo)
        {
            if (calInfo.IsEnvironmentRange)
            {
                calInfo.EnvitonmentTemperatureRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentTemperatureRange));
                calInfo.EnvitonmentHumidityRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentHumidityRange));
                calInfo.EnvitonmentAtmosphereRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentAtmosphereRange));
            }

            if (MyEnvironmentMonitorService.Instance.IsValidEnvironmentData)
            {
                Temperature temperature;
                Humidity humidity;
                if (MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveData(out temperature, out humidity))
                {
                    if (!temperature.IsEmpty())
                    {
                        calInfo.Temperature = DataConverter.DoubleToICString(temperature.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits);
                        calInfo.TemperatureUnit = temperature.Unit.Display;
                        if (calInfo.IsEnvironmentRange)
                            calInfo.EnvitonmentTemperatureRange = new EnvironmentRange() { Up = double.Parse(calInfo.Temperature), Down = double.Parse(calInfo.Temperature) };
                    }
                    if (!humidity.IsEmpty())
                    {
                        calInfo.Humidity = DataConverter.DoubleToICString(humidity.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.HumidityDecimalDigits);
                        if (calInfo.IsEnvironmentRange)
                            calInfo.EnvitonmentHumidityRange = new EnvironmentRange() { Up = double.Parse(calInfo.Humidity), Down = double.Parse(calInfo.Humidity) };
                    }
                }
                Pressure local_pressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveData();
                if (!local_pressure.IsEmpty() && local_pressure.Value > 0)
                {
                    calInfo.Atmosphere = DataConverter.DoubleToICString(local_pressure.Value, MyEnvironmentMonitorService.Instance.MyBarometricPressureGauge.BarometricDecimalDigits);
                    calInfo.AtmosphereUnit = local_pressure.Unit.Display;
                    if (calInfo.IsEnvironmentRange)
                        calInfo.EnvitonmentAtmosphereRange = new EnvironmentRange() { Up = double.Parse(calInfo.Atmosphere), Down = double.Parse(calInfo.Atmosphere) };
                }
            }
            else
            {
                calInfo.Temperature = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.Temperature);
                calInfo.TemperatureUnit = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.TemperatureUnit);
                calInfo.Humidity = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.Humidity);
                calInfo.Atmosphere = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.AtmosphereValue);
                calInfo.AtmosphereUnit = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.AtmosphereUnit);
            }

            #region 没配置则显示默认值
            if (string.IsNullOrEmpty(calInfo.Temperature)) calInfo.Temperature = CalibrationInfo.AmbientTemperatureDefault.Value.ToString();
            if (string.IsNullOrEmpty(calInfo.TemperatureUnit)) calInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            if (string.IsNullOrEmpty(calInfo.TemperatureUnit)) calInfo.TemperatureUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
            if (string.IsNullOrEmpty(calInfo.Humidity)) calInfo.Humidity = "50";
            if (string.IsNullOrEmpty(calInfo.Atmosphere)) calInfo.Atmosphere = "101";
            if (string.IsNullOrEmpty(calInfo.AtmosphereUnit)) calInfo.AtmosphereUnit = "kPa";
            if (calInfo.IsEnvironmentRange)
            {
                if (calInfo.EnvitonmentTemperatureRange == null) calInfo.EnvitonmentTemperatureRange = new EnvironmentRange() { Up = double.Parse(CalibrationInfo.AmbientTemperatureDefault.Value.ToString()), Down = double.Parse(CalibrationInfo.AmbientTemperatureDefault.Value.ToString()) };
                if (calInfo.EnvitonmentHumidityRange == null) calInfo.EnvitonmentHumidityRange = new EnvironmentRange() { Up = 50, Down = 50 };
                if (calInfo.EnvitonmentAtmosphereRange == null) calInfo.EnvitonmentAtmosphereRange = new EnvironmentRange() { Up = 101, Down = 100 };
            }
            #endregion
        }

        /// <summary>
        /// Converts the profile's temperature and both ends of its temperature range into the
        /// global ambient unit. If the units already match, nothing changes. The temperature
        /// becomes a "#0.00" string, so 20.456 becomes "20.46". Range ends are rounded to two
        /// decimals with Math.Round. If the first conversion fails, nothing is changed, including
        /// the unit.
        /// </summary>
        public static void ConvertEnvitonmentTemperatureUnit(CalibrationProfileBase profile)
        {
            string ambientTemperatureUnit = GlobalParam.Instance.AmbientTemperatureUnit.Name;
            if (profile.TemperatureUnit != ambientTemperatureUnit)
            {
                string temperatureStr = profile.Temperature;
                string temperatureDownStr = string.Empty;
                string temperatureUpStr = string.Empty;
                bool hasModify = false;
                EnvironmentRange temperatureRange = null;
                if (profile.EnvitonmentTemperatureRange != null)
                {
                    temperatureDownStr = profile.EnvitonmentTemperatureRange.Down.ToString();
                    temperatureUpStr = profile.EnvitonmentTemperatureRange.Up.ToString();
                }
                else
                {
                    // Used only when the profile has no range. The INI range is converted instead,
                    // and hasModify marks it so the converted range is written back to the file.
                    temperatureRange = new EnvironmentRange().ConvertToUpDown(INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentTemperatureRange));
                    if (temperatureRange != null)
                    {
                        temperatureDownStr = temperatureRange.Down.ToString();
                        temperatureUpStr = temperatureRange.Up.ToString();
                        hasModify = true;
                    }
                }

                string textPressureUnit = profile.TemperatureUnit;
                if (CalibrationInfo.TryParseAmbientTemperatureToUnit(ambientTemperatureUnit, ref  temperatureStr, ref textPressureUnit))
                {
                    profile.Temperature = double.Parse(temperatureStr).ToString("#0.00");
                    // The unit string is reset before each conversion, because the previous
                    // TryParse call replaced it with the target unit through ref.
                    textPressureUnit = profile.TemperatureUnit;
                    if (CalibrationInfo.TryParseAmbientTemperatureToUnit(ambientTemperatureUnit, ref  temperatureDownStr, ref textPressureUnit))
                    {
                        if (temperatureRange != null)
                        {
                            temperatureRange.Down = Math.Round(double.Parse(temperatureDownStr), 2);
                        }
                        if (profile.EnvitonmentTemperatureRange != null)
                            profile.EnvitonmentTemperatureRange.Down = Math.Round(double.Parse(temperatureDownStr), 2);
                    }

                    textPressureUnit = profile.TemperatureUnit;
                    if (CalibrationInfo.TryParseAmbientTemperatureToUnit(ambientTemperatureUnit, ref  temperatureUpStr, ref textPressureUnit))
                    {
                        if (temperatureRange != null)
                        {
                            temperatureRange.Up = Math.Round(double.Parse(temperatureUpStr), 2);
                        }
                        if (profile.EnvitonmentTemperatureRange != null)
                        {
                            profile.EnvitonmentTemperatureRange.Up = Math.Round(double.Parse(temperatureUpStr), 2);
                            profile.TemperatureUnit = ambientTemperatureUnit;
                        }
                    }
                    // The unit is switched to the global unit once the main temperature has
                    // converted, even if a range end failed to convert and stayed in the old unit.
                    profile.TemperatureUnit = ambientTemperatureUnit;
                    // Only a range that came from the INI file is written back. A range held on
                    // the profile stays in memory only.
                    if (hasModify && temperatureRange != null)
                        INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + DataAccessCommon.CalibrationConfigFile, DataAccessCommon.Environment, DataAccessCommon.EnvitonmentTemperatureRange, temperatureRange.ToString());
                }
            }

        }

        /// <summary>
        /// Persists the profile's environment values to the Environment section of
        /// CalibrationConfig.ini. A null profile is ignored. In range mode, the three ranges must
        /// be non-null, and each single value is replaced by the average of its range before
        /// writing. Outside range mode, the ranges are set to null on the profile and their keys
        /// are not written, so range keys already in the file stay as they were.
        /// </summary>
        public static void SaveEnvironmentInfoToIniFile(CalibrationProfileBase profile)
        {
            if (profile == null) return;
            if (profile.IsEnvironmentRange)
            {
                profile.Temperature = profile.EnvitonmentTemperatureRange.GetAverage();
                profile.Humidity = profile.EnvitonmentHumidityRange.GetAverage();
                profile.AtmosphereValue = profile.EnvitonmentAtmosphereRange.GetAverage();
            }
            else
            {
                profile.EnvitonmentTemperatureRange = null;
                profile.EnvitonmentHumidityRange = null;
                profile.EnvitonmentAtmosphereRange = null;
            }

            // Readers look these keys up through DataAccessCommon constants, so these literal
            // file, section and key names must keep matching them.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace", profile.CalPlace);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "Temperature", profile.Temperature);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "TemperatureUnit", profile.TemperatureUnit);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "Humidity", profile.Humidity);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "AtmosphereValue", profile.AtmosphereValue);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "AtmosphereUnit", profile.AtmosphereUnit);
            if (profile.IsEnvironmentRange)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "EnvitonmentTemperatureRange", profile.EnvitonmentTemperatureRange.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "EnvitonmentHumidityRange", profile.EnvitonmentHumidityRange.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "EnvitonmentAtmosphereRange", profile.EnvitonmentAtmosphereRange.ToString());
            }
        }

        /// <summary>
        /// Widens each range so it includes the current live reading. Down is lowered when the
        /// reading is smaller, and Up is raised when the reading is larger. Example: a range of
        /// 20..22 with a reading of 19.5 becomes 19.5..22, while a reading of 21 leaves it
        /// unchanged. In range mode, all three ranges must be non-null. Nothing happens outside
        /// range mode or without valid monitor data.
        /// </summary>
        public static void GetEnvironmentRealInfo(CalibrationProfileBase CalProfile)
        {
            if (CalProfile.IsEnvironmentRange)
            {
                if (MyEnvironmentMonitorService.Instance.IsValidEnvironmentData)
                {
                    Temperature temperature;
                    Humidity humidity;
                    if (MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveData(out temperature, out humidity))
                    {
                        if (!temperature.IsEmpty())
                        {
                            string globalAmbientTemperatureUnit = GlobalParam.Instance.AmbientTemperatureUnit.Name;

                            if (temperature.Unit.Display != globalAmbientTemperatureUnit)
                            {
                                string temperatureStr = DataConverter.DoubleToICString(temperature.Value);
                                string textPressureUnit = temperature.Unit.Display;
                                if (CalibrationInfo.TryParseAmbientTemperatureToUnit(globalAmbientTemperatureUnit, ref  temperatureStr, ref textPressureUnit))
                                {
                                    double env_Temperature = double.Parse(DecimalDigitsRound.Round(temperatureStr, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits));

                                    // The converted reading has already been rounded to the
                                    // hygrothermograph's digits and parsed back, so the comparison
                                    // uses the same precision as the stored range.
                                    if (CalProfile.EnvitonmentTemperatureRange.Down > env_Temperature)
                                        CalProfile.EnvitonmentTemperatureRange.Down = env_Temperature;

                                    if (CalProfile.EnvitonmentTemperatureRange.Up < env_Temperature)
                                        CalProfile.EnvitonmentTemperatureRange.Up = env_Temperature;
                                    // The unit is set to the converted one, which comes back
                                    // through ref from the conversion call.
                                    CalProfile.TemperatureUnit = textPressureUnit;
                                }
                            }
                            else
                            {
                                double env_Temperature = double.Parse(DataConverter.DoubleToICString(temperature.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.TemperatureDecimalDigits));

                                if (CalProfile.EnvitonmentTemperatureRange.Down > env_Temperature)
                                    CalProfile.EnvitonmentTemperatureRange.Down = env_Temperature;

                                if (CalProfile.EnvitonmentTemperatureRange.Up < env_Temperature)
                                    CalProfile.EnvitonmentTemperatureRange.Up = env_Temperature;
                                CalProfile.TemperatureUnit = temperature.Unit.Display;
                            }

                        }
                        if (!humidity.IsEmpty())
                        {
                            double env_Humidity = double.Parse(DataConverter.DoubleToICString(humidity.Value, MyEnvironmentMonitorService.Instance.MyHygrothermograph.HumidityDecimalDigits));
                            if (CalProfile.EnvitonmentHumidityRange.Down > env_Humidity)
                                CalProfile.EnvitonmentHumidityRange.Down = env_Humidity;
                            if (CalProfile.EnvitonmentHumidityRange.Up < env_Humidity)
                                CalProfile.EnvitonmentHumidityRange.Up = env_Humidity;
                        }
                    }

                    Pressure local_pressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveData();
                    if (!local_pressure.IsEmpty() && local_pressure.Value > 0)
                    {
                        double env_atmosphereValue = double.Parse(DataConverter.DoubleToICString(local_pressure.Value, MyEnvironmentMonitorService.Instance.MyBarometricPressureGauge.BarometricDecimalDigits));
                        if (CalProfile.EnvitonmentAtmosphereRange.Down > env_atmosphereValue)
                            CalProfile.EnvitonmentAtmosphereRange.Down = env_atmosphereValue;
                        if (CalProfile.EnvitonmentAtmosphereRange.Up < env_atmosphereValue)
                            CalProfile.EnvitonmentAtmosphereRange.Up = env_atmosphereValue;
                        // The atmosphere unit follows the live reading, while the range ends are
                        // compared as plain numbers.
                        CalProfile.AtmosphereUnit = local_pressure.Unit.Display;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored atmosphere value, or "101" when the key is missing or empty. This is
        /// the same default GetEnvironmentInfo applies.
        /// </summary>
        public static string GetAtmosphereValue()
        {
            string str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "AtmosphereValue");
            if (string.IsNullOrEmpty(str)) return "101";
            else return str;
        }

        /// <summary>
        /// Returns the stored atmosphere unit, or "kPa" when the key is missing or empty. This
        /// matches the unit default in GetEnvironmentInfo.
        /// </summary>
        public static string GetAtmosphereUnit()
        {
            string str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "AtmosphereUnit");
            if (string.IsNullOrEmpty(str)) return "kPa";
            else return str;
        }

        /// <summary>
        /// Fills the dashboard's to-do counters. Every out value is set to zero first, and a
        /// counter is queried only when its matching IsShow flag is set. Counts on DbSets run as
        /// database queries. The reminder counts load rows and add up their QueryDeviceCount
        /// strings.
        /// </summary>
        public static void GetToDoCount(
            bool IsShowMyUUTTestQueue, bool IsShowUUTReminder, bool IsShowUUTSchedule, bool IsShowLabDeviceReminder, bool IsShowLabDeviceSchedule,
            bool IsShowDataCenter, bool IsShowCertificateCanter, bool IsShowTemperatureCal, bool IsShowTempFieldTestCenter,bool IsShowThermohygrometerTestCenter,
            bool IsShowToAuditRecord, bool IsShowToApproveCertificate,
            out int MyUUTTestQueueCount, out int UUTReminderCount, out int UUTScheduleCount, out int LabDeviceReminderCount, out int LabDeviceScheduleCount,
            out int DataCenterCount, out int CertificateCanterCount, out int TempCalTaskCount, out int TempFieldTestTaskCount,
            out int TempToAuditRecordCount, out int TempToApproveCertificateCount
            )
        {
            MyUUTTestQueueCount = 0;
            UUTReminderCount = 0;
            UUTScheduleCount = 0;
            LabDeviceReminderCount = 0;
            LabDeviceScheduleCount = 0;
            DataCenterCount = 0;
            CertificateCanterCount = 0;
            TempCalTaskCount = 0;
            TempFieldTestTaskCount = 0;
            TempToAuditRecordCount = 0;
            TempToApproveCertificateCount = 0;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The logged-in user comes from the running WPF Application, cast to IApp.
                // LoginUser and NewUserID then narrow the task and queue counts to that user.
                IApp app = Application.Current as IApp;
                // Counts temperature-instrument tasks created by the current user that are not yet
                // Finished. The field-test count below uses the same rule for its own
                // classification.
                if (IsShowTemperatureCal)//温度校准中心任务数
                    TempCalTaskCount = context.CalTaskDataViews.Count(t => t.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS && t.CreateUser == app.LoginUser && t.TaskStatus != TemperatureCalTaskStatus.Finished.ID);
                if (IsShowTempFieldTestCenter)//現場校準中心任務數
                    TempFieldTestTaskCount = context.CalTaskDataViews.Count(t => t.UUTClassID == UUTClassificationConstant.TEMP_FEILD_TEST && t.CreateUser == app.LoginUser && t.TaskStatus != TemperatureCalTaskStatus.Finished.ID);

                if (IsShowMyUUTTestQueue)
                    MyUUTTestQueueCount = context.MyUUTTestQueueViews.Count(t => t.LoginUserID == app.NewUserID);

                if (IsShowUUTReminder)
                {
                    // Local is cleared so the helper sees only the rows loaded by the query below.
                    // Without this, the lab-device count would also see the UUT reminders loaded
                    // in the earlier branch.
                    context.Reminders.Local.Clear();
                    context.Reminders.Where(t => t.IsUUT == true && t.IsOpen == true).Load();
                    var items = DataClass.ReminderDAO.GetReminderUUTCount(context.Reminders.Local);
                    int count = 0;
                    foreach (var item in items)
                    {
                        // QueryDeviceCount is a string, parsed with int.Parse. A non-numeric value
                        // raises a FormatException.
                        count += int.Parse(item.QueryDeviceCount);
                    }
                    UUTReminderCount = count;
                }

                if (IsShowLabDeviceReminder)
                {
                    context.Reminders.Local.Clear();
                    context.Reminders.Where(t => t.IsUUT == false && t.IsOpen == true).Load();
                    var items = DataClass.ReminderDAO.GetReminderLabDevCount(context.Reminders.Local);
                    int count = 0;
                    foreach (var item in items)
                    {
                        count += int.Parse(item.QueryDeviceCount);
                    }
                    LabDeviceReminderCount = count;
                }

                if (IsShowDataCenter)
                {
                    // Counts non-deleted, non-certificate calibration records whose CertGenerated
                    // is not true.
                    DataCenterCount = context.CalibrationDataViews.Count(t => t.IsDelete == false && t.IsCertificateData == false && t.CertGenerated != true);
                }
                if (IsShowToAuditRecord)
                {
                    // Counts non-deleted, non-certificate calibration records whose AuditStatus is
                    // still null.
                    TempToAuditRecordCount = context.CalibrationDataViews.Count(t => t.IsDelete == false && t.IsCertificateData == false && t.AuditStatus == null);
                }
                if (IsShowToApproveCertificate)
                {
                    // Counts non-deleted certificate records whose ApprovalStatus is not true.
                    TempToApproveCertificateCount = context.CertificateDataViews.Count(t => t.IsDelete == false && t.IsCertificateData == true && t.ApprovalStatus != true);
                }
            }
        }

    }
}
