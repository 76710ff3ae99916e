/*
 * Keeps each signed-in user's queue of reference lab devices as MyCalibratorReference rows keyed
 * by user ID and LabDeviceID. UpdateQueues adds the devices not yet queued, GetMyTestQueues reads
 * the queue back newest first, and RemoveItem and ClearAll delete from it. The user always comes
 * from the running application, and each call uses its own Cal2Context.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.DataAccess.DataClass
{
	public class MyCalibratorReferencesDAO
	{
		public static bool UpdateQueues(ObservableCollection<LabDeviceView> referenceViewList)
		{
			bool hasUpdate = false;

			IApp app = Application.Current as IApp;

			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				foreach (var device in referenceViewList)
				{
					// The lookup hits the database, so unsaved additions from earlier iterations
					// are not visible to it; devices already queued keep their original
					// AddQueueTime.
					MyCalibratorReference matchItem = Cal2DB.MyCalibratorReferences.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.LabDeviceID == device.DeviceID);
					if (matchItem == null)
					{
						matchItem = new MyCalibratorReference()
						{
							NewUserID = app.NewUserID,
							LabDeviceID = device.DeviceID,
							AddQueueTime = DateTime.Now
						};
						Cal2DB.MyCalibratorReferences.Add(matchItem);
					}
				}

				Cal2DB.SaveChanges();
				hasUpdate = true;
			}

			if (hasUpdate)
			{
				// The count in the message is the number of devices passed in, including ones that
				// were already queued.
				ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_TASKMANAGEMENT_ADDTASKQUEUESUCCESS"), referenceViewList.Count));
			}
			else
			{
				ACalMessageBox.ShowResxError("LANG_COMMON_SAVEFAILED");
			}

			return hasUpdate;
		}

		public static ObservableCollection<MyCalibratorReferenceView> GetMyTestQueues()
		{
			IApp app = Application.Current as IApp;
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				var result = from l in Cal2DB.MyCalibratorReferenceViews
							 where l.NewUserID == app.NewUserID
							 select l;

				// Local is the returned collection; since the context is new, it holds only this
				// user's loaded rows.
				result.OrderByDescending(t => t.AddQueueTime).Load();

				return Cal2DB.MyCalibratorReferenceViews.Local;
			}
		}

		public static bool RemoveItem(ObservableCollection<MyCalibratorReferenceView> UUTSelectedItems)
		{
			IApp app = Application.Current as IApp;
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				foreach (MyCalibratorReferenceView device in UUTSelectedItems)
				{
					MyCalibratorReference matchItem = Cal2DB.MyCalibratorReferences.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.LabDeviceID == device.DeviceID);
					if (matchItem != null)
						Cal2DB.MyCalibratorReferences.Remove(matchItem);
				}

				// Returns false when nothing was deleted, for example for an empty selection.
				return Cal2DB.SaveChanges() > 0;
			}
		}

		public static bool ClearAll()
		{
			IApp app = Application.Current as IApp;
			using (Cal2Context Cal2DB = Cal2Context.CreateInstance(false))
			{
				var result = from l in Cal2DB.MyCalibratorReferences
							 where l.NewUserID == app.NewUserID
							 select l;

				result.Load();

				// Iterates from the end because each Remove takes the entity out of Local, which
				// would shift later items down and make a forward loop skip them.
				for (int i = Cal2DB.MyCalibratorReferences.Local.Count - 1; i >= 0; i--)
				{
					Cal2DB.MyCalibratorReferences.Remove(Cal2DB.MyCalibratorReferences.Local[i]);
				}

				Cal2DB.SaveChanges();
				return true;
			}
		}
	}
}
