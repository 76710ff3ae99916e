/*
 * Turns a dotted property path from a certificate export profile into spreadsheet cells by walking
 * the object graph with reflection, one path segment per recursive call. ReflectionValueList in
 * the other part of this class resolves the first segment on the root object and hands each deeper
 * path here, together with the profile's mapping entry, which gives sheet, row and column. Each
 * call either descends into a plain property, spreads a known collection into one call per element
 * at an offset row or column, or, at the last segment, appends one NPOIValue to profile.Data. The
 * profile's CycleIncrement sets how many rows a measurement cycle takes up. The "_index_Ns"
 * markers appended to Description are what ParseSetPointData searches for when it groups entries.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Cal2.DataAccess.DataClass
{
    public partial class CertificateDAO
    {
        /// <summary>
        /// Resolves a dotted property path against obj and adds the values it finds to profile.Data
        /// as cells. Only the first segment is read here. The rest of the path is passed on to the
        /// value found, so "A.B.C" reads A on obj, then B on that value, then C. If the path goes
        /// through one of the listed collections, a single template cell becomes one cell per
        /// element, spread over rows or columns.
        /// </summary>
        private static void ReflectioinValueFromObject(object obj, string key, NPOIValue npoiValue, CertificateExportProfile profile)
        {
            // obj must not be null. If a null collection element gets here, GetType throws before
            // this call's own try is entered, so the calling level's catch logs it and skips the
            // rest of that list.
            Type type = obj.GetType();
            // key is the path relative to obj, with the segments resolved higher up already
            // removed. A mapped path "Record.Points.Value" reaches the Record object as
            // "Points.Value" and each point as "Value".
            string[] keys = key.Split('.');

            // GetProperty matches public properties only, and the name must match exactly, case
            // included. If a template path names a property that does not exist, this returns
            // without writing, so the template cell keeps whatever text it already had.
            PropertyInfo p = type.GetProperty(keys[0]);

            // Under a collection this runs once per element, so a segment name that matches no
            // property writes no cell for any element and raises no error.
            if (p == null) 
                return;

            // GetValue runs the property getter. If the getter throws, the exception is not inside
            // this call's try; it goes to the enclosing level's catch or, at the top level, to the
            // caller.
            object value = p.GetValue(obj, null);

            if (value == null)
            {
                // An empty cell is written only when the null property is the last segment of the
                // path. If a property in the middle of the path is null, nothing is written, and
                // the template cell is left as it was.
                if (!key.Contains('.'))
                    profile.Data.Add(new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column, "", npoiValue.RoundDigits, npoiValue.Description));
            }
            else
            {
                // More than one segment means this property is only a step on the way, so the
                // branches below decide how to descend. A single segment goes on to the leaf code
                // after this block.
                if (keys.Length > 1)
                {
                    // Exceptions that escape a recursive call, for example from its GetType or a
                    // getter, are caught here. Cells already added for earlier elements stay in
                    // profile.Data, and the remaining elements of that list are not processed.
                    try
                    {
                        // Each branch compares the declared property type exactly. A property
                        // declared as a List, a base type or a subclass matches no branch and
                        // falls through to the plain descent at the end.
                        if (p.PropertyType == typeof(ObservableCollection<LabDevice>))
                        {
                            // The declared type matched exactly and value is not null, so the as
                            // cast yields the collection. The same holds for every branch below.
                            ObservableCollection<LabDevice> tabsource = value as ObservableCollection<LabDevice>;

                            // An empty collection runs no iteration and writes nothing, so the
                            // template cell keeps its text. With three devices and template Column
                            // 5, cells go to columns 5, 6 and 7.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Lab devices go across columns: element i goes to Column + i on
                                // the template row. The "_index_i" suffix on Description tells the
                                // per-element cells apart.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                // Taking the text after the first dot drops this collection's own
                                // segment, so a key "Items.Name" continues as "Name" on each
                                // element. Each element gets its own NPOIValue, so offsets never
                                // carry over from one element to the next.
                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }
                        else if (p.PropertyType == typeof(ObservableCollection<MeasurementStandardInfo>))
                        {
                            ObservableCollection<MeasurementStandardInfo> tabsource = value as ObservableCollection<MeasurementStandardInfo>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Measurement standards are laid across columns like lab devices,
                                // with the same zero-based "_index_i" marker taken from the list
                                // position.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }
                        else if (p.PropertyType == typeof(ObservableCollection<SerializableIndustryNorm>))
                        {
                            ObservableCollection<SerializableIndustryNorm> tabsource = value as ObservableCollection<SerializableIndustryNorm>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Industry norms use the same layout: the second norm goes to
                                // Column + 1 with the marker "_index_1s".
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripDialPressureGaugeSetPointData>))
                        {
                            // Round-trip lists are placed by each element's own CycleIndex and
                            // SequenceNumber, not by list position. Reordering the collection does
                            // not move cells, and two elements with the same pair write to the
                            // same cell.
                            ObservableCollection<RoundTripDialPressureGaugeSetPointData> tabsource = value as ObservableCollection<RoundTripDialPressureGaugeSetPointData>;

                            // The Description marker uses SequenceNumber - 1, so SequenceNumber 3
                            // in cycle 1 gives "_index_2s_cycle_1s". A search for "index_2s", as
                            // ParseSetPointData does, therefore matches that point in every cycle.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // The row is Row + CycleIncrement * CycleIndex + SequenceNumber -
                                // 1. With CycleIncrement 10, CycleIndex 1 and SequenceNumber 3,
                                // the cell lands on Row + 12. Here a CycleIndex of 0 stays on the
                                // template row, and SequenceNumber is taken to start at 1.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>))
                        {
                            // When the profile file has no CycleIncrement element,
                            // LoadExportProfile leaves it at 0. Every cycle of a point then lands
                            // on the same row, and the later element in list order comes later in
                            // profile.Data.
                            ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> tabsource = value as ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripPressureTransmitterSetPointData>))
                        {
                            // Transmitter round-trip data uses the identical row formula and both
                            // markers. For example, CycleIncrement 5, CycleIndex 2 and
                            // SequenceNumber 1 give Row + 10.
                            ObservableCollection<RoundTripPressureTransmitterSetPointData> tabsource = value as ObservableCollection<RoundTripPressureTransmitterSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripPressureSwitchSetPointData>))
                        {
                            // Switch round-trip data follows the same rule: SequenceNumber 4 in
                            // cycle 0 goes to Row + 3 with "_index_3s_cycle_0s".
                            ObservableCollection<RoundTripPressureSwitchSetPointData> tabsource = value as ObservableCollection<RoundTripPressureSwitchSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PressureSensorSetPointFinalResult>))
                        {
                            // Pressure sensor final results leave out the cycle marker, so cells
                            // from different cycles that share a SequenceNumber also share a
                            // Description.
                            ObservableCollection<PressureSensorSetPointFinalResult> tabsource = value as ObservableCollection<PressureSensorSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Same row formula as the round-trip lists, but the Description
                                // carries no "_cycle_" suffix.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PressureControllerSetPointFinalResult>))
                        {
                            // Controller final results follow the sensor layout. CycleIncrement 6,
                            // CycleIndex 2 and SequenceNumber 1 give Row + 12 with the marker
                            // "_index_0s".
                            ObservableCollection<PressureControllerSetPointFinalResult> tabsource = value as ObservableCollection<PressureControllerSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripPressureControllerStabilitySetPointData>))
                        {
                            ObservableCollection<RoundTripPressureControllerStabilitySetPointData> tabsource = value as ObservableCollection<RoundTripPressureControllerStabilitySetPointData>;
                            // If the stability item was not run, this returns before the loop, so
                            // no cell at all is written for this list. Only the first element's
                            // TestData is checked, on the assumption that all elements share one
                            // TestData. When TestData is not JJG1107_2015_TestData, the check is
                            // skipped and every element is written.
                            if (tabsource != null && tabsource.Count > 0)
                            {
                                // Only element 0 is inspected. Its TestData decides for the whole
                                // list.
                                RoundTripPressureControllerStabilitySetPointData temp = tabsource[0];
                                // A null first element skips the check. The loop below then passes
                                // that null to the recursive call, whose GetType throws, and this
                                // level's catch logs it, so nothing is written for the list.
                                if (temp != null)
                                {
                                    // The as cast gives null for any other TestData type, and that
                                    // null is what lets such lists through without the check.
                                    JJG1107_2015_TestData data = temp.TestData as JJG1107_2015_TestData;
                                    if (data != null && data.TestItemOfStability.IsCalibrationStatus == false)
                                    {
                                        // This return leaves the whole method, not just the
                                        // branch. Nothing has been added for this key yet, so the
                                        // template cells for the item stay as they are.
                                        return;
                                    }
                                }
                            }
                            // An empty collection skips the check above and writes nothing here
                            // either.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Stability points have no cycle offset. Each point goes to Row +
                                // SequenceNumber - 1, so SequenceNumber 1 is the template row.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PCControlStabilitySetPointFinalResult>))
                        {
                            ObservableCollection<PCControlStabilitySetPointFinalResult> tabsource = value as ObservableCollection<PCControlStabilitySetPointFinalResult>;
                            if (tabsource != null && tabsource.Count > 0)
                            {
                                PCControlStabilitySetPointFinalResult temp = tabsource[0];
                                if (temp != null)
                                {
                                    JJG1107_2015_TestData data = temp.TestData as JJG1107_2015_TestData;
                                    // Control stability uses the same skip rule as stability,
                                    // keyed on TestItemOfControlStability. Its rows, unlike the
                                    // other JJG1107 items, also add the CycleIncrement *
                                    // CycleIndex offset.
                                    if (data != null && data.TestItemOfControlStability.IsCalibrationStatus == false)
                                    {
                                        return;
                                    }
                                }
                            }
                            // With CycleIncrement 5, CycleIndex 1 and SequenceNumber 2, a control
                            // stability point goes to Row + 6.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripPCOverUnderShootSetPointData>))
                        {
                            ObservableCollection<RoundTripPCOverUnderShootSetPointData> tabsource = value as ObservableCollection<RoundTripPCOverUnderShootSetPointData>;
                            if (tabsource != null && tabsource.Count > 0)
                            {
                                RoundTripPCOverUnderShootSetPointData temp = tabsource[0];
                                if (temp != null)
                                {
                                    JJG1107_2015_TestData data = temp.TestData as JJG1107_2015_TestData;
                                    // The over/undershoot, stable duration and control response
                                    // time lists are skipped as a whole when their own test item
                                    // was not run. Each one checks its own TestItemOf... flag, not
                                    // a shared one.
                                    if (data != null && data.TestItemOfOverUnderShoot.IsCalibrationStatus == false)
                                    {
                                        return;
                                    }
                                }
                            }
                            // Over/undershoot points are placed by SequenceNumber alone, so
                            // SequenceNumber 4 goes to Row + 3 whatever its cycle.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }


                        else if (p.PropertyType == typeof(ObservableCollection<PCStableDurationTimeSetPointData>))
                        {
                            ObservableCollection<PCStableDurationTimeSetPointData> tabsource = value as ObservableCollection<PCStableDurationTimeSetPointData>;
                            if (tabsource != null && tabsource.Count > 0)
                            {
                                PCStableDurationTimeSetPointData temp = tabsource[0];
                                if (temp != null)
                                {
                                    JJG1107_2015_TestData data = temp.TestData as JJG1107_2015_TestData;
                                    if (data != null && data.TestItemOfStableDurationTime.IsCalibrationStatus == false)
                                    {
                                        return;
                                    }
                                }
                            }
                            // Stable duration points use the same placement: SequenceNumber 1
                            // stays on the template row with the marker "_index_0s".
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PCControlResponseTimeSetPointData>))
                        {
                            ObservableCollection<PCControlResponseTimeSetPointData> tabsource = value as ObservableCollection<PCControlResponseTimeSetPointData>;
                            if (tabsource != null && tabsource.Count > 0)
                            {
                                PCControlResponseTimeSetPointData temp = tabsource[0];
                                if (temp != null)
                                {
                                    JJG1107_2015_TestData data = temp.TestData as JJG1107_2015_TestData;
                                    if (data != null && data.TestItemOfControlResponseTime.IsCalibrationStatus == false)
                                    {
                                        return;
                                    }
                                }
                            }
                            // Control response time points are placed the same way, so elements
                            // that share a SequenceNumber overwrite one another's cell.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<SphygmomanometerSetPointFinalResult>))
                        {
                            // Sphygmomanometer final results use the round-trip layout, with both
                            // the zero-based sequence marker and the cycle marker in Description.
                            ObservableCollection<SphygmomanometerSetPointFinalResult> tabsource = value as ObservableCollection<SphygmomanometerSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripPressureRegulatorSetPointData>))
                        {
                            // Regulator round-trip data is laid out the same way. CycleIncrement
                            // 3, CycleIndex 1 and SequenceNumber 2 give Row + 4.
                            ObservableCollection<RoundTripPressureRegulatorSetPointData> tabsource = value as ObservableCollection<RoundTripPressureRegulatorSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>))
                        {
                            // Locomotive gauge final results also use the round-trip formula and
                            // both markers.
                            ObservableCollection<LocomotivePressureGaugeSetPointFinalResult> tabsource = value as ObservableCollection<LocomotivePressureGaugeSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<RoundTripIPConvertersSetPointData>))
                        {
                            // IP converter round-trip data follows the same rule. With CycleIndex
                            // 0, only SequenceNumber - 1 moves the row.
                            ObservableCollection<RoundTripIPConvertersSetPointData> tabsource = value as ObservableCollection<RoundTripIPConvertersSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * tabsource[i].CycleIndex + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + (tabsource[i].SequenceNumber - 1).ToString() + 's' + "_cycle_" + tabsource[i].CycleIndex.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<CalibrationPointInfo>))
                        {
                            ObservableCollection<CalibrationPointInfo> tabsource = value as ObservableCollection<CalibrationPointInfo>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Calibration points go down one row per element, in list order.
                                // Description is not suffixed, so every element's cell shares the
                                // template's Description.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description);

                                // Because every point shares the template Description, only Row
                                // tells the cells apart. The fifth point goes to Row + 4.
                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<ElectricContactPressureGaugeSetPointData>))
                        {
                            ObservableCollection<ElectricContactPressureGaugeSetPointData> tabsource = value as ObservableCollection<ElectricContactPressureGaugeSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // These final-result and electric-contact lists are placed by
                                // their position i in the list, not by SequenceNumber. Reordering
                                // the collection therefore moves rows.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                // The third element goes to Row + 2 with the marker "_index_2s",
                                // which ParseSetPointData turns into Index attribute 3.
                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<SetPointFinalResult>))
                        {
                            ObservableCollection<SetPointFinalResult> tabsource = value as ObservableCollection<SetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // The first element stays on the template row with "_index_0s". An
                                // empty list writes nothing.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<DialPressureGaugeSetPointFinalResult>))
                        {
                            ObservableCollection<DialPressureGaugeSetPointFinalResult> tabsource = value as ObservableCollection<DialPressureGaugeSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Dial gauge final results follow the same list-position rule, one
                                // row per element.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>))
                        {
                            ObservableCollection<PrecisionPressureGaugeSetPointFinalResult> tabsource = value as ObservableCollection<PrecisionPressureGaugeSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Precision gauge final results are laid out the same way.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PressureSwitchSetPointFinalResult>))
                        {
                            ObservableCollection<PressureSwitchSetPointFinalResult> tabsource = value as ObservableCollection<PressureSwitchSetPointFinalResult>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Pressure switch final results are laid out the same way, one row
                                // per element in list order.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + i, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<double>))
                        {
                            // For a list of doubles, the numbers themselves are written, one per
                            // column starting at the template column, and the rest of the path is
                            // not used. Each number is written as the text from ToString.
                            ObservableCollection<double> tabsource = value as ObservableCollection<double>;

                            // The elements are numbers, so no recursion is needed. With two values
                            // and template Column 3, their ToString texts go to columns 3 and 4.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Unlike the leaf code below, NaN is not turned into an empty
                                // string here; it is written as its ToString text.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column + i, tabsource[i].ToString(), npoiValue.RoundDigits, npoiValue.Description + "_index_" + i.ToString() + 's');
                                // A value is added only when its text is not empty.
                                if (!string.IsNullOrEmpty(tabNPOIValue.Value.ToString()))
                                    profile.Data.Add(tabNPOIValue);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<DialPressureGaugeSetPointData>))
                        {
                            ObservableCollection<DialPressureGaugeSetPointData> tabsource = value as ObservableCollection<DialPressureGaugeSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // Here CycleIndex is taken to start at 1, so the formula subtracts
                                // 1 first. With CycleIncrement 8, CycleIndex 2 and SequenceNumber
                                // 1, the cell lands on Row + 8. Cycle 1 uses the template row.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (tabsource[i].CycleIndex - 1) + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description);

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<DigitalPressureGaugeSetPointData>))
                        {
                            // Digital gauge data uses the same one-based cycle formula and leaves
                            // Description without a marker, so cells differ only by row.
                            ObservableCollection<DigitalPressureGaugeSetPointData> tabsource = value as ObservableCollection<DigitalPressureGaugeSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (tabsource[i].CycleIndex - 1) + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description);

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<PressureTransmitterSetPointData>))
                        {
                            // Transmitter data uses the one-based cycle formula too.
                            // CycleIncrement 8, CycleIndex 0 and SequenceNumber 1 would give Row -
                            // 8.
                            ObservableCollection<PressureTransmitterSetPointData> tabsource = value as ObservableCollection<PressureTransmitterSetPointData>;

                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (tabsource[i].CycleIndex - 1) + tabsource[i].SequenceNumber - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description);

                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else if (p.PropertyType == typeof(ObservableCollection<ISO17025_PressureSwitchSetPointData>))
                        {
                            ObservableCollection<ISO17025_PressureSwitchSetPointData> tabsource = value as ObservableCollection<ISO17025_PressureSwitchSetPointData>;

                            // Placement here uses the element's own numbers, not i, so list order
                            // does not move cells.
                            for (int i = 0; i < tabsource.Count; i++)
                            {
                                // The roles are swapped for this list: CycleIncrement steps per
                                // SequenceNumber, and each cycle moves one row. With
                                // CycleIncrement 4, SequenceNumber 2 and CycleIndex 3, the cell
                                // lands on Row + 4 + 2 = Row + 6.
                                NPOIValue tabNPOIValue = new NPOIValue(npoiValue.SheetName, npoiValue.Row + profile.CycleIncrement * (tabsource[i].SequenceNumber - 1) + tabsource[i].CycleIndex - 1, npoiValue.Column, null, npoiValue.RoundDigits, npoiValue.Description);

                                // Any other declared type, including collections not listed above,
                                // is descended into as one object. The next segment is then looked
                                // up on the collection object itself, not on its elements.
                                ReflectioinValueFromObject(tabsource[i], key.Substring(key.IndexOf('.') + 1), tabNPOIValue, profile);
                            }
                        }

                        else
                            ReflectioinValueFromObject(value, key.Substring(key.IndexOf('.') + 1), npoiValue, profile);

                        // Once the path has been handed to a deeper level, that level writes the
                        // cells, so this level must not write the intermediate object's own text
                        // as well.
                        return;
                    }
                    catch (Exception e)
                    {
                        // Errors while expanding a path are logged rather than thrown, and
                        // nothing is written for this key.
                        Cal2Logger.Instance.Exception(e);
                        return;
                    }

                }

                // A DateTime is written as a short date, formatted by the current culture.
                // Templates see text, not a date cell.
                if (value.GetType() == typeof(DateTime))
                    value = value != null ? ((DateTime)value).ToShortDateString() : "";
                // NaN becomes an empty cell, so missing measurements show as blank instead of
                // "NaN". Other doubles keep full ToString precision, and RoundDigits is passed on
                // for later use.
                if (value.GetType() == typeof(double))
                    value = value != null ? (double.IsNaN((double)value) ? "" : value.ToString()) : "";
                // A leaf always produces exactly one cell at the position that was passed in. That
                // position may already include offsets added by the collection branches higher up.
                profile.Data.Add(new NPOIValue(npoiValue.SheetName, npoiValue.Row, npoiValue.Column, value.ToString(), npoiValue.RoundDigits, npoiValue.Description));

            }
        }
    }
}
