/*
 * Builds spreadsheet cell entries by following a template's property path through an object graph
 * with reflection. Each call reads one public property. At the last path segment it formats the
 * value and appends it to profile.Data. On a longer path it dispatches on the property's exact
 * declared type. Known ObservableCollection types recurse once per item, each with a cell shifted
 * by list position or by CycleIndex, SequenceNumber and profile.CycleIncrement. Any other type
 * recurses once with the same cell. Several stability lists are first gated on their test item
 * being selected, and errors inside the path walk are logged without rethrowing.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Microsoft.Win32;

namespace Cal2.Wpf.Business
{
    public partial class CertificateFileHelper
    {
        /// <summary>
        /// Resolves the dotted path key against obj and adds the resulting cell values to
        /// profile.Data. npoiValue gives the anchor cell, and list properties spread items from
        /// that anchor. Each recursion strips the first path segment. If a property is missing or
        /// its value is null, the method returns quietly and writes nothing.
        /// </summary>
        private void ReflectioinValueFromObject(object obj, string key, NPOIValue npoiValue, CertificateExportProfile profile)
        {
            // GetType reads the runtime type, so a property declared as a base type or as object
            // still exposes the members of the actual instance on the next level. The lookup that
            // follows is case sensitive and finds public properties only, so a template segment
            // must match a property name exactly. A null obj throws here. In the outermost call
            // that escapes this method, while in a nested call it lands in the caller's catch.
            var type = obj.GetType();

            // 处理多级属性名。
            var splitKey = key.Split('.');

            // 获取属性。
            var pi = type.GetProperty(splitKey[0]);
            // An unknown segment in the path skips this key instead of failing the whole export.
            if (pi == null) return;

            // 获取属性值。
            var value = pi.GetValue(obj, null);
            // A Nullable property with no value boxes to null and stops here. One with a value
            // boxes to the plain value, so a nullable double or DateTime still gets the scalar
            // formatting at the end.
            if (value == null) return;

            // 处理属性名。
            if (splitKey.Length > 1)
            {
                // If anything throws while walking the path, the error is logged and nothing
                // more is written for this key.
                try
                {
                    // 循环所有器具。
                    if (pi.PropertyType == typeof(ObservableCollection<LabDevice>))
                    {
                        // The branches compare the declared property type exactly. A property
                        // typed as a subclass or an interface of these collections matches none of
                        // them and goes to the generic branch at the end. Once the type has
                        // matched and value is not null, this cast always yields a list.
                        var list = value as ObservableCollection<LabDevice>;
                        // Lab devices spread across columns, one per item, starting at the anchor
                        // column.
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Only the coordinates of this NPOIValue matter, and its null value is
                            // never added. Entries reach profile.Data only from the scalar write
                            // at the end or from the double-list branch. With anchor column 4 and
                            // three devices, the items are resolved at columns 4, 5 and 6 of the
                            // anchor row.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null);
                            // The rest of the path, after the first dot, is resolved on each list
                            // item.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        // Returning here stops control from falling through to the generic branch
                        // at the end. That branch would resolve the remaining path on the
                        // collection object itself. An empty list loops zero times and adds
                        // nothing.
                        return;
                    }

                    // 循环所有器具。
                    if (pi.PropertyType == typeof(ObservableCollection<MeasurementStandardInfo>))
                    {
                        var list = value as ObservableCollection<MeasurementStandardInfo>;
                        // Measurement standards use the same layout as lab devices, one column per
                        // item starting at the anchor column on the anchor row.
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null);
                            // With a key of A.B.C, each item is resolved with B.C, which the
                            // nested call splits again and shortens to C on the level below.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }
                        return;
                    }

                    // 循环所有器具。
                    if (pi.PropertyType == typeof(ObservableCollection<SerializableIndustryNorm>))
                    {
                        var list = value as ObservableCollection<SerializableIndustryNorm>;
                        // Industry norms also spread to the right, so the third norm lands two
                        // columns right of the anchor.
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null);
                            // If resolving one item throws, the catch below ends the whole loop.
                            // Earlier items keep their entries and later items get none.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    // The branches from here through the round-trip IP converter list place items
                    // in row blocks per cycle. They differ only in how CycleIndex becomes a block
                    // number.
                    if (pi.PropertyType == typeof(ObservableCollection<DialPressureGaugeSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<DialPressureGaugeSetPointFinalResult>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Cycles above 2 shift down one extra block, so a blank block is left
                            // after cycle 2. With CycleIncrement 10, CycleIndex 3 and
                            // SequenceNumber 1, rowIndex is 4 and the row is Row + 40. CycleIndex
                            // 2 gives Row + 20.
                            var rowIndex = list[i].CycleIndex > 2 ? list[i].CycleIndex + 1 : list[i].CycleIndex;
                            // Each cycle takes a block of CycleIncrement rows starting at block
                            // CycleIndex, and SequenceNumber counts from 1 inside the block. A
                            // list item with CycleIndex 0 or SequenceNumber 0 lands at or above
                            // the anchor row.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * rowIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            // Two items with the same CycleIndex and SequenceNumber map to the
                            // same cell, and both entries are appended in list order.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripDialPressureGaugeSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripDialPressureGaugeSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // This uses the same skip after cycle 2 as the dial gauge final
                            // results, so the round-trip rows line up with that layout.
                            var rowIndex = list[i].CycleIndex > 2 ? list[i].CycleIndex + 1 : list[i].CycleIndex;
                            // With CycleIncrement 10, CycleIndex 1 and SequenceNumber 2, rowIndex
                            // stays 1 and the row is Row + 11. Cycle 1 therefore already sits one
                            // block below the anchor.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * rowIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // CycleIndex 0 keeps rowIndex 0, so with SequenceNumber 5 the row is
                            // Row + 4, inside the first block.
                            var rowIndex = list[i].CycleIndex > 2 ? list[i].CycleIndex + 1 : list[i].CycleIndex;
                            // The row depends only on CycleIndex and SequenceNumber, not on list
                            // position, so reordering the list does not move any item.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * rowIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripPressureTransmitterSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripPressureTransmitterSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // CycleIndex 4 gives rowIndex 5. With CycleIncrement 12 and
                            // SequenceNumber 1 the row is Row + 60, the start of the sixth block.
                            var rowIndex = list[i].CycleIndex > 2 ? list[i].CycleIndex + 1 : list[i].CycleIndex;
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * rowIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            // The column never changes in these cycle layouts, so every item of
                            // one key writes in the anchor column.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripPressureSwitchSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripPressureSwitchSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Only CycleIndex values of 3 and above move. Values 0, 1 and 2 map to
                            // blocks 0, 1 and 2 unchanged.
                            var rowIndex = list[i].CycleIndex > 2 ? list[i].CycleIndex + 1 : list[i].CycleIndex;
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * rowIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PressureSensorSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<PressureSensorSetPointFinalResult>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Here CycleIndex is used as is, with no skip after cycle 2. With
                            // CycleIncrement 8, CycleIndex 1 and SequenceNumber 3, the row is Row
                            // + 10.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            // Without the skip, CycleIndex 3 here lands in block 3, which is the
                            // block the dial gauge layout above leaves empty.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripPressureSensorSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripPressureSensorSetPointData>;
                        // Round-trip sensor data uses the same formula as the sensor final results
                        // above. Equal CycleIndex and SequenceNumber values give the same offset
                        // from each list's own anchor.
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PressureControllerSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<PressureControllerSetPointFinalResult>;
                        // With CycleIncrement 6, CycleIndex 0 and SequenceNumber 1, the item lands
                        // on the anchor row itself.
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripPressureControllerStabilitySetPointData>))
                    {
                        // Items are placed by SequenceNumber only, as for the other single-pass
                        // test items below.
                        var list = value as ObservableCollection<RoundTripPressureControllerStabilitySetPointData>;

                        // 如果压力稳定度能力没选中，那么不显示。
                        if (list != null && list.Count > 0)
                        {
                            // Only the first item is checked for whether the test was selected,
                            // and the whole list is skipped or written on that basis. If TestData
                            // is not JJG1107_2015_TestData, the list is written without any check.
                            var set = list[0];
                            // If the first item is null the gate is skipped and the loop passes
                            // that null item on. Its GetType call then throws, and the catch logs
                            // it, so this key writes nothing.
                            if (set != null)
                            {
                                var testData = list[0].TestData as JJG1107_2015_TestData;
                                // This reads TestItemOfStability without a null check. If it
                                // throws, the catch below logs the error and the key is skipped.
                                if (testData != null && testData.TestItemOfStability.IsCalibrationStatus == false)
                                {
                                    // Returning here adds no entries for any of the stability
                                    // points, not just the first one.
                                    return;
                                }
                            }
                        }


                        // An empty list skips both the gate and this loop, and adds nothing.
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Stability points ignore the cycle and take one row per
                            // SequenceNumber from the anchor row.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PCControlStabilitySetPointFinalResult>))
                    {
                        // Control stability is gated in the same way, but on
                        // TestItemOfControlStability of the first item's test data.
                        var list = value as ObservableCollection<PCControlStabilitySetPointFinalResult>;

                        // 如果压力控制器稳定性选项没选中的话，那么不输出。
                        if (list != null && list.Count > 0)
                        {
                            var set = list[0];
                            if (set != null)
                            {
                                var testData = list[0].TestData as JJG1107_2015_TestData;
                                if (testData != null && testData.TestItemOfControlStability.IsCalibrationStatus == false)
                                {
                                    return;
                                }
                            }
                        }


                        for (var i = 0; i < list.Count; i++)
                        {
                            // Control stability uses a CycleIndex block counted from 0, unlike the
                            // stability points above, which use sequence only.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            // With CycleIncrement 5, CycleIndex 2 and SequenceNumber 3, the row is
                            // Row + 12.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripPCOverUnderShootSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripPCOverUnderShootSetPointData>;

                        // 如果压力控制器超调量选项没选中的话，那么不输出。
                        if (list != null && list.Count > 0)
                        {
                            var set = list[0];
                            if (set != null)
                            {
                                var testData = list[0].TestData as JJG1107_2015_TestData;
                                // This gate reads TestItemOfOverUnderShoot. As in the other gates,
                                // any value other than false lets every item through, and so does
                                // test data of another type.
                                if (testData != null && testData.TestItemOfOverUnderShoot.IsCalibrationStatus == false)
                                {
                                    return;
                                }
                            }
                        }

                        for (var i = 0; i < list.Count; i++)
                        {
                            // Overshoot and undershoot points take one row per SequenceNumber,
                            // with no cycle offset.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PCStableDurationTimeSetPointData>))
                    {
                        var list = value as ObservableCollection<PCStableDurationTimeSetPointData>;

                        if (list != null && list.Count > 0)
                        {
                            var set = list[0];
                            if (set != null)
                            {
                                // The stable duration section is skipped when its test item is not
                                // selected, using the same first-item check as above.
                                var testData = list[0].TestData as JJG1107_2015_TestData;
                                if (testData != null && testData.TestItemOfStableDurationTime.IsCalibrationStatus == false)
                                {
                                    return;
                                }
                            }
                        }

                        for (var i = 0; i < list.Count; i++)
                        {
                            // SequenceNumber 1 lands on the anchor row and SequenceNumber 4 three
                            // rows below it. CycleIndex has no effect, so items of different
                            // cycles with equal sequence numbers share a cell.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PCControlResponseTimeSetPointData>))
                    {
                        var list = value as ObservableCollection<PCControlResponseTimeSetPointData>;


                        if (list != null && list.Count > 0)
                        {
                            var set = list[0];
                            if (set != null)
                            {
                                // The response time section is skipped when its test item is not
                                // selected, using the same first-item check as above.
                                var testData = list[0].TestData as JJG1107_2015_TestData;
                                // This gate reads TestItemOfControlResponseTime, and once it
                                // passes every item is written, not only those of the first cycle.
                                if (testData != null && testData.TestItemOfControlResponseTime.IsCalibrationStatus == false)
                                {
                                    return;
                                }
                            }
                        }

                        for (var i = 0; i < list.Count; i++)
                        {
                            // Response time points take the same one-row-per-sequence layout as
                            // the stable duration points above.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<SphygmomanometerSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<SphygmomanometerSetPointFinalResult>;
                        // Sphygmomanometer results count cycles from 0 with no skipped block. With
                        // CycleIncrement 7, CycleIndex 1 and SequenceNumber 1 they land on Row +
                        // 7.
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripSphygmanometerSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripSphygmanometerSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Round-trip sphygmomanometer data uses the same formula, so it fills
                            // the same grid of rows from its own anchor.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PressureRegulatorSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<PressureRegulatorSetPointFinalResult>;
                        // For pressure regulator results with CycleIncrement 4, CycleIndex 3 and
                        // SequenceNumber 2, the row is Row + 13.
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripPressureRegulatorSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripPressureRegulatorSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Locomotive gauge results count cycles from 0. With CycleIncrement 9,
                            // CycleIndex 2 and SequenceNumber 1 they land on Row + 18.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripLocomotivePressureGaugeSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<RoundTripIPConvertersSetPointData>))
                    {
                        var list = value as ObservableCollection<RoundTripIPConvertersSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Round-trip IP converter data counts cycles from 0, while the IP
                            // converter set point data further down counts from 1. The same
                            // CycleIndex therefore lands one block lower here.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * list[i].CycleIndex + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList, profile);
                        }

                        return;
                    }

                    // 循环所有计量点数据。
                    if (pi.PropertyType == typeof(ObservableCollection<CalibrationPointInfo>))
                    {
                        var list = value as ObservableCollection<CalibrationPointInfo>;
                        // Calibration points are placed by list position. With anchor row 12 and
                        // five points, rows 12 to 16 are filled in list order.
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Calibration points go down one row per list position, whatever their
                            // cycle or sequence fields hold.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null);
                            // The nested call gets a row already shifted by i. If the remaining
                            // path reaches another listed collection, that collection's own offset
                            // is added on top of this one.
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<ElectricContactPressureGaugeSetPointData>))
                    {
                        var list = value as ObservableCollection<ElectricContactPressureGaugeSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Electric contact gauge data also uses list position, so reordering
                            // the collection moves its rows even when the items' fields stay the
                            // same.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<SetPointFinalResult>))
                    {
                        // This matches only a property declared exactly as a collection of
                        // SetPointFinalResult. A collection of a derived type has a different
                        // declared type and goes to its own branch or to the generic one.
                        var list = value as ObservableCollection<SetPointFinalResult>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PressureSwitchSetPointFinalResult>))
                    {
                        var list = value as ObservableCollection<PressureSwitchSetPointFinalResult>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Pressure switch final results fill rows by position. The ISO17025
                            // switch data further down instead uses its cycle and sequence fields.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    // A list of doubles is written directly across columns, and only this branch
                    // writes without recursing. NaN is not blanked here, unlike the scalar case
                    // below.
                    if (pi.PropertyType == typeof(ObservableCollection<double>))
                    {
                        // This branch runs only when the key has a further segment after the
                        // property name. A key that ends at the list goes to the scalar write
                        // instead. The text after the first dot is never used here.
                        var list = value as ObservableCollection<double>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // With anchor column 2 and values 1.5, 2 and 3.25, cells 2, 3 and 4 of
                            // the anchor row get each value's default string in the current
                            // culture.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, list[i].ToString());
                            // This adds only non-empty strings, so an empty value never overwrites
                            // a template cell.
                            if (!string.IsNullOrEmpty(numberList.Value.ToString())) profile.Data.Add(numberList);
                        }

                        return;
                    }


                    if (pi.PropertyType == typeof(ObservableCollection<DialPressureGaugeSetPointData>))
                    {
                        // Dial gauge set point data counts cycles from 1, so its first cycle
                        // starts on the anchor row. The dial gauge final results above start one
                        // block lower for cycle 1.
                        var list = value as ObservableCollection<DialPressureGaugeSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Here CycleIndex counts from 1, so cycle 1 starts at the anchor row
                            // itself. With CycleIncrement 6, CycleIndex 2 and SequenceNumber 4,
                            // the row is Row + 9.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (list[i].CycleIndex - 1) + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<DigitalPressureGaugeSetPointData>))
                    {
                        var list = value as ObservableCollection<DigitalPressureGaugeSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // CycleIndex 0 here gives block -1, so the row falls CycleIncrement
                            // rows above where cycle 1 starts.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (list[i].CycleIndex - 1) + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<PressureTransmitterSetPointData>))
                    {
                        var list = value as ObservableCollection<PressureTransmitterSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // With CycleIncrement 8, CycleIndex 3 and SequenceNumber 2, the row is
                            // Row + 17.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (list[i].CycleIndex - 1) + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<ISO17025_PressureSwitchSetPointData>))
                    {
                        // With CycleIncrement 3, SequenceNumber 1 covers rows Row to Row + 2 for
                        // cycles 1 to 3. SequenceNumber 2 then starts at Row + 3.
                        var list = value as ObservableCollection<ISO17025_PressureSwitchSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // Cycle and sequence swap roles here. Each set point takes a block of
                            // CycleIncrement rows and the cycles run down inside it. With
                            // CycleIncrement 3, SequenceNumber 2 and CycleIndex 3, the row is Row
                            // + 5.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (list[i].SequenceNumber - 1) + list[i].CycleIndex - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    if (pi.PropertyType == typeof(ObservableCollection<IPConvertersSetPointData>))
                    {
                        var list = value as ObservableCollection<IPConvertersSetPointData>;
                        for (var i = 0; i < list.Count; i++)
                        {
                            // With CycleIncrement 5, CycleIndex 1 and SequenceNumber 3, the row is
                            // Row + 2, inside the first block.
                            var numberList = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (list[i].CycleIndex - 1) + list[i].SequenceNumber - 1, npoiValue.Column, null);
                            ReflectioinValueFromObject(list[i], key.Substring(key.IndexOf('.') + 1), numberList,
                                profile);
                        }

                        return;
                    }

                    // Any other property type is treated as a single nested object, and the same
                    // anchor cell is passed on unchanged. A collection type not listed above also
                    // ends up here, and the next segment is then looked up on the collection
                    // itself.
                    ReflectioinValueFromObject(value, key.Substring(key.IndexOf('.') + 1), npoiValue, profile);
                    // Returning after the nested call means a key with more segments never reaches
                    // the scalar write below, so only the last segment of a path is written. If A
                    // holds a DateTime, A.Year resolves Year on it and writes the year as a plain
                    // number, without the date formatting.
                    return;
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so this method returns normally
                    // and entries added before the failure stay in profile.Data. This catch also
                    // gets failures that nested calls hit before their own try, such as a null
                    // list item or a getter that throws.
                    Cal2Logger.Instance.Exception(ex);
                    return;
                }
            }

            // Dates are written in the short date format of the current culture.
            if (value.GetType() == typeof(DateTime)) value = ((DateTime)value).ToShortDateString();
            // NaN becomes an empty string, so the check below leaves that cell alone. Any other
            // double uses the default ToString of the current culture.
            if (value.GetType() == typeof(double)) value = double.IsNaN((double)value) ? "" : value.ToString();
            // This is the only place a scalar is added. An empty string result leaves the template
            // cell unchanged.
            if (!string.IsNullOrEmpty(value.ToString())) profile.Data.Add(new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column, value.ToString()));
        }
    }
}
