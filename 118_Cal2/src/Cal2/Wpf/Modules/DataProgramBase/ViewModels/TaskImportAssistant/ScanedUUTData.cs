/*
 * Groups one unit-under-test type read from a calibrator with the tasks found for it, plus the
 * task currently selected. ToString returns the type name, so the object shows as that name
 * anywhere it is turned into text.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;


using System.ComponentModel.Composition;
using System.Windows;

using Cal2.Windows.Interfaces;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;


using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.DomainModel.TestConfiguration;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Interfaces;
using Selbera.Comm.Devices;
using Selbera.Comm.Common.Exception;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
	/// <summary>
	/// 扫描获得的UUTType和Task的数据集
	/// </summary>
	public class ScanedUUTData:SimpleViewModel
	{
		/// <summary>
		/// Starts as an empty UUTType, so ToString can read Name before any data is assigned.
		/// </summary>
		private UUTType _ScanedUUTType = new UUTType();
		public UUTType ScanedUUTType
		{
			get { return _ScanedUUTType; }
			set
			{
				SetPropertyValue(ref _ScanedUUTType, value, "ScanedUUTType");
			}
		}

		/// <summary>
		/// 扫描获得的任务列表
		/// </summary>
		private ObservableCollection<ScanedTask> _ScanedUUTTaskList = new ObservableCollection<ScanedTask>();
		/// <summary>
		/// Holds ScanedTask items. Each raises its own TaskSelectedChanged event, and this class
		/// does not subscribe to them.
		/// </summary>
		public ObservableCollection<ScanedTask> ScanedUUTTaskList
		{
			get { return _ScanedUUTTaskList; }
			set
			{
				SetPropertyValue(ref _ScanedUUTTaskList, value, "ScanedUUTTaskList");
			}
		}

		/// <summary>
		/// 扫描列表中当前选中的项
		/// </summary>
		private ScanedTask _SelectedScanedTask = new ScanedTask();
		/// <summary>
		/// Starts as a new placeholder ScanedTask that is not in ScanedUUTTaskList, so it is never
		/// null but does not match any listed task until it is assigned.
		/// </summary>
		public ScanedTask SelectedScanedTask
		{
			get { return _SelectedScanedTask; }
			set
			{
				SetPropertyValue(ref _SelectedScanedTask, value, "SelectedScanedTask");
			}
		}

		public override string ToString()
		{
		    // Returns null when the type has no name, and a control showing the object as text
		    // then shows nothing.
		    return ScanedUUTType.Name;
		}
	}
}
