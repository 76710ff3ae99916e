/*
 * Part of the pressure test program view model. It holds the bindable state for the exercise
 * (pre-pressure) panel, manual pressure control, business type, record buttons and the setup
 * prompts, and it holds the methods behind the calibration settings dialog. OpenCalibrationProfile
 * first checks the UUT info and references and syncs the profile range from the first panel. It
 * then rebuilds the configuration's UUT list from the panels and shows the dialog, or skips the
 * dialog in station mode. After that it pushes the resulting profile to panels, stations and
 * stored UUT records, resets test data, and may start calibration. GetQueryFieldSettings merges
 * default query fields with the station INI file, and OnClosingWindow decides whether the window
 * may close and releases resources in order.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.DataAccess;
using Cal2.Dongles.Client.Interfaces;
using Selbera.Domain;
using System.Collections.Concurrent;
using Selbera.Comm.Device;
using ExceptionHelper = Cal2.Wpf.ModuleBase.ExceptionHelper;
using Cal2;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
using Cal2.DataAccess.DataClass;
#endregion

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	using UUT = Cal2.DomainModel.UUT;
	/// <summary>
	/// 压力测试程序ViewModel基类
	/// </summary>
	public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
	{
		#region 公共属性

		/// <summary>
		/// 计量标准器信息清单
		/// </summary>
		public List<MeasurementStandardInfo> UsingMeasurementStandardInfos
		{
			// Unlike most properties here, this getter and setter use the field directly, so
			// reassigning the list raises no change notification.
			get { return _UsingMeasurementStandardInfos; }
			set { _UsingMeasurementStandardInfos = value; }
		}

		/// <summary>
		/// 测量基准器ID
		/// </summary>
		public string MeasurementReferenceDeviceID
		{
			get { return _MeasurementReferenceDeviceID; }
			set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value, "MeasurementReferenceDeviceID"); }
		}

		/// <summary>
		/// 计量标准的资质信息是否已经打开，用于按首键入时度量衡器具清单
		/// </summary>
		public bool IsUsingReferencesInfoOpen
		{
			get { return _IsUsingReferencesInfoOpen; }
			set { SetPropertyValue(ref _IsUsingReferencesInfoOpen, value, "IsUsingReferencesInfoOpen"); }
		}

		/// <summary>
		/// 当前预压所控制到的设定点
		/// </summary>
		public CalibrationPointInfo CurrentExerciseSetPoint
		{
			get { return _CurrentExerciseSetPoint; }
			set { SetPropertyValue(ref _CurrentExerciseSetPoint, value, "CurrentExerciseSetPoint"); }
		}

		/// <summary>
		/// 跳过当前预压
		/// </summary>
		public IDelegateCommand SkipExerciseCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 进入预压之后的正式校准
		/// </summary>
		public IDelegateCommand EnterCalibrationCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 再次预压
		/// </summary>
		public IDelegateCommand RedoExerciseCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// 关闭预压panel
		/// </summary>
		public IDelegateCommand CloseExercisePanelCommand
		{
			get;
			private set;
		}


		/// <summary>
		/// 是否打开预压对话框
		/// </summary>
		public bool IsOpenExercisePanel
		{
			get { return _IsOpenExercisePanel; }
			// Closing the exercise panel also forces the camera overlay closed, because the
			// overlay only belongs on the exercise background; opening the panel leaves the
			// overlay as it was.
			set
			{
				SetPropertyValue(ref _IsOpenExercisePanel, value, "IsOpenExercisePanel");
				//不是预压的背景，摄像头取景器的上层面板自动关闭
				if (!value)
					IsOpenCameraExercisePanel = false;
			}
		}

		/// <summary>
		/// 是否打开摄像头取景器上层面板
		/// </summary>
		public bool IsOpenCameraExercisePanel
		{
			get { return _IsOpenCameraExercisePanel; }
			set
			{
				SetPropertyValue(ref _IsOpenCameraExercisePanel, value, "IsOpenCameraExercisePanel");
			}
		}

		/// <summary>
		/// 非预压过程的其他时候将出能够关闭拔出panel 
		/// </summary>
		public bool CanCloseExercisePanel
		{
			get { return _CanCloseExercisePanel; }
			// The private setter means only this class decides when the panel may be closed.
			private set { SetPropertyValue(ref _CanCloseExercisePanel, value, "CanCloseExercisePanel"); }
		}
		/// <summary>
		/// 是否跳过预压 
		/// </summary>
		public bool IsSkipExercise
		{
			get { return _IsSkipExercise; }
			set { SetPropertyValue(ref _IsSkipExercise, value, "IsSkipExercise"); }
		}

		/// <summary>
		/// 是否完成预压 
		/// </summary>
		public bool IsFinishExercise
		{
			get { return _IsFinishExercise; }
			set { SetPropertyValue(ref _IsFinishExercise, value, "IsFinishExercise"); }
		}

		/// <summary>
		/// 是否再次预压
		/// </summary>
		public bool IsRedoExercise
		{
			get { return _IsRedoExercise; }
			set { SetPropertyValue(ref _IsRedoExercise, value, "IsRedoExercise"); }
		}


		/// <summary>
		/// 可以跳过预压 
		/// </summary>
		public bool CanSkipExercise
		{
			get { return _CanSkipExercise; }
			set { SetPropertyValue(ref _CanSkipExercise, value, "CanSkipExercise"); }

		}
		/// <summary>
		/// 可以完成预压 
		/// </summary>
		public bool CanFinishExercise
		{
			get { return _CanFinishExercise; }
			set { SetPropertyValue(ref _CanFinishExercise, value, "CanFinishExercise"); }
		}

		/// <summary>
		/// 预压点
		/// </summary>
		public ObservableCollection<CalibrationPointInfo> ExercisePoints
		{
			get { return _ExercisePoints; }
			set { SetPropertyValue(ref _ExercisePoints, value, "ExercisePoints"); }
		}

		/// <summary>
		/// 手工控制压力数值
		/// </summary>
		public double ManualControlPressureValue
		{
			get { return _ManualControlPressureValue; }
			set { SetPropertyValue(ref _ManualControlPressureValue, value, "ManualControlPressureValue"); }
		}

		/// <summary>
		///手工控制压力数差值
		/// </summary>
		public double ManualControlPressureDiff
		{
			get { return _ManualControlPressureDiff; }
			set { SetPropertyValue(ref _ManualControlPressureDiff, value, "ManualControlPressureDiff"); }
		}


		/// <summary>
		/// 是否显示手动控压界面
		/// </summary>
		public bool IsShowManualControlPressurePanel
		{
			get { return _IsShowManualControlPressurePanel; }
			set { SetPropertyValue(ref _IsShowManualControlPressurePanel, value, "IsShowManualControlPressurePanel"); }
		}


		/// <summary>
		/// 是否显示手动控压按钮
		/// </summary>
		public bool IsShowManualControlPressureButton
		{
			get
			{
				return _IsShowManualControlPressureButton;
			}
			// This overload takes the property name from the lambda instead of a string literal.
			set { SetPropertyValue(ref _IsShowManualControlPressureButton, value, () => IsShowManualControlPressureButton); }
		}
		/// <summary>
		/// 是否可以手工控制压力
		/// </summary>
		public virtual bool CanManualControlPressure
		{
			get
			{
				// The value is recomputed on every read and no setter raises a notification for
				// it. It is false without a real controller: no controller, no comm instance, or a
				// virtual one. With a real controller it is true only while Calibrating,
				// OverPressure or CollectingData; for example, a real controller in NoStartup
				// gives false.
				if (WorkingPressureController == null || WorkingPressureController.CommInstance == null || WorkingPressureController.CommInstance.IsVirtualed)
				{
					return false;
				}
				else
				{
					if (_ProgramStatus == TestProgramStatus.Calibrating || _ProgramStatus == TestProgramStatus.OverPressure || _ProgramStatus == TestProgramStatus.CollectingData)
					{
						return true;
					}

					return false;
				}
			}

		}

		/// <summary>
		/// 手工控制压力最小值
		/// </summary>
		public double ManualControlPressureMinimum
		{
			get { return _ManualControlPressureMinimum; }
			set { SetPropertyValue(ref _ManualControlPressureMinimum, value, "ManualControlPressureMinimum"); }
		}
		/// <summary>
		/// 手工控制压力最大值
		/// </summary>
		public double ManualControlPressureMaximum
		{
			get { return _ManualControlPressureMaximum; }
			set { SetPropertyValue(ref _ManualControlPressureMaximum, value, "ManualControlPressureMaximum"); }
		}
		/// <summary>
		/// 手工控制压力显示格式化格式配置
		/// </summary>
		public string ManualControlPressureStringFormat
		{
			get { return _ManualControlPressureStringFormat; }
			set { SetPropertyValue(ref _ManualControlPressureStringFormat, value, "ManualControlPressureStringFormat"); }
		}
		/// <summary>
		/// 手工控制压力输入间隔 
		/// </summary>
		public string ManualControlPressureInputInterval
		{
			get { return _ManualControlPressureInputInterval; }
			set { SetPropertyValue(ref _ManualControlPressureInputInterval, value, "ManualControlPressureInputInterval"); }
		}

		/// <summary>
		/// 下检定点压力值
		/// </summary>
		public string LowerPointPressure
		{
			get
			{
				return _LowerPointPressure;
			}
			set
			{
				SetPropertyValue(ref _LowerPointPressure, value, "LowerPointPressure");
			}
		}

		/// <summary>
		/// 中检定点压力值
		/// </summary>
		public string MiddlePointPressure
		{
			get
			{
				return _MiddlePointPressure;
			}
			set
			{
				SetPropertyValue(ref _MiddlePointPressure, value, "MiddlePointPressure");
			}
		}

		/// <summary>
		/// 上检定点压力值
		/// </summary>
		public string UpperPointPressure
		{
			get
			{
				return _UpperPointPressure;
			}
			set
			{
				SetPropertyValue(ref _UpperPointPressure, value, "UpperPointPressure");
			}
		}

		/// <summary>
		/// DUT单位
		/// </summary>
		public string DUTUnitString
		{
			get { return _DUTUnitString; }
			set { SetPropertyValue(ref _DUTUnitString, value, "DUTUnitString"); }
		}

		/// <summary>
		/// 是否显示调节器调节控制面板
		/// </summary>
		public bool IsShowAdjustmentControllerPanel
		{
			get { return _IsShowAdjustmentControllerPanel; }
			set { SetPropertyValue(ref _IsShowAdjustmentControllerPanel, value, "IsShowAdjustmentControllerPanel"); }
		}

		/// <summary>
		/// 是否启用调节器调节控制面板
		/// </summary>
		public bool IsEnableAdjustmentControllerPanel
		{
			get { return _IsEnableAdjustmentControllerPanel; }
			set { SetPropertyValue(ref _IsEnableAdjustmentControllerPanel, value, "IsEnableAdjustmentControllerPanel"); }
		}

		/// <summary>
		/// 是否显示被检仪表实时数据
		/// </summary>
		public bool IsShowUUTLiveData
		{
			get { return _IsShowUUTLiveData; }
			set { SetPropertyValue(ref _IsShowUUTLiveData, value, () => IsShowUUTLiveData); }
		}

		/// <summary>
		/// 是否校准模式
		/// </summary>
		public bool IsCalibrationMode
		{
			get { return _IsCalibrationMode; }
			set { SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode"); }
		}

		#region 添加测试项目

		/// <summary>
		/// 业务类型可见性
		/// </summary>
		public bool BizTypeVisibility
		{
			get { return _BizTypeVisibility; }
			set { SetPropertyValue(ref _BizTypeVisibility, value, "BizTypeVisibility"); }
		}

		/// <summary>
		/// 业务类型
		/// </summary>
		public ObservableCollection<BusinessType> BusinessTypeList
		{
			get { return _BusinessTypeList; }
			set { SetPropertyValue(ref _BusinessTypeList, value, "BusinessTypeList"); }
		}

		/// <summary>
		/// 业务类型
		/// </summary>
		public BusinessType BusinessType
		{
			get { return _BusinessType; }
			set { SetPropertyValue(ref _BusinessType, value, "BusinessType"); }
		}

		/// <summary>
		/// 业务类型是否为检定
		/// </summary>
		public bool IsVerificationBizType
		{
			get { return _IsVerificationBizType; }
			set { SetPropertyValue(ref _IsVerificationBizType, value, "IsVerificationBizType"); }
		}

		/// <summary>
		/// 业务类型是否为校准
		/// </summary>
		public bool IsCalibrationBizType
		{
			get { return _IsCalibrationBizType; }
			set { SetPropertyValue(ref _IsCalibrationBizType, value, "IsCalibrationBizType"); }
		}


		/// <summary>
		/// 业务类型是否为测试
		/// </summary>
		public bool IsTestBizType
		{
			get { return _IsTestBizType; }
			set { SetPropertyValue(ref _IsTestBizType, value, "IsTestBizType"); }
		}


		/// <summary>
		/// A plain field-backed property with no change notification.
		/// </summary>
		public bool ContinueInvalidSetPoint { get => _ContinueInvalidSetPoint; set => _ContinueInvalidSetPoint = value; }

		/// <summary>
		/// 测试窗口尺寸变化命令
		/// </summary>
		public IDelegateCommand OnWindowSizeChangedCommand
		{
			get;
			private set;
		}

		public int WindowWidth
		{
			get => _WindowWidth;
			set
			{
				// The if uses the changed/unchanged result of SetPropertyValue, so the panel width
				// is recomputed only when the width actually changes. The recompute is handed to
				// DispatcherBeginInvoke rather than run inside the setter.
				if (SetPropertyValue(ref _WindowWidth, value, "WindowWidth"))
				{
					DispatcherBeginInvoke(() =>
					{
						SetUUTPanelWidth();
					});

				}
			}
		}

		public int WindowHeight
		{
			get => _WindowHeight;
			set
			{
				// Same rule as WindowWidth: only a real change of height triggers SetUUTPanelWidth
				// through the dispatcher.
				if (SetPropertyValue(ref _WindowHeight, value, "WindowHeight"))
				{
					DispatcherBeginInvoke(() =>
					{
						SetUUTPanelWidth();
					});
				}
			}
		}

		public bool IsShowTAR
		{
			get { return _IsShowTAR; }
			set
			{
				SetPropertyValue(ref _IsShowTAR, value, "IsShowTAR");
			}
		}

		public bool IsShowBuildCertificate
		{
			get { return _IsShowBuildCertificate; }
			set { SetPropertyValue(ref _IsShowBuildCertificate, value, "IsShowBuildCertificate"); }
		}

		public bool IsShowBuildRecord
		{
			get { return _IsShowBuildRecord; }
			set { SetPropertyValue(ref _IsShowBuildRecord, value, "IsShowBuildRecord"); }
		}

		public bool IsShowUploadRecord
		{
			get { return _IsShowUploadRecord; }
			set { SetPropertyValue(ref _IsShowUploadRecord, value, "IsShowUploadRecord"); }
		}

		public bool IsShowPrintRecord
		{
			get { return _IsShowPrintRecord; }
			set { SetPropertyValue(ref _IsShowPrintRecord, value, "IsShowPrintRecord"); }
		}

		public bool IsShowExportRecord
		{
			get { return _IsShowExportRecord; }
			set { SetPropertyValue(ref _IsShowExportRecord, value, "IsShowExportRecord"); }
		}

		public bool IsJJGStandardType
		{
			get { return _IsJJGStandardType; }
			set { SetPropertyValue(ref _IsJJGStandardType, value, "IsJJGStandardType"); }
		}

		/// <summary>
		/// 是否显示测试流程
		/// </summary>
		public bool IsShowTestFlow
		{
			get { return _IsShowTestFlow; }
			set { SetPropertyValue(ref _IsShowTestFlow, value, "IsShowTestFlow"); }
		}

		/// <summary>
		/// 返回提示添加标准仪器提示界面的显示状态
		/// 当校准设置中不存在标准器的配置时，显示；反之不显示
		/// </summary>
		public bool IsPromptAddReference
		{
			get
			{
				// The reference list checked depends on the configuration. Without specified
				// references it is this view model's UsingReferences; with them it is the
				// configuration's own list. A null or empty list shows the prompt.
				if (!TestConfiguration.IsUsingSpecifiedReference)
				{
					return UsingReferences == null || UsingReferences.Count == 0;
				}
				else
				{
					return TestConfiguration.UsingReferences == null ||
						   TestConfiguration.UsingReferences.Count == 0;
				}
			}
		}

		/// <summary>
		/// 返回提示添加被检样机提示界面的显示状态
		/// 当校准设置中不存在被检样机状态，显示，反之不显示
		/// </summary>
		public bool IsPromptAddUUT
		{
			get
			{
				// This prompt only appears once references exist, so the prompts come one at a
				// time: first references, then UUT, then start. For example, with no references
				// and no panels only IsPromptAddReference is true.
				return !IsPromptAddReference && (UUTTestPanels == null || UUTTestPanels.Count == 0);
			}
		}

		/// <summary>
		/// 返回提示点击开始校准提示界面的显示状态
		/// 当校准设置中存在的标准器和被检样机且未开始校准时，
		/// 显示，反之不显示
		/// </summary>
		public bool IsPromptStartCalibration
		{
			// The last prompt needs both earlier prompts satisfied and the program still in
			// NoStartup; any other status hides it.
			get { return !IsPromptAddReference && !IsPromptAddUUT && ProgramStatus == TestProgramStatus.NoStartup; }
		}

		public bool IsShowSearchUserUUT
		{
			get { return _IsShowSearchUserUUT; }
			set { SetPropertyValue(ref _IsShowSearchUserUUT, value, "IsShowSearchUserUUT"); }
		}

		/// <summary>
		/// 订单信息弹出
		/// </summary>
		public bool IsShowSearchOrderInfo
		{
			get { return _IsShowSearchOrderInfo; }
			set { SetPropertyValue(ref _IsShowSearchOrderInfo, value, () => IsShowSearchOrderInfo); }
		}

		/// <summary>
		/// 工厂编号弹出
		/// </summary>
		public bool IsShowSearchFactoryNo
		{
			get { return _IsShowSearchFactoryNo; }
			set { SetPropertyValue(ref _IsShowSearchFactoryNo, value, () => IsShowSearchFactoryNo); }
		}

		/// <summary>
		/// 是否显示条形码阅读器
		/// </summary>
		public bool IsShowBrowserEntry
		{
			get { return _IsShowBrowserEntry; }
			set { SetPropertyValue(ref _IsShowBrowserEntry, value, () => IsShowBrowserEntry); }
		}

		#endregion

		/// <summary>
		///电子天平仪器信息
		/// </summary>
		public DataCollector BalanceInstance
		{
			get { return _BalanceInstance; }
			set { SetPropertyValue(ref _BalanceInstance, value, "BalanceInstance"); }
		}

		/// <summary>
		/// 是否开关切换中，用于多光路UI显示
		/// </summary>
		public bool IsSwitch
		{
			get { return _IsSwitch; }
			set { SetPropertyValue(ref _IsSwitch, value, "IsSwitch"); }
		}

		/// <summary>
		/// 是否单向往回程
		/// </summary>
		public bool IsOneWayReverseCalRoundTrip
		{
			get
			{
				// When a profile is loaded without converse calibration, the stored flag is
				// ignored and false is returned. With no profile loaded, the stored value is
				// returned as is.
				if (CalibrationProfile != null && !CalibrationProfile.IsConverselyCalibration)
					return false;
				return _IsOneWayReverseCalRoundTrip;
			}
			set { SetPropertyValue(ref _IsOneWayReverseCalRoundTrip, value, () => IsOneWayReverseCalRoundTrip); }
		}

		/// <summary>
		/// 标识校准的循环数
		/// </summary>
		public bool IsCalOneWay
		{
			// A null profile makes the comparison false, so no profile counts as not one-way.
			get { return CalibrationProfile?.DivisionMethod == CalibrationPointDivisionMethod.OneWay; }
		}

		/// <summary>
		/// 是否直接采用设定点作为测量点
		/// </summary>
		public bool IsUseSetPointValue
		{
			get { return _IsUseSetPointValue; }
			// Stored without change notification; bindings will not see updates made through this
			// setter.
			set { _IsUseSetPointValue = value; }
		}

		/// <summary>
		/// 是否显示打开摄像头取景器
		/// </summary>
		public bool IsShowOpenWebCamScanner
		{
			get
			{
				// Evaluated on every read from the current scanner instance, so it follows scanner
				// changes but raises no notification.
				return ScannerProvider.ScannerInstance.ScannerType == ScannerType.WebCamScanner;
			}
		}

		/// <summary>
		/// 是否是指定公司的软件
		/// </summary>
		public bool IsConSTSoftware
		{
			get
			{
				// True only when the product info's company equals this one enum value.
				return ACalProductInfo.Company == CompanyName.信久;
			}
		}
		#endregion

		#region 方法

		/// <summary>
		/// 获取查询字段基础配置，合并了对通用字段的基本配置和程序文件中的每个试验程序的查询配置,不可以直接再修改返回对象
		/// </summary>
		/// <returns>合并了试验配置的字典</returns>
		public List<QueryFieldSetting> GetQueryFieldSettings()
		{
			// Starts from the fresh default list; without a station config file path the defaults
			// are returned untouched.
			List<QueryFieldSetting> fieldSettings = GetDefaultQueryFieldSettings();
			string filePath = StationSetting?.StationConfigFilePath;
			if (string.IsNullOrEmpty(filePath))
			{
				return fieldSettings;
			}

			var tcsetting = new QueryFieldSetting();
			// First parses the shared entry (section and key both "QueryFieldSetting") into a
			// scratch object that serves as the common baseline.
			PressureStationModeConfigBaseViewModel.TryParseQueryFieldSetting(INIFile.ReadINIValue(filePath, "QueryFieldSetting", "QueryFieldSetting"), tcsetting);
			foreach (var fieldSetting in fieldSettings)
			{
				// Each field first takes the shared three values, then its own INI key, named by
				// FieldItem.ToString(), is parsed over it. This order lets a per-field entry
				// replace whatever the shared entry set.
				fieldSetting.IsParticipateQuery = tcsetting.IsParticipateQuery;
				fieldSetting.NoQueryResultAction = tcsetting.NoQueryResultAction;
				fieldSetting.DifferentQueryResultAction = tcsetting.DifferentQueryResultAction;
				PressureStationModeConfigBaseViewModel.TryParseQueryFieldSetting(INIFile.ReadINIValue(filePath, "QueryFieldSetting",
				fieldSetting.FieldItem.ToString()), fieldSetting);
			}

			return fieldSettings;
		}

		/// <summary>
		/// 获取默认的查询字段配置
		/// </summary>
		/// <returns></returns>
		private List<QueryFieldSetting> GetDefaultQueryFieldSettings()
		{
			// A new list is built on every call, so changes a caller makes to the returned objects
			// never leak into later calls.
			return new List<QueryFieldSetting>()
			{
				new QueryFieldSetting() { FieldItem = QueryFieldItem.CustomName },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.ReceivedGoodsTime },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.OrderInfo },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.InnerOrderInfo },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.UUTTypeID },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.FactoryNo },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Manufacturer },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.ManufacturerName },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Range },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.RangeString },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Unit },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Precision },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Ttype },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.ModelName },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Ktype },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Vtype },
				new QueryFieldSetting() { FieldItem = QueryFieldItem.Etype }
			};
		}

		/// <summary>
		/// 窗体加载完成时执行,初始化测试程序站点
		/// </summary>
		protected virtual void OnContentRendered()
		{
			InitialTestProgramStations(false);
		}

		#region 新方法OnClosingWindow

		/// <summary>
		/// 窗体关闭时关闭试验程序。
		/// 释放按钮声音播放组件
		/// </summary>
		protected virtual void OnClosingWindow(CancelEventArgs e)
		{
			// IsClosingWindow stays true only while this method runs; every exit path, cancelled
			// or not, resets it to false.
			IsClosingWindow = true;
			// Closing is refused while an adjustment is in progress or starting; the user is told
			// and the close is cancelled.
			if (IsInAdjustmentMode || IsStartAdjustment)
			{
				ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTINGCONNOTEXIT"));
				e.Cancel = true;
				IsClosingWindow = false;
				return;
			}

			// A start button that is not visible is taken as a calibration in progress, so the
			// close is cancelled here too.
			if (StartButtonVisibility != Visibility.Visible)
			{
				ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CALIBRATIONCONNOTEXIT"));
				e.Cancel = true;
				IsClosingWindow = false;
				return;
			}

			// Stopping is started through StartCommunicateAction and waited on for at most
			// CloseSolutionDevicesWaitTimeout. WaitOne returns when that time runs out, so the
			// close continues even if stopping has not finished.
			var runOnSTAThread = StartCommunicateAction(OnStoppingCalibration);
			runOnSTAThread.AsyncWaitHandle.WaitOne(CloseSolutionDevicesWaitTimeout);

			// Audio, station infos and the instrument reader are handled before the event unhook
			// and base.Dispose, so station data is saved while the view model is still intact.
			AudioHelper.PlayerClose();
			SaveStationInfos();
			CloseInstrumentReader();

			// The handler is detached so this view model no longer receives test status
			// notifications after closing.
			NotifyAIRTestStatusChanged -= PressureTestProgramBaseViewModel_NotifyAIRTestStatusChanged;
			if (TDAPComponentHelper != null)
			{
				TDAPComponentHelper.TDAPDevice?.StopGetLiveData();
				TDAPComponentHelper.DisposeComponent();
			}

			//释放所有资源
			base.Dispose();

			// 清空测试点的ItemValueChanged时间绑定
			if (UUTTestPanels?.Count > 0)
			{
				UUTTestPanels.ForEach(t => { t.ClearOtherTestItemBinding(); });
			}

			// The global binding cache is cleared only after the panels have dropped their own
			// test item bindings.
			Cal2.Util.Binding.ClearAll();// 清空全局缓存的绑定

			e.Cancel = false;
			IsClosingWindow = false;
		}
		#endregion

		/// <summary>
		/// 设置校准配置
		/// </summary>
		protected virtual void SetCalibrationProfile()
		{
			OpenCalibrationProfile();
		}

		/// <summary>
		/// 打开校准配置信息窗体,采用配置信息更新
		/// </summary>
		public virtual bool OpenCalibrationProfile()
		{
			// Returns false before any dialog is shown when UUT info or the references fail
			// validation.
			if (!ValidUUTInfo())
			{
				return false;
			}

			if (!InitialUsingReferencesBeforeCalibration())
				return false;

			// The current profile is copied into the configuration and its set points are
			// refreshed. This keeps deviation calculations on imported profiles from using stale
			// set points.
			if (CalibrationProfile != null)
			{
				TestConfiguration.Profile = CalibrationProfile;
			}

			//更新校准配置设定点,避免导入配置信息后，未经调整设定点，导致后续计算偏差错误
			if (CalibrationProfile != null)
				UpdateCalibrationProfileSetPoint();

			// UUTObjects is rebuilt to mirror the panels in their order, so the dialog sees
			// exactly the UUTs now on screen.
			TestConfiguration.UUTObjects.Clear();
			foreach (var UUTTestPanelViewModelBase in UUTTestPanels)
			{
				TestConfiguration.UUTObjects.Add(UUTTestPanelViewModelBase.UUTInfo);
			}
			// The dialog model is built on TestConfiguration carrying the freshly initialized
			// profile, not the earlier CalibrationProfile.
			var profile = InitializePressureCalibrationProfile();
			TestConfiguration.Profile = profile;
			var profileModel = new PressureProfileWindowViewModel(TestConfiguration);
			profileModel.ProfileData.IsCalibrationMode = IsCalibrationMode;

			//校准设置窗体显示前进行UI调整
			ShowingPressureProfile(profileModel);


			// ret holds the dialog result; only true counts as confirmed, while null or false end
			// in the final else.
			bool? ret = new bool?(false);
			bool runCalibraion = false;

			// In traditional mode, or without station support, the user confirms the settings in a
			// modal view. In station mode the dialog is skipped, treated as confirmed, and
			// calibration always starts with ProfileData's profile.
			if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
			{
				ret = ModuleManager.Instance.ShowView(
				_uiVisualizer,
				"Cal2UIPressureProfileView",
				profileModel,
				View,
				MyWindow);

				if (ret.HasValue && ret.Value)
				{
					// The as cast yields null if the saved profile is not a pressure profile; the
					// later profile != null check then skips the manual control settings.
					profile = profileModel.SavedProfile as PressureCalibrationProfile;
					// 更新校准配置后的校验，由派生类决定是否继续校准
					runCalibraion = ValidateAfterUpdateCalibrationProfile(profileModel.RunCalibraion, profile);
				}
			}
			else
			{
				ret = new bool?(true);
				runCalibraion = true;
				profile = profileModel.ProfileData.Profile as PressureCalibrationProfile;
			}

			//更新校准配置
			TestConfiguration.Profile = profile;
			CalibrationProfile = profile;
			if (ret.HasValue && ret.Value)
			{
				//应用图形相关的配置,
				ApplyingPressureProfile(profileModel);

				UpdateUUTCalProfileData(profile);

				if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
				{

				}

				//配置变更有可能影响已有的校准数据，此时当前UUT的CalRecord要被重置
				if (IsProfileChangeHasInfluenceToData(profile))
				{
					foreach (var panel in UUTTestPanels)
					{
						if (panel.CalRecord != null)
						{
							panel.CalRecord.AsFoundData = null;
							panel.CalRecord.AsLeftData = null;
						}
						//初始化TestData和图
						panel.InitializeTestData();
						panel.InitialGraph();
					}
				}
				else
				{
					foreach (var panel in UUTTestPanels)
					{
						//初始化TestData和图
						panel.InitializeTestData();
						panel.InitialGraph();
					}
				}

				if (profile != null)
				{
					// The manual pressure control button is offered only for profiles without
					// converse calibration.
					IsShowManualControlPressureButton = !profile.IsConverselyCalibration;
					DefaultDescEqualAsc = profile.IsDefaultDescEqualAsc;
				}
				BusinessType = profileModel.ProfileData.BusinessType;
				TestConfiguration.WorkMedium = profileModel.ProfileData.WorkMedium;
				if (IsGen2Recognizer)
				{
					// SetMeterInfo runs on a background task that is not awaited, so
					// StartCalibrate may begin before every reader has its meter info.
					Task.Factory.StartNew(() =>
					{
						AutoReaderVmList.ForEach(t => t.SetMeterInfo());
					});
				}
				// True is returned only when the dialog was confirmed and calibration started; a
				// confirmed dialog without a run returns false.
				if (runCalibraion)
				{
					StartCalibrate();
				}
				else
					return false;
				return true;
			}
			else
			{
				//校准配置界面未确认时，数据不完整，不能继续校准流程
				return false;
			}
		}

		/// <summary>
		/// 更新校准配置成功之后是否需要再执行其它操作
		/// </summary>
		/// <param name="isRunCalibraion"></param>
		/// <param name="profile"></param>
		/// <returns></returns>
		public virtual bool ValidateAfterUpdateCalibrationProfile(bool isRunCalibraion, PressureCalibrationProfile profile)
		{
			// By default the caller's choice is passed through unchanged.
			return isRunCalibraion;
		}

		/// <summary>
		/// 更新校准配置相关数据
		/// </summary>
		public virtual void UpdateCalibrationProfileSetPoint()
		{
			//克隆一份数据用来比较是否相同
			var tempProfile = CalibrationProfile.Clone() as PressureCalibrationProfile;

			if (UUTTestPanels != null && UUTTestPanels.Count > 0)
			{
				// The range comes from the first panel only; the other panels do not affect it.
				var uut = UUTTestPanels[0].UUTInfo as PressureGaugeInfo;
				CalibrationProfile.Range = uut.Range;

				// Set points are regenerated only when the range really changed. For example,
				// moving from 0–1 MPa to 0–1.6 MPa redivides the points, while the same range
				// keeps any hand-edited points.
				if (tempProfile != null && tempProfile.Range != CalibrationProfile.Range)
				{
					CalibrationProfile.Points = CalibrationProfile.AutoDivideSetPoints(TestConfiguration.Configuration);
				}
			}
			else
			{
				// With no panels the range is cleared, but the existing points are left as they
				// are.
				CalibrationProfile.Range = PressureRange.Empty;
			}
		}

		/// <summary>
		/// 更新被校仪器的CalRangeData的压力数据
		/// </summary>
		/// <param name="profile">校准配置</param>
		protected void UpdateUUTCalProfileData(CalibrationProfileBase profile)
		{
			// In traditional mode each panel gets the profile, and any stored UUT record found by
			// its UUTID gets the serialized profile and a new update time before being saved. A
			// failure on one panel is reported and the loop moves on to the next.
			if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
			{
				foreach (var panel in UUTTestPanels)
				{
					try
					{
						var uut = panel.UUTInfo.ConvertToUUT();

						// profile is reassigned, so whatever the override returns for one UUT is
						// the input for the next panel.
						profile = UpdateUUTProfilePoints(profile, uut);

						panel.UUTInfo.DUTProfile = profile;

						if (uut != null && !string.IsNullOrEmpty(uut.UUTID))
						{
							var uutRes = UUTDAO.GetDataByUUTID(uut.UUTID);
							if (uutRes != null)//如果找到相应的UUTID信息则更新
							{
								uut.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
								uut.UpdateDate = DateTime.Now;

								bool result = UUTDAO.Save(uut);
							}
						}
					}
					catch (Exception ex)
					{
						ExceptionHelper.HandleException(ex);
					}
				}
			}
			else
			{
				// In station mode only enabled stations are updated. The serialized profile goes
				// onto the station's UUT object, and no database save happens here.
				foreach (PressureTestProgramStationViewModel station in TestProgramStations)
				{
					if (!station.Enabled)
						continue;
					profile = UpdateUUTProfilePoints(profile, station.UUT);
					station.UUT.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
					station.UUTPanel.UUTInfo.DUTProfile = profile;
				}
			}
		}
		/// <summary>
		/// 更新profile里设定点
		/// </summary>
		/// <param name="profile"></param>
		/// <param name="uut"></param>
		public virtual CalibrationProfileBase UpdateUUTProfilePoints(CalibrationProfileBase profile, UUT uut)
		{
			// The base implementation returns the profile unchanged; overrides may return a
			// profile adjusted for the given UUT.
			return profile;
		}

		#endregion
	}
}
