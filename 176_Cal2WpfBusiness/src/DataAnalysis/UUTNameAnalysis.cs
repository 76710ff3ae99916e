/*
 * Counts calibration records by instrument name and, within each name, by range, and lays the
 * counts out on a "result" sheet. AnalysisData builds a two-level tree: one UUTNameAnalysisResults
 * per distinct name, each holding one UUTNameWithRangeAnalysisResults per distinct range, and both
 * levels are incremented for every record. GetNPOIData walks that tree in insertion order, gives
 * each name as many rows as it has ranges, and ends with a grand total. GetAnalysisUUTTypeIDList
 * separately reads which type IDs to analyse from an INI file beside the executing assembly.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Cal2.Wpf.Business.DataAnalysis
{
    public class UUTNameAnalysis : DataAnalysisBase
    {
        public override string TemplateFilePath
        {
            get
            {
                return "Templates\\UUTNameStatistics.xls";
            }
        }

        private ObservableCollection<UUTNameAnalysisResults> _UUTNameAnalysisResults;
        public ObservableCollection<UUTNameAnalysisResults> UUTNameAnalysisResults
        {
            get { return _UUTNameAnalysisResults; }
            set { SetPropertyValue(ref _UUTNameAnalysisResults, value, "UUTNameAnalysisResults"); }
        }

        public UUTNameAnalysis()
        {
            this.UUTNameAnalysisResults = new ObservableCollection<UUTNameAnalysisResults>();
        }

        public override void AnalysisData(List<CalibrationData> dataList)
        {
            if (dataList == null)
                return;

            foreach (CalibrationData data in dataList)
            {
                // Names and ranges are matched by exact string equality, so labels that differ
                // only in case or spacing become separate rows.
                UUTNameAnalysisResults uutResults = this.UUTNameAnalysisResults.FirstOrDefault(t => t.UUTName == data.UUTName);
                if (uutResults == null)
                {
                    uutResults = new UUTNameAnalysisResults(data.UUTName);
                    this.UUTNameAnalysisResults.Add(uutResults);
                }
                // Both counters are raised once per record, so for rows built by this method a
                // name's Number equals the sum of its ranges' Numbers.
                uutResults.Number++;

                UUTNameWithRangeAnalysisResults uutRangeResults = uutResults.UUTNameWithRangeAnalysisResults.FirstOrDefault(t => t.UUTRange == data.UUTRange);
                if (uutRangeResults == null)
                {
                    uutRangeResults = new UUTNameWithRangeAnalysisResults(uutResults.UUTName, data.UUTRange);
                    uutResults.UUTNameWithRangeAnalysisResults.Add(uutRangeResults);
                }
                uutRangeResults.Number++;
            }
        }

        public override List<NPOIValue> GetNPOIData()
        {
            List<NPOIValue> npoiData = new List<NPOIValue>();
            if (this.UUTNameAnalysisResults != null && this.UUTNameAnalysisResults.Count > 0)
            {
                // Row 0 is left for the template's header. For example, name A with ranges R1 and
                // R2, followed by name B with one range, puts A and its count on row 1, R1 and R2
                // on rows 1 and 2, B on row 3, and the total on row 4.
                int startRow = 1;
                for (int i = 0; i < this.UUTNameAnalysisResults.Count; i++)
                {
                    npoiData.Add(new NPOIValue("result", startRow, 0, this.UUTNameAnalysisResults[i].UUTName));
                    npoiData.Add(new NPOIValue("result", startRow, 1, this.UUTNameAnalysisResults[i].Number));

                    // The name and its count appear only on the first of its rows, and its range
                    // rows follow directly below.
                    for (int j = 0; j < this.UUTNameAnalysisResults[i].UUTNameWithRangeAnalysisResults.Count; j++)
                    {
                        npoiData.Add(new NPOIValue("result", startRow + j, 2, this.UUTNameAnalysisResults[i].UUTNameWithRangeAnalysisResults[j].UUTRange));
                        npoiData.Add(new NPOIValue("result", startRow + j, 3, this.UUTNameAnalysisResults[i].UUTNameWithRangeAnalysisResults[j].Number));
                    }

                    startRow += this.UUTNameAnalysisResults[i].UUTNameWithRangeAnalysisResults.Count;
                }

                npoiData.Add(new NPOIValue("result", startRow, 0, "总计"));
                // The grand total sums the per-name counts, which equals the number of records
                // analysed.
                npoiData.Add(new NPOIValue("result", startRow, 1, this.UUTNameAnalysisResults.Select(t => t.Number).Sum()));
            }

            return npoiData;
        }

        public static List<long> GetAnalysisUUTTypeIDList()
        {
            List<long> uutTypeIDList = new List<long>();

            //是否设置校准类型
            string path = Assembly.GetExecutingAssembly().Location;
            string runPath = Path.GetDirectoryName(path);
            string iniFile = runPath + "\\Configs\\UserPluginConfig.ini";
            if (File.Exists(iniFile))
            {
                string strUUTTypeIDList = INIFile.ReadINIValue(iniFile, "General", "AnalysisUUTTypeIDs");
                if (!String.IsNullOrEmpty(strUUTTypeIDList))
                {
                    // IDs are separated by the '┋' character. Tokens that do not parse as a long,
                    // blanks included, are skipped silently, and duplicates are kept.
                    string[] strUUTTypeIDs = strUUTTypeIDList.Split('┋');
                    if (strUUTTypeIDs != null)
                    {
                        long uutTypeID;
                        foreach (string strUUTTypeID in strUUTTypeIDs)
                        {
                            if (long.TryParse(strUUTTypeID, out uutTypeID))
                                uutTypeIDList.Add(uutTypeID);
                        }
                    }
                }
            }

            return uutTypeIDList;
        }
    }

    public class UUTNameAnalysisResults : Cal2.Windows.Mvvm.SimpleViewModel
    {
        private string _UUTName; 
        public string UUTName
        {
            get { return _UUTName; }
            set { SetPropertyValue(ref _UUTName, value, "UUTName"); }
        }

        private int _Number = 0;
        public int Number
        {
            get { return _Number; }
            set { SetPropertyValue(ref _Number, value, "Number");}
        }

        private ObservableCollection<UUTNameWithRangeAnalysisResults> _UUTNameWithRangeAnalysisResults;
        public ObservableCollection<UUTNameWithRangeAnalysisResults> UUTNameWithRangeAnalysisResults
        {
            get { return _UUTNameWithRangeAnalysisResults; }
            set { SetPropertyValue(ref _UUTNameWithRangeAnalysisResults, value, "UUTNameWithRangeAnalysisResults"); }
        }

        public UUTNameAnalysisResults(string uutName)
        {
            this.UUTName = uutName;
            this.UUTNameWithRangeAnalysisResults = new ObservableCollection<UUTNameWithRangeAnalysisResults>();
        }
    }

    /// <summary>
    /// Range-level row: it inherits the name and the Number counter and adds the range label. It
    /// also inherits a nested range collection of its own, which the base constructor creates
    /// empty.
    /// </summary>
    public class UUTNameWithRangeAnalysisResults : UUTNameAnalysisResults
    {
        private string _UUTRange;
        public string UUTRange
        {
            get { return _UUTRange; }
            set { SetPropertyValue(ref _UUTRange, value, "UUTRange"); }
        }

        public UUTNameWithRangeAnalysisResults(string uutName, string uutRange)
            : base(uutName)
        {
            this.UUTRange = uutRange;
        }
    }
}
