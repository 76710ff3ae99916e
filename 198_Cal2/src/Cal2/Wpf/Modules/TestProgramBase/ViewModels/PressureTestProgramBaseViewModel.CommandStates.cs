/*
 * Holds the commands and the bindable state flags of a pressure test-program view model, which the
 * view binds to for enabling buttons and showing panels. Most flags are stored in backing fields
 * and raise change notification through SetPropertyValue. The computed flags are worked out again
 * on each read from UUTTestPanels, ProgramStatus, CalibrationProfile, the stations and the
 * auto-reader list. Many of them branch on a station-based session model, used when
 * TestConfiguration.UsingTraditionalModel is false and IsSupportStation is true, and otherwise
 * fall back to the per-panel logic. The three save-option flags form an exclusive group that
 * SetUUTSaveFormat pushes down to the stations or the panels.
 * RefreshCommandsAfterRecognizingDutInfo recomputes the recognition flag and then asks the
 * dependent commands to re-query their executable state.
 */
using Cal2;
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Shell;
using System.Windows.Threading;
using System.Xml.Serialization;
using AForge.Video.DirectShow;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	/// <summary>
	/// 测试程序：测试界面的视图模型基类
	/// 新设备视角：测试面板集合；
	/// </summary>
	public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
	{
		#region Command
		/// <summary>
		/// Commands have private setters, so they can only be assigned from inside this class
		/// hierarchy's own code.
		/// </summary>
		public IDelegateCommand ViewUserUUTCommand { get; private set; }

		public IDelegateCommand OpenBrowserCommand { get; private set; }

		/// <summary>
		/// 清空所有UUT
		/// </summary>
		public IDelegateCommand ClearUUTPanelsCommand { get; private set; }

		/// <summary>
		/// The new modifier hides the base-class member of the same name, so code holding a
		/// base-class reference gets the base property, not this one.
		/// </summary>
		public new IDelegateCommand ConfirmDataInputCommand { get; private set; }

		/// <summary>
		/// Hides the base-class command in the same way as ConfirmDataInputCommand.
		/// </summary>
		public new IDelegateCommand RedoCurrentPointCommand { get; private set; }

		/// <summary>
		/// 上一步校准。
		/// </summary>
		public IDelegateCommand CalPreviousPointCommand { get; private set; }

		/// <summary>
		/// 下一步校准。
		/// </summary>
		public IDelegateCommand CalNextPointCommand { get; private set; }

		/// <summary>
		/// 切换升压降压状态Command。
		/// </summary>
		public IDelegateCommand EndAscCommand { get; private set; }

		/// <summary>
		/// 鼠标滚轮Command。
		/// </summary>
		public IDelegateCommand MouseWheelCommand { get; private set; }

		/// <summary>
		/// 开启校准备注状态Command。
		/// </summary>
		public IDelegateCommand CalRemarkCommand { get; private set; }

		//WizardSelectDUT
		public IDelegateCommand SelectWizardDUTCommand { get; private set; }

		public IDelegateCommand DoubleEditWizardUUTCommand { get; private set; }

		public IDelegateCommand SetParallelCollectorBoardCommand { get; private set; }

		//稳定性测量，弹窗确认稳定
		public IDelegateCommand ConfirmStabilityLatestCycleDataCommand { get; private set; }

		//稳定性测量，弹窗跳过稳定性测量
		public IDelegateCommand SkipStabilityLatestCycleDataCommand { get; private set; }

		//控压按钮
		public IDelegateCommand AsyncExecuteManualControlPressureCommand { get; private set; }
		//控压大增长按钮
		public IDelegateCommand ManualControlPressureLargeUpCommand { get; private set; }
		//控压大减小按钮
		public IDelegateCommand ManualControlPressureLargeDownCommand { get; private set; }
		//控压小增长按钮
		public IDelegateCommand ManualControlPressureSmallUpCommand { get; private set; }
		//控压小减小按钮
		public IDelegateCommand ManualControlPressureSmallDownCommand { get; private set; }
		//切换DUT
		public IDelegateCommand SelectPreviousDUTTestPanelCommand { get; private set; }
		public IDelegateCommand SelectNextDUTTestPanelCommand { get; private set; }

		public IDelegateCommand BarCodeCommand { get; private set; }

		public IDelegateCommand OpenWebCamScannerCommand { get; private set; }

		//2018-11-30 通道切换
		public IDelegateCommand ChannelSelectionChangedCommand { get; private set; }
		/// <summary>
		/// 进入调整模式
		/// </summary>
		///<![CDATA[②:调整模式按钮]]>
		public IDelegateCommand EnterAdjustmentModeCommand { get; private set; }

		/// <summary>
		/// 退出调整模式
		/// </summary>
		///<![CDATA[②:调整模式按钮]]>
		public IDelegateCommand ExitAdjustmentModeCommand { get; private set; }
		/// <summary>
		/// 一键调整
		/// </summary>
		///<![CDATA[①:一键调整]]>
		public IDelegateCommand BatchRestoreAdjustmentDataCommand { get; private set; }

		/// <summary>
		/// 保存调整数据
		/// </summary>
		///<![CDATA[④:保存调整值]]>
		public IDelegateCommand SaveAdjustmentDataCommand { get; private set; }

		/// <summary>
		/// 上一步调整点
		/// </summary>
		///<![CDATA[③:上一步]]>
		public IDelegateCommand PreviousAdjustmentPointCommand { get; private set; }

		/// <summary>
		/// 下一步调整点
		/// </summary>
		///<![CDATA[③:下一步]]>
		public IDelegateCommand NextAdjustmentPointCommand { get; private set; }

		/// <summary>
		///<![CDATA[⑤:采集调整值]]>
		///</summary>
		public IDelegateCommand CollectionAdjustmentDataCommand { get; private set; }

		/// <summary>
		/// 重新校准多个测试项
		/// </summary>
		public IDelegateCommand ReCalibrationOfMultipleTestItemCommand { get; private set; }
		//校验点管理
		/// <summary>
		/// Command，按CalPlaceDictionary管理校准位置时，打开相应的UI菜单。
		/// </summary>
		public IDelegateCommand ManageCalPlaceDictionaryCommand { get; private set; }

		/// <summary>
		/// Command，按CalPlaceDictionary管理校准位置变更时，更新相关UI。
		/// </summary>
		public IDelegateCommand OnCalPlaceChangedCommand { get; private set; }

		//开始/停止记录工况
		public IDelegateCommand StartLogCommand { get; private set; }

		public IDelegateCommand StopLogCommand { get; private set; }

		//F5快捷键
		public IDelegateCommand F5ShortcutKeyTriggerCommand { get; private set; }

		public IDelegateCommand CtrlAndF5ShortcutKeyTriggerCommand { get; private set; }

		public IDelegateCommand AltAndF5ShortcutKeyTriggerCommand { get; private set; }

		public IDelegateCommand CtrlAndRightShortcutKeyTriggerCommand { get; private set; }

		public IDelegateCommand CtrlAndLeftShortcutKeyTriggerCommand { get; private set; }
		public IDelegateCommand CtrlAndDownShortcutKeyTriggerCommand { get; private set; }
		public IDelegateCommand CtrlAndUpShortcutKeyTriggerCommand { get; private set; }

		#endregion

		#region 属性

		/// <summary>
		/// 是否打开保存面板
		/// </summary>
		public bool IsOpenSavePanel
		{
			get
			{
				return _IsOpenSavePanel;
			}
			set
			{
				// The string passed to SetPropertyValue must match the property name exactly, or
				// bindings on IsOpenSavePanel will not refresh.
				SetPropertyValue(ref _IsOpenSavePanel, value, "IsOpenSavePanel");
			}
		}

		/// <summary>
		/// 是否保存面板正在打开
		/// </summary>
		public bool IsSavePanelOpening
		{
			get
			{
				return _IsSavePanelOpening;
			}
			set
			{
				SetPropertyValue(ref _IsSavePanelOpening, value, "IsSavePanelOpening");
			}
		}


		/// <summary>
		/// 可以开始校准
		/// </summary>
		public bool CanStartCalibration
		{
			get
			{
				//新Session模型，使用基于台站的逻辑
				if (!TestConfiguration.UsingTraditionalModel && IsSupportStation)
				{
					// In the station session model, neither the panel count nor IsShowTestFlow is
					// consulted; the result comes from OtherUUTDataValid alone, plus the
					// recognizer check below.
					bool result = OtherUUTDataValid();

					//Gen2识别器，需要检查识别器是否已完成识别
					if (IsGen2Recognizer)
					{
						// All returns true on an empty list, so an empty AutoReaderVmList does not
						// block starting.
						result = result && AutoReaderVmList.All(t => !t.IsRecognizingDutInfo);
					}
					// Outside the station model, starting needs at least one panel and also needs
					// either the test flow to be shown or adjustment mode to be active.
					return result;
				}

				//必须存在待测件才可以开始，否则毫无意义
				if (UUTTestPanels == null || UUTTestPanels.Count <= 0) return false;
				//此外，只有显示测试流程或处于调整模式时才可以开始。
				return IsShowTestFlow || IsInAdjustmentMode;
			}
		}

		/// <summary>
		/// 停止校准
		/// </summary>
		public bool IsStopCalibration
		{
			get
			{
				return _IsStopCalibration;
			}
			set
			{
				SetPropertyValue(ref _IsStopCalibration, value, "IsStopCalibration");
			}
		}

		/// <summary>
		/// 暂停校准
		/// </summary>
		public bool IsPauseCalibration
		{
			get
			{
				return _IsPauseCalibration;
			}
			set
			{
				SetPropertyValue(ref _IsPauseCalibration, value, "IsPauseCalibration");
			}
		}

		/// <summary>
		/// 继续校准
		/// </summary>
		public bool IsContinueCalibration
		{
			get
			{
				return _IsContinueCalibration;
			}
			set
			{
				SetPropertyValue(ref _IsContinueCalibration, value, "IsContinueCalibration");
			}
		}
		//校准保存
		/// <summary>
		/// 可以在保存面板中保存校准记录
		/// </summary>
		public bool CanSaveInSavePanel
		{
			get
			{
				//没有任何测试设备，没有任何点
				if (UUTTestPanels == null || UUTTestPanels.Count == 0) return false;
				//没有任何保留的的数据
				bool retained = false;
				// Saving is possible as soon as any one panel has IsCheckedSave set; the loop
				// stops at the first such panel. An empty or null collection returns false
				// earlier.
				foreach (var item in UUTTestPanels)
				{
					if (item.IsCheckedSave)
					{
						retained = true;
						break;
					}
				}
				return retained;
			}
		}

		private bool _CanSelectReference;
		/// <summary>
		/// 选择标准表 
		/// </summary>
		public bool CanSelectReference
		{
			get
			{
				return _CanSelectReference;
			}
			set
			{
				SetPropertyValue(ref _CanSelectReference, value, "CanSelectReference");
			}
		}

		private bool _CanSelectMeasurementStandard;
		public bool CanSelectMeasurementStandard
		{
			get
			{
				return _CanSelectMeasurementStandard;
			}
			set
			{
				SetPropertyValue(ref _CanSelectMeasurementStandard, value, "CanSelectMeasurementStandard");
			}
		}

		private bool _CanSetCalibrationProfile;
		/// <summary>
		/// 点击校准选择面板
		/// </summary>
		public bool CanSetCalibrationProfile
		{
			get
			{
				return _CanSetCalibrationProfile;
			}
			set
			{
				SetPropertyValue(ref _CanSetCalibrationProfile, value, "CanSetCalibrationProfile");
			}
		}

		/// <summary>
		/// 新校准
		/// </summary>
		public bool CanNewCalibration
		{
			get
			{
				// A new calibration is blocked while calibrating, and it needs at least one panel;
				// a null collection also yields false.
				if (UUTTestPanels == null || IsCalibratingStatus()) return false;
				return UUTTestPanels.Count > 0;
			}
		}

		/// <summary>
		/// 可以保存校准数据，当非校准状态下，且有试验完成的测量值时。
		/// </summary>
		public bool CanSaveCalibrationData
		{
			get
			{
				//新Session模型
				if (TestConfiguration?.UsingTraditionalModel == false && IsSupportStation)
				{
					// Disabled stations are skipped by the first operand, and an empty station
					// list makes All return true.
					return TestProgramStations.All(t => !t.Enabled || t.CanSaveTestData);
				}
				//传统模型
				if (ProgramStatus == TestProgramStatus.Finished ||
					ProgramStatus == TestProgramStatus.Stopped)
				{
					// In the traditional model, saving needs a Finished or Stopped program and at
					// least one panel.
					if (UUTTestPanels == null || UUTTestPanels.Count == 0) return false;
					return true;
				}
				return false;
			}
		}


		private bool _CanExit;
		/// <summary>
		/// 可以退出程序
		/// </summary>
		public bool CanExit
		{
			get
			{
				return _CanExit;
			}
			set
			{
				SetPropertyValue(ref _CanExit, value, "CanExit");
			}
		}
		private bool _CanAddUUT;
		/// <summary>
		/// 标识UUT按钮是否可用
		/// </summary>
		public bool CanAddUUT
		{
			get
			{
				return _CanAddUUT;
			}
			set
			{
				SetPropertyValue(ref _CanAddUUT, value, "CanAddUUT");
			}
		}
		private bool _IsStationCanQueryUUTByUUTModule;
		/// <summary>
		/// 当前站位是否可从UUT模块查询
		/// </summary>
		public bool IsStationCanQueryUUTByUUTModule
		{
			get { return _IsStationCanQueryUUTByUUTModule; }
			set { SetPropertyValue(ref _IsStationCanQueryUUTByUUTModule, value, () => IsStationCanQueryUUTByUUTModule); }
		}

		/// <summary>
		/// 可以扫码
		/// </summary>
		public bool CanScanUUT
		{
			get
			{
				// Scanning depends only on the calibrating state, not on how many panels exist.
				return !IsCalibratingStatus();
			}
		}

		/// <summary>
		/// 可以手动清空UUT,当非校准状态下且具有UUT时
		/// </summary>
		public bool CanClearUUTPanels
		{
			get
			{
				// Clearing needs the program to be outside the calibrating state and at least one
				// panel to clear.
				if (IsCalibratingStatus()) return false;
				return UUTTestPanels != null && UUTTestPanels.Count > 0;
			}
		}

		private bool _IsShowUUTToolbar;
		/// <summary>
		/// 显示待测件工具栏
		/// </summary>
		public bool IsShowUUTToolbar
		{
			get
			{
				return _IsShowUUTToolbar;
			}
			set
			{
				SetPropertyValue(ref _IsShowUUTToolbar, value, "IsShowUUTToolbar");
			}
		}

		private bool _IsShowScanUUTButton;
		/// <summary>
		/// 显示扫描待测件按钮
		/// </summary>
		public bool IsShowScanUUTButton
		{
			get
			{
				return _IsShowScanUUTButton;
			}
			set
			{
				SetPropertyValue(ref _IsShowScanUUTButton, value, "IsShowScanUUTButton");
			}
		}


		private bool _IsOpenWizardSelectDUT;
		/// <summary>
		/// 添加UUT窗口
		/// </summary>
		public bool IsOpenWizardSelectDUT
		{
			get
			{
				return _IsOpenWizardSelectDUT;
			}
			set
			{
				SetPropertyValue(ref _IsOpenWizardSelectDUT, value, "IsOpenWizardSelectDUT");
			}
		}

		/// <summary>
		/// 是否显示 “结束升压”/’结束降压‘按钮
		/// </summary>
		public bool IsShowEndAscButton
		{
			get
			{
				return _IsShowEndAscButton;
			}
			set
			{
				SetPropertyValue(ref _IsShowEndAscButton, value, "IsShowEndAscButton");
			}
		}


		private bool _IsShowSetPointControlToolbar;
		/// <summary>
		/// 显示校准点控制区
		/// </summary>
		public bool IsShowSetPointControlToolbar
		{
			get
			{
				return _IsShowSetPointControlToolbar;
			}
			set
			{
				SetPropertyValue(ref _IsShowSetPointControlToolbar, value, "IsShowSetPointControlToolbar");
			}
		}

		/// <summary>
		/// 显示手动输入数据面板
		/// </summary>
		public bool IsOpenDataInputPanel
		{
			get
			{
				return _IsOpenDataInputPanel;
			}
			set
			{
				// InitDataInputPanel runs only when the value actually changes to true. Setting
				// true while already open does not reinitialize the panel, and closing it triggers
				// nothing extra.
				if (SetPropertyValue(ref _IsOpenDataInputPanel, value, "IsOpenDataInputPanel"))
				{
					if (value)
						InitDataInputPanel();
				}
			}
		}

		/// <summary>
		/// 控制是否显示视频流播放器
		/// </summary>
		public bool IsDisplayCameraPlayer
		{
			get
			{
				return _IsDisplayCameraPlayer;
			}
			set
			{
				// While the camera exercise panel is open, any write is dropped, and no change
				// notification is raised.
				if (IsOpenCameraExercisePanel) return;
				SetPropertyValue(ref _IsDisplayCameraPlayer, value, "IsDisplayCameraPlayer");
			}
		}


		public virtual bool CanCalPreviousPoint
		{
			get
			{
				// The negated condition equals "status is Calibrating or OverPressure";
				// CollectingData is also allowed. In those states, stepping back needs the point
				// index to be above zero.
				if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure)
					|| ProgramStatus == TestProgramStatus.CollectingData)
				{
					return this.PointIndex > 0;
				}
				//非校准阶段不可用此功能!
				return false;
			}
		}

		public virtual bool CanCalNextPoint
		{
			get
			{
				//检查当前的校准点序号是否在合理范围。从零开始到设置的校准点个数
				if (!(ProgramStatus != TestProgramStatus.Calibrating && ProgramStatus != TestProgramStatus.OverPressure)
					|| ProgramStatus == TestProgramStatus.CollectingData)
				{
					// Stepping forward needs a profile with at least two points.
					if (CalibrationProfile == null || CalibrationProfile.Points == null || CalibrationProfile.Points.Count < 2) return false;
					if (CalibrationProfile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
					{
						// Symmetric division walks the points twice. For example, 3 points give
						// indices 0 to 5, so stepping forward is allowed while PointIndex is below
						// 5.
						return PointIndex < CalibrationProfile.Points.Count * 2 - 1;
					}
					else
					{
						// Other division methods walk the points once. For example, 3 points allow
						// stepping forward while PointIndex is below 2.
						return PointIndex < CalibrationProfile.Points.Count - 1;
					}
				}
				//非校准阶段不可用此功能!
				return false;
			}
		}

		/// <summary>
		/// 能够启动集中采集功能。
		/// </summary>
		public virtual bool EnableCollection
		{
			get
			{
				return _EnableCollection;
			}
			set
			{
				SetPropertyValue(ref _EnableCollection, value, "EnableCollection");
			}
		}

		/// <summary>
		/// Backing field for EnableCollection, declared after the property that uses it.
		/// </summary>
		private bool _EnableCollection;
		/// <summary>
		/// 是否显示采集功能。
		/// </summary>
		public virtual bool IsShowCollection
		{
			get
			{
				return _IsShowCollection;
			}
			set
			{
				SetPropertyValue(ref _IsShowCollection, value, "IsShowCollection");
			}
		}

		private bool _IsOpenAddUUTMenu;
		/// <summary>
		/// 是否显示添加待测件面板
		/// </summary>
		public bool IsOpenAddUUTMenu
		{
			get { return _IsOpenAddUUTMenu; }
			set { SetPropertyValue(ref _IsOpenAddUUTMenu, value, "IsOpenAddUUTMenu"); }
		}

		private bool _DefaultDescEqualAsc;

		public bool DefaultDescEqualAsc
		{
			get { return _DefaultDescEqualAsc; }
			set { SetPropertyValue(ref _DefaultDescEqualAsc, value, "DefaultDescEqualAsc"); }
		}

		private bool _IsShowBarCode;
		/// <summary>
		/// 是否显示条码
		/// </summary>
		public bool IsShowBarCode
		{
			get { return _IsShowBarCode; }
			set { SetPropertyValue(ref _IsShowBarCode, value, () => IsShowBarCode); }
		}

		private bool _IsPrintBarCodeVisible;
		/// <summary>
		/// 是否显示打印二维码
		/// </summary>
		public bool IsPrintBarCodeVisible
		{
			get { return _IsPrintBarCodeVisible; }
			set { SetPropertyValue(ref _IsPrintBarCodeVisible, value, () => IsPrintBarCodeVisible); }
		}

		private bool CanPrintQRCode
		{
			get
			{
				// A lifted comparison against null is false, so a null UUTTestPanels disables
				// printing, just as an empty one does.
				bool b = MakerProvider.MakerInstance != null && MakerProvider.MakerInstance.Online() &&
					!IsCalibratingStatus() && UUTTestPanels?.Count > 0;
				return b;
			}
		}

		public bool IsShowAddUUTTestQueue
		{
			get { return _IsShowAddUUTTestQueue; }
			set { SetPropertyValue(ref _IsShowAddUUTTestQueue, value, "IsShowAddUUTTestQueue"); }
		}

		public bool IsShowStartWithAutoRecognizeDutInfo
		{
			get { return _IsShowStartWithAutoRecognizeDutInfo; }
			set { SetPropertyValue(ref _IsShowStartWithAutoRecognizeDutInfo, value, "IsShowStartWithAutoRecognizeDutInfo"); }
		}

		public bool IsStartWithAutoRecognizeDutInfoEnabled
		{
			get { return _IsStartWithAutoRecognizeDutInfoEnabled; }
			set { SetPropertyValue(ref _IsStartWithAutoRecognizeDutInfoEnabled, value, "IsStartWithAutoRecognizeDutInfoEnabled"); }
		}

		/// <summary>
		/// 更新“开始识别待测件信息”按钮的启用状态
		/// </summary>
		public void UpdateStartWithAutoRecognizeDutInfoEnabled()
		{
			// The global check needs at least one reader, every reader idle, at least one reader
			// holding a DUT, and no reader with an empty reading value. A null or empty list
			// yields false.
			bool enabled = !IsCalibratingStatus()
						   && (AutoReaderVmList?.Any() == true)
						   && AutoReaderVmList.All(t => !t.IsRecognizingDutInfo)
						   && AutoReaderVmList.Any(t => t.HasDut)
						   && AutoReaderVmList.All(t => !t.IsEmptyReadingValue);
			//台站模型下，按各启用台站对应的识别器读值判断
			if (enabled && TestConfiguration?.UsingTraditionalModel == false && IsSupportStation)
			{
				// In the station model, this check can only turn a true result into false. It
				// needs some enabled station whose own reader is idle, has a DUT and has a
				// non-empty reading. A station with a null AutoReader fails the comparisons
				// against false and true, so it never counts.
				enabled = TestProgramStations?.Any(t => (t.Enabled && t.AutoReader?.IsRecognizingDutInfo == false &&
					t.AutoReader?.HasDut == true && !t.AutoReader.IsEmptyReadingValue)) == true;
			}
			// The property is only assigned on an actual change, so no redundant notification is
			// raised.
			if (IsStartWithAutoRecognizeDutInfoEnabled != enabled)
			{
				IsStartWithAutoRecognizeDutInfoEnabled = enabled;
			}
			// IsAutoSwitchGaugeConnectorsType is notified on every call, whether or not the
			// enabled flag changed.
			RaisePropertyChanged("IsAutoSwitchGaugeConnectorsType");
		}

		public void RefreshCommandsAfterRecognizingDutInfo()
		{
			// The flag is recomputed first, so that commands re-querying their state below see the
			// new value.
			UpdateStartWithAutoRecognizeDutInfoEnabled();

			// Each command is guarded with ?. so that this method can run before the commands have
			// been created.
			StartWithAutoRecognizeDutInfoCommand?.RaiseCanExecuteChanged();
			StartCalibrationCommand?.RaiseCanExecuteChanged();
			StartAdjustmentCommand?.RaiseCanExecuteChanged();
			UUTPointConfigCommand?.RaiseCanExecuteChanged();
			OpenStationConfigCommand?.RaiseCanExecuteChanged();
			OpenDataCenterCommand?.RaiseCanExecuteChanged();
			EnterAdjustmentModeCommand?.RaiseCanExecuteChanged();
			BatchRestoreAdjustmentDataCommand?.RaiseCanExecuteChanged();

			if (TestProgramStations != null)
			{
				// Each station's own recognize command is also asked to re-query, because its
				// state depends on the same reader status.
				foreach (var station in TestProgramStations)
				{
					station.AutoRecognizeDutInfoCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// 是否允许进行“校准点配置”
		/// </summary>
		public bool CanOpenUUTPointConfig
		{
			get
			{
				// With a Gen2 recognizer and at least one reader, the answer depends only on every
				// reader being idle. Otherwise, it needs at least one enabled station, and a null
				// station list gives false.
				if (IsGen2Recognizer && AutoReaderVmList.Count > 0)
				{
					return AutoReaderVmList.All(t => !t.IsRecognizingDutInfo);
				}
				//新Session模型
				return TestProgramStations?.Any(t => t.Enabled) == true;
			}
		}
		/// <summary>
		/// 是否允许进行“台站配置”
		/// </summary>
		public bool CanOpenStationConfig
		{
			get
			{
				// Same reader guard as CanOpenUUTPointConfig, but without a Gen2 recognizer, or
				// with no readers, it is always allowed.
				if (IsGen2Recognizer && AutoReaderVmList.Count > 0)
				{
					return AutoReaderVmList.All(t => !t.IsRecognizingDutInfo);
				}
				return true;
			}
		}
		/// <summary>
		/// 是否允许进行“数据对比”
		/// </summary>
		public bool CanOpenDataCenter
		{
			get
			{
				if (IsGen2Recognizer && AutoReaderVmList.Count > 0)
				{
					// Same rule as CanOpenStationConfig: blocked only while a Gen2 reader is still
					// recognizing.
					return AutoReaderVmList.All(t => !t.IsRecognizingDutInfo);
				}
				return true;
			}
		}

		/// <summary>
		/// 打开testprogrampanel中MainPanelSelect
		/// </summary>
		public bool IsOpenTestProgramMainPanel
		{
			get { return _IsOpenTestProgramMainPanel; }
			set { SetPropertyValue(ref _IsOpenTestProgramMainPanel, value, "IsOpenTestProgramMainPanel"); }
		}

		public bool IsShowTestProgramInfo
		{
			get
			{
				return _IsShowTestProgramInfo;
			}
			set
			{
				SetPropertyValue(ref _IsShowTestProgramInfo, value, "IsShowTestProgramInfo");
			}
		}

		/// <summary>
		/// 测试面板会被列表筛选重新赋值
		/// </summary>
		public ObservableCollection<UUTTestPanelViewModelBase> UUTTestPanels
		{
			get
			{
				return _UUTTestPanels;
			}
			set
			{
				// The handler is detached from the old collection before it is replaced, so the
				// old collection stops calling into this view model. Re-assigning the same
				// instance keeps its existing subscription.
				if (_UUTTestPanels != null && !ReferenceEquals(_UUTTestPanels, value))
				{
					try
					{
						_UUTTestPanels.CollectionChanged -= UUTTestPanels_CollectionChanged;
					}
					catch { }
				}
				// SetPropertyValue returns true only when the value changed. Only then is the
				// handler attached to the new collection and the dependent notifications raised.
				if (SetPropertyValue(ref _UUTTestPanels, value, "UUTTestPanels"))
				{
					if (value != null)
						value.CollectionChanged += UUTTestPanels_CollectionChanged;
					// CanStartCalibration and the prompt properties are computed from the panels,
					// so they need explicit notification when the collection is swapped.
					RaisePropertyChanged("CanStartCalibration");
					RaisePropertyChanged("IsPromptAddUUT");
					RaisePropertyChanged(() => IsPromptStartCalibration);
				}
			}
		}

		/// <summary>
		/// 仅保存校准前数据
		/// </summary>
		public bool IsAsFoundSaveOption
		{
			get
			{
				return _IsAsFoundSaveOption;
			}
			set
			{
				if (SetPropertyValue(ref _IsAsFoundSaveOption, value, "IsAsFoundSaveOption"))
				{
					if (value)
					{
						// Turning one option on clears the other two. Those nested assignments
						// pass false, so they do not call SetUUTSaveFormat again. Turning an
						// option off selects nothing else, so all three can end up false.
						IsAsLeftSaveOption = IsAsFoundAsLeftSaveOption = false;
						// The format is pushed down only when an option becomes true; clearing an
						// option leaves the stations and panels as they were.
						SetUUTSaveFormat();
					}
				}
			}
		}

		/// <summary>
		/// 仅保存校准后数据
		/// </summary>
		public bool IsAsLeftSaveOption
		{
			get
			{
				return _IsAsLeftSaveOption;
			}
			set
			{
				if (SetPropertyValue(ref _IsAsLeftSaveOption, value, "IsAsLeftSaveOption"))
				{
					if (value)
					{
						IsAsFoundSaveOption = IsAsFoundAsLeftSaveOption = false;
						SetUUTSaveFormat();
					}
				}
			}
		}

		/// <summary>
		/// 同时保存校准前和校准后数据
		/// </summary>
		public bool IsAsFoundAsLeftSaveOption
		{
			get
			{
				return _IsAsFoundAsLeftSaveOption;
			}
			set
			{
				if (SetPropertyValue(ref _IsAsFoundAsLeftSaveOption, value, "IsAsFoundAsLeftSaveOption"))
				{
					if (value)
					{
						IsAsFoundSaveOption = IsAsLeftSaveOption = false;
						SetUUTSaveFormat();
					}
				}
			}
		}

        /// <summary>
        /// 将当前的保存格式应用到台站及各待测件。
        /// </summary>
        private void SetUUTSaveFormat()
		{
			// In the station model, each station recomputes its own adjust type from the current
			// options.
			if (!TestConfiguration.UsingTraditionalModel && IsSupportStation && TestProgramStations?.Count > 0)
			{
				foreach (var item in TestProgramStations)
				{
					item.UpdateAdjustType();
				}
			}
			//非台站的调整参数另外设置
			if ((TestConfiguration.UsingTraditionalModel || !IsSupportStation) ||
				//或，不启用台站配置的调整参数时
				(StationSetting != null && !StationSetting.EnableSettingAdjustTypeAtStation))
			{
				// Each panel receives two flags. The combined option sets both of them: for
				// example, with IsAsFoundAsLeftSaveOption true, every panel gets
				// IsAsFoundSaveOption true and IsAsLeftSaveOption true. In the station model, this
				// loop also runs when StationSetting turns off station-level adjust types, so both
				// loops can run.
				foreach (UUTTestPanelViewModelBase item in UUTTestPanels)
				{
					item.IsAsFoundSaveOption = IsAsFoundSaveOption || IsAsFoundAsLeftSaveOption;
					item.IsAsLeftSaveOption = IsAsLeftSaveOption || IsAsFoundAsLeftSaveOption;
				}
			}
		}

		/// <summary>
		/// Returns a fixed 0.1 unless a derived class overrides it.
		/// </summary>
		public virtual double RealReferenceReadingInterval
		{
			get
			{
				return 0.1;
			}
		}

		/// <summary>
		/// 当前实时参考压力值
		/// </summary>
		public Pressure RealReferencePressure
		{
			get
			{
				return _RealReferencePressure;
			}
			set
			{
				// The display string is written only when the reference changed, and only after
				// the change notification has already fired. A NaN pressure shows as an empty
				// string; any other value is rounded by RoundPressureReferenceData.
				if (SetPropertyValue(ref _RealReferencePressure, value, "RealReferencePressure"))
				{
					if (Double.IsNaN(_RealReferencePressure.P))
					{
						_RealReferencePressure.PressureStringValue = "";
					}
					else
					{
						//根据点间隔截取，从而正确反映测量的控压值数值的最后位数，展示是否正确控压。
						_RealReferencePressure.PressureStringValue = RoundPressureReferenceData(_RealReferencePressure.P);
					}
				}
			}
		}

		private PressureControllerMeasureValue _RealControllerValue;
		/// <summary>
		/// 当前实时控压值
		/// </summary>
		public PressureControllerMeasureValue RealControllerValue
		{
			get
			{
				return _RealControllerValue;
			}
			set
			{
				// Unlike RealReferencePressure, the formatting below runs on every assignment,
				// even when the value is unchanged, and is skipped for null.
				SetPropertyValue(ref _RealControllerValue, value, "RealControllerValue");
				if (_RealControllerValue != null)
				{
					// A NaN target pressure gets an empty display string; any other value is
					// rounded by RoundPressureControllerData.
					if (Double.IsNaN(_RealControllerValue.TargetPressure.P))
					{//无此代码会导致与ValueToVelocityConverter联动报错。
						_RealControllerValue.TargetPressure.PressureStringValue = "";
					}
					else
					{
						//根据点间隔截取，从而正确反映测量的控压值数值的最后位数，展示是否正确控压。
						_RealControllerValue.TargetPressure.PressureStringValue = RoundPressureControllerData(_RealControllerValue.TargetPressure.P);
					}
					// The current pressure is formatted independently of the target, so either one
					// can be blank while the other shows a value.
					if (Double.IsNaN(_RealControllerValue.CurrentPressure.P))
					{//无此代码会导致与ValueToVelocityConverter联动报错。
						_RealControllerValue.CurrentPressure.PressureStringValue = "";
					}
					else
					{
						//根据点间隔截取，从而正确反映测量的控压值数值的最后位数，展示是否正确控压。
						_RealControllerValue.CurrentPressure.PressureStringValue = RoundPressureControllerData(_RealControllerValue.CurrentPressure.P);
					}
				}
			}
		}
		private bool _IsUnknownRealControllerValueTargetPressurePressureStringValue;
		/// <summary>
		/// 当前实时控压值目标压力值未知
		/// </summary>
		public bool IsUnknownRealControllerValueTargetPressurePressureStringValue
		{
			get
			{
				return _IsUnknownRealControllerValueTargetPressurePressureStringValue;
			}
			set
			{
				SetPropertyValue(ref _IsUnknownRealControllerValueTargetPressurePressureStringValue, value, "IsUnknownRealControllerValueTargetPressurePressureStringValue");
			}
		}

		private ObservableCollection<ConfigurableDevice> _AllPressureControllers;
		/// <summary>
		/// 所有的压力控压器
		/// </summary>
		public ObservableCollection<ConfigurableDevice> AllPressureControllers
		{
			get
			{
				return _AllPressureControllers;
			}
			set
			{
				SetPropertyValue(ref _AllPressureControllers, value, "AllPressureControllers");
			}
		}

		private ObservableCollection<ConfigurableDevice> _AllPressureReferences;
		/// <summary>
		/// 所有可用的压力标准
		/// </summary>
		public ObservableCollection<ConfigurableDevice> AllPressureReferences
		{
			get
			{
				return _AllPressureReferences;
			}
			set
			{
				SetPropertyValue(ref _AllPressureReferences, value, "AllPressureReferences");
			}
		}

		/// <summary>
		/// 用到的所有多用表。
		/// </summary>
		public ObservableCollection<ConfigurableDevice> AllMultimeters
		{
			get
			{
				return _AllMultimeters;
			}
			set
			{
				SetPropertyValue(ref _AllMultimeters, value, "AllMultimeters");
			}
		}
		/// <summary>
		/// 所有的电信号模块。此系列模块用于输出或记录一个或多个电信号。
		/// </summary>
		public ObservableCollection<ConfigurableDevice> AllParallelCollector
		{
			get
			{
				return _AllParallelCollector;
			}
			set
			{
				SetPropertyValue(ref _AllParallelCollector, value, "AllParallelCollector");
			}
		}

		private ObservableCollection<ConfigurableDevice> _UsingReferences;
		/// <summary>
		/// 使用的标准表。
		/// </summary>
		public ObservableCollection<ConfigurableDevice> UsingReferences
		{
			get
			{
				return _UsingReferences;
			}
			set
			{
				// Follows the same detach-then-attach pattern as UUTTestPanels, so only the
				// current reference collection notifies this view model.
				if (_UsingReferences != null && !ReferenceEquals(_UsingReferences, value))
				{
					try
					{
						_UsingReferences.CollectionChanged -= UsingReferences_CollectionChanged;
					}
					catch { }
				}
				if (SetPropertyValue(ref _UsingReferences, value, "UsingReferences"))
				{
					if (_UsingReferences != null)
						_UsingReferences.CollectionChanged += UsingReferences_CollectionChanged;
					// The add-reference, add-UUT and start-calibration prompts depend on the
					// reference collection, so they are notified when it is replaced.
					RaisePropertyChanged("IsPromptAddReference");
					RaisePropertyChanged(() => IsPromptAddUUT);
					RaisePropertyChanged(() => IsPromptStartCalibration);
				}
			}
		}

		/// <summary>
		/// A plain auto-property that raises no change notification, so replacing the list is not
		/// seen by bindings on its own.
		/// </summary>
		public List<string> UsingMeasurementStandards { get; set; }
		#endregion 属性
	}
}
