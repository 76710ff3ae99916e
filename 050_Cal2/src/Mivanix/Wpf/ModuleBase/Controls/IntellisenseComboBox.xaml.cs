/*
 * Filters an editable ComboBox's drop-down as the user types. It matches the typed text as a
 * regular expression against each item's display text and, when pinyin matching is on, against the
 * item's pinyin and initials. Setting OriginalItemsSource copies its items into ResultItemsSource,
 * the list that is shown, and builds a per-item list of candidate strings in
 * ResultCaptureItemsSource. Each text change in the template's editable TextBox runs MatchItems
 * over those stored strings and refills ResultItemsSource in place. A later selection change in
 * that TextBox opens or closes the drop-down depending on what is left. Instance flags, set around
 * arrow-key handling and around programmatic opening, suppress filtering or caret handling while
 * those operations run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Collections;
using Cal2.Wpf.ModuleBase.Localization;
using ExposedObject;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using NPinyin;

namespace Cal2.Wpf.ModuleBase.Controls
{
    /// <summary>
    /// IntellisenseComboBox.xaml 的交互逻辑
    /// </summary>
    public partial class IntellisenseComboBox : ComboBox
    {
        /// <summary>
        /// Chooses when pinyin strings are added to each item's candidates: InZh only when the
        /// current culture name starts with zh-chs, InAllLanguages always, NotMatch never (see
        /// IsEnablePinyinMatch).
        /// </summary>
        public enum PinyinMatchOptions
        {
            InZh,
            InAllLanguages,
            NotMatch
        }

        /// <summary>
        /// Pairs a matched item with its successful Match; FilterDropDownList copies only the Item
        /// into the shown list.
        /// </summary>
        private class ItemMatchInfo
        {
            public Object Item
            {
                get;
                set;
            }

            public Match MatchInfo
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One element of ResultCaptureItemsSource: an item together with the strings it can be
        /// matched by. MatchItems casts every element of that list to this type.
        /// </summary>
        private class ItemCaptureSource
        {
            public Object Item
            {
                get;
                set;
            }

            public CaptureSource CaptureSource
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Texts holds the item's primary text first, then, when pinyin matching is on, its pinyin
        /// with spaces removed and its lowercase initials, each added only if not already present.
        /// </summary>
        private class CaptureSource
        {
            public List<string> Texts
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Name of the TextBox part that OnApplyTemplate looks up; a template without it gets no
        /// text or selection handlers, so no filtering happens.
        /// </summary>
        private const string EditableTextBoxTemplateName = "PART_EditableTextBox";

        private TextBox _editableTextBoxSite;
        private TextBox EditableTextBoxSite
        {
            get
            {
                return this._editableTextBoxSite;
            }
            set
            {
                this._editableTextBoxSite = value;
            }
        }

        /// <summary>
        /// 当用户向前搜索或者默认打开下拉列表时，文本框文字总是属“全部选中”状态，这会让用户
        /// 不经意按了[Delete]或者[Backspace]，而后者会将所有文字删去。
        /// 为了解决这个问题，当用户向前搜索或者默认打开下拉列表时，可以利用这个变量来在相应事件处理
        /// 方法中跳过处理文字全选问题（见OnPreviewKeyDown和SelectionChanged事件处理）
        /// </summary>
        private bool _ShouldUpdateDropDownList = true;

        /// <summary>
        /// 当文字改变事件触发（而选择事件没触发或处理）时，需要在下面事件处理方法中标记出此次文字改变的状态。
        /// </summary>
        private TextChange _TextChange;

        /// <summary>
        /// 在代码执行打开/关闭DropDown期间会被置为true
        /// 避免这个过程执行OnEditableTextBoxSelectionChanged中的代码
        /// 当包含动画时这一点尤为重要
        /// </summary>
        private bool _IsDoingBackgroundOpenDropDown = false;
        /// <summary>
        /// Counterpart of the open flag: true only while CloseDropDown assigns IsDropDownOpen.
        /// </summary>
        private bool _IsDoingBackgroundCloseDropDown = false;


        public IntellisenseComboBox()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Get alignment of text in CombBox
        /// </summary>
        public TextAlignment TextAlignment
        {
            get
            {
                TextAlignment textAlignment = TextAlignment.Left;

                // On failure TryParse resets the out value to default, which is Left (value 0). So
                // "Center" yields Center, while "center", "Centre" or a null string yield Left.
                Enum.TryParse(TextAlignmentString, out textAlignment);

                return textAlignment; // default Left
            }
        }

        #region TextAlignmentString DependencyProperty

        /// <summary>
        /// The "Left" default is the string the TextAlignment getter parses when nothing is set.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentStringProperty = DependencyProperty.Register(
         "TextAlignmentString",
         typeof(IEnumerable),
         typeof(IntellisenseComboBox),
         new PropertyMetadata("Left"));

        /// <summary>
        /// Gets or sets alignment of text in CombBox
        /// </summary>
        public string TextAlignmentString
        {
            get
            {
                return (string)GetValue(TextAlignmentStringProperty);
            }
            set
            {
                SetValue(TextAlignmentStringProperty, value);
            }
        }
        #endregion

        #region ManagementClick RoutedEvent

        /// <summary>
        /// 标识 <see cref="ManagementClick"/> 路由事件。
        /// </summary>
        public static readonly RoutedEvent ManagementClickEvent =
          EventManager.RegisterRoutedEvent("ManagementClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntellisenseComboBox));


        /// <summary>
        /// 要添加或移除的 <see cref="ManagementClick"/> 事件处理程序。
        /// </summary>
        public event RoutedEventHandler ManagementClick
        {
            add
            {
                AddHandler(ManagementClickEvent, value);
            }
            remove
            {
                RemoveHandler(ManagementClickEvent, value);
            }
        }

        #endregion

        #region TextChanged RoutedEvent

        /// <summary>
        /// Bubbling event raised by OnEditableTextBoxTextChanged after each filtering pass;
        /// exceptions thrown by its handlers are swallowed there.
        /// </summary>
        public static readonly RoutedEvent TextChangedEvent =
        EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntellisenseComboBox));

        public event RoutedEventHandler TextChanged
        {
            add
            {
                AddHandler(TextChangedEvent, value);
            }
            remove
            {
                RemoveHandler(TextChangedEvent, value);
            }
        }
        #endregion

        #region IsShowManagement DependencyProperty

        /// <summary>
        /// When true, an empty result list gets a placeholder entry instead of closing the
        /// drop-down, and IsShowZeroResult is recomputed on every handled selection change.
        /// </summary>
        public static readonly DependencyProperty IsShowManagementProperty = DependencyProperty.Register(
         "IsShowManagement",
         typeof(Boolean),
         typeof(IntellisenseComboBox),
         new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置是否出显示管理按钮。
        /// </summary>
        public bool IsShowManagement
        {
            get
            {
                return (bool)GetValue(IsShowManagementProperty);
            }
            set
            {
                SetValue(IsShowManagementProperty, value);
            }
        }
        #endregion

        #region IsShowZeroResult DependencyProperty

        /// <summary>
        /// Written by OnEditableTextBoxSelectionChanged when IsShowManagement is true: true when
        /// the results are empty or hold only a null or empty-string placeholder.
        /// </summary>
        public static readonly DependencyProperty IsShowZeroResultProperty = DependencyProperty.Register(
         "IsShowZeroResult",
         typeof(bool),
         typeof(IntellisenseComboBox),
         new PropertyMetadata(false));

        /// <summary>
        /// 获取或设置当搜索结果为空时是否显示“无结果”。
        /// </summary>
        public bool IsShowZeroResult
        {
            get
            {
                return (bool)GetValue(IsShowZeroResultProperty);
            }
            set
            {
                SetValue(IsShowZeroResultProperty, value);
            }
        }
        #endregion

        #region OriginalItemsSource DependencyProperty
        /// <summary>
        /// The full, unfiltered list. Changing it rebuilds ResultItemsSource and
        /// ResultCaptureItemsSource through OriginalItemsSourcePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty OriginalItemsSourceProperty =
        DependencyProperty.Register("OriginalItemsSource", typeof(IEnumerable), typeof(IntellisenseComboBox),
        new PropertyMetadata(OriginalItemsSourcePropertyChanged));

        public IEnumerable OriginalItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(OriginalItemsSourceProperty);
            }
            set
            {
                SetValue(OriginalItemsSourceProperty, value);
            }
        }
        #endregion

        #region ResultItemsSource DependencyProperty

        /// <summary>
        /// The filtered list that is shown. FilterDropDownList clears and refills it in place
        /// through IList, so any value assigned here must implement IList.
        /// </summary>
        public static readonly DependencyProperty ResultItemsSourceProperty =
        DependencyProperty.Register("ResultItemsSource", typeof(IEnumerable), typeof(IntellisenseComboBox));

        public IEnumerable ResultItemsSource
        {
            set
            {
                SetValue(ResultItemsSourceProperty, value);
            }
            get
            {
                return (IEnumerable)GetValue(ResultItemsSourceProperty);
            }
        }

        #endregion

        #region ItemsSource DependencyProperty

        /// <summary>
        /// Its change callback forwards a binding or a plain value to OriginalItemsSource, where
        /// the real work happens.
        /// </summary>
        [Obsolete("Obsoleted, instad with 'OriginalItemsSourceProperty'.")]
        public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(IntellisenseComboBox), new PropertyMetadata(ItemsSourcePropertyChanged));


        /// <summary>
        /// 已经遗弃使用，请使用OriginalItemsSource属性。
        /// </summary>
        [Obsolete("Obsoleted, instad with 'OriginalItemsSource'.")]
        public IEnumerable ItemsSource
        {
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
        }
        #endregion

        #region ResultCaptureItemsSource DependencyProperty
        /// <summary>
        /// Holds the List of ItemCaptureSource built by CreateResultCaptureItemsSource. MatchItems
        /// enumerates it on every keystroke instead of recomputing item text and pinyin.
        /// </summary>
        public static readonly DependencyProperty ResultCaptureItemsSourceProperty =
        DependencyProperty.Register("ResultCaptureItemsSource", typeof(IEnumerable), typeof(IntellisenseComboBox));

        public IEnumerable ResultCaptureItemsSource
        {
            set
            {
                SetValue(ResultCaptureItemsSourceProperty, value);
            }
            get
            {
                return (IEnumerable)GetValue(ResultCaptureItemsSourceProperty);
            }
        }
        #endregion

        #region IsAutoOpenOnEdit DependencyProperty
        /// <summary>
        /// Defaults to true; read by AutoOpenOnEdit when a selection change leaves results to show.
        /// </summary>
        public static readonly DependencyProperty IsAutoOpenOnEditProperty =
        DependencyProperty.Register("IsAutoOpenOnEdit", typeof(Boolean), typeof(IntellisenseComboBox),
        new PropertyMetadata(true));

        /// <summary>
        /// 是否在当编辑时自动打开。
        /// </summary>
        public Boolean IsAutoOpenOnEdit
        {
            set
            {
                SetValue(IsAutoOpenOnEditProperty, value);
            }
            get
            {
                return (Boolean)GetValue(IsAutoOpenOnEditProperty);
            }
        }
        #endregion

        #region RegexOptions DependencyProperty

        /// <summary>
        /// Passed to every Regex that MatchItems builds. The IgnoreCase default lets an uppercase
        /// filter such as "AB" match the lowercase initials "ab".
        /// </summary>
        public static readonly DependencyProperty RegexOptionsProperty =
        DependencyProperty.Register("RegexOptions", typeof(RegexOptions), typeof(IntellisenseComboBox),
        new PropertyMetadata(RegexOptions.IgnoreCase));

        public RegexOptions RegexOptions
        {
            get
            {
                return (RegexOptions)GetValue(RegexOptionsProperty);
            }
            set
            {
                SetValue(RegexOptionsProperty, value);
            }
        }
        #endregion

        #region IsUseRegularExpressions DependencyProperty

        /// <summary>
        /// When false, the typed text is escaped and matched literally. When true, it is used as a
        /// pattern, falling back to the escaped text if it does not parse.
        /// </summary>
        public static readonly DependencyProperty IsUseRegularExpressionsProperty =
        DependencyProperty.Register("IsUseRegularExpressions", typeof(Boolean), typeof(IntellisenseComboBox),
        new PropertyMetadata(false));

        public Boolean IsUseRegularExpressions
        {
            get
            {
                return (Boolean)GetValue(IsUseRegularExpressionsProperty);
            }
            set
            {
                SetValue(IsUseRegularExpressionsProperty, value);
            }
        }
        #endregion

        #region PinyinMatchOption DependencyProperty

        /// <summary>
        /// Defaults to InZh, so pinyin candidates are added only under a zh-chs culture unless
        /// changed.
        /// </summary>
        public static readonly DependencyProperty PinyinMatchOptionProperty =
        DependencyProperty.Register("PinyinMatchOption", typeof(PinyinMatchOptions), typeof(IntellisenseComboBox),
        new PropertyMetadata(PinyinMatchOptions.InZh));

        public PinyinMatchOptions PinyinMatchOption
        {
            get
            {
                return (PinyinMatchOptions)GetValue(PinyinMatchOptionProperty);
            }
            set
            {
                SetValue(PinyinMatchOptionProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// 当输入变化时ComboBox只对itemsource绑定的数据对象的字符串表示（ToString）来过滤，
        /// 此方法作用是预先把“可捕获的”字符串捕获到当前对象上一并返回，以后直接用捕获的字符串来
        /// 过滤即可。所有捕获到的字符串放到CaptureSource中。
        /// 数据对象是Result而字符串捕获会自动捕获对象的拼音，这会搜索下拉列表中不显示的对象。
        /// </summary>
        /// <param name="itemsControl"></param>
        /// <returns></returns>
        static IEnumerable CreateResultCaptureItemsSource(ItemsControl itemsControl)
        {
            List<ItemCaptureSource> itemCaptureSourceList = new List<ItemCaptureSource>(); ;
            // ExposedObject gives dynamic access to TextSearch's non-public static members, so
            // GetPrimaryTextFromItem can be called by reflection.
            var ts = ExposedObject.Exposed.From(typeof(TextSearch));
            // Decided once per rebuild, so a later change of culture or PinyinMatchOption takes
            // effect only when OriginalItemsSource is set again.
            bool enablePinyinMatch = IsEnablePinyinMatch(itemsControl);

            // Iterates the control's Items collection as it stands when called, not
            // OriginalItemsSource; the caller runs this after the new ResultItemsSource is
            // assigned.
            foreach (var item in itemsControl.Items)
            {
                CaptureSource captureSource = new CaptureSource();
                captureSource.Texts = new List<string>();

                //當ComboBox.IsEditable = True时为了正常输入字符需要将ComboBox.IsTextSearchEnabled = False，
                //GetPrimaryTextFromItem是TextSearch非public的方法，引用其返回值主要用于采集捕获
                string text = ts.GetPrimaryTextFromItem(itemsControl, item);
                captureSource.Texts.Add(text);
                if (enablePinyinMatch)
                {
                    string pinyin = Pinyin.GetPinyin(text);
                    // Spaces are removed from the pinyin, so a run of syllables typed without
                    // spaces can match.
                    string separatedPinyin = pinyin.Replace(" ", string.Empty);
                    // Strings already present are skipped, so one text is never tested twice for
                    // the same item.
                    if (!captureSource.Texts.Contains(separatedPinyin))
                    {
                        captureSource.Texts.Add(separatedPinyin);
                    }
                    string initialLetter = Pinyin.GetInitials(text);
                    // Initials are stored lowercase; under a RegexOptions value without
                    // IgnoreCase, only lowercase typing matches them.
                    string lowerInitialLetter = initialLetter.ToLower();
                    if (!captureSource.Texts.Contains(lowerInitialLetter))
                    {
                        captureSource.Texts.Add(lowerInitialLetter);
                    }
                }

                ItemCaptureSource itemCaptueSource = new ItemCaptureSource
                {
                    Item = item,
                    CaptureSource = captureSource
                };

                itemCaptureSourceList.Add(itemCaptueSource);
            }
            return itemCaptureSourceList;
        }

        static bool IsEnablePinyinMatch(ItemsControl itemsControl)
        {
            // Reads the property through GetValue on any ItemsControl, so the static helpers work
            // without casting to IntellisenseComboBox. An enum value outside the three cases hits
            // default and returns false.
            bool isEnablePinyinMatch = false;
            string culture = LanguageHelper.Instance.CurrentCulture;
            // True for a culture such as "zh-CHS", because the name is lowercased before the
            // prefix test.
            bool isCurrentLanguageZh = culture.ToLower().StartsWith("zh-chs");


            PinyinMatchOptions pinyinMatchOption = (PinyinMatchOptions)itemsControl.GetValue(PinyinMatchOptionProperty);
            switch (pinyinMatchOption)
            {
                case PinyinMatchOptions.InZh:
                    isEnablePinyinMatch = isCurrentLanguageZh;
                    break;
                case PinyinMatchOptions.InAllLanguages:
                    isEnablePinyinMatch = true;
                    break;
                case PinyinMatchOptions.NotMatch:
                    isEnablePinyinMatch = false;
                    break;
                default:
                    break;
            }
            return isEnablePinyinMatch;
        }

        /// <summary>
        /// Gatekeeper for filtering. It returns early while Up/Down navigation runs (flag cleared
        /// in OnPreviewKeyDown), before the control is loaded, or for null text.
        /// </summary>
        private void TextUpdated(string newText, bool textBoxUpdated)
        {
            // 当用户向前搜索下拉列表项时，屏蔽它
            if (!_ShouldUpdateDropDownList)
            {
                return;
            }

            if (!this.IsLoaded) // 组件没有完全加载时（if with MultiBinding）
            {
                return;
            }

            if (newText == null)
            {
                return;
            }

            FilterDropDownList(this, newText);
        }

        /// <summary>
        /// Does nothing until both OriginalItemsSource and ResultItemsSource are set. The shown
        /// list is cleared and refilled in match order, keeping the same collection instance.
        /// Example: filter "ab" over [abc, xab, cd] leaves [abc, xab].
        /// </summary>
        private static void FilterDropDownList(ItemsControl itemsControl, string filterText)
        {
            IEnumerable originalItemsSource = itemsControl.GetValue(OriginalItemsSourceProperty) as IEnumerable;
            if (originalItemsSource == null)
            {
                return;
            }
            IEnumerable resultItemsSource = itemsControl.GetValue(ResultItemsSourceProperty) as IEnumerable;
            if (resultItemsSource == null)
            {
                return;
            }

            List<ItemMatchInfo> matchInfoList = MatchItems(itemsControl, filterText);

            IList resultItemsSourceCollection = resultItemsSource as IList;
            {
                resultItemsSourceCollection.Clear();
                foreach (var matchInfo in matchInfoList)
                {
                    resultItemsSourceCollection.Add(matchInfo.Item);
                }
            }
        }

        /// <summary>
        /// Builds one Regex and tests each item's candidate texts in order, stopping at the first
        /// success. Items with no matching text are left out, and the result keeps the order of the
        /// capture list.
        /// </summary>
        private static List<ItemMatchInfo> MatchItems(ItemsControl itemsControl,
            string filter)
        {
            var matchInfoList = new List<ItemMatchInfo>();

            // 处理正则搜索
            // 默认 Regex.Escape(filter)
            string rawFilter = Regex.Escape(filter);
            string pattern = null;
            var isUseRegularExpressions = (bool)itemsControl.GetValue(IsUseRegularExpressionsProperty);
            if (isUseRegularExpressions)
            {
                pattern = filter;
            }
            else
            {
                pattern = rawFilter;
            }
            var regexOptions = (RegexOptions)itemsControl.GetValue(RegexOptionsProperty);
            Regex regex = null;
            // An invalid user pattern such as "(" with regular expressions on throws
            // ArgumentException. The escaped text "\(" is used instead, and it always parses.
            try
            {
                regex = new Regex(pattern, regexOptions);
            }
            catch (ArgumentException)
            {
                pattern = rawFilter;
                regex = new Regex(pattern, regexOptions);
            }


            // Each element is cast to ItemCaptureSource, so this must hold the list that
            // CreateResultCaptureItemsSource built.
            IEnumerable resultCaptureItemsSource = (IEnumerable)itemsControl.GetValue(ResultCaptureItemsSourceProperty);

            foreach (ItemCaptureSource itemCaptureSource in resultCaptureItemsSource)
            {
                object item = itemCaptureSource.Item;
                CaptureSource captureSource = itemCaptureSource.CaptureSource;

                Match matchInfo = null;
                // Matching stops at the first text that succeeds. Example: for Texts [text,
                // pinyin, initials] and a filter found only in the initials, two failures are
                // followed by a success on the third.
                foreach (string text in captureSource.Texts)
                {
                    if (matchInfo == null || !matchInfo.Success)
                    {
                        matchInfo = regex.Match(text);
                    }
                    else
                    {
                        break;
                    }
                }

                if (matchInfo != null && matchInfo.Success)
                {
                    var itemInfo = new ItemMatchInfo
                    {
                        Item = item,
                        MatchInfo = matchInfo
                    };
                    matchInfoList.Add(itemInfo);
                }
            }
            return matchInfoList;
        }

        /// <summary>
        /// Hooks the text and selection handlers onto the template's editable TextBox. Without that
        /// part, filtering and auto-opening never run.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // 应用Template时获取这个部分的引用
            EditableTextBoxSite =
                GetTemplateChild(EditableTextBoxTemplateName) as TextBox;

            if (this.EditableTextBoxSite != null)
            {
                this.EditableTextBoxSite.TextChanged += 
                    new System.Windows.Controls.TextChangedEventHandler(OnEditableTextBoxTextChanged);
                // 姑且用selectionchanged取代selectiondependencychanged
                this.EditableTextBoxSite.SelectionChanged += new RoutedEventHandler(OnEditableTextBoxSelectionChanged);
            }
        }

        /// <summary>
        /// Detaches the handlers from the TextBox of the outgoing template; OnApplyTemplate then
        /// attaches them to the new part. A freshly created delegate still removes the earlier one,
        /// because delegates compare by target and method.
        /// </summary>
        protected override void OnTemplateChanged(ControlTemplate oldTemplate,
            ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);

            if (this.EditableTextBoxSite != null)
            {
                this.EditableTextBoxSite.TextChanged -= new TextChangedEventHandler(OnEditableTextBoxTextChanged);
                this.EditableTextBoxSite.SelectionChanged -= 
                    new RoutedEventHandler(OnEditableTextBoxSelectionChanged);
            }
        }

        /// <summary>
        /// Text changes caused by the base Up/Down handling reach TextUpdated while the flag is
        /// false and are not refiltered, so browsing does not shrink the list to the highlighted
        /// item. The flag is restored right after the base call.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                _ShouldUpdateDropDownList = false;
            }

            base.OnPreviewKeyDown(e);

            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                _ShouldUpdateDropDownList = true;
            }
        }

        /// <summary>
        ///OriginalItemsSource绑定后触发的更改只会影响到ResultItemsSource。
        /// </summary>
        private static void OriginalItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            object newValue = e.NewValue;
            // Null clears both derived lists. A source that is not an IList falls through both
            // branches and leaves them unchanged.
            if (newValue == null)
            {
                d.SetValue(ResultItemsSourceProperty, null);
                d.SetValue(ResultCaptureItemsSourceProperty, null);
            }
            else if (newValue is IList)
            {
                var newValueType = newValue.GetType();

                IList resultItemsSource = null;

                // An observable source type is instantiated fresh through its parameterless
                // constructor, so the shown list has the same type; for example, an
                // ObservableCollection<Person> source gives an empty ObservableCollection<Person>.
                if (newValue is INotifyCollectionChanged)
                {
                    resultItemsSource = Activator.CreateInstance(newValueType) as IList;
                }
                else
                {
                    // Otherwise an ObservableCollection with the same generic arguments is built
                    // so the shown list notifies the UI; a source without exactly one generic
                    // argument gets an ObservableCollection<object>.
                    var icGeneric = typeof(ObservableCollection<>).GetGenericTypeDefinition();
                    // For example, List<string> yields ObservableCollection<string>, while a
                    // non-generic ArrayList has no arguments and yields
                    // ObservableCollection<object>.
                    var icTypeArgs = newValueType.GetGenericArguments();
                    if (icTypeArgs.Length != 1)
                    {
                        icTypeArgs = new[] { typeof(object) };
                    }
                    var constructedType =
                    icGeneric.MakeGenericType(icTypeArgs); //生成ObservableCollection<T>泛型类型
                    resultItemsSource = Activator.CreateInstance(constructedType) as IList;
                }

                var itemCaptureSource = newValue as IList;
                // Items are copied, not filtered: the shown list starts as the whole source,
                // holding the same item references, and only a later text change narrows it.
                foreach (var item in itemCaptureSource)
                {
                    resultItemsSource.Add(item);
                }

                d.SetValue(ResultItemsSourceProperty, resultItemsSource);

                var comboBox = d as ItemsControl;

                // Runs after the new ResultItemsSource is set; the capture list is taken from the
                // control's Items rather than from newValue directly.
                IEnumerable resultCaptureItemsSource = CreateResultCaptureItemsSource(comboBox);
                d.SetValue(ResultCaptureItemsSourceProperty, resultCaptureItemsSource);
            }
        }

        /// <summary>
        /// A binding on the obsolete ItemsSource is moved whole to OriginalItemsSource, so later
        /// source updates keep flowing; a plain value is copied once.
        /// </summary>
        private static void ItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DependencyProperty dp = e.Property;
            // 如果是绑定则把绑定转到OriginalItemsSource，否则直接转交值
            bool isBinded = BindingOperations.IsDataBound(d, dp);
            if (isBinded)
            {
                Binding binding = BindingOperations.GetBinding(d, dp);
                // 把绑定转为OriginalItemsSource属性来绑定
                BindingOperations.ClearBinding(d, dp);
                BindingOperations.SetBinding(d, OriginalItemsSourceProperty, binding);
            }
            else
            {
                object newValue = e.NewValue;
                d.SetValue(OriginalItemsSourceProperty, newValue);
            }
        }

        private void OnEditableTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            Debug.Assert(_editableTextBoxSite == sender);

            if (!this.IsEditable)
            {
                return;
            }
            string newText = EditableTextBoxSite.Text;

            // Text cleared while the control is hidden is not filtered. Filtering empty text would
            // refill the list with every item, because an empty pattern matches any string.
            if (string.IsNullOrEmpty(newText) && !this.IsVisible)
            {
                return;
            }
            // 必须放在IsAutoOpenOnEdit之前，否则OnEditableTextBoxSelectionChanged
            // 执行的时候_ShouldUpdateDropDownList还是True
            // TextUpdate执行的时候_ShouldUpdateDropDownList才是有效的
            TextUpdated(newText, true);

            // Only the edit's first change is kept, and only while results exist. The selection
            // handler uses it to place the caret; for example, typing "c" after "ab" gives Offset
            // 2 and AddedLength 1, so the caret goes to 3.
            var items = this.GetValue(ResultItemsSourceProperty) as ICollection;
            if (items != null && items.Count > 0)
            {
                _TextChange = e.Changes.FirstOrDefault();
            }
            else
            {
                _TextChange = null;
            }

            // Any exception from a TextChanged handler is caught here and does not propagate into
            // the TextBox's own event.
            try
            {
                RaiseEvent(new RoutedEventArgs(TextChangedEvent));
            }
            catch
            {
            }
        }

        private void OnEditableTextBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }
            // Selection changes while this TextBox does not have keyboard focus are ignored.
            if (Keyboard.FocusedElement != sender)
            {
                return;
            }

            // This branch is reached only for selection changes raised synchronously while
            // OpenDropDown assigns IsDropDownOpen. If the whole text became selected and an edit
            // was recorded, setting CaretIndex collapses the selection just after the inserted
            // text, so a following Delete or Backspace does not erase everything.
            if (_IsDoingBackgroundOpenDropDown)
            {
                TextBox txt = sender as TextBox;
                if (txt != null && txt.SelectionLength != 0 && txt.SelectionLength == txt.Text?.Length)
                {
                    if (_TextChange != null)// 添加字符
                    {
                        txt.CaretIndex = _TextChange.Offset + _TextChange.AddedLength;
                    }
                }
                return;
            }

            // With no results and IsShowManagement on, a placeholder is added so the drop-down
            // still opens: an empty string for an IList<string>, otherwise null. Otherwise the
            // drop-down is closed; a null result list always closes it.
            var items = this.GetValue(ResultItemsSourceProperty) as ICollection;
            if (items == null || items.Count == 0)
            {
                if (IsShowManagement && items != null)
                {//IsShowManagement项目由编程人员处理，在单击管理按钮后才添加相应的数据选项，避免频繁add/remove
                    if (items is IList<string>)
                        (items as IList).Add(string.Empty);
                    else
                        (items as IList).Add(null);
                }
                else
                {
                    CloseDropDown();
                    return;
                }
            }

            // Example: a list of [""] or [null] gives true, [x] or any two entries give false, and
            // an empty or non-IList collection gives true.
            if (IsShowManagement)
            {
                var ilist = items as IList;
                if (ilist != null && ilist.Count > 0)
                {
                    if (ilist.Count == 1)
                    {
                        if (ilist[0] == null || string.Empty.Equals(ilist[0]))
                        {
                            IsShowZeroResult = true;
                        }
                        else
                        {
                            IsShowZeroResult = false;
                        }
                    }
                    else
                    {
                        IsShowZeroResult = false;
                    }
                }
                else
                {
                    IsShowZeroResult = true;
                }
            }

            AutoOpenOnEdit();
        }

        private void AutoOpenOnEdit()
        {
            if (IsAutoOpenOnEdit)
            {
                OpenDropDown();
            }
        }

        /// <summary>
        /// The open flag is true only for the IsDropDownOpen assignment, which scopes the caret
        /// branch of OnEditableTextBoxSelectionChanged. Calling this while already open changes
        /// nothing.
        /// </summary>
        private void OpenDropDown()
        {
            if (!this.IsDropDownOpen)
            {
                _IsDoingBackgroundOpenDropDown = true;
                this.IsDropDownOpen = true;
                _IsDoingBackgroundOpenDropDown = false;
            }
        }

        /// <summary>
        /// Does nothing when the drop-down is already closed.
        /// </summary>
        private void CloseDropDown()
        {
            if (this.IsDropDownOpen)
            {
                _IsDoingBackgroundCloseDropDown = true;
                this.IsDropDownOpen = false;
                _IsDoingBackgroundCloseDropDown = false;
            }
        }

        /// <summary>
        /// Re-raises the click as this control's bubbling ManagementClick event; nothing from the
        /// original click's arguments is passed on.
        /// </summary>
        void Management_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(ManagementClickEvent);
            this.RaiseEvent(args);
        }
    }

}
