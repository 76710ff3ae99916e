/*
 * Holds the header of a temperature task's process log: identifying values copied from a
 * TemperatureCalTask, a one-line summary of the enabled set points and the collection of
 * process-log entries. The task constructor fills these values once. Both constructors create an
 * empty entry collection, and AddInfo appends to it. Every property setter goes through
 * SetPropertyValue from the base view model.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.TCalTaskLog
{
    [Serializable]
    public class TemperatureTaskLogHeader : SimpleViewModel
    {
        private string _ID;
        /// <summary>
        /// [非持久化]ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, () => ID); }
        }

        private string _TaskID;
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskID
        {
            get { return _TaskID; }
            set { SetPropertyValue(ref _TaskID, value, () => TaskID); }
        }

        private string _TaskName;
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName, value, () => TaskName); }
        }

        private UUTType _UUTType;
        /// <summary>
        /// UUT类型
        /// </summary>
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue(ref _UUTType, value, () => UUTType); }
        }

        private string _UUTConfigurationID;
        /// <summary>
        /// 采集配置ID
        /// </summary>
        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue(ref _UUTConfigurationID, value, () => UUTConfigurationID); }
        }

        private DateTime _CreateDate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        private DateTime _UpdateDate;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }

        private int _UUTCount;
        /// <summary>
        /// 被检测温区个数
        /// </summary>
        public int UUTCount
        {
            get { return _UUTCount; }
            set { SetPropertyValue(ref _UUTCount, value, () => UUTCount); }
        }

        private string _SetPointInfo;

        public string SetPointInfo
        {
            get { return _SetPointInfo; }
            set { SetPropertyValue(ref _SetPointInfo, value, () => SetPointInfo); }
        }

        private TempTaskProcessInfoCollection _TempTaskProcessInfos;
        /// <summary>
        /// 过程日志
        /// </summary>
        public TempTaskProcessInfoCollection TempTaskProcessInfos
        {
            get { return _TempTaskProcessInfos; }
            set { SetPropertyValue(ref _TempTaskProcessInfos, value, () => TempTaskProcessInfos); }
        }
        

        /// <summary>
        /// Expects task, its CalConfiguration, UUTList, CalProfile and TestItems to be non-null,
        /// because each is dereferenced without a check. ID and UpdateDate are not set here.
        /// </summary>
        public TemperatureTaskLogHeader(TemperatureCalTask  task)
        {
            this.TaskID = task.TaskID;
            this.TaskName =  task.TaskName;
            this.UUTConfigurationID = task.CalConfiguration.ID;
            this.UUTType = task.UUTType;
            // Uses the local time at construction, not any time stored on the task.
            this.CreateDate = DateTime.Now;
            this.UUTCount = task.UUTList.Count;

            //设置点
            var setPoints = new List<string>();
            string unit = "";
            // Test items that are not enabled contribute no set points.
            foreach (var item in task.CalProfile.TestItems)
            {
                if (item.IsEnable)
                {
                    // The foreach casts every point to GeneralTemperatureTaskCalPointInfo, so a
                    // point of any other type throws InvalidCastException.
                    foreach (GeneralTemperatureTaskCalPointInfo point in item.Points)
                    {
                        // The unit comes from the first point with a non-empty Unit and is assumed
                        // to hold for all later points.
                        if (string.IsNullOrEmpty(unit)) unit = point.Unit;
                        setPoints.Add(point.BindingSetPoint);
                    }
                }
            }
            // Points are joined with the current culture's number group separator, and the unit
            // follows after two spaces in parentheses. Under en-US, points "0", "50" and "100" in
            // unit U give "0,50,100  (U)". With no enabled points the summary is "/".
            if(setPoints.Count>0)
                this.SetPointInfo = string.Join(System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator,setPoints) + "  (" + unit + ")";
            else
                SetPointInfo = "/";

            this.TempTaskProcessInfos = new TempTaskProcessInfoCollection();
        }

        /// <summary>
        /// Leaves every property except the entry collection at its default value.
        /// </summary>
        public TemperatureTaskLogHeader()
        {
            this.TempTaskProcessInfos = new TempTaskProcessInfoCollection();
        }

        

        /// <summary>
        /// Appends entries in call order; this relies on TempTaskProcessInfos not having been set
        /// to null.
        /// </summary>
        public void AddInfo(TemperatureTaskLogProcessInfo info)
        {
            TempTaskProcessInfos.Add(info);
        }

    }
}
