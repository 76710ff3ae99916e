/*
 * Builds a table that maps string ids to ready-made TemperatureCalibrationSettings presets, and
 * hands them out through GetPresetData. Each private builder creates a new settings object, fills
 * its test items, acquisition counts and point division method in an object initializer, and then
 * attaches a Parameters collection whose entries are built from the SetPointUnit already set on
 * that object. Several ids in the table share one builder, and ThermistorThermometer and
 * DigitalThermometer just return another builder's result. The table is filled once, when the type
 * is first used, and lookups afterwards only read it.
 */
namespace Cal2.DomainModel.PresetData
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.TCalSettings;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase;

    using Selbera.Domain;
    using Selbera.Domain.Electricity;
    using Selbera.Domain.Thermology;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
    using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

    /// <summary>
    /// 温度校准参数预置数据类.
    /// </summary>
    public class TemperatureUUTCalibrationParameterPresetData
    {
        /// <summary>
        /// Every lookup reads this table. Its collection initializer calls one builder per entry
        /// while the type is initialized, so ids that name the same builder still get separate
        /// objects with equal values. NobleMetalTC_S_R, RTD and CheapMetalTC_1637 each back four
        /// ids. Entries go in through Dictionary.Add, so a repeated key, or an exception in any
        /// builder, fails type initialization and makes the whole class unusable. Keys are compared
        /// ordinally and case-sensitively, so a caller's id must match the stored text exactly.
        /// </summary>
        private static readonly Dictionary<string, TemperatureCalibrationSettings> _PresetData = new Dictionary<string, TemperatureCalibrationSettings>
                                                                                                     {
                                                                                                         { "8256A9A82C5A469E8A4FCBA089400353", NobleMetalTC_S_R() },
                                                                                                         { "B95D28F6403F482C9EB0E355887E55AF", NobleMetalTC_B() },
                                                                                                         { "882212B9D9F94B3C9FAA1EE34D1F4DB7", CheapMetalTC_T() },
                                                                                                         { "B7FC3B96C5E6471B9EBE30789B245026", CheapMetalTC_1637() },
                                                                                                         { "8BF2855AD768431E948C36761BDD3CB4", CheapMetalTC_1991() },
                                                                                                         { "C81E971E36024586AB18FDC75B0E34C6", CheapMetalTC_351() },
                                                                                                         { "E30802540BDA44FAA3A47257AC30D168", CheapMetalTC_1262() },
                                                                                                         { "34213D9304B545668986875C3C87956B", CheapMetalTC_30429() },
                                                                                                         { "88E0925958D04D1B859E8790F0DC8ED9", NobleMetalTC_30429() },
                                                                                                         { "B966862CD9574CFDB6765C9DF1E9326C", RTD() },
                                                                                                         { "C1E0D6D031444A9091073C8CCD70B7D8", RTD_GBT30121() },
                                                                                                         { "BB4997045060490D83F7B86F4020E5FB", STDSTC() },
                                                                                                         { "F17534EC7D2F438B8A53CCBFC2D8708F", STDSTC() },
                                                                                                         { "C2C2BA63A0D94CBDA9F5BC543B0C7A53", ThermistorThermometer() },
                                                                                                         { "1E477ABEB3C9470085A33DEDB457FFA6", GlassLiquidThermometer_General() },
                                                                                                         { "290BFC820A9746A5B34298F8368BF0CF", GlassLiquidThermometer_Precise() },
                                                                                                         { "776359ABC261473A88AFBD2014E92305", PressureFilledThermometer() },
                                                                                                         { "3DE6CD4637AE4752B03120EE8E3098B8", PressureFilledThermometer_JJF1909() },
                                                                                                         { "FB8E55D65C8E49FE8E7BC22292A45587", BimetalThermometer() },
                                                                                                         { "E07BF84610A449EEB6DDDBB0186D3D5B", BimetalThermometer_JJF1908() },
                                                                                                         { "6B15EACB2162441788E6633668BB99AA", SurfaceThermometer() },
                                                                                                         { "0CF9BD2BC615406AB11203A097E532AF", DigitalThermometer() },
                                                                                                         { "152EF9A12C88491CA4294CE785C78B0C", ClinicalThermometer() },
                                                                                                         { "DB6FEE739D3B4498B0599B294DCD89F2", TransformerWindingThermometer() },
                                                                                                         { "67AABE764D9F4C2A88BE229528C9F7AB", TemperatureIndicationController() },
                                                                                                         { "487C834EB8F748999C37AB24CF788B88", TemperatureTransmitter() },
                                                                                                         { "129B25840D334D00AF999B40EACEEC40", TemperatureSwitch() },
                                                                                                         { "5BD3D4706DC14C9480FBA0A00612FB37", TemperatureSPRT() },
                                                                                                         { "1D7184C988AB422380423220BC265FA2", InfraredEarThermometer() },
                                                                                                         { "C6E85A2ACD9744C0B2A744A26A1CA45F", InfraredBodyThermometer() },
                                                                                                         { "0FD25679D76543229D8BF3323592009E", MedicalElectronicThermometer() },
                                                                                                         { "66CB6BCC59E140638DBE807D8B2DB194", JJF1184CalibratingFurnaceSettings() },
                                                                                                         { "61BC08C94DA747ABBD6E9AAC2BD429AD", TransformerWindingThermometer2016() },
                                                                                                         { "C9FA3B39DF304E5BB4CA724767D2BE40", TransformerOilThermometer() },
                                                                                                         { "745D85EEB9A2495990A9FB2465BA01CB", JJF1632TemperatureSwitch() },
                                                                                                         { "46089931805D4323906801254790E3B7", JJF1030ThermostaticBath()},
                                                                                                         { "C75AADD6AE3E4507965D2F1570F0E997", CheapMetalTC_1176()},
                                                                                                         { "ECC2E778AFDD4E46A9E66CC7D8807F66", JJF1184_2024CalibratingFurnaceSettings()},
                                                                                                         { "FD004C561BA64F9CAED65E47C6561AB9", RTD_JJG002_2015()},
                                                                                                         { "DD9581A327E54CA9A06BCD499615DDB5", RTD_JJG002_2015()},
                                                                                                         { "CE22AA2E0D164938AC046EF8334CEE4D", JJF1171_2007()},
                                                                                                         { "5B89499179B443F88A20B7F3790C459F", RTDTemperatureTransmitter2025()},
                                                                                                         { "8FF4AC004C35498B87B85E3117DD4D84", TCTemperatureTransmitter2025()},
                                                                                                         { "3244A92D7CB54E479ABDCD69D0D28A06", CheapMetalTC_1176()},
                                                                                                         { "1A67B854930D42DBA70E4BB06640989A", NobleMetalTC_S_R()},
                                                                                                         { "BE2E91365F5C477E8D7A3C2273B68B8A", CheapMetalTC_1637()},
                                                                                                         { "4271A9D1DAD647168D6669D6E01F7B5B", RTD()},
                                                                                                         { "E3B5F87948C44510967C6D9B9966DBC1", ThermistorThermometer()},
                                                                                                         { "974DDC8232994CD68AA18C311418B853", GlassLiquidThermometer_General()},
                                                                                                         { "1F94EE9121704FFF96148985B1894D59", PressureFilledThermometer()},
                                                                                                         { "5581D3C260C842719550255F9B3814EC", BimetalThermometer()},
                                                                                                         { "D69E4C267B84491EBFA505BC5B8F746B", SurfaceThermometer()},
                                                                                                         { "9131016063084B1989D4F80031E3EBA8", ClinicalThermometer()},
                                                                                                         { "A1A1EED1727C49509E166FE9C5C1B061", TransformerWindingThermometer()},
                                                                                                         { "BD44C457E64D4CC682921CBF9D798DC7", TemperatureIndicationController()},
                                                                                                         { "21C921E7549846B0AB7E40B067444B23", TemperatureTransmitter()},
                                                                                                         { "68F1FC287F064776A4285F7BEEDF9D4A", TemperatureSwitch()},
                                                                                                         { "9ADEA69F5ABF451D8EA2F4ED51FC8340", DigitalThermometer()},
                                                                                                         { "FC33C57A475A410A9D16CAA45429DCEE", TemperatureSPRT()},
                                                                                                         { "32FF2FF90D2E49D5BE18A3208C298795", InfraredThermometer_ADT()},
                                                                                                         { "ABC535ED4BBB49C49A6EB139C2948F8F", MedicalElectronicThermometer()},
                                                                                                         { "BF674E17103D40CC97F02FB081E39429", NobleMetalTCUncertainty()},
                                                                                                         { "0FFCA282C664440F9A17BFBDDC45518F", NobleMetalTCRepeatability()},
                                                                                                         { "9B42E8E4D0D54E95BCAF671FEDF8062B", CheapMetalTCUncertainty()},
                                                                                                         { "065BAF5FEED74A4AA5885686F26BE8C9", CheapMetalTCRepeatability()},
                                                                                                         { "0359FC1A5BFD439DA59FDCF660FC6D44", RTDUncertainty()},
                                                                                                         { "FC3F7CAD69B94BA0A7BE5C03E93B8732", RTDRepeatability()},
                                                                                                         { "70C7535AF1F6479E9C6767805AFD0F8A", STDSTCUncertainty()},
                                                                                                         { "D45A69D191D4441498985EF2A8733989", STDSTCRepeatability()},
                                                                                                         { "A35CD88525A14CA19C891322C1288648", ThermostaticBathSettings()},
                                                                                                         { "D996C674ECAC49069D56194E06353771", CalibratingFurnaceSettings()},
                                                                                                         { "FDC9E9FE9B7043018C8885ED29D6FBB8", ParasiticPotentialSettings()},
                                                                                                         { "D482D84FD98348D39EF8B0E13F69663E", ChannelCollectDifferenceSettings()},
                                                                                                         { "5331A4893CB44DE78FF826FB61F22334", NobleMetalTC_S_R()},
                                                                                                         { "8C7341FE44A8473BA4F97FE59C0185F9", NobleMetalTC_B()},
                                                                                                         { "8F52CAB39D9C4A33B78412F30154626B", CheapMetalTC_1637()},
                                                                                                         { "ED14E2E4B38244F685D49F3A24A83483", RTD()},
                                                                                                         { "D50E6FF80C7F4A5A846D2E047291AFF3", NobleMetalTC_S_R()},
                                                                                                         { "1BC7BD62D35743F988561A1DB5ACBF6E", NobleMetalTC_B()},
                                                                                                         { "FE246EE4D4C3456E9D89B1680EC4B2C7", CheapMetalTC_1637()},
                                                                                                         { "566571F2EEF44A0AB6A41875D6565089", RTD()},
                                                                                                         { "CDCA8FFD94D34DC8B8673EE458421FD9", NobleMetalTC_S_R_E220()},
                                                                                                         { "DDE868BC6CBC4414B8B38C98BE37D532", NobleMetalTC_B_E220()},
                                                                                                         { "26FB3C6A71894E4DAAB72D3A42E5C984", CheapMetalTC_E220()},
                                                                                                     };

        /// <summary>
        /// Initializes static members of the <see cref="TemperatureUUTCalibrationParameterPresetData"/> class.
        /// </summary>
        // Explicit static constructor to tell C# compiler not to mark type as before field init.
        static TemperatureUUTCalibrationParameterPresetData()
        {
        }

        /// <summary>
        /// 取得预置数据.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// TemperatureCalibrationSettings.
        /// </returns>
        public static TemperatureCalibrationSettings GetPresetData(string id)
        {
            // Returns the stored instance itself, so each call with the same id gets the same
            // object, and any change a caller makes to it or to its Parameters collection is seen
            // by later lookups of that id. An id that is not in the table gives null instead of an
            // exception, so callers must check the result. A null id makes ContainsKey throw
            // ArgumentNullException. The first call also triggers the one-time build of the table.
            return _PresetData.ContainsKey(id) ? _PresetData[id] : null;
        }

        /// <summary>
        /// 贵金属热电偶_S(R)型参数预置数据.
        /// </summary>
        /// <returns>贵金属热电偶_S(R)型参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTC_S_R()
        {
            // Base preset for a thermocouple: the indicator test item on, one-way point division,
            // four acquisitions per point and two indicator test groups. The object is built
            // before its parameters because the parameter constructor reads SetPointUnit from it,
            // and an object initializer cannot refer to the object it is still creating.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 2
            };

            // Uses the eight-argument parameter form: the unit, then seven values, with no span
            // bounds, because IsParametersWithTemperatureRange is left at its default here.
            // NobleMetalTC_B repeats this list except for the second value, which is 0.2 there
            // instead of 0.1.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.5, false)
                                      };
            // Each call returns a new object, and four ids in the table call this method, so they
            // hold four independent instances with equal values.
            return settings;
        }

        /// <summary>
        /// 贵金属热电偶_S(R)型参数预置数据(JJG 2205—2015检定规程预置数据).
        /// </summary>
        /// <returns>贵金属热电偶_S(R)型参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTC_S_R_E220()
        {
            // Matches NobleMetalTC_S_R field for field, plus SelectedSTDCollectionMode.Strengthen
            // and EnabledContinueCollection. Those two settings are the only difference between
            // this preset and the plain S(R) one.
            var settings = new TemperatureCalibrationSettings
                               {
                                   SetPointUnit = TemperatureUnit.C,
                                   IsContainTemperatureIndicatorTestItem = true,
                                   PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                                   NumberOfDataAcquistion = 4,
                                   TestGroupsOfIndicatorItem = 2,
                                   SelectedSTDCollectionMode = STDCollectionMode.Strengthen,
                                   EnabledContinueCollection = true
                               };

            // This list is identical to the one in NobleMetalTC_S_R but is written out separately,
            // so editing one method leaves the other unchanged.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.5, false)
                                      };
            // Only one id in the table maps to this builder.
            return settings;
        }

        /// <summary>
        /// 贵金属热电偶_B型参数预置数据.
        /// </summary>
        /// <returns>贵金属热电偶_B型参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTC_B()
        {
            // This settings block is identical to the NobleMetalTC_S_R block: °C, the indicator
            // item on, one-way division, four acquisitions and two groups.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 2
            };

            // The second value is 0.2 here and 0.1 in NobleMetalTC_S_R; every other argument is
            // the same.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // Three ids call this builder, and each gets its own instance.
            return settings;
        }

        /// <summary>
        /// 贵金属热电偶_B型参数预置数据(JJG 2205—2015检定规程预置数据).
        /// </summary>
        /// <returns>贵金属热电偶_B型参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTC_B_E220()
        {
            // Extends NobleMetalTC_B with Strengthen collection mode and continuous collection, in
            // the same way that NobleMetalTC_S_R_E220 extends NobleMetalTC_S_R.
            var settings = new TemperatureCalibrationSettings
                               {
                                   SetPointUnit = TemperatureUnit.C,
                                   IsContainTemperatureIndicatorTestItem = true,
                                   PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                                   NumberOfDataAcquistion = 4,
                                   TestGroupsOfIndicatorItem = 2,
                                   SelectedSTDCollectionMode = STDCollectionMode.Strengthen,
                                   EnabledContinueCollection = true
                               };

            // Same single entry as NobleMetalTC_B, including 0.2 as the second value.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_T型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_T型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_T()
        {
            // Collects less than the noble-metal presets: two acquisitions and one indicator group
            // instead of four and two.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 2,
                TestGroupsOfIndicatorItem = 1
            };

            // A single entry without span bounds. It starts with 0.5 and ends its numbers with
            // 0.1, where NobleMetalTC_S_R has 5.0 and 0.5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.5, 0.1, 1.0, true, 10, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_1637型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_1637型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_1637()
        {
            // Four acquisitions and one indicator group. Unlike the presets above it, this one
            // splits its parameters into two temperature spans.
            var settings = new TemperatureCalibrationSettings()
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };
            // Set outside the initializer but before Parameters is assigned, the same order every
            // ranged preset here uses. Each preset in this class that passes two extra leading
            // numbers to the parameter constructor sets this flag, and no preset without them
            // does.
            settings.IsParametersWithTemperatureRange = true;
            // Two entries whose first two numbers, 0.0 to 300.0 and 300 to 1500, meet at 300.
            // Apart from those bounds, the upper entry carries the same values as NobleMetalTC_B's
            // single entry. The lower entry starts with 1.0 and uses 15 and 0.2 where the upper
            // uses 10 and 0.5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.0, 300.0, 1.0, 0.1, 1.0, true, 15, 0.2, false),
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // Four ids call this builder directly, so four separate objects with these values end
            // up in the table.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_E220型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_E220型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_E220()
        {
            // Same as CheapMetalTC_1637, except for two indicator groups instead of one, plus
            // Strengthen collection mode and continuous collection.
            var settings = new TemperatureCalibrationSettings()
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 2,
                SelectedSTDCollectionMode = STDCollectionMode.Strengthen,
                EnabledContinueCollection = true
            };
            // The flag is set before Parameters, as in the other ranged presets.
            settings.IsParametersWithTemperatureRange = true;
            // These spans and values are identical to the CheapMetalTC_1637 entries and split at
            // 300.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.0, 300.0, 1.0, 0.1, 1.0, true, 15, 0.2, false),
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_1991型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_1991型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_1991()
        {
            // This settings block is identical to the CheapMetalTC_1637 block.
            var settings = new TemperatureCalibrationSettings()
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };
            // Marks the parameters below as span-based, before they are assigned.
            settings.IsParametersWithTemperatureRange = true;
            // Same two entries as CheapMetalTC_1637. The two builders therefore produce equal
            // objects and differ only in which ids call them.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.0, 300.0, 1.0, 0.1, 1.0, true, 15, 0.2, false),
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_30429型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_30429型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_30429()
        {
            // Four acquisitions, one indicator group and no spans.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };

            // Starts with 10, and 15 replaces the 10 used by the noble-metal S(R) entry. These
            // values and the settings above match NobleMetalTC_30429 exactly, so the two 30429
            // builders produce equal objects.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 10, 0.2, 1.0, true, 15, 0.2, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_JB/T1176型参数预置数据
        /// </summary>
        /// <returns>廉金属热电偶_JB/T1176型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_1176()
        {
            // Two acquisitions, where the other ranged cheap-metal presets collect four.
            var settings = new TemperatureCalibrationSettings()
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 2,
                TestGroupsOfIndicatorItem = 1
            };
            // Set before Parameters, matching the other span-based builders.
            settings.IsParametersWithTemperatureRange = true;
            // The third number of the lower span is 2.0, where CheapMetalTC_1637 has 1.0. The 300
            // to 1500 entry is the same as there.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
            {
                new TemperatureCalibrationParameter(
                    settings.SetPointUnit, 0.0, 300.0, 2.0, 0.1, 1.0, true, 15, 0.2, false),
                new TemperatureCalibrationParameter(
                    settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
            };
            // Two ids in the table call this builder.
            return settings;
        }

        /// <summary>
        /// 贵金属热电偶_30429型参数预置数据.
        /// </summary>
        /// <returns>贵金属热电偶_30429型参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTC_30429()
        {
            // Same settings block as CheapMetalTC_30429: four acquisitions and one group.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };

            // Same single entry as CheapMetalTC_30429: 10, 0.2, 1.0, true, 15, 0.2, false.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 10, 0.2, 1.0, true, 15, 0.2, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_351型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_351型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_351()
        {
            // Four acquisitions, one indicator group and no spans.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };

            // Matches NobleMetalTC_B's entry except for the last number, 0.25 instead of 0.5. No
            // other entry in this class uses 0.25.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.2, 1.0, true, 10, 0.25, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_1262型参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_1262型参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTC_1262()
        {
            // Four acquisitions and one group, like CheapMetalTC_1637.
            var settings = new TemperatureCalibrationSettings()
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };
            // Set before Parameters, as in the other ranged builders.
            settings.IsParametersWithTemperatureRange = true;
            // These entries equal CheapMetalTC_1176's, with 2.0 as the third number of the lower
            // span. The presets differ in the settings block: four acquisitions here and two
            // there.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.0, 300.0, 2.0, 0.1, 1.0, true, 15, 0.2, false),
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 铂电阻型参数预置数据.
        /// </summary>
        /// <returns>铂电阻型参数预置数据.</returns>
        private static TemperatureCalibrationSettings RTD()
        {
            // Six acquisitions and one indicator group. ThermistorThermometer returns this
            // method's result, so RTD runs six times while the table is built: four ids call it
            // directly and two go through ThermistorThermometer.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 1
            };

            // The same argument values appear in RTD_GBT30121, TemperatureSPRT, RTD_JJG002_2015
            // and the two RTD uncertainty and repeatability presets. Each method writes them out
            // on its own, so changing one does not change the others.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 1, 0.04, 5, true, 5, 0.04, false)
                                      };
            // A fresh object for each of the six calls made during table construction.
            return settings;
        }

        /// <summary>
        /// 工业铂、铜热电阻参数预置数据.
        /// </summary>
        /// <returns>工业铂、铜热电阻参数预置数据.</returns>
        private static TemperatureCalibrationSettings RTD_GBT30121()
        {
            // Uses symmetric point division with one down-trip group and both
            // EnabledExcludeDownTrip flags set. Its counts are otherwise the same as RTD's.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 1,
                DownTripTestGroupsOfIndicatorItem = 1,
                EnabledExcludeDownTripLowerPoint = true,
                EnabledExcludeDownTripUpperPoint = true,
            };

            // Same entry as RTD.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 1, 0.04, 5, true, 5, 0.04, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 标准铂电阻温度计型参数预置数据.
        /// </summary>
        /// <returns>标准铂电阻温度计型参数预置数据.</returns>
        private static TemperatureCalibrationSettings STDSTC()
        {
            // This settings block is identical to NobleMetalTC_S_R's.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 2
            };

            // The last number is 0.1 here and 0.5 in NobleMetalTC_S_R; every other argument is
            // equal.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.1, false)
                                      };
            // Two ids in the table call this builder.
            return settings;
        }

        /// <summary>
        /// 热敏电阻温度计型参数预置数据.
        /// </summary>
        /// <returns>热敏电阻温度计型参数预置数据.</returns>
        private static TemperatureCalibrationSettings ThermistorThermometer()
        {
            // Returns RTD's preset unchanged, so any edit to RTD also changes this preset. Each
            // call still builds a separate object.
            return RTD();
        }

        /// <summary>
        /// 标准铂电阻温度计型参数预置数据.
        /// </summary>
        /// <returns>标准铂电阻温度计型参数预置数据.</returns>
        private static TemperatureCalibrationSettings TemperatureSPRT()
        {
            // Like STDSTC's block, but AutoSortingSetPoint is set to false. This is the only
            // builder in this class that sets AutoSortingSetPoint.
            var settings = new TemperatureCalibrationSettings
                               {
                                   SetPointUnit = TemperatureUnit.C,
                                   IsContainTemperatureIndicatorTestItem = true,
                                   PointDivisionMethod =
                                       Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                                   NumberOfDataAcquistion = 4,
                                   TestGroupsOfIndicatorItem = 2,
                                   AutoSortingSetPoint = false,
                               };

            // Takes RTD's argument list rather than STDSTC's, although the settings block follows
            // STDSTC.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 1, 0.04, 5, true, 5, 0.04, false)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 铂电阻_JJG002-2015型参数预置数据.
        /// </summary>
        /// <returns>
        /// 铂电阻_JJG002-2015型参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings RTD_JJG002_2015()
        {
            // Four acquisitions and one group, paired with RTD's parameter entry.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };

            // The same argument values as RTD.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 1, 0.04, 5, true, 5, 0.04, false)
                                      };
            // Two ids map here.
            return settings;
        }

        /// <summary>
        /// 棒式玻璃液体温度计_J114(量程 0~56 ℃)参数预置数据.
        /// </summary>
        /// <returns>
        /// 棒式玻璃液体温度计_J114(量程 0~56 ℃)参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings GlassLiquidThermometer_General()
        {
            // Two acquisitions and one group.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 2,
                TestGroupsOfIndicatorItem = 1
            };

            // 0.2 appears as the first, second and last number. ClinicalThermometer passes exactly
            // these values.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.2, 0.2, 1.0, true, 5, 0.2, false)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 精密玻璃液体温度计_JF17、JF24、JF33(量程 -80~420 ℃)参数预置数据.
        /// </summary>
        /// <returns>
        /// 精密玻璃液体温度计_JF17、JF24、JF33(量程 -80~420 ℃)参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings GlassLiquidThermometer_Precise()
        {
            // Four acquisitions, twice the general glass preset's two.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };

            // The same argument values as InfraredEarThermometer, InfraredBodyThermometer and
            // InfraredThermometer_ADT.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.1, 0.1, 1.0, true, 5, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 压力式温度计_JB/T305型参数预置数据.
        /// </summary>
        /// <returns>
        /// 压力式温度计_JB/T305型参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings PressureFilledThermometer()
        {
            // Symmetric division with one down-trip group, both EnabledExcludeDownTrip flags on,
            // and a switch test item next to the indicator item. Indicator and switch each take
            // one acquisition.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1,
                DownTripTestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1,
                EnabledExcludeDownTripLowerPoint = true,
                EnabledExcludeDownTripUpperPoint = true
            };
            // The twelve-argument form: the usual unit and seven values, followed by 0, 1.0, true,
            // 5. Each preset here with the switch test item passes four such extra values. All of
            // them use 0, 1.0, true, 5, except JJF1632TemperatureSwitch, which ends with 10.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.5, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 压力式温度计_JJF1909型参数预置数据.
        /// </summary>
        /// <returns>
        /// 压力式温度计_JJF1909型参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings PressureFilledThermometer_JJF1909()
        {
            // This settings block is identical to PressureFilledThermometer's; the two differ in
            // the span-based parameters below.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1,
                DownTripTestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1,
                EnabledExcludeDownTripLowerPoint = true,
                EnabledExcludeDownTripUpperPoint = true
            };
            // Set before Parameters, so both entries below are treated as span-based from the
            // start.
            settings.IsParametersWithTemperatureRange = true;
            // Two spans, -80 to 300 and 300 to 600. Each takes fourteen arguments: the unit, the
            // two bounds, the seven values and the switch extras 0, 1.0, true, 5. The third number
            // is 10.0 in both spans.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, -80, 300, 0.5, 0.1, 10.0, true, 15, 0.2, false, 0, 1.0, true, 5)
                                          {
                                              // Set in an object initializer on the new parameter,
                                              // so it runs after the constructor and overrides
                                              // whatever the constructor left in this property.
                                              // The unit is given explicitly, so it is 50 °C
                                              // whatever SetPointUnit holds.
                                              VariationOfRepeatabilityTest = new Temperature(50, TemperatureUnit.C)
                                          },
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 600, 0.5, 0.5, 10.0, true, 10, 0.5, false, 0, 1.0, true, 5)
                                          {
                                              VariationOfRepeatabilityTest = new Temperature(50, TemperatureUnit.C)
                                          }
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 双金属温度计_JB/T306、JJG 226型参数预置数据.
        /// </summary>
        /// <returns>
        /// 双金属温度计_JB/T306、JJG 226型参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings BimetalThermometer()
        {
            // Same settings block as PressureFilledThermometer, including the switch item and the
            // symmetric division.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1,
                DownTripTestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1,
                EnabledExcludeDownTripLowerPoint = true,
                EnabledExcludeDownTripUpperPoint = true
            };
            // Differs from PressureFilledThermometer's entry only in the first value, 2 instead of
            // 0.5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 2, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 双金属温度计_JJF1908型参数预置数据.
        /// </summary>
        /// <returns>
        /// 双金属温度计_JJF1908型参数预置数据.
        /// </returns>
        private static TemperatureCalibrationSettings BimetalThermometer_JJF1908()
        {
            // This settings block is identical to PressureFilledThermometer_JJF1909's.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1,
                DownTripTestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1,
                EnabledExcludeDownTripLowerPoint = true,
                EnabledExcludeDownTripUpperPoint = true
            };
            // Set before Parameters, as in the other ranged builders.
            settings.IsParametersWithTemperatureRange = true;
            // The spans match PressureFilledThermometer_JJF1909, except that the upper one ends at
            // 500 instead of 600. All other values, including the switch extras, are the same.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, -80, 300, 0.5, 0.1, 10.0, true, 15, 0.2, false, 0, 1.0, true, 5)
                                          {
                                              // Each span gets its own 50 °C Temperature, created
                                              // separately, as in the JJF1909 pressure preset.
                                              VariationOfRepeatabilityTest
                                                  = new Temperature(50, TemperatureUnit.C)
                                          },
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 500, 0.5, 0.5, 10.0, true, 10, 0.5, false, 0, 1.0, true, 5)
                                          {
                                              VariationOfRepeatabilityTest = new Temperature(50, TemperatureUnit.C)
                                          },
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 表面温度计参数预置数据.
        /// </summary>
        /// <returns>表面温度计参数预置数据.</returns>
        private static TemperatureCalibrationSettings SurfaceThermometer()
        {
            // Three acquisitions and one group, with no switch item.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 3,
                TestGroupsOfIndicatorItem = 1
            };
            // The same first eight arguments as BimetalThermometer's entry. The four switch extras
            // are left out because this preset has no switch item.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 2, 0.1, 1.0, true, 5, 0.1, false)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 数字温度计_JJF1181型参数预置数据.
        /// </summary>
        /// <returns>数字温度计_JJF1181型参数预置数据.</returns>
        private static TemperatureCalibrationSettings DigitalThermometer()
        {
            // Returns TemperatureIndicationController's preset, so this one also carries the
            // switch test item with two switch acquisitions. Through this method and its own two
            // ids, TemperatureIndicationController runs four times while the table is built.
            return TemperatureIndicationController();
        }

        /// <summary>
        /// 玻璃液体温度计(JJG 130型参数预置数据)参数预置数据.
        /// </summary>
        /// <returns>玻璃液体温度计(JJG 130型参数预置数据)参数预置数据.</returns>
        private static TemperatureCalibrationSettings ClinicalThermometer()
        {
            // A single acquisition and one indicator group.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1
            };
            // The same values as GlassLiquidThermometer_General's entry. The two presets differ
            // only in NumberOfDataAcquistion: 1 here and 2 there.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.2, 0.2, 1.0, true, 5, 0.2, false)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 红外人耳温度计型参数预置数据.
        /// </summary>
        /// <returns>红外人耳温度计型参数预置数据.</returns>
        private static TemperatureCalibrationSettings InfraredEarThermometer()
        {
            // Three acquisitions and one group.
            var settings = new TemperatureCalibrationSettings
                               {
                                   SetPointUnit = TemperatureUnit.C,
                                   IsContainTemperatureIndicatorTestItem = true,
                                   PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                                   NumberOfDataAcquistion = 3,
                                   TestGroupsOfIndicatorItem = 1
                               };
            // The same values as GlassLiquidThermometer_Precise's entry.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.1, 0.1, 1.0, true, 5, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 红外体温计参数预置数据.
        /// </summary>
        /// <returns>红外体温计参数预置数据.</returns>
        private static TemperatureCalibrationSettings InfraredBodyThermometer()
        {
            // Four acquisitions; otherwise the same as InfraredEarThermometer.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };
            // Identical to the infrared ear preset's entry.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.1, 0.1, 1.0, true, 5, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 电子辐射式温度计_1型参数预置数据
        /// </summary>
        /// <returns>电子辐射式温度计_1型参数预置数据.</returns>
        private static TemperatureCalibrationSettings InfraredThermometer_ADT()
        {
            // One acquisition, one group, one-way division.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1
            };
            // The same values as the other infrared presets.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.1, 0.1, 1.0, true, 5, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 医用电子体温计参数预置数据.
        /// </summary>
        /// <returns>医用电子体温计参数预置数据.</returns>
        private static TemperatureCalibrationSettings MedicalElectronicThermometer()
        {
            // One acquisition and one group.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 1
            };
            // 0.02 appears as the second and last number, and the fifth value is 10. The other
            // one-acquisition presets here pass 0.2 or 0.1 and 5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.1, 0.02, 1.0, true, 10, 0.02, false)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 变压器绕组温度计预置数据.
        /// </summary>
        /// <returns>变压器绕组温度计.</returns>
        private static TemperatureCalibrationSettings TransformerWindingThermometer()
        {
            // Three indicator groups and one down-trip group. Both exclude flags are set to false
            // explicitly, where the other symmetric presets set them to true.
            var settings = new TemperatureCalibrationSettings
                               {
                                   SetPointUnit = TemperatureUnit.C,
                                   IsContainTemperatureIndicatorTestItem = true,
                                   PointDivisionMethod =
                                       Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                                   NumberOfDataAcquistion = 1,
                                   TestGroupsOfIndicatorItem = 3,
                                   DownTripTestGroupsOfIndicatorItem = 1,
                                   IsContainTemperatureSwitchTestItem = true,
                                   NumberOfSwitchDataAcquistion = 1,
                                   EnabledExcludeDownTripLowerPoint = false,
                                   EnabledExcludeDownTripUpperPoint = false
                               };

            // The same twelve arguments as PressureFilledThermometer's entry.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.5, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 变压器绕组温度计预置数据.
        /// </summary>
        /// <returns>变压器绕组温度计.</returns>
        private static TemperatureCalibrationSettings TransformerWindingThermometer2016()
        {
            // This settings block is identical to TransformerWindingThermometer's.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 3,
                DownTripTestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1,
                EnabledExcludeDownTripLowerPoint = false,
                EnabledExcludeDownTripUpperPoint = false
            };

            // The same entry as TransformerWindingThermometer, so the two winding builders produce
            // equal objects.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.5, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 变压器油面温度计预置数据.
        /// </summary>
        /// <returns>变压器油面温度计.</returns>
        private static TemperatureCalibrationSettings TransformerOilThermometer()
        {
            // The same settings block as the two transformer winding presets: three groups, both
            // exclude flags off and the switch item on.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                NumberOfDataAcquistion = 1,
                TestGroupsOfIndicatorItem = 3,
                DownTripTestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1,
                EnabledExcludeDownTripLowerPoint = false,
                EnabledExcludeDownTripUpperPoint = false
            };

            // The same twelve arguments as the winding presets.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.5, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 数字温度指示调节仪参数预置数据.
        /// </summary>
        /// <returns>数字温度指示调节仪参数预置数据.</returns>
        private static TemperatureCalibrationSettings TemperatureIndicationController()
        {
            // One-way division together with a switch item. Indicator and switch each take two
            // acquisitions.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 2,
                TestGroupsOfIndicatorItem = 1,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 2
            };
            // 0.2 first, with the switch extras 0, 1.0, true, 5 at the end.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.2, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // Four objects come from this builder: two for its own ids and two through
            // DigitalThermometer.
            return settings;
        }

        /// <summary>
        /// 数字温度指示调节仪(JJF1171型参数预置数据)参数预置数据.
        /// </summary>
        /// <returns>数字温度指示调节仪(JJF1171型参数预置数据)参数预置数据.</returns>
        private static TemperatureCalibrationSettings JJF1171_2007()
        {
            // Like TemperatureIndicationController, but without the switch item, so
            // NumberOfSwitchDataAcquistion keeps the class default.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 2,
                TestGroupsOfIndicatorItem = 1
            };
            // The same first eight arguments as TemperatureIndicationController, without the
            // switch extras.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.2, 0.1, 1.0, true, 5, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 温度变送器参数预置数据
        /// </summary>
        /// <returns>温度变送器参数预置数据</returns>
        private static TemperatureCalibrationSettings TemperatureTransmitter()
        {
            // Six acquisitions and one group.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 1
            };
            // The third value is 5, as in RTD's entry, and the last number is 0.2.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 2, 0.1, 5, true, 5, 0.2, false)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 温度变送器-JJF 1605-2019（热电偶型）参数预置数据
        /// </summary>
        /// <returns>温度变送器参数预置数据</returns>
        private static TemperatureCalibrationSettings TCTemperatureTransmitter2025()
        {
            // Four acquisitions and one group.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };
            // Starts with 3 and ends its numbers with 0.5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 3, 0.2, 1.0, true, 5, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 温度变送器-JJF 1605-2019（热电阻型）参数预置数据
        /// </summary>
        /// <returns>温度变送器参数预置数据</returns>
        private static TemperatureCalibrationSettings RTDTemperatureTransmitter2025()
        {
            // The same settings block as TCTemperatureTransmitter2025.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 1
            };
            // Starts with 0.2 and 0.02 and ends with 0.04, much smaller than the thermocouple
            // transmitter's 3, 0.2 and 0.5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.2, 0.02, 1.0, true, 5, 0.04, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 简易式温度开关参数预置数据
        /// </summary>
        /// <returns>简易式温度开关参数预置数据</returns>
        private static TemperatureCalibrationSettings TemperatureSwitch()
        {
            // Sets only the unit and the switch item. IsContainTemperatureIndicatorTestItem,
            // PointDivisionMethod and NumberOfDataAcquistion keep whatever
            // TemperatureCalibrationSettings gives them by default.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 1
            };
            // The same twelve values as BimetalThermometer's entry.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 2, 0.1, 1.0, true, 5, 0.1, false, 0, 1.0, true, 5)
                                      };
            // Two ids call this builder.
            return settings;
        }

        /// <summary>
        /// 温度开关_JJF1632型参数预置数据.
        /// </summary>
        /// <returns>温度开关_JJF1632型参数预置数据.</returns>
        private static TemperatureCalibrationSettings JJF1632TemperatureSwitch()
        {
            // The same sparse block as TemperatureSwitch, but with two switch acquisitions instead
            // of one.
            var settings = new TemperatureCalibrationSettings()
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureSwitchTestItem = true,
                NumberOfSwitchDataAcquistion = 2
            };
            // The fifth value and the last value are both 10. This is the only switch-bearing
            // entry here that does not end in 5.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
            {
                new TemperatureCalibrationParameter(
                    settings.SetPointUnit, 2, 0.1, 1.0, true, 10, 0.1, false, 0, 1.0, true, 10)
            };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 贵金属热电偶_S(R)型(测量不确定度)参数预置数据.
        /// </summary>
        /// <returns>贵金属热电偶_S(R)型(测量不确定度)参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTCUncertainty()
        {
            // NobleMetalTC_S_R with six acquisitions instead of four, plus an ElectricalTolerance
            // of int.MaxValue microvolts. That is 2147483647 µV, about 2147 V, far above any
            // thermocouple output.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 2,
                ElectricalTolerance = PhysicalQuantity.CreateRightInstance(
                    int.MaxValue, VoltageUnit.uV)
            };

            // The same entry as NobleMetalTC_S_R.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 贵金属热电偶_S(R)型(重复性)参数预置数据.
        /// </summary>
        /// <returns>贵金属热电偶_S(R)型(重复性)参数预置数据.</returns>
        private static TemperatureCalibrationSettings NobleMetalTCRepeatability()
        {
            // Ten indicator groups instead of NobleMetalTC_S_R's two, four acquisitions, and a
            // TemperatureTolerance of int.MaxValue °C.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 10,
                TemperatureTolerance = new Temperature(
                    int.MaxValue, TemperatureUnit.C)
            };

            // The same values as NobleMetalTC_S_R, with a repeatability variation added after
            // construction.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.5, false)
                                              {
                                                  // 50 °C, given with an explicit unit and set after
                                                  // the constructor, so it replaces any value the
                                                  // constructor assigned.
                                                  VariationOfRepeatabilityTest
                                                      = new Temperature
                                                            (50, TemperatureUnit.C)
                                              }
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_T型(测量不确定度)参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_T型(测量不确定度)参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTCUncertainty()
        {
            // Six acquisitions and one group, with an ElectricalTolerance of int.MaxValue µV. The
            // entries below are span-based.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 1,
                ElectricalTolerance = PhysicalQuantity.CreateRightInstance(
                    int.MaxValue, VoltageUnit.uV)
            };
            // Set before Parameters, as in the other span-based builders.
            settings.IsParametersWithTemperatureRange = true;
            // The same two spans and values as CheapMetalTC_1637, split at 300.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.0, 300.0, 1.0, 0.1, 1.0, true, 15, 0.2, false),
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 廉金属热电偶_T型(重复性)参数预置数据.
        /// </summary>
        /// <returns>廉金属热电偶_T型(重复性)参数预置数据.</returns>
        private static TemperatureCalibrationSettings CheapMetalTCRepeatability()
        {
            // Ten groups, four acquisitions, and a TemperatureTolerance of int.MaxValue °C.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 10,
                TemperatureTolerance = new Temperature(
                    int.MaxValue, TemperatureUnit.C)
            };
            // Set before Parameters is assigned.
            settings.IsParametersWithTemperatureRange = true;
            // The same spans as CheapMetalTC_1637, each with its own repeatability variation.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.0, 300.0, 1.0, 0.1, 1.0, true, 15, 0.2, false)
                                          {
                                              // Each span gets a newly created 50 °C Temperature,
                                              // so the two entries do not share one object.
                                              VariationOfRepeatabilityTest
                                                  = new Temperature
                                                        (50, TemperatureUnit.C)
                                          },
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 300, 1500, 5.0, 0.2, 1.0, true, 10, 0.5, false)
                                          {
                                              VariationOfRepeatabilityTest
                                                  = new Temperature
                                                        (50, TemperatureUnit.C)
                                          }
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 铂电阻型(测量不确定度)参数预置数据.
        /// </summary>
        /// <returns>铂电阻型(测量不确定度)参数预置数据.</returns>
        private static TemperatureCalibrationSettings RTDUncertainty()
        {
            // The tolerance here is in millikelvin: int.MaxValue mK is 2147483.647 K as a
            // temperature difference. The other uncertainty presets use µV or °C.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 1,
                TemperatureTolerance = new Temperature(int.MaxValue, TemperatureUnit.mK)
            };
            // RTD's values, with 1.0 written as a double in place of RTD's integer 1.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 1.0, 0.04, 5, true, 5, 0.04, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 铂电阻型(重复性)参数预置数据.
        /// </summary>
        /// <returns>铂电阻型(重复性)参数预置数据.</returns>
        private static TemperatureCalibrationSettings RTDRepeatability()
        {
            // Ten groups and four acquisitions, with the millikelvin int.MaxValue tolerance also
            // used by RTDUncertainty.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 10,
                TemperatureTolerance = new Temperature(int.MaxValue, TemperatureUnit.mK)
            };
            // RTD's values again, with the variation set below.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 1.0, 0.04, 5, true, 5, 0.04, false)
                                          {
                                              // 5 °C, a tenth of the 50 °C that the other
                                              // repeatability presets set.
                                              VariationOfRepeatabilityTest
                                                  = new Temperature
                                                        (5, TemperatureUnit.C)
                                          }
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 标准铂电阻温度计型(测量不确定度)参数预置数据.
        /// </summary>
        /// <returns>标准铂电阻温度计型(测量不确定度)参数预置数据.</returns>
        private static TemperatureCalibrationSettings STDSTCUncertainty()
        {
            // Six acquisitions and two groups, like STDSTC with more acquisitions, plus an
            // ElectricalTolerance of int.MaxValue µV.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 6,
                TestGroupsOfIndicatorItem = 2,
                ElectricalTolerance = PhysicalQuantity.CreateRightInstance(
                    int.MaxValue, VoltageUnit.uV)
            };

            // The same entry as STDSTC.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.1, false)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 标准铂电阻温度计型(重复性)参数预置数据.
        /// </summary>
        /// <returns>标准铂电阻温度计型(重复性)参数预置数据.</returns>
        private static TemperatureCalibrationSettings STDSTCRepeatability()
        {
            // Ten groups, four acquisitions, and an int.MaxValue °C tolerance.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureIndicatorTestItem = true,
                PointDivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay,
                NumberOfDataAcquistion = 4,
                TestGroupsOfIndicatorItem = 10,
                TemperatureTolerance = new Temperature(
                    int.MaxValue, TemperatureUnit.C)
            };

            // STDSTC's values, with the variation set below.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5.0, 0.1, 1.0, true, 10, 0.1, false)
                                          {
                                              // 50.0 °C, written as a double; the same magnitude
                                              // as the other 50 °C variations.
                                              VariationOfRepeatabilityTest
                                                  = new Temperature
                                                        (50.0, TemperatureUnit.C)
                                          }
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 恒温槽参数预置数据.
        /// </summary>
        /// <returns>恒温槽参数预置数据.</returns>
        private static TemperatureCalibrationSettings ThermostaticBathSettings()
        {
            // Turns on the temperature field and thermostatic bath items and takes four
            // acquisitions. Neither the indicator item nor PointDivisionMethod is set.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureFieldTestItem = true,
                IsContainThermostaticBathTestItem = true,
                NumberOfDataAcquistion = 4
            };

            // A ten-argument form different from the span-based one. Its bool comes fourth after
            // the unit and is followed by five whole numbers, 10, 10, 10, 2, 0, so the compiler
            // picks a different overload from these types.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 2, 0.04, 1, true, 10, 10, 10, 2, 0)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 恒温槽(JJF 1030型参数预置数据)参数预置数据.
        /// </summary>
        /// <returns>恒温槽(JJF 1030型参数预置数据)参数预置数据.</returns>
        private static TemperatureCalibrationSettings JJF1030ThermostaticBath()
        {
            // The same settings block as ThermostaticBathSettings.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureFieldTestItem = true,
                IsContainThermostaticBathTestItem = true,
                NumberOfDataAcquistion = 4
            };

            // Differs from ThermostaticBathSettings in the first value, 0.2 against 2, and in the
            // last two numbers, 5 and 1 against 2 and 0.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 0.2, 0.04, 1, true, 10, 10, 10, 5, 1)
                                      };
            // One id maps here.
            return settings;
        }
        /// <summary>
        /// 校准炉参数预置数据.
        /// </summary>
        /// <returns>校准炉参数预置数据.</returns>
        private static TemperatureCalibrationSettings CalibratingFurnaceSettings()
        {
            // The temperature field item only. The thermostatic bath item is set to false
            // explicitly.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureFieldTestItem = true,
                IsContainThermostaticBathTestItem = false,
                NumberOfDataAcquistion = 4
            };

            // The fifth value is 30, followed by 0, 0, 2, 0.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5, 0.2, 1, true, 30, 0, 0, 2, 0)
                                      };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 校准炉(JJF 1184型参数预置数据)参数预置数据.
        /// </summary>
        /// <returns>校准炉(JJF 1184型参数预置数据)参数预置数据.</returns>
        private static TemperatureCalibrationSettings JJF1184CalibratingFurnaceSettings()
        {
            // Two acquisitions, radial field points taken from the default helper called with
            // true, and round-trip field tests on in both directions.
            // AxialTemperatureFieldTestPoints is not set, so it keeps its class default.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureFieldTestItem = true,
                IsContainThermostaticBathTestItem = false,
                NumberOfDataAcquistion = 2,
                RadialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetDefaultRadialTemperatureFieldTestPoints(true),
                IsRoundTripAxialTemperatureFieldTest = true,
                IsRoundTripRadialTemperatureFieldTest = true
            };

            // The same form as the plain furnace preset, with 40 as the fifth value instead of 30.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5, 0.2, 1, true, 40, 0, 0, 2, 0)
                                      };
            // One id maps here.
            return settings;
        }
        /// <summary>
        /// 校准炉(JJF 1184型参数预置数据)参数预置数据.
        /// </summary>
        /// <returns>校准炉(JJF 1184型参数预置数据)参数预置数据.</returns>
        private static TemperatureCalibrationSettings JJF1184_2024CalibratingFurnaceSettings()
        {
            // Fills both axial and radial points from the JJF1184_2024 helpers and turns both
            // round-trip flags off, the reverse of JJF1184CalibratingFurnaceSettings.
            var settings = new TemperatureCalibrationSettings
            {
                SetPointUnit = TemperatureUnit.C,
                IsContainTemperatureFieldTestItem = true,
                IsContainThermostaticBathTestItem = false,
                NumberOfDataAcquistion = 2,
                AxialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetJJF1184_2024DefaultAxialTemperatureFieldTestPoints(),
                RadialTemperatureFieldTestPoints = CalibrationFurnaceTestPoint.GetJJF1184_2024DefaultRadialTemperatureFieldTestPoints(),
                IsRoundTripAxialTemperatureFieldTest = false,
                IsRoundTripRadialTemperatureFieldTest = false
            };

            // The fifth value is 60, compared with 40 and 30 in the other furnace presets.
            settings.Parameters = new ObservableCollection<TemperatureCalibrationParameter>
                                      {
                                          new TemperatureCalibrationParameter(
                                              settings.SetPointUnit, 5, 0.2, 1, true, 60, 0, 0, 2, 0)
                                      };
            // One id maps here.
            return settings;
        }
        /// <summary>
        /// 寄生电势预置数据.
        /// </summary>
        /// <returns>The ParasiticPotentialSettings.</returns>
        private static TemperatureCalibrationSettings ParasiticPotentialSettings()
        {
            // Sets no SetPointUnit and no Parameters: only the wait times, the channel dwell time,
            // three acquisitions and a 0.4 µV ElectricalTolerance. Callers reading Parameters get
            // whatever TemperatureCalibrationSettings initializes it to.
            var settings = new TemperatureCalibrationSettings
            {
                WaitMinutesAfterShortConnection = 20,
                ChannelDwellTime = 60,
                WaitMinutesAfterOutage = 5,
                NumberOfDataAcquistion = 3,
                ElectricalTolerance = PhysicalQuantity.CreateRightInstance(
                    0.4, VoltageUnit.uV)
            };
            // One id maps here.
            return settings;
        }

        /// <summary>
        /// 通道差预置数据.
        /// </summary>
        /// <returns>The ChannelCollectDifferenceSettings.</returns>
        private static TemperatureCalibrationSettings ChannelCollectDifferenceSettings()
        {
            // Also sets no unit and no parameters. It fills the analog sensor type from
            // UUTTypeHelper.GetUUTSubType for the named UUTType, an analog temperature of 400 °C,
            // three acquisitions and a 2 µV ElectricalTolerance.
            var settings = new TemperatureCalibrationSettings
            {
                AnalogTemperatureSensorType = UUTTypeHelper.GetUUTSubType(UUTType.JNInfraredThermometer_NEC_EL6641EN),
                AnalogTemperature = new Temperature(400,TemperatureUnit.C),
                NumberOfDataAcquistion = 3,
                ElectricalTolerance = PhysicalQuantity.CreateRightInstance(
                    2, VoltageUnit.uV)
            };
            // The last builder in the table; one id maps here.
            return settings;
        }
    }
}
