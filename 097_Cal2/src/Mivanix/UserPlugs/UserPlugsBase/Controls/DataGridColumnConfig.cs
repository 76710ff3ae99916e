/*
 * Holds one grid column's settings as a bindable view model and converts them into a
 * ColumnConfigInfo. Each property keeps its value in a backing field and assigns it through
 * SetPropertyValue from SimpleViewModel, so bound views can follow changes. The setting dialog's
 * view model moves these objects between its shown and hidden lists and rewrites DisplayIndex,
 * IsSelected and Visible. ToColumnConfigInfo then turns the edited state into the header, order,
 * width and visibility values a grid column uses.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Mvvm;
namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    /// <summary>
    /// DataGridColumn對應屬性類
    /// </summary>
    public class DataGridColumnConfig : SimpleViewModel
    {
        #region 屬性

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        /// <summary>
        /// Kept apart from DisplayIndex: the setting dialog renumbers DisplayIndex but never writes
        /// DesignIndex, and ToColumnConfigInfo copies both.
        /// </summary>
        private int _DesignIndex;
        public int DesignIndex
        {
            get { return _DesignIndex; }
            set
            {
                SetPropertyValue(ref _DesignIndex, value, () => DesignIndex);
            }
        }

        private string _Display;
        /// <summary>
        /// 欄位標題
        /// </summary>
        public string Display
        {
            get { return _Display; }
            set
            {
                SetPropertyValue(ref _Display, value, () => Display);
            }
        }

        /// <summary>
        /// In the setting dialog this is a 1-based position inside whichever list (shown or hidden)
        /// holds the column, rewritten by ColumnResort after every move.
        /// </summary>
        private int _DisplayIndex;
        /// <summary>
        /// 欄位順序
        /// </summary>
        public int DisplayIndex
        {
            get { return _DisplayIndex; }
            set
            {
                SetPropertyValue(ref _DisplayIndex, value, () => DisplayIndex);
            }
        }

        private bool _Visible;
        /// <summary>
        /// 是否顯示
        /// </summary>
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                SetPropertyValue(ref _Visible, value, () => Visible);
            }
        }

        private bool _CustomColumnWidth;
        /// <summary>
        /// 是否客製寬度
        /// </summary>
        public bool CustomColumnWidth
        {
            get { return _CustomColumnWidth; }
            set
            {
                SetPropertyValue(ref _CustomColumnWidth, value, () => CustomColumnWidth);
            }
        }

        /// <summary>
        /// Only takes effect when CustomColumnWidth is true; otherwise ToColumnConfigInfo ignores
        /// it and uses an automatic width.
        /// </summary>
        private double _ColumnWidth = 100;
        /// <summary>
        /// 欄位寬度
        /// </summary>
        public double ColumnWidth
        {
            get { return _ColumnWidth; }
            set
            {
                SetPropertyValue(ref _ColumnWidth, value, () => ColumnWidth);
            }
        }

        /// <summary>
        /// Toggled by the setting dialog each time a hidden column is clicked, so several hidden
        /// columns can be marked and shown together; cleared when the column moves to the shown
        /// list.
        /// </summary>
        private bool _IsSelected;
        /// <summary>
        /// 列表多選
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }

        private string _DesignDisplay;
        /// <summary>
        /// 表頭欄位標題
        /// </summary>
        public string DesignDisplay
        {
            get { return _DesignDisplay; }
            set
            {
                SetPropertyValue(ref _DesignDisplay, value, () => DesignDisplay);
            }
        }

        private string _RenameDisplay;
        /// <summary>
        /// 重新命名的欄位標題
        /// </summary>
        public string RenameDisplay
        {
            get { return _RenameDisplay; }
            set
            {
                SetPropertyValue(ref _RenameDisplay, value, () => RenameDisplay);
            }
        }
        #endregion

        /// <summary>
        /// 按照個人顯示模板轉換
        /// </summary>
        /// <returns></returns>
        public ColumnConfigInfo ToColumnConfigInfo()
        {
            // Empty or null header texts become null rather than empty strings. Width is fixed
            // only with CustomColumnWidth: CustomColumnWidth true with ColumnWidth 100 gives a
            // DataGridLength of 100, while false gives DataGridLength.Auto whatever ColumnWidth
            // holds. Visible false maps to Visibility.Hidden.
            ColumnConfigInfo config = new ColumnConfigInfo {
                Name = Name,
                DesignHeader = string.IsNullOrEmpty(DesignDisplay) ? null : DesignDisplay,
                Header = string.IsNullOrEmpty(Display) ? null : Display,
                OverrideHeader = string.IsNullOrEmpty(RenameDisplay) ? null : RenameDisplay,
                DesignIndex = DesignIndex,
                DisplayIndex = DisplayIndex,
                Width = CustomColumnWidth ? new DataGridLength(ColumnWidth) : DataGridLength.Auto,
                Visibility = Visible ? Visibility.Visible : Visibility.Hidden
            };
            return config;
        }
    }
}
