/*
 * Holds one grid column's saved layout: a name, its position in the design and on screen, width,
 * visibility and an optional replacement header. It is written with Newtonsoft.Json, and the two
 * header fields marked JsonIgnore stay out of the file, so they must be refilled at run time. The
 * two static methods copy state from a DataGridColumn. CreateFromDataGridColumn fills only fields
 * that are still unset. UpdateWithDataGridColumn overwrites the fields that follow the live
 * column. Neither method touches DesignIndex, DesignHeader or OverrideHeader, so callers set
 * those.
 */
using Newtonsoft.Json;
using System;
using System.Windows.Controls;

namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    public class ColumnConfigInfo
    {
        #region Backing Store
        string _Name;
        int? _DisplayIndex;
        DataGridLength _Width;
        System.Windows.Visibility _Visibility;
        #endregion

        #region Public Properties
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        [JsonIgnore]
        public object DesignHeader { get; set; }

        [JsonIgnore]
        public object Header { get; set; }

        /// <summary>
        /// Not ignored by the serializer, so a header the user renamed is kept in the file across
        /// runs.
        /// </summary>
        public object OverrideHeader { get; set; }

        /// <summary>
        /// The column's position in the grid's Columns collection, which saved entries are matched
        /// against; no factory method here assigns it.
        /// </summary>
        public int DesignIndex { get; set; }

        /// <summary>
        /// Nullable so CreateFromDataGridColumn can tell "not set" from a real index 0.
        /// </summary>
        public int? DisplayIndex
        {
            get
            {
                return _DisplayIndex;
            }
            set
            {
                _DisplayIndex = value;
            }
        }

        public DataGridLength Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        public System.Windows.Visibility Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                _Visibility = value;
            }
        }

        #endregion

        /// <summary>
        /// Fills only the gaps in basedOn, or in a new instance when it is null. For example, a
        /// basedOn with DisplayIndex 3 keeps 3 even if the column reports 0.
        /// </summary>
        public static ColumnConfigInfo CreateFromDataGridColumn(DataGridColumn dataGridColumn, ColumnConfigInfo basedOn = null)
        {
            ColumnConfigInfo result = basedOn;
            if (result == null)
            {
                result = new ColumnConfigInfo();
            }

            if (result.Name == null)
            {
                // The name prefers SortMemberPath and falls back to the header's text.
                result.Name = dataGridColumn.SortMemberPath ?? dataGridColumn.Header?.ToString();
            }

            if (result.Header == null || String.IsNullOrEmpty(result.Header?.ToString()))
            {
                result.Header = dataGridColumn.Header;
            }

            if (!result.DisplayIndex.HasValue)
            {
                result.DisplayIndex = dataGridColumn.DisplayIndex;
            }

            if (result.Width == default(DataGridLength))
            {
                result.Width = dataGridColumn.Width;
            }

            // default(Visibility) is Visible, so a stored Visible counts as unset and takes the
            // column's current visibility.
            if (result.Visibility == default(System.Windows.Visibility))
            {
                result.Visibility = dataGridColumn.Visibility;
            }

            return result;
        }

        /// <summary>
        /// Overwrites name, header, display index, width and visibility from the column. When
        /// target is not null the same instance is returned, so callers may ignore the result.
        /// </summary>
        public static ColumnConfigInfo UpdateWithDataGridColumn(ColumnConfigInfo target, DataGridColumn dataGridColumn)
        {
            ColumnConfigInfo result = target;
            if (result == null)
            {
                result = new ColumnConfigInfo();
            }
            result.Name = dataGridColumn.SortMemberPath ?? dataGridColumn.Header?.ToString();
            result.Header = dataGridColumn.Header;
            result.DisplayIndex = dataGridColumn.DisplayIndex;
            result.Width = dataGridColumn.Width;
            result.Visibility = dataGridColumn.Visibility;
            return result;
        }
    }
}
