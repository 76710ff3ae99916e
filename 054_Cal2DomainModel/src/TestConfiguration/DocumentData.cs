/*
 * Holds one stored document's identity, type, name, raw bytes in DataStream, version, owner,
 * encoding, audit fields and spare tag strings. Most values are plain properties, but IsDefault,
 * IsEnable and SequenceNumber go through SetPropertyValue from SimpleViewModel.
 * CreateFromDocumentDataView builds an instance from a DocumentDataView, which has no byte
 * content, so a document built that way starts with DataStream null. GetFileName_FileName_FileID
 * derives a file name that embeds FileID.
 */
using System;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Core;
using Cal2.Core.Interfaces;
using System.IO;
namespace Cal2.DomainModel.TestConfiguration
{
    public class DocumentData : SimpleViewModel, ISequencedObject
    {
        #region 属性
        public string FileID { get; set; }

        public string FileType { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Raw document content, and the one stored field that DocumentDataView lacks, so
        /// converting through the view drops it.
        /// </summary>
        public byte[] DataStream { get; set; }

        public int FileVersion { get; set; }

        public string Tag { get; set; }

        public string OwnerID { get; set; }

        public string Encoding { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public string CheckCode { get; set; }

        public string Tag2 { get; set; }

        public string Tag3 { get; set; }

        private bool? _IsDefault;
        /// <summary>
        /// 是否被选中 默认为False
        /// </summary>
        public bool? IsDefault
        {
            get { return _IsDefault; }
            set
            {
                SetPropertyValue(ref _IsDefault, value, () => IsDefault);
            }
        }
        /// <summary>
        /// Starts as true, so a new document is enabled unless told otherwise; IsDefault starts as
        /// null.
        /// </summary>
        private bool? _IsEnable = true;
        /// <summary>
        /// 是否生效 默认为true
        /// </summary>
        public bool? IsEnable
        {
            get { return _IsEnable; }
            set
            {
                SetPropertyValue(ref _IsEnable, value, () => IsEnable);
            }
        }
        /// <summary>
        /// 备用4
        /// </summary>
        public string Tag4 { get; set; }
        /// <summary>
        /// 备用5
        /// </summary>
        public string Tag5 { get; set; }
        /// <summary>
        /// 备用6
        /// </summary>
        public string Tag6 { get; set; }
        /// <summary>
        /// 备用7
        /// </summary>
        public string Tag7 { get; set; }
        #endregion
        #region  关系属性
        /// <summary>
        /// Excluded from entity mapping and never filled by CreateFromDocumentDataView, so it stays
        /// null unless assigned.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMappedAttribute()]
        public virtual ICollection<DocumentTag> DocumentTags
        {
            get;
            set;
        }
        #endregion
        #region 自定义属性(不映射到数据库)
        private int _SequenceNumber;
        /// <summary>
        /// Excluded from mapping, so the order is held in memory only; the view conversions copy it
        /// across.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        #endregion
        #region 构造函数
        public DocumentData() : base() { }
        #endregion
        #region GoF
        /// <summary>
        /// Copies every field the two types share. DataStream and DocumentTags have no counterpart
        /// in the view and stay null, and the view's display-only fields such as FileTypeName are
        /// not carried over. A null argument throws NullReferenceException on the first property
        /// read.
        /// </summary>
        public static DocumentData CreateFromDocumentDataView(DocumentDataView documentDataView)
        {
            DocumentData result = new DocumentData()
            {
                FileID = documentDataView.FileID,
                FileType = documentDataView.FileType,
                FileName = documentDataView.FileName,
                FileVersion = documentDataView.FileVersion,
                Tag = documentDataView.Tag,
                Tag2 = documentDataView.Tag2,
                Tag3 = documentDataView.Tag3,
                OwnerID = documentDataView.OwnerID,
                Encoding = documentDataView.Encoding,
                CreateDate = documentDataView.CreateDate,
                UpdateDate = documentDataView.UpdateDate,
                CheckCode = documentDataView.CheckCode,
                Operator = documentDataView.Operator,
                IsDefault = documentDataView.IsDefault,
                IsEnable = documentDataView.IsEnable,
                Tag4 = documentDataView.Tag4,
                Tag5 = documentDataView.Tag5,
                Tag6 = documentDataView.Tag6,
                Tag7 = documentDataView.Tag7,
                SequenceNumber = documentDataView.SequenceNumber
            };
            return result;
        }
        #endregion
        #region 方法
        public string GetFileName_FileName_FileID()
        {
            // The Path helpers drop any directory and split at the last dot. For FileName
            // "C:\docs\a.b.txt" and FileID "42" the result is "a.b_42.txt". A name with no dot,
            // such as "a", gives "a_42".
            string fileName = Path.GetFileNameWithoutExtension(FileName);
            string extName = Path.GetExtension(FileName);
            string newFileName = string.Format("{0}_{1}{2}", fileName, FileID, extName);

            return newFileName;
        }
        #endregion
    }
}
