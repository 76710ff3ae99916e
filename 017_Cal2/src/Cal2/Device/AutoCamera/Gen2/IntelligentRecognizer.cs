/*
 * Adapts a camera-based gauge reader, reached through an AIRDevice socket connection, to the
 * application's recognizer, reader, valve, tapper and licensing interfaces. Open builds a new
 * AIRDevice, subscribes to its asynchronous events and reads the IDN reply to set
 * CurrentScpiVersion. Every IsSupport* gate depends on that version, so the reply must be read
 * before the other calls. StartRecognizer then starts a background loop that polls preview or
 * analysis frames at fixedRefreshRate, caches the latest result, image and regions, and adapts
 * image quality to how long each reply takes. Synchronous calls share _lock with that loop, and
 * ScanDutInfo pauses it through a counter. Whenever a call cannot reach the device, resetAppStatus
 * is set, and the loop replays the remembered state once replies come back.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.Others;
using Cal2.Exceptions;
using Cal2.Util;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.AIR;
using Selbera.Comm.Devices.AIR.Data;
using Selbera.Comm.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;
using System.Diagnostics;
using System.Drawing;
using Cal2.Device.Interfaces.Pressure;
using MeterType = Cal2.Device.Base.AutoCamera.MeterType;
using UsageType = Cal2.Device.Base.AutoCamera.UsageType;
using AccuracyType = Cal2.MetrologyBase.AccuracyType;
using ExternalDeviceType = Cal2.Device.Base.InstrumentRecognizer.ExternalDeviceType;
using LicenseInfo = Cal2.Device.Base.InstrumentRecognizer.LicenseInfo;
using LicenseState = Cal2.Device.Base.InstrumentRecognizer.LicenseState;
using DeviceInitializationArgument = Cal2.Device.Base.DeviceInitializationArgument;
using VentValveType = Cal2.MetrologyBase.VentValveType;
namespace Cal2.Device.AutoCamera.Gen2
{
	/// <summary>
	///     压力中检测仪
	/// </summary>
	public class IntelligentRecognizer : IInstrumentRecognizer, IIntelligentReader, IAIRTaskEvent, IAIRBarcodeEvent, IAIRCommStatus, IPressureJunctionBoard, IDeviceTag, IIntegratedTapper, IRecognizingDutInfo, ISupportRecognizeType, ISupportExternalDevices, IRequiresAuthorization, ISupportAdaptGaugeConnectors, IIgnoreAddStdInstrument, IRecognizingDutModelInfo, ISupportDutTargetingProcess
	{
		/// <summary>
		/// The object itself, typed as ISolutionDevice, so that members can reach explicitly
		/// implemented interface members such as CommSettings or StopDataRecieve without a cast at
		/// each call. The constructor sets it.
		/// </summary>
		private ISolutionDevice ISolutionDeviceInterface;
		/// <summary>
		/// The polling loop skips its device read while this is above zero. ScanDutInfo and
		/// ScanDutModelInfo raise it for the length of their own request, and it is read under
		/// _lock with a volatile read.
		/// </summary>
		private int _recognizingDutInfoPauseCount;

		/// <summary>
		/// Null until the first Open, then replaced on each Open. Members that call it directly,
		/// such as GetImageQuality, GetDeviceCode or ClearObjectInfo, need a prior Open.
		/// </summary>
		protected AIRDevice _XmasCommInstance = null;

		/// <summary>
		/// The latest frame published by the polling loop and exposed as ShowingMapData. The loop
		/// sets it back to null after four empty replies in a row or after an exception.
		/// </summary>
		byte[] imageData;
		/// <summary>
		/// The image belonging to the result chosen by the last Analysis read. It is cleared at the
		/// start of each ReadAnalysisData call and exposed as ValueMapData.
		/// </summary>
		private byte[] anaylazeValueImageData;

		private EventHandler<AIRDUTInfoEventArgs> _OnDutInfoReceived;
		/// <summary>
		/// Collects the elapsed time of each poll. It is created each time the polling loop starts,
		/// and AutoChangeImageQuality reads its full and stable state.
		/// </summary>
		private DataCollector networkQuality;
		private EventHandler<AIRDUTInfoEventArgs> _OnDutInfoClear;
		private EventHandler<AIRSelectScalArcEventArgs> _OnSelectScalArcChanged;
		private List<ISolutionDevice> _ISubDevices;
		private ISolutionDevice _HostDevice;
		private DeviceDataReceivedHandler _OnInstrumentComm;
		/// <summary>
		/// Non-null once SyncRead has started the loop. StopDataRecieve aborts the thread and sets
		/// this back to null, so a later StartPostbackData can create a new thread.
		/// </summary>
		private Thread SyncDataUploadThread;
		/// <summary>
		/// When true, StartPostbackData starts no polling thread and StopDataRecieve leaves the
		/// running one alone.
		/// </summary>
		private bool _IsASyncReceived;
		private bool _IsHandlingAsyncMessage;
		private EventHandler<AIRTaskEventArgs> _OnTaskReceived;
		private EventHandler<AIRBarcodeEventArgs> _OnBarcodeReceived;

		private AIRDevice XmasCommInstance
		{
			get
			{
				return _XmasCommInstance;
			}
		}

		/// <summary>
		/// The mode the polling loop requests on every cycle. StartRecognizer resets it to Preview,
		/// and callers can change it through IIntelligentReader.ReadingMode.
		/// </summary>
		private ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview;
		/// <summary>
		/// The most recent result published by the polling loop. ReadPreviewResult samples it
		/// rather than asking the device.
		/// </summary>
		private RecognizeResult recognizeResult = new RecognizeResult();
		private AutoReaderDutInfo dutInfo = new AutoReaderDutInfo();
		/// <summary>
		/// Held around every write to resetAppStatus.
		/// </summary>
		private readonly object lockResetTestStatus = new object();
		/// <summary>
		/// When true, the next successful poll replays version, test status, meter type, external
		/// device state, meter info and image quality to the device. It is set when a set call
		/// finds the device offline, when images resume after none, after empty replies, after
		/// exceptions, and when Open throws.
		/// </summary>
		private bool resetAppStatus = false;
		/// <summary>
		/// Target poll period in milliseconds. The loop sleeps for whatever remains of it after
		/// each poll. The loop also takes 0.8 times this value when building networkQuality, which
		/// gives 160 with the default of 200.
		/// </summary>
		private int fixedRefreshRate = 200;
		/// <summary>
		/// When true, set by SpecifyImageRefreshRateAndQuality with isForce, the loop stops feeding
		/// networkQuality and never changes quality on its own.
		/// </summary>
		private bool isFixedRefreshRateAndQuality = false;
		private AndroidInfo AndroidInfo = null;
		private MeterInfo meterInfo = null;
		/// <summary>
		/// Parsed from the IDN version text by GetCurrentScpiVersion. While it is null every
		/// IsSupport* property is false.
		/// </summary>
		private Version CurrentScpiVersion = null;
		private readonly Version ScpiVersion_1_0_9_35 = new Version("1.0.9.35");
		private readonly Version ScpiVersion_1_1_0_42 = new Version("1.1.0.42");
		private readonly Version ScpiVersion_1_4_2_64 = new Version("1.4.2.64");
		private readonly Version ScpiVersion_1_6_3_339 = new Version("1.6.3.339");
		private readonly Version ScpiVersion_1_7_0_352 = new Version("1.7.0.352");
		private readonly Version ScpiVersion_1_8_0_378 = new Version("1.8.0.0");
		private readonly Version ScpiVersion_1_9_0_407 = new Version("1.9.0.407");
		private readonly Version ScpiVersion_1_9_3_1 = new Version("1.9.3.1");
		private readonly Version ScpiVersion_1_10_0_1 = new Version("1.10.0.1");
		private readonly Version ScpiVersion_1_10_8_576 = new Version("1.10.8.0");
		private bool _HasDut = false;

		protected bool IsSupportSetMeterType
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_0_9_35);
			}
		}

		protected bool IsSupportDigitalPressureGauge
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_0_9_35);
			}
		}

		protected bool IsSupportScanDutInfo
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_1_0_42);
			}
		}

		protected bool IsSupportGetAndroidInfo
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_4_2_64);
			}
		}

		protected bool IsSupportGetGageMetaData
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_6_3_339);
			}
		}

		protected bool IsSupportSetGageArchive
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_6_3_339);
			}
		}

		protected bool IsSupportSetGageScaleIndex
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_7_0_352);
			}
		}

		protected bool IsSupportGetExternalDeviceType
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_8_0_378);
			}
		}

		protected bool IsSupportMobile
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_8_0_378);
			}
		}

		protected bool IsSupportStandby
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_9_0_407);
			}
		}

		public bool IsSupportDutModel
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_9_3_1);
			}
		}

		public bool IsSupportKnobAngle
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_10_0_1);
			}
		}

		public bool IsSupportDUTTargeting
		{
			get
			{
				return IsSameOrHigherThanSpecifiedVersion(CurrentScpiVersion, ScpiVersion_1_10_8_576);
			}
		}

		public bool IsSameOrHigherThanSpecifiedVersion(Version currentVersion, Version specifiedVersion)
		{
			if (currentVersion == null || specifiedVersion == null) return false;
			return currentVersion.CompareTo(specifiedVersion) >= 0;
		}

		public IntelligentRecognizer()
		{
			ISolutionDeviceInterface = this;
		}

		/// <summary>
		/// Calls to this are paired with EndRecognizingDutInfo in a finally block, so the polling
		/// loop resumes even when the scan throws.
		/// </summary>
		private void BeginRecognizingDutInfo()
		{
			Interlocked.Increment(ref _recognizingDutInfoPauseCount);
		}

		private void EndRecognizingDutInfo()
		{
			// Clamping at zero keeps an unmatched End from leaving the count negative. With a
			// count of -1, a later Begin would only bring it to 0, and polling would not pause
			// during that scan.
			int currValue = Interlocked.Decrement(ref _recognizingDutInfoPauseCount);
			if (currValue < 0)
			{
                Interlocked.Exchange(ref _recognizingDutInfoPauseCount, 0);
			}
		}

		/// <summary>
		/// Set only by the V1 result path, UpdateRecognizeResultNew. It is true while the last
		/// analysis named a known gauge type. The legacy path leaves it unchanged.
		/// </summary>
		bool IRecognizingDutInfo.HasDut
		{
			get
			{
				return _HasDut;
			}
		}

		/// <summary>
		/// Returns the DutInfo from the latest poll, which holds range and resolution. The poll
		/// loop replaces it on each successful cycle, so it is null when that result carried none.
		/// </summary>
		AutoReaderDutInfo IRecognizingDutInfo.TargetObjectInfo
		{
			get
			{
				return dutInfo;
			}
		}

		/// <summary>
		/// Only dial and precision pressure gauges can be scanned for nameplate data. Digital
		/// gauges and controllers report false here even when the firmware reads them.
		/// </summary>
		bool IRecognizingDutInfo.IsSupport(MeterType meterType)
		{
			return meterType == MeterType.PressureGauge || meterType == MeterType.PrecisionPressureGauge;
		}

		RecognizedDutInfo IRecognizingDutInfo.ScanDutInfo()
		{
			BeginRecognizingDutInfo();
			try
			{
				if (IsSupportScanDutInfo)
				{
					if (IsOpened(3))
					{
						lock (_lock)
						{
							if (IsSupportGetGageMetaData)
							{
								var data = _XmasCommInstance.GetGageMetaData();
								if (data.IsCorrect && data.Result != null)
								{
									return BuildRecognizedDutInfo(data.Result);
								}
							}
							else
							{
								var data = _XmasCommInstance.GetScanDutInfo();
								if (data.IsCorrect && data.Result != null)
								{
									return BuildRecognizedDutInfo(data.Result);
								}
							}
						}
					}
				}
				return null;
			}
			finally
			{
				EndRecognizingDutInfo();
			}
		}

		/// <summary>
		/// Requires firmware 1.9.3.1. A result is built only when both the manufacturer and model
		/// areas come back. Only their text values are copied, not their regions. Otherwise the
		/// method returns null. Polling is paused for the duration, as in ScanDutInfo.
		/// </summary>
		RecognizedDutModelInfo IRecognizingDutModelInfo.ScanDutModelInfo()
		{
			BeginRecognizingDutInfo();
			try
			{
				if (IsSupportDutModel)
				{
					if (IsOpened(3))
					{
						lock (_lock)
						{
							var data = _XmasCommInstance.GetDialMultimeterInfo();
							if (data.IsCorrect && data.Result != null)
							{
								if (data.Result.ManufacturerArea != null && data.Result.ModelArea != null)
								{
									RecognizedDutModelInfo rdu = new RecognizedDutModelInfo
									{
										Manufacturer = new ValueWithRegion()
										{
											Value = data.Result.ManufacturerArea.Value
										},
										Model = new ValueWithRegion()
										{
											Value = data.Result.ModelArea.Value
										}
									};
									return rdu;

								}
							}
						}
					}
				}
				return null;
			}
			finally
			{
				EndRecognizingDutInfo();
			}
		}

		double IRecognizingDutModelInfo.GetKnobAngle()
		{
			lock (_lock)
			{
				if (IsSupportKnobAngle)
				{
					if (IsOpened(3))
					{
						var data = _XmasCommInstance.GetKnobAngle();
						if (data.IsCorrect)
						{
							return data.Result;
						}
					}
				}
				return double.NaN;
			}
		}

		/// <summary>
		/// Shares the knob-angle version gate. IsAC is true only when the device reports the AC
		/// gear type. The method returns null on any failure.
		/// </summary>
		KnobGearInfo IRecognizingDutModelInfo.GetKnobGearInfo()
		{
			lock (_lock)
			{
				if (IsSupportKnobAngle)
				{
					if (IsOpened(3))
					{
						var data = _XmasCommInstance.GetGearInfo();
						if (data.IsCorrect)
						{
							return new KnobGearInfo()
							{
								Angle = data.Result.Angle,
								IsAC = data.Result.Type == GearType.AC
							};
						}
					}
				}
				return null;
			}
		}

		bool IRecognizingDutInfo.SetGageArchive(Cal2.Device.Base.InstrumentRecognizer.DutArchiveInfo dutArchiveInfo)
		{
			if (dutArchiveInfo == null || dutArchiveInfo.Manufacturers == null || dutArchiveInfo.Names == null)
			{
				return false;
			}
			if (IsSupportSetGageArchive)
			{
				if (IsOpened(3))
				{
					var data= _XmasCommInstance.SetGageArchive(new GageArchive() { Manufacturers = dutArchiveInfo.Manufacturers, Names = dutArchiveInfo.Names});
					return data.IsCorrect;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies both lists from a correct reply. It returns null when the firmware is older, the
		/// device is offline, or the reply is wrong.
		/// </summary>
		Cal2.Device.Base.InstrumentRecognizer.DutArchiveInfo IRecognizingDutInfo.GetGageArchive()
		{
			if (IsSupportSetGageArchive)
			{
				if (IsOpened(3))
				{
					var data = _XmasCommInstance.GetGageArchive();
					if (data.IsCorrect)
					{
						return new Base.InstrumentRecognizer.DutArchiveInfo() { Manufacturers = data.Result.Manufacturers, Names = data.Result.Names };
					}
				}
			}
			return null;
		}

		event EventHandler<AIRDUTInfoEventArgs> IRecognizingDutInfo.OnDutInfoReceived
		{
			add
			{
				_OnDutInfoReceived += value;
			}
			remove
			{
				_OnDutInfoReceived -= value;
			}
		}

		/// <summary>
		/// Converts the device's MeterInfo into AutoReaderDutInfo, raises the event, then copies
		/// the handler's IsSuccess and ResultData back onto the SCPI arguments so the communication
		/// layer can answer the device. An AutoReaderDutInfo result is converted back to MeterInfo,
		/// and any other result is passed through unchanged. With no subscriber, or with a payload
		/// that is not MeterInfo, the arguments are left untouched.
		/// </summary>
		private void _XmasCommInstance_OnDutInfoReceived(object sender, AsyncSCPIEventArgs e)
		{
			MeterInfo data = e.Data as MeterInfo;
			if (data != null && _OnDutInfoReceived != null)
			{
				var dutInfo = BuildAutoReaderDutInfo(data);
				AIRDUTInfoEventArgs eventArgs = new AIRDUTInfoEventArgs(dutInfo);
				_OnDutInfoReceived(sender, eventArgs);
				e.IsSuccess = eventArgs.IsSuccess;
				AutoReaderDutInfo resultData = eventArgs.ResultData as AutoReaderDutInfo;
				if (resultData != null)
				{
					e.ResultData = BuildMeterInfo(resultData);
				}
				else
				{
					e.ResultData = eventArgs.ResultData;
				}
			}
		}

		/// <summary>
		/// Mobile terminals get no knock command: the call sleeps 100 ms and reports success.
		/// Otherwise it blocks for tapCount*(tapIntervals-1)+200 ms after sending, so 3 taps at 100
		/// ms wait 3*99+200 = 497 ms. Any exception is swallowed and reported as false.
		/// </summary>
		bool IIntegratedTapper.Tap(int tapCount, int tapIntervals, int tapStrength)
		{
			try {
				if (_isMobile)
				{
					System.Threading.Thread.Sleep(100);
					return true;
				}

				if (IsOpened(3))
				{
					var data = _XmasCommInstance.SetKnock(tapCount, tapIntervals, tapStrength);
					if (data != null) System.Threading.Thread.Sleep(tapCount * (tapIntervals - 1) + 200);
					return data?.IsCorrect ?? false;
				}
			} catch
			{
				// ignored
			}

			return false;
		}

		ReadingModeOfIntelligentRecognizer IIntelligentReader.ReadingMode
		{
			get { return readingMode; }
			set { readingMode = value; }
		}

		/// <summary>
		/// This and the two collections below are replaced by the polling loop on every published
		/// result. They become null when that result lacks a region, areas or scale arcs.
		/// </summary>
		private RecognizeDUTRegion _RecognizeDUTRegion = null;
		public RecognizeDUTRegion RecognizeDUTRegion
		{
			get
			{
				return _RecognizeDUTRegion;
			}
		}

		private ReadOnlyCollection<RecognizeAreaInfo> _RecognizeAreas = null;
		public ReadOnlyCollection<RecognizeAreaInfo> RecognizeAreas
		{
			get
			{
				return _RecognizeAreas;
			}
		}

		private ReadOnlyCollection<RecognizeScalArc> _RecognizeScalArcs = null;
		public ReadOnlyCollection<RecognizeScalArc> RecognizeScalArcs
		{
			get
			{
				return _RecognizeScalArcs;
			}
		}

		/// <summary>
		/// The last status requested by the caller. The polling loop resends it during each replay.
		/// </summary>
		private TestStatus currentStatus = TestStatus.None;

		/// <summary>
		/// Does nothing until Open has created the device instance. A status is sent only when it
		/// differs from the last one or when a replay is pending. currentStatus is updated before
		/// sending, so repeating the same status is a no-op. If the device is not connected within
		/// 1 s, the replay flag makes the polling loop send currentStatus later.
		/// </summary>
		void IIntelligentReader.SetTestStatus(AIRTestStatus airStatus)
		{
			if (_XmasCommInstance == null) return;
			TestStatus status;
			switch (airStatus)
			{
				case AIRTestStatus.PreviewTest:
					status = TestStatus.PreviewTest;
					break;
				case AIRTestStatus.EntryValueTest:
					status = TestStatus.EntryValueTest;
					break;
				case AIRTestStatus.NoTestTask:
					status = TestStatus.NoTestTask;
					break;
				default:
					status = TestStatus.None;
					break;
			}
			if (status != currentStatus || resetAppStatus)
			{
				currentStatus = status;
				if (IsOpened(1))
				{
					_XmasCommInstance.SetTestStatus(status);
				}
				else
				{
					lock (lockResetTestStatus)
					{
						resetAppStatus = true;
					}
				}
			}
		}

		private bool _IsAutoChangeImageQuality = true;
		bool IIntelligentReader.IsAutoChangeImageQuality
		{
			get { return _IsAutoChangeImageQuality; }
			set { _IsAutoChangeImageQuality = value; }
		}

		/// <summary>
		/// Waits up to 3 s for a connection. It returns false when the device is offline or sends
		/// no reply object.
		/// </summary>
		bool IIntelligentReader.SetImageQuality(int imageQuality)
		{
			if (IsOpened(3))
			{
				var iResponse = _XmasCommInstance.SetImageQuality(imageQuality);
				if (iResponse != null) return iResponse.IsCorrect;
			}
			return false;
		}

		/// <summary>
		/// Returns -1 when the reply is not correct. This call does not wait for a connection.
		/// </summary>
		int IIntelligentReader.GetImageQuality()
		{
			lock (_lock)
			{
				var data = _XmasCommInstance.GetImageQuality();
				if (data.IsCorrect) return data.Result;
				return -1;
			}

		}

		/// <summary>
		/// Sets both the current and maximum quality to the given value, so automatic adjustment
		/// can only lower it and raise it back to that value. The refresh rate is read by the loop
		/// on each cycle. The networkQuality threshold is fixed when the loop starts, and the loop
		/// also resets quality to the maximum at that point.
		/// </summary>
		void IIntelligentReader.SpecifyImageRefreshRateAndQuality(int refreshRate, int quality, bool isForce)
		{
			isFixedRefreshRateAndQuality = isForce;
			MaxImageQuality = ImageQuality = quality;
			fixedRefreshRate = refreshRate;
		}

		/// <summary>
		/// Quality moves in steps of 5 between 15 and the maximum, which starts at 50.
		/// </summary>
		int MaxImageQuality = 50;
		int MinImageQuality = 15;
		int ImageQuality = 50;
		int ImageQualityStep = 5;
		int LastUnStableQuality = -1;
		/// <summary>
		/// Counts full, stable windows since the last quality change. Raising quality needs more
		/// than 3 of them after a successful raise, or more than 20 after a drop.
		/// </summary>
		int StableTimes = 0;
		int IncreaseSuccessStableTimes = 3;
		int IncreaseFailStableTimes = 20;
		bool IsIncreaseImageQualitySuccess = false;

		/// <summary>
		/// Acts only when the collector is full. A stable window clears the collector and counts
		/// toward a raise of one step, capped at the maximum. For example, with quality at 40 after
		/// a good raise, the 4th stable window moves it to 45. An unstable window drops quality by
		/// 5 at once, never below 15, and makes the next raise wait for 21 windows. The new value
		/// is sent on a task, so the 3 s connection wait in SetImageQuality does not stall polling.
		/// </summary>
		private void AutoChangeImageQuality()
		{
			if (networkQuality?.IsFull()??false)
			{
				if (networkQuality?.IsStable ?? false)
				{
					if (ImageQuality < MaxImageQuality)
					{
						int newQuality = ImageQuality + ImageQualityStep;
						if (newQuality > MaxImageQuality)
						{
							newQuality = MaxImageQuality;
						}
						StableTimes++;
						networkQuality.DataList.Clear();
						// The number of stable windows required depends on whether the last change
						// was a successful raise or a drop.
						int stableTimes = IsIncreaseImageQualitySuccess ? IncreaseSuccessStableTimes : IncreaseFailStableTimes;
						if (StableTimes > stableTimes)
						{
							IsIncreaseImageQualitySuccess = true;
							StableTimes = 0;
							ImageQuality = newQuality;
							Task.Factory.StartNew(() =>
							{
								((IIntelligentReader)this).SetImageQuality(ImageQuality);
							});
						}
					}
				}
				else
				{
					if (ImageQuality > MinImageQuality)
					{
						IsIncreaseImageQualitySuccess = false;
						LastUnStableQuality = ImageQuality;
						ImageQuality -= ImageQualityStep;
						if (ImageQuality < MinImageQuality)
						{
							ImageQuality = MinImageQuality;
						}
						StableTimes = 0;
						networkQuality.DataList.Clear();
						Task.Factory.StartNew(() =>
						{
							((IIntelligentReader)this).SetImageQuality(ImageQuality);
						});
					}
				}
			}
		}

		/// <summary>
		/// Stored before any checks, so the polling loop can resend it during a replay even when
		/// this call fails.
		/// </summary>
		private MeterType currentMeterType = MeterType.Unknow;

		/// <summary>
		/// Requires firmware 1.0.9.35. A mobile terminal without a fetched license is refused. If
		/// the device is not connected within 1 s, a replay is flagged and the method returns
		/// false. The value still reaches the device later through currentMeterType.
		/// </summary>
		bool IIntelligentReader.SetRecognizeMeterType(MeterType meterType)
		{
			currentMeterType = meterType;
			if (IsSupportSetMeterType)
			{
				if (_isMobile && _License == null)
				{
					return false;
				}
				if (IsOpened(1))
				{
					var iResponse = _XmasCommInstance.SetRecognizeMode(this.ConvertMeterType(meterType));
					if (iResponse.IsCorrect)
					{
						return true;
					}
				}
				else
				{
					lock (lockResetTestStatus)
					{
						resetAppStatus = true;
					}
				}

			}
			return false;
		}

		bool IIntelligentReader.SetRecognizeFocus(int x, int y)
		{
			if (IsSupportSetMeterType)
			{
				if (IsOpened(3))
				{
					Selbera.Comm.Devices.AIR.Data.Point point = null;
					if (x >= 0 && y >= 0)
					{
						point = new Selbera.Comm.Devices.AIR.Data.Point() { X = x, Y = y };
					}
					var iResponse = _XmasCommInstance.SetRecognizeFocus(point);
					if (iResponse != null) return iResponse.IsCorrect;
				}
			}
			return false;
		}

		string IIntelligentReader.GetRecognizeScalIndex()
		{
			if (IsSupportSetGageScaleIndex)
			{
                if (_isMobile && !((IRequiresAuthorization)this).HasAuthorization) 
                {
                    return string.Empty;
                }
				if (IsOpened(3))
				{
					var data = _XmasCommInstance.GetGageScaleIndex();
					if (data?.IsCorrect == true)
					{
						return data.Result;
					}
				}
			}
			return string.Empty;
		}

		bool IIntelligentReader.SetRecognizeScalIndex(string scalIndex)
		{
			if (IsSupportSetGageScaleIndex)
			{
				if (IsOpened(3))
				{
					var iResponse = _XmasCommInstance.SetGageScaleIndex(scalIndex);
					if (iResponse != null) return iResponse.IsCorrect;
				}
			}
			return false;
		}

		bool IIntelligentReader.SetStandby()
		{
			if (IsSupportSetGageScaleIndex)
			{
				if (IsOpened(3))
				{
					var iResponse = _XmasCommInstance.SetStandby();
					if (iResponse != null) return iResponse.IsCorrect;
				}
			}
			return false;
		}

		event EventHandler<AIRDUTInfoEventArgs> IIntelligentReader.OnDutInfoClear
		{
			add
			{
				_OnDutInfoClear += value;
			}
			remove
			{
				_OnDutInfoClear -= value;
			}
		}

		/// <summary>
		/// Raises the event with empty arguments and hands the subscriber's IsSuccess back to the
		/// device.
		/// </summary>
		private void _XmasCommInstance_OnDutInfoClear(object sender, AsyncSCPIEventArgs e)
		{
			AIRDUTInfoEventArgs eventArgs = new AIRDUTInfoEventArgs();
			_OnDutInfoClear?.Invoke(sender, eventArgs);
			e.IsSuccess = eventArgs.IsSuccess;
		}

		event EventHandler<AIRSelectScalArcEventArgs> IIntelligentReader.OnSelectScalArcChanged
		{
			add
			{
				_OnSelectScalArcChanged += value;
			}
			remove
			{
				_OnSelectScalArcChanged -= value;
			}
		}
		/// <summary>
		/// Passes the payload's text to subscribers, or empty arguments when there is no payload,
		/// and returns their IsSuccess to the device.
		/// </summary>
		private void _XmasCommInstance_OnSelectScalArcChanged(object sender, AsyncSCPIEventArgs e)
		{
			AIRSelectScalArcEventArgs eventArgs;
			if (e.Data != null)
			{
				eventArgs = new AIRSelectScalArcEventArgs(e.Data.ToString());
			}
			else
			{
				eventArgs = new AIRSelectScalArcEventArgs();
			}
			_OnSelectScalArcChanged?.Invoke(sender, eventArgs);
			e.IsSuccess = eventArgs.IsSuccess;
		}

		/// <summary>
		/// Always reports one recognizer.
		/// </summary>
		int IInstrumentRecognizer.Count
		{
			get
			{
				return 1;
			}
		}

		public byte[] ShowingMapData
		{
			get { return imageData; }
		}

		public byte[] ValueMapData
		{
			get { return anaylazeValueImageData; }
		}

		/// <summary>
		/// Open throws MissingCommSettingException when no settings were given. If the device is
		/// connected afterwards it is sent back to its main form. Reading then restarts in Preview,
		/// and the polling thread starts unless asynchronous receive is registered.
		/// </summary>
		public void StartRecognizer()
		{
			((IDevice)this).Open();
            if (_XmasCommInstance != null && _XmasCommInstance.Connected) _XmasCommInstance.SetDeviceGoBackToMainForm();
			readingMode = ReadingModeOfIntelligentRecognizer.Preview;
			ISolutionDeviceInterface.StartPostbackData();
		}

		/// <summary>
		/// True only while the polling thread exists and is running.
		/// </summary>
		public bool IsStartReading
		{
			get { return this.SyncDataUploadThread != null && this.SyncDataUploadThread.IsAlive; }
		}

		/// <summary>
		/// Returns NaN when no usable result was collected, because ReadResult substitutes an empty
		/// result.
		/// </summary>
		public double ReadValue(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview, int collectCount = 1, double? setPoint = null)
		{
			return ReadResult(readingMode, collectCount, setPoint).Value;
		}

		/// <summary>
		/// Analysis requests fresh frames from the device; any other mode samples the cached
		/// preview. The result is never null.
		/// </summary>
		public RecognizeResult ReadResult(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview, int collectCount = 1, double? setPoint = null)
		{
			var data = readingMode == ReadingModeOfIntelligentRecognizer.Analysis ? ReadAnalysisData(collectCount, setPoint) : ReadPreviewResult(collectCount);
			if (data == null)
			{
				data = new RecognizeResult();
			}
			return data;
		}

		/// <summary>
		/// With collectCount above 1, this samples the cached result every 200 ms for at most
		/// (collectCount+1)*200 ms and skips NaN values. For 5 that is a 1200 ms window. The same
		/// cached object can be added more than once if the loop has not refreshed it. It returns
		/// null when nothing was sampled.
		/// </summary>
		private RecognizeResult ReadPreviewResult(int collectCount)
		{
			if (collectCount > 1)
			{
				List<RecognizeResult> collectData = new List<RecognizeResult>();
				TimeSpan ts = TimeSpan.FromMilliseconds((collectCount + 1) * 200);
				DateTime endTime = DateTime.Now + ts;
				while (DateTime.Now < endTime && collectData.Count < collectCount)
				{
					if (recognizeResult != null && !double.IsNaN(recognizeResult.Value))
					{
						collectData.Add(recognizeResult);
					}
					Thread.Sleep(200);
				}
				return GetMedianValue(collectData);
			}
			else
			{
				return recognizeResult ?? new RecognizeResult();
			}
		}

		/// <summary>
		/// Requests analysis frames directly, not from the cache, and keeps those that carry an
		/// image. It stops after collectCount frames or collectCount+9 seconds, so 3 frames allow
		/// 12 s. Errors are logged and the loop goes on. There is no pause between requests except
		/// the up to 1 s connection wait. If the median value is NaN, the first frame with an image
		/// is used instead.
		/// </summary>
		private RecognizeResult ReadAnalysisData(int collectCount, double? setPoint)
		{
			anaylazeValueImageData = null;
			List<RecognizeResult> collectData = new List<RecognizeResult>();
			var updateMenthod = GetUpdateMenthod();

			TimeSpan ts = TimeSpan.FromSeconds(collectCount + 9);
			DateTime endTime = DateTime.Now + ts;
			while (DateTime.Now < endTime && collectData.Count < collectCount)
			{
				try
				{
					if (IsOpened(1))
					{
						var recognizeResult = updateMenthod(ReadingModeOfIntelligentRecognizer.Analysis, setPoint);
						if (recognizeResult != null && recognizeResult.ImageData != null)
						{
							collectData.Add(recognizeResult);
						}
					}
				}
				catch (Exception ex)
				{
					Cal2Logger.Instance.Exception(ex);
				}
			}
			var analysisValue = GetMedianValue(collectData);
			RecognizeResult result;
			if (analysisValue != null && !double.IsNaN(analysisValue.Value))
			{
				anaylazeValueImageData = analysisValue.ImageData;
				result = analysisValue;
			}
			else
			{
				var firstValue = collectData.FirstOrDefault(t => t.ImageData != null);
				if (firstValue != null)
				{
					anaylazeValueImageData = firstValue.ImageData;
					result = firstValue;
				}
				else
				{
					result = new RecognizeResult();
				}
			}
			return result;
		}

		/// <summary>
		/// Sorts the caller's list in place and picks the lower median: 4 items give index 2 and
		/// element [1]; 5 items give index 3 and element [2]. One item is returned as is, and an
		/// empty list gives NaN.
		/// </summary>
		private double GetMedianValue(List<double> collectData)
		{
			var medianValue = double.NaN;
			if (collectData?.Count > 1)
			{
				collectData.Sort();
				int index;
				if (collectData.Count % 2 == 0)
				{
					index = collectData.Count / 2;
				}
				else
				{
					index = (collectData.Count + 1) / 2;
				}
				medianValue = collectData[index - 1];
			}
			else if (collectData.Count == 1)
			{
				medianValue = collectData[0];
			}
			Cal2Logger.Instance.Debug($"CollectData:Count:{collectData?.Count};Middle:{medianValue};All:{string.Join(",", collectData)}");
			return medianValue;
		}


		/// <summary>
		/// Uses the same lower-median index as the overload above, on a sorted copy, so the
		/// caller's list keeps its order. The default double comparer places NaN below every
		/// number, so NaN values sort first. It returns null for an empty list.
		/// </summary>
		private RecognizeResult GetMedianValue(List<RecognizeResult> collectData)
		{
			RecognizeResult result = null;
			if (collectData?.Count > 1)
			{
				var sortedData = collectData.OrderBy(t => t.Value).ToList();
				int index;
				if (sortedData.Count % 2 == 0)
				{
					index = sortedData.Count / 2;
				}
				else
				{
					index = (sortedData.Count + 1) / 2;
				}
				result = sortedData[index - 1];
			}
			else if (collectData.Count == 1)
			{
				result = collectData[0];
			}
			Cal2Logger.Instance.Debug($"CollectData:Count:{collectData?.Count};Middle:{result};All:{string.Join(",", collectData)}");
			return result;
		}
		public void SaveCaptureImage(string folderPath)
		{
		}

		public void SetCameraParameter(AutoCameraParameter parameter)
		{
		}

		/// <summary>
		/// The MeterInfo is cached even while offline, because scaling uses its UnitMultiplier and
		/// replays resend it. A null argument caches null, so the next replay sends ClearMeterInfo.
		/// It is sent now only when the device is online and enabled.
		/// </summary>
		public void SetTargetObjectInfo(AutoReaderDutInfo dutInfo)
		{
			meterInfo = BuildMeterInfo(dutInfo);
			if (((IDevice)this).Online && ((IDevice)this).Enabled)
			{
				_XmasCommInstance.SetMeterInfo(meterInfo);
			}
		}

		/// <summary>
		/// The cached MeterInfo is dropped only when the device confirms the clear. The call needs
		/// an opened instance.
		/// </summary>
		public bool ClearObjectInfo()
		{
			var iResponse = _XmasCommInstance.ClearMeterInfo();
			if (iResponse?.IsCorrect ?? false)
			{
				meterInfo = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates the thread only when none is recorded, so repeated starts do not add a second
		/// poller. It is a background thread, so it does not keep the process alive.
		/// </summary>
		private void SyncRead()
		{
			if (SyncDataUploadThread == null)
			{
				SyncDataUploadThread = new Thread(new ThreadStart(UpdateRecognizeResultEntrance));
				SyncDataUploadThread.IsBackground = true;
				SyncDataUploadThread.Name = GetType().Name + "Thread";
				SyncDataUploadThread.Start();
			}
		}

		private Func<ReadingModeOfIntelligentRecognizer, double?, RecognizeResult> GetUpdateMenthod()
		{
			if (IsSupportDigitalPressureGauge)
			{
				return UpdateRecognizeResultNew;
			}
			else
			{
				return UpdateRecognizeResult;
			}
		}

		/// <summary>
		/// The legacy path handles only dial readings. The value is multiplied by UnitMultiplier
		/// when one is cached: 0.25 with a multiplier of 1000 gives 250. Range and division are
		/// taken from the reply as they are, and HasDut is not touched.
		/// </summary>
		private RecognizeResult UpdateRecognizeResult(ReadingModeOfIntelligentRecognizer readingModeOfIntelligentRecognizer, double? setPoint = null)
		{
			iResponse<AllAnalysisData> data = null;
			lock (_lock)
			{
				if (readingModeOfIntelligentRecognizer == ReadingModeOfIntelligentRecognizer.Preview)
				{
					data = _XmasCommInstance.GetAllPreviewData();
				}
				else if (readingModeOfIntelligentRecognizer == ReadingModeOfIntelligentRecognizer.Analysis)
				{
					data = _XmasCommInstance.GetAllAnalysisData();
				}
			}
			RecognizeResult recognizeResult = new RecognizeResult()
			{
				HasResponse = data.IsCorrect && data.Result != null,
				Value = double.NaN
			};
			if (recognizeResult.HasResponse)
			{
				recognizeResult.Value = meterInfo?.UnitMultiplier.HasValue == true
					? meterInfo.UnitMultiplier.Value * data.Result.Value
					: data.Result.Value;
				recognizeResult.ImageData = data.Result.ImageData;
				recognizeResult.DutInfo = new AutoReaderDutInfo()
				{
					Resolution = data.Result.Division,
					Lrv = data.Result.Lower,
					Urv = data.Result.Higher
				};
			}
			return recognizeResult;
		}

		/// <summary>
		/// Picks the parser from the analysis type and sets HasDut for every known type. An unknown
		/// type clears the value, raw value and text. The image and timestamp are copied whenever a
		/// reply arrives.
		/// </summary>
		private RecognizeResult UpdateRecognizeResultNew(ReadingModeOfIntelligentRecognizer readingModeOfIntelligentRecognizer, double? setPoint = null)
		{
			iResponse<AllAnalysisDataV1> data = null;
			lock (_lock)
			{
				if (readingModeOfIntelligentRecognizer == ReadingModeOfIntelligentRecognizer.Preview)
				{
					data = _XmasCommInstance.GetAllPreviewDataV1();
				}
				else if (readingModeOfIntelligentRecognizer == ReadingModeOfIntelligentRecognizer.Analysis)
				{
					data = _XmasCommInstance.GetAllAnalysisDataV1();
				}
			}
			RecognizeResult recognizeResult = new RecognizeResult()
			{
				HasResponse = data.IsCorrect && data.Result != null,
				Value = double.NaN,
			};
			if (recognizeResult.HasResponse)
			{
				recognizeResult.ImageData = data.Result.ImageData;
				recognizeResult.TimeStamp = data.Result.Timestamp;
				switch (data.Result.AllAnalysisResult.AnalysisType)
				{
					case Selbera.Comm.Devices.AIR.Data.MeterType.PressureGauge:
						_HasDut = true;
						ProcessDialPressureGauge(data.Result.AllAnalysisResult.PointerGageAnalysis,
							data.Result.AllAnalysisResult.Bounds, ref recognizeResult);
						break;
					case Selbera.Comm.Devices.AIR.Data.MeterType.PrecisionPressureGauge:
						_HasDut = true;
						ProcessPrecisionPressureGauge(data.Result.AllAnalysisResult.PrecisionGageAnalysis,
							data.Result.AllAnalysisResult.Bounds, ref recognizeResult);
						break;
					case Selbera.Comm.Devices.AIR.Data.MeterType.DigitalPressureGauge:
						_HasDut = true;
						ProcessDigitalPressureGauge(data.Result.AllAnalysisResult.DigitalGageAnalysis,
							data.Result.AllAnalysisResult.Bounds, ref recognizeResult, setPoint);
						break;
					case Selbera.Comm.Devices.AIR.Data.MeterType.DialDigitalPressureGauge:
						_HasDut = true;
						// No bounds are passed for this type, so its result carries no DUT region.
						ProcessDigitalPressureGauge(data.Result.AllAnalysisResult.DigitalMultimeterAnalysis,
							null, ref recognizeResult, setPoint);
						break;
					case Selbera.Comm.Devices.AIR.Data.MeterType.PressureController:
						_HasDut = true;
						ProcessDigitalPressureGauge(data.Result.AllAnalysisResult.TemperatureControllerAnalysis,
							data.Result.AllAnalysisResult.Bounds, ref recognizeResult, setPoint);
						break;
					default:
						_HasDut = false;
						recognizeResult.Value = double.NaN;
						recognizeResult.StrValue = string.Empty;
						recognizeResult.RawValue = double.NaN;
						break;
				}
			}
			return recognizeResult;
		}

		/// <summary>
		/// Values are parsed with ICStringToDouble and scaled by UnitMultiplier when it is cached.
		/// The device text is kept when the multiplier is 1; otherwise it is reformatted, so "1.6"
		/// times 0.1 becomes the text of 0.16. Unparseable text gives NaN but keeps the original
		/// string. DutInfo is rebuilt, and fields that fail to parse keep their defaults.
		/// </summary>
		private void ProcessDialPressureGauge(Selbera.Comm.Devices.AIR.Data.PointerGageAnalysis gageAnalysis, Rect rect, ref RecognizeResult recognizeResult)
		{
			if (rect != null)
			{
				recognizeResult.DUTRegion = new RecognizeDUTRegion()
				{
					Bottom = rect.Bottom,
					Left = rect.Left,
					Right = rect.Right,
					Top = rect.Top
				};
			}
			double value;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Value, out value))
			{
				if (meterInfo?.UnitMultiplier.HasValue == true)
				{
					value = value * meterInfo.UnitMultiplier.Value;
					recognizeResult.Value = value;
					if (meterInfo.UnitMultiplier.Value == 1)
					{
						recognizeResult.StrValue = gageAnalysis.Value;
					}
					else
					{
						recognizeResult.StrValue = Cal2.Util.DataConverter.DoubleToICString(value);
					}
				}
				else
				{
					recognizeResult.Value = value;
					recognizeResult.StrValue = gageAnalysis.Value;
				}

			}
			else
			{
				recognizeResult.Value = double.NaN;
				recognizeResult.StrValue = gageAnalysis.Value;
			}
			double rawValue;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.RawValue, out rawValue))
			{
				if (meterInfo?.UnitMultiplier.HasValue == true)
				{
					rawValue = rawValue * meterInfo.UnitMultiplier.Value;
					recognizeResult.RawValue = rawValue;
				}
				else 
				{
					recognizeResult.RawValue = rawValue;
				}
			}
			else
			{
				recognizeResult.RawValue = double.NaN;
			}

			recognizeResult.DutInfo = new AutoReaderDutInfo();
			double resolution;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Division, out resolution))
			{
				recognizeResult.DutInfo.Resolution = resolution;
			}
			double lrv;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Lower, out lrv))
			{
				recognizeResult.DutInfo.Lrv = lrv;
			}
			double urv;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Higher, out urv))
			{
				recognizeResult.DutInfo.Urv = urv;
			}

			// The selected arc is the one whose position in the device list equals ScaleArcNumber.
			// Arcs without a center are dropped, but they still count toward that position.
			if (gageAnalysis.ScaleArcs?.Count > 0)
			{
				List<RecognizeScalArc> recognizeScalArcs = new List<RecognizeScalArc>();
				var scaleArcNumber = gageAnalysis.ScaleArcNumber;
				for (int i = 0; i < gageAnalysis.ScaleArcs.Count; i++)
				{
					var scaleArc = gageAnalysis.ScaleArcs[i];
					var recognizedScalArc = CreateRecognizeScalArc(scaleArc);
					if (recognizedScalArc != null)
					{
						recognizedScalArc.IsSelect = i == scaleArcNumber;
						recognizeScalArcs.Add(recognizedScalArc);
					}
				}
				recognizeResult.ScalArcs = recognizeScalArcs.ToList();
			}
		}

		/// <summary>
		/// Returns null for an arc or center that is missing, and the caller skips it.
		/// </summary>
		private RecognizeScalArc CreateRecognizeScalArc(ScaleArc scaleArc)
		{
			RecognizeScalArc recognizedScal = null;
			if (scaleArc != null && scaleArc.Center != null)
			{
				recognizedScal = new RecognizeScalArc()
				{
					Center = new System.Drawing.Point(scaleArc.Center.X, scaleArc.Center.Y),
					Radius = scaleArc.Radius,
					Width = scaleArc.Width,
					StartAngle = scaleArc.StartAngle,
					SweepAngle = scaleArc.SweepAngle
				};
			}
			return recognizedScal;
		}

		/// <summary>
		/// No unit multiplier is applied here. The raw value always equals the parsed value, or NaN
		/// when parsing fails.
		/// </summary>
		private void ProcessPrecisionPressureGauge(PrecisionGageAnalysis gageAnalysis, Rect rect, ref RecognizeResult recognizeResult)
		{
			if (rect != null)
			{
				recognizeResult.DUTRegion = new RecognizeDUTRegion()
				{
					Bottom = rect.Bottom,
					Left = rect.Left,
					Right = rect.Right,
					Top = rect.Top
				};
			}
			double value;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Value, out value))
			{
				recognizeResult.Value = value;
				recognizeResult.StrValue = gageAnalysis.Value;
				recognizeResult.RawValue = value;
			}
			else
			{
				recognizeResult.Value = double.NaN;
				recognizeResult.StrValue = gageAnalysis.Value;
				recognizeResult.RawValue = double.NaN;
			}
			recognizeResult.DutInfo = new AutoReaderDutInfo();

			double resolution;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Division, out resolution))
			{
				recognizeResult.DutInfo.Resolution = resolution;
			}
			double lrv;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Lower, out lrv))
			{
				recognizeResult.DutInfo.Lrv = lrv;
			}
			double urv;
			if (Cal2.Util.DataConverter.ICStringToDouble(gageAnalysis.Higher, out urv))
			{
				recognizeResult.DutInfo.Urv = urv;
			}
		}

		/// <summary>
		/// The recommended area goes first, flagged as recommended. Every area that equals the
		/// focused area is marked selected. The reading comes from the first selected area, or else
		/// from the recommended one, or else it is NaN with empty text. RawValue repeats Value,
		/// which may be a corrected number.
		/// </summary>
		private void ProcessDigitalPressureGauge(DigitalGageAnalysis gageAnalysis, Rect rect, ref RecognizeResult recognizeResult, double? setPoint = null)
		{

			if (rect != null)
			{
				recognizeResult.DUTRegion = new RecognizeDUTRegion()
				{
					Bottom = rect.Bottom,
					Left = rect.Left,
					Right = rect.Right,
					Top = rect.Top
				};
			}
			recognizeResult.Areas = new List<RecognizeAreaInfo>();
			var focusedArea = CreatRecognizeAreaInfo(gageAnalysis.FocusedArea, setPoint);
			if (gageAnalysis.RecommendedArea != null)
			{
				var recommendedArea = CreatRecognizeAreaInfo(gageAnalysis.RecommendedArea, setPoint);
				if (recommendedArea != null)
				{
					recommendedArea.IsSelected = focusedArea != null ? recommendedArea.Equals(focusedArea) : false;
					recommendedArea.IsRecommended = true;
					recognizeResult.Areas.Add(recommendedArea);
				}
			}
			if (gageAnalysis.OtherAreas?.Count > 0)
			{
				foreach (var area in gageAnalysis.OtherAreas)
				{
					var recognizedArea = CreatRecognizeAreaInfo(area, setPoint);
					if (recognizedArea != null)
					{
						recognizedArea.IsSelected = recognizedArea.Equals(focusedArea);
						recognizeResult.Areas.Add(recognizedArea);
					}
				}
			}

			var selectedArea = recognizeResult.Areas.FirstOrDefault(t => t.IsSelected);
			if (selectedArea == null)
			{
				selectedArea = recognizeResult.Areas.FirstOrDefault(t => t.IsRecommended);
			}
			if (selectedArea != null)
			{
				recognizeResult.Value = selectedArea.Value;
				recognizeResult.StrValue = selectedArea.StrValue;
				recognizeResult.RawValue = selectedArea.Value;
			}
			else
			{
				recognizeResult.Value = double.NaN;
				recognizeResult.StrValue = string.Empty;
				recognizeResult.RawValue = double.NaN;
			}
		}

		/// <summary>
		/// Returns null for an area without bounds. Text that does not parse is corrected against
		/// setPoint when one is given, and otherwise becomes NaN. StrValue always keeps the device
		/// text.
		/// </summary>
		private RecognizeAreaInfo CreatRecognizeAreaInfo(DigitalGageArea area, double? setPoint = null)
		{
			if (area?.Bounds == null)
			{
				return null;
			}
			RecognizeAreaInfo recognizedAreaInfo = new RecognizeAreaInfo
			{
				Left = area.Bounds.Left,
				Top = area.Bounds.Top,
				Right = area.Bounds.Right,
				Bottom = area.Bounds.Bottom
			};
			double value;
			if (Cal2.Util.DataConverter.ICStringToDouble(area.Value, out value))
			{
				recognizedAreaInfo.Value = value;
				recognizedAreaInfo.StrValue = area.Value;
			}
			else
			{
				var correctedValue = double.NaN;
				if (setPoint != null)
				{
					correctedValue = CorrectValue(area.Value, setPoint.Value);
				}
				recognizedAreaInfo.Value = correctedValue;
				recognizedAreaInfo.StrValue = area.Value;
			}
			return recognizedAreaInfo;
		}

		/// <summary>
		/// Removes every dot, then tries each decimal placement and keeps the one nearest the set
		/// point. For "1.2.5" the digits 125 yield 12.5, 1.25 and 0.125; with a set point of 1.3
		/// the result is 1.25. On a tie the earlier, larger candidate wins. Text that is still not
		/// a number gives NaN.
		/// </summary>
		private double CorrectValue(string recognizedValue, double accurateValue)
		{
			string strvalue = recognizedValue.Replace(".", "");
			double doublevalue;
			if (!double.TryParse(strvalue, out doublevalue))
			{
				return double.NaN;
			}
			List<double> candidateValues = new List<double>();
			int length = strvalue.Length;
			for (int i = 1; i <= length; i++)
			{
				double value = doublevalue / Math.Pow(10, i);
				candidateValues.Add(value);
			}
			double minvalue = candidateValues[0];
			double delt = Math.Abs(candidateValues[0] - accurateValue);
			foreach (var item in candidateValues)
			{
				double temptdelt = Math.Abs(item - accurateValue);
				if (temptdelt < delt)
				{
					delt = temptdelt;
					minvalue = item;
				}
			}
			return minvalue;
		}

		/// <summary>
		/// Rewritten by the polling loop each cycle with the connection state, current quality,
		/// time spent on the read, and whether a reply arrived.
		/// </summary>
		private AIRCommStatus _Status = new AIRCommStatus(false, false, 0L);

		AIRCommStatus IAIRCommStatus.AIRStatus
		{
			get
			{
				return _Status;
			}
		}

		#region private

		/// <summary>
		/// Returns at once if already connected. Otherwise it sleeps and checks again every
		/// interval until waitTime seconds pass; the defaults give about 15 checks over 3 s. It
		/// blocks the calling thread, and with no instance yet it returns false after the wait.
		/// </summary>
		private bool IsOpened(int waitTime = 3, int interval = 200)
		{
			
			bool isopen = XmasCommInstance?.Connected ?? false;
			DateTime endTime = DateTime.Now + TimeSpan.FromSeconds(waitTime);
			while (!isopen && DateTime.Now <= endTime)
			{
				Thread.Sleep(interval);
				isopen = XmasCommInstance?.Connected ?? false;
			}
			return isopen;
		}

		#endregion

		#region ISolutionDevice members

		/// <summary>
		/// Serializes request and reply exchanges between the polling loop and the synchronous
		/// calls that take it. The valve, archive, tap and image-quality set calls do not take it.
		/// </summary>
		private object _lock = new object();
		private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("AIR");

		string ISolutionDevice.DeviceID
		{
			get
			{
				return "AIR";
			}
		}

		List<ISolutionDevice> ISolutionDevice.ISubDevices
		{
			get
			{
				return _ISubDevices;
			}
			set
			{
				_ISubDevices = value;
			}
		}

		ISolutionDevice ISolutionDevice.HostDevice
		{
			get
			{
				return _HostDevice;
			}
			set
			{
				_HostDevice = value;
			}
		}

		bool ISolutionDevice.IsExist()
		{
			lock (_lock) //* 为了逻辑上的正确性
			{
				return IsExist();
			}
		}

		protected virtual bool IsExist()
		{
			return XmasCommInstance.IsExist();
		}

		DeviceInfoBase ISolutionDevice.DeviceInfo
		{
			get
			{
				return _DeviceInfo;
			}

			set
			{
				_DeviceInfo = value;
			}
		}

		/// <summary>
		/// Always false, and the error list below is a new collection on each get.
		/// </summary>
		bool ISolutionDevice.HasError
		{
			get
			{
				return false;
			}
		}

		DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
		{
			get
			{
				DeviceErrorMessageCollection errorMsgs = new DeviceErrorMessageCollection(1);
				return errorMsgs;
			}
		}

		/// <summary>
		/// Needs an opened instance, and holds _lock so the request does not interleave with a
		/// poll.
		/// </summary>
		string ISolutionDevice.GetDeviceCode()
		{
			lock (_lock)
			{
				return _XmasCommInstance.GetSN();
			}
		}

		/// <summary>
		/// Returns the IDN model, or an empty string when the reply is wrong.
		/// </summary>
		string ISolutionDevice.GetDeviceType()
		{
			lock (_lock)
			{
				var data = _XmasCommInstance.GetIDN();
				if (data.IsCorrect) return data.Result.Model;
				return "";
			}
		}

		/// <summary>
		/// Returns the raw IDN version text. GetCurrentScpiVersion parses the same text into
		/// CurrentScpiVersion.
		/// </summary>
		string ISolutionDevice.GetDeviceVersion()
		{
			lock (_lock)
			{
				var data = _XmasCommInstance.GetIDN();
				if (data.IsCorrect) return data.Result.Version;
				return "";
			}
		}

		/// <summary>
		/// This and the next three members report success without any device traffic.
		/// </summary>
		bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
		{
			return true;
		}

		bool ISolutionDevice.LockKeyboard(bool isLock)
		{
			return true;
		}

		bool ISolutionDevice.LostTrouble()
		{
			return true;
		}

		bool ISolutionDevice.Reset()
		{
			return true;
		}

		event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
		{
			add
			{
				_OnInstrumentComm += value;
			}
			remove
			{
				_OnInstrumentComm -= value;
			}
		}

		/// <summary>
		/// The shortest pause, in milliseconds, the polling loop takes between reads, even when a
		/// poll runs past the refresh period.
		/// </summary>
		int _SyncReceiveInterval = 10;
		int ISolutionDevice.SyncReceiveInterval
		{
			get
			{
				return _SyncReceiveInterval;
			}
			set
			{
				_SyncReceiveInterval = value;
			}
		}
		/// <summary>
		/// Skipped while asynchronous receive is registered. Otherwise the polling thread is
		/// started if none exists.
		/// </summary>
		void ISolutionDevice.StartPostbackData()
		{
			lock (_lock)
			{
				if (((IDevice)this).IsASyncReceived)
				{
					//* 不需要同步接收数据
				}
				else
				{
					SyncRead();
				}
			}
		}

		/// <summary>
		/// Aborts the polling thread and clears the field, unless asynchronous receive is
		/// registered. Errors are logged rather than thrown.
		/// </summary>
		void ISolutionDevice.StopDataRecieve()
		{
			lock (_lock)
			{
				try
				{
					//  如果当前处于异步接收模式，则不运行　StopDataRecieve() 方法
                    if (((IDevice)this).IsASyncReceived)
                    {
                        //* 不需要同步接收数据
                    }
                    else
                    {
                        if (SyncDataUploadThread != null)
                        {
                            SyncDataUploadThread.Abort();
                            SyncDataUploadThread = null;
                        }
                    }
				}
				catch (Exception ex)
				{
					Cal2Logger.Instance.Exception(ex);
				}
			}
		}

		bool ISolutionDevice.IsVirtualed
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Custom is the only mode listed, and it is also the default.
		/// </summary>
		private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>()
		{
			CommunicationMode.Custom,
		};

		ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
		{
			get
			{
                return _commModes;
			}
		}

		CommunicationMode ISolutionDevice.DefaultCommMode
		{
			get
			{
				return CommunicationMode.Custom;
			}
		}

		/// <summary>
		/// Only Network mode builds socket settings, with 4 connect retries and a 3 s connect
		/// timeout. Other modes leave the existing settings in place. A malformed address or port
		/// makes Parse throw to the caller.
		/// </summary>
		void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
		{
			if (config.CommunicationMode == CommunicationMode.Network)
			{
				SocketCommSettings socketCommSettings = new SocketCommSettings(System.Net.IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 2500);
				socketCommSettings.MaxConnectRetryCount = 4;
				socketCommSettings.SocketConnectTimeout = TimeSpan.FromMilliseconds(3000);
				ISolutionDeviceInterface.CommSettings = socketCommSettings;
			}
		}

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        /// <summary>
        /// Only IInstrumentRecognizer is accepted as a type this device can act as.
        /// </summary>
        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            if (type == typeof(IInstrumentRecognizer)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice members

        /// <summary>
        /// The address is fixed at 1, and SetDeviceAddress ignores its input.
        /// </summary>
        private int _DeviceIndex = 1;

        public int DeviceAddress
        {
            get
            {
                return _DeviceIndex;
            }
        }

        bool IDevice.SupportDeviceAddress
        {
            get
            {
                return true;
            }
        }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get
            {
                return false;
            }
        }

        Selbera.Comm.Devices.BaseDevice IDevice.DeviceCommInstance
        {
            get
            {
                return _XmasCommInstance;
            }
        }

        private CommSettings _CommSettings;

        CommSettings IDevice.CommSettings
        {
            get
            {
                return _CommSettings;
            }
            set
            {
                _CommSettings = value;
            }
        }

        bool IDevice.Online
        {
            get
            {
                if (_XmasCommInstance == null) return false;
                return _XmasCommInstance.Connected;
            }
        }

        /// <summary>
        /// Reads and writes the flag on the instance directly, so it needs an opened instance.
        /// </summary>
        bool IDevice.Enabled
        {
            get
            {
                return _XmasCommInstance.Enabled;
            }
            set
            {
                _XmasCommInstance.Enabled = value;
            }
        }

        /// <summary>
        /// Throws when no settings were given. Any connected instance is closed, and a new
        /// AIRDevice with 2 retries replaces it. Each handler is removed before it is added, so
        /// each is subscribed once. After a successful connect the version must be read first,
        /// because the mobile flag and the feature gates used by the next two calls depend on it.
        /// Any exception flags a replay and returns false.
        /// </summary>
        bool IDevice.Open()
        {
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_XmasCommInstance != null && _XmasCommInstance.Connected) _XmasCommInstance.Close();
                _XmasCommInstance = new AIRDevice(ISolutionDeviceInterface.CommSettings) { RetryCount = 2 };
				_XmasCommInstance.OnTaskReceived -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnTaskReceived);
				_XmasCommInstance.OnTaskReceived += new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnTaskReceived);
			
				_XmasCommInstance.OnBarcodeReceived -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnBarcodeReceived);
				_XmasCommInstance.OnBarcodeReceived += new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnBarcodeReceived);
				
				_XmasCommInstance.OnDUTInfoReceived -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnDutInfoReceived);
				_XmasCommInstance.OnDUTInfoReceived += new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnDutInfoReceived);

                _XmasCommInstance.OnDUTInfoClear -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnDutInfoClear);
                _XmasCommInstance.OnDUTInfoClear += new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnDutInfoClear);

				_XmasCommInstance.OnSelectScalArcChanged -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnSelectScalArcChanged);
				_XmasCommInstance.OnSelectScalArcChanged += new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnSelectScalArcChanged);
                bool isOpen = _XmasCommInstance.Open(); 
                if(isOpen)
                {
                    GetCurrentScpiVersion();
					GetAndroidInfo();
					GetExternalDeviceType();
                }
                return isOpen;
            }
            catch (Exception ex)
            {
                lock (lockResetTestStatus)
                {
                    resetAppStatus = true;
                }
                Cal2Logger.Instance.Debug(ex.Message + Environment.NewLine + ex.StackTrace);
                return false;
            }

        }

        void IDevice.OnBeforeClose()
        {
        }

        /// <summary>
        /// Polling is stopped first, then the handlers are detached. Non-mobile terminals close
        /// their external device. The license timer is paused but kept, and finally the connection
        /// closes. The instance stays assigned, so Online reports its closed state.
        /// </summary>
        void IDevice.Close()
        {
            ISolutionDeviceInterface.StopDataRecieve();
            if (_XmasCommInstance != null)
            {
				_XmasCommInstance.OnBarcodeReceived -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnBarcodeReceived);
				_XmasCommInstance.OnTaskReceived -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnTaskReceived);
                _XmasCommInstance.OnDUTInfoReceived -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnDutInfoReceived);
                _XmasCommInstance.OnDUTInfoClear -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnDutInfoClear);
                _XmasCommInstance.OnSelectScalArcChanged -= new System.EventHandler<Selbera.Comm.Common.AsyncSCPIEventArgs>(this._XmasCommInstance_OnSelectScalArcChanged);
                if (!_isMobile)
                {
                    ((ISupportExternalDevices)this).CloseExternalDevice();
                }
                if (_CheckAuthorizationTimer != null)
                {
                    _CheckAuthorizationTimer.Change(Timeout.Infinite, Timeout.Infinite);
                }
                _XmasCommInstance.Close();
            }
        }

		private bool GetCurrentScpiVersion()
		{
			var data = _XmasCommInstance.GetIDN();
			if (data.IsCorrect)
			{
				bool getTerminalType = false;
				if (!string.IsNullOrEmpty(data.Result.Version))
				{
					string[] values = data.Result.Version.Split(' ');
					if (values.Length > 1)
					{
						CurrentScpiVersion = new Version(values[1].Replace(((ISolutionDevice)this).DeviceID, "").Trim());
						getTerminalType = true;
					}
				}
				if (getTerminalType && !string.IsNullOrEmpty(data.Result.Name))
				{
					_isMobile = false;
					_IsAutoAdapt = false;
					if (data.Result.Name.StartsWith("P24b"))
                    {
						_IsAutoAdapt = true;
					}
					if (IsSupportMobile)
					{
						if (data.Result.Name.Contains("mobile") || data.Result.Name.StartsWith("P24A"))
						{
							_isMobile = true;
							((IRequiresAuthorization)this).GetLicense();
							if (_CheckAuthorizationTimer == null)
							{
								_CheckAuthorizationTimer = new Timer(CheckAuthorization, null,TimeSpan.FromSeconds(1),TimeSpan.FromMinutes(30));
							}
						}
					}
				}
				return getTerminalType;
			}
			return false;
		}

		/// <summary>
		/// Read once and then kept while non-null. It is cleared when the firmware is older than
		/// 1.4.2.64.
		/// </summary>
		private void GetAndroidInfo()
		{
			if (IsSupportGetAndroidInfo)
			{
				if (AndroidInfo == null && IsOpened(1))
				{
					var data = _XmasCommInstance.GetAndroidInfo();
					if (data.IsCorrect)
					{
						AndroidInfo = data.Result;
					}
				}
			}
			else
			{
				AndroidInfo = null;
			}
		}

		bool IDevice.IsASyncReceived
		{
			get
			{
				return _IsASyncReceived;
			}
		}

		bool IDevice.IsHandlingAsyncMessage
		{
			get
			{
				return _IsHandlingAsyncMessage;
			}
		}

		/// <summary>
		/// Only sets the flag. A polling thread that is already running keeps running until
		/// StopDataRecieve is called.
		/// </summary>
		void IDevice.RegisterAsyncReceivedHandler()
		{
			_IsASyncReceived = true;
		}

		void IDevice.UnRegisiterAsyncReceivedHandler()
		{
			_IsASyncReceived = false;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposing closes the device and stops polling.
		/// </summary>
		void IDisposable.Dispose()
		{
			((IDevice)this).Close();
		}

		#endregion

		#region IAIRTaskEvent ,IAIRBarcodeEvent

		event EventHandler<AIRTaskEventArgs> IAIRTaskEvent.OnTaskReceived
		{
			add
			{
				_OnTaskReceived += value;
			}
			remove
			{
				_OnTaskReceived -= value;
			}
		}

		/// <summary>
		/// The payload text is parsed as an AIRTestStatus name or number, and Enum.Parse throws on
		/// unknown text. An empty payload means NoTestTask.
		/// </summary>
		private void _XmasCommInstance_OnTaskReceived(object sender, AsyncSCPIEventArgs e)
		{
			AIRTestStatus status = AIRTestStatus.NoTestTask;
			if (e.Data != null && !string.IsNullOrEmpty(e.Data.ToString()))
			{
				status = (AIRTestStatus)Enum.Parse(typeof(AIRTestStatus), e.Data.ToString());
			}
			if (_OnTaskReceived != null) _OnTaskReceived(sender, new AIRTaskEventArgs(status));
		}

		event EventHandler<AIRBarcodeEventArgs> IAIRBarcodeEvent.OnBarcodeReceived
		{
			add
			{
				_OnBarcodeReceived += value;
			}
			remove
			{
				_OnBarcodeReceived -= value;
			}
		}

		/// <summary>
		/// Barcodes are forwarded only when a payload is present.
		/// </summary>
		private void _XmasCommInstance_OnBarcodeReceived(object sender, AsyncSCPIEventArgs e)
		{
			if (e.Data != null) _OnBarcodeReceived?.Invoke(sender, new AIRBarcodeEventArgs(e.Data.ToString()));
		}
		#endregion

		VentValveType IPressureJunctionBoard.WorkVentValveType
		{
			get
			{
				return GetVentValveType();
			}
		}

		/// <summary>
		/// A confirmed open sets the state reported by ISupportExternalDevices.IsOpen. The call
		/// waits up to 3 s for a connection.
		/// </summary>
		bool IPressureJunctionBoard.OpenVentValve()
		{
			if (IsOpened(3))
			{
				var iResponse = _XmasCommInstance.OpenVentValve();
				if (iResponse?.IsCorrect == true)
				{
					_IsOPen = true;
					return true;
				}
			}

			return false;
		}

		bool IPressureJunctionBoard.CloseVentValve()
		{
			if (IsOpened(3))
			{
				var iResponse = _XmasCommInstance.CloseVentValve();
				if (iResponse?.IsCorrect == true)
				{
					_IsOPen = false;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Routes through the junction-board interface, so subclasses that override OpenVentValve
		/// are used.
		/// </summary>
		public virtual bool OpenVentValvePressureControllerVent(PressureControllerVentArgs e)
		{
			bool results = ((IPressureJunctionBoard)this.ISolutionDeviceInterface).OpenVentValve();
			return results;
		}

		/// <summary>
		/// Routes through the junction-board close, and on success also records the valve as
		/// closed.
		/// </summary>
		public virtual bool CloseVentValvePressureControllerVent(PressureControllerVentArgs e)
		{
			bool results = ((IPressureJunctionBoard)this.ISolutionDeviceInterface).CloseVentValve();
			if (results)
			{
				_IsOPen = false;
			}
			return results;
		}

		/// <summary>
		/// Reports an upward vent valve unless a subclass overrides it.
		/// </summary>
		protected virtual VentValveType GetVentValveType()
		{
			return VentValveType.Up;
		}

		/// <summary>
		/// Returns an empty string when the reply is wrong. It needs an opened instance.
		/// </summary>
		string IDeviceTag.GetDeviceTag()
		{
			lock (_lock)
			{
				var data = _XmasCommInstance.GetTag();
				if (data.IsCorrect)
				{
					return data.Result;
				}
				return "";
			}
		}

		private List<MeterType> _SupportTypes = null;

		List<MeterType> ISupportRecognizeType.SupportTypes
		{
			get
			{
				if(CurrentScpiVersion == null)
				{
					GetCurrentScpiVersion();
				}
				_SupportTypes = new List<MeterType>() { MeterType.PressureGauge, MeterType.PrecisionPressureGauge };
				if (IsSupportDigitalPressureGauge)
				{
					_SupportTypes.Add(MeterType.DigitalPressureGauge);
					_SupportTypes.Add(MeterType.DialDigitalPressureGauge);
					_SupportTypes.Add(MeterType.PressureController);
				}
				return _SupportTypes;
			}
		}

		/// <summary>
		/// The state the caller last asked for. The replay after reconnect reopens a pressure
		/// switch valve only when this is true, and closes the external device otherwise.
		/// </summary>
		bool _IsExternalDeviceOpen = false;

		/// <summary>
		/// Null until the first confirmed open or close of a valve.
		/// </summary>
		bool? _IsOPen = null;
		bool? ISupportExternalDevices.IsOpen
		{
			get
			{
				return _IsOPen;
			}
		}

		/// <summary>
		/// Set by GetExternalDeviceType on Open and on each replay. It stays Unkonw for mobile
		/// terminals.
		/// </summary>
		ExternalDeviceType _ExternalDeviceType = ExternalDeviceType.Unkonw;
		ExternalDeviceType ISupportExternalDevices.ExternalDeviceType
		{
			get
			{
				return _ExternalDeviceType;
			}
		}

		bool ISupportExternalDevices.OpenExternalDevice()
        {
			_IsExternalDeviceOpen = true;
			bool isOpen = false;
            if (IsOpened(1) && IsSupportGetExternalDeviceType)
            {
                switch (_ExternalDeviceType)
                {
                    case ExternalDeviceType.VentValve:
                        isOpen = XmasCommInstance.OpenVentValve().IsCorrect;
                        break;
                    case ExternalDeviceType.PressureSwitchValve:
                        isOpen = XmasCommInstance.OpenPressureSwitchValve().IsCorrect;
                        break;
                }
            }
            if (isOpen)
            {
                _IsOPen = true;
            }
            return isOpen;
        }

		bool ISupportExternalDevices.CloseExternalDevice()
        {
			_IsExternalDeviceOpen = false;

            if (!IsSupportGetExternalDeviceType)
            {
                return true;
            }
            bool isClose = false;
            if (IsOpened(1))
            {
                switch (_ExternalDeviceType)
                {
                    case ExternalDeviceType.VentValve:
                        isClose = XmasCommInstance.CloseVentValve().IsCorrect;
                        break;
                    case ExternalDeviceType.PressureSwitchValve:
                        isClose = XmasCommInstance.ClosePressureSwitchValve().IsCorrect;
                        break;
                    default:
                        isClose = true;
                        break;
                }
            }
            if (isClose)
            {
                _IsOPen = false;
            }
            return isClose;
        }

        /// <summary>
        /// The type is reset to Unkonw before asking. Mobile terminals return true without a query.
        /// The method returns false when the firmware is older or the reply is wrong.
        /// </summary>
        private bool GetExternalDeviceType()
        {
            _ExternalDeviceType = ExternalDeviceType.Unkonw;
			if (_isMobile)
			{
				return true;
			}
			if (IsSupportGetExternalDeviceType)
			{
				var data = _XmasCommInstance.GetExternalDevice();
				if (data.IsCorrect)
				{
					switch (data.Result)
					{
						case Selbera.Comm.Devices.AIR.Data.ExternalDeviceType.VentValve:
							_ExternalDeviceType = ExternalDeviceType.VentValve;
							break;
						case Selbera.Comm.Devices.AIR.Data.ExternalDeviceType.PressureSwitchValve:
							_ExternalDeviceType = ExternalDeviceType.PressureSwitchValve;
							break;
						case Selbera.Comm.Devices.AIR.Data.ExternalDeviceType.Tapper:
							_ExternalDeviceType = ExternalDeviceType.Tapper;
							break;
						default:
							_ExternalDeviceType = ExternalDeviceType.Unkonw;
							break;
					}
					return true;
				}
			}
			return false;
        }

        private bool _isMobile = false;
        /// <summary>
        /// Timer callback that rereads the IDN. On a mobile terminal this fetches the license
        /// again. It runs on a thread-pool thread without _lock.
        /// </summary>
        private void CheckAuthorization(object state)
        {
            GetCurrentScpiVersion();
        }

        Timer _CheckAuthorizationTimer = null;
        private LicenseInfo _License = null;
        bool IRequiresAuthorization.HasAuthorization
        {
            get
            {
                if (!IsSupportMobile || !_isMobile)
                {
                    return true;
                }
                return _License != null && _License.State == LicenseState.Normal;
            }
        }

        LicenseInfo IRequiresAuthorization.License
        {
            get
            {
                return _License;
            }
        }

        /// <summary>
        /// Leaves the license null when the device is offline or the reply is empty, and the
        /// polling loop asks again. A Normal state copies the details, and the expiration goes
        /// through DateTime.Parse. A missing license or an exception state becomes
        /// CommunicationsException; any other state becomes Abnormal.
        /// </summary>
        void IRequiresAuthorization.GetLicense()
        {
            LicenseInfo state = null;
            if (IsOpened(1))
            {
                var respone = this._XmasCommInstance.GetLicense();
                if (respone.IsCorrect && respone.Result != null)
                {
                    if (respone.Result.State == Selbera.Comm.Devices.AIR.Data.LicenseState.Normal)
                    {
                        state = new LicenseInfo()
                        {
                            Number = respone.Result.Detaile.Number,
                            Customer = respone.Result.Detaile.Customer,
                            Expiration = DateTime.Parse(respone.Result.Detaile.Expiration),
                            Count = respone.Result.Detaile.Count,
                            State = Cal2.Device.Base.InstrumentRecognizer.LicenseState.Normal
                        };
                    }
                    else
                    {
                        state = new LicenseInfo();
                        switch (respone.Result.State)
                        {
                            case Selbera.Comm.Devices.AIR.Data.LicenseState.Inexistence:
                            case Selbera.Comm.Devices.AIR.Data.LicenseState.Exception:
                                state.State = Cal2.Device.Base.InstrumentRecognizer.LicenseState.CommunicationsException;
                                break;
                            default:
                                state.State = Cal2.Device.Base.InstrumentRecognizer.LicenseState.Abnormal;
                                break;
                        }
                    }
                }
            }
            _License = state;
        }


		/// <summary>
		/// Set by GetCurrentScpiVersion from the terminal name and reported by IsAutoAdapt.
		/// </summary>
		bool _IsAutoAdapt = false;
        bool ISupportAdaptGaugeConnectors.IsAutoAdapt
        {
            get
            {
				return _IsAutoAdapt;
            }
        }

		GaugeConnectorsType _ConnectorsType = GaugeConnectorsType.Unknow;
        GaugeConnectorsType ISupportAdaptGaugeConnectors.ConnectorsType
        {
            get
            {
				return _ConnectorsType;
            }
        }

        /// <summary>
        /// Stores the type even when sending fails. Only the axial and radial types send a command;
        /// any other value returns false. It needs an opened instance.
        /// </summary>
        bool ISupportAdaptGaugeConnectors.SetConnectorsType(GaugeConnectorsType connectorType)
        {
			_ConnectorsType = connectorType;
			Selbera.Comm.Devices.iResponse response = null;
			if (connectorType == GaugeConnectorsType.Axial)
            {
				response = _XmasCommInstance.SetMgmdAxial();
            }
			else if (connectorType == GaugeConnectorsType.Radial)
            {
				response = _XmasCommInstance.SetMgmdRadial();
            }

			return response != null && response.IsCorrect;
        }

        bool ISupportDutTargetingProcess.IsSupportDutTargetingProcess
        {
            get
            {
				if (CurrentScpiVersion == null)
				{
					GetCurrentScpiVersion();
				}
				return IsSupportDUTTargeting;
			}
        }

        #region private
        /// <summary>
        /// ScaleMultiplier becomes UnitMultiplier, which the dial parsers read. Cycles and points
        /// are copied only when set-point info exists. Null input gives null.
        /// </summary>
        private MeterInfo BuildMeterInfo(AutoReaderDutInfo autoReaderDutInfo)
		{
			if (autoReaderDutInfo != null)
			{
				MeterInfo meterInfo = new MeterInfo
				{
					Type = ConvertMeterType(autoReaderDutInfo.Type),
					UUTID = autoReaderDutInfo.UUTID,
					SN = autoReaderDutInfo.Sn,
					SignalType = autoReaderDutInfo.SignalType,
					Lrv = autoReaderDutInfo.Lrv,
					Urv = autoReaderDutInfo.Urv,
					Unit = autoReaderDutInfo.Unit,
					Resolution = autoReaderDutInfo.Resolution,
					IsShotpin = autoReaderDutInfo.IsShotpin,
					SampleNo = autoReaderDutInfo.SampleNo,
					ConsignationNo = autoReaderDutInfo.ConsignationNo,
					ReserveNoOne = autoReaderDutInfo.ReserveNoOne,
					ReserveNoTwo = autoReaderDutInfo.ReserveNoTwo,
					Name = autoReaderDutInfo.Name,
					Customer = autoReaderDutInfo.Customer,
					Model=autoReaderDutInfo.Model,
					Manufacturer = autoReaderDutInfo.Manufacturer,
					Usage = ConvertUsageType(autoReaderDutInfo.Usage),
					Accuracy = autoReaderDutInfo.Accuracy,
					AccuracyType = ConvertAccuryType(autoReaderDutInfo.AccuracyType),
					UnitMultiplier = autoReaderDutInfo.ScaleMultiplier
				};
				if (autoReaderDutInfo.SetPointInfo != null)
				{
					meterInfo.Cycles = autoReaderDutInfo.SetPointInfo.Cycles;
					meterInfo.Points = autoReaderDutInfo.SetPointInfo.Points;
				}
				return meterInfo;
			}
			return null;
		}

		/// <summary>
		/// Types without a device counterpart are sent as None.
		/// </summary>
		private Selbera.Comm.Devices.AIR.Data.MeterType ConvertMeterType(MeterType meterType)
		{
			switch (meterType)
			{
				case MeterType.PressureGauge:
					return Selbera.Comm.Devices.AIR.Data.MeterType.PressureGauge;
				case MeterType.DigitalPressureGauge:
					return Selbera.Comm.Devices.AIR.Data.MeterType.DigitalPressureGauge;
				case MeterType.PrecisionPressureGauge:
					return Selbera.Comm.Devices.AIR.Data.MeterType.PrecisionPressureGauge;
				case MeterType.DialDigitalPressureGauge:
					return Selbera.Comm.Devices.AIR.Data.MeterType.DialDigitalPressureGauge;
				case MeterType.PressureController:
					return Selbera.Comm.Devices.AIR.Data.MeterType.PressureController;
				default:
					return Selbera.Comm.Devices.AIR.Data.MeterType.None;
			}
		}

		private Selbera.Comm.Devices.AIR.Data.UsageType ConvertUsageType(UsageType usage)
		{
			switch (usage)
			{
				case UsageType.Verification:
					return Selbera.Comm.Devices.AIR.Data.UsageType.Verification;
				case UsageType.Calibration:
					return Selbera.Comm.Devices.AIR.Data.UsageType.Calibration;
				case UsageType.Unknow:
					return Selbera.Comm.Devices.AIR.Data.UsageType.Unknow;
				default:
					return Selbera.Comm.Devices.AIR.Data.UsageType.None;
			}
		}

		/// <summary>
		/// Anything other than VerificationLevel or FullSpan, including Unknow, is sent as
		/// VerificationLevel. The reverse mapping turns unmatched values into Unknow, so Unknow
		/// does not survive a round trip.
		/// </summary>
		private Selbera.Comm.Devices.AIR.Data.AccuracyType ConvertAccuryType(AccuracyType accuracyType)
		{
			if (accuracyType == AccuracyType.VerificationLevel)
			{
				return Selbera.Comm.Devices.AIR.Data.AccuracyType.VerificationLevel;
			}
			else if (accuracyType == AccuracyType.FullSpan)
			{
				return Selbera.Comm.Devices.AIR.Data.AccuracyType.FullSpan;
			}
			return Selbera.Comm.Devices.AIR.Data.AccuracyType.VerificationLevel;
		}


		/// <summary>
		/// Builds the reverse of BuildMeterInfo for device-pushed DUT data. Set-point info is
		/// created only when the device sends points; the cycles come along with them.
		/// </summary>
		private AutoReaderDutInfo BuildAutoReaderDutInfo(MeterInfo meterInfo)
		{
			if (meterInfo != null)
			{
				AutoReaderDutInfo autoReaderDutInfo = new AutoReaderDutInfo
				{
					Type = ConvertMeterType(meterInfo.Type),
					UUTID = meterInfo.UUTID,
					Sn = meterInfo.SN,
					SignalType = meterInfo.SignalType,
					Lrv = meterInfo.Lrv,
					Urv = meterInfo.Urv,
					Unit = meterInfo.Unit,
					Resolution = meterInfo.Resolution,
					IsShotpin = meterInfo.IsShotpin,
					SampleNo = meterInfo.SampleNo,
					ConsignationNo = meterInfo.ConsignationNo,
					ReserveNoOne = meterInfo.ReserveNoOne,
					ReserveNoTwo = meterInfo.ReserveNoTwo,
					Name = meterInfo.Name,
					Customer = meterInfo.Customer,
					Model = meterInfo.Model,
					Manufacturer = meterInfo.Manufacturer,
					Usage = ConvertUsageType(meterInfo.Usage),
					Accuracy = meterInfo.Accuracy,
					AccuracyType = ConvertAccuryType(meterInfo.AccuracyType)
				};
				if (meterInfo.Points != null)
				{
					autoReaderDutInfo.SetPointInfo = new SetPointInfo()
					{
						Cycles = meterInfo.Cycles,
						Points = meterInfo.Points
					};
				}
				return autoReaderDutInfo;
			}
			return null;
		}

		/// <summary>
		/// Every gauge type that the forward mapping sends maps back; the rest become Unknow.
		/// </summary>
		private MeterType ConvertMeterType(Selbera.Comm.Devices.AIR.Data.MeterType meterType)
		{
			switch (meterType)
			{
				case Selbera.Comm.Devices.AIR.Data.MeterType.PressureGauge:
					return MeterType.PressureGauge;
				case Selbera.Comm.Devices.AIR.Data.MeterType.DigitalPressureGauge:
					return MeterType.DigitalPressureGauge;
				case Selbera.Comm.Devices.AIR.Data.MeterType.PrecisionPressureGauge:
					return MeterType.PrecisionPressureGauge;
				case Selbera.Comm.Devices.AIR.Data.MeterType.DialDigitalPressureGauge:
					return MeterType.DialDigitalPressureGauge;
				case Selbera.Comm.Devices.AIR.Data.MeterType.PressureController:
					return MeterType.PressureController;
				default:
					return MeterType.Unknow;
			}
		}

		/// <summary>
		/// Unmatched device usage values become None.
		/// </summary>
		private UsageType ConvertUsageType(Selbera.Comm.Devices.AIR.Data.UsageType usage)
		{
			switch (usage)
            {
				case Selbera.Comm.Devices.AIR.Data.UsageType.Verification:
					return UsageType.Verification;
				case Selbera.Comm.Devices.AIR.Data.UsageType.Calibration:
					return UsageType.Calibration;
				case Selbera.Comm.Devices.AIR.Data.UsageType.Unknow:
					return UsageType.Unknow;
				default:
					return UsageType.None;
			}
		}

		private AccuracyType ConvertAccuryType(Selbera.Comm.Devices.AIR.Data.AccuracyType accuracyType)
		{
			if (accuracyType == Selbera.Comm.Devices.AIR.Data.AccuracyType.VerificationLevel)
			{
				return AccuracyType.VerificationLevel;
			}
			else if (accuracyType == Selbera.Comm.Devices.AIR.Data.AccuracyType.FullSpan)
			{
				return AccuracyType.FullSpan;
			}
			return AccuracyType.Unknow;
		}

		/// <summary>
		/// Wraps the text fields in ValueWithRegion with no regions, because MeterInfo carries
		/// none. Model is copied as plain data.
		/// </summary>
		private RecognizedDutInfo BuildRecognizedDutInfo(MeterInfo meterInfo)
		{
			if (meterInfo != null)
			{
				RecognizedDutInfo recognizedDutInfo = new RecognizedDutInfo()
				{

					Sn = new ValueWithRegion()
					{
						Value = meterInfo.SN
					},
					Lrv = meterInfo.Lrv,
					Urv = meterInfo.Urv,
					Unit = new ValueWithRegion()
					{
						Value = meterInfo.Unit
					},
					Resolution = meterInfo.Resolution,
					Accuracy = new ValueWithRegion
					{
						Value = meterInfo.Accuracy
					},
					IsShotpin = meterInfo.IsShotpin,
					Name = new ValueWithRegion
					{
						Value = meterInfo.Name
					},
					Model = meterInfo.Model,
					Manufacturer = new ValueWithRegion
					{
						Value = meterInfo.Manufacturer
					}
				};

				return recognizedDutInfo;
			}
			return null;
		}

		/// <summary>
		/// A ValueWithRegion is created for each area the device returned. Its text is set only
		/// when non-empty and its region only when bounds exist. Numeric fields that do not parse
		/// keep their defaults, and the stop-pin flag is copied as is.
		/// </summary>
		private RecognizedDutInfo BuildRecognizedDutInfo(GageMetaData gageMetadata)
		{
			if (gageMetadata != null) 
			{
				RecognizedDutInfo recognizedDutInfo = new RecognizedDutInfo();
				if(gageMetadata.SerialNumberArea != null)
                {
					recognizedDutInfo.Sn = new ValueWithRegion();
					if (!string.IsNullOrEmpty(gageMetadata.SerialNumberArea.Value))
					{
						recognizedDutInfo.Sn = new ValueWithRegion()
						{
							Value = gageMetadata.SerialNumberArea.Value
						};
					}
					if (gageMetadata.SerialNumberArea.Bounds != null)
                    {
						recognizedDutInfo.Sn.Region = new ValueRegion()
						{
							Left = gageMetadata.SerialNumberArea.Bounds.Left,
							Top = gageMetadata.SerialNumberArea.Bounds.Top,
							Right = gageMetadata.SerialNumberArea.Bounds.Right,
							Bottom = gageMetadata.SerialNumberArea.Bounds.Bottom
						};
                    }
				}
				double lrv;
				if (Cal2.Util.DataConverter.ICStringToDouble(gageMetadata.Lower, out lrv))
				{
					recognizedDutInfo.Lrv = lrv;
				}
				double urv;
				if (Cal2.Util.DataConverter.ICStringToDouble(gageMetadata.Higher, out urv))
				{
					recognizedDutInfo.Urv = urv;
				}
				if (gageMetadata.UnitNameArea != null)
                {
					recognizedDutInfo.Unit = new ValueWithRegion();
					if (!string.IsNullOrEmpty(gageMetadata.UnitNameArea.Value))
					{
						recognizedDutInfo.Unit.Value = gageMetadata.UnitNameArea.Value;
					}
					if (gageMetadata.UnitNameArea.Bounds != null)
					{
						recognizedDutInfo.Unit.Region = new ValueRegion()
						{
							Left = gageMetadata.UnitNameArea.Bounds.Left,
							Top = gageMetadata.UnitNameArea.Bounds.Top,
							Right = gageMetadata.UnitNameArea.Bounds.Right,
							Bottom = gageMetadata.UnitNameArea.Bounds.Bottom
						};
					}
				}
				double resolution;
				if (Cal2.Util.DataConverter.ICStringToDouble(gageMetadata.Division, out resolution))
				{
					recognizedDutInfo.Resolution = resolution;
				}
				if (gageMetadata.AccuracyArea != null)
                {
					recognizedDutInfo.Accuracy = new ValueWithRegion();
					if (!string.IsNullOrEmpty(gageMetadata.AccuracyArea.Value))
					{
						recognizedDutInfo.Accuracy.Value = gageMetadata.AccuracyArea.Value;
					}
					if (gageMetadata.AccuracyArea.Bounds != null)
					{
						recognizedDutInfo.Accuracy.Region = new ValueRegion()
						{
							Left = gageMetadata.AccuracyArea.Bounds.Left,
							Top = gageMetadata.AccuracyArea.Bounds.Top,
							Right = gageMetadata.AccuracyArea.Bounds.Right,
							Bottom = gageMetadata.AccuracyArea.Bounds.Bottom
						};
					}
				}
				recognizedDutInfo.IsShotpin = gageMetadata.HasStopPin;
				if (gageMetadata.NameArea != null)
				{
					recognizedDutInfo.Name = new ValueWithRegion();
					if (!string.IsNullOrEmpty(gageMetadata.NameArea.Value))
					{
						recognizedDutInfo.Name.Value = gageMetadata.NameArea.Value;
					}
					if (gageMetadata.NameArea.Bounds != null)
					{
						recognizedDutInfo.Name.Region = new ValueRegion()
						{
							Left = gageMetadata.NameArea.Bounds.Left,
							Top = gageMetadata.NameArea.Bounds.Top,
							Right = gageMetadata.NameArea.Bounds.Right,
							Bottom = gageMetadata.NameArea.Bounds.Bottom
						};
					}
				}
				if (gageMetadata.ManufacturerArea != null)
				{
					recognizedDutInfo.Manufacturer = new ValueWithRegion();
					if (!string.IsNullOrEmpty(gageMetadata.ManufacturerArea.Value))
					{
						recognizedDutInfo.Manufacturer.Value = gageMetadata.ManufacturerArea.Value;
					}
					if (gageMetadata.ManufacturerArea.Bounds != null)
					{
						recognizedDutInfo.Manufacturer.Region = new ValueRegion()
						{
							Left = gageMetadata.ManufacturerArea.Bounds.Left,
							Top = gageMetadata.ManufacturerArea.Bounds.Top,
							Right = gageMetadata.ManufacturerArea.Bounds.Right,
							Bottom = gageMetadata.ManufacturerArea.Bounds.Bottom
						};
					}
				}
				return recognizedDutInfo;
			}
			return null;
		}


		/// <summary>
		/// Runs until the thread is aborted. Each cycle sleeps, checks the connection and license,
		/// reads one result unless a scan has paused it, adjusts quality, publishes the result, and
		/// replays device state when a replay is pending.
		/// </summary>
		private void UpdateRecognizeResultEntrance()
		{
			// Chosen once here and again after each replay, because the firmware version can
			// change while the thread runs.
			var updateMenthod = GetUpdateMenthod();
			long nullDataCount = 0;
			ImageQuality = MaxImageQuality;
			((IIntelligentReader)this).SetImageQuality(ImageQuality);
			// The threshold is fixed from the refresh rate at start, so changing the rate later
			// does not move it.
			networkQuality = new DataCollector(fixedRefreshRate * 0.8, 30, TimeSpan.FromSeconds(3), true);
            Stopwatch stopwatch = new Stopwatch();
            while (true)
            {
				int sleepTimeSpan = this._SyncReceiveInterval;
				// Sleeps for whatever remains of the refresh period after the last read, but at
				// least the receive interval. With a 200 ms period, a 150 ms read leaves 50 ms; a
				// 195 ms read gives 5, which is raised to 10. The first cycle sleeps the full 200.
				int nextSleepTimeSpan = fixedRefreshRate - (int)stopwatch.Elapsed.TotalMilliseconds;
				if (nextSleepTimeSpan > _SyncReceiveInterval)
				{
					sleepTimeSpan = nextSleepTimeSpan;
				}
				Thread.Sleep(sleepTimeSpan);
				stopwatch.Restart();
				try
                {
                    // Reparses the version before other work whenever a replay is pending.
                    if (XmasCommInstance.Connected && resetAppStatus)
					{
						GetCurrentScpiVersion();
					}
					_Status.IsOpen = XmasCommInstance.Connected;
					_Status.ImageQuality = ImageQuality;
					if (_Status.IsOpen)
					{
						if (_isMobile && _License == null)
						{
							((IRequiresAuthorization)this).GetLicense();
						}
						// An unauthorized mobile terminal skips reading but still reports a reply,
						// so the status shows the device as responsive.
						if (!((IRequiresAuthorization)this).HasAuthorization)
						{
							_Status.ImageElapsedTime = stopwatch.ElapsedMilliseconds;
							_Status.HasResponse = true;
							continue;
						}
					}
					RecognizeResult recognizeResult = null;
					bool isPaused;
					// The pause check and the read happen under one lock, so a scan cannot begin
					// in the middle of a poll request.
					lock (_lock)
					{
						isPaused = Thread.VolatileRead(ref _recognizingDutInfoPauseCount) > 0;
						if (!isPaused)
						{
							recognizeResult = updateMenthod(readingMode, null) ?? new RecognizeResult();
						}
					}
					if (isPaused)
					{
						Thread.Sleep(20);
						continue;
					}
					
					// The stopwatch was restarted after the sleep, so this covers only the read.
					stopwatch.Stop();
                    _Status.ImageElapsedTime = stopwatch.ElapsedMilliseconds;

					if (((IIntelligentReader)this).IsAutoChangeImageQuality && !isFixedRefreshRateAndQuality)
					{
						networkQuality.Add(stopwatch.ElapsedMilliseconds);
						AutoChangeImageQuality();
					}
                    _Status.HasResponse = recognizeResult.HasResponse;
                    // A connected mobile terminal publishes even without a reply, so its cached
                    // image and result are refreshed or cleared.
                    if (_Status.HasResponse || (_Status.IsOpen && _isMobile))
                    {
                        // Images coming back after none mean the device restarted its stream, so a
                        // replay is flagged.
                        if (imageData == null && recognizeResult.ImageData != null)
                        {
                            lock (lockResetTestStatus)
                            {
                                resetAppStatus = true;
                            }
                        }
                        imageData = recognizeResult.ImageData;
                        this.recognizeResult = recognizeResult;
                        this.dutInfo = recognizeResult.DutInfo;

						if(recognizeResult.DUTRegion != null)
						{
							this._RecognizeDUTRegion = recognizeResult.DUTRegion;
						}
						else
						{
							this._RecognizeDUTRegion = null;
						}

						if (recognizeResult.Areas != null)
						{
							this._RecognizeAreas = new ReadOnlyCollection<RecognizeAreaInfo>(recognizeResult.Areas);
						}
						else
						{
							this._RecognizeAreas = null;
						}

						if (recognizeResult.ScalArcs != null)
						{
							this._RecognizeScalArcs = new ReadOnlyCollection<RecognizeScalArc>(recognizeResult.ScalArcs);
						}
						else
						{
							this._RecognizeScalArcs = null;
						}
						nullDataCount = 0;
                        // Replays the state in this order: version, test status, read method,
                        // meter type, Android info, external device, meter info, image quality.
                        // The flag stays set, and the replay runs again next cycle, if the
                        // version, test status, meter type, external device or quality step fails.
                        // The result of sending meter info is not checked.
                        if (resetAppStatus)
                        {
                            bool getIdn = GetCurrentScpiVersion();

                            var iTestStatusResponse = _XmasCommInstance.SetTestStatus(currentStatus);
                            updateMenthod = GetUpdateMenthod();

                            bool setMeterTypeResult = ((IIntelligentReader)this).SetRecognizeMeterType(currentMeterType);
							GetAndroidInfo();

							bool getExternalResult = false;
							bool setexternalResult = false;
                            if (!_isMobile)
                            {
								getExternalResult = GetExternalDeviceType();
                                setexternalResult = false;
                                if (_ExternalDeviceType == ExternalDeviceType.PressureSwitchValve && _IsExternalDeviceOpen)
                                {
                                    setexternalResult = ((ISupportExternalDevices)this).OpenExternalDevice();
                                }
                                else
                                {
                                    setexternalResult = ((ISupportExternalDevices)this).CloseExternalDevice();
                                }
                            }
                            else
                            {
                                getExternalResult = true;
                                setexternalResult = true;
                            }
							
                            if (meterInfo != null)
                            {
                                _XmasCommInstance.SetMeterInfo(meterInfo);
                            }
                            else
                            {
                                _XmasCommInstance.ClearMeterInfo();
                            }
                            bool resetImageQuality = ((IIntelligentReader)this).SetImageQuality(ImageQuality);
                            lock (lockResetTestStatus)
                            {
                                resetAppStatus = iTestStatusResponse.IsCorrect == false ||
                                    getIdn == false
                                    || setMeterTypeResult == false
                                    || setexternalResult == false
                                    || resetImageQuality == false;
                            }
                        }

                    }
                    else
                    {
                        // A replay is flagged on every empty reply. The last value is kept for
                        // three empty replies in a row; the fourth clears the cached result and
                        // image and starts the count again. A further 50 ms pause follows.
                        lock (lockResetTestStatus)
                        {
                            resetAppStatus = true;
                        }
						nullDataCount++;
                        if (nullDataCount > 3)
                        {
                            this.recognizeResult = new RecognizeResult();
                            imageData = null;
                            nullDataCount = 0;
                        }
						Thread.Sleep(50);
					}
                    Cal2Logger.Instance.Debug(DateTime.Now.ToString("HH:mm:ss.fff") + " =  " + this.recognizeResult?.Value.ToString());
                }
                catch (Exception ex)
                {
                    // On an exception the image is dropped and the mobile flag cleared, and a
                    // replay is flagged, so the next version read rediscovers the terminal. The
                    // loop then backs off for 200 ms.
                    recognizeResult = new RecognizeResult();
                    imageData = null;
                    nullDataCount = 0;
                    _Status.IsOpen = XmasCommInstance.Connected;
                    _Status.ImageElapsedTime = stopwatch.ElapsedMilliseconds;
                    _Status.HasResponse = false;
                    _isMobile = false;
                    lock (lockResetTestStatus)
                    {
                        resetAppStatus = true;
                    }
					Thread.Sleep(200);
					Cal2Logger.Instance.Debug(ex.Message + Environment.NewLine + ex.StackTrace);
                }
				finally
                {
                    // Also runs for the continue paths, so the stopwatch is stopped before the
                    // next sleep computes the remaining time.
                    stopwatch.Stop();
                }
            }
        }
        #endregion
    }
}
