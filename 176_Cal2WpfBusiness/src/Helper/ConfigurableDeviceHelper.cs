/*
 * Extension method that finds a reference device's pressure range by trying three sources in
 * order. First is the range reported by a connected, non-virtual pressure gauge. Next is the lab
 * device's stored range object. Last is the lab device's range text, parsed line by line.
 * Exceptions from the device query or from parsing are swallowed, and the search moves to the next
 * source. Empty is returned when no source gives a non-empty range.
 */
using System;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Business.Helper
{
    public static class ConfigurableDeviceHelper
    {
        public static PressureRange GetPressureReferenceRange(this ConfigurableDevice reference)
        {
            if (reference != null)
            {
                // A virtual instance is never queried, so only a live gauge connection is asked
                // for its range.
                if (reference.CommInstance != null && !reference.CommInstance.IsVirtualed && reference.CommInstance is Cal2.Device.Interfaces.Pressure.IPressureGauge)
                {
                    try
                    {
                        var ri = (reference.CommInstance as Cal2.Device.Interfaces.Pressure.IPressureGauge).GetPressureRange();
                        // A null or empty reported range falls through to the stored data, just as
                        // an exception does.
                        if (ri != null && !ri.IsEmpty())
                        {
                            return ri;
                        }
                    }
                    catch
                    {
                    }
                }

                if (reference.LabDeviceInfo != null && reference.LabDeviceInfo.PressureGauge_RangeObject != null && !reference.LabDeviceInfo.PressureGauge_RangeObject.IsEmpty())
                {
                    return reference.LabDeviceInfo.PressureGauge_RangeObject;
                }

                // Only runs when the range object is missing or empty, and in that case its text
                // form is parsed.
                if (reference.LabDeviceInfo != null)
                {
                    try
                    {
                        var v = reference.LabDeviceInfo.PressureGauge_Range;
                        if (!string.IsNullOrEmpty(v))
                        {
                            var newList = new System.Collections.Generic.List<MetrologyBase.PressureRange>();
                            // Splitting on CR and LF separately with empty entries removed means
                            // CRLF line endings leave no blank lines. Each line is trimmed and
                            // parsed on its own, and lines that fail or parse empty are ignored.
                            var rangeLines = v.Trim().Split(new string[] { "\r", "\n" },
                                StringSplitOptions.RemoveEmptyEntries);
                            if (rangeLines != null && rangeLines.Length > 0)
                            {
                                for (int i = 0; i < rangeLines.Length; i++)
                                {
                                    var p = MetrologyBase.PressureRange.Empty;
                                    var rangeLine = rangeLines[i].Trim();
                                    if (MetrologyBase.PressureRange.TryParse(rangeLine, out p))
                                    {
                                        if (!p.IsEmpty())
                                        {
                                            newList.Add(p);
                                        }
                                    }
                                }

                                if (newList.Count > 0)
                                {
                                    // The pick starts with the first parsed range. Each later
                                    // range replaces the current pick when IsOverrideRange(pr) is
                                    // true for it. For lines A, B and C, B is tested against A,
                                    // then C against whichever of the two was kept.
                                    var pr = newList.FirstOrDefault();
                                    if (newList.Count > 1)
                                    {
                                        for (int i = 1; i < newList.Count; i++)
                                        {
                                            if (newList[i].IsOverrideRange(pr)) pr = newList[i];
                                        }
                                    }

                                    return pr;
                                }

                            }
                        }

                    }
                    catch
                    {
                    }
                }
            }


            // This is also the result for a null reference.
            return MetrologyBase.PressureRange.Empty;
        }
    }
}
