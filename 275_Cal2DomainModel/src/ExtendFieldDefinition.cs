/*
 * Describes an extension field defined for a table: its name, caption, value type and data type,
 * with default and initial values held as raw bytes. IDataErrorInfo validation covers the two
 * required names.
 */
using System;
using System.ComponentModel;

namespace Cal2.DomainModel
{
    public class ExtendFieldDefinition : INotifyPropertyChanged, IDataErrorInfo
    {
        #region 数据库字段
        public long ID { get; set; }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        public string Caption { get; set; }

        public string ValueType { get; set; }

        public byte DataType { get; set; }

        public byte[] DefaultValue { get; set; }

        public byte[] CollectionInitValues { get; set; }

        public Nullable<bool> IsEnable { get; set; }

        public Nullable<bool> IsDelete { get; set; }

        public Nullable<DateTime> CreateDate { get; set; }

        public string Operator { get; set; }
        #endregion

        #region 不映射到数据库的字段
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty string reports no object-level error; validation happens per column in the
        /// indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Both TableName and FieldName are required, and each yields the message when it is null
        /// or empty. Any other column, or a filled value, returns null, which means valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "TableName")
                {
                    if (string.IsNullOrEmpty(TableName))
                    {
                        return "This field cannot be empty";
                    }
                }

                if (columnName == "FieldName")
                {
                    if (string.IsNullOrEmpty(FieldName))
                    {
                        return "This field cannot be empty";
                    }
                }
                return null;
            }
        }

        #endregion
    }
}
