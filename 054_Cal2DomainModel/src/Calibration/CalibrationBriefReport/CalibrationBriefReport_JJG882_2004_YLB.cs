/*
 * Builds the brief calibration report string for a pressure transmitter record. It picks a key
 * list and a value list to suit the record's standard type and test data type, then hands them to
 * the inherited ConnectKeysandValues. Under the JJG standard type, JJG882_2004 data give twenty
 * pairs and JJG882_2019 data give twenty-one; other data fall back to the base report alone. Under
 * any other standard type, only ISO17025 pressure transmitter data give output. Each branch that
 * adds pairs first asks the base class for its own report and joins the two parts with "┋" when
 * that part is not empty.
 */
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 压力变送器校准简约报告格式
    /// </summary>
    public class CalibrationBriefReport_JJG882_2004_YLB : CalibrationBriefReportBase
    {
        /// <summary>
        /// Returns an empty string for a null record. It also returns one for a non-JJG record
        /// whose test data is not ISO17025 pressure transmitter data, and in that case the base
        /// report is not consulted.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;

            if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
            {
                if (record.TestData is JJG882_2004_TestData)
                {
                    JJG882_2004_TestData data = record.TestData as JJG882_2004_TestData;

                    if (data == null)
                        return string.Empty;

                    // Values are listed in the same order as reportkey, so index i here belongs
                    // with index i there; a new field must go in at the same position in both
                    // arrays. When StaticPressureValue is null, its five derived entries become
                    // empty strings rather than being dropped. That keeps the array at twenty
                    // entries and the later keys lined up.
                    string[] reportdata = { data.TestItemOfAppearanceCheck.ToString(),
              data.TestItemOfTightness.ToString(),
              data.TestItemOfInsulationResistance.ToString(),
              data.TestItemOfInsulationStrength.ToString(), 
              data.TestItemOfReadingError.ToString(), 
              data.TestItemOfHysteresisError.ToString(),
              data.TestItemOfStaticPressure.ToString(), 
              data.InsulationResistanceValue.ToString(),
              data.StaticPressureStr,
              data.StaticPressureValue != null ? data.StaticPressureValue.StaticPressureValueChangeType.Description :"",
              data.MaxStaticPressureErrorStr ,
              data.ToleranceOfStaticPressureZeroStr ,
              data.MaxReadingErrorStr,
              data.ToleranceOfReadingStr,
              data.MaxHysteresisErrorStr ,
              data.ToleranceOfHysteresisErrorStr,
              data.StaticPressureValue != null ? data.StaticPressureValue.LowerUnderAtmosphereValueStr : "",
              data.StaticPressureValue != null ? data.StaticPressureValue.LowerUnderStaticPressureStr : "",
              data.StaticPressureValue != null ? data.StaticPressureValue.UpperUnderAtmosphereValueStr : "",
              data.StaticPressureValue != null ? data.StaticPressureValue.UpperUnderStaticPressureStr : ""                        
                        };

                    // "StaticPressure" occurs twice, at index 6 and index 8. The first pairs with
                    // the text of the static pressure test item, the second with
                    // StaticPressureStr.
                    string[] reportkey = { "Appearance",
                   "Tightness",
                   "InsulationResistance",
                   "InsulationStrength",
                   "ReadingE",
                   "HysteresisE",
                   "StaticPressure",
                   "InsulationResistanceValue",
                   "StaticPressure",
                   "StaticPressureValueChangeType",
               "MaxStaticPressureE",
               "TOfStaticPressureE",
               "MaxReadingE",
               "TOfReadingE",
               "MaxHysteresisE",
               "TOfHysteresisE",
               "LowerUnderAtmosphereValue",
               "LowerUnderStaticPressure",
              "UpperUnderAtmosphereValue",
              "UpperUnderStaticPressure" 
               };
                    var basereport = base.GetReport(record);
                    // Example: if the base returns "X", the result is "X┋" followed by the joined
                    // pairs. If it returns null or "", the result is the joined pairs alone, with
                    // no leading separator.
                    return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);
                }
                else if (record.TestData is JJG882_2019_TestData)
                {
                    JJG882_2019_TestData data = record.TestData as JJG882_2019_TestData;

                    if (data == null)
                        return string.Empty;

                    // Holds the same twenty values as the JJG882_2004 branch, in the same order,
                    // with record.CalibrationInfo.Remark appended as a twenty-first entry. That
                    // entry pairs with the CalibrationRemark key added at the end of reportkey.
                    string[] reportdata = { data.TestItemOfAppearanceCheck.ToString(),
              data.TestItemOfTightness.ToString(),
              data.TestItemOfInsulationResistance.ToString(),
              data.TestItemOfInsulationStrength.ToString(), 
              data.TestItemOfReadingError.ToString(), 
              data.TestItemOfHysteresisError.ToString(),
              data.TestItemOfStaticPressure.ToString(), 
              data.InsulationResistanceValue.ToString(),
              data.StaticPressureStr,
              data.StaticPressureValue != null ? data.StaticPressureValue.StaticPressureValueChangeType.Description :"",
              data.MaxStaticPressureErrorStr ,
              data.ToleranceOfStaticPressureZeroStr ,
              data.MaxReadingErrorStr,
              data.ToleranceOfReadingStr,
              data.MaxHysteresisErrorStr ,
              data.ToleranceOfHysteresisErrorStr,
              data.StaticPressureValue != null ? data.StaticPressureValue.LowerUnderAtmosphereValueStr : "",
              data.StaticPressureValue != null ? data.StaticPressureValue.LowerUnderStaticPressureStr : "",
              data.StaticPressureValue != null ? data.StaticPressureValue.UpperUnderAtmosphereValueStr : "",
              data.StaticPressureValue != null ? data.StaticPressureValue.UpperUnderStaticPressureStr : "" ,
              record.CalibrationInfo.Remark
                        };

                    string[] reportkey = { "Appearance",
                   "Tightness",
                   "InsulationResistance",
                   "InsulationStrength",
                   "ReadingE",
                   "HysteresisE",
                   "StaticPressure",
                   "InsulationResistanceValue",
                   "StaticPressure",
                   "StaticPressureValueChangeType",
               "MaxStaticPressureE",
               "TOfStaticPressureE",
               "MaxReadingE",
               "TOfReadingE",
               "MaxHysteresisE",
               "TOfHysteresisE",
               "LowerUnderAtmosphereValue",
               "LowerUnderStaticPressure",
              "UpperUnderAtmosphereValue",
              "UpperUnderStaticPressure" ,
              "CalibrationRemark"
               };
                    var basereport = base.GetReport(record);
                    return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);
                }
                else
                {
                    // For JJG records with any other test data type no pairs are added.
                    // string.IsNullOrEmpty turns a null base report into string.Empty, so this
                    // path returns a non-null string.
                    var basereport = base.GetReport(record);
                    return string.IsNullOrEmpty(basereport) ? string.Empty : basereport;
                }

            }
            else
            {
                // For every standard type other than JJG, only ISO17025 pressure transmitter data
                // produce a report. Other data return string.Empty without calling the base,
                // unlike the JJG branch above, which still returns the base report.
                if (record.TestData is ISO17025_PressureTransmitter_TestData)
                {
                    ISO17025_PressureTransmitter_TestData data = record.TestData as ISO17025_PressureTransmitter_TestData;

                    if (data == null)
                        return string.Empty;

                    // Only five values are reported here: the text of the reading error item, the
                    // maximum reading and hysteresis errors, and the same two maxima in percent
                    // form. They match the five keys below by position.
                    string[] reportdata = { 
              data.TestItemOfReadingError.ToString(), 
              data.MaxReadingErrorStr,
              data.MaxHysteresisErrorStr,
              data.MaxReadingErrorPercentStr,
              data.MaxHysteresisErrorPercentStr                        
                        };

                    string[] reportkey = {
                   "ReadingE",
               "MaxReadingE",
               "MaxHysteresisE",
               "MaxReadingEP",
               "MaxHysteresisEP"
               };

                    var basereport = base.GetReport(record);

                    // Uses the same joining rule as the JJG branches: "┋" is placed only when the
                    // base part is not null or empty.
                    return string.IsNullOrEmpty(basereport) ? ConnectKeysandValues(reportkey, reportdata) : basereport + "┋" + ConnectKeysandValues(reportkey, reportdata);

                }
                else
                    return string.Empty;
            }
        }
    }
}
