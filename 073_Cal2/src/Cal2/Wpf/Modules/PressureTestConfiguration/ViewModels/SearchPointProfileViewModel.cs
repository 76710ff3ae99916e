/*
 * Dialog view model for finding a saved calibration point profile. A profile matches on pressure
 * range, point counts, industry standard type, division method and UUT type. The constructor
 * records these criteria, works out the total point count, runs a first search and selects the
 * first result. SearchPoints is shared by that first load, the Search command and Delete. It
 * queries CalibrationPointProfileDAO, renumbers the results and keeps the earlier profile selected
 * by ID when it is still present. Select closes the dialog with true only when a profile is
 * chosen, and SelectionChanged keeps each profile's IsSelected flag matching the grid.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Core.Services;
using System.Windows.Controls;
using Cal2.MetrologyBase;
using System.Windows;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 搜索测点方案View Model
    /// </summary>
    public class SearchPointProfileViewModel: ViewModel
    {
        #region Properties

        /// <summary>
        /// The chosen profile. SearchPoints sets it to the matching or first result, and clears it
        /// when the result list is empty.
        /// </summary>
        private CalibrationPointProfiles _PointProfile;
        /// <summary>
        /// 获取或设置测试点方案
        /// </summary>
        public CalibrationPointProfiles PointProfile
        {
            get { return _PointProfile; }
            set { SetPropertyValue(ref _PointProfile, value, () => PointProfile); }
        }

        /// <summary>
        /// 测点方案列表
        /// </summary>
        private ObservableCollection<CalibrationPointProfiles> _PointProfileList;
        /// <summary>
        /// 获取或设置测点方案列表
        /// </summary>
        public ObservableCollection<CalibrationPointProfiles> PointProfileList
        {
            get { return _PointProfileList; }
            set { SetPropertyValue(ref _PointProfileList, value, () => PointProfileList); }
        }

        /// <summary>
        /// 获取或设置压力点总个数
        /// </summary>
        /// <value>总点数</value>
        private int? _SetPointCount;
        /// <summary>
        /// This is nullable so that Reset can clear it, and a null count is passed to the DAO
        /// unchanged.
        /// </summary>
        public int? SetPointCount
        {
            get { return _SetPointCount; }
            set { SetPropertyValue(ref _SetPointCount, value, () => SetPointCount); }
        }

        /// <summary>
        /// 获取或设置负压点个数
        /// </summary>
        /// <value>负压点的个数</value>
        private int? _NegativeSetPointCount;
        public int? NegativeSetPointCount
        {
            get { return _NegativeSetPointCount; }
            set { SetPropertyValue(ref _NegativeSetPointCount, value, () => NegativeSetPointCount); }
        }

        /// <summary>
        /// 获取或设置正压点个数
        /// </summary>
        /// <value>正压点的个数</value>
        private int? _PositiveSetPointCount;
        public int? PositiveSetPointCount
        {
            get { return _PositiveSetPointCount; }
            set { SetPropertyValue(ref _PositiveSetPointCount, value, () => PositiveSetPointCount); }
        }

        private double? _SetPoint;
        /// <summary>
        /// 目标点(保留字段)
        /// </summary>
        public double? SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); }
        }

        /// <summary>
        /// This is set only in the constructor, for compound ranges, and it decides which search
        /// branch SearchPoints uses.
        /// </summary>
        private bool _IsRangePosiNega;
        /// <summary>
        /// 正负压
        /// </summary>
        public bool IsRangePosiNega
        {
            get { return _IsRangePosiNega; }
            set { SetPropertyValue(ref _IsRangePosiNega, value, () => IsRangePosiNega); }
        }

        private PressureRange _Range;
        /// <summary>
        /// 获取或设置搜索条件压力量程
        /// </summary>
        public PressureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }

        private int _UUTTypeID;
        /// <summary>
        /// 获取或设置UUT类型
        /// </summary>
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID); }
        }

        /// <summary>
        /// 是否忽略负压点
        /// </summary>
        private bool IsIgnoreNega 
        { 
            get; 
            set; 
        }

        private bool _IsOpenSearchPanel;
        /// <summary>
        /// 获取或设置是否打开搜索窗口
        /// </summary>
        public bool IsOpenSearchPanel
        {
            get { return _IsOpenSearchPanel; }
            set { SetPropertyValue(ref _IsOpenSearchPanel, value, () => IsOpenSearchPanel); }
        }

        /// <summary>
        /// 获取或设置工业标准类型ID　（KPA FS/MPA FS/Read）
        /// </summary>
        private int IndustryStandardTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置划分方式类型ID　（Asymmetric/Symmetric）
        /// </summary>
        private int DivisionMethodID
        {
            get;
            set;
        }
        #endregion

        #region 命令
        /// <summary>
        /// 查询命令
        /// </summary>
        public IDelegateCommand SearchCommand { get; private set; }

        /// <summary>
        /// 重置命令
        /// </summary>
        public IDelegateCommand ResetCommand { get; private set; }

        /// <summary>
        /// 选择测试项目
        /// </summary>
        public IDelegateCommand SelectCommand { get; private set; }

        /// <summary>
        /// 点列表选中项改变命令
        /// </summary>
        public IDelegateCommand SelectionChangedCommand { get; private set; }

        /// <summary>
        /// 打开快速搜索选项命令
        /// </summary>
        public IDelegateCommand OpenSearchCommand { get; private set; }

        /// <summary>
        /// 删除命令
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }
        #endregion

        /// <summary>
        /// 获取视图名称
        /// </summary>
        public string View
        {
            get { return "Cal2UISearchPointProfileView"; }
        }

        /// <summary>
        /// 获取对话框标题
        /// </summary>
        public string Title
        {
            get { return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SEARCHPOINTPROFILE"); }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="range">压力量程</param>
        /// <param name="negaPointCount">负压点个数</param>
        /// <param name="posiPointCount">正压点个数</param>
        /// <param name="isIgnoreNega">是否忽略负压点个数标识</param>
        public SearchPointProfileViewModel(PressureRange range, int negaPointCount, int posiPointCount, bool isIgnoreNega, int industryStandardTypeID, int divisionMethodID, int uutTypeID)
        {
            // RangeType is read here and again in SearchPoints, so range must not be null.
            Range = range;
            IsIgnoreNega = isIgnoreNega;

            IndustryStandardTypeID = industryStandardTypeID;
            DivisionMethodID = divisionMethodID;

            UUTTypeID = uutTypeID;

            // A compound range shares a point between its negative and positive sides, so the
            // total is one less than the sum; for example, 3 negative and 5 positive points give
            // 7.
            if (range.RangeType == PressureRangeType.Compound)
            {
                IsRangePosiNega = true;
                SetPointCount = negaPointCount + posiPointCount-1;
            }
            else
                SetPointCount = negaPointCount + posiPointCount;
            // The separate counts are stored as given; only the total reflects the shared point.
            NegativeSetPointCount = negaPointCount;
            PositiveSetPointCount = posiPointCount;

            this.SearchCommand = new DelegateCommand(Search);
            this.ResetCommand = new DelegateCommand(Reset);
            this.SelectCommand = new DelegateCommand(Select);
            this.SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(SelectionChanged);
            // Each run of this command flips the search panel between open and closed.
            this.OpenSearchCommand = new DelegateCommand(() => { IsOpenSearchPanel = !IsOpenSearchPanel; });
            this.DeleteCommand = new DelegateCommand(Delete);

            // PointProfile is still null at this point, so SearchPoints remembers ID 0 and falls
            // back to the first result.
            SearchPoints();

            // When no list or an empty one comes back, an empty collection takes its place for the
            // view to bind to. Otherwise the first profile is chosen and flagged as selected.
            if (this.PointProfileList == null || this.PointProfileList.Count < 1)
            {
                this.PointProfileList = new ObservableCollection<CalibrationPointProfiles>(); 
            }
            else
            {
                this.PointProfile = PointProfileList[0];
                this.PointProfile.IsSelected = true;
            }
        }

        /// <summary>
        /// 开始按条件搜索
        /// </summary>
        private void Search()
        {
            try
            {
                SearchPoints();
            }
            catch (System.Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void SearchPoints()
        {
            // Remembers the current profile's ID before the list is replaced, using 0 when nothing
            // is chosen.
            long id = PointProfile != null ? PointProfile.ID : 0;

            if (!IsIgnoreNega)
            {
                // For compound ranges the positive and negative counts are searched separately. A
                // positive range puts the whole count on the positive side, and any other
                // range type puts it on the negative side.
                if (IsRangePosiNega)
                    this.PointProfileList = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(Range, 
                        PositiveSetPointCount, NegativeSetPointCount, IndustryStandardTypeID,DivisionMethodID, UUTTypeID);
                else if (Range.RangeType == PressureRangeType.Positive)
                    this.PointProfileList = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(Range, 
                        SetPointCount, 0, IndustryStandardTypeID, DivisionMethodID, UUTTypeID);
                else
                    this.PointProfileList = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(Range, 
                        0, SetPointCount, IndustryStandardTypeID, DivisionMethodID, UUTTypeID);
            }
            else
            {
                //查询所有点方案
                this.PointProfileList = CalibrationPointProfileDAO.GetCalibrationPointProfileListByCondition(Range, null, null,IndustryStandardTypeID,DivisionMethodID,UUTTypeID);
            }

            // The list returned by SequencingService replaces the raw query result.
            this.PointProfileList = SequencingService.SetCollectionSequence(this.PointProfileList);

            //保留之前操作数据
            if (PointProfileList != null && PointProfileList.Count != 0)
            {
                // If the earlier profile is gone, for example after a delete, the first profile in
                // the new list is selected instead. When the list is empty, PointProfile is cleared.
                PointProfile = PointProfileList.Where(t => t.ID == id).FirstOrDefault();
                if (PointProfile == null)
                    PointProfile = PointProfileList[0];
            }
            else
                PointProfile = null;
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
            // Clears all three counts. A later search then passes null wherever these properties
            // are used, while the literal 0 in the single-sided branches stays.
            NegativeSetPointCount = PositiveSetPointCount = SetPointCount = null;
        }

        /// <summary>
        /// 选择点方案
        /// </summary>
        private void Select()
        {
            // Closes with false when nothing is chosen, so the result tells the caller whether a
            // profile was picked.
            if (PointProfile!=null)
                RaiseCloseRequest(true);
            else
                RaiseCloseRequest(false);
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void Delete()
        {
            try
            {
                // The chosen profile is deleted from storage first, and the search that follows
                // reloads the list from storage.
                if (PointProfile != null)
                    CalibrationPointProfileDAO.Delete(PointProfile);
                SearchPoints();
            }
            catch (System.Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 修改已选项
        /// </summary>
        private void SelectionChanged(SelectionChangedEventArgs e)
        {
            //DataGrid selected item always has only one element.
            try
            {
                // When nothing was removed, as on a first selection, the current profile is only
                // flagged. Otherwise the removed profile is unflagged and PointProfile is flagged.
                if (e.RemovedItems.Count < 1)
                {
                    if (PointProfile != null) PointProfile.IsSelected = true;
                    return;
                }
                (e.RemovedItems[0] as CalibrationPointProfiles).IsSelected = false;
                PointProfile.IsSelected = true;
            }
            catch { }
        }
    }
}
