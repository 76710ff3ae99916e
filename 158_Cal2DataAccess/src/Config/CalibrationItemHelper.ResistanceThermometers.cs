/*
 * Builds the default calibration check lists for several temperature instrument types, each
 * returned as a new ObservableCollection of CalibrationItem. Every builder works the same way. It
 * loops over the conditions from ServiceConditionType.GetServiceConditionType and appends a fixed
 * sequence of checks for each one, giving every item its own Status list of offered choices. It
 * then makes a blanket pass that sets each SelectedStatus to JoinCalibration. Some builders follow
 * with a filtered pass that sets NeverCalibration on chosen codes, and that pass must come after
 * the blanket one. The only state the builders share is the code constants on
 * CalibrationItemHelper, so each call returns new items.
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
        /// Default check list for the RTD case. One item of each check is built per service
        /// condition, so with N conditions the result holds 6 × N items. Codes repeat across
        /// conditions, and an item is identified by its Code together with its ServiceCondition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetRTDCalibrationItems()
        {
            // The collection starts empty and is filled only by the loop below. If
            // GetServiceConditionType yields no conditions, the method returns an empty
            // collection, and both All passes then have nothing to visit.
            ObservableCollection<CalibrationItem> source = new ObservableCollection<CalibrationItem>();
            // The outer loop fixes the output order: all checks for the first condition come
            // before any check for the next. Within one condition, the checks keep the order in
            // which they are added.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Each item gets a newly built Status collection of its own. Changing the offered
                // choices on one item therefore never changes another, even one with the same Code
                // under a different condition.
                source.Add(item);
                //绝缘电阻-低温
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻(常温)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE_NORMALTEMPERATURE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Reassigning item creates a new object, and the one already added stays in source
                // unchanged. This normal-temperature insulation check is not matched by the
                // closing filter, so it keeps JoinCalibration under every condition.
                source.Add(item);
                //绝缘电阻-高温
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE_HIGH,
                    Name = "绝缘电阻(高温)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE_HIGHTEMPERATURE",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // This high-temperature insulation item is one of the two codes the closing filter
                // resets. Because that filter ignores ServiceCondition, the item ends at
                // NeverCalibration for every condition.
                source.Add(item);
                //稳定性(漂移)
                item = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Stability is the second code matched by the closing filter. If STABILITY_CHECK
                // is renamed here but not in the filter, or the other way round, this item would
                // stay at JoinCalibration.
                source.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Reading error offers JoinCalibration alone. The blanket pass therefore selects
                // the only choice in its Status list, and no later step changes it.
                source.Add(item);

                //温度系数
                item = new CalibrationItem()
                {
                    Code = "DeltaTCR",
                    Name = "电阻温度系数",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURECOEFFICIENTOFRESISTANCE",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration, 
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // The Code here is the literal "DeltaTCR" rather than a class constant, so any
                // lookup by Code must use exactly the same text. The item offers NeverCalibration
                // and JoinCalibration and keeps JoinCalibration. With 3 conditions, this add runs
                // three times and lands at positions 5, 11 and 17 of 18.
                source.Add(item);
            }

            // Enumerable.All is used only for its side effect: the lambda always returns true, so
            // All never stops early and every item is visited. Setting JoinCalibration first and
            // then overriding selected codes means the override must come after this line;
            // swapping the order would leave every item joined.
            source.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // The high-temperature insulation and stability items default to NeverCalibration
            // under every service condition, because this filter does not test ServiceCondition.
            // The selected value is NeverCalibration, which is present in both of their Status
            // lists.
            source.Where(t => (t.Code == INSULATION_RESISTANCE_HIGH) || t.Code == STABILITY_CHECK)
                .All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            // Worked example for 2 conditions: the list holds 12 items. The two each of
            // appearance, normal insulation, reading error and DeltaTCR are at JoinCalibration.
            // The two each of high-temperature insulation and stability are at NeverCalibration.
            return source;
        }





        /// <summary>
        /// Variant of the RTD list that adds hysteresis and leaves out the resistance temperature
        /// coefficient. It has no condition-based overrides, so everything starts as
        /// JoinCalibration. That gives 6 × N items for N conditions.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetRTDCalibrationItemsGB()
        {
            // As in GetRTDCalibrationItems, an empty set of conditions yields an empty collection.
            ObservableCollection<CalibrationItem> source = new ObservableCollection<CalibrationItem>();
            // Conditions are visited in the order GetServiceConditionType returns them, and that
            // order decides which group of six items comes first in the result.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // The first four checks are built exactly as in GetRTDCalibrationItems. Here,
                // though, no filtered pass follows, so high-temperature insulation and stability
                // keep JoinCalibration.
                source.Add(item);
                //绝缘电阻-低温
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻(常温)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE_NORMALTEMPERATURE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Normal-temperature insulation resistance offers all three choices and ends at
                // JoinCalibration.
                source.Add(item);
                //绝缘电阻-高温
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE_HIGH,
                    Name = "绝缘电阻(高温)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE_HIGHTEMPERATURE",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Unlike the RTD list, this high-temperature insulation item stays at
                // JoinCalibration under every condition.
                source.Add(item);
                //稳定性(漂移)
                item = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Stability also stays joined here, because nothing overrides the blanket pass.
                source.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Reading error again offers only JoinCalibration, so its default can be nothing
                // else.
                source.Add(item);
                //回差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERRORABBR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Hysteresis takes the sixth slot of each group, where GetRTDCalibrationItems puts
                // the resistance temperature coefficient. A caller that picks items by position
                // would get a different check from the two lists.
                source.Add(item);
            }

            // Every item defaults to JoinCalibration, including hysteresis, whose Status list
            // offers only NeverCalibration and JoinCalibration. The selected default is one of the
            // offered choices for every item here.
            source.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // With N conditions the returned list holds 6 × N items, all at JoinCalibration; for 3
            // conditions that is 18.
            return source;
        }

        /// <summary>
        /// Minimal list with two checks per condition, appearance and reading error, so the result
        /// holds 2 × N items. Both are selected as JoinCalibration.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetMETRTDCalibrationItems()
        {
            // As with the other builders, an empty set of conditions gives an empty result.
            ObservableCollection<CalibrationItem> source = new ObservableCollection<CalibrationItem>();
            // Each condition adds exactly two items, appearance first and then reading error. For
            // the k-th condition, counting from zero, appearance is at index 2k and reading error
            // at 2k + 1.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Appearance offers all three choices. Since nothing overrides it afterwards, it
                // defaults to JoinCalibration.
                source.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Reading error, with its single choice, completes the pair for this condition.
                source.Add(item);
            }

            // There is no filtered pass, so every item ends at JoinCalibration; with 3 conditions,
            // six items are set.
            source.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // Each call builds and returns a new collection, so results of separate calls share no
            // CalibrationItem objects.
            return source;
        }

        /// <summary>
        /// Digital thermometer list with four checks per condition, giving 4 × N items. Insulation
        /// strength appears only in this list, and every item starts as JoinCalibration.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetJJF1171DigitalThermometerCalibrationItems()
        {
            // An empty set of conditions gives an empty collection here too.
            ObservableCollection<CalibrationItem> source = new ObservableCollection<CalibrationItem>();
            // Each condition yields four items in this order: appearance, reading error,
            // insulation resistance, insulation strength.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Appearance is first in each group of four.
                source.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Reading error is second and offers only JoinCalibration.
                source.Add(item);

                //绝缘电阻 
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // This item uses the same INSULATION_RESISTANCE code as the RTD lists, but with
                // the plain insulation resource key instead of the normal-temperature one.
                // Matching by Code would treat the two as the same check.
                source.Add(item);

                //绝缘强度
                item = new CalibrationItem()
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Insulation strength offers all three choices and closes each group of four.
                source.Add(item);
            }

            // With no overrides, all four checks default to JoinCalibration under every condition;
            // for 2 conditions this sets 8 items.
            source.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // Returns a new collection holding 4 × N items.
            return source;
        }

        /// <summary>
        /// SPRT list with seven checks per condition, giving 7 × N items. Its order differs from
        /// the other lists: stability comes first and reading error last. Callers that rely on
        /// position rather than Code will see a different layout here.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetSPRTCalibrationItems()
        {
            // An empty set of conditions again gives an empty result.
            ObservableCollection<CalibrationItem> source = new ObservableCollection<CalibrationItem>();
            // Each condition adds seven items, with stability first and reading error last.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //稳定性(漂移)
                CalibrationItem item = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Stability is one of the three codes the later filter may reset to
                // NeverCalibration.
                source.Add(item);
                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Insulation resistance is also matched by the later filter.
                source.Add(item);
                //热电势
                item = new CalibrationItem()
                {
                    Code = "ThermalPotential",
                    Name = "热电势",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_THERMALPOTENTIAL",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // The Code "ThermalPotential" is a literal that is repeated in the filter below.
                // The two must match exactly, or this item would no longer be reset and would stay
                // at JoinCalibration under every condition.
                source.Add(item);
                //外观检查
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Appearance sits fourth in this list and is not matched by the filter, so it
                // keeps JoinCalibration under every condition.
                source.Add(item);
                //自热效应
                item = new CalibrationItem()
                {
                    Code = SELFHEATING_EFFECT,
                    Name = "自热效应",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SELFHEATINGEFFECT",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Self-heating effect offers all three choices and keeps JoinCalibration by
                // default.
                source.Add(item);
                //退火
                item = new CalibrationItem()
                {
                    Code = ANNEALING,
                    Name = "检定前退火",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ANNEALING",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Annealing also offers all three choices and keeps JoinCalibration.
                source.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Reading error closes each group of seven and offers only JoinCalibration.
                source.Add(item);
            }

            // This blanket pass must run first. The filtered pass below overwrites only the items
            // it matches, and every other item keeps the value set here.
            source.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // The reset to NeverCalibration applies only to insulation resistance, stability and
            // thermal potential under the FollowUpCalibration and InServiceCalibration conditions.
            // Under any other condition these items stay at JoinCalibration, so the same code can
            // default differently per condition.
            source.Where(t => (t.Code == INSULATION_RESISTANCE || t.Code == STABILITY_CHECK || t.Code == "ThermalPotential") && (t.ServiceCondition == ServiceConditionType.FollowUpCalibration || t.ServiceCondition == ServiceConditionType.InServiceCalibration))
                .All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            // Worked example: if the conditions are FollowUpCalibration, InServiceCalibration and
            // one other, the result has 21 items. Six of them are at NeverCalibration (three codes
            // under two conditions) and the other 15 are at JoinCalibration.
            return source;
        }

        /// <summary>
        /// Three checks in this list (appearance, electrode diameter and stability) offer all three
        /// choices, while reading error offers only JoinCalibration. There are 4 × N items in
        /// total.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetSTDSTCCalibrationItems()
        {
            // An empty set of conditions gives an empty collection.
            ObservableCollection<CalibrationItem> source = new ObservableCollection<CalibrationItem>();
            // Each condition adds four items in this order: appearance, electrode diameter,
            // reading error, stability.
            foreach (ServiceConditionType condition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Appearance is matched by the closing filter, so under FollowUpCalibration and
                // InServiceCalibration it starts at NeverCalibration.
                source.Add(item);
                //电极直径
                item = new CalibrationItem()
                {

                    Code = ELECTRODE_DIAMETER,
                    Name = "电极直径",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ELECTRODEDIAMETER",
                    ResourceName = "appbar_dimension_line_width",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Electrode diameter offers all three choices and is the other code the closing
                // filter resets.
                source.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = condition,
                };
                // Reading error is third here and has JoinCalibration as its only choice.
                source.Add(item);
                //稳定性(漂移)
                item = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>(){
                        CalibrationItemConfig.NeverCalibration,
                         CalibrationItemConfig.AlwaysPass,
                         CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = condition,
                };
                // Stability is last in each group and is not matched by the filter, so it stays
                // joined under every condition.
                source.Add(item);

            }

            // The blanket pass sets every item first, and the filtered pass then changes only the
            // matching ones.
            source.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // Only appearance check and electrode diameter are skipped by default, and only for
            // FollowUpCalibration and InServiceCalibration. Stability and reading error stay
            // joined under every condition. This runs after the blanket JoinCalibration pass, so
            // the override wins.
            source.Where(t => (t.Code == APPEARANCE_CHECK || t.Code == ELECTRODE_DIAMETER) && (t.ServiceCondition == ServiceConditionType.FollowUpCalibration || t.ServiceCondition == ServiceConditionType.InServiceCalibration))
                .All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            // Worked example: if the only conditions were FollowUpCalibration and
            // InServiceCalibration, the 8 items would split into 4 at NeverCalibration (appearance
            // and electrode diameter twice each) and 4 at JoinCalibration.
            return source;
        }

        /// <summary>
        /// Digital thermometer list (DigitalThermometerTestData): appearance, the indicator's reading
        /// error, hysteresis and repeatability, the switch's set point deviation, differential gap
        /// and switch repeatability, then the function check and the two insulation checks, one
        /// set per service condition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetDigitalThermometerCalibrationItems()
        {
            // Here the collection is named items, and item is declared once outside the loop. Each
            // assignment below still creates a new object, so items already added are not changed.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            // Holds the most recently built item. It is only read straight after each assignment,
            // when that item is added.
            CalibrationItem item;

            // Each condition adds ten items, so the total is 10 × N; for 3 conditions that is 30,
            // with appearance at indexes 0, 10 and 20.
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
                // Appearance is one of only three checks in this list that offer AlwaysPass.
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
                // Reading error offers JoinCalibration alone, as in every other list here.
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
                // Hysteresis offers NeverCalibration and JoinCalibration but not AlwaysPass.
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
                // Repeatability follows hysteresis and offers the same two choices.
                items.Add(item);

                //设定点偏差
                item = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Set point deviation begins the switch checks and offers NeverCalibration and
                // JoinCalibration.
                items.Add(item);

                //切换差
                item = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Differential gap offers the same two choices.
                items.Add(item);

                //切换重复性
                item = new CalibrationItem()
                {
                    Code = SWITCH_REPEATABILITY_ERROR,
                    Name = "切换重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SWITCHREPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Switch repeatability is the last of the switch checks.
                items.Add(item);

                //功能检查
                item = new CalibrationItem()
                {
                    Code = FUNCTION_CHECK,
                    Name = "功能检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_FUNCTION",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // The function check also offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Insulation resistance offers all three choices, like appearance and insulation
                // strength.
                items.Add(item);

                //绝缘强度
                item = new CalibrationItem()
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = condition
                };
                // Insulation strength is the tenth and last item added for each condition.
                items.Add(item);
            }
            // Enumerable.All is called only to visit every item. The lambda always returns true,
            // so the walk never stops early, and the bool result is discarded.
            items.All(p =>
            {
                // No filtered pass follows, so JoinCalibration is the final default for every item
                // under every condition, even for checks that also offer NeverCalibration.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                // This must stay true. Returning false would make All stop after the first item
                // and leave the rest at their initial SelectedStatus.
                return true;
            });
            // Returns the 10 × N items, grouped by condition in the order the loop visited them.
            return items;
        }
    }
}
