/*
 * Defines the shared base for analyses that count calibration records per instrument accuracy
 * class, and the row type that holds those counts. A concrete analysis fills
 * CalRecordAnalysisResults by matching each record's UUTAccuracy against existing rows and adding
 * a row when none matches. GetNPOIData then turns the rows into spreadsheet cells. The base
 * versions of the analysis methods do nothing or return an empty list, so a subclass must override
 * them to produce any output. CreateDataAnalysis is the factory that picks the concrete analysis
 * from a type ID.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationBriefReport;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Business.DataAnalysis
{
    public abstract class CalRecordResultAnalysis: DataAnalysisBase
    {
        /// <summary>
        /// Relative path of the spreadsheet template that this family of analyses fills.
        /// </summary>
        public override string TemplateFilePath
        {
            get
            {
                return "Templates\\RecordResultStatistics.xls";
            }
        }

        /// <summary>
        /// AnalysisData and CalRecordExceedsCalIntervalAnalysis both look rows up here by exact
        /// UUTAccuracy string equality, so each accuracy label should have only one row. The
        /// constructor creates it empty, and the setter raises a change notification through
        /// SetPropertyValue.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<CalRecordAnalysisResultBase> _CalRecordAnalysisResults;
        public System.Collections.ObjectModel.ObservableCollection<CalRecordAnalysisResultBase> CalRecordAnalysisResults
        {
            get { return _CalRecordAnalysisResults; }
            set { SetPropertyValue(ref _CalRecordAnalysisResults, value, "CalRecordAnalysisResults"); }
        }

        public CalRecordResultAnalysis()
        {
            this.CalRecordAnalysisResults = new System.Collections.ObjectModel.ObservableCollection<CalRecordAnalysisResultBase>();
        }

        public override void AnalysisData(List<CalibrationData> dataList)
        {
        }

        /// <summary>
        /// Receives records already grouped by key. The base version ignores them, so
        /// exceeded-interval counts stay zero unless a subclass overrides this method.
        /// </summary>
        public virtual void CalRecordExceedsCalIntervalAnalysis(List<IGrouping<string, CalibrationDataView>> exceedsCalIntervalDatas)
        {
        }

        public override List<NPOIValue> GetNPOIData()
        {
            return new List<NPOIValue>();
        }

        /// <summary>
        /// Formats an accuracy number into the localized label stored as UUTAccuracy. The number
        /// appears only if the looked-up format string has a {0} placeholder. Rows are matched on
        /// this text, so changing the format string changes which rows match.
        /// </summary>
        protected string GetAccuracyString(string accuracy)
        {
            return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LEVEL_0"), accuracy);
        }

        /// <summary>
        /// Sums the Value of every entry in column col by unboxing each one as int, across all rows
        /// and sheets. A string, DateTime or other non-int value in that column makes the cast
        /// throw. A null list gives 0. Only the column is checked, so callers must compute totals
        /// before they add non-numeric entries to the same column.
        /// </summary>
        protected int Total(List<NPOIValue> npoiData, int col)
        {
            int result = 0;

            if (npoiData != null)
            {
                var number = npoiData.Where(t => t.Column == col);

                if (number != null)
                {
                    var numList = from t in number select (int)t.Value;
                    result = numList.Sum();
                }
            }

            return result;
        }

        /// <summary>
        ///     根据uutTypeID
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static DataAnalysisBase CreateDataAnalysis(long uutTypeID)
        {
            // Only 100100 yields an analysis object. Every other listed ID and any unlisted ID
            // return null, so callers must check for null before use.
            switch (uutTypeID)
            {
                case 100100L:
                    {
                        return new Pressure.JJG52_2013_CalRecordResultAnalysis();
                    }
                case 100105L:
                    {
                        return null;
                    }
                case 100110L:
                    {
                        return null;
                    }
                case 100200L:
                    {
                        return null;
                    }
                case 100300L:
                    {
                        return null;
                    }
                case 100400L:
                    {
                        return null;
                    }
                case 100600L:
                    {
                        return null;
                    }
                case 100700L:
                    {
                        return null;
                    }
                case 100800L:
                    {
                        return null;
                    }
                case 100900L:
                    {
                        return null;
                    }
                case 1001000L:
                    {
                        return null;
                    }
                case 1001100L:
                    {
                        return null;
                    }
                case 1001200L:
                    {
                        return null;
                    }
                case 1001210L:
                    {
                        return null;
                    }
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Row of counters for one accuracy class, bound to the view through change notifications.
    /// UUTAccuracy is the match key, and the counters start at 0 and are raised with ++ by the
    /// analyses.
    /// </summary>
    public class CalRecordAnalysisResultBase : Cal2.Windows.Mvvm.SimpleViewModel
    {
        public CalRecordAnalysisResultBase(string uutAccuracy)
        {
            this.UUTAccuracy = uutAccuracy;
        }

        private string _UUTAccuracy = string.Empty;
        public string UUTAccuracy
        {
            get { return _UUTAccuracy; }
            set { SetPropertyValue(ref _UUTAccuracy, value, "UUTAccuracy"); }
        }

        private int _TotalNum = 0;
        public int TotalNum
        {
            get { return _TotalNum; }
            set { SetPropertyValue(ref _TotalNum, value, "TotalNum"); }
        }

        private int _ExceedsCalIntervalNum = 0;
        public int ExceedsCalIntervalNum
        {
            get { return _ExceedsCalIntervalNum; }
            set { SetPropertyValue(ref _ExceedsCalIntervalNum, value, "ExceedsCalIntervalNum"); }
        }

        private int _FirstCalUnPassNum = 0;
        public int FirstCalUnPassNum
        {
            get { return _FirstCalUnPassNum; }
            set { SetPropertyValue(ref _FirstCalUnPassNum, value, "FirstCalUnPassNum"); }
        }

        private int _CycleCalUnPassNum = 0;
        public int CycleCalUnPassNum
        {
            get { return _CycleCalUnPassNum; }
            set { SetPropertyValue(ref _CycleCalUnPassNum, value, "CycleCalUnPassNum"); }
        }
    }
}
