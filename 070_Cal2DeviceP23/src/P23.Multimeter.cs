/*
 * Bridges the calibration application's device interfaces to the P23 hydraulic source by
 * forwarding each call to the `_DeviceCommInstance` communication object and converting the
 * replies into application types. Most members take `_lock` first, so calls from different
 * interfaces do not interleave on the device link. The areas covered are pressure module
 * discovery, control rate, electric measurement gears, loop and 24 V power, electric source
 * output, pressure switch auto-measurement, driver installation and calibrator task creation. The
 * switch auto-measure members share `_rangeDown` and `_rangeUp`, which `SetSwitchPressureRange`
 * stores so that the later start and stop calls can resend them.
 */
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Cal2.DomainModel.CalibratorTask;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Selbera.Drivers.DriverInstaller;
using PressureModuleInfo = Cal2.MetrologyBase.PressureModuleInfo;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;

namespace Cal2.Device.P23
{
	///<summary>
	///液压源，中文名称P设备
	///</summary>
	public partial class P23 : MultimeterBase, IPressureSource, IPressureController, IPressureGauge,
		IMultiPressureRange, ITapper, IHARTTransmitter, IFieldbusTransmitter,
		IGetInnerPressureModuleInfo, IGetMultipleExternalPressureModuleInfo,
		IPressureSwitchAutoMeasure, IProfibusTransmitter, IPressureControlRate,
		IManualSwitchControlPressureModule, IMultiControlModuleOrRange,
		ICalibratorTask, IMultimeter, I24VPower, IMultimeterWithLoopPower, IMultiSource,
		IMeasuringCapability, IInstallDriver
	{
		#region IGetInnerPressureModuleInfo接口实现

		/// <summary>
		/// 获取内置压力模块信息
		/// </summary>
		/// <returns>内置压力模块信息</returns>
		List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
		{
			// The lock guards the shared communication instance for the whole query sequence
			// (ranges, then model info), so another member cannot change device state in between.
			lock (_lock)
			{
				var pressureModuleList = new List<PressureModuleInfo>();
				try
				{
					// An empty range list means no internal module is reported, and the method
					// returns an empty list.
					var rangeList = GetPressureModules(PressureModel.Internal);
					if (rangeList.Count > 0)
					{
						//有数据
						PressureModuleInfo pressModuleInfo = new PressureModuleInfo();
						pressModuleInfo.Name = PressureModel.Internal.ToString();
						pressModuleInfo.Position = PressureModulePosition.Inner;
						// The serial number is the text before the first comma of the model reply,
						// or the whole reply if it has no comma. If the query fails, SerialNumber
						// is left unset and the module is still listed.
						var modelStrResult = _DeviceCommInstance.GetControlPressureModelInfo(PressureModel.Internal);
						if (modelStrResult.IsCorrect)
						{
							var detail = modelStrResult.Result.Split(',');
							pressModuleInfo.SerialNumber = detail[0];
						}
						// Example: one range fills Range directly. Three ranges set IsMutilRange
						// and add three entries to Ranges, each keeping its own index and auto
						// flag.
						if (rangeList.Count == 1)
						{
							//单量程
							pressModuleInfo.Range = rangeList[0].PressureRange.ToACal();
						}
						else if (rangeList.Count > 1)
						{
							//多量程
							pressModuleInfo.IsMutilRange = true;
							foreach (var itemRange in rangeList)
							{
								pressModuleInfo.Ranges.Add(new PressureModuleRangeInfo()
								{
									RangeIndex = itemRange.RangeIndex,
									IsAuto = itemRange.IsAuto,
									Range = itemRange.PressureRange.ToACal()
								});
							}
						}
						pressureModuleList.Add(pressModuleInfo);
					}
					return pressureModuleList;
				}
				catch
				{
					// Any exception is swallowed. The list is still empty here, because the module
					// is added only as the last step of the try block.
					return pressureModuleList;
				}
			}
		}
		#endregion

		#region IGetMultipleExternalPressureModuleInfo接口实现
		/// <summary>
		/// 获取多个外置压力模块的信息
		/// </summary>
		/// <returns>压力模块信息列表</returns>
		List<PressureModuleInfo> IGetMultipleExternalPressureModuleInfo.GetMultipleExternalPressureModuleInfo()
		{
			lock (_lock)
			{
				var pressureModuleList = new List<PressureModuleInfo>();
				// The online-state reply is read by position. The third and fourth entries are the
				// two external ports, so the reply is expected to hold at least four states.
				var openCloseStateList = _DeviceCommInstance.GetPressureModelOnlineState();
				if (openCloseStateList.IsCorrect)
				{
					var states = openCloseStateList.Result;
					var reference1 = states.ElementAt(2);
					if (reference1 == OpenCloseState.Open)
					{
						PressureModuleInfo pressModuleInfo = new PressureModuleInfo();
						pressModuleInfo.Position = PressureModulePosition.External1;
						PressureModel pressureModel = PressureModel.External1;
						// Unlike the internal module, the serial number is queried before the
						// ranges are checked. An online module that reports no ranges is still
						// left out of the result.
						var modelStrResult = _DeviceCommInstance.GetControlPressureModelInfo(pressureModel);
						if (modelStrResult.IsCorrect)
						{
							var detail = modelStrResult.Result.Split(',');
							pressModuleInfo.SerialNumber = detail[0];
						}
						//量程
						var rangeList = GetPressureModules(pressureModel);
						if (rangeList.Count > 0)
						{
							if (rangeList.Count == 1)
							{
								//单量程
								pressModuleInfo.Range = rangeList[0].PressureRange.ToACal();
							}
							else if (rangeList.Count > 1)
							{
								//多量程
								pressModuleInfo.IsMutilRange = true;
								foreach (var itemRange in rangeList)
								{
									pressModuleInfo.Ranges.Add(new PressureModuleRangeInfo()
									{
										RangeIndex = itemRange.RangeIndex,
										IsAuto = itemRange.IsAuto,
										Range = itemRange.PressureRange.ToACal()
									});
								}
							}
							pressureModuleList.Add(pressModuleInfo);
						}
					}
					// The second external port repeats the same steps as the first, using position
					// 3, External2 and its own model and range queries.
					var reference2 = states.ElementAt(3);
					if (reference2 == OpenCloseState.Open)
					{
						PressureModuleInfo pressModuleInfo = new PressureModuleInfo();
						pressModuleInfo.Position = PressureModulePosition.External2;
						PressureModel pressureModel = PressureModel.External2;
						var modelStrResult = _DeviceCommInstance.GetControlPressureModelInfo(pressureModel);
						if (modelStrResult.IsCorrect)
						{
							var detail = modelStrResult.Result.Split(',');
							pressModuleInfo.SerialNumber = detail[0];
						}
						//量程
						var rangeList = GetPressureModules(pressureModel);
						if (rangeList.Count > 0)
						{
							if (rangeList.Count == 1)
							{
								//单量程
								pressModuleInfo.Range = rangeList[0].PressureRange.ToACal();
							}
							else if (rangeList.Count > 1)
							{
								//多量程
								pressModuleInfo.IsMutilRange = true;
								foreach (var itemRange in rangeList)
								{
									pressModuleInfo.Ranges.Add(new PressureModuleRangeInfo()
									{
										RangeIndex = itemRange.RangeIndex,
										IsAuto = itemRange.IsAuto,
										Range = itemRange.PressureRange.ToACal()
									});
								}
							}
							pressureModuleList.Add(pressModuleInfo);
						}
					}
				}
				// If the online-state query fails, the result is an empty list rather than null.
				return pressureModuleList;
			}
		}
		#endregion

		#region Implementation of IPressureControlRate
		/// <summary>
		///获取压力控制速率
		/// </summary>
		/// <returns></returns>
		ChangeRate<Pressure> IPressureControlRate.GetPressureControlRate()
		{
			lock (_lock)
			{
				var ret = _DeviceCommInstance.GetPressureControlRate();
				if (ret.IsCorrect)
				{
					// The device's rate reply is treated as a change per second, so Period is
					// fixed at one second.
					TimeSpan period = TimeSpan.FromSeconds(1);
					Pressure pressure = ret.Result.ToACal();
					ChangeRate<Pressure> pressureChangeRate = new ChangeRate<Pressure>()
					{
						Value = pressure,
						Period = period
					};
					return pressureChangeRate;
				}
				else
				{
					// Callers must handle null, which signals a failed device query.
					return null;
				}
			}
		}
		/// <summary>
		/// 设置压力控制速率
		/// </summary>
		/// <param name="pressureChangeRate"></param>
		/// <returns></returns>
		bool IPressureControlRate.SetPressureControlRate(ChangeRate<Pressure> pressureChangeRate)
		{
			// Only Value is passed on and Period is not read. A rate of 10 kPa per 2 s would be
			// sent as 10 kPa.
			Pressure slewRate = pressureChangeRate.Value;
			bool ok = ((IPressureController)this).SetSlewrateValue(slewRate);
			return ok;
		}
		#endregion

		#region IMultimeter接口实现
		/// <summary>
		///支持测量档位
		/// </summary>
		List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
		{
			get
			{
				return _SupportMeasureingGearList;
			}
		}
		/// <summary>
		/// 当前测量档位
		/// </summary>
		MeasuringGearBase IMultimeter.PresentMeasuringGear
		{
			get { return _PresentMeasuringGear; }
		}
		/// <summary>
		/// 设置测量档位(内阻默认4线制)
		/// </summary>
		/// <param name="gear"></param>
		/// <returns></returns>
		public bool SetMeasureGear(MeasuringGearBase gear)
		{
			// This overload uses the four-wire mode for the two-argument version.
			return this.SetMeasureGear(gear, RTDWireType.Wire4);
		}
		/// <summary>
		/// 设置测量档位
		/// </summary>
		/// <param name="gear"></param>
		/// <param name="wire">测量热电阻内阻时的线数，4线或者3线</param>
		/// <returns></returns>
		public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
		{
			bool ok = false;
			// Gear mapping: current gears use MilliAmpere, the 100 mV gear uses Voltage, other
			// voltage gears use Range24Voltage, and switch gears use SwitchTest with the class's
			// switchType. Any other gear type leaves ok false.
			if (gear is CurrentMeasuringGear)
			{
				ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.MilliAmpere).IsCorrect;
			}
			else if (gear is VoltageMeasuringGear)
			{
				// The 100 mV gear is recognised here by comparing IDs.
				if (gear.ID == VoltageMeasuringGear.U100mV.ID)
					ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Voltage).IsCorrect;
				else
					ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Range24Voltage).IsCorrect;
			}
			else if (gear is SwitchMeasuringGear)
			{
				ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.SwitchTest, switchType).IsCorrect;
			}
			// The stored present gear changes only after the device accepts the command, so a
			// failed call keeps the previous gear.
			if (ok) this._PresentMeasuringGear = gear;
			return ok;
		}
		/// <summary>
		/// 带有loop power接口
		/// </summary>
		/// <param name="gear"></param>
		/// <param name="openLoop"></param>
		/// <returns></returns>
		bool IMultimeterWithLoopPower.SetMeasureGear(MeasuringGearBase gear, bool openLoop)
		{
			lock (_lock)
			{
				bool ok = false;
				// The loop-power flag goes to the device as 1 or 0. The switch branch sends
				// switchType instead, so openLoop has no effect for switch gears.
				int openLoopPower = openLoop ? 1 : 0;
				if (gear is CurrentMeasuringGear)
				{
					ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.MilliAmpere, openLoopPower).IsCorrect;
				}
				else if (gear is VoltageMeasuringGear)
				{
					var voltageGear = gear as VoltageMeasuringGear;
					if (voltageGear == VoltageMeasuringGear.U100mV)
					{
						ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Voltage, openLoopPower).IsCorrect;
					}
					else
					{
						ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.Range24Voltage, openLoopPower).IsCorrect;
					}
				}
				else if (gear is SwitchMeasuringGear)
				{
					ok = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.SwitchTest, switchType).IsCorrect;
				}
				if (ok) this._PresentMeasuringGear = gear;
				return ok;
			}
		}

		bool IMultimeterWithLoopPower.GetLoopPowerState()
		{
			lock (_lock)
			{
				// Returns false both when loop power is off and when the query fails, so the two
				// cases cannot be told apart here.
				var res = this._DeviceCommInstance.GetCurrentGearLoopPowerState();
				if (res.IsCorrect)
				{
					return res.Result;
				}
				return false;
			}
		}

		PhysicalQuantity IMultimeter.GetMeasurementValue()
		{
			lock (_lock)
			{
				var res = this._DeviceCommInstance.GetCurrentElectricMeasure();
				if (res.IsCorrect)
				{
					// On a failed query the result is PhysicalQuantity.Empty, never null.
					return PhysicalQuantity.CreateRightInstance(res.Result.MeasureValue, res.Result.Unit);
				}
				return PhysicalQuantity.Empty;
			}
		}

		SwitchValue IMultimeter.GetSwitchValue()
		{
			lock (_lock)
			{
				// A default SwitchValue is returned if the query fails. Otherwise SwitchConvert
				// maps the device reply.
				SwitchValue switchValue = new SwitchValue();
				var res = _DeviceCommInstance.GetSwitchValue();
				if (res.IsCorrect)
				{
					switchValue = SwitchConvert(res.Result);
				}
				return switchValue;
			}
		}

		bool IMultimeter.ClearSwitchStatus()
		{
			lock (_lock)
			{
				// Clearing the switch status resends the SwitchTest function with switchType,
				// which is the same command used when selecting a switch gear.
				var res = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.SwitchTest, switchType);
				return res.IsCorrect;
			}
		}
		#endregion

		#region I24VPower接口实现
		bool I24VPower.Open24V(bool open)
		{
			//P34B，版本3.0.1.4前不支持，只是个摆设。由于原厂不允许出现“永久性开启24V电”，为了安规处理，采用开启的时候再打开
			if (open)
			{
				// Opening the 24 V supply means selecting the MilliAmpere function with the loop
				// flag set to 1.
				return this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.MilliAmpere, open ? 1 : 0).IsCorrect;
			}
			else
			{
				// Closing sends a command only when the current function is MilliAmpere. In any
				// other function the supply is treated as off and true is returned; a failed
				// function query returns false.
				var ret = this._DeviceCommInstance.GetElectricMeasureFunction();
				if (ret.IsCorrect)
				{
					if (ret.Result == ElectricMeasureFunction.MilliAmpere)
					{
						return this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.MilliAmpere, open ? 1 : 0).IsCorrect;
					}
					else
						return true;
				}
				else
					return false;
			}
		}

		#endregion

		#region IMultiSource接口实现
		/// <summary>
		/// 支持的输出类型
		/// </summary>
		List<SourceType> IMultiSource.SupportSourceTypes
		{
			get { return this._SupportSourceTypes; }
		}
		/// <summary>
		/// 当前输出类型
		/// </summary>
		SourceType IMultiSource.CurrentSourceType
		{
			get { return this._CurrentSourceType; }
		}

		bool IMultiSource.IsContainSourceType(SourceType type)
		{
			// Exactly three source types are reported as supported: MilliAmpere, Voltage and
			// Voltage24.
			if (type == SourceType.MilliAmpere || type == SourceType.Voltage || type == SourceType.Voltage24) return true;
			return false;
		}

		bool IMultiSource.SetSourceType(SourceType type)
		{
			lock (_lock)
			{
				ElectricSourceFunction sourceFuction = ElectricSourceFunction.Empty;
				if (type == SourceType.MilliAmpere) sourceFuction = ElectricSourceFunction.MilliAmpere;
				else if (type == SourceType.Voltage) sourceFuction = ElectricSourceFunction.Voltage;
				else if (type == SourceType.Voltage24) sourceFuction = ElectricSourceFunction.Range24Voltage;
				// Empty serves as the marker for an unsupported type, which is rejected without
				// any device command.
				if (sourceFuction == ElectricSourceFunction.Empty) return false;
				return this._DeviceCommInstance.SetElectricSourceFunction(sourceFuction).IsCorrect;
			}
		}

		bool IMultiSource.SetSourceValue(PhysicalQuantity value)
		{
			lock (_lock)
			{
				//输出mA,V,24V
				//工作模式为非供电make sure
				if (value != null && !value.IsEmpty())
				{
					// The unit text is compared in upper case, so "mA" matches "MA".
					var sourceUnit = value.Unit.Display.ToUpper();
					if (sourceUnit == "MA")
					{
						// The accepted current range is 0 to 25 inclusive. A value outside it is
						// rejected before any command is sent.
						if (value.Value >= 0 && value.Value <= 25)
						{
							//设置工作模式
							if (!_DeviceCommInstance.SetElectricSourceFunction(ElectricSourceFunction.MilliAmpere).IsCorrect)
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else if (sourceUnit == "V")
					{
						ElectricSourceFunction sourceFunction = ElectricSourceFunction.Empty;
						// Voltage picks the function from the value: for example 12 V selects
						// Voltage, 20 V selects Range24Voltage, and 31 V or a negative value is
						// rejected.
						if (value.Value >= 0 && value.Value <= 16)
						{
							sourceFunction = ElectricSourceFunction.Voltage;

						}
						else if (value.Value > 16 && value.Value <= 30)
						{
							sourceFunction = ElectricSourceFunction.Range24Voltage;
						}
						else
						{
							return false;
						}
						if (!_DeviceCommInstance.SetElectricSourceFunction(sourceFunction).IsCorrect)
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				// A null or empty value is rejected here; a value in the accepted ranges has
				// already switched the source function before the target is written.
				if (value == null || value.IsEmpty()) return false;
				// The target is sent as a bare number. Its unit is implied by the source function
				// selected just before.
				return this._DeviceCommInstance.SetElectricSourceTarget(value.Value).IsCorrect;
			}
		}

		/// <summary>
		/// 获取当前输出值
		/// </summary>
		PhysicalQuantity IMultiSource.GetSourceValue()
		{
			lock (_lock)
			{
				// Empty is returned when the target query fails.
				PhysicalQuantity sourceValue = PhysicalQuantity.Empty;
				var res = _DeviceCommInstance.GetElectricSourceTarget();
				if (res.IsCorrect)
					sourceValue = PhysicalQuantity.CreateRightInstance(res.Result.Value, res.Result.Unit);
				return sourceValue;
			}
		}

		List<PhysicalQuantity> IMultiSource.GetSourceValues()
		{
			lock (_lock)
			{
				PhysicalQuantity sourceValue = PhysicalQuantity.Empty;
				var res = _DeviceCommInstance.GetElectricSourceTarget();
				if (res.IsCorrect)
				{
					List<PhysicalQuantity> physicalQuantityList = new List<PhysicalQuantity>();
					physicalQuantityList.Add(PhysicalQuantity.CreateRightInstance(res.Result.Value, res.Result.Unit));
					return physicalQuantityList;
				}
			}
			// On failure the result is a one-element list holding Empty, so both paths return
			// exactly one entry.
			return new List<PhysicalQuantity> { PhysicalQuantity.Empty };
		}

		bool IMultiSource.SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency)
		{
			//不具备输出频率信号功能
			return false;
		}

		/// <summary>
		/// Standby is reported as unsupported, yet Standby() below still drives the output target
		/// to zero.
		/// </summary>
		bool IMultiSource.SupportStandbyFunction { get { return false; } }

		bool IMultiSource.Standby()
		{
			//不支持：进入供电工作模式后，将Make_sure发送回正常工作模式即可
			//实验方式，将MakeSure置0
			lock (_lock)
			{
				// Standby is approximated by writing a zero target in whatever source function is
				// active.
				var ret = _DeviceCommInstance.SetElectricSourceTarget(0);
				if (ret.IsCorrect)
				{
					return true;
				}
				else
					return false;
			}
		}
		#endregion

		#region Implementation of IPressureSwitchAutoMeasure
		bool IPressureSwitchAutoMeasure.SetSwitchPressureRange(PressureRange range)
		{
			lock (_lock)
			{
				// A NaN in either bound rejects the range before any command is sent.
				if (!double.IsNaN(range.Down.P) && !double.IsNaN(range.Up.P))
				{
					//判断当前是否电测的是开关
					iResponse funRes = this._DeviceCommInstance.GetElectricMeasureFunction();
					// The reply is cast to the generic response type to read the active function.
					// SwitchTest is set only if the device is not already in it, and a failed
					// query or set returns false.
					if (funRes.IsCorrect && ((iResponse<ElectricMeasureFunction>)funRes).Result != ElectricMeasureFunction.SwitchTest)
						funRes = this._DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.SwitchTest, switchType);
					if (!funRes.IsCorrect)
					{
						return false;
					}
					// Bounds are converted to kPa because the device receives plain numbers.
					range = range.ConvertTo(MetrologyBase.PressureUnit.kPa);
					// Both branches send the lower value first, with the mode fixed to Stop, so
					// setting a range never starts a measurement.
					if (range.Down.P < range.Up.P)
					{
						//由小往大
						funRes = this._DeviceCommInstance.SetSwitchMeasure(
							new SwitchMode() { State = SwitchState.Stop }, range.Down.P, range.Up.P);
					}
					else
					{
						//由大往小
						funRes = this._DeviceCommInstance.SetSwitchMeasure(
							new SwitchMode() { State = SwitchState.Stop }, range.Up.P, range.Down.P);
					}
					if (funRes.IsCorrect)
					{
						// The stored bounds follow the order sent to the device, lower first; start
						// and stop reuse them as stored.
						_rangeDown = Math.Min(range.Down.P, range.Up.P);
						_rangeUp = Math.Max(range.Down.P, range.Up.P);
						return true;
					}
					return false;
				}
				return false;
			}
		}

		bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStop()
		{
			lock (_lock)
			{
				// Stop resends the bounds stored by SetSwitchPressureRange, so that method should
				// be called first.
				var funRes = this._DeviceCommInstance.SetSwitchMeasure(
					new SwitchMode() { State = SwitchState.Stop }, _rangeDown, _rangeUp);
				if (funRes.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}

		bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStart()
		{
			lock (_lock)
			{
				//注意先停止的时候已经包含了范围设置
				var funRes = this._DeviceCommInstance.SetSwitchMeasure(
					new SwitchMode() { State = SwitchState.Stop }, _rangeDown, _rangeUp);
				if (!funRes.IsCorrect)
				{
					return false;
				}
				// Start is sent only after the preceding Stop with the same bounds succeeded.
				funRes = this._DeviceCommInstance.SetSwitchMeasure(
					new SwitchMode() { State = SwitchState.Start }, _rangeDown, _rangeUp);
				if (funRes.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		///On通奥Off断时启用快速停止，On断Off通时启用常规停止
		/// </summary>
		/// <returns></returns>
		bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStopNarrow()
		{
			lock (_lock)
			{
				// Same bounds as the regular stop, but with the Stop_Fast state.
				var funRes = this._DeviceCommInstance.SetSwitchMeasure(
						new SwitchMode() { State = SwitchState.Stop_Fast }, _rangeDown, _rangeUp);
				if (funRes.IsCorrect)
				{
					return true;
				}
				return false;
			}
		}
		#endregion

		Selbera.Drivers.DriverInstaller.USBDeviceStatus IInstallDriver.GetDeviceStatus()
		{
			// Driver status, automatic install and manual install all delegate to DriverInstaller.
			return this.DriverInstaller.GetDeviceStatus();
		}

		#region 自动安装驱动的接口实现

		bool IInstallDriver.EnableAutoInstallDriver
		{
			// Automatic driver installation is always reported as enabled.
			get { return true; }
		}

		bool IInstallDriver.AutoInstallDriver()
		{
			return this.DriverInstaller.AutoInstallDriver();
		}

		void IInstallDriver.ManualInstallDriver()
		{
			this.DriverInstaller.ManualInstallDriver();
		}
		#endregion


		#region Implementation of IMeasuringCapability


		Type IMeasuringCapability.DisplayRangeInfoInterface
		{
			// Range display information is taken from the pressure gauge interface.
			get { return typeof(IPressureGauge); }
		}

		#endregion


		#region Implementation of ICalibratorTask

		bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
		{
			bool success = true;
			// A dialog bound to the communication instance and the given folder name lets the user
			// pick a device folder.
			var viewManager = ServiceLocator.Instance.Resolve<Windows.Interfaces.IUIVisualizer>();
			var viewModel = new Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant.DownloadTaskViewModel
				  (this._DeviceCommInstance, deviceFolderName);
			var result = viewManager.ShowDialog("DownloadTaskView", viewModel);
			// Only a true dialog result counts as success. A null or false result returns false.
			if (result != null && result.Value)
			{
				// If the dialog succeeds with no node selected, FolderID keeps its previous value
				// and the method still returns true.
				if (viewModel.SeletedNode != null)
					this.FolderID = viewModel.SeletedNode.ID;
			}
			else
			{
				success = false;
			}
			return success;
		}

		/// <summary>
		///在校准表设备根据CalibratorTaskInfo集合自动生成 CalibratorTaskInfo列表
		/// </summary>
		/// <param name="taskInfoList"></param>
		public void CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
		{
			// A null or empty list returns without sending anything.
			if (taskInfoList == null || taskInfoList.Count <= 0) return;
			for (int i = 0; i < taskInfoList.Count; i++)
			{
				var taskInfo = taskInfoList[i];
				// Null entries are skipped and stay null in the list.
				if (taskInfo == null) continue;
				((ICalibratorTask)this).SendTask(ref taskInfo);
				// SendTask may replace the entry through ref, so the updated object is written
				// back at the same index in the caller's list.
				taskInfoList[i] = taskInfo;
			}
		}
		#endregion


	}
}
