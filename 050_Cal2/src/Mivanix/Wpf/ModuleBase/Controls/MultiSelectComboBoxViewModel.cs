/*
 * Builds a list of selectable items from (ID, title, payload) tuples and a comma-separated string
 * of preselected IDs. It reports the current selection back as comma-joined IDs and titles, and
 * both summaries are recomputed on each read from the items' IsSelected flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Controls
{
    public class MultiSelectComboBoxViewModel : Cal2.Windows.Mvvm.SimpleViewModel
    {
        private ObservableCollection<MultiSelectComboBoxItem> _ItemSource;
        /// <summary>
        /// 数据
        /// </summary>
        public ObservableCollection<MultiSelectComboBoxItem> ItemSource
        {
            get { return _ItemSource; }
            set { SetPropertyValue(ref _ItemSource, value, () => ItemSource); }
        }
        /// <summary>
        /// 已选项
        /// </summary>
        public string SelectedItemIDList
        {
            get
            {
                if (ItemSource == null)
                    return null;
                try
                {
                    // A null source gives null here, while an exception during enumeration gives
                    // an empty string.
                    return string.Join(",", ItemSource.Where(t => t.IsSelected).Select(t => t.ID).ToList());
                }
                catch
                {
                    return "";
                }
            }
        }

        public string SelectedItemText
        {
            get
            {
                string result = "";
                try
                {
                    if (ItemSource != null)
                        result = string.Join(",", ItemSource.Where(t => t.IsSelected).Select(t => t.Title).ToList());
                }
                catch
                {
                }
                finally
                {
                    // This runs after the try block, so both "nothing selected" and a failed read
                    // yield the placeholder "/".
                    if (string.IsNullOrEmpty(result))
                        result = "/";
                }
                return result;
            }
        }

        public MultiSelectComboBoxViewModel(List<Tuple<string, string, object>> dataSource, string selectedIDs)
        {
            ItemSource = new ObservableCollection<MultiSelectComboBoxItem>();

            // Null or empty data still leaves an empty, non-null collection.
            if (dataSource == null || dataSource.Count == 0)
                return;

            List<string> selectedIDList = new List<string>();
            // The split is exact, with no trimming. "1,3" preselects IDs "1" and "3", but "1, 3"
            // yields " 3", which matches nothing.
            if (selectedIDs != null)
                selectedIDList.AddRange(selectedIDs.Split(','));

            for (int i = 0; i < dataSource.Count; i++)
            {
                MultiSelectComboBoxItem item = new MultiSelectComboBoxItem(dataSource[i].Item1, dataSource[i].Item2, dataSource[i].Item3);
                // Contains compares strings ordinally. A null selectedIDs leaves every item
                // unselected.
                item.IsSelected = selectedIDList.Contains(dataSource[i].Item1);
                ItemSource.Add(item);
            }
        }
    }
}
