/*
 * Runs a calibration-data analysis from the UI and exports its result to Excel. Analysis asks for
 * a target .xls path, then starts a background thread. That thread runs either the record-result
 * or the UUT-name analysis; both page through calibration records in the Begin to End range, 100
 * at a time, and feed each page to the analyser held in DA. The record-result path also groups
 * records by UUT factory number to find calibrations made after the previous record's due date.
 * Progress and IsAnalyzing are updated through DispatcherInvoke, and after the analysis a close
 * request is raised and Export writes DA's data into DA's template workbook.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.MetrologyBase;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using CalroLix;
using System;
using Cal2.DataAccess.DataClass;
using System.Diagnostics;
using System.Threading;
using Cal2.DomainModel;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using System.Data;
using System.Linq;
using ACalTrialExtensions;
using Cal2.Wpf.Business.DataAnalysis;
using Cal2.Wpf.Business.Properties;
using System.ComponentModel.Composition.Hosting;
using Configuration = Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// DA keeps the analyser of the latest run, so Export can read its results after the analysis
    /// method returns.
    /// </summary>
    public class DataAnalysisViewModel : Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// The record queries' date type that filters on the calibration date (CalDate); 1 and 2
        /// are the record's creation and update dates, 4 the due date, 5 the audit date.
        /// </summary>
        private const int CalDateSearchType = 3;

        /// <summary>
        /// Bound to Analysis in the constructor; a second start while one is running is stopped
        /// inside Analysis by IsAnalyzing.
        /// </summary>
        public Windows.Interfaces.IDelegateCommand AnalysisCommand { get; private set; }

        DataAnalysisBase _DA;
        public DataAnalysisBase DA
        {
            get { return _DA; }
            set { SetPropertyValue(ref _DA, value, "DA"); }
        }

        /// <summary>
        /// Any value other than UUTName selects the record-result analysis in Analysis.
        /// </summary>
        AnalysisType _AnalysisType = AnalysisType.CalRecordResult;
        public AnalysisType AnalysisType
        {
            get { return _AnalysisType; }
            set { SetPropertyValue(ref _AnalysisType, value, "AnalysisType"); }
        }

        /// <summary>
        /// Filled by the constructor with only the dial pressure gauge type; the UUT-name analysis
        /// ignores it and takes its type IDs from UUTNameAnalysis.
        /// </summary>
        ObservableCollection<UUTType> _UUTTypeList;
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, "UUTTypeList"); }
        }

        UUTType _SelectedUUTType;
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, "SelectedUUTType"); }
        }

        /// <summary>
        /// Start of the search range, cut to midnight by the constructor and passed unchanged to
        /// the queries and to DA.
        /// </summary>
        DateTime _Begin;
        public DateTime Begin
        {
            get { return _Begin; }
            set { SetPropertyValue(ref _Begin, value, "Begin"); }
        }

        /// <summary>
        /// The queries extend End to the end of its day, but the overdue check compares CalDate
        /// against End itself.
        /// </summary>
        DateTime _End;
        public DateTime End
        {
            get { return _End; }
            set { SetPropertyValue(ref _End, value, "End"); }
        }

        /// <summary>
        /// Percentage set per page with integer division, ending at 100 only in the record-result
        /// analysis.
        /// </summary>
        double _AnalyzeProgress = 0;
        public double AnalyzeProgress
        {
            get { return _AnalyzeProgress; }
            set { SetPropertyValue(ref _AnalyzeProgress, value, "AnalyzeProgress"); }
        }

        /// <summary>
        /// Besides blocking a second Analysis, clearing this while a loop runs stops that loop
        /// before the next page is queried.
        /// </summary>
        bool _IsAnalyzing = false;
        public bool IsAnalyzing
        {
            get { return _IsAnalyzing; }
            set { SetPropertyValue(ref _IsAnalyzing, value, "IsAnalyzing"); }
        }

        public DataAnalysisViewModel()
        {
            AnalysisCommand = new Windows.Mvvm.DelegateCommand(Analysis);

            End = DateTime.Now;
            Begin = End.AddMonths(-1);
            // The round trip through a yyyy-MM-dd string drops the time of day: End at 14:30 gives
            // Begin at 00:00 one month earlier.
            string Temp = Begin.ToString("yyyy-MM-dd");
            Begin = DateTime.Parse(Temp);
            UUTTypeList = new ObservableCollection<UUTType>() { Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE) };
            if (UUTTypeList != null && UUTTypeList.Count > 0)
            {
                SelectedUUTType = UUTTypeList[0];
            }
        }

        public void Analysis()
        {
            // 防止上一次未分析完却再次开启了分析线程
            if (IsAnalyzing) return;

            Microsoft.Win32.SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Execl files (*.xls)|*.xls";
            dlg.ShowDialog();
            // FileName stays empty when the dialog is cancelled, and nothing runs then.
            if (dlg.FileName == "") return;
            try
            {
                // 复杂的数据统计分析工作放在线程中进行，避免冻结UI
                Thread t = new Thread(() =>
                {
                    if (this.AnalysisType == AnalysisType.UUTName)
                        AnalysisUUTName();
                    else
                        AnalysisCalRecordResult();
                    // The close request is raised before Export, so the file is written and opened
                    // on this worker thread after the view is asked to close.
                    RaiseCloseRequest(true);
                    Export(dlg.FileName);
                });
                // A background thread does not keep the process alive if the application exits
                // during the analysis.
                t.IsBackground = true;
                t.Start();
            }
            catch (Exception e)
            {
                // Only failures while creating or starting the thread land here; the analysis and
                // export run later on that thread.
                e.HandleException();
            }
        }

        void AnalysisCalRecordResult()
        {
            // A new analyser is made per run; if none exists for the type, DA becomes null and
            // Export then writes nothing.
            DA = CalRecordResultAnalysis.CreateDataAnalysis(SelectedUUTType.UUTTypeID);
            if (DA == null) return;

            DA.SearchCalDateBegin = Begin;
            DA.SearchCalDateEnd = End;

            DispatcherInvoke(() =>
            {
                AnalyzeProgress = 0;
                IsAnalyzing = true;
            });

            int PageIndex = 1;
            int PageSize = 100;
            ObservableCollection<CalibrationData> calDatas = null;
            PagingConfig PagingInfo = new PagingConfig();
            PagingInfo.ItemsCountPerPage = PageSize;

            SearchConditionWithUUTType serachInfo = new SearchConditionWithUUTType()
            {
                UUTTypeIDs = new List<long>() { SelectedUUTType.UUTTypeID }
            };

            // 分页取得指定日期范围内的校准记录，分析结果
            // End is moved to midnight of the next day so that records from any time on the End
            // day are included. Example: End 2024-05-20 14:30 gives 2024-05-21 00:00.
            DateTime searchEndDate = End.AddDays(1).Date;
            // Runs at least once; the loop condition reads PagingInfo.PageCount as it stands after
            // each query.
            do
            {
                if (!IsAnalyzing) break;

                PagingInfo.QueryPageNumber = PageIndex;
                calDatas = CalibrationDataDAO.GetCalibrationDatasByCondition(serachInfo, PagingInfo, null,
                string.Empty, CalibrationRecordTestItemStatus.Unknown, string.Empty, string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, string.Empty, null, string.Empty,
                CalDateSearchType, Begin, searchEndDate, 0, 0, false);

                if (calDatas != null)
                {
                    DA.AnalysisData(calDatas.ToList());
                }

                DispatcherInvoke(() =>
                {
                    // Page 3 of 7 gives 300 / 7 = 42; with no matching records the bar shows 99
                    // until the final update.
                    if (PagingInfo.ItemsCount != 0)
                        AnalyzeProgress = PageIndex * 100 / PagingInfo.PageCount;
                    else
                        AnalyzeProgress = 99;
                });

                // Forces a collection after each page so the page just analysed can be reclaimed
                // before the next one is loaded.
                GC.Collect();
            } while (++PageIndex <= PagingInfo.PageCount);
            // Groups the view rows by UUTFactoryNo and keeps only factory numbers with two or more
            // records, since the check below needs an older record to compare with.
            var groupByUutFn = from d in CalibrationDataViewDAO.GetCalibrationDataViewByCondition(serachInfo, PagingInfo, null,
                string.Empty, CalibrationRecordTestItemStatus.Unknown, string.Empty, string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, string.Empty, null, string.Empty,
                CalDateSearchType, Begin, searchEndDate, 0, 0, false)
            group d by d.UUTFactoryNo
                   into DataGroup
                   where DataGroup.Count() > 1
                   select DataGroup;
            // Keeps a group if some record with CalDate in Begin to End was calibrated after the
            // DueDate of the next older record. Example: older record due on day 10, newer CalDate
            // on day 15, so the group is kept; a CalDate on day 8 would not count.
            var groupByUut = from data in groupByUutFn.ToList()
                             where data.OrderByDescending(d => d.CalDate).ToList().Any(d =>
                             {
                                 // The group is re-sorted newest-first for each lookup, so index +
                                 // 1 is the record just older than d.
                                 var index = data.OrderByDescending(n => n.CalDate).ToList().IndexOf(d);
                                 if (d != null &&
                                     d.CalDate >= Begin && d.CalDate < End)
                                 {
                                     if (index + 1 < data.OrderByDescending(n => n.CalDate).ToList().Count &&
                                         data.OrderByDescending(n => n.CalDate).ToList()[index + 1] != null &&
                                         data.OrderByDescending(n => n.CalDate).ToList()[index + 1].DueDate != null &&
                                         d.CalDate > data.OrderByDescending(n => n.CalDate).ToList()[index + 1].DueDate)
                                     {
                                         return true;
                                     }
                                 }
                                 return false;
                             })
                             select data;

            // The cast relies on DA being the CalRecordResultAnalysis created at the start of this
            // method.
            if(groupByUut != null)
            {
                (DA as CalRecordResultAnalysis).CalRecordExceedsCalIntervalAnalysis(groupByUut.ToList());
            }

            // Clearing IsAnalyzing here lets the next Analysis call start.
            DispatcherInvoke(() =>
            {
                AnalyzeProgress = 100;
                IsAnalyzing = false;
            });
        }

        void AnalysisUUTName()
        {
            // DA is replaced before any check, so Export still runs on this analyser when the
            // method returns early below.
            DA = new UUTNameAnalysis();
            DA.SearchCalDateBegin = Begin;
            DA.SearchCalDateEnd = End;

            DispatcherInvoke(() =>
            {
                AnalyzeProgress = 0;
                IsAnalyzing = true;
            });

            int PageIndex = 1;
            int PageSize = 100;
            ObservableCollection<CalibrationData> calDatas = null;
            PagingConfig PagingInfo = new PagingConfig();
            PagingInfo.ItemsCountPerPage = PageSize;

            DateTime searchEndDate = End.AddDays(1).Date;

            List<long> AanlysisUUTTypeIDList = UUTNameAnalysis.GetAnalysisUUTTypeIDList();
            // With no types to analyse only IsAnalyzing is reset, and AnalyzeProgress keeps the 0
            // set above.
            if (AanlysisUUTTypeIDList.Count == 0)
            {
                DispatcherInvoke(() =>
                {
                    IsAnalyzing = false;
                });
                return;
            }

            SearchConditionWithUUTType serachInfo = new SearchConditionWithUUTType()
            {
                UUTTypeIDs = AanlysisUUTTypeIDList
            };


            // 分页取得指定日期范围内的校准记录，分析UUT名称
            do
            {
                if (!IsAnalyzing) break;

                PagingInfo.QueryPageNumber = PageIndex;
                calDatas = CalibrationDataDAO.GetCalibrationDatasByCondition(serachInfo, PagingInfo, null,
                string.Empty, CalibrationRecordTestItemStatus.Unknown, string.Empty, string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, string.Empty, null, string.Empty,
                CalDateSearchType, Begin, searchEndDate, 0, 0, false);

                if (calDatas != null)
                {
                    DA.AnalysisData(calDatas.ToList());
                }

                DispatcherInvoke(() =>
                {
                    // Same progress rule as the record-result loop; this method sets no 100
                    // afterwards, so the last page's value remains.
                    if (PagingInfo.ItemsCount != 0)
                        AnalyzeProgress = PageIndex * 100 / PagingInfo.PageCount;
                    else
                        AnalyzeProgress = 99;
                });

                GC.Collect();
            } while (++PageIndex <= PagingInfo.PageCount);
            DispatcherInvoke(() =>
            {
                IsAnalyzing = false;
            });
        }

        void Export(string fileName)
        {
            try
            {
                // Without an analyser or a template path, no file is written or opened.
                if (DA == null) return;
                if (string.IsNullOrEmpty(DA.TemplateFilePath)) return;
                ExcelBuilderAdapter builder = new ExcelBuilderAdapter();
                // The workbook starts from DA's template, and the values DA built from the
                // analysed pages are filled in before saving to the chosen file.
                builder.InitializeWorkbook(DA.TemplateFilePath);
                List<SpreadSheet.CertificateTemplate.NPOIValue> values = DA.GetNPOIData();
                builder.SetData(values);
                builder.WriteToFile(fileName);

                if (File.Exists(fileName))
                {
                    // Opens the written file with the program associated with its extension.
                    Process.Start(fileName);
                }
            }
            catch (Exception e)
            {
                // Failures while building, writing or opening the file are logged, not shown or
                // rethrown.
                Cal2Logger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Ceiling division: 250 rows at 100 per page give 2 full pages plus 1 for the remaining
        /// 50, so 3. A pageSize of 0 throws DivideByZeroException.
        /// </summary>
        int GetPageCount(int rowCount, int pageSize)
        {
            int page = rowCount / pageSize;
            if ((rowCount % pageSize) > 0) page++;
            return page;
        }
    }
}
