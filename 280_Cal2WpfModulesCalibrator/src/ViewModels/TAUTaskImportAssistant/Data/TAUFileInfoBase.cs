/*
 * Abstract base for rows in the TAU task import list. It copies the name, path, operator and
 * update time out of a FileResultItem once at construction, and keeps the item itself in FileInfo.
 * It also adds a selection flag and a sequence number, which the constructors leave at their
 * defaults. Every property writes through SetPropertyValue from the view-model base.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm; 
using Selbera.Comm.Data.TAU;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data
{ 
    public abstract class TAUFileInfoBase:SimpleViewModel,ISequencedObject
    {
        /// <summary>
        /// Leaves every field at its default, so FileInfo is null and UpdateTime is
        /// DateTime.MinValue.
        /// </summary>
        public TAUFileInfoBase()
        {

        }

        public TAUFileInfoBase(FileResultItem fileInfo)
        {
            FileInfo = fileInfo;
            TaskName = fileInfo.Name;
            FileFullName = fileInfo.FileFullName;
            Operator = fileInfo.Operator;
            // Converts to UTC: a Local or Unspecified time is treated as local and shifted, while
            // a Utc time is kept as is. For example, 08:00 local on a UTC+8 machine is stored as
            // 00:00 UTC.
            UpdateTime = fileInfo.UpdateTime.ToUniversalTime();            
        }

        /// <summary>
        /// Starts at 0, since neither constructor assigns it.
        /// </summary>
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        private bool _IsSelected;
        /// <summary>
        /// 选择标记位
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }

        private string _TaskName;
        /// <summary>
        /// 名称
        /// </summary>
        public string TaskName
        {
            get { return _TaskName; }
            set
            {
                SetPropertyValue(ref _TaskName, value, () => TaskName);
            }
        }

        private string _FileFullName;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileFullName
        {
            get { return _FileFullName; }
            set
            {
                SetPropertyValue(ref _FileFullName, value, () => FileFullName);
            }
        }

        private FileResultItem _FileInfo;
        /// <summary>
        /// 文件信息
        /// </summary>
        public FileResultItem FileInfo
        {
            get { return _FileInfo; }
            set
            {
                SetPropertyValue(ref _FileInfo, value, () => FileInfo);
            }
        }

        private string _Operator;
        /// <summary>
        /// 操作人
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set
            {
                SetPropertyValue(ref _Operator, value, () => Operator);
            }
        }

        private DateTime _UpdateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get { return _UpdateTime; }
            set
            {
                SetPropertyValue(ref _UpdateTime, value, () => UpdateTime);
            }
        }
    }
}
