/*
 * Reads a DPCEX documentor device's task catalog in batches of ten, numbers the items of a grouped
 * collection view in display order, and turns GUIDs into uppercase strings without hyphens. The
 * lock guards only the lazy creation of one shared instance. That instance keeps no state between
 * calls, so its methods need no call order, and each works only on the arguments it is given.
 */
using Selbera.Comm.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.Windows;
using System.Windows.Controls;
using Cal2.Core.Interfaces;
using Cal2.Wpf.Helpers;
using System.Windows.Data;
using Cal2.Windows.Mvvm;
using System.Linq;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public class TaskQueryHelpers
    {
        #region private properties
        /// <summary>
        /// Serialises the lazy creation below so that two threads reading Instance at once cannot
        /// each build their own object.
        /// </summary>
        private static readonly object _Lock = new object();
        #endregion

        #region public properties
        private static TaskQueryHelpers _Instance = null;
        /// <summary>
        /// The object is built on the first read, and every later read returns that same object.
        /// </summary>
        public static TaskQueryHelpers Instance
        {
            get
            {
                lock (_Lock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new TaskQueryHelpers();
                    }
                }
                return _Instance;
            }
        }
        #endregion

        #region private constructor
        private TaskQueryHelpers()
        {
        }
        #endregion

        #region public functions
        /// <summary>
        /// The result is an empty list when the count request fails, the count is zero, or an
        /// exception occurs before any batch. A failed or empty batch is skipped without notice, so
        /// the list may hold fewer tasks than the count. An exception is logged and the tasks
        /// already read are still returned.
        /// </summary>
        public List<TTask> GetAllTasksHeader(DPCEXDocumentorDevice deviceInstance)
        {
            List<TTask> list = new List<TTask>();
            try
            {
                // 获取任务数量
                iResponse<int> resp = deviceInstance.GetTaskCount(InstrumentCategory.All);
                if (resp.IsCorrect)
                {
                    int taskCount = resp.Result;
                    if (taskCount > 0)
                    {
                        // 按十个一次读取
                        for (int i = 0; i < taskCount / 10 + 1; i++)
                        {
                            // 判断要读取的map数量
                            int mapCount = (taskCount - i * 10) / 10 > 0 ? 10 : (taskCount - i * 10) % 10;
                            // With 25 tasks the loop runs three times, reading 10, 10 and 5 tasks
                            // from offsets 0, 10 and 20. With 20 tasks the third pass computes 0,
                            // and this check skips it.
                            if (mapCount >= 1 && mapCount <= 10)
                            {
                                // 获取Task Header（运行所需的最基本信息）
                                iResponse<List<TTask>> response = deviceInstance.GetTaskCatalog(InstrumentCategory.All, i * 10, mapCount);
                                if (response.IsCorrect && response.Result != null && response.Result.Count > 0)
                                {
                                    foreach (var item in response.Result)
                                    {
                                        list.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            return list;
        }

        /// <summary>
        /// 数据分组
        /// </summary>
        /// <param name="lcv">需要分组的数据</param>
        /// <param name="groupingPropertyName">属性名</param>
        /// <param name="converter">转换器</param>
        public void RefreshData(ListCollectionView lcv, string groupingPropertyName, IValueConverter converter)
        {
            lcv.MoveCurrentToPosition(-1);
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));
            // Numbering starts at the first item in the view's order once the new grouping is
            // applied.
            lcv.MoveCurrentToFirst();

            int c = 0;// 序号
            // Numbers run 1, 2, 3 across the whole view and do not restart per group. The walk
            // stops after the last item or at the first item that is not an ISequencedObject,
            // which leaves the rest unnumbered. An empty view numbers nothing.
            while (lcv.CurrentItem != null)
            {
                ISequencedObject ISeqObj = lcv.CurrentItem as ISequencedObject;
                if (ISeqObj != null)
                {
                    ISeqObj.SequenceNumber = ++c;
                    if (!lcv.MoveCurrentToNext())
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 去掉GUID中的'-'
        /// </summary>
        /// <param name="guid">GUID</param>
        /// <returns>去掉'-'的GUID</returns>
        public string GetACalGUID(Guid guid)
        {
            // Guid.ToString() gives the hyphenated form, which the string overload then strips.
            return GetACalGUID(guid.ToString());
        }

        /// <summary>
        /// Null or empty input yields an empty string. Otherwise every hyphen is removed and
        /// letters are uppercased, so a 36-character hyphenated GUID becomes 32 uppercase
        /// characters.
        /// </summary>
        public string GetACalGUID(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return string.Empty;
            }
            return guid.Replace("-", "").ToUpper();
        }
        #endregion
    }
}
