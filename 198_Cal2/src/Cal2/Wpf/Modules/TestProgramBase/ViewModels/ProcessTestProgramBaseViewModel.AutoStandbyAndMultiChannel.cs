/*
 * Acts as a process-test view model: it manages auto meter readers, station panels, idle standby,
 * uniqueness checks across stations and the channel setup of a multiplex switch device. Panels
 * held in UUTTestPanels are attached to and detached from AutoReaderViewModel instances, and the
 * meter info is refreshed on background tasks. A background thread started by
 * StartAutoStandbyMonitor compares user idle time and minimized time against the configured
 * waiting time. It switches the readers between standby and active through a shared isStandbyMode
 * flag. Channel profiles are read from WorkingMultiplexChannelDevice, flattened into AllChannels
 * and checked against the panels by IsValidChannelProfile.
 */
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Views;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Selbera.Comm.Core.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	public abstract partial class ProcessTestProgramBaseViewModel : TestProgramViewModelBase
	{
		#region 台位或系统共用组件

		/// <summary>
		/// Returns false at once if any window in the collection is a data program window, a
		/// certificate export view, a PDF print dialog or a message box, so those block the close.
		/// Otherwise it gathers the windows owned by MyWindow and closes them only when every one
		/// is a finishing-options view or a glow window. Any exception gives false.
		/// </summary>
		private bool CloseWindow(WindowCollection windows, Window ownerWindow)
		{
			try
			{
				List<Window> ownerWindows = new List<Window>();
				foreach (Window win in windows)
				{
					if (win.DataContext is DataProgramViewModelBase || win is CertificateExportConfigView || win is PdfPrintDialog || win is ACalMessageboxView)
					{
						return false;
					}
					if (win.Owner == MyWindow)
					{
						ownerWindows.Add(win);
					}
				}

				// All on an empty list is true, so when MyWindow owns no windows this returns true
				// without closing anything.
				if (ownerWindows.All(t => t is OperationOptionsOnFinishingTestView || t is Cal2.Metro.Controls.GlowWindow))
				{
					ownerWindows.ForEach(t => t.Close());
					return true;
				}
			}
			catch { }

			return false;
		}

		#region 环境温度、压力

		/// <summary>
		/// 载入环境温度、压力
		/// </summary>
		/// <param name="calibrationProfile"></param>
		public virtual void LoadEnvironmentInfo(CalibrationProfileBase calibrationProfile)
		{
			if (calibrationProfile == null)
			{
				return;
			}

			// A missing or empty INI value turns range mode off, and any other value except "0"
			// turns it on; for example "1" gives true and "0" gives false.
			string isEnvironmentRange = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange");
			if (string.IsNullOrEmpty(isEnvironmentRange))
			{
				calibrationProfile.IsEnvironmentRange = false;
			}
			else
			{
				calibrationProfile.IsEnvironmentRange = isEnvironmentRange != "0";
			}

			// The range flag is set before the DAO loads the environment values, and the
			// temperature unit is converted only after loading, so the conversion works on the
			// loaded values.
			GlobalDAO.GetEnvironmentInfo(calibrationProfile);

			#region 温度单位转换
			GlobalDAO.ConvertEnvitonmentTemperatureUnit(calibrationProfile);
			#endregion
		}
		#endregion

		#endregion

		/// <summary>
		/// 台位操作对象初始化后执行。
		/// 派生类做初始化具体设置
		/// </summary>
		protected virtual void OnInitialTestProgramStationsFinished() { }

		/// <summary>
		/// 移动ScrollViewer的横向移动
		/// 此时自动滚动ScrollViewer到窗口最左侧状态
		/// 仅台位模式时有效
		/// </summary>
		/// <param name="parameter">对应的ScrollViewer控件</param>
		private void CtrlAndRightShortcutKeyTrigger(object parameter)
		{
			try
			{
				if (TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal)
				{
					// A parameter that is not a ScrollViewer throws an InvalidCastException here,
					// and the empty catch swallows it, just as it does when TestProgramStations is
					// empty.
					ScrollViewer scrollViewer = (ScrollViewer)parameter;
					if (scrollViewer != null)
					{
						// Each step moves the view by one panel width plus a fixed 6 margin; for
						// example, a panel width of 300 moves the offset from 0 to 306.
						int panelMargins = 6;
						double currentHorizontalOffset = scrollViewer.HorizontalOffset;
						scrollViewer.ScrollToHorizontalOffset(currentHorizontalOffset + TestProgramStations[0].UUTPanel.PanelWidth + panelMargins);
					}
				}
			}
			catch
			{
				// ignored
			}
		}

		/// <summary>
		/// Mirrors the right-hand shortcut: it only acts in horizontal layout and moves the offset
		/// left by the first station's panel width plus 6.
		/// </summary>
		private void CtrlAndLeftShortcutKeyTrigger(object parameter)
		{
			try
			{
				if (TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal)
				{
					ScrollViewer scrollViewer = (ScrollViewer)parameter;
					if (scrollViewer != null)
					{
						int panelMargins = 6;
						double currentHorizontalOffset = scrollViewer.HorizontalOffset;
						scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - TestProgramStations[0].UUTPanel.PanelWidth - panelMargins);
					}
				}
			}
			catch
			{

			}
		}

		#region 多量程仪表形式 Auto工装工作模式控制

		/// <summary>
		/// 移除自动仪表读取台位的仪表数据面板
		/// </summary>
		/// <param name="xmasCommInstance">发送此命令的台位通信实例</param>
		/// <returns></returns>
		public bool RemoveAutoReaderCurrentUUTPanel(object xmasCommInstance)
		{
			// A comm instance that maps to no reader gives a null reader, and the overload below
			// then returns false.
			AutoReaderViewModel autoReader = this.QueryAutoReaderByXmasCommInstance(xmasCommInstance);
			return this.RemoveAutoReaderCurrentUUTPanel(autoReader);
		}

		/// <summary>
		/// 移除自动仪表读取台位的仪表数据面板
		/// </summary>
		/// <param name="autoReader">发送此命令的台位自动读取器视图模型</param>
		/// <returns></returns>
		public bool RemoveAutoReaderCurrentUUTPanel(AutoReaderViewModel autoReader)
		{
			if (autoReader == null)
			{
				return false;
			}

			// Returns true even when the reader had no panel attached, so true means only that a
			// reader was found.
			if (autoReader.UUTPanel != null)
			{
				this.UUTTestPanels.Remove(autoReader.UUTPanel);
				autoReader.UUTPanel = null;
				// Clears the held recognition together with the panel, so a replaced meter does
				// not keep the previous view's recognition result.
				autoReader.ClearRecognizeFocus(); // 所有保持识别的仪表都在此时清理识别结果，防止保持识别状态下被替换了仪表后，仍然保持上个视图上的仪表
			}

			return true;
		}

		/// <summary>
		/// 替换已存在的仪表面板为指定台位的面板内容
		/// 
		/// 发送方：指定台位，作为最终台位的仪表面板
		/// 现存方：台位内容的另一方，清除original_station的面板
		/// </summary>
		/// <param name="autoReader">台位自动读取器视图模型</param>
		/// <param name="existAutoReader">需要将数据迁移的台位自动读取器视图模型</param>
		/// <param name="setMeterInfo">执行替换，是否强制重新读取内容到新台位上</param>
		/// <returns>两个台位自动读取器均不为null时返回true，否则返回false。</returns>
		public bool ReplaceAutoReaderUUTPanel(AutoReaderViewModel autoReader, AutoReaderViewModel existAutoReader, bool setMeterInfo = true)
		{
			bool ret = false;
			if (autoReader == null || existAutoReader == null)
			{
				return ret;
			}
			// Moves the panel from existAutoReader to autoReader: the existing reader is emptied
			// and refreshed, and autoReader's own old panel is removed from UUTTestPanels. The
			// moved panel stays in UUTTestPanels, so after the call the collection holds one panel
			// fewer.
			var targetPanel = existAutoReader.UUTPanel;
			existAutoReader.UUTPanel = null;
			// SetMeterInfo runs on a thread-pool task that is not awaited, so the method returns
			// before either reader finishes refreshing.
			Task.Factory.StartNew(() => existAutoReader.SetMeterInfo());

			this.UUTTestPanels.Remove(autoReader.UUTPanel);
			autoReader.UUTPanel = targetPanel;
			if (setMeterInfo)
			{
				Task.Factory.StartNew(() => autoReader.SetMeterInfo());
			}
			ret = true;

			return ret;
		}

		/// <summary>
		/// 设置自动仪表读取台位的仪表数据面板
		/// </summary>
		/// <param name="xmasCommInstance">发送此命令的台位通信实例</param>
		/// <param name="setMeterInfo">是否在后台重新设置仪表信息</param>
		public void SetAutoReaderUUTInfo(object xmasCommInstance, bool setMeterInfo = true)
		{
			var autoReader = this.QueryAutoReaderByXmasCommInstance(xmasCommInstance);
			this.SetAutoReaderUUTInfo(autoReader, setMeterInfo);
		}

		/// <summary>
		/// 设置自动仪表读取台位的仪表数据面板
		/// </summary>
		/// <param name="autoReader">发送此命令的台位</param>
		/// <param name="setMeterInfo">是否在后台重新设置仪表信息</param>
		public void SetAutoReaderUUTInfo(AutoReaderViewModel autoReader, bool setMeterInfo = true)
		{
			if (autoReader != null)
			{
				// Takes the last panel in UUTTestPanels, so callers must append the new panel
				// before calling this; an empty collection leaves the reader with a null panel.
				autoReader.UUTPanel = this.UUTTestPanels.LastOrDefault();

				if (setMeterInfo)
				{
					Task.Factory.StartNew(() => autoReader.SetMeterInfo());
				}
			}
		}

		/// <summary>
		/// 依据待检UUT对象生成自动仪表读取器使用的UUT信息
		/// </summary>
		/// <param name="uutInfo">同样的一支待检UUT信息</param>
		/// <returns>自动仪表读取器使用的UUT信息</returns>
		public static AutoReaderDutInfo BuildAutoReaderDutInfo(UUTBaseInfo uutInfo)
		{
			// Any UUT that is not a gauge returns null, so callers must handle a null DUT info.
			Pro_GaugeInfoBase gaugeInfo = uutInfo as Pro_GaugeInfoBase;
			if (gaugeInfo == null)
			{
				return null;
			}

			var meterType = MeterType.None;
			var temperatureDisplayGaugeInfo = gaugeInfo as Pro_TemperatureDisplayGaugeInfo;
			if (temperatureDisplayGaugeInfo != null)
			{
				meterType = MeterType.Temperature;
			}

			// Accuracy stays 0 unless the accuracy type is FullSpan or FixedValue, in which case
			// the full-scale accuracy is used.
			double accuracy = 0.0;
			if (gaugeInfo.Accuracy.Type == AccuracyType.FullSpan || gaugeInfo.Accuracy.Type == AccuracyType.FixedValue)
			{
				accuracy = gaugeInfo.FullScaleAccuracy;
			}

			// A service condition ID matching none of the three known types leaves the usage as
			// Unknown.
			var useage = UsageType.Unknown;
			if (gaugeInfo.ServiceCondition.ID == ServiceConditionType.FirstCalibration.ID)
			{
				useage = UsageType.FirstCalibration;
			}
			else if (gaugeInfo.ServiceCondition.ID == ServiceConditionType.InServiceCalibration.ID)
			{
				useage = UsageType.InServiceCalibration;
			}
			else if (gaugeInfo.ServiceCondition.ID == ServiceConditionType.FollowUpCalibration.ID)
			{
				useage = UsageType.FollowUpCalibration;
			}

			// SignalType, IsShotpin and ScaleMultiplier are fixed at 0, false and 1. The remaining
			// fields are copied from the UUT and gauge info.
			AutoReaderDutInfo autoReaderDutInfo = new AutoReaderDutInfo
			{
				Type = meterType,
				UUTID = uutInfo.UUTID,
				Sn = uutInfo.FactoryNo,
				SignalType = 0,
				Lrv = gaugeInfo.InputSignalLRV,
				Urv = gaugeInfo.InputSignalURV,
				Unit = gaugeInfo.InputSignalUnit.ToString(),
				Accuracy = accuracy,
				IsShotpin = false,
				SampleNo = gaugeInfo.SampleNo,
				ConsignationNo = gaugeInfo.ConsignationNo,
				ReserveNoOne = gaugeInfo.ReserveNoOne,
				ReserveNoTwo = gaugeInfo.ReserveNoTwo,
				Name = gaugeInfo.UUTName,
				Customer = gaugeInfo.Customer,
				Model = gaugeInfo.Model,
				Manufacturer = gaugeInfo.Manufacturer,
				Usage = useage,
				AccuracyType = gaugeInfo.Accuracy.Type,
				ScaleMultiplier = 1,
				Resolution = gaugeInfo.Resolution
			};

			// Set points are only sent when a DUT profile exists; they keep the profile's point
			// order, with Cycles copied alongside.
			if (uutInfo.DUTProfile != null)
			{
				autoReaderDutInfo.SetPointInfo = new SetPointInfo()
				{
					Cycles = uutInfo.DUTProfile.Cycles,
					Points = uutInfo.DUTProfile.Points.Select(t => t.SetPoint).ToList()
				};
			}

			return autoReaderDutInfo;
		}
		#endregion
		#region 自动待机及唯一性检查

		/// <summary>
		/// 开始自动等待任务
		/// </summary>
		public void StartAutoStandbyMonitor()
		{
			// Only recognizer instances run the monitor. A new thread is created only when none is
			// alive. The stop flag is cleared first so that an earlier Stop call does not end the
			// new thread at once.
			if (!this.IsRecognizer) { return; }

			if (GlobalParam.Instance.AutoStandbyEnabled)
			{
				if (this.autoStandbyMonitor == null || !this.autoStandbyMonitor.IsAlive)
				{
					this.isStopAutoStandbyMonitor = false;
					// A background thread does not keep the process alive after the UI exits.
					this.autoStandbyMonitor = new Thread(AutoStandbyMonitor) { IsBackground = true };
					this.autoStandbyMonitor.Start();
				}
			}
		}

		/// <summary>
		/// 停止自动等待任务
		/// </summary>
		public void StopAutoStandbyMonitor()
		{
			// Only raises the flag; the loop sees it at its next check, which can be up to about
			// five seconds later because of its sleeps.
			this.isStopAutoStandbyMonitor = true;
		}

		public virtual void AutoStandbyMonitor()
		{
			// The stopwatch measures how long the window has stayed minimized with no auto-reader
			// task; StartNew makes it run from the first pass.
			var s = Stopwatch.StartNew();
			lastCalibratingTime = null;
			while (GlobalParam.Instance.AutoStandbyEnabled && !isStopAutoStandbyMonitor)
			{
				// The first pass after an auto-reader task arrives records the time of that task.
				if (isReceiveTaskFromAutoReader && !lastCalibratingTime.HasValue)
				{
					lastCalibratingTime = DateTime.Now;
				}

				// While any station is calibrating, the readers are resumed and the idle checks
				// are skipped. Each 5 second pass refreshes lastCalibratingTime so the idle time
				// counts from the end of calibration.
				if (IsStationCalibrating())
				{
					if (isStandbyMode)//如果台位处于待机状态，则需要恢复
					{
						SetAutoReaderActive();
					}
					Thread.Sleep(5000);

					if (isReceiveTaskFromAutoReader)
					{
						lastCalibratingTime = DateTime.Now;
					}
					continue;
				}

				// WindowState belongs to a UI object, so it is read through the dispatcher instead
				// of on the monitor thread.
				DispatcherInvoke(() =>
				{
					isMinimized = this.MyWindow?.WindowState == WindowState.Minimized;
				});
				if (isMinimized && !isReceiveTaskFromAutoReader)
				{
					//测试软件完全露出的任务栏情况下，进程外其它用户操作不影响本进程
					if (!s.IsRunning)
					{
						s.Start();
					}
				}
				else
				{
					//存在异常情况会，测试软件完全露出的任务栏的情况下取消托盘Watch的情况
					if (s.IsRunning)
					{
						s.Stop();
						s.Reset();
					}
				}
				// The idle value is compared in seconds. After a received task it is capped at the
				// seconds since the last calibration; for example, 900 s of user idle 120 s after
				// calibrating counts as 120.
				var lastInputTime = User32Extension.GetLastInputTime();
				if (lastCalibratingTime.HasValue)
				{
					var maxinternalUntilNow = (int)(DateTime.Now - lastCalibratingTime.Value).TotalSeconds;
					if (lastInputTime > maxinternalUntilNow)
					{
						lastInputTime = maxinternalUntilNow;
					}
				}
				// The waiting time is multiplied by 60, so a setting of 10 gives a 600 second
				// limit for both the input idle time and the minimized time.
				var monitorForSpan = GlobalParam.Instance.AutoStandbyWaitingTime * 60;
				// Going to standby clears the task flag and time. The loop then repeats every
				// second while idle, and later calls to SetAutoReaderActive resume the readers.
				if (lastInputTime > monitorForSpan || s.Elapsed.TotalSeconds > monitorForSpan)//测试软件完全露出的任务栏或测试软件最小化的情况都需要等待指定时长
				{
					isReceiveTaskFromAutoReader = false;
					lastCalibratingTime = null;
					SetAutoReaderStandby();
					Thread.Sleep(1000);
				}
				else
				{
					SetAutoReaderActive();
					Thread.Sleep(5000);
				}
			}
		}

		/// <summary>
		/// Traditional layout, or no station support, targets the flat AutoReaderVmList; otherwise
		/// each station's reader is used. Parallel.ForEach returns only after every reader has been
		/// handled, and null entries are skipped.
		/// </summary>
		private void SetAutoReaderStandby()
		{
			isStandbyMode = true;
			if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
			{
				Parallel.ForEach(AutoReaderVmList, (autoReader) => autoReader?.SetStandbyMode());
			}
			else
			{
				Parallel.ForEach(TestProgramStations, (station) => station?.AutoReader?.SetStandbyMode());
			}
		}
		/// <summary>
		/// 设置自动仪表读取台位工作状态:传统界面 或 台位界面
		/// </summary>
		private void SetAutoReaderActive()
		{
			// The resume calls only run when standby was set, so the repeated calls from the
			// monitor loop every 5 seconds do nothing while the readers are already active.
			if (isStandbyMode)
			{
				if (TestConfiguration.UsingTraditionalModel || !IsSupportStation)
				{
					Parallel.ForEach(AutoReaderVmList, (autoReader) => autoReader?.ResumingFromStandbyMode());
				}
				else
				{
					Parallel.ForEach(TestProgramStations, (station) => station?.AutoReader?.ResumingFromStandbyMode());
				}
			}
			isStandbyMode = false;
		}

		private bool IsStationCalibrating()
		{
			// True when any station has a panel whose calibrating flag is set; a null station list
			// counts as not calibrating.
			return TestProgramStations != null && TestProgramStations.Any(t => t.UUTPanel != null && (t.UUTPanel as ProcessUUTTestPanelViewModelBase).IsCalibrating);
		}

		/// <summary>
		/// 实时检查台位UUT唯一性
		/// </summary>
		public void RealTimeCheckStationUUTUnique()
		{
			// Every station's conflict flag is reset first and then set again only for the
			// stations named in the conflict list, so stale flags from earlier checks are cleared.
			List<string> canNotSaveResultsStations = GetStationNameOfSameUniqueField();
			foreach (var item in TestProgramStations)
			{
				item.IsUniqueFieldOfStationSameAsOther = false;
				if (canNotSaveResultsStations != null && canNotSaveResultsStations.Count > 0)
				{
					if (canNotSaveResultsStations.Contains(item.Name))
					{
						item.IsUniqueFieldOfStationSameAsOther = true;
					}
				}
			}
		}

		private List<string> GetStationNameOfSameUniqueField()
		{
			// 使用设定方式重新进行分组区分
			var conflitItems = new List<string>();
			// An empty setting or "/" disables the check; otherwise the setting is a
			// comma-separated list of field names matched against the global field settings.
			if (!string.IsNullOrEmpty(StationSetting.UUTUniquenessCheckSelectNO) && StationSetting.UUTUniquenessCheckSelectNO != "/")
			{
				var selectNOs = StationSetting.UUTUniquenessCheckSelectNO.Split(',');
				if (selectNOs?.Length > 0)
				{
					// Each station's key joins the selected fields in a fixed order, whatever the
					// order in the setting; for example, factory number "A1" plus sample number
					// "07" gives "A107".
					var groupedInfos = TestProgramStations.GroupBy(t =>
					{
						StringBuilder sb = new StringBuilder();
						if (selectNOs.Contains(GlobalParam.Instance.FactoryNoSetting.Name))
						{
							sb.Append(t.UUT.FactoryNo);
						}
						if (selectNOs.Contains(GlobalParam.Instance.ConsignationNoSetting.Name))
						{
							sb.Append(t.UUT.ConsignationNo);
						}
						if (selectNOs.Contains(GlobalParam.Instance.SampleNoSetting.Name))
						{
							sb.Append(t.UUT.SampleNo);
						}
						if (selectNOs.Contains(GlobalParam.Instance.DUTNoSetting.Name))
						{
							sb.Append(t.UUT.DUTNo);
						}
						if (selectNOs.Contains(GlobalParam.Instance.ReserveNoOneSetting.Name))
						{
							sb.Append(t.UUT.ReserveNoOne);
						}
						if (selectNOs.Contains(GlobalParam.Instance.ReserveNoTwoSetting.Name))
						{
							sb.Append(t.UUT.ReserveNoTwo);
						}
						return sb.ToString();
					});
					// Fewer groups than stations means at least one key is shared. Groups with an
					// empty key are skipped, so stations whose selected fields are all blank are
					// never reported.
					if (groupedInfos.Count() < TestProgramStations.Count())
					{
						var chooseOnes = groupedInfos.Where(t => t.Count() > 1);
						foreach (var items in chooseOnes)
						{
							if (string.IsNullOrEmpty(items.Key))
							{
								continue;
							}

							foreach (var item in items)
							{
								conflitItems.Add(item.Name);
							}
						}
					}
				}
			}
			return conflitItems;
		}

		/// <summary>
		/// Returns true when conflicts exist, meaning the check failed. The warning lists each
		/// conflicting station name on its own line.
		/// </summary>
		public virtual bool CheckStationUUTUnique()
		{
			bool ret = false;
			var conflictedStationNames = GetStationNameOfSameUniqueField();
			if (conflictedStationNames != null && conflictedStationNames.Count > 0)
			{
				ret = true;
				string msgOut = string.Join(System.Environment.NewLine, conflictedStationNames);
				ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
				LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_STATION_UUT_UNIQUENESS_CHECK_FAIL") + System.Environment.NewLine + msgOut);
			}
			return ret;
		}
		#endregion

		/// <summary>
		/// 保存台位通道配置信息到固件中
		/// </summary>
		public void SaveStationChannelConfigsForMultiChannelSwitch()
		{     //Station通道处理
			try
			{
				// Only runs in station mode with the traditional model off; in any other mode
				// nothing is saved.
				if (IsSupportStation && TestConfiguration.UsingTraditionalModel == false)
				{
					// One entry is built per panel in UUTTestPanels order. ChannelName is null for
					// a panel that has no channel info.
					ObservableCollection<StationChannelConfigForMultiChannelSwitch> newConfigs = new ObservableCollection<StationChannelConfigForMultiChannelSwitch>();
					foreach (var panel in UUTTestPanels)
					{
						newConfigs.Add(new StationChannelConfigForMultiChannelSwitch()
						{
							StationName = panel.PanelName,
							ChannelName = panel.ChannelInfo?.Description
						});
					}
					//保存通道配置方式检定方案到数据库
					TestConfiguration.StationChannelConfigsForMultiChannelSwitch = newConfigs;
					// The same collection is assigned to both the test configuration and the
					// current solution. The reference XML is then rebuilt from the solution so
					// that the subscription stores the new channel mapping.
					StationSetting.CurrentCalibrationSolution.StationChannelConfigsForMultiChannelSwitch = newConfigs;
					StationSetting.CurrentCalibrationSolution.ReferenceConfigXML = StationSetting.CurrentCalibrationSolution.BuildReferenceConfigXML();
					// The subscription is looked up by the solution's subscription ID. When it is
					// found, its XML, update time and operator (the logged-in user) are set and it
					// is saved, and the save result leads to no further action. Any exception is
					// swallowed.
					var testSolutionSubScription = TestSolutionSubScriptionDAO.GetTestSolutionSubScription(StationSetting.CurrentCalibrationSolution.SubScriptionID);
					if (testSolutionSubScription != null)
					{
						testSolutionSubScription.ReferenceConfigXML = StationSetting.CurrentCalibrationSolution.ReferenceConfigXML;
						testSolutionSubScription.UpdateDate = DateTime.Now;
						testSolutionSubScription.Operator = "";
						var app__ = (IApp)Application.Current;
						testSolutionSubScription.Operator = app__.LoginUser;
					}
					if (testSolutionSubScription != null && TestSolutionSubScriptionDAO.Save(testSolutionSubScription))
					{
					}
				}
			}
			catch
			{

			}
		}

		#region 多通道附加的及台位独享模式的设置。附带支持固件特性信息(在开始检定PreviewKeyDonw事件后执行相关配置确定)
		/// <summary>
		/// 工作通道设备（温度时一定是20通道）
		/// </summary>
		public ConfigurableDevice WorkingMultiplexChannelDevice
		{
			get { return _WorkingMultiplexChannelDevice; }
			set
			{
				SetPropertyValue(ref _WorkingMultiplexChannelDevice, value, () => WorkingMultiplexChannelDevice);
			}
		}


		/// <summary>
		/// 是否需要记录台位通道配置信息
		/// </summary>
		public bool IsNeedInitTestPanelChannelProfile
		{
			get
			{
				// A channel profile is needed only for a real device: the working device and its
				// comm instance must both exist and the instance must not be virtual.
				return WorkingMultiplexChannelDevice != null && WorkingMultiplexChannelDevice.CommInstance != null && !WorkingMultiplexChannelDevice.CommInstance.IsVirtualed;
			}
		}
		public ObservableCollection<ConfigurableDevice> AllMultiplexChannelDevices
		{
			get { return _AllMultiplexChannelDevices; }
			set
			{
				SetPropertyValue(ref _AllMultiplexChannelDevices, value, () => AllMultiplexChannelDevices);
			}
		}

		public ObservableCollection<DataAcquisitionChannelInfo> AllChannels
		{
			get { return _AllChannels; }
			set { SetPropertyValue(ref _AllChannels, value, () => AllChannels); }
		}

		/// <summary>
		/// 等待允许采集的延迟时间，单位：ms
		/// 
		/// 在仪表显示稳定后，或UUT上传数据命令发送完成以后。等待delayBeforeCollect指定的时长执行一次采集操作。
		/// </summary>
		public int DelayBeforeCollect
		{
			get { return _DelayBeforeCollect; }
			set { SetPropertyValue(ref _DelayBeforeCollect, value, () => DelayBeforeCollect); }
		}

		/// <summary>
		/// 对等待上传超时时间进行设置，单位S
		/// </summary>
		public int UploadTimeout
		{
			get { return _UploadTimeout; }
			set { SetPropertyValue(ref _UploadTimeout, value, () => UploadTimeout); }
		}

		/// <summary>
		/// 数据采集失败后，重试采集的次数。
		/// </summary>
		public int CollectRetryTimes
		{
			get { return _CollectRetryTimes; }
			set { SetPropertyValue(ref _CollectRetryTimes, value, () => CollectRetryTimes); }
		}
		/// <summary>
		/// 是否开启自动通道配置标识
		/// </summary>
		public bool IsOpenAutomaticConfigChannel
		{
			get { return _IsOpenAutomaticConfigChannel; }
			set { SetPropertyValue(ref _IsOpenAutomaticConfigChannel, value, () => IsOpenAutomaticConfigChannel); }
		}
		/// <summary>
		/// 设置通道总数量
		/// </summary>
		public int TotalChannelNumber
		{
			get { return _TotalChannelNumber; }
			set { SetPropertyValue(ref _TotalChannelNumber, value, () => TotalChannelNumber); }
		}


		public int ScanedChannelNumber
		{
			get { return _ScanedChannelNumber; }
			set { SetPropertyValue(ref _ScanedChannelNumber, value, () => ScanedChannelNumber); }
		}

		public virtual void MuiltiChannelSetting()
		{
		}

		/// <summary>
		/// 自动检测通道配置方式配置通道信息
		/// </summary>
		public virtual void AutoConfigDUTChannel()
		{
		}
		/// <summary>
		/// 获取指定通道
		/// </summary>
		/// <returns></returns>
		public virtual List<DataAcquisitionBoardInfo> GetMultiplexChannelDeviceChannels()
		{
			List<DataAcquisitionBoardInfo> result = new List<DataAcquisitionBoardInfo>();

			if (WorkingMultiplexChannelDevice == null) return result;

			// Virtual devices, and devices with a fixed profile, return their profile without
			// opening communication. The others are initialised with the current config, opened
			// and checked for presence before the profile is read.
			var getChannelProfileInterface = WorkingMultiplexChannelDevice.CommInstance as IGetDataAcquisitionChannelProfile;
			if (WorkingMultiplexChannelDevice.CommInstance.IsVirtualed || getChannelProfileInterface.FixedChannelProfile)
			{
				result = (WorkingMultiplexChannelDevice.CommInstance as IGetDataAcquisitionChannelProfile).GetChannelProfile();
			}
			else
			{
				try
				{
					WorkingMultiplexChannelDevice.CommInstance.InitializeCommunication(WorkingMultiplexChannelDevice.CurrentCommunicationConfig);
					if (WorkingMultiplexChannelDevice.CommInstance.Open() && WorkingMultiplexChannelDevice.CommInstance.IsExist())
					{
						result = (WorkingMultiplexChannelDevice.CommInstance as IGetDataAcquisitionChannelProfile).GetChannelProfile();
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// The finally block closes the comm instance even when Open or the read fails;
					// an exception leaves the result as an empty list.
					WorkingMultiplexChannelDevice.CommInstance.Close();
				}
			}
			return result;
		}

		protected void InitChannelProfile()
		{
			// AllChannels becomes null, not empty, when the device reports no boards.
			AllChannels = GetAllChannelInfos();
		}

		/// <summary>
		/// Flattens the channels of every board in board order; boards with null or empty channel
		/// lists add nothing.
		/// </summary>
		private ObservableCollection<DataAcquisitionChannelInfo> GetAllChannelInfos()
		{
			ObservableCollection<DataAcquisitionChannelInfo> allChannelsInfo;
			var channelInfos = GetMultiplexChannelDeviceChannels();
			if (channelInfos == null || channelInfos.Count == 0) return null;

			allChannelsInfo = new ObservableCollection<DataAcquisitionChannelInfo>();
			channelInfos.ForEach(t =>
			{
				if (t.Channels != null && t.Channels.Count > 0)
				{
					foreach (var channel in t.Channels)
					{
						allChannelsInfo.Add(channel);
					}
				}
			});
			return allChannelsInfo;
		}

		/// <summary>
		/// 检查通道配置结果是否有效
		/// </summary>
		/// <returns></returns>
		public bool IsValidChannelProfile
		{
			get
			{
				// When no profile is needed the result is always valid. In station mode every
				// station must have either no panel or a panel with channel info. Otherwise every
				// panel must have channel info, checked over a copied list of the panels.
				if (IsSupportStation)
					return (!IsNeedInitTestPanelChannelProfile) || (TestProgramStations != null && TestProgramStations.All(t => t.UUTPanel == null || t.UUTPanel.ChannelInfo != null));
				else
					return (!IsNeedInitTestPanelChannelProfile) || (UUTTestPanels != null && new List<UUTTestPanelViewModelBase>(UUTTestPanels).All(t => t.ChannelInfo != null));
			}
		}
		#endregion


		/// <summary>
		/// 设置开启数据录入标志
		/// </summary>
		public virtual void SetIsOpenDataInputPanel()
		{
		}
	}
}
