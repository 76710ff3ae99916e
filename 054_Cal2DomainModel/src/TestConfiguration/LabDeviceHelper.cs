/*
 * Rebuilds the pressure gauge accuracy indicator on a LabDevice from a list of pressure ranges.
 * The existing indicator with the fixed interface ID is removed first. A new ReferenceAccuracy is
 * then built as a single-range or a multi-range indicator, depending on the list's count. Each
 * range gets one zero-valued accuracy segment and one zero uncertainty. The device's
 * PressureGauge_Range and Reserve1 are set to the range text, one range per line.
 * labDevice.TechnicalIndicatorManager must be non-null; only its indicator list is created when
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Core;
using Cal2.Core.Extensions;

namespace Cal2.DomainModel.TestConfiguration
{
    public class LabDeviceHelper
    {
        public static void UpdateLabDeviceAccuracyTechnicalIndicator(ref LabDevice labDevice, List<PressureRange> pressureRanges)
        {
            if (labDevice.TechnicalIndicatorManager.TechnicalIndicators == null)
            {
                labDevice.TechnicalIndicatorManager.TechnicalIndicators = new List<TechnicalIndicatorBase>();
            }

            // Only the first indicator with this interface ID is checked. The as-cast turns it
            // into null unless it is a ReferenceAccuracy, and then nothing is removed. The same ID
            // string is assigned below, so the two must stay identical for a rerun to replace the
            // indicator rather than add a second one.
            var pressureGaugeAccuracy = labDevice.TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault(t => t.InterfaceID == "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                 as ReferenceAccuracy;

            if (pressureGaugeAccuracy != null)
            {
                labDevice.TechnicalIndicatorManager.TechnicalIndicators.Remove(pressureGaugeAccuracy);
            }

            var referenceAccuracy = new ReferenceAccuracy();
            referenceAccuracy.InterfaceID = "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";
            // With a null or empty list, the old indicator stays removed and the new one is never
            // added. The device ends with no pressure gauge accuracy indicator, while
            // PressureGauge_Range and Reserve1 keep their previous text.
            if (pressureRanges == null || pressureRanges.Count==0)
            {
            }
            else if (pressureRanges.Count == 1)
            {
                var dr = pressureRanges[0];
                referenceAccuracy.IsMultiRange = false;
                referenceAccuracy.DisplayDigits = 6;
                referenceAccuracy.InsRange = dr;
                referenceAccuracy.AccuracyItems = new System.Collections.ObjectModel.ObservableCollection<SegmentAccuracyItem>();
                // One segment spans the whole range, from the lower bound's pressure to the upper
                // bound's, with zeros for its three numeric values and the lower bound's unit. For
                // example, a range from 0 to 10 gives a segment from 0 to 10 in the unit of the 0
                // end.
                referenceAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(
                    dr.Down.P,
                    dr.Up.P,
                    0,
                    0,
                    0,
                    dr.Down.SUnit
                    ));

                referenceAccuracy.UncertaintyItems = new System.Collections.ObjectModel.ObservableCollection<double>();
                referenceAccuracy.UncertaintyItems.Add(0d);
                labDevice.PressureGauge_Range = referenceAccuracy.InsRange.ToString();
                labDevice.Reserve1 = referenceAccuracy.InsRange.ToString();
                labDevice.TechnicalIndicatorManager.TechnicalIndicators.Add(referenceAccuracy);
            }
            else
            {
                referenceAccuracy.IsMultiRange = true;
                referenceAccuracy.RangeList = new System.Collections.ObjectModel.ObservableCollection<ReferenceAccuracyItem>();
                for (int i = 0; i < pressureRanges.Count; i++)
                {
                    var dr = pressureRanges[i];
                    var rai = new ReferenceAccuracyItem();
                    // Each range item gets a newly generated ID from Cal2Guid rather than one
                    // carried over from the removed indicator.
                    rai.ID = Cal2Guid.NewGuid();
                    rai.InsRange = dr;
                    rai.DisplayDigits = 6;
                    rai.AccuracyItems = new System.Collections.ObjectModel.ObservableCollection<SegmentAccuracyItem>();
                    rai.AccuracyItems.Add(new SegmentAccuracyItem(
                        dr.Down.P,
                        dr.Up.P,
                        0,
                        0,
                        0,
                        dr.Down.SUnit
                        ));

                    rai.UncertaintyItems = new System.Collections.ObjectModel.ObservableCollection<double>();
                    rai.UncertaintyItems.Add(0d);
                    referenceAccuracy.RangeList.Add(rai);
                }
                labDevice.TechnicalIndicatorManager.TechnicalIndicators.Add(referenceAccuracy);

                var strRange = string.Empty;
                var strAccuracy = string.Empty;
                var strDisplayDigits = string.Empty;
                var strUncertainty = string.Empty;
                if (referenceAccuracy.RangeList != null && referenceAccuracy.RangeList.Count > 0)
                {
                    foreach (ReferenceAccuracyItem item in referenceAccuracy.RangeList)
                    {
                        // Items are joined with Environment.NewLine, which is added only once the
                        // text built so far is non-empty. Three ranges A, B and C give "A",
                        // newline, "B", newline, "C", with no leading or trailing break.
                        strRange = strRange + (string.IsNullOrEmpty(strRange) ? string.Empty : Environment.NewLine) + item.InsRange.ToString();
                        strAccuracy = strAccuracy + (string.IsNullOrEmpty(strAccuracy) ? string.Empty : Environment.NewLine) + item.GetString();
                        strDisplayDigits = strDisplayDigits + (string.IsNullOrEmpty(strDisplayDigits) ? string.Empty : Environment.NewLine) + string.Format("{0} : {1}", item.InsRange.ToString(), item.DisplayDigits.ToString());
                        strUncertainty = strUncertainty + (string.IsNullOrEmpty(strUncertainty) ? string.Empty : Environment.NewLine) + item.GetUncertaintyString();
                    }
                    var sortList = referenceAccuracy.RangeList.OrderBy(range => range.DisplayDigits).ToList();
                    if (sortList[0].DisplayDigits == sortList[sortList.Count - 1].DisplayDigits)
                    {
                        strDisplayDigits = sortList[0].DisplayDigits.ToString();
                    }
                }
                // Only the range text reaches the device; in this branch PressureGauge_Range and
                // Reserve1 both hold the same multi-line string.
                labDevice.PressureGauge_Range = strRange;
                labDevice.Reserve1 = strRange;
            }
        }
    }
}
