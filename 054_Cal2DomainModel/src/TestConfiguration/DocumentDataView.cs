/*
 * Holds a document's metadata without the byte content, plus fields used only for display:
 * IsChecked from ICheckedObject, DescriptionInfo, FileTypeName and TemplateTypeName, all excluded
 * from mapping. CreateFromDocumentData and DocumentData.CreateFromDocumentDataView convert between
 * the two types over their shared fields. Clone makes a separate copy, and
 * GetFileName_FileName_FileID builds the same FileID-tagged name as the DocumentData method. Only
 * IsDefault, IsEnable and SequenceNumber go through SetPropertyValue; every other property is a
 * plain store.
 */
using System;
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
    public class DocumentDataView : SimpleViewModel, ISequencedObject, ICheckedObject
    {
        #region 属性
        public string FileID { get; set; }

        public string FileType { get; set; }

        public string FileName { get; set; }

        public int FileVersion { get; set; }

        public string Tag { get; set; }

        public string Tag2 { get; set; }

        public string Tag3 { get; set; }

        public string OwnerID { get; set; }

        public string Encoding { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string CheckCode { get; set; }

        public string Operator { get; set; }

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
        /// Defaults to true, matching DocumentData, so a view made with the parameterless
        /// constructor counts as enabled.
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
        /// Never set by CreateFromDocumentData or Clone, so a converted or cloned view has this
        /// null.
        /// </summary>
        [NotMapped]
        public virtual ICollection<DocumentTag> DocumentTags
        {
            get;
            set;
        }
        #endregion
        #region 自定义属性(不映射到数据库)
        /// <summary>
        /// 序号，用于界面显示
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        /// <summary>
        /// A plain auto-property with no SetPropertyValue call. Both conversions and Clone leave it
        /// out, so every new or copied view starts unchecked.
        /// </summary>
        [NotMapped]
        public bool IsChecked { get; set; }

        private string _DescriptionInfo;
        /// <summary>
        /// 描述
        /// </summary>
        [NotMapped]
        public string DescriptionInfo
        {
            get { return _DescriptionInfo; }
            // A plain setter: unlike IsDefault, a change to DescriptionInfo, FileTypeName or
            // TemplateTypeName does not pass through SetPropertyValue.
            set { _DescriptionInfo = value; }
        }
        private string _FileTypeName;
        /// <summary>
        /// 文件类型名称
        /// </summary>
        [NotMapped]
        public string FileTypeName
        {
            get { return _FileTypeName; }
            set { _FileTypeName = value; }
        }
        private string _TemplateTypeName;
        /// <summary>
        /// 模板类型名称
        /// </summary>
        [NotMapped]
        public string TemplateTypeName
        {
            get { return _TemplateTypeName; }
            set { _TemplateTypeName = value; }
        }
        #endregion
        #region 构造函数
        public DocumentDataView() : base() { }
        #endregion
        #region GoF
        /// <summary>
        /// Copies the shared fields one by one. DataStream has no place here, so a view never
        /// carries document bytes, and DescriptionInfo, FileTypeName and TemplateTypeName stay
        /// null. Converting back with DocumentData.CreateFromDocumentDataView therefore gives a
        /// record whose DataStream is null.
        /// </summary>
        public static DocumentDataView CreateFromDocumentData(DocumentData documentData)
        {
            DocumentDataView result = new DocumentDataView()
            {
                FileID = documentData.FileID,
                FileType = documentData.FileType,
                FileName = documentData.FileName,
                FileVersion = documentData.FileVersion,
                Tag = documentData.Tag,
                Tag2 = documentData.Tag2,
                Tag3 = documentData.Tag3,
                OwnerID = documentData.OwnerID,
                Encoding = documentData.Encoding,
                CreateDate = documentData.CreateDate,
                UpdateDate = documentData.UpdateDate,
                CheckCode = documentData.CheckCode,
                Operator = documentData.Operator,
                IsDefault = documentData.IsDefault,
                IsEnable = documentData.IsEnable,
                Tag4 = documentData.Tag4,
                Tag5 = documentData.Tag5,
                Tag6 = documentData.Tag6,
                Tag7 = documentData.Tag7,
                SequenceNumber = documentData.SequenceNumber
            };
            return result;
        }
        #endregion
        #region 方法
        /// <summary>
        /// 复制
        /// </summary>
        public DocumentDataView Clone()
        {
            // Builds a new view field by field instead of returning this instance. DescriptionInfo
            // and FileTypeName are copied, but TemplateTypeName, IsChecked and DocumentTags are
            // not, so in the copy they are null or false.
            DocumentDataView result = new DocumentDataView()
            {
                FileID = this.FileID,
                FileType = this.FileType,
                FileName = this.FileName,
                FileVersion = this.FileVersion,
                Tag = this.Tag,
                Tag2 = this.Tag2,
                Tag3 = this.Tag3,
                OwnerID = this.OwnerID,
                Encoding = this.Encoding,
                CreateDate = this.CreateDate,
                UpdateDate = this.UpdateDate,
                CheckCode = this.CheckCode,
                Operator = this.Operator,
                IsDefault = this.IsDefault,
                IsEnable = this.IsEnable,
                Tag4 = this.Tag4,
                Tag5 = this.Tag5,
                Tag6 = this.Tag6,
                Tag7 = this.Tag7,
                SequenceNumber = this.SequenceNumber,
                DescriptionInfo = this.DescriptionInfo,
                FileTypeName = this.FileTypeName
            };
            return result;
        }
        public string GetFileName_FileName_FileID()
        {
            // Follows the same rule as the DocumentData method: the directory is dropped and
            // FileID goes before the last extension, so "report.xlsx" with FileID "7" becomes
            // "report_7.xlsx".
            string fileName = Path.GetFileNameWithoutExtension(FileName);
            string extName = Path.GetExtension(FileName);
            string newFileName = string.Format("{0}_{1}{2}", fileName, FileID, extName);

            return newFileName;
        }
        #endregion
    }
}
