/*
 * Vents the test setup's pressure by coordinating the working pressure controller with junction
 * boards that have vent valves, and adds helpers for manual target pressures and slew rates. Vent
 * calls VentPressureJunctionBoardAndPressureController with VentPressureController as the
 * controller-vent callback, and calls that callback again if the combined routine returns false.
 * The combined routine gets its boards and medium from GetCanVentPressureJunctionBoards. It polls
 * RealControllerValue and reads pressure through GetWorkingReferencePressure. It opens the board
 * valves at a point that depends on the medium, and closes them in its finally block. The
 * _IsVentingPressureJunctionBoard flag blocks reentry, and when a wait loop finds it false the
 * routine stops and returns true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;


namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
	public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
	{
		/// <summary>
		/// Returns true when venting finished, was skipped or was cut short, and false when
		/// preconditions fail, the callback fails, the liquid settling check times out or an
		/// exception occurs.
		/// </summary>
		protected bool VentPressureJunctionBoardAndPressureController(Func<bool> ventingPressureController)
		{
			// Without both a controller and a reference there is nothing to coordinate, so the
			// method reports success without venting anything.
			if (WorkingPressureController == null || WorkingReference == null)
			{
				return true;
			}

			if (TestConfiguration.VentControlDevice == VentControlDevice.Controller)
			{
				// In controller vent mode the callback alone does the venting. The one exception
				// is a driver that implements both IPressureController and
				// INewHardwareSupportDriveCPS and whose GetIsSupportDriveCPS returns false; that
				// case goes on to the board path.
				if (!((WorkingPressureController.CommInstance is IPressureController) && (WorkingPressureController.CommInstance is INewHardwareSupportDriveCPS) && !((WorkingPressureController.CommInstance as INewHardwareSupportDriveCPS).GetIsSupportDriveCPS())))
				{
					return ventingPressureController == null ? false : ventingPressureController();
				}
			}

			VentValveType workMedium;

			// workMedium comes back as Gas, Liquid or None, together with the matching boards.
			List<IPressureJunctionBoard> vents = GetCanVentPressureJunctionBoards(out workMedium);

			// With no board able to vent, only the controller callback runs.
			if (vents.Count == 0)
			{
				return ventingPressureController();
			}

			// The first panel's UUT info supplies the sensor type and unit. Only gauge (G) or
			// absolute (A) sensors that have a range unit go further.
			PressureGaugeInfo standard = UUTTestPanels?.FirstOrDefault()?.UUTInfo as PressureGaugeInfo;

			if (standard == null)
			{
				return false;
			}

			if (standard.SensorType != PressureSensorType.G && standard.SensorType != PressureSensorType.A)
			{
				return false;
			}

			Unit unit = standard.Range?.Unit;

			if (unit == null)
			{
				return false;
			}

			int retryCount = 0;
			// Waits for a controller reading with a known control mode, checking about every 100
			// ms. After 17 sleeps, roughly 1.7 s, it gives up and returns false.
			while (RealControllerValue == null || RealControllerValue.ControlMode == PressureControlMode.NA)
			{
				Thread.Sleep(100);
				if (retryCount > 15)
				{
					return false;
				}
				retryCount++;
			}

			IPressureController pc = WorkingPressureController.CommInstance as IPressureController;

			IPressureGauge refpg = WorkingReference.CommInstance as IPressureGauge;

			Pressure p0 = GetWorkingReferencePressure(refpg, pc, RealControllerValue);

			// targetPressure is the current reading expressed in the UUT unit. The atmospheric
			// reference is 0 kPa for gauge sensors and the profile's atmospheric pressure for
			// absolute sensors.
			Pressure targetPressure = Pressure.ConvertTo(p0, unit);
			Pressure atmPressure = new Pressure(0d, PressureUnit.kPa.Name);

			if (standard.SensorType == PressureSensorType.A)
			{
				PressureCalibrationProfile profile = TestConfiguration.Profile as PressureCalibrationProfile;
				atmPressure = GetAtmosphericPressureFromProfile(profile);
			}

			Pressure atmPressureConvert = Pressure.ConvertTo(atmPressure, unit);

			// direction is +1 when the reading is above atmosphere and -1 when below. For example,
			// a gauge reading of 50 kPa against 0 gives +1. A reading exactly at atmosphere
			// returns false.
			int direction = Math.Sign(targetPressure.P - atmPressureConvert.P);

			if (direction == 0)
			{
				return false;
			}

			// A second caller arriving while venting is in progress returns true at once. Setting
			// the flag before the try block means the finally block clears it only for the call
			// that set it.
			if (_IsVentingPressureJunctionBoard)
			{
				return true;
			}
			_IsVentingPressureJunctionBoard = true;

			IPistonPressureGenerator piston = null;
			try
			{
				if (workMedium == VentValveType.Gas)
				{
					TimeSpan tsTimeout = TimeSpan.FromMilliseconds(5000); // 超時等待時間
					DateTime startTimeOut = DateTime.Now;
					DateTime timeOut = startTimeOut + tsTimeout;

					TimeSpan delay = TimeSpan.FromMilliseconds(100); // 延遲時間
					// The controller's vent pressure times vctMax is the level above which the
					// controller first slews down. For example, a vent pressure of 100 kPa gives
					// 120 kPa, so a 200 kPa reading first sets the target to 100 kPa, then waits
					// up to 30 s for the reading to fall to 120 kPa or below.
					double vctMax = 1.2;
					TimeSpan negativeDelay = TimeSpan.FromMilliseconds(1000); // 負壓排洩後間隔等待穩定檢查時間
					#region 正壓
					if (direction == 1)
					{
						// 獲取VCT的量程
						Pressure horizontalScale = pc.GetVentPressure();
						if (double.IsNaN(horizontalScale.P))
						{
							return ventingPressureController();
						}

						Pressure vct = new Pressure(horizontalScale.P * vctMax, horizontalScale.Unit.Name);

						if (p0 > vct)
						{
							bool vctContinue = true;
							pc.SetTargetPressure(horizontalScale);

							// 等待以固定速度排洩
							WaitRealControllerValueUntil(c => IsPressureControllerKeepingAtMode(c, PressureControlMode.SlewRate), negativeDelay, delay); // 等待pressure controller穩定

							tsTimeout = TimeSpan.FromSeconds(30);
							startTimeOut = DateTime.Now;
							timeOut = startTimeOut + tsTimeout;

							while (vctContinue && DateTime.Now <= timeOut)
							{
								int retryTimes = 0;
								// If the controller is not in SlewRate mode for about 1.7 s, the
								// routine ends with true and skips the rest of the sequence.
								while (!IsPressureControllerKeepingAtMode(RealControllerValue, PressureControlMode.SlewRate))
								{
									Thread.Sleep(100);
									if (retryTimes > 15)
									{
										return true;
									}
									retryTimes++;
								}

								p0 = GetWorkingReferencePressure(refpg, pc, RealControllerValue);

								vctContinue = p0 > vct;

								Thread.Sleep(delay);
							}
						}
						// The controller switches to measure mode before the board valves open.
						// The threshold is 90% of the last reading, for example 72 kPa for a
						// reading of 80 kPa.
						pc.SetMeasureMode();
						WaitRealControllerValueUntil(c => IsPressureControllerKeepingAtMode(c, PressureControlMode.Measure), negativeDelay, delay); // 等待pressure controller穩定

						// 獲取初始值
						double threshold = p0.P * 0.9;
						vents.AsParallel().ForAll(b =>
							{
								b.OpenVentValvePressureControllerVent(new PressureControllerVentArgs());
							});

						bool ventContinue = true;
						tsTimeout = TimeSpan.FromMilliseconds(3000);
						startTimeOut = DateTime.Now;
						timeOut = startTimeOut + tsTimeout;

						// Waits up to 3 s for the board vents to bring the reading below the
						// threshold. If the flag is cleared or the controller leaves Measure mode,
						// the routine returns true.
						while (ventContinue && DateTime.Now <= timeOut)
						{
							if (!_IsVentingPressureJunctionBoard)
							{
								return true;
							}
							if (!IsPressureControllerKeepingAtMode(RealControllerValue, PressureControlMode.Measure))
							{
								return true;
							}

							// 獲取當前壓力
							p0 = GetWorkingReferencePressure(refpg, pc, RealControllerValue);
							// 檢查是否已降至門檻
							ventContinue = p0.P > threshold;
							Thread.Sleep(delay);
						}
						// Only after the boards have released the high pressure does the
						// controller vent, and the routine waits for its Negative mode.
						if (ventingPressureController() == false)
						{
							return false;
						}
						WaitRealControllerValueUntil(c => IsPressureControllerKeepingAtMode(c, PressureControlMode.Negative),
							negativeDelay, delay); // 等待pressure controller負壓狀態穩定
					}
					#endregion
					#region 負壓
					else if (direction == -1)
					{
						// Below atmosphere the order is reversed: the controller vents first. The
						// boards open only once the controller reports StableState in Negative
						// mode, or after 5 s.
						if (ventingPressureController() == false)
						{
							return false;
						}
						// 等待pressure controller負壓狀態穩定
						WaitRealControllerValueUntil(c => IsPressureControllerKeepingAtMode(c, PressureControlMode.Negative), negativeDelay, delay);

						if (RealControllerValue != null)
						{
							// 強制等到StableState為true
							bool stableState = false;
							tsTimeout = TimeSpan.FromMilliseconds(5000);
							startTimeOut = DateTime.Now;
							timeOut = startTimeOut + tsTimeout;

							while (!stableState && DateTime.Now <= timeOut)
							{
								if (!_IsVentingPressureJunctionBoard)
								{
									return true;
								}

								if (IsPressureControllerKeepingAtMode(RealControllerValue, PressureControlMode.Negative))
								{
									stableState = RealControllerValue.StableState;
								}
								
								Thread.Sleep(delay);
							}

							// If the controller is no longer in Negative mode, the routine returns
							// true without opening any board valve.
							if (!IsPressureControllerKeepingAtMode(RealControllerValue, PressureControlMode.Negative))
							{
								return true;
							}

							vents.AsParallel().ForAll(b =>
								{
									b.OpenVentValvePressureControllerVent(new PressureControllerVentArgs());
								});
						}
					}
					#endregion

					// The tolerance is 2% of the starting offset from atmosphere, for example 1
					// kPa for 50 kPa. A negative offset gives a negative tolerance, which
					// IsCloseToTarget treats by absolute value.
					double tolerance = (targetPressure - atmPressureConvert).P * 2 / 100;

					bool ventPress = false;
					tsTimeout = TimeSpan.FromSeconds(30);
					startTimeOut = DateTime.Now;
					timeOut = startTimeOut + tsTimeout;

					// Polls for up to 30 s until the reading is within tolerance of atmosphere or
					// the controller reports stable. Leaving Negative mode ends the loop with
					// true, and a timeout also leads to the final return true.
					while (!ventPress && DateTime.Now <= timeOut)
					{

						p0 = GetWorkingReferencePressure(refpg, pc, RealControllerValue);
						ventPress = IsCloseToTarget(p0, atmPressureConvert, tolerance) || RealControllerValue?.StableState == true;

						Thread.Sleep(delay);

						if (!IsPressureControllerKeepingAtMode(RealControllerValue, PressureControlMode.Negative))
						{
							return true;
						}
					}
				}
				else if (workMedium == VentValveType.Liquid)
				{
					TimeSpan tsTimeout = TimeSpan.FromMilliseconds(5000);
					// For liquid the polling period is _CheckPeriod milliseconds rather than a
					// fixed 100 ms.
					TimeSpan delay = TimeSpan.FromMilliseconds(_CheckPeriod);
					DateTime startTimeOut = DateTime.Now;
					DateTime timeOut = startTimeOut + tsTimeout;
					TimeSpan negativeDelay = TimeSpan.FromMilliseconds(1000);
					// A piston generator opens its own vent and then waits one period. Any other
					// controller uses the callback and waits for Negative mode.
					piston = pc as IPistonPressureGenerator;

					if (piston != null)
					{
						// 打開排氣閥門
						if (piston.Vent() == false)
						{
							return false;
						}
					}
					else if (ventingPressureController() == false)
					{
						return false;
					}

					#region  等函示
					if (piston != null)
					{
						Thread.Sleep(delay);
					}
					else
					{
						WaitRealControllerValueUntil(c => IsPressureControllerKeepingAtMode(c, PressureControlMode.Negative), negativeDelay, delay); // 等待pressure controller穩定
					}
					#endregion

					// The settling check runs only while the controller reports a non-empty
					// current pressure. Otherwise the boards are never opened, and the routine
					// returns true.
					if (RealControllerValue != null && !RealControllerValue.CurrentPressure.IsEmpty())
					{
						// 有接PC才使用以下邏輯
						// 獲取最小目標壓力值
						p0 = Pressure.ConvertTo(GetWorkingReferencePressure(refpg, pc, RealControllerValue), PressureUnit.kPa);
						// _MinimumPressure and _DescentPressure are taken as kPa, matching p0,
						// which is converted to kPa on every read.
						Pressure minPressure = new Pressure(_MinimumPressure, PressureUnit.kPa.Name);
						// 獲取降壓門檻
						Pressure descentPressure = new Pressure(_DescentPressure, PressureUnit.kPa.Name);

						// 壓差算法
						ChangeRate<Pressure> cr = new ChangeRate<Pressure>
						{
							Value = new Pressure(),
							Period = delay
						};

						tsTimeout = TimeSpan.FromSeconds(_CheckTimeout);
						startTimeOut = DateTime.Now;
						timeOut = startTimeOut + tsTimeout;

						bool inCondition = false;
						Stopwatch timer = new Stopwatch();
						int consecutiveInConditionCount = 0;

						do
						{
							if (!_IsVentingPressureJunctionBoard)
							{
								return true;
							}

							if (DateTime.Now > timeOut)
							{
								return false;
							}

							Thread.Sleep(delay);
							double previous = p0.P;

							// 獲取當前壓力
							Pressure current = GetWorkingReferencePressure(refpg, pc, RealControllerValue);

							// 轉換為kPa
							p0 = Pressure.ConvertTo(current, PressureUnit.kPa);

							// 壓差
							cr.Value = new Pressure(Math.Abs(p0.P - previous), PressureUnit.kPa.Name);

							// The absolute change over one period is rescaled by ConvertPeriodTo
							// to a one-second period and compared with _DescentPressure.
							Pressure valueInSeconds = cr.ConvertPeriodTo(TimeSpan.FromSeconds(1)).Value;
							inCondition = valueInSeconds <= descentPressure;

							// The stopwatch measures how long the rate has stayed at or below the
							// descent limit. One reading above the limit resets it to zero.
							if (inCondition)
							{
								if (timer.IsRunning == false)
								{
									timer.Start();
								}
							}
							else
							{
								timer.Reset();
							}

							// A check counts only when the rate is low, the pressure is at or
							// below _MinimumPressure, and the low rate has lasted
							// _MinimumSettlingTime seconds. Any failed check resets the count. The
							// loop exits after _InConditionCount checks in a row; if the timeout
							// comes first, the routine returns false.
							if (inCondition && p0 <= minPressure && timer.Elapsed.TotalSeconds >= _MinimumSettlingTime)
							{
								consecutiveInConditionCount++;
							}
							else
							{
								consecutiveInConditionCount = 0;
							}
						} while (consecutiveInConditionCount < _InConditionCount);

						timer.Restart();

						// The board valves open only after the pressure has settled near the
						// minimum.
						vents.AsParallel().ForAll(b =>
							{
								b.OpenVentValvePressureControllerVent(new PressureControllerVentArgs());
							});

						// With a piston the routine waits the full _VentTimeout seconds. Otherwise
						// it returns true early once the controller is stable with a target equal
						// to GAUGE_PRESSURE_ZERO, and falls through to true on timeout.
						if (piston != null)
						{
							Thread.Sleep(TimeSpan.FromSeconds(_VentTimeout));
						}
						else
						{
							tsTimeout = TimeSpan.FromSeconds(_VentTimeout);
							startTimeOut = DateTime.Now;
							timeOut = startTimeOut + tsTimeout;

							while (DateTime.Now <= timeOut)
							{
								Thread.Sleep(delay);

								if (RealControllerValue != null)
								{
									if (RealControllerValue.StableState && RealControllerValue.TargetPressure == PressureControllerVentArgs.GAUGE_PRESSURE_ZERO)
									{
										return true;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception eee)
			{
				// Exceptions are logged and not rethrown, so the method returns false after
				// the cleanup below.
				Cal2Logger.Instance.Exception(eee);
				return false;
			}
			finally
			{
				// Runs on every exit after the flag was set, early returns included. It closes all
				// board valves, puts a piston generator back into measure mode, and releases the
				// reentry flag.
				vents.AsParallel().ForAll(b =>
					{
						b.CloseVentValvePressureControllerVent(new PressureControllerVentArgs());
					});

				if (piston != null)
				{
					pc.SetMeasureMode();
				}

				_IsVentingPressureJunctionBoard = false;
			}

			return true;
		}

		/// <summary>
		/// When the reference gauge and the controller are the same object, the controller's cached
		/// current pressure is used if it is not empty. In every other case the gauge is queried
		/// directly.
		/// </summary>
		private Pressure GetWorkingReferencePressure(IPressureGauge workingReferencePressureGauge, IPressureController workingPressureController, PressureControllerMeasureValue realControllerValue)
		{
			Pressure pressure = null;

			if (workingReferencePressureGauge == workingPressureController)
			{
				var currentPressure = realControllerValue?.CurrentPressure;
				if (currentPressure != null && !currentPressure.IsEmpty())
				{
					pressure = currentPressure;
				}
			}

			if (pressure == null)
			{
				pressure = workingReferencePressureGauge.GetPressure();
			}

			return pressure;
		}

		/// <summary>
		/// True only when the reading is present and its mode equals the given non-null mode, or
		/// when both are null. Since every caller passes a mode, a null reading gives false.
		/// </summary>
		private bool IsPressureControllerKeepingAtMode(PressureControllerMeasureValue realControllerValue, PressureControlMode? pressureControlMode)
		{
			var result = false;
            if (realControllerValue == null ? !pressureControlMode.HasValue : (realControllerValue.ControlMode == pressureControlMode.GetValueOrDefault() && pressureControlMode.HasValue))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Compares the absolute difference with the absolute tolerance; null or NaN inputs give
		/// false. For example, 1.5 against 0 with a tolerance of -1 gives 1.5 &gt; 1, so false.
		/// </summary>
		public bool IsCloseToTarget(Pressure currentPressure, Pressure targetPressure, double tolerance)
		{
			if (currentPressure == null || targetPressure == null || Double.IsNaN(currentPressure.P) || Double.IsNaN(targetPressure.P))
			{
				return false;
			}
			Pressure d = targetPressure - currentPressure;
			bool result = Math.Abs(d.P) <= Math.Abs(tolerance);
			return result;
		}

		/// <summary>
		/// 取得可洩壓的壓力轉接控制盒
		/// </summary>
		/// <param name="workMedium">可洩壓轉接控制盒的工作介質，優先Gas，其次Oil，都沒有則為None</param>
		/// <returns>可洩壓的壓力轉接控制盒</returns>
		private List<IPressureJunctionBoard> GetCanVentPressureJunctionBoards(out VentValveType workMedium)
		{
			// Boards come from the multiplex switches when that feature is on, and from Gen2 auto
			// readers. Entries that are not IPressureJunctionBoard become null, and the filters
			// drop them.
			List<IPressureJunctionBoard> canVentPressureJunctionBoards = new List<IPressureJunctionBoard>();
			workMedium = VentValveType.None;
			Func<IPressureJunctionBoard, bool> canVentGasPressureJunctionBoard = b => b != null && b.WorkVentValveType == VentValveType.Gas;
			Func<IPressureJunctionBoard, bool> canVentOilPressureJunctionBoard = b => b != null && b.WorkVentValveType == VentValveType.Liquid;

			List<IPressureJunctionBoard> boards = new List<IPressureJunctionBoard>();

			if (EnabledPressureMultiplexSwitch)
			{
				boards.AddRange(AllPressureMultiplexSwitchs.Select(s => s?.CommInstance as IPressureJunctionBoard));
			}
			if (IsGen2Recognizer)
			{
				// If any reader has an external device, only readers with a VentJunctionBoardV2
				// device and a panel are used. If none has one, every reader with a panel is used.
				bool existHasExternalDevice = AutoReaderVmList.Any(t => t.ExternalDeviceType != ExternalDeviceType.None);

				if (existHasExternalDevice)
				{
					boards.AddRange(AutoReaderVmList.Where(t => t.UUTPanel != null && t.ExternalDeviceType == ExternalDeviceType.VentJunctionBoardV2).Select(t => t.Reader as IPressureJunctionBoard));
				}
				else
				{
					boards.AddRange(AutoReaderVmList.Where(t => t.UUTPanel != null).Select(t => t.Reader as IPressureJunctionBoard));
				}
			}

			workMedium = VentValveType.Gas;
			// Gas boards take priority. When any gas board exists, liquid boards are left out, so
			// only one medium is vented at a time.
			canVentPressureJunctionBoards = boards.Where(canVentGasPressureJunctionBoard).ToList();

			if (canVentPressureJunctionBoards.Count == 0)
			{
				canVentPressureJunctionBoards = boards.Where(canVentOilPressureJunctionBoard).ToList();
				workMedium = VentValveType.Liquid;
			}

			if (canVentPressureJunctionBoards.Count == 0)
			{
				workMedium = VentValveType.None;
			}
			return canVentPressureJunctionBoards;
		}

		public virtual bool Vent()
		{
			bool result = true;

			// When the combined routine returns false, the controller vent runs once more as a
			// fallback.
			result = VentPressureJunctionBoardAndPressureController(VentPressureController);

			if(!result)
			{
				result = VentPressureController();
			}

			return result;
		}

		/// <summary>
		/// 執行調整控制壓力。
		/// </summary>
		private void ExecuteAdjustmentControlPressure()
		{
			StartCommunicateAction(() =>
			{
				// The target value is paired with the unit of the first panel's lower range bound.
				SetTargetPressure(new Pressure(ManualControlPressureValue, (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range.Down.SUnit));
			});
		}


		/// <summary>
		/// 非同步執行動作並等待完成，等待時間依壓力控制器的排氣等待秒數
		/// </summary>
		private void UIThreadAsyncCommunicate(Action t)
		{
			// The action runs asynchronously, and the caller blocks until it completes or the wait
			// runs out. The wait is the controller's VentWaitSeconds, or 3 s without a controller,
			// and it is unbounded when that value is zero or negative.
			IAsyncResult iar = t.BeginInvoke(asyncResult =>
				{
					t.EndInvoke(asyncResult);
				}, null);

			int timeout = 3; // 3s

			if (WorkingPressureController != null && WorkingPressureController.CommInstance != null)
			{
                IPressureController pressureController = WorkingPressureController.CommInstance as IPressureController;
                if (pressureController != null)
                {
                    timeout = pressureController.VentWaitSeconds;
                }
			}

			if (timeout > 0) iar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeout));
			else iar.AsyncWaitHandle.WaitOne(-1);
		}

		/// <summary>
		/// 通訊功能使用 BeginInvoke() 非同步執行
		/// </summary>
		private IAsyncResult StartCommunicateAction(Action communicateAction)
		{
			// Returns without waiting. Callers that need ordering wait on the returned handle
			// themselves.
			IAsyncResult iar = communicateAction.BeginInvoke(null, null);

			return iar;

		}

		private void SetLowerPointPressure()
		{
			ManualControlPressureValue = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range.Down.P;
			ExecuteAdjustmentControlPressure();
		}

		private void SetMiddlePointPressure()
		{
			double middlePressureValue = 0;
			// The midpoint is the mean of the range bounds, for example 50 for a range of 0 to
			// 100. Ranges of type LAVirtualDown use 0.
			if (!((UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range.RangeType == PressureRangeType.LAVirtualDown)) middlePressureValue = ((UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range.Down.P + (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range.Up.P) / 2;
			ManualControlPressureValue = middlePressureValue;

			ExecuteAdjustmentControlPressure();
		}

		private void SetUpperPointPressure()
		{
			ManualControlPressureValue = (UUTTestPanels[0].UUTInfo as PressureGaugeInfo).Range.Up.P;
			ExecuteAdjustmentControlPressure();
		}

		private void SetLowRateControl()
		{
			IAsyncResult iarSetSlewrate = StartCommunicateAction(() => SetSlewrate(SlewRateMode.Lower, null));
			// Waits up to CloseSolutionDevicesWaitTimeout for the slew-rate change before sending
			// the new target pressure.
			iarSetSlewrate.AsyncWaitHandle.WaitOne(CloseSolutionDevicesWaitTimeout);
			ExecuteAdjustmentControlPressure();
		}

		private void SetHighRateControl()
		{
			IAsyncResult iarSetSlewrate = StartCommunicateAction(() => SetSlewrate(SlewRateMode.Upper, null));
			iarSetSlewrate.AsyncWaitHandle.WaitOne(CloseSolutionDevicesWaitTimeout);
			ExecuteAdjustmentControlPressure();
		}
	}
}
