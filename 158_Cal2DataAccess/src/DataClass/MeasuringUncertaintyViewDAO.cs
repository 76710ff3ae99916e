/*
 * Reads measuring-uncertainty view rows through a short-lived Cal2Context and hands them to the UI
 * as observable collections. GetData loads every row sorted by class, type and newest creation
 * date. It then replaces each row's Name with localized text through SetResources.
 * GetDataByCondition narrows the rows to the UUT types the current user may see, and optionally to
 * the tree node the user selected, then returns one page ordered newest first.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;

namespace Cal2.DataAccess.DataClass
{
	public class MeasuringUncertaintyViewDAO
	{
		public static ObservableCollection<MeasuringUncertaintyView> GetData()
		{
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				// Load attaches the rows to the context so that Local holds them; Local is what is
				// returned, and it stays usable after the context is disposed.
				Cal2DB.MeasuringUncertaintyViews.OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();

				ICollection<MeasuringUncertaintyView> uncertaintyList = Cal2DB.MeasuringUncertaintyViews.Local;
				// Names are changed on tracked entities but no SaveChanges follows, so the
				// localized text is kept in memory only.
				SetResources(uncertaintyList);
				return Cal2DB.MeasuringUncertaintyViews.Local;
			}
		}

		/// <summary>
		/// 设置本地化资源
		/// </summary>
		/// <param name="uncertaintyList"></param>
		public static void SetResources(ICollection<MeasuringUncertaintyView> uncertaintyList)
		{
			if (uncertaintyList == null) return;

			foreach (MeasuringUncertaintyView uncertainty in uncertaintyList)
			{
				// Rows without a resource name, or whose lookup yields an empty string, keep the
				// Name read from the database.
				if (!string.IsNullOrEmpty(uncertainty.ResxName))
				{
					string key = LanguageHelper.Instance.GetString(uncertainty.ResxName);

					if (!string.IsNullOrEmpty(key))
						uncertainty.Name = key;
				}
			}
		}

		public static ObservableCollection<MeasuringUncertaintyView> GetDataByCondition(PagingConfig pagingConfig, TreeViewNode uutTypeNode)
		{
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				List<int> allUUTTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();//有权限查看的uuttypeidlist

				var result = from l in Cal2DB.MeasuringUncertaintyViews
							 where allUUTTypeIDList.Contains(l.UUTTypeID)
							 select l;

				// A null node means no selection, so only the permission filter applies; each node
				// kind adds its filter on top, so the result is the intersection of both.
				if (uutTypeNode != null)
				{
					if (uutTypeNode is UUTTypeTreeviewNode)
					{
						int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
						result = result.Where(t => t.UUTTypeID == uutTypeID);
					}
					else if (uutTypeNode is UUTClassificationsTreeviewNode)//设备分类
					{
						int? uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
						result = result.Where(t => t.UUTClassID == uutClassID);
					}
					else if (uutTypeNode is UUTTypeGroupTreeviewNode)//包含分类和设备类型
					{
						// The group node collects the type IDs under it into this list, which then
						// acts as an IN filter on the query.
						List<long> uutTypeIDList = new List<long>();
						UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);

						result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
					}
				}

				var list = result.OrderByDescending(t => t.CreateDate).TurnToPage(pagingConfig).ToList();

				// Sequence numbering starts at the first row of the page: a SkipCount of 20 gives
				// 21, and without a paging config null is passed.
				list.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);

				// Local holds just the rows materialized by ToList above, since the context was
				// created fresh for this call.
				return new ObservableCollection<MeasuringUncertaintyView>(Cal2DB.MeasuringUncertaintyViews.Local);
			}
		}
	}
}
