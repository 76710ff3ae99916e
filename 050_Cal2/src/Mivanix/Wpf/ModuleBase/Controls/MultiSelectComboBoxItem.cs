/*
 * Holds one option of a multi-select list: an ID, a display title, an arbitrary payload object and
 * a selection flag. Each setter routes through the inherited SetPropertyValue helper, with a
 * selector for the property being set.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase.Controls
{
    public class MultiSelectComboBoxItem : SimpleViewModel
    {
        private string _ID;
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, () => Title); }
        }

        private object _Data;
        public object Data
        {
            get { return _Data; }
            set { SetPropertyValue(ref _Data, value, () => Data); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// The control's checkboxes and its select-all logic both toggle this flag. The same
        /// instance can sit in a caller's collection and in the control's display list at once.
        /// </summary>
        public bool IsSelected
        {
            set { SetPropertyValue(ref _isSelected, value, () => IsSelected); }
            get { return _isSelected; }
        }

        public MultiSelectComboBoxItem(string id, string title, object data)
        {
            this.ID = id;
            this.Title = title;
            this.Data = data;
        }
    }
}
