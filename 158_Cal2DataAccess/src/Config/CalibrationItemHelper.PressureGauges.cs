/*
 * Builds the default calibration check lists for several gauge and indicator types. Each public
 * static method creates a fresh ObservableCollection, loops over a service condition set from
 * ServiceConditionType, and adds a fixed, ordered group of CalibrationItem objects for each
 * condition. It then sets every item's SelectedStatus to JoinCalibration and, in some methods,
 * switches chosen (condition, Code) pairs to NeverCalibration. The methods share no mutable state;
 * they read only the Code constants on CalibrationItemHelper and the static members of
 * ServiceConditionType and CalibrationItemConfig. The only call between them is the JJG875-2019
 * method, which returns the JJG875-2005 list.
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
        /// Builds the default check list for digital indicators. Each check is created once for
        /// every service condition that GetServiceConditionType returns, so Code together with
        /// ServiceCondition identifies one item. If that method returns no conditions, the result
        /// is an empty collection.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get_ProDigitalIndicator_CalibrationItems()
        {
            // The collection starts empty and grows only inside the loop. With N service
            // conditions it ends with 8 × N items, for example 24 when three conditions are
            // returned.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            // This one variable is reused for each new check. Each check is added to the
            // collection before the variable is reassigned, so later checks never overwrite
            // earlier ones.
            CalibrationItem item;

            // Every pass adds the same eight checks in the same order, so the list is grouped by
            // service condition and the checks keep a fixed order inside each group.
            foreach (ServiceConditionType item2 in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The appearance check offers all three options: NeverCalibration, AlwaysPass and
                // JoinCalibration. Its Status list is a new collection for each item, so editing
                // one copy's options leaves the copies for other conditions unchanged.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The reading error check's Status list holds only JoinCalibration. It is
                // therefore the one check in this group that offers no way to skip it or pass it
                // without testing, and its default can only ever equal its single option.
                items.Add(item);

                //稳定度误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.STABILITY_ERROR,
                    Name = "稳定度误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILITYERROR",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // STABILITY_ERROR has the full three-option list. Its icon key is the same one
                // INDICATOR_SMOTHNESS uses in the dial gauge lists. ResourceName is never used in
                // this file to tell items apart, so shared icon keys cause no conflict here.
                items.Add(item);

                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // INSULATION_RESISTANCE keeps JoinCalibration under every condition in this
                // method. No override below matches its Code.
                items.Add(item);

                //绝缘强度
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // INSULATION_STRENGTH is created with JoinCalibration available. Its in-service
                // copy is then changed to NeverCalibration by the first override after the loop.
                items.Add(item);

                //连续运行
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.KEEP_WORKING,
                    Name = "连续运行",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_KEEPWORKING",
                    ResourceName = "appbar_social_twitter_retweet",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // KEEP_WORKING has the same three options. Its in-service copy is the second item
                // the overrides after the loop change.
                items.Add(item);

                //设定点偏差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // SET_POINT_DEVIATION offers only NeverCalibration and JoinCalibration, so
                // AlwaysPass is not a valid choice for it.
                items.Add(item);

                //切换差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // DIFFERENTIAL_GAP matches the set point check in both options and icon key.
                // Because these two are added last, every condition group ends with set point
                // deviation followed by differential gap.
                items.Add(item);
            }
            // All is used here only to visit every item. It stops at the first false result, so
            // the lambda must keep returning true, or the remaining items would keep no selected
            // status.
            items.All(p =>
            {
                // JoinCalibration appears in every Status list built above, so this default is
                // always one of the item's allowed options.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                // Changing SelectedStatus during the enumeration is allowed because the collection
                // itself is not modified. Adding or removing items inside this lambda would make
                // the enumerator throw InvalidOperationException.
                return true;
            });
            // This must run after the blanket default above. If the two steps were swapped, the
            // default would overwrite this override. If no item matches, nothing changes.
            items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration
                && t.Code == CalibrationItemHelper.INSULATION_STRENGTH).All(p =>
                {
                    // NeverCalibration is in this check's Status list, so the override stays
                    // within the allowed options. A check whose list lacks it, such as the reading
                    // error check, must not be given this value.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    // Where is lazy, so the filter runs item by item as All pulls from it. Nothing
                    // is filtered before All starts.
                    return true;
                });
            // This works the same way as the insulation strength override above. Only the
            // in-service copy of the continuous-running check starts as never calibrated. Its
            // copies under the other conditions keep JoinCalibration.
            items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration
                && t.Code == CalibrationItemHelper.KEEP_WORKING).All(p =>
                {
                    // KEEP_WORKING lists NeverCalibration among its options, so this value is one
                    // the item allows.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    // If the condition list contains InServiceCalibration more than once, every
                    // matching copy is set, because All visits everything Where yields while the
                    // lambda keeps returning true.
                    return true;
                });
            // Worked example: three conditions that include InServiceCalibration once give 24
            // items. After the overrides, 2 of them hold NeverCalibration (in-service
            // INSULATION_STRENGTH and KEEP_WORKING) and the other 22 hold JoinCalibration.
            return items;
        }

        /// <summary>
        /// Builds the default check list for thermocouple indicators. It has three checks per
        /// service condition, and all of them start as JoinCalibration with no overrides. Even the
        /// insulation strength check stays JoinCalibration for in-service calibration, unlike the
        /// digital indicator.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get_ProTCIndicator_CalibrationItems()
        {
            // A new collection is built on every call. With N conditions it holds 3 × N items,
            // grouped by condition in the order appearance, insulation resistance, insulation
            // strength.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // This uses the same condition source as the digital indicator list, so both lists
            // cover exactly the same set of conditions.
            foreach (ServiceConditionType item2 in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // This is the same appearance check definition used in the other lists. The
                // filters in this file match on the Code constant, not on the display name.
                items.Add(item);

                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Insulation resistance has the full three-option list here, as in the digital
                // indicator list.
                items.Add(item);

                //绝缘强度
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // All three checks in this list accept AlwaysPass. Unlike several digital
                // indicator checks, none of them is limited to being tested or skipped.
                items.Add(item);
            }
            // This visits every item. The lambda must return true, or All would stop early.
            items.All(p =>
            {
                // JoinCalibration is present in all three Status lists, so this default is valid
                // for every item.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                // No override follows, so this assignment sets the final default of every item
                // returned.
                return true;
            });
            // If no conditions are returned, the loop and the All call both do nothing, and an
            // empty collection is returned.
            return items;
        }

        /// <summary>
        /// Builds the default check list for dial pressure gauges. There are seven checks for every
        /// service condition, and all of them start as JoinCalibration.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetDialPressureGaugeCalibrationItems() 
        {
            // With N conditions the result holds 7 × N items, for example 21 for three conditions.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each pass creates new CalibrationItem objects, so the copies for different
            // conditions never share an instance and can be edited independently.
            foreach (ServiceConditionType item2 in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The appearance check is added first. Every list in this file that loops over
                // GetServiceConditionType starts each condition group with it.
                items.Add(item);

                //指针偏转平稳性
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // INDICATOR_SMOTHNESS is used as the constant is named, and it offers all three
                // options.
                items.Add(item);

                //零位误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // ZERO_ERROR offers all three options, unlike the tapped and hysteresis checks
                // that follow.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Reading error again permits only JoinCalibration, as in every list in this file.
                items.Add(item);

                //轻敲位移
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                           CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // TAPPED_CHANGES has no AlwaysPass option, so it can only be tested or skipped.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // HYSTERESIS_ERROR has the same two options as TAPPED_CHANGES.
                items.Add(item);

                //其他项目
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.OTHER_CHECK,
                    Name = "其他项目",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_OTHERS",
                    ResourceName = "appbar_deeplink_round",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // OTHER_CHECK ends each condition group. It is used only in this list and in the
                // electric-contact dial gauge list.
                items.Add(item);
            }
            // This visits every item. The lambda must return true, or All would stop early.
            items.All(p =>
            {
                // No override follows, so every item in this list keeps JoinCalibration, including
                // checks that also allow NeverCalibration.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            return items;

        }

        /// <summary>
        /// This variant of the dial pressure gauge list iterates Get17025ServiceConditionType
        /// instead of GetServiceConditionType. Any override that filters on a specific condition
        /// only matches if that condition is in this set. It keeps just three checks per condition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get17025DialPressureGaugeCalibrationItems()
        {
            // With M conditions from Get17025ServiceConditionType, the result holds 3 × M items.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Because the condition set differs, this list can have a different length than the
            // plain dial gauge list even though they share check codes.
            foreach (ServiceConditionType item2 in ServiceConditionType.Get17025ServiceConditionType())
            {
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // This list has no appearance, smoothness, zero or other check, so reading error
                // opens each condition group.
                items.Add(item);

                //轻敲位移
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                           CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Tapped changes again offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Hysteresis closes each group, so every condition group reads reading error,
                // tapped changes, hysteresis, in that order.
                items.Add(item);
            }
            // This visits every item. The lambda must return true, or All would stop early.
            items.All(p =>
            {
                // All three Status lists contain JoinCalibration, so this default is allowed for
                // each item.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // No condition-specific override is applied here. An item's condition affects only its
            // ServiceCondition value, not its starting status.
            return items;

        }

        /// <summary>
        /// Builds the default check list for electric-contact dial pressure gauges. This is the
        /// dial gauge set plus an electric contact check and the two insulation checks, created for
        /// every service condition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetElectricDialPressureGaugeCalibrationItems()
        {
            // With N conditions the result holds 10 × N items. The ten checks are appearance,
            // smoothness, zero, reading error, tapped changes, hysteresis, electric contact,
            // insulation resistance, insulation strength and other.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each check below is created once per pass. As long as the condition source yields
            // each condition once, the (ServiceCondition, Code) pair identifies a single item,
            // which is what the overrides after the loop rely on.
            foreach (ServiceConditionType item2 in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // This is the same appearance check definition as in the plain dial gauge list.
                items.Add(item);

                //指针偏转平稳性
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The first six checks match the plain dial gauge list in both order and options.
                items.Add(item);

                //零位误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // ZERO_ERROR allows AlwaysPass, unlike the tapped changes, hysteresis and electric
                // contact checks below.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Reading error accepts only JoinCalibration, so the overrides in this method do
                // not match its Code.
                items.Add(item);

                //轻敲位移
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                           CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Tapped changes has two options, the same as in the plain dial gauge list.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Hysteresis also has two options. The checks added after it are the ones the
                // plain dial gauge list lacks.
                items.Add(item);

                //电接点示值
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ELECTIC_CONTACT_READING_ERROR,
                    Name = "电接点误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ELECTRICCONTACTINDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // ELECTIC_CONTACT_READING_ERROR is used as the constant is spelled. It offers only
                // NeverCalibration and JoinCalibration, and it reuses the reading error check's
                // icon key.
                items.Add(item);

                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // INSULATION_RESISTANCE is one of the two codes the in-service override after the
                // loop matches.
                items.Add(item);

                //绝缘强度
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // INSULATION_STRENGTH is matched by both overrides after the loop, once for each
                // of the two conditions they name.
                items.Add(item);

                //其他项目
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.OTHER_CHECK,
                    Name = "其他项目",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_OTHERS",
                    ResourceName = "appbar_deeplink_round",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // OTHER_CHECK is added last, after the insulation checks, so it ends each group as
                // in the plain dial gauge list.
                items.Add(item);
            }
            // This sets the default for every item before the condition-specific overrides below.
            // The lambda must return true, or All would stop early and leave some items unset.
            items.All(p =>
            {
                // JoinCalibration is in all ten Status lists, so this default is valid for every
                // item.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // For in-service calibration, both insulation resistance and insulation strength start
            // as never calibrated. Both checks include NeverCalibration in their Status lists.
            items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration
                && (t.Code == CalibrationItemHelper.INSULATION_RESISTANCE || t.Code == CalibrationItemHelper.INSULATION_STRENGTH)).All(p =>
                {
                    // Worked example: three conditions that include InServiceCalibration and
                    // FollowUpCalibration once each give 30 items. This pass sets 2 of them, the
                    // in-service insulation resistance and insulation strength checks.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
            // For follow-up calibration, only insulation strength is skipped. Insulation
            // resistance keeps JoinCalibration under that condition. This override and the one
            // above act on disjoint items, so their relative order does not matter. Both must come
            // after the blanket default.
            items.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration
                && t.Code == CalibrationItemHelper.INSULATION_STRENGTH).All(p =>
                {
                    // In the same example, this sets one more item. That leaves 3 of the 30 at
                    // NeverCalibration and 27 at JoinCalibration.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
            // The caller gets a new collection on every call. Changing it does not affect later
            // calls.
            return items;
        }

        /// <summary>
        /// Builds the default check list for precise dial pressure gauges (JJG49-2013), one set per
        /// service condition, in the order of JJG49_2013_TestData.TestItemStatusList. The
        /// non-linearity setting is read only for 300-scale gauges; JJG49_2013_TestData forces it
        /// off for the other types.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPreciseDialPressureGaugeCalibrationItems()
        {
            // With N conditions the result holds 7 × N items, for example 21 for three conditions.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each group repeats the first six checks of the plain dial gauge list, without
            // OTHER_CHECK, and adds NON_LINEAR at the end.
            foreach (ServiceConditionType item2 in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The appearance check offers all three options, as in the other dial gauge lists.
                items.Add(item);

                //指针偏转平稳性
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Smoothness offers all three options.
                items.Add(item);

                //零位误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Zero error offers all three options.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Reading error offers only JoinCalibration.
                items.Add(item);

                //轻敲位移
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Tapped changes offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Hysteresis offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //非线性
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.NON_LINEAR,
                    Name = "非线性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_NONLINEAR",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // NON_LINEAR offers only NeverCalibration and JoinCalibration, and it reuses the
                // tapped changes check's icon key.
                items.Add(item);
            }
            // Every item starts as JoinCalibration, and no override follows, so NON_LINEAR is
            // selected under every condition as well. The lambda must return true for All to reach
            // every item.
            items.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // If the condition source is empty, this returns an empty collection.
            return items;
        }

        /// <summary>
        /// Builds the default check list for digital pressure gauges verified after JJG875-2005,
        /// one set per service condition, in the order of JJG875_2005_TestData.TestItemStatusList.
        /// A first calibration starts without the stability check (JJG875_2005_TestData then
        /// takes the first-calibration stability note).
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetJJG875_2005DigitalPressureGaugeCalibrationItems()
        {
            // With N conditions the result holds 7 × N items. The order is appearance, insulation
            // resistance, zero shift, stability, static pressure zero, reading error, hysteresis.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each pass adds the seven checks for one condition. The FirstCalibration override
            // after the loop depends on that condition appearing in this set.
            foreach (ServiceConditionType item2 in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The appearance check offers all three options.
                items.Add(item);

                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Insulation resistance offers all three options and is not overridden in this
                // list.
                items.Add(item);

                //零点漂移
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_SHIFT,
                    Name = "零点漂移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROSHIFT",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // ZERO_SHIFT offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //稳定性
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // STABILITY_CHECK is a different constant from the STABILITY_ERROR used in the
                // digital indicator list. It is the code the FirstCalibration override matches.
                items.Add(item);

                //静态零位误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.STATIC_PRESSURE_ZERO,
                    Name = "静态零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSUREZERO",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // STATIC_PRESSURE_ZERO offers two options and reuses the zero-shift check's icon
                // key.
                items.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Reading error offers only JoinCalibration, as everywhere in this file.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Hysteresis ends each group.
                items.Add(item);
            }
            // JoinCalibration is in all seven Status lists, so this default fits every item.
            items.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // Worked example: three conditions that include FirstCalibration once give 21 items,
            // and this changes only 1 of them. STABILITY_CHECK lists NeverCalibration, so the new
            // value is allowed. The stability copies for other conditions stay at JoinCalibration.
            items.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration
                && t.Code == CalibrationItemHelper.STABILITY_CHECK).All(p =>
                {
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    // If FirstCalibration is not in the condition list, Where yields nothing and
                    // no item changes.
                    return true;
                });
            return items;
        }

        /// <summary>
        /// JJG875-2019 digital pressure gauges: JJG875_2019_TestData reads the same items as
        /// JJG875_2005_TestData, so the list is the JJG875-2005 one.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetJJG875_2019DigitalPressureGaugeCalibrationItems()
        {
            // Each call builds a new collection through the JJG875-2005 method, so the two methods
            // never return the same instance. Changes to one result do not appear in the other.
            return GetJJG875_2005DigitalPressureGaugeCalibrationItems();
        }

        /// <summary>
        /// ISO17025 list for electric-contact dial pressure gauges: the ISO17025 dial gauge checks
        /// plus the electric contact check (ISO17025_DialPressureGauge_TestData sets both contact
        /// results from that one entry), over Get17025ServiceConditionType.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get17025ElectricDialPressureGaugeCalibrationItems()
        {
            // With M conditions from Get17025ServiceConditionType, the result holds 4 × M items.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // This loops over the 17025 condition set, so it covers the same conditions as the
            // other 17025 lists.
            foreach (ServiceConditionType item2 in ServiceConditionType.Get17025ServiceConditionType())
            {
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Reading error opens each group and offers only JoinCalibration.
                items.Add(item);

                //轻敲位移
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Tapped changes offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Hysteresis offers only NeverCalibration and JoinCalibration.
                items.Add(item);

                //电接点示值
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ELECTIC_CONTACT_READING_ERROR,
                    Name = "电接点误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ELECTRICCONTACTINDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // The electric contact check is added last in each group, after the three checks
                // shared with the 17025 dial gauge list.
                items.Add(item);
            }
            // All four Status lists contain JoinCalibration, and no override follows, so every
            // item returned starts as JoinCalibration.
            items.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            return items;
        }

        /// <summary>
        /// ISO17025 list for digital pressure gauges over Get17025ServiceConditionType: the two
        /// items ISO17025_DigitalPressureGauge_TestData reads from the settings, reading error and
        /// hysteresis (its atmospheric item follows the barometer, not a setting).
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get17025DigitalPressureGaugeCalibrationItems()
        {
            // With M conditions the result holds 2 × M items, for example 4 for two conditions.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            // Each pass adds reading error and then hysteresis for one condition from the 17025
            // set.
            foreach (ServiceConditionType item2 in ServiceConditionType.Get17025ServiceConditionType())
            {
                //示值误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Reading error offers only JoinCalibration.
                items.Add(item);

                //回程误差
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = item2
                };
                // Hysteresis offers NeverCalibration and JoinCalibration, so it is the only item
                // in this list with a choice.
                items.Add(item);
            }
            // This sets the default for every item, and no override follows. The lambda must
            // return true for All to visit them all.
            items.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // If the 17025 condition set is empty, this returns an empty collection.
            return items;
        }
    }
}
