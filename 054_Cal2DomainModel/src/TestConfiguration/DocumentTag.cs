/*
 * A tag that can be attached to documents, stored with a parent ID for nesting, audit dates and an
 * operator.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace Cal2.DomainModel.TestConfiguration
{
	/// <summary>
	/// 附加的图片标签
	/// </summary>
	public class DocumentTag
	{
		/// <summary>
		/// The ParentID value for a top-level tag.
		/// </summary>
		public const string ROOT_ID = "-1";

		public string ID { get; set; }

		public string ParentID { get; set; }

		public string TagName { get; set; }

		public string ResxTagName { get; set; }

		public bool IsSystemBuildin { get; set; }

		public DateTime? CreateDate { get; set; }

		public DateTime? UpdateDate { get; set; }

		public string Operator { get; set; }

		[NotMapped]
		public string Name
		{
			// System tags take their text from the localization resource key. User tags show
			// TagName as stored.
			get { return IsSystemBuildin ? Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(ResxTagName) : TagName; }
		}
	}
}
