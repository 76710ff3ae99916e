/*
 * Implements the accuracy-class analysis for one pressure gauge type. It counts records per
 * UUTAccuracy label, failures on first and on periodic calibration, failures of each inspection
 * item, and records that exceeded their calibration interval. AnalysisData and
 * CalRecordExceedsCalIntervalAnalysis both add to the same CalRecordAnalysisResults rows and
 * create a row the first time a label is seen, so they can run in either order and counts
 * accumulate across calls. GetNPOIData then folds class 1.5 into 1.6 and writes four fixed class
 * rows, a total row and the search dates into the "result" sheet.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.CalibrationBriefReport;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.DataAnalysis.Pressure
{
    public class JJG52_2013_CalRecordResultAnalysis : CalRecordResultAnalysis
    {
        public override void AnalysisData(List<CalibrationData> dataList)
        {
            if (dataList == null)
                return;

            foreach (CalibrationData data in dataList)
            {
                // A matching row that is not of the derived type fails the cast and is treated as
                // absent, so a new row is added for it.
                var caseSearch = CalRecordAnalysisResults.FirstOrDefault(t => t.UUTAccuracy == data.UUTAccuracy) ;
                JJG52_2013_CalRecordAnalysisResult result = caseSearch as JJG52_2013_CalRecordAnalysisResult;
                if (result == null)
                {
                    result = new JJG52_2013_CalRecordAnalysisResult(data.UUTAccuracy);
                    this.CalRecordAnalysisResults.Add(result);
                }

                // Every record counts toward TotalNum, whether it passed or failed and even when
                // its brief report cannot be read.
                result.TotalNum++;

                // Only records whose overall result equals the UnPass status ID are examined
                // further. Passing records add nothing but TotalNum.
                if (data.TestResult == CalibrationRecordTestItemStatus.UnPass.StatusID)
                {
                    //初始化备注信息
                    if (CalibrationDataDAO.InitializeBriefReport(data))
                    {
                        // The brief report is parsed into key/value strings, and every check below
                        // compares against them, so an absent key leaves its counter unchanged.
                        var briefReportKeyValues = CalibrationBriefReportBase.GetReportKeyAndValues(data.BriefReport);
                        if (briefReportKeyValues.ContainsKey("ServiceConditionID"))
                        {
                            // The service condition is compared as text against the
                            // first-calibration ID. Any other present value counts as a periodic
                            // failure, and a missing key counts as neither, so FirstCalUnPassNum
                            // plus CycleCalUnPassNum can be less than the number of failed
                            // records.
                            if (briefReportKeyValues["ServiceConditionID"] == ServiceConditionType.FirstCalibration.ID.ToString())
                                result.FirstCalUnPassNum++;
                            else
                                result.CycleCalUnPassNum++;
                        }

                        // Each inspection item is checked on its own against the UnPass
                        // description. One failed record can raise several item counters, or none,
                        // so the item columns need not add up to the failure count.
                        if (briefReportKeyValues.ContainsKey("Appearance") && briefReportKeyValues["Appearance"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.AppearanceUnPassNum++;

                        if (briefReportKeyValues.ContainsKey("ZeroE") && briefReportKeyValues["ZeroE"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.ZeroErrorUnPassNum++;

                        if (briefReportKeyValues.ContainsKey("ReadingE") && briefReportKeyValues["ReadingE"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.ReadingErrorUnPassNum++;

                        if (briefReportKeyValues.ContainsKey("TappedChanges") && briefReportKeyValues["TappedChanges"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.TappedChangesUnPassNum++;

                        if (briefReportKeyValues.ContainsKey("HysteresisE") && briefReportKeyValues["HysteresisE"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.HysteresisErrorUnPassNum++;

                        if (briefReportKeyValues.ContainsKey("IndicatorSmothness") && briefReportKeyValues["IndicatorSmothness"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.IndicatorSmothnessUnPassNum++;

                        if (briefReportKeyValues.ContainsKey("OtherCheck") && briefReportKeyValues["OtherCheck"] == CalibrationRecordTestItemStatus.UnPass.Description)
                            result.OtherCheckUnPassNum++;
                    }
                }
            }
        }

        public override void CalRecordExceedsCalIntervalAnalysis(List<IGrouping<string, CalibrationDataView>> exceedsCalIntervalDatas)
        {
            if (exceedsCalIntervalDatas == null)
                return;

            foreach (var d in exceedsCalIntervalDatas)
            {
                // Each group counts once, however many records it holds, and its accuracy label is
                // taken from its first record. An empty group is skipped.
                CalibrationDataView data = d.FirstOrDefault();
                if (data == null)
                    continue;

                var caseSearch = CalRecordAnalysisResults.FirstOrDefault(t => t.UUTAccuracy == data.UUTAccuracy);
                // Unlike AnalysisData, this accepts any matching row without a cast, because
                // ExceedsCalIntervalNum is on the base row type.
                CalRecordAnalysisResultBase result = caseSearch;
                if (result == null)
                {
                    result = new JJG52_2013_CalRecordAnalysisResult(data.UUTAccuracy);
                    this.CalRecordAnalysisResults.Add(result);
                }

                result.ExceedsCalIntervalNum++;
            }
        }

        public override List<NPOIValue> GetNPOIData()
        {
            List<NPOIValue> npoiData = new List<NPOIValue>();

            if (this.CalRecordAnalysisResults != null)
            {
                // Class 1.5 is reported under 1.6. If 1.6 has no row, the 1.5 row is relabelled;
                // otherwise its counts are added to the 1.6 row and the 1.5 row is removed. This changes the stored results,
                // not just the output.
                var caseSearch = CalRecordAnalysisResults.FirstOrDefault(t => t.UUTAccuracy == GetAccuracyString("1.6"));
                JJG52_2013_CalRecordAnalysisResult result16 = caseSearch as JJG52_2013_CalRecordAnalysisResult;
                var caseSearch1 = CalRecordAnalysisResults.FirstOrDefault(t => t.UUTAccuracy == GetAccuracyString("1.5"));
                JJG52_2013_CalRecordAnalysisResult result15 = caseSearch1 as JJG52_2013_CalRecordAnalysisResult; 
                // For example, a 1.5 row with TotalNum 3 and a 1.6 row with TotalNum 5 leave one
                // 1.6 row with TotalNum 8. Afterwards no 1.5 row remains, so calling this method
                // again produces the same cells.
                if (result15 != null)
                {
                    if (result16 == null)
                    {
                        result15.UUTAccuracy = GetAccuracyString("1.6");
                    }
                    else
                    {
                        result16.TotalNum += result15.TotalNum;
                        result16.ExceedsCalIntervalNum += result15.ExceedsCalIntervalNum;
                        result16.FirstCalUnPassNum += result15.FirstCalUnPassNum;
                        result16.CycleCalUnPassNum += result15.CycleCalUnPassNum;
                        result16.AppearanceUnPassNum += result15.AppearanceUnPassNum;
                        result16.IndicatorSmothnessUnPassNum += result15.IndicatorSmothnessUnPassNum;
                        result16.ZeroErrorUnPassNum += result15.ZeroErrorUnPassNum;
                        result16.ReadingErrorUnPassNum += result15.ReadingErrorUnPassNum;
                        result16.HysteresisErrorUnPassNum += result15.HysteresisErrorUnPassNum;
                        result16.TappedChangesUnPassNum += result15.TappedChangesUnPassNum;
                        result16.OtherCheckUnPassNum += result15.OtherCheckUnPassNum;
                        this.CalRecordAnalysisResults.Remove(result15);
                    }
                }

                // Only these four classes are written, in this order, to rows 7 to 10. Rows with
                // any other label stay in the collection but are not output. Labels are built with
                // GetAccuracyString, so a row matches only if AnalysisData stored exactly that
                // formatted text.
                List<string> accuracyList = new List<string>() { "1.0", "1.6", "2.5", "4.0" };
                for (int i = 0; i < accuracyList.Count; i++)
                {
                    var caseSearch2 = CalRecordAnalysisResults.FirstOrDefault(t => t.UUTAccuracy == GetAccuracyString(accuracyList[i]));
                    JJG52_2013_CalRecordAnalysisResult result = caseSearch2 as JJG52_2013_CalRecordAnalysisResult ;
                    // A class with no row still gets a line of zeros. The placeholder object is
                    // not added to the collection.
                    if (result == null)
                        result = new JJG52_2013_CalRecordAnalysisResult(GetAccuracyString(accuracyList[i]));

                    // Each cell is given as sheet, row, column and value. Column 0 holds the label
                    // and columns 1 to 11 hold the counters in the template's column order, which
                    // differs from the property order: for example, indicator smoothness comes
                    // before the error columns.
                    npoiData.Add(new NPOIValue("result", 7 + i, 0, result.UUTAccuracy));
                    npoiData.Add(new NPOIValue("result", 7 + i, 1, result.TotalNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 2, result.ExceedsCalIntervalNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 3, result.FirstCalUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 4, result.CycleCalUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 5, result.AppearanceUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 6, result.IndicatorSmothnessUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 7, result.ZeroErrorUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 8, result.ReadingErrorUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 9, result.HysteresisErrorUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 10, result.TappedChangesUnPassNum));
                    npoiData.Add(new NPOIValue("result", 7 + i, 11, result.OtherCheckUnPassNum));
                }

                // The total row goes at row 11, directly below the four class rows.
                npoiData.Add(new NPOIValue("result", 7 + accuracyList.Count, 0, "合计"));
                // Column 0 is skipped because it holds label strings that Total cannot unbox. Each
                // column total covers rows 7 to 10 only, because Total runs before any other entry
                // exists in columns 1 to 11.
                for (int i = 1; i <= 11; i++)
                    npoiData.Add(new NPOIValue("result", 7 + accuracyList.Count, i, Total(npoiData, i)));

                // The dates must be added after the totals, because column 2 would otherwise hold
                // a DateTime and Total's int cast would throw.
                npoiData.Add(new NPOIValue("result", 0, 2, this.SearchCalDateBegin));
                npoiData.Add(new NPOIValue("result", 1, 2, this.SearchCalDateEnd));

                // Joins both dates, each in the current culture's long date pattern, with "至"
                // between them, and places the text at row 0, column 5.
                string msg = this.SearchCalDateBegin.ToLongDateString().ToString() + "至" + this.SearchCalDateEnd.ToLongDateString().ToString();
                npoiData.Add(new NPOIValue("result", 0, 5, msg));
            }

            return npoiData;
        }
    }

    /// <summary>
    /// Extends the accuracy-class row with one failure counter per inspection item in the brief
    /// report. AnalysisData raises these counters, the 1.5-to-1.6 merge adds each one, and
    /// GetNPOIData writes them out.
    /// </summary>
    public class JJG52_2013_CalRecordAnalysisResult: CalRecordAnalysisResultBase
    {
        public JJG52_2013_CalRecordAnalysisResult(string uutAccuracy)
            : base(uutAccuracy)
        {
        }

        private int _AppearanceUnPassNum = 0;
        public int AppearanceUnPassNum
        {
            get { return _AppearanceUnPassNum; }
            set { SetPropertyValue(ref _AppearanceUnPassNum, value, "AppearanceUnPassNum"); }
        }

        private int _IndicatorSmothnessUnPassNum = 0;
        public int IndicatorSmothnessUnPassNum
        {
            get { return _IndicatorSmothnessUnPassNum; }
            set { SetPropertyValue(ref _IndicatorSmothnessUnPassNum, value, "IndicatorSmothnessUnPassNum"); }
        }

        private int _ZeroErrorUnPassNum = 0;
        public int ZeroErrorUnPassNum
        {
            get { return _ZeroErrorUnPassNum; }
            set { SetPropertyValue(ref _ZeroErrorUnPassNum, value, "ZeroErrorUnPassNum"); }
        }

        private int _ReadingErrorUnPassNum = 0;
        public int ReadingErrorUnPassNum
        {
            get { return _ReadingErrorUnPassNum; }
            set { SetPropertyValue(ref _ReadingErrorUnPassNum, value, "ReadingErrorUnPassNum"); }
        }

        private int _TappedChangesUnPassNum = 0;
        public int TappedChangesUnPassNum
        {
            get { return _TappedChangesUnPassNum; }
            set { SetPropertyValue(ref _TappedChangesUnPassNum, value, "TappedChangesUnPassNum"); }
        }

        private int _HysteresisErrorUnPassNum = 0;
        public int HysteresisErrorUnPassNum
        {
            get { return _HysteresisErrorUnPassNum; }
            set { SetPropertyValue(ref _HysteresisErrorUnPassNum, value, "HysteresisErrorUnPassNum"); }
        }

        private int _OtherCheckUnPassNum = 0;
        public int OtherCheckUnPassNum
        {
            get { return _OtherCheckUnPassNum; }
            set { SetPropertyValue(ref _OtherCheckUnPassNum, value, "OtherCheckUnPassNum"); }
        }
    }
}
