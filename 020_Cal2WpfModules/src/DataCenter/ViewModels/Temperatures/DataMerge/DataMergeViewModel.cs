/*
 * Drives a step-by-step wizard that pairs calibration records from an as-found source with records
 * from an as-left source and saves the merged results. Next pushes the current step onto StepStack
 * and advances, and Back pops it. Leaving the merge-type step runs Search, and leaving an as-left
 * selection step loads both sides' records and builds the pair lists. RefreshMergeRecordList
 * matches records by UUTID into RecordInfo lists and RecordMergeInfo pairs, and runs again
 * whenever either data-type choice changes. At the AdjustData step, Next calls Merge, which
 * rewrites each checked as-left record with the chosen as-found data and saves them all in one
 * call.
 */
namespace Cal2.Wpf.Modules.DataCenter.ViewModels.Temperatures.DataMerge
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Wpf.Business.Base.DataClass;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.DomainModel.Common;
    using Cal2.Core;
    using Cal2.Core.Services;
    using Cal2.MetrologyBase;

    public class DataMergeViewModel : ViewModel
    {
        private DataMergeStep _CurrentStep;
        private string _CurrentStepDescription;
        private string _NextButtonContent;
        /// <summary>
        /// These defaults make the as-found side supply its AsFound data and the as-left side keep
        /// its AsLeft data until the user picks otherwise.
        /// </summary>
        private DataType _AsFoundDataType = DataType.AsFound;
        private DataType _AsLeftDataType = DataType.AsLeft;

        public IDelegateCommand BackCommand { get; private set; }
        public IDelegateCommand NextCommand { get; private set; }
        public IDelegateCommand SearchCommand { get; private set; }

        public DataMergeStep CurrentStep
        {
            get { return _CurrentStep; }
            // The description and button text are refreshed before the value is stored, so they
            // are recomputed even when the step does not change; the last step shows the merge
            // caption instead of the next caption.
            set
            {
                CurrentStepDescription = LanguageHelper.Instance.GetString(value.Description());
                NextButtonContent = value == DataMergeStep.AdjustData ? LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATAMERGE_MERGE") : LanguageHelper.Instance.GetString("LANG_MODULE_UUT_NEXT");
                SetPropertyValue(ref _CurrentStep, value, () => CurrentStep);
            }
        }

        public string CurrentStepDescription
        {
            get { return _CurrentStepDescription; }
            set { SetPropertyValue(ref _CurrentStepDescription, value, () => CurrentStepDescription); }
        }
        
        public string NextButtonContent
        {
            get { return _NextButtonContent; }
            set { SetPropertyValue(ref _NextButtonContent, value, () => NextButtonContent); }
        }
        /// <summary>
        /// Holds the steps already passed, so Back returns to them in reverse order; it is created
        /// lazily by the first Next.
        /// </summary>
        private Stack<DataMergeStep> _StepStack;
        public Stack<DataMergeStep> StepStack
        {
            get { return _StepStack; }
            set { SetPropertyValue(ref _StepStack, value, () => StepStack); }
        }

        public bool IsCanBack
        {
            get { return StepStack != null && StepStack.Count > 0; }
        }

        /// <summary>
        /// Each selection step needs its own selection to be non-null, and AdjustData needs at
        /// least one pair with IsMerge checked; SelectMergeType falls through to true.
        /// </summary>
        public bool IsCanNext
        {
            get
            {
                if (CurrentStep == DataMergeStep.SelectAsFoundRecord)
                    return SelectedAsFoundData != null;
                else if (CurrentStep == DataMergeStep.SelectAsLeftRecord)
                    return SelectedAsLeftData != null;
                else if (CurrentStep == DataMergeStep.SelectAsFoundTask)
                    return SelectedAsFoundTask != null;
                else if (CurrentStep == DataMergeStep.SelectAsLeftTask)
                    return SelectedAsLeftTask != null;
                else if (CurrentStep == DataMergeStep.AdjustData)
                {
                    if (RecordMergeInfos == null || RecordMergeInfos.Count == 0)
                        return false;
                    return RecordMergeInfos.Any(t => t.IsMerge);
                }
                return true;
            }
        }

        private MergeType _MergeType;
        public MergeType MergeType
        {
            get { return _MergeType; }
            set { SetPropertyValue(ref _MergeType, value, () => MergeType); }
        }

        private DateTime _SearchCalDateBegin;
        public DateTime SearchCalDateBegin
        {
            get { return _SearchCalDateBegin; }
            set { SetPropertyValue(ref _SearchCalDateBegin, value, "SearchCalDateBegin"); }
        }

        private DateTime _SearchCalDateEnd;
        public DateTime SearchCalDateEnd
        {
            get { return _SearchCalDateEnd; }
            set { SetPropertyValue(ref _SearchCalDateEnd, value, "SearchCalDateEnd"); }
        }

        /// <summary>
        /// A new dictionary is built on every read, mapping each DataType value to the localized
        /// text of its Description key.
        /// </summary>
        public Dictionary<DataType, string> DataTypeList
        {
            get
            {
                var list = new Dictionary<DataType, string>();
                foreach (DataType value in Enum.GetValues(typeof(DataType)))
                    list.Add(value, LanguageHelper.Instance.GetString(value.Description()));
                return list;
            }
        }

        public DataType AsFoundDataType
        {
            get { return _AsFoundDataType; }
            // Only a real change rebuilds the pairing, which recomputes IsCanMerge and resets
            // every mergeable pair's IsMerge to true, dropping any unchecks.
            set
            {
                if (SetPropertyValue(ref _AsFoundDataType, value, () => AsFoundDataType))
                {
                    RefreshMergeRecordList();
                }
            }
        }

        public DataType AsLeftDataType
        {
            get { return _AsLeftDataType; }
            set
            {
                if (SetPropertyValue(ref _AsLeftDataType, value, () => AsLeftDataType))
                {
                    RefreshMergeRecordList();
                }
            }
        }

        //  查询结果存储Data
        private ObservableCollection<CalibrationDataView> _CalibrationDatas;
        public ObservableCollection<CalibrationDataView> CalibrationDatas
        {
            get { return _CalibrationDatas; }
            set { SetPropertyValue(ref _CalibrationDatas, value, () => CalibrationDatas); }
        }

        //  查询结果存储Task
        private ObservableCollection<CalibrationTaskDataView> _CalibrationTasks;
        public ObservableCollection<CalibrationTaskDataView> CalibrationTasks
        {
            get { return _CalibrationTasks; }
            set { SetPropertyValue(ref _CalibrationTasks, value, () => CalibrationTasks); }
        }

        private CalibrationDataView _SelectedAsFoundData;
        public CalibrationDataView SelectedAsFoundData
        {
            get { return _SelectedAsFoundData; }
            set { SetPropertyValue(ref _SelectedAsFoundData, value, () => SelectedAsFoundData); }
        }

        private CalibrationDataView _SelectedAsLeftData;
        public CalibrationDataView SelectedAsLeftData
        {
            get { return _SelectedAsLeftData; }
            set { SetPropertyValue(ref _SelectedAsLeftData, value, () => SelectedAsLeftData); }
        }

        private CalibrationTaskDataView _SelectedAsFoundTask;
        public CalibrationTaskDataView SelectedAsFoundTask
        {
            get { return _SelectedAsFoundTask; }
            set { SetPropertyValue(ref _SelectedAsFoundTask, value, () => SelectedAsFoundTask); }
        }

        private CalibrationTaskDataView _SelectedAsLeftTask;
        public CalibrationTaskDataView SelectedAsLeftTask
        {
            get { return _SelectedAsLeftTask; }
            set { SetPropertyValue(ref _SelectedAsLeftTask, value, () => SelectedAsLeftTask); }
        }

        private ObservableCollection<RecordInfo> _AsFoundRecordInfos;
        public ObservableCollection<RecordInfo> AsFoundRecordInfos
        {
            get { return _AsFoundRecordInfos; }
            set { SetPropertyValue(ref _AsFoundRecordInfos, value, () => AsFoundRecordInfos); }
        }

        private ObservableCollection<RecordInfo> _AsLeftRecordInfos;
        public ObservableCollection<RecordInfo> AsLeftRecordInfos
        {
            get { return _AsLeftRecordInfos; }
            set { SetPropertyValue(ref _AsLeftRecordInfos, value, () => AsLeftRecordInfos); }
        }

        private ObservableCollection<RecordMergeInfo> _RecordMergeInfos;
        public ObservableCollection<RecordMergeInfo> RecordMergeInfos
        {
            get { return _RecordMergeInfos; }
            set { SetPropertyValue(ref _RecordMergeInfos, value, () => RecordMergeInfos); }
        }

        public DataMergeViewModel()
        {
            // The command predicates read IsCanBack and IsCanNext, so they follow StepStack and
            // the current selections.
            BackCommand = new DelegateCommand(
                Back,
                () => { return IsCanBack; });
            NextCommand = new DelegateCommand(
                Next,
                () => { return IsCanNext; });
            SearchCommand = new DelegateCommand(Search);

            MergeType = MergeType.Record;
            // The default search window covers the last 30 days up to now.
            SearchCalDateBegin = DateTime.Now.AddDays(-30);
            SearchCalDateEnd = DateTime.Now;

            // The merge-type choice is shown only when type 200 has at least one UUT type;
            // otherwise the wizard starts at the as-found record step of a record merge.
            var uutTypeList = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            var result = uutTypeList != null && uutTypeList.UUTTypeList != null && uutTypeList.UUTTypeList.Count > 0;
            CurrentStep = result ? DataMergeStep.SelectMergeType : DataMergeStep.SelectAsFoundRecord;
        }

        /// <summary>
        /// Does nothing when no earlier step exists, and leaves the search results and selections
        /// untouched when it goes back.
        /// </summary>
        public void Back()
        {
            if (StepStack == null || StepStack.Count == 0)
                return;
            CurrentStep = StepStack.Pop();
        }

        public void Next()
        {
            // On the final step, Next performs the merge instead of moving on, so AdjustData is
            // never pushed onto the stack.
            if (CurrentStep == DataMergeStep.AdjustData)
            {
                Merge();
                return;
            }
            if (StepStack == null)
                StepStack = new Stack<DataMergeStep>();
            // The step is pushed before it changes so Back can return to it.
            StepStack.Push(CurrentStep);
            if (CurrentStep == DataMergeStep.SelectMergeType)
            {
                if (MergeType == MergeType.Record)
                {
                    CurrentStep = DataMergeStep.SelectAsFoundRecord;
                }
                else if (MergeType == MergeType.Task)
                {
                    CurrentStep = DataMergeStep.SelectAsFoundTask;
                }
                // Runs after CurrentStep has changed, because Search picks the record query or the
                // task query from the new step; a wizard that starts at SelectAsFoundRecord runs
                // no query until SearchCommand is used.
                Search();
            }
            else if (CurrentStep == DataMergeStep.SelectAsFoundRecord)
            {
                CurrentStep = DataMergeStep.SelectAsLeftRecord;
            }
            else if (CurrentStep == DataMergeStep.SelectAsFoundTask)
            {
                CurrentStep = DataMergeStep.SelectAsLeftTask;
            }
            else if (CurrentStep == DataMergeStep.SelectAsLeftRecord || CurrentStep == DataMergeStep.SelectAsLeftTask)
            {
                if (CurrentStep == DataMergeStep.SelectAsLeftRecord)
                {
                    // The pair lists are built here from the current selections, so both
                    // selections must be set; IsCanNext only checks the as-left one at this step.
                    InitializeMergeRecordInfo();
                }
                else
                {
                    InitializeMergeTaskInfo();
                }
                CurrentStep = DataMergeStep.AdjustData;
            }
        }

        /// <summary>
        /// Record steps load calibration data views within the date window, and task steps load
        /// task views within it; at SelectMergeType or AdjustData nothing is queried. Each new
        /// result list is passed to the sequencing service.
        /// </summary>
        private void Search()
        {
            if (CurrentStep == DataMergeStep.SelectAsFoundRecord || CurrentStep == DataMergeStep.SelectAsLeftRecord)
            {
                CalibrationDatas = new ObservableCollection<CalibrationDataView>(
                    CalibrationDataViewDAO.GetCalibrationDataViewByCondition(CalibrationRecordTestItemStatus.Unknown, SearchCalDateBegin, SearchCalDateEnd));
                SequencingService.SetCollectionSequence<CalibrationDataView>(CalibrationDatas);
            }
            else if (CurrentStep == DataMergeStep.SelectAsFoundTask || CurrentStep == DataMergeStep.SelectAsLeftTask)
            {
                CalibrationTasks = CalibrationTaskDataViewDAO
                    .GetAllViewData(200, null, Cal2.DomainModel.Calibration.TemperatureCalTaskStatus.All, null, null, null, true, SearchCalDateBegin, SearchCalDateEnd);
                SequencingService.SetCollectionSequence<CalibrationTaskDataView>(CalibrationTasks);
            }
        }

        private void InitializeMergeRecordInfo()
        {
            // Each selected view is wrapped in a one-item collection so the collection-based
            // lookup can load its full records.
            var listAf = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>() { SelectedAsFoundData });
            var listAs = CalibrationDataDAO.GetCalibrationRecordByCalibrationDataViewCollection(new ObservableCollection<CalibrationDataView>() { SelectedAsLeftData });

            RefreshMergeRecordList(listAf, listAs);
        }

        private void InitializeMergeTaskInfo()
        {
            // Loads every record belonging to each selected task, so one task pair can yield many
            // record pairs.
            var listAf = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(SelectedAsFoundTask.TaskID);
            var listAs = CalibrationDataDAO.GetCalibrationRecordByTemperatureTaskID(SelectedAsLeftTask.TaskID);

            RefreshMergeRecordList(listAf, listAs);
        }

        /// <summary>
        /// Re-pairs the records already loaded, copying them into new collections because the
        /// two-argument overload removes matched items from the collections it receives.
        /// </summary>
        private void RefreshMergeRecordList()
        {
            if (AsFoundRecordInfos == null || AsLeftRecordInfos == null)
                return;
            var asFoundRecirds = new ObservableCollection<CalibrationRecord>(AsFoundRecordInfos.Select(t => t.Record));
            var asLeftRecirds = new ObservableCollection<CalibrationRecord>(AsLeftRecordInfos.Select(t => t.Record));

            RefreshMergeRecordList(asFoundRecirds, asLeftRecirds);
        }

        private void RefreshMergeRecordList(ObservableCollection<CalibrationRecord> asFoundRecirds, ObservableCollection<CalibrationRecord> asLeftRecirds)
        {
            // If either side is null, the existing lists are kept rather than cleared.
            if (asFoundRecirds == null || asLeftRecirds == null)
                return;
            AsFoundRecordInfos = new ObservableCollection<RecordInfo>();
            AsLeftRecordInfos = new ObservableCollection<RecordInfo>();
            RecordMergeInfos = new ObservableCollection<RecordMergeInfo>();

            #region  匹配
            // UUTIDs of as-found records that have an as-left record with the same UUTID, in
            // as-found order. Example: as-found A,B,C and as-left B,C,D give B,C; B and C become
            // pairs, then A stays in the as-found list and D in the as-left list.
            var results = new List<string>(
                    from af in asFoundRecirds
                    where asLeftRecirds.Any(al => al.UUTInfo.UUTID == af.UUTInfo.UUTID)
                    select af.UUTInfo.UUTID
                );
            if (results != null && results.Count() > 0)
            {
                foreach (var uutID in results)
                {
                    // Matched records are removed from the working collections, so a repeated
                    // UUTID finds the next record with that ID, and only unmatched records remain
                    // for the second region.
                    var matchAf = asFoundRecirds.FirstOrDefault(af => af.UUTInfo.UUTID == uutID);
                    var matchAl = asLeftRecirds.FirstOrDefault(al => al.UUTInfo.UUTID == uutID);
                    // The as-left side has no record left with this UUTID; the as-found one stays
                    // unmatched.
                    if (matchAl == null)
                        continue;
                    asFoundRecirds.Remove(matchAf);
                    asLeftRecirds.Remove(matchAl);

                    var asFoundRecordInfo = new RecordInfo() { Record = matchAf };
                    // A side can merge only if its record holds data of the kind chosen for that
                    // side; Record is set first in the initializer so these checks read it.
                    asFoundRecordInfo.IsCanMerge = AsFoundDataType == DataType.AsFound ? asFoundRecordInfo.IsExistAsFoundData : asFoundRecordInfo.IsExistAsLeftData;
                    AsFoundRecordInfos.Add(asFoundRecordInfo);

                    var asLeftRecordInfo = new RecordInfo() { Record = matchAl };
                    asLeftRecordInfo.IsCanMerge = AsLeftDataType == DataType.AsFound ? asLeftRecordInfo.IsExistAsFoundData : asLeftRecordInfo.IsExistAsLeftData;
                    AsLeftRecordInfos.Add(asLeftRecordInfo);

                    // Both sides are listed regardless, but only pairs where both sides can merge
                    // become merge candidates, checked by default.
                    if (asFoundRecordInfo.IsCanMerge && asLeftRecordInfo.IsCanMerge)
                    {
                        var mergeRecirdInfo = new RecordMergeInfo();
                        mergeRecirdInfo.AsFoundRecirdInfo = asFoundRecordInfo;
                        mergeRecirdInfo.AsLeftRecirdInfo = asLeftRecordInfo;
                        mergeRecirdInfo.IsMerge = true;
                        RecordMergeInfos.Add(mergeRecirdInfo);
                    }
                }
            }
            #endregion

            #region  未匹配
            // Unmatched records are appended after the matched ones and keep IsCanMerge false.
            if (asFoundRecirds.Count > 0)
            {
                foreach (var record in asFoundRecirds)
                {
                    var recordInfo = new RecordInfo() { Record = record };
                    AsFoundRecordInfos.Add(recordInfo);
                }
            }
            if (asLeftRecirds.Count > 0)
            {
                foreach (var record in asLeftRecirds)
                {
                    var recordInfo = new RecordInfo() { Record = record };
                    AsLeftRecordInfos.Add(recordInfo);
                }
            }
            #endregion

            // Only the two side lists are passed to the sequencing service; RecordMergeInfos is
            // not.
            SequencingService.SetCollectionSequence<RecordInfo>(AsFoundRecordInfos);
            SequencingService.SetCollectionSequence<RecordInfo>(AsLeftRecordInfos);
        }

        /// <summary>
        /// Each checked pair is merged into its as-left record object itself: its identity, task
        /// link and source link are cleared and its update time is stamped.
        /// </summary>
        public void Merge()
        {
            if (RecordMergeInfos == null || RecordMergeInfos.Count == 0)
                return;
            var models = new ObservableCollection<CalibrationRecord>();
            foreach (var recordMergeInfo in RecordMergeInfos)
            {
                if (recordMergeInfo.IsMerge == false)
                    continue;
                var model = recordMergeInfo.AsLeftRecirdInfo.Record;
                model.RecordID = null;
                model.TemperatureTaskID = null;
                model.SourceCalData = null;
                model.UpdateDate = DateTime.Now;

                // When the as-left side is set to supply its AsFound data, that data becomes
                // AsLeftData and sets the calibration result. This must run before AsFoundData is
                // overwritten below, or it would copy the other record's data.
                if (AsLeftDataType == DataType.AsFound)
                {
                    model.AsLeftData = model.AsFoundData;
                    model.CalibrationInfo.CalibrationResult = model.AsLeftData.TestResult;
                }

                // The as-found side's chosen data, AsFound or AsLeft, becomes the merged record's
                // AsFoundData.
                if (AsFoundDataType == DataType.AsFound)
                    model.AsFoundData = recordMergeInfo.AsFoundRecirdInfo.Record.AsFoundData;
                else
                    model.AsFoundData = recordMergeInfo.AsFoundRecirdInfo.Record.AsLeftData;

                // Records under any standard other than ISO17025 are switched to JJG mode; this
                // code never sets the flag to false.
                if (model.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                    model.JJGCalibrationMode = true;

                models.Add(model);
            }

            // The test counts all pairs, checked or not, so 3 pairs with 2 checked give the 2
            // saved records one shared new task ID, while a single pair leaves TemperatureTaskID
            // null.
            if (RecordMergeInfos.Count > 1)
            {
                var temperatureTaskId = Cal2Guid.NewGuid();
                foreach (var model in models)
                {
                    model.TemperatureTaskID = temperatureTaskId;
                }
            }

            // All records are saved in one call; on success a message is shown and the wizard asks
            // to close with a true result.
            if (CalibrationDataBAO.Save(models))
            {
                ACalMessageBox.ShowResxInfo(
                    "LANG_MESSAGE_INFORMATION",
                    "LANG_MODULE_DATACENTER_DATAMERGE_MERGERSUCCESS");
                this.RaiseCloseRequest(true);
            }
            else
            {
                ACalMessageBox.ShowResxInfo(
                    "LANG_MESSAGE_INFORMATION",
                    "LANG_MODULE_DATACENTER_DATAMERGE_FAILEDMERGER");
                // The records were changed above, so both sides are loaded again before another try.
                if (MergeType == MergeType.Task)
                    InitializeMergeTaskInfo();
                else
                    InitializeMergeRecordInfo();
            }
        }
    }

    /// <summary>
    /// Pairs one as-found RecordInfo with one as-left RecordInfo; IsMerge is the user's choice and
    /// is read by IsCanNext and Merge.
    /// </summary>
    public class RecordMergeInfo : SimpleViewModel, Core.Interfaces.ISequencedObject
    {
        private RecordInfo _AsFoundRecirdInfo;
        public RecordInfo AsFoundRecirdInfo
        {
            get { return _AsFoundRecirdInfo; }
            set { SetPropertyValue(ref _AsFoundRecirdInfo, value, () => AsFoundRecirdInfo); }
        }

        private RecordInfo _AsLeftRecirdInfo;
        public RecordInfo AsLeftRecirdInfo
        {
            get { return _AsLeftRecirdInfo; }
            set { SetPropertyValue(ref _AsLeftRecirdInfo, value, () => AsLeftRecirdInfo); }
        }

        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
        
        private bool _IsMerge;
        public bool IsMerge
        {
            get { return _IsMerge; }
            set { SetPropertyValue(ref _IsMerge, value, () => IsMerge); }
        }
    }

    /// <summary>
    /// Wraps one record for a side list. IsCanMerge is set by RecordMergeInfo-building code, while
    /// the two existence flags are computed from Record on each read and raise no change
    /// notification.
    /// </summary>
    public class RecordInfo : SimpleViewModel, Core.Interfaces.ISequencedObject
    {
        private CalibrationRecord _Record;
        public CalibrationRecord Record
        {
            get { return _Record; }
            set { SetPropertyValue(ref _Record, value, () => Record); }
        }

        private bool _IsCanMerge;
        public bool IsCanMerge
        {
            get { return _IsCanMerge; }
            set { SetPropertyValue(ref _IsCanMerge, value, () => IsCanMerge); }
        }

        public bool IsExistAsFoundData
        {
            get
            {
                return Record.AsFoundData != null;
            }
        }

        public bool IsExistAsLeftData
        {
            get
            {
                return Record.AsLeftData != null;
            }
        }

        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }
    }

    public static class EnumHelper
    {
        /// <summary>
        /// Reads the DescriptionAttribute on the enum field whose name matches the value and falls
        /// back to the value's name when there is none; callers use the result as a localization
        /// key.
        /// </summary>
        public static string Description(this Enum e)
        {
            return (e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault() as System.ComponentModel.DescriptionAttribute)?.Description ?? e.ToString();
        }
    }
}
