/*
 * Builds the default calibration item lists for pressure-filled, bimetal, surface and clinical
 * thermometers. Each builder walks the service conditions from GetServiceConditionType. For each
 * condition it appends a fixed sequence of new CalibrationItem objects tagged with that condition,
 * so every list is grouped by condition in that order. On each item, Status holds the choices it
 * allows and SelectedStatus holds its default. After the loop every builder sets SelectedStatus to
 * JoinCalibration, and the older pressure-filled and bimetal builders then switch a few items to
 * NeverCalibration for in-service and follow-up calibrations. Codes come from class constants or,
 * for some items, string literals, and any code that picks items by Code must match them exactly.
 */
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;

namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// Builds the default item list for pressure-filled thermometers under the older rules. The
        /// list holds one copy of each of seven items per service condition returned by
        /// GetServiceConditionType, grouped by condition in that order. For example, four
        /// conditions give 28 items. Each call returns new item objects, so callers can change
        /// SelectedStatus without affecting other lists.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPressureFilledThermometerCalibrationItems()
        {
            // A new list is built on every call and handed to the caller. If
            // GetServiceConditionType yields no conditions, it comes back empty and the All calls
            // below visit nothing.
            var calibrationItemList = new ObservableCollection<CalibrationItem>();
            // One variable is reused for every item. Each assignment creates a fresh object, so
            // items already added keep their own values.
            CalibrationItem calibrationitem;
            // A fresh set of items is built for each condition because SelectedStatus is kept per
            // item, and the later overrides pick items by ServiceCondition.
            foreach (ServiceConditionType serviceC in ServiceConditionType.GetServiceConditionType())
            {
                // The appearance check allows three choices, including AlwaysPass. Each item gets
                // its own Status collection, so changing one item's choices leaves the others
                // alone.
                calibrationitem = new CalibrationItem ()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                // Items go in a fixed order per condition, so each group of seven starts with the
                // appearance check. The second condition's appearance check therefore sits at
                // index 7.
                calibrationItemList.Add(calibrationitem);

                // Reading error offers only JoinCalibration. Its default is its one choice, and
                // the override after the loop never touches it.
                calibrationitem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // The ResxName here ends in ABBR. The surface and clinical lists use the same
                // HYSTERESIS_ERROR code with a different Name and ResxName, so matching by Code
                // treats them as one item.
                calibrationitem = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回差",
                    ResxName="LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERRORABBR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Repeatability allows NeverCalibration and JoinCalibration. The override after
                // the loop relies on NeverCalibration being in this list, so the default it sets
                // stays one of the item's own choices.
                calibrationitem = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName="LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Set-point deviation and the differential gap below share the ResourceName
                // appbar_gauge_0. Only Code, Name and ResxName tell these two items apart.
                calibrationitem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName="LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // No override touches the differential gap, so it defaults to JoinCalibration for
                // every condition.
                calibrationitem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName="LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // In this list only insulation resistance and the appearance check allow
                // AlwaysPass.
                calibrationitem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName="LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                // This Add closes one condition's group of seven before the loop moves to the next
                // condition.
                calibrationItemList.Add(calibrationitem);
            }

            // All is used only for its side effect. The lambda always returns true, so every item
            // in the list is visited and set to JoinCalibration as its default. Returning false
            // would stop the walk after the first item.
            calibrationItemList.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
           
            // Runs after the blanket default above, so for in-service and follow-up calibrations
            // the repeatability item starts as NeverCalibration while every other condition keeps
            // JoinCalibration. Swapping the two statements would leave every item on
            // JoinCalibration. Only the default changes here; the item keeps both NeverCalibration
            // and JoinCalibration in its Status list.
            calibrationItemList.Where(t => (t.ServiceCondition == ServiceConditionType.InServiceCalibration || t.ServiceCondition == ServiceConditionType.FollowUpCalibration)
                && t.Code == REPEATABILITY_ERROR).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            // For example, if in-service and follow-up are two of four conditions, 26 of the 28
            // items default to JoinCalibration and 2 repeatability items to NeverCalibration.
            return calibrationItemList;
        }

        /// <summary>
        /// 2021 rules for pressure-filled thermometers. It has five items per service condition.
        /// Hysteresis and repeatability are absent, so no per-condition override is needed.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPressureFilledThermometer2021CalibrationItems()
        {
            // Built the same way as the older pressure-filled list, with a new list and new item
            // objects on every call.
            var calibrationItemList = new ObservableCollection<CalibrationItem>();
            CalibrationItem calibrationitem;
            // The loop uses the same conditions in the same order as the older list, with five
            // items each, so four conditions give 20 items.
            foreach (ServiceConditionType serviceC in ServiceConditionType.GetServiceConditionType())
            {
                // The appearance check keeps the same three choices as in the older list.
                calibrationitem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Reading error again allows only JoinCalibration.
                calibrationitem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Set-point deviation directly follows reading error here because hysteresis and
                // repeatability are gone. Code that picks items by position instead of Code would
                // get different items than from the older list.
                calibrationitem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // The differential gap keeps its never-or-join choices and shares appbar_gauge_0
                // with set-point deviation.
                calibrationitem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Insulation resistance is the fifth and last item of each group and again allows
                // AlwaysPass.
                calibrationitem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                // This Add closes one condition's group of five.
                calibrationItemList.Add(calibrationitem);
            }

            // Every item starts on JoinCalibration. Unlike the older pressure-filled list, no item
            // is switched off afterwards for any service condition.
            calibrationItemList.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });

            // Every returned item defaults to JoinCalibration, including those for in-service and
            // follow-up calibration.
            return calibrationItemList;
        }

        /// <summary>
        /// Builds the default list for bimetal thermometers under the older rules. It has ten items
        /// per service condition. Besides the shared items, it adds angular adjustment, switch
        /// repeatability and thermal stability.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetBimetalThermometerCalibrationItems()
        {
            // A new list is built on every call, as in the other builders.
            var calibrationItemList = new ObservableCollection<CalibrationItem>();
            CalibrationItem calibrationitem;
            // Ten items are added per condition in the order below. For example, three conditions
            // give 30 items, with the groups starting at index 0, 10 and 20.
            foreach (ServiceConditionType serviceC in ServiceConditionType.GetServiceConditionType())
            {
                // The first item of each group allows NeverCalibration, AlwaysPass and
                // JoinCalibration.
                calibrationitem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Reading error allows only JoinCalibration and is never overridden.
                calibrationitem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // The angular adjustment code is a string literal rather than a class constant, so
                // a lookup must use exactly "AngularAdjustmentError". It shares the ResourceName
                // appbar_reset with the hysteresis item.
                calibrationitem = new CalibrationItem()
                {
                    Code = "AngularAdjustmentError",
                    Name = "角度调整误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ANGULARADJUSTMENTERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Hysteresis is not in the override after the loop, so unlike repeatability it
                // stays on JoinCalibration for in-service and follow-up calibrations.
                calibrationitem = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERRORABBR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Repeatability is the first of the three codes that the override switches to
                // NeverCalibration. That choice is in its Status, so the new default is still
                // valid for the item.
                calibrationitem = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Set-point deviation keeps JoinCalibration for every condition.
                calibrationitem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // The differential gap shares appbar_gauge_0 with set-point deviation, as in the
                // pressure-filled lists.
                calibrationitem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Switch repeatability appears only in this older bimetal list and is the second
                // code in the override. Its Status includes the NeverCalibration value that the
                // override sets.
                calibrationitem = new CalibrationItem()
                {
                    Code = SWITCH_REPEATABILITY_ERROR,
                    Name = "切换重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SWITCHREPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Thermal stability uses the ResourceName appbar_scale, the same as reading error.
                // It is the third item that the override switches off for in-service and follow-up
                // calibrations.
                calibrationitem = new CalibrationItem()
                {
                    Code = "ThermalStability",
                    Name = "热稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_THERMALSTABILITY",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Insulation resistance is the tenth and last item of each group.
                calibrationitem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                // This Add closes one condition's group of ten.
                calibrationItemList.Add(calibrationitem);
            }

            // All is used only for its side effect. The lambda always returns true, so every item
            // in the list gets JoinCalibration before the override below.
            calibrationItemList.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });

            // Same override as the older pressure-filled list, but it covers three codes:
            // repeatability, switch repeatability and "ThermalStability". It must run after the
            // blanket JoinCalibration default or it is overwritten. The thermal stability code is
            // a string literal matched here by value, so renaming it in the item above without
            // changing it here leaves that item on JoinCalibration.
            calibrationItemList.Where(t => (t.ServiceCondition == ServiceConditionType.InServiceCalibration || t.ServiceCondition == ServiceConditionType.FollowUpCalibration)
                && (t.Code == REPEATABILITY_ERROR || t.Code == SWITCH_REPEATABILITY_ERROR || t.Code == "ThermalStability")).All(p => 
                { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            // For example, with four conditions that include in-service and follow-up, 40 items
            // come back: 6 on NeverCalibration (three codes in two conditions) and 34 on
            // JoinCalibration.
            return calibrationItemList;
        }

        /// <summary>
        /// 2021 rules for bimetal thermometers. It has six items per service condition, and every
        /// item keeps JoinCalibration as its default.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetBimetalThermometer2021CalibrationItems()
        {
            // A new list is built on every call.
            var calibrationItemList = new ObservableCollection<CalibrationItem>();
            CalibrationItem calibrationitem;
            // Six items are added per condition, so four conditions give 24 items.
            foreach (ServiceConditionType serviceC in ServiceConditionType.GetServiceConditionType())
            {
                // The appearance check is first in each group, with the same three choices as in
                // the older list.
                calibrationitem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Reading error allows only JoinCalibration.
                calibrationitem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Angular adjustment keeps the literal code and never-or-join choices of the older
                // bimetal list. It is the one item here that the 2021 pressure-filled list lacks.
                calibrationitem = new CalibrationItem()
                {
                    Code = "AngularAdjustmentError",
                    Name = "角度调整误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ANGULARADJUSTMENTERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Set-point deviation follows angular adjustment because hysteresis and
                // repeatability are gone, so positions differ from the older bimetal list.
                calibrationitem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // The differential gap keeps the shared appbar_gauge_0 ResourceName.
                calibrationitem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                calibrationItemList.Add(calibrationitem);

                // Insulation resistance is the sixth and last item of each group.
                calibrationitem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {CalibrationItemConfig.NeverCalibration,
                                                                                  CalibrationItemConfig.AlwaysPass,
                                                                                  CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = serviceC
                };
                // This Add closes one condition's group of six.
                calibrationItemList.Add(calibrationitem);
            }

            // Every item starts on JoinCalibration. Unlike the older bimetal list, this one has no
            // repeatability, switch repeatability or thermal stability items and no later
            // override.
            calibrationItemList.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });

            // All six items of every condition are returned on JoinCalibration.
            return calibrationItemList;
        }

        /// <summary>
        /// Surface thermometer list (JJG1409_2013_TestData): the appearance check and the
        /// indicator's reading error, hysteresis and repeatability, one set per service condition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetSurfaceThermometerCalibrationItems()
        {
            // A new list and new items are created on every call, as in the other builders.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each condition gets four items, so three conditions give 12. Set-point deviation,
            // differential gap and insulation resistance are not part of this list.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The appearance check allows never, always pass or join.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Reading error allows only JoinCalibration, as in every other list.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // This hysteresis item uses a ResxName without the ABBR suffix and a different
                // Name from the pressure-filled and bimetal lists, but the same HYSTERESIS_ERROR
                // code.
                items.Add(item);

                //重复性
                item = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Nothing overrides this repeatability item, so unlike the older pressure-filled
                // and bimetal lists it defaults to JoinCalibration even for in-service and
                // follow-up calibrations.
                items.Add(item);
            }
            // All is used only for its side effect. The lambda always returns true, so every item
            // is visited.
            items.All(p =>
            {
                // JoinCalibration is in every item's Status here, so the default is always one of
                // the item's allowed choices.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // No item is switched to NeverCalibration before the list is returned.
            return items;
        }

        /// <summary>
        /// Clinical (glass body) thermometer list (JJG111_2003_TestData), in the order of its
        /// TestItems: six visual checks, the indicator's reading error, hysteresis and
        /// repeatability, then the three liquid column checks, one set per service condition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetClinicalThermometerCalibrationItems()
        {
            // A new list and new items are created on every call.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each condition gets twelve items, so four conditions give 48, with each group
            // starting at a multiple of 12.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //刻度和刻线目测检查
                item = new CalibrationItem()
                {
                    Code = SCALE_AND_MARK,
                    Name = "刻度和刻线目测检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SCALEANDMARK",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The scale-and-mark check opens each group. It and the five visual checks after
                // it all use appbar_box and the same three choices, so only Code, Name and
                // ResxName tell them apart.
                items.Add(item);

                //感温玻璃杆目测检查
                item = new CalibrationItem()
                {
                    Code = GLASS_ROD,
                    Name = "感温玻璃杆目测检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_GLASSROD",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The glass rod check is the second item of each group.
                items.Add(item);

                //内标尺和外壳目测检查
                item = new CalibrationItem()
                {
                    Code = INTERNALSCALE_AND_CASING,
                    Name = "内标尺和外壳目测检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INTERNALSCALEANDCASING",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The internal scale and casing check is the third item.
                items.Add(item);

                //体温计顶端的目测检查
                item = new CalibrationItem()
                {
                    Code = TOPOFCLINICAL_THERMOMETER,
                    Name = "体温计顶端的目测检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TOPOFCLINICALTHERMOMETER",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The top-of-thermometer check is the fourth item.
                items.Add(item);

                //玻璃泡和连接处的目测检查
                item = new CalibrationItem()
                {
                    Code = BULB,
                    Name = "玻璃泡和连接处的目测检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_BULB",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The bulb check is the fifth item.
                items.Add(item);

                //温度计内液体目测检查
                item = new CalibrationItem()
                {
                    Code = TEMPERATURE_FLUID,
                    Name = "温度计内液体目测检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The liquid visual check is the sixth and last of the visual checks. Its code is
                // the TEMPERATURE_FLUID constant, not one of the literal liquid codes added later.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Reading error is the seventh item of each group and allows only JoinCalibration.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Hysteresis uses the same code, Name and ResxName as in the surface list.
                items.Add(item);

                //重复性
                item = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Nothing overrides repeatability, so it defaults to JoinCalibration for every
                // condition.
                items.Add(item);

                //示值液柱断开
                item = new CalibrationItem()
                {
                    Code = "LiquidBreak",
                    Name = "示值液柱断开",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID_BREAK",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The liquid column checks use string literal codes, so a lookup must use exactly
                // "LiquidBreak", "LiquidDrop" and "LiquidFixed". Their ResxNames extend the
                // TEMPERATUREFLUID key of the sixth item.
                items.Add(item);

                //感温液滴情况
                item = new CalibrationItem()
                {
                    Code = "LiquidDrop",
                    Name = "感温液滴情况",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID_DROP",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Like LiquidBreak, LiquidDrop allows AlwaysPass as well as never and join.
                items.Add(item);

                //感温液是否固定
                item = new CalibrationItem()
                {
                    Code = "LiquidFixed",
                    Name = "感温液是否固定",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID_FIXED",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // LiquidFixed is the twelfth and last item and closes the condition's group.
                items.Add(item);
            }
            // All is used only for its side effect, and the lambda returns true, so every item is
            // visited.
            items.All(p =>
            {
                // JoinCalibration is in the Status of all twelve items, so the default is always
                // allowed.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // Every returned item is on JoinCalibration, and none is overridden for any service
            // condition.
            return items;
        }
    }
}
