/*
 * Builds a browsable tree of calibration-process log files for one temperature task and lets the
 * user reload or export them. The parameterized constructor walks the task profile's test items
 * and points. It creates one ItemCalProcessLogInfo per item and one PointCalProcessLogInfo per
 * point, whose FilePath is composed from TaskLogPath, the item name, the point and LogFileName,
 * and then preselects the current item and point. RefreshLogs later reads every point's file on a
 * background thread, ExportLogs zips the whole TaskLogPath folder, and Closed asks for the window
 * to close.
 */
using System;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using System.IO;
using Cal2.Util;
using System.Threading;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Windows.Forms;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class TemperatureTaskCalProcessLogsViewModel : ViewModel
    {
        /// <summary>
        /// Null until the parameterized constructor creates it.
        /// </summary>
        private ObservableCollection<ItemCalProcessLogInfo> _Items;

        public IDelegateCommand RefreshLogsCommand { private set; get; }
         public IDelegateCommand ExportLogsCommand { private set; get; }
        public IDelegateCommand ClosedCommand { private set; get; }

        public string LogFileName
        {
            get { return _LogFileName; }
            set { SetPropertyValue(ref _LogFileName, value, () => LogFileName);  }
        }
        private string _LogFileName;

        public string TaskLogPath
        {
            get { return _TaskLogPath; }
            set { SetPropertyValue(ref _TaskLogPath, value, () => TaskLogPath);  }
        }
        private string _TaskLogPath;


        public int SelectedItemIndex
        {
            get { return _SelectedItemIndex; }
            set { SetPropertyValue(ref _SelectedItemIndex, value, () => SelectedItemIndex); }
        }
        private int _SelectedItemIndex;

        public int SelectedPointIndex
        {
            get { return _SelectedPointIndex; }
            set { SetPropertyValue(ref _SelectedPointIndex, value, () => SelectedPointIndex); }
        }
        private int _SelectedPointIndex;
              
                
        public string View { get { return "Cal2UITemperatureTaskCalProcessLogsView";} }
        public ObservableCollection<ItemCalProcessLogInfo> Items
        {
            get { return _Items; }
            set { SetPropertyValue(ref _Items, value, () => Items); }
        }

        /// <summary>
        /// Only wires the commands, so Items stays null and RefreshLogs returns without reading
        /// anything.
        /// </summary>
        public TemperatureTaskCalProcessLogsViewModel()
        {            
            RefreshLogsCommand = new DelegateCommand(RefreshLogs);
            ExportLogsCommand = new DelegateCommand(ExportLogs);
            ClosedCommand = new DelegateCommand(Closed);
        }

        public TemperatureTaskCalProcessLogsViewModel(TemperatureCalTask task,
            TemperatureCalibrationItem currentCalibrationItem, GeneralTemperatureTaskCalPointInfo currentCalPoint,
            string logFileName)
            : this()
        {
            // LogFileName must be set before InitTaskCalProcessLogs, because it is the last
            // segment of every point's FilePath.
            LogFileName = logFileName;
            Items = new ObservableCollection<ItemCalProcessLogInfo>();
            InitTaskCalProcessLogs(task,currentCalibrationItem,currentCalPoint);
        }

        private void InitTaskCalProcessLogs(TemperatureCalTask task,
            TemperatureCalibrationItem currentCalibrationItem, GeneralTemperatureTaskCalPointInfo currentCalPoint)
        {
            // If the task, its profile or its test items are null, Items stays empty and
            // TaskLogPath stays null.
            if (task != null && task.CalProfile != null && task.CalProfile.TestItems != null)
            {
               // The task folder is named "TaskID(TaskName)". For example, TaskID 12 and TaskName
               // "A" give the folder "12(A)" under the user log directory.
               TaskLogPath = Path.Combine(Cal2FileSystem.Instance.USER_CALPROCESSLOGS_DIR, string.Format("{0}({1})", task.TaskID, task.TaskName));
                foreach (var item in task.CalProfile.TestItems)
                {
                    // Items with no points get no entry in Items.
                    if (item.Points == null||item.Points.Count==0 )
                        continue;

                    var itemLogInfo = new ItemCalProcessLogInfo();
                    itemLogInfo.Item = item.Name;
                    itemLogInfo.Points = new ObservableCollection<PointCalProcessLogInfo>();
                    foreach (var point in item.Points)
                    {
                        var pointLogInfo = new PointCalProcessLogInfo();
                        pointLogInfo.Point = point.BindingCalPointTemperature.ToString();
                        // For item "T1", a point with InnerID 3 and temperature 25 gives
                        // TaskLogPath\T1\3(25)\LogFileName.
                        pointLogInfo.FilePath = Path.Combine(TaskLogPath, item.Name,
                            string.Format("{0}({1})", point.InnerID, point.BindingCalPointTemperature.ToString()),LogFileName);
                        itemLogInfo.Points.Add(pointLogInfo);
                    }
                    Items.Add(itemLogInfo);
                }

                try
                {
                    // IndexOf returns -1 when the current item or point is not in the list, and
                    // that value is kept as the selection.
                    SelectedItemIndex = task.CalProfile.TestItems.IndexOf(currentCalibrationItem);
                    SelectedPointIndex = currentCalibrationItem.Points.IndexOf(currentCalPoint);
                }
                catch
                {
                    // Reached when an exception is thrown, for example when currentCalibrationItem
                    // is null and its Points cannot be read. Both selections then fall back to the
                    // first entry.
                    SelectedItemIndex = 0;
                    SelectedPointIndex = 0;
                }
            }
        }

        /// <summary>
        /// Asks for a target folder and returns if the dialog is cancelled. Otherwise it zips the
        /// whole task log folder into CalLog.zip there and opens that folder in the shell. Any
        /// error is logged rather than thrown.
        /// </summary>
        private void ExportLogs()
        {
            try
            {
                FolderBrowserDialog folderDlg = new FolderBrowserDialog();                
                folderDlg.ShowNewFolderButton = true;
                if (folderDlg.ShowDialog() == DialogResult.Cancel)
                    return;
                string zipfile = Path.Combine(folderDlg.SelectedPath, "CalLog.zip");
                ZipHelper.ZipFileDirectory(TaskLogPath, zipfile);
              
                System.Diagnostics.Process.Start(folderDlg.SelectedPath);
            }
            catch(Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }       

        }
        /// <summary>
        /// Re-reads every point's log file on a new background thread. IsBackground means this
        /// thread will not keep the process alive on exit. The check on Items runs inside that
        /// thread.
        /// </summary>
        public void RefreshLogs()
        {

            Thread thread = new Thread(new ThreadStart(() =>
            {

                if (Items == null || Items.Count == 0)
                    return;
                foreach (var item in Items)
                {
                    foreach (var point in item.Points)
                    {
                        // item.Points is always set in InitTaskCalProcessLogs, so it can be
                        // iterated here without a null check.
                        RefreshLogs(point);
                       
                    }
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        private void RefreshLogs(PointCalProcessLogInfo poingLogInfo)
        {
            if (poingLogInfo == null)
                return;

            poingLogInfo.RefreshLongInfo();

        }

       

        /// <summary>
        /// Raises the close request with false as its argument.
        /// </summary>
        public void Closed()
        {
            RaiseCloseRequest(false);
        }
    }
}
