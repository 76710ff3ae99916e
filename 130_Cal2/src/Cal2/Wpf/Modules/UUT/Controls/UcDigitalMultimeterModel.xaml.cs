/*
 * Provides a searchable drop-down picker of digital multimeter models with a popup list. About 200
 * ms after construction, a background thread marshals a load onto the UI dispatcher, which fills
 * MultimeterModels and sets the selection and both counts. Typing into SearchModelText hides or
 * shows each entry by its Visibility and recounts the matches. Up and Down keys move the
 * selection, while Return or a list click clears the search and closes the popup. The add button
 * copies template models from a standalone store into the user library with new ids, and the
 * manage handlers open a management dialog; both then reload the list. IsShowCommunicationModel
 * picks one of two type ids for both loading and management.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.Entity;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Linq.Expressions;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.UUT.ViewModels;

namespace Cal2.Wpf.Modules.UUT.Controls
{
    /// <summary>
    /// 数字万用表控件
    /// </summary>
    public partial class UcDigitalMultimeterModel : UserControl, INotifyPropertyChanged
    {
        #region 依赖属性

        /// <summary>
        /// Holds the selected entry. A refreshed load keeps it by matching UUTID against the new
        /// list, or picks the first entry when nothing was selected.
        /// </summary>
        public static readonly DependencyProperty MultimeterModelProperty = DependencyProperty.Register("MultimeterModel", typeof(UUTView), typeof(UcDigitalMultimeterModel), new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowMoreInfoProperty = DependencyProperty.Register("IsShowMoreInfo", typeof(bool), typeof(UcDigitalMultimeterModel), new PropertyMetadata(false));

        /// <summary>
        /// Has no change callback, so switching it does not reload anything by itself; the type id
        /// it selects is only read on the next InitMultimeterModels call or manage click.
        /// </summary>
        public static readonly DependencyProperty IsShowCommunicationModelProperty = DependencyProperty.Register("IsShowCommunicationModel", typeof(bool), typeof(UcDigitalMultimeterModel), new PropertyMetadata(false));

        #endregion

        #region Var

        /// <summary>
        /// Stays null until the first delayed load runs; each load replaces the whole collection.
        /// </summary>
        private ObservableCollection<UUTView> _MultimeterModels;

        private int _ModelsCount = 0;

        /// <summary>
        /// After a load this equals ModelsCount; the search setter then lowers it to the number of
        /// visible matches.
        /// </summary>
        private int _MetQueryConditionModelsCount;

        private string _SearchModelText;

        #endregion [Var]

        #region Ctor

        public UcDigitalMultimeterModel()
        {
            InitializeComponent();
            InitializeViewModel();
        }

        #endregion [Ctor]

        #region property

        /// <summary>
        /// 选择的万用表型号
        /// </summary>
        public UUTView MultimeterModel
        {
            get { return (UUTView)GetValue(MultimeterModelProperty); }
            set
            {
                SetValue(MultimeterModelProperty, value);
            }
        }

        public bool IsShowMoreInfo
        {
            get { return (bool)GetValue(IsShowMoreInfoProperty); }
            set { SetValue(IsShowMoreInfoProperty, value); }
        }

        public bool IsShowCommunicationModel
        {
            get { return (bool)GetValue(IsShowCommunicationModelProperty); }
            set
            {
                SetValue(IsShowCommunicationModelProperty, value);
            }
        }

        /// <summary>
        /// 万用表型号
        /// </summary>
        public ObservableCollection<UUTView> MultimeterModels
        {
            get { return _MultimeterModels; }
            set { SetPropertyValue(ref _MultimeterModels, value, () => MultimeterModels); }
        }

        /// <summary>
        /// 满足查询条件的万用表型号数量
        /// </summary>
        public int MetQueryConditionModelsCount
        {
            get { return _MetQueryConditionModelsCount; }
            set
            {
                SetPropertyValue(ref _MetQueryConditionModelsCount, value, () => MetQueryConditionModelsCount);
            }
        }

        /// <summary>
        /// 万用表型号数量
        /// </summary>
        public int ModelsCount
        {
            get { return _ModelsCount; }
            set
            {
                SetPropertyValue(ref _ModelsCount, value, () => ModelsCount);
            }
        }

        /// <summary>
        /// 查询输入的型号文本
        /// </summary>
        public string SearchModelText
        {
            get { return _SearchModelText; }
            set
            {
                // Filtering runs only when the text really changes. For example, with models "M87"
                // and "K34" and text "87", the first becomes Visible, the second Collapsed, and
                // the count is 1. Empty text matches every entry, because a substring search for
                // "" returns index 0.
                if (SetPropertyValue(ref _SearchModelText, value, () => SearchModelText))
                {
                    int metQueryConditionModelsCount = 0;
                    MultimeterModels.ForEach(model =>
                    {
                        if (IsMetQueryConditions(model.Model, _SearchModelText))
                        {
                            metQueryConditionModelsCount++;
                            model.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            model.Visibility = Visibility.Collapsed;
                        }
                    });

                    MetQueryConditionModelsCount = metQueryConditionModelsCount;
                }
            }
        }
        #endregion [property]

        #region Event

        private void ManageModelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Builds a classification-to-type node chain, so the management view model receives a
            // selected type node with its parent attached.
            UUTClassification topClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.ELECTRICAL_INSTRUMENTS);
            UUTClassificationsTreeviewNode uutClassificationTreeViewNode = new UUTClassificationsTreeviewNode(topClassification, null);
            int uutTypeId = IsShowCommunicationModel ? 700020 : 700010; // 数字万用表
            UUTType uutType = UUTTypeHelper.GetUUTType(uutTypeId);
            UUTTypeTreeviewNode uutTypeTreeViewNode = new UUTTypeTreeviewNode(uutType, uutClassificationTreeViewNode);
            MultimeterModelManagementViewModel viewModel = new MultimeterModelManagementViewModel(uutTypeId);
            viewModel.SelectedUUTTypeNode = uutTypeTreeViewNode;
            // 弹出管理万用表型号对话框
            Cal2.Windows.Interfaces.IUIVisualizer service = Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IUIVisualizer>();
            // The reload comes after the ShowView call, so any models changed in the dialog are
            // picked up, and the current selection is kept by UUTID when it still exists.
            ModuleManager.Instance.ShowView(service, "Cal2UI_UUT_MultimeterModelManagementView", viewModel, null, null);
            InitMultimeterModels(true);
            popup.IsOpen = true;
        }

        private void AddModelBtn_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the row's UUTView, and its UUTID narrows the
            // template query.
            UUTView uutView = (e.Source as Button).DataContext as UUTView;

            string modelID = uutView.UUTID;
            string connectionString = Cal2Context.GetStandaloneConnectionString(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH);
            List<Cal2.DomainModel.UUT> models = new List<Cal2.DomainModel.UUT>();
            // 使用模板库
            using (Cal2Context ctx = Cal2Context.CreateInstance(connectionString, true))
            {
                var query = ctx.UUTs.Where(t => t.IsDelete != true && t.IsTemplate == true &&
                    (t.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD || t.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP));
                // An empty id loads every non-deleted template of either multimeter type;
                // otherwise only the template with that UUTID is loaded.
                if (!string.IsNullOrEmpty(modelID))
                {
                    query = query.Where(t => t.UUTID == modelID);
                }
                // Load fills ctx.UUTs.Local, the tracked set that the following steps read from.
                query.Load();

                if (ctx.UUTs.Local != null && ctx.UUTs.Local.Count > 0)
                {
                    // Each tracked row is queried again by UUTID inside the same context, and its
                    // ModelID is copied across when a row is found.
                    ctx.UUTs.Local.ForEach(localUut =>
                    {
                        Cal2.DomainModel.UUT model = ctx.UUTs.Where(t => t.UUTID == localUut.UUTID).FirstOrDefault();
                        if (model != null)
                        {
                            localUut.ModelID = model.ModelID;
                        }
                    });
                    // The snapshot is taken inside the using block, so the list still holds the
                    // entities after the context is disposed.
                    models = ctx.UUTs.Local.ToList();
                }
            }

            // Each copy is flagged as a DUT model and gets a fresh UUTID, so the rows saved to the
            // user library do not reuse the template ids.
            foreach (var model in models)
            {
                model.IsDutModel = true;
                model.UUTID = Cal2Guid.NewGuid();
            }
            // 保存到用户库中
            UUTDAO.SaveImportedDuts(models);

            // 刷新列表
            InitMultimeterModels(true);

            // The setter filters only if the old text was non-empty; if the text was already
            // empty, it returns without touching the new items.
            SearchModelText = string.Empty;
        }
        
        #endregion [Event]

        #region Private Methods

        private void InitializeViewModel()
        {
            // The load runs on the UI thread after construction returns. So
            // IsShowCommunicationModel and MultimeterModel are read as they stand 200 ms later,
            // not as they were in the constructor.
            Thread work = new Thread(() =>
            {
                Thread.Sleep(200);
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    InitMultimeterModels(true);
                }));
            });
            work.Start();
        }
        
        /// <summary>
        /// Every call shown passes true; refresh is also handed to the helper and turns on
        /// reselection.
        /// </summary>
        private void InitMultimeterModels(bool refresh = false)
        {
            string modelID = string.Empty;
            // The selected id is captured before MultimeterModels is replaced, because the old
            // instance is not found in the new collection.
            if (refresh && MultimeterModel != null) modelID = MultimeterModel.UUTID;
            int uutTypeId = IsShowCommunicationModel ? 700020 : 700010; // 数字万用表
            MultimeterModels = Cal2.DataAccess.Config.MultimeterModelHelper.GetMultimeterModels(uutTypeId, refresh);

            if (refresh)
            {
                if (!string.IsNullOrEmpty(modelID))
                {
                    // When no entry has the old id, FirstOrDefault leaves the selection null.
                    MultimeterModel = MultimeterModels?.Where(t => t.UUTID == modelID).FirstOrDefault();
                }
                else
                {
                    MultimeterModel = MultimeterModels?.FirstOrDefault();
                }
            }

            int modelsCount;
            // A non-empty list sets both counts to its size, so 12 models gives 12 and 12. A null
            // result is swapped for an empty collection and both counts are zeroed. A non-null
            // empty list changes neither count.
            if (MultimeterModels?.Count > 0) MetQueryConditionModelsCount = ModelsCount = modelsCount = MultimeterModels.Count;
            if (MultimeterModels == null)
            {
                MultimeterModels = new ObservableCollection<UUTView>();
                MetQueryConditionModelsCount = ModelsCount = modelsCount = 0;
            }
        }

        /// <summary>
        /// 判断型是否满足查询条件
        /// </summary>
        /// <param name="text"></param>
        /// <param name="conditionText"></param>
        /// <returns></returns>
        private bool IsMetQueryConditions(string text, string conditionText)
        {
            // This is a culture-aware, case-insensitive substring test, with null treated as
            // empty. For example, "abc-87" and "87" give index 4, which is at least 0, so it
            // matches; a null model name with non-empty search text gives -1 and is hidden.
            return CultureInfo.CurrentCulture.CompareInfo.IndexOf(text ?? string.Empty, conditionText ?? string.Empty, CompareOptions.IgnoreCase) >= 0;
        }

        #endregion [Private Methods]

        #region 实现INotifyPropertyChanged

        /// <summary>
        /// 只要属性的值发生变化，就应该触发这个自定义事件。
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// 设置成员变量的值（该成员列作为参数传入进来）
        /// </summary>
        protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr)
        {
            // Values are compared with object.Equals, so an equal value assigned again returns
            // false and raises no event.
            if (object.Equals(storageField, newValue))
                return false;   // 如果成员变量的值没有发生变化，就返回false

            storageField = newValue;    // 如果变化了，就重新赋值

            // propExpr must be a plain property access such as () => ModelsCount; any other body
            // fails these casts.
            var expr = (MemberExpression)propExpr.Body;
            var prop = (PropertyInfo)expr.Member;

            // The event starts with an empty delegate, so the invocation needs no null check.
            PropertyChanged(this, new PropertyChangedEventArgs(prop.Name));    // 触发PropertyChanged事件

            return true;
        }

        #endregion

        private void ucDigitalMultimeterModel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // IndexOf gives -1 when the selection is not in the list, so Down then selects index 0
            // and Up returns. At the ends, Down on the last item and Up on index 0 leave the
            // selection unchanged.
            int index = MultimeterModels.IndexOf(MultimeterModel);
            if (e.Key == Key.Down)
            {
                if ((index = index + 1) > MultimeterModels.Count - 1) return;
                MultimeterModel = MultimeterModels[index];
            }
            else if (e.Key == Key.Up)
            {
                if ((index = index - 1) < 0) return;
                MultimeterModel = MultimeterModels[index];
            }
            else if (e.Key == Key.Return)
            {
                SearchModelText = string.Empty;
                popup.IsOpen = false;
            }
        }

        private void ListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks whose original source is the list's ScrollViewer itself are ignored, so the
            // popup stays open.
            if (e.OriginalSource is System.Windows.Controls.ScrollViewer) return;

            SearchModelText = string.Empty;
            popup.IsOpen = false;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup, focuses the search box, and scrolls the first entry into view when
            // the list has any entries.
            popup.IsOpen = true;
            searchText.Focus();
            if (MultimeterModels != null && MultimeterModels.Count > 0) multimeterModellbx.ScrollIntoView(MultimeterModels.FirstOrDefault());
        }

        /// <summary>
        /// Repeats ManageModelBtn_Click step for step on mouse-up preview, so any change to one
        /// should be made in the other as well.
        /// </summary>
        private void ManageModelBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UUTClassification topClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.ELECTRICAL_INSTRUMENTS);
            UUTClassificationsTreeviewNode uutClassificationTreeViewNode = new UUTClassificationsTreeviewNode(topClassification, null);
            int uutTypeId = IsShowCommunicationModel ? 700020 : 700010; // 数字万用表
            UUTType uutType = UUTTypeHelper.GetUUTType(uutTypeId);
            UUTTypeTreeviewNode uutTypeTreeViewNode = new UUTTypeTreeviewNode(uutType, uutClassificationTreeViewNode);
            MultimeterModelManagementViewModel viewModel = new MultimeterModelManagementViewModel(uutTypeId);
            viewModel.SelectedUUTTypeNode = uutTypeTreeViewNode;
            // 弹出管理万用表型号对话框
            Cal2.Windows.Interfaces.IUIVisualizer service = Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IUIVisualizer>();
            ModuleManager.Instance.ShowView(service, "Cal2UI_UUT_MultimeterModelManagementView", viewModel, null, null);
            InitMultimeterModels(true);
            popup.IsOpen = true;
        }
    }
}
