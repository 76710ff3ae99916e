/*
 * Manages each user's personal queue of calibration data records, stored as MyCalibratorCalData
 * rows keyed by user ID and DataID. UpdateQueues, RemoveItem and ClearAll work for the signed-in
 * user taken from the running application. GetMyTestQueues reads that queue back as views,
 * filtered by the user's permitted UUT types and the selected tree node. AddTasks, RemoveTasks and
 * Clear take the user ID as a parameter instead and report the rows they added or deleted through
 * out lists. Every method opens its own Cal2Context and commits with a single SaveChanges.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;

namespace Cal2.DataAccess.DataClass
{
	public class MyCalibratorCalDataDAO
	{
		public static bool UpdateQueues(ObservableCollection<CalibrationDataView> calDataViewList)
		{
			bool hasUpdate = false;

			// hasUpdate stays false only for a null or empty list, which leads to the failure
			// message below; an exception from SaveChanges leaves the method before any message is
			// shown.
			if (calDataViewList != null && calDataViewList.Count > 0)
			{
				IApp app = Application.Current as IApp;

				using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
				{
					foreach (var calData in calDataViewList)
					{
						// The lookup queries the database, so queue rows added earlier in this
						// loop but not yet saved are not seen by it. Entries that already exist
						// are left as they are and keep their original AddQueueTime.
						MyCalibratorCalData matchItem = Cal2DB.MyCalibratorCalDatas.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.DataID == calData.DataID);
						if (matchItem == null)
						{
							matchItem = new MyCalibratorCalData()
							{
								NewUserID = app.NewUserID,
								DataID = calData.DataID,
								AddQueueTime = DateTime.Now
							};
							Cal2DB.MyCalibratorCalDatas.Add(matchItem);
						}
					}

					Cal2DB.SaveChanges();
					hasUpdate = true;
				}
			}

			if (hasUpdate)
			{
				// The count shown is the size of the input list, including items that were already
				// queued.
				ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_ADDTASKQUEUESUCCESS"), calDataViewList.Count));
			}
			else
			{
				ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
			}

			return hasUpdate;
		}

		public static ObservableCollection<MyCalibratorCalDataView> GetMyTestQueues(TreeViewNode uutTypeNode)
		{
			IApp app = Application.Current as IApp;
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				var result = from l in Cal2DB.MyCalibratorCalDataViews
							 where l.NewUserID == app.NewUserID
							 select l;

				List<int> allUUTTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();//有权限查看的uuttypeidlist
				// Restricts the views to the UUT types the user is allowed to view before the
				// tree-node filter narrows them further.
				result = result.Where(t => allUUTTypeIDList.Contains((int)t.UUTTypeID));
				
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
						List<long> uutTypeIDList = new List<long>();
						UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
						
						result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
					}
				}

				// Load attaches the matching views to the fresh context, so Local afterwards holds
				// exactly this user's filtered queue; it is localized and returned as is.
				result.OrderByDescending(t => t.AddQueueTime).Load();

				SetResources(Cal2DB.MyCalibratorCalDataViews.Local);
				return Cal2DB.MyCalibratorCalDataViews.Local;
			}
		}

		public static bool RemoveItem(ObservableCollection<MyCalibratorCalDataView> UUTSelectedItems)
		{
			IApp app = Application.Current as IApp;
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				foreach (MyCalibratorCalDataView task in UUTSelectedItems)
				{
					MyCalibratorCalData matchItem = Cal2DB.MyCalibratorCalDatas.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.DataID == task.DataID);
					if (matchItem != null)
						Cal2DB.MyCalibratorCalDatas.Remove(matchItem);
				}

				// True only when at least one row was deleted; an empty selection, or one whose
				// entries are no longer queued, returns false.
				return Cal2DB.SaveChanges() > 0;
			}
		}

		public static bool ClearAll(TreeViewNode uutTypeNode)
		{
			IApp app = Application.Current as IApp;
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				var result = from l in Cal2DB.MyCalibratorCalDataViews
							 where l.NewUserID == app.NewUserID
							 select l;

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
						List<long> uutTypeIDList = new List<long>();
						UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);

						result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
					}
				}

				// The views serve only to find which DataIDs to remove; the matching queue rows
				// are looked up one by one and deleted, and the method reports true whenever
				// SaveChanges returns.
				result.Load();

				foreach (MyCalibratorCalDataView task in Cal2DB.MyCalibratorCalDataViews.Local)
				{
					MyCalibratorCalData matchItem = Cal2DB.MyCalibratorCalDatas.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.DataID == task.DataID);
					if (matchItem != null)
						Cal2DB.MyCalibratorCalDatas.Remove(matchItem);
				}

				Cal2DB.SaveChanges();
				return true;
			}
		}

		public static bool AddTasks(string userID, List<string> idList, ref string addErrorIdStr, out List<MyCalibratorCalData> addedItems)
		{
			addedItems = new List<MyCalibratorCalData>();
			using (Cal2Context db = Cal2Context.CreateInstance(false))
			{
				foreach (string id in idList)
				{
					// IDs with no calibration record are appended to addErrorIdStr with a trailing
					// comma: starting from an empty string, missing ids A and B give "A,B,".
					// Because the string is passed by ref, any text the caller already had stays
					// in front.
					int count = db.CalibrationDatas.Count(t => t.DataID == id);
					if (count == 0)
					{
						addErrorIdStr += id + ",";
						continue;
					}

					// As in UpdateQueues, this database lookup does not see rows added earlier in
					// the loop and not yet saved.
					MyCalibratorCalData matchItem = db.MyCalibratorCalDatas.FirstOrDefault(t => t.NewUserID == userID && t.DataID == id);

					if (matchItem == null)
					{
						matchItem = new MyCalibratorCalData()
						{
							NewUserID = userID,
							DataID = id,
							AddQueueTime = DateTime.Now
						};

						// Only newly created rows go into addedItems; ids already queued for the
						// user are skipped without a message.
						addedItems.Add(matchItem);
						db.MyCalibratorCalDatas.Add(matchItem);
					}
				}

				db.SaveChanges();

				return true;
			}
		}

		public static bool RemoveTasks(string userID, List<string> idList, out List<MyCalibratorCalData> deletedItems)
		{
			deletedItems = new List<MyCalibratorCalData>();
			using (Cal2Context db = Cal2Context.CreateInstance(false))
			{
				foreach (string id in idList)
				{
					// IDs that are not queued for the user are ignored, so deletedItems may be
					// shorter than idList.
					MyCalibratorCalData matchItem = db.MyCalibratorCalDatas.FirstOrDefault(t => t.NewUserID == userID && t.DataID == id);
					if (matchItem != null)
					{
						deletedItems.Add(matchItem);
						db.MyCalibratorCalDatas.Remove(matchItem);
					}
				}

				db.SaveChanges();

				return true;
			}
		}

		public static bool Clear(string userID, out List<MyCalibratorCalData> deletedItems)
		{
			deletedItems = new List<MyCalibratorCalData>();
			using (Cal2Context db = Cal2Context.CreateInstance(false))
			{
				var conditions = db.MyCalibratorCalDatas.Where(t => t.NewUserID == userID);
				// Enumerating the query twice runs it twice, but the context resolves both runs to
				// the same tracked instances, so deletedItems holds exactly the entities removed.
				deletedItems.AddRange(conditions);

				db.MyCalibratorCalDatas.RemoveRange(conditions);

				db.SaveChanges();

				return true;
			}
		}

		/// <summary>
		/// 设置本地化资源
		/// </summary>
		/// <param name="cdvList"></param>
		public static void SetResources(ICollection<MyCalibratorCalDataView> cdvList)
		{
			if (cdvList == null) return;

			foreach (MyCalibratorCalDataView cdv in cdvList)
			{
				// The raw configuration name is the fallback; it is replaced only when the
				// resource lookup returns non-empty text.
				cdv.BindingUUTConfigurationName = cdv.UUTConfigurationName;

				string key = LanguageHelper.Instance.GetString(cdv.UUTConfigurationResxName);

				if (!string.IsNullOrEmpty(key))
					cdv.BindingUUTConfigurationName = key;
			}
		}
	}
}
