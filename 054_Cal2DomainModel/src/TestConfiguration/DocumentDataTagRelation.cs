/*
 * Builds link records between documents and tags, each record with a new ID. The single-pair
 * factory checks its two inputs. The collection overload pairs every document with every tag
 * through it and skips invalid pairs. The two mixed overloads wrap their single argument in a
 * one-item list and delegate.
 */
using Cal2.Core;
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.TestConfiguration
{
	/// <summary>
	/// 携带标签的图片，这是两个类的关联关系
	/// </summary>
	public class DocumentDataTagRelation
	{
		/// <summary>
		/// 关系ID
		/// </summary>
		public string ID { get; set; }

		/// <summary>
		/// 图片ID
		/// </summary>
		public string DocumentID { get; set; }

		/// <summary>
		/// 对应的标签ID
		/// </summary>
		public string DocumentTagID { get; set; }

		/// <summary>
		/// 通过两个实体类创建一个关联的关系
		/// </summary>
		/// <param name="documentData"></param>
		/// <param name="documentTag"></param>
		/// <returns></returns>
		public static DocumentDataTagRelation CreateFromTwoEntity(DocumentData documentData, DocumentTag documentTag)
		{
			// A document without a FileID, or a tag without an ID, yields null rather than an
			// exception.
			if (documentData == null || string.IsNullOrEmpty(documentData.FileID))
			{
				return null;
			}
			if (documentTag == null || string.IsNullOrEmpty(documentTag.ID))
			{
				return null;
			}
			var result = new DocumentDataTagRelation()
				{
					ID = Cal2Guid.NewGuid(),
					DocumentID = documentData.FileID,
					DocumentTagID = documentTag.ID
				};
			return result;
		}

		public static List<DocumentDataTagRelation> CreateFromTwoEntity(IEnumerable<DocumentData> documentDataCollection, IEnumerable<DocumentTag> documentTagCollection)
		{
			// A null or empty input gives null, not an empty list, so callers must check for both.
			// Count() enumerates each sequence once more before the loops do.
			if (documentDataCollection == null || documentDataCollection.Count() == 0)
			{
				return null;
			}
			if (documentTagCollection == null || documentTagCollection.Count() == 0)
			{
				return null;
			}
			var result = new List<DocumentDataTagRelation>();
			// This is a cross product: 2 documents and 3 tags give 6 relations if all are valid.
			foreach (var documentData in documentDataCollection)
			{
				foreach (var documentTag in documentTagCollection)
				{
					var item = CreateFromTwoEntity(documentData, documentTag);
					if (item != null)
					{
						result.Add(item);
					}
				}
			}
			return result;
		}

		public static List<DocumentDataTagRelation> CreateFromTwoEntity(DocumentData documentData, IEnumerable<DocumentTag> documentTagCollection)
		{
			// Passing a null document still makes a one-item list. Every pair is then rejected,
			// and the result is an empty list, not null.
			return CreateFromTwoEntity(new List<DocumentData>() { documentData }, documentTagCollection);
		}

		public static List<DocumentDataTagRelation> CreateFromTwoEntity(IEnumerable<DocumentData> documentDataCollection, DocumentTag documentTag)
		{
			return CreateFromTwoEntity(documentDataCollection, new List<DocumentTag>() { documentTag });
		}
	}
}
