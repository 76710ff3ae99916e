/*
 * Builds the default lists of calibration items for transformer winding thermometers (in two
 * variants), transformer oil thermometers and infrared ear thermometers. Each static builder
 * creates a new observable collection and repeats a fixed sequence of items once for every service
 * condition returned by ServiceConditionType.GetServiceConditionType, tagging each item with that
 * condition. Every item gets its own Status list of allowed configurations, plus keys for
 * localized text and an icon. After filling, each builder sets SelectedStatus to JoinCalibration
 * on every item, and two builders then switch one item code to NeverCalibration. The builders
 * share no state, and each call creates new items and lists.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;

namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// 绕组式温度计
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTransformerWindingThermometerCalibrationItems()
        {

            // The result is ordered by service condition first: all ten items for the first
            // condition, then the same ten for the next. With three conditions, for example, the
            // collection holds 30 items.
            var calibrationItem = new ObservableCollection<CalibrationItem>();
            // Each service condition gets its own copy of every item, so a caller must filter on
            // both ServiceCondition and Code to find one entry. If the condition source yields
            // nothing, the method returns an empty collection and the default-setting passes below
            // touch nothing.
            foreach (var serviceCondition in Cal2.DomainModel.ServiceConditionType.GetServiceConditionType())
            {
                // Appearance check offers all three configurations: NeverCalibration, AlwaysPass
                // and JoinCalibration. The Status list is the set of choices, while
                // SelectedStatus, set after the loop, is the current pick.
                CalibrationItem basicCalibrationItem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                // The same local variable is reassigned for each item. Add stores the current
                // instance before the reassignment, so every entry in the collection is a distinct
                // object with its own Status list.
                calibrationItem.Add(basicCalibrationItem);
                // Reading error lists JoinCalibration as its only configuration, so the default
                // chosen after the loop is also its only listed choice.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                // Reading error follows appearance check, and this position within each
                // condition's block is kept in every builder of this class except the ear
                // thermometer one.
                calibrationItem.Add(basicCalibrationItem);

                // Hysteresis error offers NeverCalibration or JoinCalibration. In this builder it
                // is the item switched to NeverCalibration after the loop, which is possible only
                // because NeverCalibration is in its Status list.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Repeatability offers NeverCalibration or JoinCalibration and has no AlwaysPass
                // option. The same pair is used by set point deviation, differential gap, thermal
                // simulation and time constant.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Set point deviation and the differential gap item that follows share the same
                // gauge icon key. They differ only in code, name and text key.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Differential gap keeps the two-choice Status of the neighbouring error items.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Thermal simulation and time constant appear in both winding builders but not in
                // the oil thermometer builder. In each winding list they sit between differential
                // gap and the insulation items.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = THERMAL_SIMULATION,
                    Name = "热模拟特性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_THERMALSIMULATION",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Time constant reuses the flip icon key of repeatability. In this builder it
                // keeps the JoinCalibration default, unlike in the 2016 builder.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = TIME_CONSTANT,
                    Name = "热模拟时间常数",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIMECONSTANT",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Insulation resistance and insulation strength, like appearance check, also allow
                // AlwaysPass, giving three choices each.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Insulation strength closes each condition's block, so it is the tenth item of
                // every group of ten.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
            }
            // All is called only for its side effect. The lambda sets SelectedStatus and returns
            // true because All stops at the first false result, and a false would leave every
            // later item unchanged. Every Status list in this builder contains JoinCalibration, so
            // this default is always one of each item's own choices.
            calibrationItem.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // This override has to run after the blanket default; in the reverse order, the
            // JoinCalibration pass would overwrite it. The Where matches the hysteresis item of
            // every service condition, so with three conditions three items end at
            // NeverCalibration.
            calibrationItem.Where(t => t.Code == HYSTERESIS_ERROR).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Each service condition contributes ten items, and all of them are set to
            // JoinCalibration except hysteresis error.
            return calibrationItem;
        }
        /// <summary>
        /// 2016年新增绕组式温度计
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTransformerWindingThermometer2016CalibrationItems()
        {
            // The layout matches the first winding builder but has eleven items per condition,
            // because a remote signal item is inserted right after reading error. With two
            // conditions, for example, the list holds 22 items.
            var calibrationItem = new ObservableCollection<CalibrationItem>();
            // The conditions come from the same source as in the other builders, so every builder
            // in this class yields the same number of groups.
            foreach (var serviceCondition in Cal2.DomainModel.ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem basicCalibrationItem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                calibrationItem.Add(basicCalibrationItem);
                //2016新增
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = TELETRANSMISSION_SIGNAL,
                    Name = "远传信号",
                    ResxName = "LANG_UUT_TELETRANSMISSIONSIGNAL",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                // The remote signal item lists JoinCalibration as its only configuration, like
                // reading error. Its text key uses a LANG_UUT_ prefix instead of the
                // LANG_MODULE_DATACENTER_TESTITEM_ prefix used by the other items.
                calibrationItem.Add(basicCalibrationItem);

                // Hysteresis error here keeps the JoinCalibration default, because this builder's
                // override targets time constant instead.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Thermal simulation is present in this variant as well and stays at
                // JoinCalibration.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = THERMAL_SIMULATION,
                    Name = "热模拟特性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_THERMALSIMULATION",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // Time constant is the one item this builder switches to NeverCalibration after
                // the loop. It can take that value because NeverCalibration is in its Status list.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = TIME_CONSTANT,
                    Name = "热模拟时间常数",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIMECONSTANT",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
            }
            // The same All pattern applies here: the lambda must return true so that every element
            // is visited and set to JoinCalibration.
            calibrationItem.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // The override runs after the blanket default and matches TIME_CONSTANT in every
            // service condition. Per condition, ten items end at JoinCalibration and one at
            // NeverCalibration.
            calibrationItem.Where(t => t.Code == TIME_CONSTANT).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // The result differs from the first winding builder in two ways: the added remote
            // signal item, and which item defaults to NeverCalibration.
            return calibrationItem;
        }
        /// <summary>
        /// 油面温度计
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTransformerOilThermometerCalibrationItems()
        {

            // There are nine items per condition. This is the 2016 winding list without thermal
            // simulation and time constant, in the same order, so remote signal again follows
            // reading error.
            var calibrationItem = new ObservableCollection<CalibrationItem>();
            foreach (var serviceCondition in Cal2.DomainModel.ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem basicCalibrationItem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                calibrationItem.Add(basicCalibrationItem);
                //2016新增
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = TELETRANSMISSION_SIGNAL,
                    Name = "远传信号",
                    ResxName = "LANG_UUT_TELETRANSMISSIONSIGNAL",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                // Remote signal lists JoinCalibration as its only configuration here too.
                calibrationItem.Add(basicCalibrationItem);

                // Hysteresis error offers NeverCalibration or JoinCalibration but keeps the
                // JoinCalibration default, because no override follows in this builder.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                // The insulation items keep their three-choice Status, including AlwaysPass, just
                // as in the winding builders.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
            }
            // No override follows this pass, so every oil thermometer item ends at
            // JoinCalibration, including those whose Status also allows NeverCalibration.
            calibrationItem.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // With three service conditions, for example, the caller receives 27 items, all
            // selected as JoinCalibration.
            return calibrationItem;
        }



        #region 耳温枪
        /// <summary>
        /// 耳温枪
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetInfraredEarThermometerCalibrationItems()
        {

            // There are five items per condition. Only appearance check uses a named code
            // constant; the other four codes are literal strings written in place.
            var calibrationItem = new ObservableCollection<CalibrationItem>();
            foreach (var serviceCondition in Cal2.DomainModel.ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem basicCalibrationItem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition

                };
                // Appearance check has the same definition as in the thermometer builders, so its
                // Code matches theirs.
                calibrationItem.Add(basicCalibrationItem);
                //光学系统
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = "OpticalSystem",
                    Name = "光学系统",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_OPTICALSYSTEM",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                // The optical system item uses the literal Code "OpticalSystem". Any comparison
                // against Code has to use exactly the same text, since string equality is
                // case-sensitive.
                calibrationItem.Add(basicCalibrationItem);
                //工作正常性
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = "Working",
                    Name = "工作正常性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_WORKING",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                // The working item offers all three configurations, including AlwaysPass.
                calibrationItem.Add(basicCalibrationItem);
                //模式提示 和实验室误差
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = "ModeReminder",
                    Name = "模式提示",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_MODEREMINDER",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                // The mode reminder item also offers all three configurations. It reuses the gauge
                // icon key that the thermometer builders give to set point deviation.
                calibrationItem.Add(basicCalibrationItem);
                // Lab error is the only item in this builder whose Status holds JoinCalibration
                // alone, matching the single-choice reading error item elsewhere.
                basicCalibrationItem = new CalibrationItem()
                {
                    Code = "LabError",
                    Name = "实验室误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_LABERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = serviceCondition
                };
                calibrationItem.Add(basicCalibrationItem);
            }
            // No override follows, so all five items in every condition group end with
            // SelectedStatus set to JoinCalibration.
            calibrationItem.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // The returned collection is built fresh on each call, so changes a caller makes to
            // one result do not affect later calls.
            return calibrationItem;
        }
        #endregion
    }
}
