/*
 * Runs a quick-adjustment dialog for a digital pressure gauge under test. The constructor opens
 * the gauge connection if it is offline. It then builds a multipoint calibration list from the
 * device's default points and fills each point's reference and actual values from the current
 * run's round-trip readings and final results. Editing any point clears both error texts. Saving
 * host data checks every point against a tolerance, then writes all points to the device in a
 * start, set, save sequence. Saving atmospheric data sends one point through the barometric
 * calibration interface, and closing the window closes a non-virtual connection.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using System;
using Cal2.MetrologyBase;
using System.Collections.Generic;
using Cal2.Windows.Mvvm;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.Windows.Interfaces;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram
{
	public class QuickAdjustmentViewModel : ViewModel
	{
		string _Title;

		UUTTestPanelViewModelBase _TestPanelVM;
		/// <summary>
		/// Per-cycle readings from the current run; only entries with CycleIndex 0 are used, as the
		/// source of reference values.
		/// </summary>
		public ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> _PressureData;
		/// <summary>
		/// Per-set-point results whose ascending averaged reading becomes a point's actual value,
		/// directly or by interpolation.
		/// </summary>
		public ObservableCollection<SetPointFinalResult> _PressureDataFinalResult;
		ConfigurableDevice _WorkingDigitalPressureGauge;
		bool _IsAdjustmentATM;
		bool _IsAdjustmentHost = true;
		ObservableCollection<PressureCalibrationPointData> _CalibrationDatas;
		string _UUTUnitString;
		/// <summary>
		/// Set in BuildAdjustmentDataByCalData to a tenth of the UUT range span; a span of 100
		/// gives 10. Host save rejects any point whose reference and actual values differ by more
		/// than this.
		/// </summary>
		double _AdjustmentPointMaxTolerance;
		string _HostAdjustmentSubmitErrorInfo;
		string _AtmAdjustmentSubmitErrorInfo;
		/// <summary>
		/// The constructor replaces this default with its atmInfo argument, which may be null.
		/// </summary>
		AtmInfoOfDigitalPressureGauge _AtmInfo = new AtmInfoOfDigitalPressureGauge() { IsExist = false };
		PressureCalibrationPointData _AtmCalData;

		public string Title
		{
			get { return _Title; }
			set { SetPropertyValue(ref _Title, value, () => Title); }
		}

		public UUTTestPanelViewModelBase TestPanelVM
		{
			get { return _TestPanelVM; }
			set { SetPropertyValue(ref _TestPanelVM, value, () => TestPanelVM); }
		}

		public ConfigurableDevice WorkingDigitalPressureGauge
		{
			get { return _WorkingDigitalPressureGauge; }
			set { SetPropertyValue(ref _WorkingDigitalPressureGauge, value, () => WorkingDigitalPressureGauge); }
		}


		public bool IsAdjustmentATM
		{
			get { return _IsAdjustmentATM; }
			set { SetPropertyValue(ref _IsAdjustmentATM, value, () => IsAdjustmentATM); }
		}


		public bool IsAdjustmentHost
		{
			get { return _IsAdjustmentHost; }
			set { SetPropertyValue(ref _IsAdjustmentHost, value, () => IsAdjustmentHost); }
		}

		public ObservableCollection<PressureCalibrationPointData> CalibrationDatas
		{
			get { return _CalibrationDatas; }
			set { SetPropertyValue(ref _CalibrationDatas, value, () => CalibrationDatas); }
		}

		public string UUTUnitString
		{
			get { return _UUTUnitString; }
			set { SetPropertyValue(ref _UUTUnitString, value, () => UUTUnitString); }
		}

		public double AdjustmentPointMaxTolerance
		{
			get { return _AdjustmentPointMaxTolerance; }
			set { SetPropertyValue(ref _AdjustmentPointMaxTolerance, value, () => AdjustmentPointMaxTolerance); }
		}

		public string HostAdjustmentSubmitErrorInfo
		{
			get { return _HostAdjustmentSubmitErrorInfo; }
			set { SetPropertyValue(ref _HostAdjustmentSubmitErrorInfo, value, () => HostAdjustmentSubmitErrorInfo); }
		}

		public string AtmAdjustmentSubmitErrorInfo
		{
			get { return _AtmAdjustmentSubmitErrorInfo; }
			set { SetPropertyValue(ref _AtmAdjustmentSubmitErrorInfo, value, () => AtmAdjustmentSubmitErrorInfo); }
		}

		public AtmInfoOfDigitalPressureGauge AtmInfo
		{
			get { return _AtmInfo; }
			set { SetPropertyValue(ref _AtmInfo, value, () => AtmInfo); }
		}

		public PressureCalibrationPointData AtmCalData
		{
			get { return _AtmCalData; }
			set { SetPropertyValue(ref _AtmCalData, value, () => AtmCalData); }
		}

		public IDelegateCommand SaveHostAdjustmentDataCommand { get; private set; }
		public IDelegateCommand SaveAtmAdjustmentDataCommand { get; private set; }
		public IDelegateCommand CalDataChangedCommand { get; private set; }
		public IDelegateCommand OnClosingWindowCommand { get; private set; }
		public QuickAdjustmentViewModel(UUTTestPanelViewModelBase testPanelVM,
			ConfigurableDevice workingDigitalPressureGauge,
			ObservableCollection<RoundTripDigitalPressureGaugeSetPointData> pressureData, ObservableCollection<SetPointFinalResult> pressureDataFinalResult,
			bool isAdjustmentATM = false, AtmInfoOfDigitalPressureGauge atmInfo = null, PressureCalibrationPointData atmCalData = null)
		{
			TestPanelVM = testPanelVM;
			WorkingDigitalPressureGauge = workingDigitalPressureGauge;
			_PressureData = pressureData;
			_PressureDataFinalResult = pressureDataFinalResult;
			IsAdjustmentATM = isAdjustmentATM;
			AtmInfo = atmInfo;
			AtmCalData = atmCalData;
			UUTUnitString = testPanelVM.UUTUnitString;
			HostAdjustmentSubmitErrorInfo = string.Empty;
			AtmAdjustmentSubmitErrorInfo = string.Empty;
			Title = testPanelVM.PanelName + "-" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_QUICKADJUSTMENT");

			// The connection must be open before the next call, which asks the device for its
			// default calibration points.
			if (!WorkingDigitalPressureGauge.CommInstance.Online)
				WorkingDigitalPressureGauge.CommInstance.Open();

			List<PressureCalibrationPointData> adjustmentDatas = BuildAdjustmentDataByCalData();

			// A null result, from no default points or a caught exception, leaves CalibrationDatas
			// null, and the host save command then cannot execute.
			if (adjustmentDatas != null)
			{
				CalibrationDatas = new ObservableCollection<PressureCalibrationPointData>(adjustmentDatas);
			}

			SaveHostAdjustmentDataCommand = new DelegateCommand(SaveHostAdjustmentData, () =>
			{
				return CalibrationDatas != null && CalibrationDatas.Count > 0;
			});
			SaveAtmAdjustmentDataCommand = new DelegateCommand(SaveAtmAdjustmentData);
			CalDataChangedCommand = new DelegateCommand(CalDataChanged);
			OnClosingWindowCommand = new DelegateCommand<System.ComponentModel.CancelEventArgs>(OnClosingWindow);
		}

		/// <summary>
		/// Clears stale errors so a message from an earlier save is not shown against edited data.
		/// </summary>
		void CalDataChanged()
		{
			HostAdjustmentSubmitErrorInfo = string.Empty;
			AtmAdjustmentSubmitErrorInfo = string.Empty;
		}

		void OnClosingWindow(CancelEventArgs e)
		{
			// Virtual connections are left open; only real ones are closed when the window closes.
			if (WorkingDigitalPressureGauge != null && WorkingDigitalPressureGauge.CommInstance != null && !WorkingDigitalPressureGauge.CommInstance.IsVirtualed)
			{
				WorkingDigitalPressureGauge.CommInstance.Close();
			}
		}

		void SaveHostAdjustmentData()
		{
			try
			{
				for (int i = 0; i < CalibrationDatas.Count; i++)
				{
					PressureCalibrationPointData pressureDataPoint = CalibrationDatas[i];
					// The whole list is checked before anything reaches the device. One bad point
					// rejects the save: a null entry, a missing value, a NaN tolerance, or too
					// large a deviation. With tolerance 10, reference 50 and actual 61.5, the
					// deviation of 11.5 rejects it.
					if (pressureDataPoint == null || !pressureDataPoint.ReferenceValue.HasValue || !pressureDataPoint.ActualValue.HasValue || double.IsNaN(this.AdjustmentPointMaxTolerance) || (Math.Abs(pressureDataPoint.ReferenceValue.Value - pressureDataPoint.ActualValue.Value) > AdjustmentPointMaxTolerance))
					{
						HostAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATANOTVALIDCANNOTSAVE");
						return;
					}
				}

				PressureGaugeInfo pressureUUtInfo = TestPanelVM.UUTInfo as PressureGaugeInfo;
				IPressureModuleUserCalibration pressureModule = WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;
				bool isSuccess = true;

				// Each point is sent with the total count. A failed point does not stop the loop;
				// it only clears isSuccess. Because of the short-circuit &&, the final
				// save-and-cancel call is skipped when any point failed.
				if (pressureModule.StartCalibration(CalibrationDatas.Count))
				{
					foreach (PressureCalibrationPointData calibrationdata in CalibrationDatas)
					{
						if (!pressureModule.SetCalibrationData(calibrationdata, CalibrationDatas.Count))
						{
							isSuccess = false;
						}
					}

					DateTime calibrationDate = DateTime.Now;

					// The due date is derived from the current time plus the UUT's calibration
					// interval and interval type, and it is written to the device with the
					// calibration date.
					DateTime dueDatetime = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationDate, pressureUUtInfo.CalInterval.Value, pressureUUtInfo.CalIntervalDateType);

					if (isSuccess && pressureModule.SaveAndCancelCalibraion(calibrationDate, dueDatetime))
					{
						ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_HOSTADJUSTMENTDATASAVESUCCESS");
					}
					else
					{
						HostAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED");
					}
				}
				else
				{
					HostAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED");
				}
			}
			catch (Exception ex)
			{
				// An exception from any step, including a missing interval value or a device
				// lacking the calibration interface, is logged and shown as the retry message.
				Cal2Logger.Instance.Exception(ex);
				HostAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTFAILEDRETRY");
			}
		}

		public List<PressureCalibrationPointData> BuildAdjustmentDataByCalData()
		{
			PressureGaugeInfo pressureUUtInfo = TestPanelVM.UUTInfo as PressureGaugeInfo;
			// Set points are rounded to one digit more than the UUT resolution, and interpolated
			// actual values to the resolution itself.
			int resolutionDigits = DecimalDigitsRound.GetDataDigits(pressureUUtInfo.Resolution);
			IPressureModuleUserCalibration pressureModule = WorkingDigitalPressureGauge.CommInstance as IPressureModuleUserCalibration;

			try
			{
				AdjustmentPointMaxTolerance = pressureUUtInfo.Range.GetSpan() * 0.1;
				var adjustmentDatas = pressureModule.GetDefaultCalibrationPoints(PressureModuleCalibrationType.MultiPoint);

				if (adjustmentDatas != null && adjustmentDatas.Count > 0)
				{
					foreach (PressureCalibrationPointData point in adjustmentDatas)
					{
						if (point.SetPointValue.HasValue)
						{
							// Converts the device's set point into the UUT range unit before
							// StrUnit is overwritten. The rounded value must equal a test set
							// point exactly, because the lookups below compare with ==.
							point.SetPointValue = Math.Round(UnitConverter.TransferUnit(point.SetPointValue.Value, Unit.GetUnit(point.StrUnit), Unit.GetUnit(pressureUUtInfo.Range.Unit.Name)), resolutionDigits + 1);
						}
						point.StrUnit = pressureUUtInfo.Range.Unit.Name;
						var tempSetPointData = _PressureData;
						var finalResults = _PressureDataFinalResult;
						//在本次测量数据中 找设定点对应的参考值
						RoundTripDigitalPressureGaugeSetPointData refData = tempSetPointData.FirstOrDefault(p => p.SetPoint == point.SetPointValue
																							&& p.CycleIndex == 0);
						// Uses the first cycle's ascending reference reading; if the run has no
						// matching set point, the set point itself serves as reference.
						if (refData != null)
							point.ReferenceValue = refData.AscRefValue;
						else //如果没有的话就用 设定点为参考值。
							point.ReferenceValue = point.SetPointValue;
						//在测量结果中 找设定点对应的源设备值
						var finalResult = finalResults.FirstOrDefault(p => p.SetPoint == point.SetPointValue);
						// A final result at exactly this set point supplies its ascending averaged
						// reading as the actual value.
						if (finalResult != null)
						{
							point.ActualValue = finalResult.AscOriginalValueAverage;
						}
						else
						{
							#region 按照线性来计算 获得一个设定点的值
							// Otherwise the actual value is interpolated between the neighbouring
							// tested set points. This needs at least two results, and it uses each
							// neighbour's first-cycle reference and averaged reading. If a
							// neighbour is NaN, ActualValue keeps whatever the device returned,
							// and host save rejects the point if that is empty.
							var setPoints = finalResults.Select(p => p.SetPoint)?.ToList();
							if (setPoints != null && setPoints.Count >= 2)
							{
								var adjacentSetpoints = MathematicalHelper.FindAdjacentNumbers(setPoints, point.SetPointValue.Value);
								if (!double.IsNaN(adjacentSetpoints.Item1) && !double.IsNaN(adjacentSetpoints.Item2))
								{
									var minPointSetData = finalResults.FirstOrDefault(p => p.SetPoint == adjacentSetpoints.Item1);
									var maxPointSetData = finalResults.FirstOrDefault(p => p.SetPoint == adjacentSetpoints.Item2);
									var minTempSetData = tempSetPointData.FirstOrDefault(p => p.SetPoint == adjacentSetpoints.Item1 && p.CycleIndex == 0);
									var maxTempSetData = tempSetPointData.FirstOrDefault(p => p.SetPoint == adjacentSetpoints.Item2 && p.CycleIndex == 0);
									var valueNew = MathematicalHelper.LinearInterpolation(minTempSetData.AscRefValue, minPointSetData.AscOriginalValueAverage, maxTempSetData.AscRefValue, maxPointSetData.AscOriginalValueAverage, point.SetPointValue.Value);
									// Rounds through DecimalDigitsRound's string output to the
									// resolution's digit count, then parses it back to a number.
									point.ActualValue = double.Parse(DecimalDigitsRound.Round(valueNew, resolutionDigits));
								}
							}
							#endregion
						}
					}
					// The list is returned even when some points received no actual value;
					// validation at save time catches those.
					return adjustmentDatas;
				}
			}
			catch (Exception ex)
			{
				Cal2Logger.Instance.Exception(ex);
			}

			// Reached when the device returns no default points, or after a logged exception.
			return null;
		}

		void SaveAtmAdjustmentData()
		{
			try
			{
				// The atmospheric point is only checked for present, non-NaN values; no tolerance
				// applies here.
				if (AtmCalData == null || !AtmCalData.ActualValue.HasValue || !AtmCalData.ReferenceValue.HasValue || double.IsNaN(AtmCalData.ActualValue.Value) || double.IsNaN(AtmCalData.ReferenceValue.Value))
				{
					AtmAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTDATANOTVALID");
					return;
				}

				// The single atmospheric point is wrapped in a calibration record stamped with the
				// current time.
				PressureCalibrationData calibrationData = new PressureCalibrationData()
				{
					Datas = new ObservableCollection<PressureCalibrationPointData>() { AtmCalData },
					CalibrationDate = DateTime.Now
				};

				IATMUserCalibration atmModule = WorkingDigitalPressureGauge.CommInstance as IATMUserCalibration;

				// Success shows an information box; a false result from the device sets the
				// generic save-failed text.
				if (atmModule.SetCalibrationData(calibrationData))
				{
					ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_BAROMETERJUSTMENTDATASAVESUCCESS");
				}
				else
					AtmAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED");
			}
			catch (Exception ex)
			{
				AtmAdjustmentSubmitErrorInfo = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_ADJUSTMENTFAILEDRETRY");
				Cal2Logger.Instance.Exception(ex);
			}
		}
	}
}
