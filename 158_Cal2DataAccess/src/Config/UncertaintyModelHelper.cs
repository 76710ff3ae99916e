/*
 * Builds a fixed catalogue of system-defined uncertainty models for pressure, temperature and
 * temperature-humidity instruments on first request, then keeps it in a static list that every
 * later call receives. Each model combines several things: an ID, a device type from
 * UUTTypeConstant, an optional calibration item kind, optional Tag1/Tag2 markers, a unit rule and
 * an ordered set of uncertainty components. Each component is fetched one at a time from
 * UncertaintyComponentDAO. Every model is constructed first; only afterwards are models appended
 * to the list in three groups, and each group is gated on UUTTypeHelper finding the matching
 * instrument classification. Each display name is resolved once through LanguageHelper while the
 * catalogue is built, and its resource key is stored beside it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// Has no instance state. The single static method and the static cache field are used through
    /// the type name, so one catalogue is shared by every caller in the process for as long as the
    /// type stays loaded.
    /// </summary>
    public class UncertaintyModelHelper 
    {
        /// <summary>
        /// Cache for the built catalogue. It stays null until the first call to
        /// GetSystemUncertaintyModels, which assigns it once. Nothing in this class clears or
        /// replaces it afterwards, so every later call returns the same list instance. Callers
        /// share that instance: adding, removing or editing a model through the returned reference
        /// changes what all later callers see.
        /// </summary>
        static List<UncertaintyModel> models;
        /// <summary>
        /// Returns the cached catalogue and builds it on the first call. The build first constructs
        /// every model, resolving component IDs through the DAO and names through LanguageHelper.
        /// It then creates the list and appends each classification group whose classification is
        /// found. Example: if only the pressure and thermohygrometer classifications are present,
        /// the list holds 20 + 8 = 28 models, pressure first; with all three present it holds 20 +
        /// 55 + 8 = 83. After the first call the result is never null, but it can be empty.
        /// </summary>
        public static List<UncertaintyModel> GetSystemUncertaintyModels()
        {
            // The null test is the only gate. An empty list is not null, so if the first call
            // finds no classification, it caches an empty list and later calls return that list
            // without repeating the classification lookups. Everything down to the list assignment
            // runs only on this first pass, including every DAO and localization call.
            if (models == null)
            {
                #region 指示值

                #region 压力

                // Model 0001 is bound to P_DIAL_PRESSURE_GAUGE. Its components are requested in
                // the order written (0001 to 0005), and the ObservableCollection keeps that order.
                // CalItemType is not assigned, so this model keeps whatever default
                // UncertaintyModel gives it, unlike 0015 and 0016, which set it explicitly. Every
                // model in this file sets IsCustom to false and InclusionFactor to 2. Every
                // component lookup passes true as the second argument to GetDataByID. Only the ID,
                // tags, CalItemType, components, unit rule, names and device type vary from model
                // to model.
                UncertaintyModel dialPressureGauge = new UncertaintyModel()
                {
                    ID = "0001",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0002", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE,
                    InclusionFactor = 2
                };

                // Model 0002 differs from 0001 only in its second component (0006 instead of
                // 0002), its device type and its resource key; the other four component IDs keep
                // their places. Name is filled by LanguageHelper.Instance.GetString at
                // construction time, so it carries the text for whatever language is active during
                // the first call. ResxName keeps the key that text came from.
                UncertaintyModel precisedialPressureGauge = new UncertaintyModel()
                {
                    ID = "0002",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0006", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE,
                    InclusionFactor = 2
                };

                // Model 0003 has the same component list as 0002 (0001, 0006, 0003, 0004, 0005)
                // but is bound to P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE under key
                // LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT. Models 0015 and 0016 share
                // this device type, key and component list. The three differ only in ID and
                // CalItemType: 0003 leaves it unset, 0015 uses SetPointDeviation and 0016 uses
                // DifferentialGap. Choosing among them for this device type therefore needs the
                // calibration item kind as well as the type.
                UncertaintyModel dialPressLegacyPressureGauge = new UncertaintyModel()
                {
                    ID = "0003",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0006", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT",
                    Name = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE,
                    InclusionFactor = 2
                };

                //设定点偏差
                UncertaintyModel dialPressSPDegreeGauge = new UncertaintyModel()
                {
                    ID = "0015",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0006", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT",
                    Name = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE,
                    InclusionFactor = 2
                };

                //差值
                UncertaintyModel dialPressDifferentialGauge = new UncertaintyModel()
                {
                    ID = "0016",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0006", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT",
                    Name = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE,
                    InclusionFactor = 2
                };


                //数字压力测量仪表 Digital Pressure Gauge
                UncertaintyModel digitalPressureGauge = new UncertaintyModel()
                {
                    ID = "0004",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{ 
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE,
                    InclusionFactor = 2
                };

                //压力传感器Pressure Sensors
                UncertaintyModel pressureSensors = new UncertaintyModel()
                {
                    ID = "0005",
                    Tag2 = "Electric",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0010", true),
                        UncertaintyComponentDAO.GetDataByID("0011", true),
                        UncertaintyComponentDAO.GetDataByID("0013", true),
                        UncertaintyComponentDAO.GetDataByID("0014", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTOutputRange },
                    UUTTypeID = UUTTypeConstant.P_TRANSMITTER,
                    InclusionFactor = 2
                };

                //压力传感器 Pressure Sensor
                UncertaintyModel pressureSensor = new UncertaintyModel
                {
                    ID = "0019",
                    Tag2 = "Pressure",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true) 
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSURETRANSMITTER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_TRANSMITTER,
                    InclusionFactor = 2
                };

                //压力(差压)开关Pressure(differential pressure) Switches
                UncertaintyModel pressureSwitches = new UncertaintyModel
                {
                    ID = "0006",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_SWITCHES,
                    InclusionFactor = 2
                };

                // Model 0017 pairs with 0006, the switches model declared just above. Both use
                // device type P_SWITCHES, the same resource key and the same five components
                // (0001, 0007, 0003, 0004, 0005). The only differences are the ID and CalItemType,
                // which is DifferentialGap here and SetPointDeviation in 0006. That five-component
                // list also matches 0004, the digital pressure gauge model, exactly. Model 0019
                // (Tag2 "Pressure") uses the first four of these components with the measure-range
                // unit, while its P_TRANSMITTER partner 0005 uses a separate set.
                UncertaintyModel diffenrentialFpvessure = new UncertaintyModel
                {
                    ID = "0017",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0004", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSURESWITCHES",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_SWITCHES,
                    InclusionFactor = 2
                };

                #region 皮托管气压探测器Pressure Sensors

                //皮托管气压探测器Pressure Sensors
                UncertaintyModel pressurePressureSensors = new UncertaintyModel()
                {
                    ID = "0007",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0010", true),
                        UncertaintyComponentDAO.GetDataByID("0011", true),
                        UncertaintyComponentDAO.GetDataByID("0015", true),
                        UncertaintyComponentDAO.GetDataByID("0016", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSURESENSORS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESENSORS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTOutputRange },
                    UUTTypeID = UUTTypeConstant.P_SENSOR,
                    InclusionFactor = 2
                };
                #endregion

                #region 压力控制器

                // Model 0008 has three components (0001, 0007, 0003): the first three of the
                // digital pressure gauge list, leaving out 0004 and 0005. Models 0012
                // (P_IPCONVERTERS) and 0014 (P_DIGITAL_BAROMETER) reuse the same three. Models
                // 0009, 0011 and 0013 also have three components but carry 0002 in the middle
                // position instead of 0007. Within the pressure group, these six are the only
                // models with three components.
                UncertaintyModel pressureController = new UncertaintyModel
                {
                    ID = "0008",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSURECONTROLLERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURECONTROLLERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_CONTROLLER,
                    InclusionFactor = 2
                };

                #endregion

                #region 血压计 Sphygmomanometer
                // Model 0009 lists 0001, 0002 and 0003, the first three components of the dial
                // gauge model 0001. Models 0011 and 0013 carry exactly the same list in the same
                // order and differ only in ID, device type and resource key. All three take their
                // unit from the measure range.
                UncertaintyModel sphygmomanometer = new UncertaintyModel()
                {
                    ID = "0009",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0002", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_SPHYGMOMANOMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SPHYGMOMANOMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_SPHYGMOMANOMETER,
                    InclusionFactor = 2
                };
                #endregion

                #region 压力调节器 Pressure Regulator
                // Model 0010 takes 0001, 0002, 0003 and 0005, which is the list of 0001 without
                // component 0004. It leaves CalItemType unset. Model 0018 keeps the same device
                // type (P_PRESSURE_REGULATOR), resource key and components but sets
                // IndicationErrorOfLow, so the two regulator models are separated by calibration
                // item kind alone.
                UncertaintyModel pressureRegulator = new UncertaintyModel
                {
                    ID = "0010",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0002", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSUREREGULATOR",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATOR"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_PRESSURE_REGULATOR,
                    InclusionFactor = 2
                };

                // Model 0018 is the regulator variant with CalItemType IndicationErrorOfLow, the
                // only model in this file with that kind. Its component list copies 0010's
                // position by position, so any change meant for both regulator models has to be
                // made in both initializers. It is appended near the end of the pressure group,
                // after the switch and gauge variants and just before 0019, rather than next to
                // 0010.
                UncertaintyModel iCalIndStabilityRegulator = new UncertaintyModel
                {
                    ID = "0018",
                    CalItemType = UncertaintyCalibrationItemType.IndicationErrorOfLow,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0002", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true),
                        UncertaintyComponentDAO.GetDataByID("0005", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_PRESSUREREGULATOR",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSUREREGULATOR"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_PRESSURE_REGULATOR,
                    InclusionFactor = 2
                };
                #endregion

                #region 机车气压表 Locomotive Pressure Gauge
                // Model 0011 uses the same three components as 0009 and 0013 (0001, 0002, 0003)
                // and the same measure-range unit rule. Only the ID, device type
                // P_LOCOMOTIVEPRESSUREGAUGE and the resource key differ.
                UncertaintyModel locomotivePressureGauge = new UncertaintyModel
                {
                    ID = "0011",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0002", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_LOCOMOTIVEPRESSUREGAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LOCOMOTIVEPRESSUREGAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE,
                    InclusionFactor = 2
                };
                #endregion

                #region 气压 / 压力转换器 IP Converters
                // Model 0012 repeats the three components of 0008 (0001, 0007, 0003). Every
                // component is requested with its own GetDataByID call, so the DAO is asked for
                // 0001 and 0003 again here even though earlier models already requested them.
                // Whether those calls return shared or separate component objects is decided
                // inside UncertaintyComponentDAO, not here.
                UncertaintyModel iPConverters = new UncertaintyModel
                {
                    ID = "0012",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_IPCONVERTERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_IPCONVERTERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_IPCONVERTERS,
                    InclusionFactor = 2
                };
                #endregion

                #region 空盒气压表 AN-EROID BAROMETER
                // Model 0013 has the same three components as 0009 and 0011 and is bound to
                // P_ANEROID_BAROMETER. Its resource key uses an underscore before BAROMETER, and
                // that text is what goes to both GetString and ResxName.
                UncertaintyModel anEROIDBAROMETER = new UncertaintyModel
                {
                    ID = "0013",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0002", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_ANEROID_BAROMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ANEROID_BAROMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_ANEROID_BAROMETER,
                    InclusionFactor = 2
                };
                #endregion

                #region 数字气压计 Digital Barometers
                // Model 0014 closes the three-component group. It has 0001, 0007, 0003, the same
                // list as 0008 and 0012, and is bound to P_DIGITAL_BAROMETER.
                UncertaintyModel digitalBarometers = new UncertaintyModel
                {
                    ID = "0014",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0001", true),
                        UncertaintyComponentDAO.GetDataByID("0007", true),
                        UncertaintyComponentDAO.GetDataByID("0003", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_BAROMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_BAROMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.P_DIGITAL_BAROMETER,
                    InclusionFactor = 2
                };
                #endregion
                #region 大气压力传感器 MPQ 220
                // Model 0020 is built like 0005. It has Tag2 "Electric", components 0010, 0011,
                // 0013, 0014 in the same order, and a unit taken from
                // DynamicUnitType.FromDUTOutputRange instead of the measure range. In the pressure
                // group only 0005, 0007 and 0020 use the output range, and all three start with
                // 0010 and 0011. Model 0007 differs by taking 0015 and 0016 in place of 0013 and
                // 0014 and by leaving Tag2 unset. Model 0020 is appended right after 0005 rather
                // than at the end of the group.
                UncertaintyModel mPQ220 = new UncertaintyModel
                {
                    ID = "0020",
                    Tag2 = "Electric",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0010", true),
                        UncertaintyComponentDAO.GetDataByID("0011", true),
                        UncertaintyComponentDAO.GetDataByID("0013", true),
                        UncertaintyComponentDAO.GetDataByID("0014", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_ATMOSPHERIC_PRESSURE_SENSOR",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_ATMOSPHERIC_PRESSURE_SENSOR"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTOutputRange },
                    UUTTypeID = UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR,
                    InclusionFactor = 2
                };
                #endregion
                #endregion

                #region 温度
                #region 热电偶温度传感器 热电偶
                #region 工作基准 贱金属热电偶 Working Base Metal Thermocouples
                #region mV
                // Model 0101 opens the temperature section. Unlike the pressure models, its unit
                // is static: UnitType.StaticUnit with the literal text "mV", so the unit does not
                // follow the instrument's range. Tag1 is "TC". Models 0104 and 0116 are the only
                // others with that Tag1, and these three are the only models whose unit text is
                // "mV". No other model uses its components 0110, 0107, 0108, 0109 as a set.
                UncertaintyModel workingBaseMetalThermocouples = new UncertaintyModel()
                {
                    ID = "0101",
                    Tag1 = "TC",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0110", true),
                        UncertaintyComponentDAO.GetDataByID("0107", true),
                        UncertaintyComponentDAO.GetDataByID("0108", true),
                        UncertaintyComponentDAO.GetDataByID("0109", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "mV" },
                    UUTTypeID = UUTTypeConstant.T_CHEAP_METAL_TC,
                    InclusionFactor = 2
                };
                #endregion
                #region ℃

                // Model 0102 covers the same device type (T_CHEAP_METAL_TC) and resource key as
                // 0101 but with the unit "℃". It has nine components, 0111 to 0119 in ascending
                // order, and Tag1 "TemperatureGauge"; no other model here uses that Tag1. The
                // three models for this device type (0101, 0102, 0132) are told apart by Tag1,
                // unit and components, and none of them sets CalItemType.
                UncertaintyModel workingBaseMetalThermocouples2 = new UncertaintyModel()
                {
                    ID = "0102",
                    Tag1 = "TemperatureGauge",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0111", true),
                        UncertaintyComponentDAO.GetDataByID("0112", true),
                        UncertaintyComponentDAO.GetDataByID("0113", true),
                        UncertaintyComponentDAO.GetDataByID("0114", true),
                        UncertaintyComponentDAO.GetDataByID("0115", true),
                        UncertaintyComponentDAO.GetDataByID("0116", true),
                        UncertaintyComponentDAO.GetDataByID("0117", true),
                        UncertaintyComponentDAO.GetDataByID("0118", true),
                        UncertaintyComponentDAO.GetDataByID("0119", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_CHEAP_METAL_TC,
                    InclusionFactor = 2
                };
                // Model 0132 copies 0102's nine-entry list except at the eighth position, where
                // component 0159 replaces 0118; the other eight IDs keep their places. Its Tag1 is
                // "OtherTemperatureSensor". It is appended in the second run of the temperature
                // group, after 0131, rather than next to 0101 and 0102.
                UncertaintyModel workingBaseMetalThermocouples3 = new UncertaintyModel()
                {
                    ID = "0132",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0111", true),
                        UncertaintyComponentDAO.GetDataByID("0112", true),
                        UncertaintyComponentDAO.GetDataByID("0113", true),
                        UncertaintyComponentDAO.GetDataByID("0114", true),
                        UncertaintyComponentDAO.GetDataByID("0115", true),
                        UncertaintyComponentDAO.GetDataByID("0116", true),
                        UncertaintyComponentDAO.GetDataByID("0117", true),
                        UncertaintyComponentDAO.GetDataByID("0159", true),
                        UncertaintyComponentDAO.GetDataByID("0119", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGBASEMETALTHERMOCOUPLES"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_CHEAP_METAL_TC,
                    InclusionFactor = 2
                };
                #endregion

                #endregion
                #region 工业铂，铜电阻温度计 Industry Platinum and Copper Resistance Thermometers

                // Model 0103 for T_RTD uses components 0120, 0121, 0122, 0123 and 0129. C#
                // collection initializers accept the trailing comma after the last GetDataByID,
                // and it adds no element, so the collection holds five components. Models 0117 and
                // 0118 use the identical list. Models 0133, 0144 and 0145 share the first four and
                // have 0160 in fifth place.
                UncertaintyModel industryPCuThermometers = new UncertaintyModel()
                {
                    ID = "0103",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0120", true),
                        UncertaintyComponentDAO.GetDataByID("0121", true),
                        UncertaintyComponentDAO.GetDataByID("0122", true),
                        UncertaintyComponentDAO.GetDataByID("0123", true),
                        UncertaintyComponentDAO.GetDataByID("0129", true),
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_RTD,
                    InclusionFactor = 2
                };

                // Model 0133 is the counterpart of 0103. It has the same device type and resource
                // key and the same first four components, then 0160 instead of 0129, and no Tag1.
                // The same pattern appears for the thermistor pair (0117/0144) and the SPRT pair
                // (0118/0145): a model tagged "OtherTemperatureSensor" ending in 0129, and an
                // untagged twin ending in 0160.
                UncertaintyModel industryPCuThermometers2 = new UncertaintyModel()
                {
                    ID = "0133",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0120", true),
                        UncertaintyComponentDAO.GetDataByID("0121", true),
                        UncertaintyComponentDAO.GetDataByID("0122", true),
                        UncertaintyComponentDAO.GetDataByID("0123", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_RTD,
                    InclusionFactor = 2
                };
                #endregion
                #region 温度传送器
                // Model 0104 is bound to T_NOBLE_METAL_TC with Tag1 "TC" and the static unit "mV".
                // Its six components are 0101, 0107, 0131, 0105, 0106, 0104; the order is not
                // ascending, and the collection keeps it as written. Name and ResxName are set
                // independently of UUTTypeID. Here they use
                // LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS, the same key
                // as 0103 and 0133.
                UncertaintyModel temperaturesTransmitters = new UncertaintyModel()
                {
                    ID = "0104",
                    Tag1 = "TC",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0101", true),
                        UncertaintyComponentDAO.GetDataByID("0107", true),
                        UncertaintyComponentDAO.GetDataByID("0131", true),
                        UncertaintyComponentDAO.GetDataByID("0105", true),
                        UncertaintyComponentDAO.GetDataByID("0106", true),
                        UncertaintyComponentDAO.GetDataByID("0104", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "mV" },
                    UUTTypeID = UUTTypeConstant.T_NOBLE_METAL_TC,
                    InclusionFactor = 2
                };

                // Model 0130 keeps T_NOBLE_METAL_TC but switches to "℃" and to components 0111,
                // 0117, 0112, 0115, 0116, 0114. Model 0131 uses this exact list and order for
                // T_NOBLE_METAL_STDS, so the two differ only in ID, device type and resource key.
                // No Tag1 is set here, and this is the first model appended in the second
                // temperature run.
                UncertaintyModel temperaturesTransmitters2 = new UncertaintyModel()
                {
                    ID = "0130",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0111", true),
                        UncertaintyComponentDAO.GetDataByID("0117", true),
                        UncertaintyComponentDAO.GetDataByID("0112", true),
                        UncertaintyComponentDAO.GetDataByID("0115", true),
                        UncertaintyComponentDAO.GetDataByID("0116", true),
                        UncertaintyComponentDAO.GetDataByID("0114", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_WORKINGNOBLEMETALTHERMOCOUPLES",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_WORKINGNOBLEMETALTHERMOCOUPLES"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_NOBLE_METAL_TC,
                    InclusionFactor = 2
                };
                #endregion
                #endregion
                #region 温度变送器 Temperature Transmitter
                // Model 0105 for T_TRANSMITTER has Tag2 "Electric", the same marker as the
                // pressure models 0005 and 0020. Like them, it takes its unit from
                // FromDUTOutputRange. Its five components run 0132, 0133, 0139, 0136, 0135, and
                // that order is what the collection keeps. These are component IDs passed to the
                // DAO; they do not refer to the models with the same numbers.
                UncertaintyModel temperatureTransmitter = new UncertaintyModel()
                {
                    ID = "0105",
                    Tag2 = "Electric",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0132", true),
                        UncertaintyComponentDAO.GetDataByID("0133", true),
                        UncertaintyComponentDAO.GetDataByID("0139", true),
                        UncertaintyComponentDAO.GetDataByID("0136", true),
                        UncertaintyComponentDAO.GetDataByID("0135", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTOutputRange },
                    UUTTypeID = UUTTypeConstant.T_TRANSMITTER,
                    InclusionFactor = 2
                };

                // Tag2 "Temperature". It drops component 0133 from 0105's list and keeps the other
                // four in the same order. Like the pressure pair, where Tag2 "Pressure" (0019)
                // switches to the measure range, this model takes its unit from the measure
                // range.
                UncertaintyModel temperatureTransmitter2 = new UncertaintyModel()
                {
                    ID = "0134",
                    Tag2 = "Temperature",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0132", true),
                        UncertaintyComponentDAO.GetDataByID("0139", true),
                        UncertaintyComponentDAO.GetDataByID("0136", true),
                        UncertaintyComponentDAO.GetDataByID("0135", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.T_TRANSMITTER,
                    InclusionFactor = 2
                };
                #endregion
                #endregion

                #region 温度开关

                #region 设定点
                // Model 0106 is bound to T_SWITCHES, with CalItemType SetPointDeviation, Tag1
                // "OtherTemperatureSensor" and five components: 0143, 0128, 0126, 0137, 0142.
                // Model 0107 shares its device type, key, tag and components and differs only in
                // CalItemType. Models 0135 and 0136 form the matching untagged pair.
                UncertaintyModel temperatureSwitch = new UncertaintyModel()
                {
                    ID = "0106",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATURESWITCH",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_SWITCHES,
                    InclusionFactor = 2
                };

                // Model 0135 is the untagged set-point switch model. Compared with 0106 it
                // replaces the pair 0128 and 0126 with the single component 0160, leaving four
                // components: 0143, 0160, 0137, 0142. The same swap of 0128 plus 0126 for 0160
                // separates several tagged and untagged pairs further down, for example 0137
                // against 0108 and 0140 against 0111.
                UncertaintyModel temperatureSwitch2 = new UncertaintyModel()
                {
                    ID = "0135",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATURESWITCH",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_SWITCHES,
                    InclusionFactor = 2
                };
                #endregion

                #region 差值
                // Model 0107 is the DifferentialGap twin of 0106. Its component list is identical,
                // and only the ID and CalItemType change.
                UncertaintyModel temperatureSwitch3 = new UncertaintyModel()
                {
                    ID = "0107",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATURESWITCH",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_SWITCHES,
                    InclusionFactor = 2
                };

                // Model 0136 is the DifferentialGap twin of 0135, again with identical components:
                // 0143, 0160, 0137, 0142. Models 0106 and 0107 go into the first temperature run,
                // which holds IDs 0101 to 0129. Models 0135 and 0136 go into the second run, which
                // holds IDs 0130 to 0155.
                UncertaintyModel temperatureSwitch4 = new UncertaintyModel()
                {
                    ID = "0136",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATURESWITCH",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURESWITCH"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_SWITCHES,
                    InclusionFactor = 2
                };
                #endregion
                #endregion

                #region 热电阻温度传感器 Resistance Temperature Sensors
                // Model 0108 for T_PRESSURE_FILLED_THERMOMETER has no tag, no CalItemType and four
                // components: 0144, 0143, 0146, 0160. The filled-system block defines six models
                // for this one device type: with and without Tag1 "OtherTemperatureSensor", each
                // for no CalItemType, SetPointDeviation and DifferentialGap. Bimetallic
                // thermometers (0111–0113, 0140–0142), indicators (0119–0121, 0146–0148), digital
                // thermometers (0122–0124, 0149–0151) and transformer winding thermometers
                // (0126–0128, 0153–0155) use the same six-way layout.
                UncertaintyModel filledSystemThermometers = new UncertaintyModel()
                {
                    ID = "0108",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0137 is the tagged plain variant for filled-system thermometers. It keeps
                // 0144, 0143 and 0146 from 0108 and replaces 0160 with 0128 and 0126, giving five
                // components. Models 0140, 0146 and 0153 use exactly this list.
                UncertaintyModel filledSystemThermometers2 = new UncertaintyModel()
                {
                    ID = "0137",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0109 is the untagged SetPointDeviation variant. It drops 0146 from the
                // plain list and adds 0137 and 0142 after 0160, giving 0144, 0143, 0160, 0137,
                // 0142. Model 0110 uses the same list. Models 0112, 0113, 0120, 0121 and 0126 use
                // the same five IDs but put 0160 last.
                UncertaintyModel filledSystemThermometers3 = new UncertaintyModel()
                {
                    ID = "0109",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0138 is the tagged SetPointDeviation variant, with six components: 0144,
                // 0143, then 0128 and 0126 in the place where 0109 has 0160, then 0137 and 0142.
                // In this block 0128 and 0126 come before 0137 and 0142; the tagged bimetallic
                // variant 0141 puts them last. The collection keeps whichever order is written.
                UncertaintyModel filledSystemThermometers4 = new UncertaintyModel()
                {
                    ID = "0138",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0110 is the untagged DifferentialGap variant. It shares 0109's five
                // components in the same order; only the ID and CalItemType differ.
                UncertaintyModel filledSystemThermometers5 = new UncertaintyModel()
                {
                    ID = "0110",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0139 is the tagged DifferentialGap variant. It has the same six components
                // as 0138, in the same order.
                UncertaintyModel filledSystemThermometers6 = new UncertaintyModel()
                {
                    ID = "0139",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_FILLEDSYSTEMTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
                    InclusionFactor = 2
                };


                // Model 0111 for T_BIMETAL_THERMOMETER uses the same four components as 0108
                // (0144, 0143, 0146, 0160) and the same unit, with no tag and no CalItemType. The
                // indicator model 0119 carries this list as well.
                UncertaintyModel bimetallicThermometers = new UncertaintyModel()
                {
                    ID = "0111",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0140 is the tagged plain bimetallic variant and uses the component list of
                // 0137: 0144, 0143, 0146, 0128, 0126. The indicator model 0146 and the transformer
                // winding model 0153 carry the same list.
                UncertaintyModel bimetallicThermometers2 = new UncertaintyModel()
                {
                    ID = "0140",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0112 is the untagged SetPointDeviation bimetallic model: 0144, 0143, 0137,
                // 0142, 0160. Here 0160 comes last, while 0109 puts it third; the two lists
                // contain the same IDs.
                UncertaintyModel bimetallicThermometers3 = new UncertaintyModel()
                {
                    ID = "0112",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0141 is the tagged SetPointDeviation variant. It keeps 0112's first four
                // components and follows them with 0128 and 0126 instead of 0160, for six
                // components in all. Models 0147 and 0154 use this list in this order.
                UncertaintyModel bimetallicThermometers4 = new UncertaintyModel()
                {
                    ID = "0141",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0113 is the DifferentialGap twin of 0112 and has an identical component
                // list.
                UncertaintyModel bimetallicThermometers5 = new UncertaintyModel()
                {
                    ID = "0113",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0142 is the DifferentialGap twin of 0141 and has an identical
                // six-component list.
                UncertaintyModel bimetallicThermometers6 = new UncertaintyModel()
                {
                    ID = "0142",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_BIMETALLICTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_BIMETAL_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0114 for T_INFRARED_THERMOMETER has seven components, 0149 to 0155 in
                // ascending order, with no tag and no CalItemType. It is the only model bound to
                // that device type; the two models that follow are bound to
                // T_MEDICAL_ELECTRONIC_THERMOMETER.
                UncertaintyModel infraredThermometer = new UncertaintyModel()
                {
                    ID = "0114",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0149", true),
                        UncertaintyComponentDAO.GetDataByID("0150", true),
                        UncertaintyComponentDAO.GetDataByID("0151", true),
                        UncertaintyComponentDAO.GetDataByID("0152", true),
                        UncertaintyComponentDAO.GetDataByID("0153", true),
                        UncertaintyComponentDAO.GetDataByID("0154", true),
                        UncertaintyComponentDAO.GetDataByID("0155", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INFRAREDTHERMOMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INFRAREDTHERMOMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INFRARED_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0115 is bound to T_MEDICAL_ELECTRONIC_THERMOMETER with Tag1
                // "OtherTemperatureSensor" and six components: 0143, 0155, 0160, 0156, 0126, 0137.
                // Model 0125, for T_GLASS_BODY_THERMOMETER, uses the same six in the same order.
                UncertaintyModel infraredThermometer2 = new UncertaintyModel()
                {
                    ID = "0115",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0156", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_MEDICALELECTRONICTHERMOMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_MEDICALELECTRONICTHERMOMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER,
                    InclusionFactor = 2
                };


                // Model 0143 is the untagged medical electronic thermometer model. It keeps 0143,
                // 0155, 0160 and 0137 from 0115 and leaves out 0156 and 0126; the clinical model
                // 0152 uses the same four. Model ID 0143 happens to equal its first component ID
                // 0143, but the two are separate series: one goes into UncertaintyModel.ID, the
                // other is passed to UncertaintyComponentDAO.GetDataByID.
                UncertaintyModel infraredThermometer3 = new UncertaintyModel()
                {
                    ID = "0143",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_MEDICALELECTRONICTHERMOMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_MEDICALELECTRONICTHERMOMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER,
                    InclusionFactor = 2
                };
                #endregion

                #region 标准白金10%铑铂铑热电偶 Standard Platinum-10%Rhodium/Platinum Thermocouple
                // Model 0116 for T_NOBLE_METAL_STDS uses Tag1 "TC" and the static unit "mV", with
                // seven components: 0161, 0162, 0101, 0163, 0105, 0106, 0103. Components 0101,
                // 0105 and 0106 also appear in 0104. The resource key contains '-', '%' and '/'
                // characters, and it is passed unchanged to LanguageHelper.GetString and stored
                // unchanged in ResxName.
                UncertaintyModel standardPlatinumThermocouplePt10RhPt = new UncertaintyModel()
                {
                    ID = "0116",
                    Tag1 = "TC",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0161", true),
                        UncertaintyComponentDAO.GetDataByID("0162", true),
                        UncertaintyComponentDAO.GetDataByID("0101", true),
                        UncertaintyComponentDAO.GetDataByID("0163", true),
                        UncertaintyComponentDAO.GetDataByID("0105", true),
                        UncertaintyComponentDAO.GetDataByID("0106", true),
                        UncertaintyComponentDAO.GetDataByID("0103", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_STANDARDPLATINUM-10%RHODIUM/PLATINUMTHERMOCOUPLE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_STANDARDPLATINUM-10%RHODIUM/PLATINUMTHERMOCOUPLE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "mV" },
                    UUTTypeID = UUTTypeConstant.T_NOBLE_METAL_STDS,
                    InclusionFactor = 2
                };
                // Model 0131 is the "℃" variant for T_NOBLE_METAL_STDS and has no Tag1. Its
                // component list (0111, 0117, 0112, 0115, 0116, 0114) matches 0130's, order
                // included, so only the ID, device type and resource key separate the two.
                UncertaintyModel standardPlatinumThermocouplePt10RhPt2 = new UncertaintyModel()
                {
                    ID = "0131",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0111", true),
                        UncertaintyComponentDAO.GetDataByID("0117", true),
                        UncertaintyComponentDAO.GetDataByID("0112", true),
                        UncertaintyComponentDAO.GetDataByID("0115", true),
                        UncertaintyComponentDAO.GetDataByID("0116", true),
                        UncertaintyComponentDAO.GetDataByID("0114", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_STANDARDPLATINUM-10%RHODIUM/PLATINUMTHERMOCOUPLE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_STANDARDPLATINUM-10%RHODIUM/PLATINUMTHERMOCOUPLE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_NOBLE_METAL_STDS,
                    InclusionFactor = 2
                };

                #endregion

                #endregion

                #region 热敏电阻 热敏电阻器Thermistors
                // Model 0117 for T_THERMISTOR reuses the resistance thermometer list of 0103
                // (0120, 0121, 0122, 0123, 0129) and the same Tag1 "OtherTemperatureSensor".
                UncertaintyModel thermistors = new UncertaintyModel()
                {
                    ID = "0117",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0120", true),
                        UncertaintyComponentDAO.GetDataByID("0121", true),
                        UncertaintyComponentDAO.GetDataByID("0122", true),
                        UncertaintyComponentDAO.GetDataByID("0123", true),
                        UncertaintyComponentDAO.GetDataByID("0129", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMISTORS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_THERMISTOR,
                    InclusionFactor = 2
                };

                // Model 0144 is the untagged thermistor model, with 0160 in place of 0129. Its
                // list matches 0133 and 0145.
                UncertaintyModel thermistors2 = new UncertaintyModel()
                {
                    ID = "0144",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0120", true),
                        UncertaintyComponentDAO.GetDataByID("0121", true),
                        UncertaintyComponentDAO.GetDataByID("0122", true),
                        UncertaintyComponentDAO.GetDataByID("0123", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMISTORS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_THERMISTOR,
                    InclusionFactor = 2
                };

                // Model 0118 is bound to T_SPRT with resource key LANG_UUTTYPE_NAME_SPRT. Apart
                // from the ID, device type and key, it matches 0117, including Tag1 and all five
                // components.
                UncertaintyModel thermistors3 = new UncertaintyModel()
                {
                    ID = "0118",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0120", true),
                        UncertaintyComponentDAO.GetDataByID("0121", true),
                        UncertaintyComponentDAO.GetDataByID("0122", true),
                        UncertaintyComponentDAO.GetDataByID("0123", true),
                        UncertaintyComponentDAO.GetDataByID("0129", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_SPRT",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SPRT"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_SPRT,
                    InclusionFactor = 2
                };

                // Model 0145 is the untagged SPRT model. Apart from the ID, device type and key,
                // it matches 0144.
                UncertaintyModel thermistors4 = new UncertaintyModel()
                {
                    ID = "0145",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0120", true),
                        UncertaintyComponentDAO.GetDataByID("0121", true),
                        UncertaintyComponentDAO.GetDataByID("0122", true),
                        UncertaintyComponentDAO.GetDataByID("0123", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_SPRT",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SPRT"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_SPRT,
                    InclusionFactor = 2
                };

                // Model 0119 for T_INDICATOR starts the six-model indicator block. Its four
                // components (0144, 0143, 0146, 0160) equal those of 0108 and 0111.
                UncertaintyModel thermistors5 = new UncertaintyModel()
                {
                    ID = "0119",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDICATORSRECORDERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INDICATOR,
                    InclusionFactor = 2
                };
                // Model 0146 is the tagged plain indicator model. It has the five components
                // shared by 0137, 0140 and 0153.
                UncertaintyModel thermistors6 = new UncertaintyModel()
                {
                    ID = "0146",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDICATORSRECORDERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INDICATOR,
                    InclusionFactor = 2
                };


                // Model 0120 is the untagged SetPointDeviation indicator model, with components
                // 0144, 0143, 0137, 0142, 0160 in the same order as 0112 and 0126.
                UncertaintyModel thermistors7 = new UncertaintyModel()
                {
                    ID = "0120",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDICATORSRECORDERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INDICATOR,
                    InclusionFactor = 2
                };

                // Model 0147 is the tagged SetPointDeviation indicator model. Its six components
                // match 0141 and 0154 in order.
                UncertaintyModel thermistors8 = new UncertaintyModel()
                {
                    ID = "0147",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDICATORSRECORDERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INDICATOR,
                    InclusionFactor = 2
                };

                // Model 0121 is the DifferentialGap twin of 0120 and has the same five components.
                UncertaintyModel thermistors9 = new UncertaintyModel()
                {
                    ID = "0121",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDICATORSRECORDERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INDICATOR,
                    InclusionFactor = 2
                };
                // Model 0148 is the DifferentialGap twin of 0147 and has the same six components.
                UncertaintyModel thermistors10 = new UncertaintyModel()
                {
                    ID = "0148",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_INDICATORSRECORDERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDICATORSRECORDERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_INDICATOR,
                    InclusionFactor = 2
                };


                // Model 0122 for T_DIGITAL_THERMOMETER begins with component 0155, where the
                // indicator and bimetallic plain models begin with 0144; the rest (0143, 0146,
                // 0160) is the same. All six digital thermometer models start with 0155.
                UncertaintyModel thermistors11 = new UncertaintyModel()
                {
                    ID = "0122",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0149 is the tagged plain digital thermometer model: 0155, 0143, 0146, then
                // 0128 and 0126 in place of 0160.
                UncertaintyModel thermistors12 = new UncertaintyModel()
                {
                    ID = "0149",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0123 is the untagged SetPointDeviation digital thermometer model: 0155,
                // 0143, 0137, 0142, 0160. The transformer winding set-point model 0127 uses the
                // same list.
                UncertaintyModel thermistors13 = new UncertaintyModel()
                {
                    ID = "0123",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0150 is the tagged SetPointDeviation digital thermometer model. It has six
                // components, ending in 0128 and 0126.
                UncertaintyModel thermistors14 = new UncertaintyModel()
                {
                    ID = "0150",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0124 is the DifferentialGap twin of 0123 and has an identical component
                // list.
                UncertaintyModel thermistors15 = new UncertaintyModel()
                {
                    ID = "0124",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0151 is the DifferentialGap twin of 0150, with the same six components in
                // the same order.
                UncertaintyModel thermistors16 = new UncertaintyModel()
                {
                    ID = "0151",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL_TEMPERATURE_GAUGE"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_DIGITAL_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0125 is bound to T_GLASS_BODY_THERMOMETER, with key
                // LANG_UUTTYPE_NAME_CLINICALTHERMOMETER and Tag1 "OtherTemperatureSensor". Its six
                // components are the list of 0115.
                UncertaintyModel thermistors17 = new UncertaintyModel()
                {
                    ID = "0125",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0156", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_CLINICALTHERMOMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_CLINICALTHERMOMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_GLASS_BODY_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0152 is the untagged clinical model. It has four components, the same as
                // 0143 and in the same order.
                UncertaintyModel thermistors18 = new UncertaintyModel()
                {
                    ID = "0152",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_CLINICALTHERMOMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_CLINICALTHERMOMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_GLASS_BODY_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0126 for T_TRANSFORMER_WINDING_THERMOMETER has no CalItemType and uses the
                // list 0144, 0143, 0137, 0142, 0160. That is the same list as the
                // SetPointDeviation models 0112 and 0120. Its tagged partner 0153 uses 0144, 0143,
                // 0146, 0128, 0126 instead.
                UncertaintyModel thermistors19 = new UncertaintyModel()
                {
                    ID = "0126",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true), 
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
                    InclusionFactor = 2
                };
                // Model 0153 is tagged and has no CalItemType. It uses the five components shared
                // with 0137, 0140 and 0146.
                UncertaintyModel thermistors20 = new UncertaintyModel()
                {
                    ID = "0153",
                    Tag1 = "OtherTemperatureSensor",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0146", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0127 is the untagged SetPointDeviation transformer winding model. It
                // starts with 0155, like the digital thermometer models, while its tagged partner
                // 0154 starts with 0144.
                UncertaintyModel thermistors21 = new UncertaintyModel()
                {
                    ID = "0127",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0154 is the tagged SetPointDeviation variant: 0144, 0143, 0137, 0142,
                // 0128, 0126, the same six as 0141 and 0147.
                UncertaintyModel thermistors22 = new UncertaintyModel()
                {
                    ID = "0154",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.SetPointDeviation,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0128 is the DifferentialGap twin of 0127, with identical components
                // starting at 0155.
                UncertaintyModel thermistors23 = new UncertaintyModel()
                {
                    ID = "0128",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0155", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0160", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0155 is the tagged DifferentialGap variant and has the six components of
                // 0154. It has the highest model ID in the temperature section and is the last
                // temperature model appended.
                UncertaintyModel thermistors24 = new UncertaintyModel()
                {
                    ID = "0155",
                    Tag1 = "OtherTemperatureSensor",
                    CalItemType = UncertaintyCalibrationItemType.DifferentialGap,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0144", true),
                        UncertaintyComponentDAO.GetDataByID("0143", true),
                        UncertaintyComponentDAO.GetDataByID("0137", true),
                        UncertaintyComponentDAO.GetDataByID("0142", true),
                        UncertaintyComponentDAO.GetDataByID("0128", true),
                        UncertaintyComponentDAO.GetDataByID("0126", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOMETERSFORTRANSFORMERWINDINGS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
                    InclusionFactor = 2
                };

                // Model 0129 for T_GLASS_LIQUID_THERMOMETER has four components (0143, 0144, 0160,
                // 0137), with 0143 ahead of 0144, and no tagged twin in this file. It is the last
                // model of the first temperature run.
                UncertaintyModel thermistors25 = new UncertaintyModel()
                {
                    ID = "0129",
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{ 
                        UncertaintyComponentDAO.GetDataByID("0143", true), 
                        UncertaintyComponentDAO.GetDataByID("0144", true), 
                        UncertaintyComponentDAO.GetDataByID("0160", true), 
                        UncertaintyComponentDAO.GetDataByID("0137", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_LIQUID-IN-GLASSTHERMOMETERS",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_LIQUID-IN-GLASSTHERMOMETERS"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.StaticUnit, StaticUnitString = "℃" },
                    UUTTypeID = UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER,
                    InclusionFactor = 2
                };
                #endregion

                #region 湿度
                #region 数字温湿度表
                //指示值
                UncertaintyModel digital = new UncertaintyModel()
                {
                    ID = "0201",
                    CalItemType = UncertaintyCalibrationItemType.IndicationError,
                    Components =  new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0202", true), 
                        UncertaintyComponentDAO.GetDataByID("0204", true), 
                        UncertaintyComponentDAO.GetDataByID("0206", true), 
                        UncertaintyComponentDAO.GetDataByID("0207", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_DIGITAL,
                    InclusionFactor = 2
                };

                //湿度
                UncertaintyModel digital2 = new UncertaintyModel()
                {
                    ID = "0202",
                    CalItemType = UncertaintyCalibrationItemType.IndicationErrorOfHumidity,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0201", true), 
                        UncertaintyComponentDAO.GetDataByID("0203", true), 
                        UncertaintyComponentDAO.GetDataByID("0208", true), 
                        UncertaintyComponentDAO.GetDataByID("0209", true), 
                        UncertaintyComponentDAO.GetDataByID("0212", true), 
                        UncertaintyComponentDAO.GetDataByID("0213", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DIGITAL",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITAL"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_DIGITAL,
                    InclusionFactor = 2
                };

                // Model 0203 for TH_MECHANICAL uses CalItemType IndicationError and the four
                // components 0202, 0204, 0206, 0207, the same as 0201 above. Every model in the
                // humidity section sets CalItemType to IndicationError or
                // IndicationErrorOfHumidity. Each device type has one model of each kind, except
                // TH_SENSOR and TH_DEWPOINTMETER, which have one model apiece. All eight humidity
                // models take their unit from the measure range.
                UncertaintyModel digital3 = new UncertaintyModel()
                {
                    ID = "0203",
                    CalItemType = UncertaintyCalibrationItemType.IndicationError,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0202", true), 
                        UncertaintyComponentDAO.GetDataByID("0204", true), 
                        UncertaintyComponentDAO.GetDataByID("0206", true), 
                        UncertaintyComponentDAO.GetDataByID("0207", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_MECHANICAL",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_MECHANICAL"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_MECHANICAL,
                    InclusionFactor = 2
                };
                #endregion
                #region 机械式指针式温湿度表


                // Model 0204 is the IndicationErrorOfHumidity model for TH_MECHANICAL. It has the
                // six components 0201, 0203, 0208, 0209, 0212, 0213, which every humidity-error
                // model in this section uses: 0202, 0204, 0206 and 0207.
                UncertaintyModel mechanical = new UncertaintyModel()
                {
                    ID = "0204",
                    CalItemType = UncertaintyCalibrationItemType.IndicationErrorOfHumidity,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0201", true), 
                        UncertaintyComponentDAO.GetDataByID("0203", true), 
                        UncertaintyComponentDAO.GetDataByID("0208", true), 
                        UncertaintyComponentDAO.GetDataByID("0209", true), 
                        UncertaintyComponentDAO.GetDataByID("0212", true), 
                        UncertaintyComponentDAO.GetDataByID("0213", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_MECHANICAL",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_MECHANICAL"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_MECHANICAL,
                    InclusionFactor = 2
                };

                // Model 0205 is bound to TH_TRANSMITTER with key
                // LANG_UUTTYPE_NAME_TEMPERATUREHUMIDITYTRANSMITTER. It takes the IndicationError
                // list 0202, 0204, 0206, 0207.
                UncertaintyModel mechanical2 = new UncertaintyModel()
                {
                    ID = "0205",
                    CalItemType = UncertaintyCalibrationItemType.IndicationError,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0202", true), 
                        UncertaintyComponentDAO.GetDataByID("0204", true), 
                        UncertaintyComponentDAO.GetDataByID("0206", true), 
                        UncertaintyComponentDAO.GetDataByID("0207", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATUREHUMIDITYTRANSMITTER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREHUMIDITYTRANSMITTER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_TRANSMITTER,
                    InclusionFactor = 2
                };
                #endregion
                #region 温湿度变送器

                // Model 0206 is the humidity-error counterpart of 0205 for TH_TRANSMITTER and uses
                // the shared six-component list.
                UncertaintyModel temperatureHumidityTransmitter = new UncertaintyModel()
                {
                    ID = "0206",
                    CalItemType = UncertaintyCalibrationItemType.IndicationErrorOfHumidity,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0201", true), 
                        UncertaintyComponentDAO.GetDataByID("0203", true), 
                        UncertaintyComponentDAO.GetDataByID("0208", true), 
                        UncertaintyComponentDAO.GetDataByID("0209", true), 
                        UncertaintyComponentDAO.GetDataByID("0212", true), 
                        UncertaintyComponentDAO.GetDataByID("0213", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_TEMPERATUREHUMIDITYTRANSMITTER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATUREHUMIDITYTRANSMITTER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_TRANSMITTER,
                    InclusionFactor = 2
                };

                // Model 0208 for TH_DEWPOINTMETER is the only IndicationError model in this
                // section with its own component list: 0201, 0202, 0205, 0210, 0211. That is five
                // entries, against the four shared by 0201, 0203 and 0205. It is declared before
                // 0207 but appended after it, so the humidity group ends up in ascending ID order.
                UncertaintyModel temperatureHumidityTransmitter2 = new UncertaintyModel()
                {
                    ID = "0208",
                    CalItemType = UncertaintyCalibrationItemType.IndicationError,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0201", true), 
                        UncertaintyComponentDAO.GetDataByID("0202", true), 
                        UncertaintyComponentDAO.GetDataByID("0205", true), 
                        UncertaintyComponentDAO.GetDataByID("0210", true), 
                        UncertaintyComponentDAO.GetDataByID("0211", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_DEWPOINTHYGROMETER",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DEWPOINTHYGROMETER"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_DEWPOINTMETER,
                    InclusionFactor = 2
                };

                // Model 0207 for TH_SENSOR exists only as an IndicationErrorOfHumidity model; no
                // IndicationError model is declared for that device type.
                UncertaintyModel temperatureHumidityTransmitter3 = new UncertaintyModel()
                {
                    ID = "0207",
                    CalItemType = UncertaintyCalibrationItemType.IndicationErrorOfHumidity,
                    Components = new System.Collections.ObjectModel.ObservableCollection<UncertaintyComponent>{
                        UncertaintyComponentDAO.GetDataByID("0201", true), 
                        UncertaintyComponentDAO.GetDataByID("0203", true), 
                        UncertaintyComponentDAO.GetDataByID("0208", true), 
                        UncertaintyComponentDAO.GetDataByID("0209", true), 
                        UncertaintyComponentDAO.GetDataByID("0212", true), 
                        UncertaintyComponentDAO.GetDataByID("0213", true)
                    },
                    IsCustom = false,
                    ResxName = "LANG_UUTTYPE_NAME_HUMIDITYSENSOR",
                    Name = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_HUMIDITYSENSOR"),
                    UncertaintyUnitInfo = new UnitInfo { Type = UnitType.DynamicUnit, DynamicType = DynamicUnitType.FromDUTMeasureRange },
                    UUTTypeID = UUTTypeConstant.TH_SENSOR,
                    InclusionFactor = 2
                }; 
                #endregion
                #endregion
                // The list is created only after every model has been constructed. All DAO and
                // localization calls above have therefore already run, even for sections the
                // checks below leave out. Once the field is assigned here, it is non-null,
                // whichever groups are appended afterwards.
                models = new List<UncertaintyModel>();
                // A section is appended only when UUTTypeHelper returns a non-null classification
                // for its constant. The three checks are independent, so any combination of
                // sections can appear, always in the order pressure, temperature,
                // thermohygrometer. Example: with the pressure classification absent and the other
                // two present, the list starts with model 0101 and holds 55 + 8 = 63 entries.
                if (UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS) != null)
                {
                    // The 20 pressure models are appended in ascending ID order from 0001 to 0019,
                    // except that 0020 comes right after 0005.
                    models.Add(dialPressureGauge);
                    models.Add(precisedialPressureGauge);
                    models.Add(dialPressLegacyPressureGauge);
                    models.Add(digitalPressureGauge);
                    // Model 0005 is the output-range P_TRANSMITTER model. Model 0019, the
                    // measure-range one, is appended last in this group, so a forward scan for
                    // P_TRANSMITTER meets 0005 first.
                    models.Add(pressureSensors);
                    // Model 0020 is appended out of ID order, directly after 0005, whose Tag2,
                    // components and output-range unit it shares.
                    models.Add(mPQ220);
                    models.Add(pressureSwitches);
                    models.Add(pressurePressureSensors);
                    models.Add(pressureController);
                    models.Add(sphygmomanometer);
                    models.Add(pressureRegulator);
                    models.Add(locomotivePressureGauge);
                    models.Add(iPConverters);
                    models.Add(anEROIDBAROMETER);
                    models.Add(digitalBarometers);
                    // The set-point and differential-gap variants of the electric-contact dial
                    // gauge come after the 0001–0014 block. A forward scan of the list for
                    // P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE therefore meets 0003 first, then
                    // 0015, then 0016.
                    models.Add(dialPressSPDegreeGauge);
                    models.Add(dialPressDifferentialGauge);
                    // Model 0017, the differential-gap switch model, comes well after 0006, the
                    // set-point switch model, so the two P_SWITCHES entries are not adjacent in
                    // the list.
                    models.Add(diffenrentialFpvessure);
                    // Model 0018 is appended after the switch variants rather than next to 0010,
                    // the other regulator model. A forward scan for P_PRESSURE_REGULATOR meets
                    // 0010 first.
                    models.Add(iCalIndStabilityRegulator);
                    // Model 0019 ends the pressure group. Whenever the pressure classification is
                    // found, both P_TRANSMITTER models, 0005 and 0019, are present.
                    models.Add(pressureSensor);
                }
                // The temperature group has 55 models, appended in two runs: IDs 0101–0129 first,
                // then 0130–0155. The whole group is therefore in ascending ID order, and each
                // temperature model declared above is appended exactly once.
                if (UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS) != null)
                {
                    // The first run of 29 models starts with the three "mV"/"℃" entries for
                    // T_CHEAP_METAL_TC and T_RTD and continues through the thermistor-named
                    // locals.
                    models.Add(workingBaseMetalThermocouples);
                    models.Add(workingBaseMetalThermocouples2);
                    models.Add(industryPCuThermometers);
                    models.Add(temperaturesTransmitters);
                    // Model 0105, the Tag2 "Electric" transmitter model, goes into the first run.
                    // Its measure-range partner 0134 goes into the second run.
                    models.Add(temperatureTransmitter);
                    models.Add(temperatureSwitch);
                    models.Add(temperatureSwitch3);
                    models.Add(filledSystemThermometers);
                    models.Add(filledSystemThermometers3);
                    models.Add(filledSystemThermometers5);
                    models.Add(bimetallicThermometers);
                    models.Add(bimetallicThermometers3);
                    models.Add(bimetallicThermometers5);
                    models.Add(infraredThermometer);
                    models.Add(infraredThermometer2);
                    models.Add(standardPlatinumThermocouplePt10RhPt);
                    // Models 0117 and 0118 share component lists and Tag1 but are bound to
                    // different device types (T_THERMISTOR and T_SPRT), so both are appended.
                    models.Add(thermistors);
                    models.Add(thermistors3);
                    models.Add(thermistors5);
                    models.Add(thermistors7);
                    models.Add(thermistors9);
                    models.Add(thermistors11);
                    models.Add(thermistors13);
                    models.Add(thermistors15);
                    models.Add(thermistors17);
                    models.Add(thermistors19);
                    models.Add(thermistors21);
                    models.Add(thermistors23);
                    // Model 0129 is the last entry of the first run; the next entry appended is
                    // 0130.
                    models.Add(thermistors25);

                    // The second run of 26 models, 0130 to 0155, begins here. Most are the tagged
                    // or untagged twins of models in the first run.
                    models.Add(temperaturesTransmitters2);
                    models.Add(standardPlatinumThermocouplePt10RhPt2);
                    models.Add(workingBaseMetalThermocouples3);                  
                    models.Add(industryPCuThermometers2);                    
                    // Model 0134 lands in the second run, 25 positions after its output-range
                    // partner 0105.
                    models.Add(temperatureTransmitter2);
                    models.Add(temperatureSwitch2);
                    models.Add(temperatureSwitch4);
                    models.Add(filledSystemThermometers2);
                    models.Add(filledSystemThermometers4);
                    models.Add(filledSystemThermometers6);
                    models.Add(bimetallicThermometers2);
                    models.Add(bimetallicThermometers4);
                    models.Add(bimetallicThermometers6);
                    // Model 0143 is appended here as a model ID. The same number is also used as a
                    // component ID throughout the temperature section.
                    models.Add(infraredThermometer3);
                    models.Add(thermistors2);
                    models.Add(thermistors4);
                    models.Add(thermistors6);
                    models.Add(thermistors8);
                    models.Add(thermistors10);
                    models.Add(thermistors12);
                    models.Add(thermistors14);
                    models.Add(thermistors16);
                    models.Add(thermistors18);
                    models.Add(thermistors20);
                    models.Add(thermistors22);
                    // Model 0155 closes the temperature group. After this line, the list holds 20
                    // + 55 = 75 models when both pressure and temperature were found.
                    models.Add(thermistors24);
                }
                // The thermohygrometer group appends 8 models, 0201 through 0208, in ascending
                // order. These are the only models in this file whose CalItemType is
                // IndicationError or IndicationErrorOfHumidity.
                if (UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS) != null)
                {
                    // Models 0201 and 0202 are the two TH_DIGITAL entries, IndicationError first
                    // and humidity error second. The mechanical and transmitter pairs that follow
                    // keep the same order.
                    models.Add(digital);
                    models.Add(digital2);
                    models.Add(digital3);
                    models.Add(mechanical);
                    models.Add(mechanical2);
                    models.Add(temperatureHumidityTransmitter);
                    models.Add(temperatureHumidityTransmitter3);
                    // Model 0208, the dew point model, is appended last. Its local is declared
                    // before 0207's, but adding it after 0207 keeps the group in ID order.
                    models.Add(temperatureHumidityTransmitter2);
                }
            }
            // Returns the cached list itself, not a copy: on the first call it is the list just
            // built, and on later calls it is that same instance. If the first call found none of
            // the three classifications, this is an empty list. It stays empty, because the null
            // check above no longer triggers a rebuild.
            return models;
        }
    }
}
