/*
 * Note editor for a test result item, where the host binds a test result item and a UUT
 * configuration into dependency properties. When UserControlLoadedCommand runs, it builds a
 * not-pass-cause view model from both and fills TestResultItemNotes from a background task.
 * Selecting an entry appends its text to the item's Note. The manage command shows that view model
 * in a dialog through the UI visualizer and reloads the list when the dialog returns true. The
 * control's own non-dependency properties notify through INotifyPropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Windows.Interfaces;
using Cal2.Core.Services;
using Cal2.Wpf.Business.Base.ViewModels;
using System.ComponentModel;


namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// UcTestResultItemNoteEditor.xaml 的交互逻辑
    /// </summary>
    public partial class UcTestResultItemNoteEditor :UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// UcTestResultItemNoteEditor
        /// </summary>
        public UcTestResultItemNoteEditor()
        {
            //初始化视图模型
            InitializeViewModel();
            // The commands are created before InitializeComponent so bindings made there can see
            // them; their properties raise no change notification, so a later assignment would not
            // reach those bindings.
            InitializeComponent();
        }

        #region 依赖属性
        /// <summary>
        /// 试验结果项
        /// </summary>
        public TestResultItemBase TestResultItem
        {
            get { return (TestResultItemBase)GetValue(TestResultItemProperty); }
            set { SetValue(TestResultItemProperty, value); }
        }

        /// <summary>
        /// TestResultItemProperty
        /// </summary>
        public static readonly DependencyProperty TestResultItemProperty =
            DependencyProperty.Register("TestResultItem", typeof(TestResultItemBase), typeof(UcTestResultItemNoteEditor), new PropertyMetadata(null, null));

        /// <summary>
        /// Together with TestResultItem, this must be set before UserControlLoadedCommand runs; if
        /// either is null the loaded handler returns without creating the view model.
        /// </summary>
        public UUTConfiguration UUTConfiguration
        {
            get { return (UUTConfiguration)GetValue(UUTConfigurationProperty); }
            set { SetValue(UUTConfigurationProperty, value); }
        }

        /// <summary>
        /// UUTConfigurationProperty
        /// </summary>
        public static readonly DependencyProperty UUTConfigurationProperty =
            DependencyProperty.Register("UUTConfiguration", typeof(UUTConfiguration), typeof(UcTestResultItemNoteEditor), new PropertyMetadata(null, null));

        /// <summary>
        /// Code-behind only passes this string through for the XAML; nothing here reads it.
        /// </summary>
        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// WatermarkProperty
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(UcTestResultItemNoteEditor), new PropertyMetadata(null, null));
        #endregion


        #region 属性
        #region IDelegateCommand ManageNotPassCauseCommand
        /// <summary>
        /// 管理试验结果备注Command;
        /// </summary>

        public IDelegateCommand ManageNotPassCauseCommand { get; private set; }

        #endregion
        
        #region  IDelegateCommand UserControlLoadedCommand
        /// <summary>
        /// 用户控件加载完成后执行的命令;
        /// </summary>

        public IDelegateCommand UserControlLoadedCommand { get; private set; }

        #endregion

        #region ObservableCollection<NotPassCauseOfCalibrationItem> _TestResultItemNotes
        /// <summary>
        /// Replaced as a whole, by the loading task or after an accepted manage dialog, so bindings
        /// update through the PropertyChanged raised by SetPropertyValue.
        /// </summary>
        private ObservableCollection<NotPassCauseOfCalibrationItem> _TestResultItemNotes;
        public ObservableCollection<NotPassCauseOfCalibrationItem> TestResultItemNotes
        {
            get { return _TestResultItemNotes; }
            set { SetPropertyValue(ref _TestResultItemNotes, value, () => TestResultItemNotes); }
        }
        #endregion

        #region NotPassCauseOfCalibrationItem SelectedTestResultItemNote
        private NotPassCauseOfCalibrationItem _SelectedTestResultItemNote;
        /// <summary>
        /// SelectedTestResultItemNote
        /// </summary>
        public NotPassCauseOfCalibrationItem SelectedTestResultItemNote
        {
            get { return _SelectedTestResultItemNote; }
            set
            {
                // The append below runs on every non-null assignment, even when SetPropertyValue
                // found the value unchanged and raised nothing.
                SetPropertyValue(ref _SelectedTestResultItemNote, value, () => SelectedTestResultItemNote);
                if (value != null && this.TestResultItem !=null)
                {
                    // Example: with Note empty and Content "Probe drift", Note becomes "Probe
                    // drift"; selecting "Out of range" next gives "Probe drift", a newline, then
                    // "Out of range".
                    if (string.IsNullOrWhiteSpace(this.TestResultItem.Note))
                    {
                        this.TestResultItem.Note = value.Content;
                    }
                    else
                    {
                        this.TestResultItem.Note += Environment.NewLine + value.Content;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region 字段
        /// <summary>
        /// 不合格原因管理ViewModel
        /// </summary>
        private NotPassCauseOfTestItemViewModel _NotPassCauseOfTestItemViewModel = null;
        #endregion
        #region 初始化UI

        /// <summary>
        /// 初始化ViewModel
        /// </summary>
        private void InitializeViewModel()
        {
            UserControlLoadedCommand = new DelegateCommand(UserControlLoaded);
            ManageNotPassCauseCommand = new DelegateCommand(ManageNotPassCause);
        }

        #endregion

        #region 属性通知
#pragma warning disable 0067
        /// <summary>
        /// IPropertyChanged
        /// </summary>
        [field: System.NonSerialized]

        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler(delegate(object a, PropertyChangedEventArgs b) { });
#pragma warning restore 0067

        /// <summary>
        /// PropertyChanged
        /// </summary>
        protected bool SetPropertyValue<T>(ref T storageField, T newValue, System.Linq.Expressions.Expression<Func<T>> propExpr)
        {

            // Equal values, by object.Equals, return false without notifying; otherwise the field
            // is stored first so handlers read the new value.
            if (object.Equals(storageField, newValue))
                return false;
            storageField = newValue;
            // The property name comes from the lambda body, e.g. () => TestResultItemNotes yields
            // "TestResultItemNotes"; the lambda must be a direct property access or member or
            // propInfo is null.
            var member = propExpr.Body as System.Linq.Expressions.MemberExpression;
            var propInfo = member.Member as System.Reflection.PropertyInfo;
            if (PropertyChanged == null)
                PropertyChanged = delegate(object a, PropertyChangedEventArgs b) { };
            PropertyChanged(this, new PropertyChangedEventArgs(propInfo.Name));
            return true;
        }
        #endregion
        /// <summary>
        /// 用户控件加载完
        /// </summary>
        private void UserControlLoaded()
        {
            var uutConfiguration = this.UUTConfiguration;
            var testResultItem = this.TestResultItem;
            // Both dependency properties feed the view model's constructor, so loading is skipped
            // and the view model field stays null when either is missing.
            if (uutConfiguration == null || testResultItem == null)
            {
                return;
            }
            this._NotPassCauseOfTestItemViewModel = new NotPassCauseOfTestItemViewModel(uutConfiguration, testResultItem);
            // GetNotPassCauseOfCalibrationItems runs in a task started by Task.Factory.StartNew;
            // the continuation assigns its result through the notifying setter.
            System.Threading.Tasks.Task.Factory.StartNew(() => this._NotPassCauseOfTestItemViewModel.GetNotPassCauseOfCalibrationItems())
                .ContinueWith(t => this.TestResultItemNotes = t.Result);
        }
        /// <summary>
        /// 管理不合格原因项命令
        /// </summary>
        private void ManageNotPassCause()
        {
            // Null when the loaded handler returned early, so the dialog never opens without both
            // dependency properties set.
            if (_NotPassCauseOfTestItemViewModel == null)
            {
                return;
            }
            IUIVisualizer uiManager = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            // ShowDialog returns a nullable bool; only an explicit true copies the edited
            // NotPassCauses into a fresh collection, while false or null keep the current list.
            var result = uiManager.ShowDialog("Cal2UI_SoftwareBusiness_NotPassCauseOfTestItemView", _NotPassCauseOfTestItemViewModel);
            if (result.HasValue && result.Value)
            {
                TestResultItemNotes = new ObservableCollection<NotPassCauseOfCalibrationItem>(_NotPassCauseOfTestItemViewModel.NotPassCauses);
            }
            // The view model is disposed after every dialog, whether or not the result was
            // accepted.
            this._NotPassCauseOfTestItemViewModel.Dispose();
        }

    }
}
