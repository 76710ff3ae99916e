/*
 * Reads and writes a PGC device's AD, RS, LC and TC settings over the command channel inherited
 * from PGCBase. Each primitive sends one command through Execute and checks the reply with
 * AnalyseResult. On failure it repeats up to RetryCount more times, pausing RetryTimeSpan between
 * tries, and it adds every raw iResult to a list that the returned iResponse carries. The resume
 * methods build on these primitives in a fixed order: a safe start, the write, a save cycle (stop
 * with save, start, stop), and a read-back compared against the input.
 * ResumeAllPressureCalData_AD_RS_LC_TC runs the four resumes in AD, RS, LC, TC order and then sets
 * the pressure work mode to IC, while GetAllPressureCalData_AD_RS_LC_TC reads everything back. In
 * the composite methods, a Fault0000 from any step is returned at once without retrying.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.PGC;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using UnitIDConverter = Selbera.Comm.Data.DPGW.UnitIDConverter;

namespace Selbera.Comm.Devices
{
	/// <summary>
	/// The class declares no fields of its own, so all state lives in PGCBase, including
	/// RetryCount, RetryTimeSpan and the connection used by Execute. Every method blocks the
	/// calling thread with Thread.Sleep, both between retries and for fixed settling pauses, and
	/// nested retries can make one public call last many seconds.
	/// </summary>
	[Serializable]
	public class PGCTradCalBase
		: PGCBase,
		  IPressureCalDataResumable_AD_RS_LC_TC
	{
		/// <summary>
		/// Each constructor only passes its connection arguments to the matching PGCBase
		/// constructor. These can be an IP endpoint with or without the connection-oriented flag,
		/// serial port settings, a CommSettings object, or an existing ICommClient.
		/// </summary>
		public PGCTradCalBase(IPAddress ipAddress, int port, bool isConnectionOriented)
			: base(ipAddress, port, isConnectionOriented)
		{
		}


		public PGCTradCalBase(IPAddress ipAddress, int port)
			: base(ipAddress, port)
		{
		}


		public PGCTradCalBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
			: base(serialPortName, baudrate, databits, stopBits, parity)
		{
		}


		public PGCTradCalBase(string serialPortName)
			: base(serialPortName)
		{
		}


		public PGCTradCalBase(CommSettings settings)
			: base(settings)
		{
		}


		public PGCTradCalBase(ICommClient commInstance)
			: base(commInstance)
		{
		}


		#region -- IResumable<AllAdData> --


		/// <summary>
		/// Writes the AD sampling count and supply mode, saves them, and reads them back until they
		/// match. ADTimes.unknown or a NaN Input is refused with Fault4000 before any command is
		/// sent. Each attempt runs AD_SafeStart, AD_SetAD, AD_SafeStopAndSave and AD_GetAD in
		/// order. A read-back mismatch sets Fault5000 and repeats the whole attempt, so with
		/// RetryCount 2 the four-step sequence can run three times.
		/// </summary>
		public iResponse AD_ResumeAD(ADData data)
		{
			// Collects the raw iResults of every nested call in order, so the response carries the
			// full exchange log on success and on failure alike.
			var list = new List<iResult>();
			iErrorCode errorCode = new iErrorCode();


			// パラメータチェック
			if (data.Times == ADTimes.unknown)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			if (double.IsNaN(data.Input))
				return new iResponse(list, 
					iErrorCode.Fault4000);

			// 比較用変数
			var sensorPowerSupplyMode = SensorPowerSupplyMode.VOLTAGE_10V;
			// The supply mode comes from the requested Input. An Input of 5.0 selects VOLTAGE_5V,
			// while 6.0 or 12.0 keep VOLTAGE_10V. The comparison after the read-back uses the same
			// 6.0 boundary.
			if (data.Input < 6.0)
				sensorPowerSupplyMode = SensorPowerSupplyMode.VOLTAGE_5V;


			// count counts failed attempts, and the loop stops once it exceeds RetryCount. That
			// gives RetryCount + 1 attempts in total: RetryCount 3 means four attempts with three
			// RetryTimeSpan pauses between them.
			int count = 0;
			while (true)
			{
				// isBreak stays true while every step of this attempt succeeds. After the first
				// failed step, the later steps are skipped and control falls through to the retry
				// check.
				bool isBreak = true;

				// AD初期化        
				var adSafeStartRes = this.AD_SafeStart();
				list.AddRange(adSafeStartRes.Content);
				if (!adSafeStartRes.IsCorrect)
				{
					// A Fault0000 from this step ends the method at once with no further attempts.
					// Any other code is kept as the current error and the whole attempt is retried
					// from AD_SafeStart.
					if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adSafeStartRes.ErrorCode);

					errorCode = adSafeStartRes.ErrorCode;
					isBreak = false;
				}

				// 取得回数とセンサー種類設定
				if (isBreak)
				{
					// AD_SetAD has its own retry loop, so retries nest: each outer attempt may
					// send the set command up to RetryCount + 1 times before this method sees a
					// failure.
					adSafeStartRes = this.AD_SetAD(data.Times, sensorPowerSupplyMode);
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				// AD停止        
				if (isBreak)
				{
					// Saves the new setting on the device through a stop with save, a restart and
					// a plain stop, before the value is read back.
					adSafeStartRes = this.AD_SafeStopAndSave();
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				// 設定確認
				var adDataComp = new ADData();
				// adDataComp stays a fresh ADData unless AD_GetAD succeeds. The comparison below
				// runs only when isBreak is still true, so that placeholder is never compared.
				if (isBreak)
				{
					var getADRes = this.AD_GetAD();
					list.AddRange(getADRes.Content);
					if (!getADRes.IsCorrect)
					{
						if (getADRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								getADRes.ErrorCode);

						errorCode = getADRes.ErrorCode;
						isBreak = false;
					}
					else
					{
						adDataComp = getADRes.Result;
					}
				}

				if (isBreak)
				{
					// The device reports an Input value rather than the mode, so that Input is
					// classed by the same 6.0 boundary. Example: a requested Input of 5.0 (5V
					// mode) passes if the device reports 4.9. It fails with Fault5000 if the
					// device reports 7.0, or if the reported Times differs from data.Times.
					if (adDataComp.Times != data.Times
					    || (!(adDataComp.Input < 6.0 && sensorPowerSupplyMode == SensorPowerSupplyMode.VOLTAGE_5V)
					        && !(adDataComp.Input >= 6.0 && sensorPowerSupplyMode == SensorPowerSupplyMode.VOLTAGE_10V)))
					{
						isBreak = false;
						errorCode = iErrorCode.Fault5000;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					// Success is returned only after the one-second pause above, so callers
					// continue once the device has had that time.
					return new iResponse(list);
				}

				count++;
				if (count > RetryCount)
					break;

				Thread.Sleep(RetryTimeSpan);
			}

			// Reached only after RetryCount + 1 failed attempts. It returns the error of the last
			// failing step, or Fault5000 if the last attempt failed at the comparison.
			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Follows the same attempt shape as AD_ResumeAD for a RangeSettingData: safe start, write,
		/// save cycle, read-back compare. An empty rsData is refused with Fault4000 before any
		/// traffic.
		/// </summary>
		public iResponse RS_ResumeRangeSettingData(RangeSettingData rsData)
		{
			var list = new List<iResult>();
			iErrorCode errorCode = new iErrorCode();


			// パラメータチェック
			if (rsData.IsEmpty())
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				bool isBreak = true;

				// RS初期化        
				var adSafeStartRes = this.RS_SafeStart();
				// RS_SafeStart has already stopped all four groups and started RS, so the write
				// below goes to an RS group that has just been started.
				list.AddRange(adSafeStartRes.Content);
				if (!adSafeStartRes.IsCorrect)
				{
					if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adSafeStartRes.ErrorCode);

					errorCode = adSafeStartRes.ErrorCode;
					isBreak = false;
				}

				if (isBreak)
				{
					adSafeStartRes = this.RS_SetRangeSettingData(rsData);
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					// Persists the written ranges through stop with save, start and stop, then
					// waits one second inside RS_SafeStopAndSave before the read-back.
					adSafeStartRes = this.RS_SafeStopAndSave();
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				// 設定確認
				RangeSettingData rsDataCompare = RangeSettingData.Empty;
				if (isBreak)
				{
					// The read-back parses five fields and always builds the voltage range with
					// VoltageUnit.V, so a written range with another voltage unit would never
					// compare equal.
					var getADRes = this.RS_GetRangeSettingData();
					list.AddRange(getADRes.Content);
					if (!getADRes.IsCorrect)
					{
						if (getADRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								getADRes.ErrorCode);

						errorCode = getADRes.ErrorCode;
						isBreak = false;
					}
					else
					{
						rsDataCompare = getADRes.Result;
					}
				}

				if (isBreak)
				{
					// The check uses RangeSettingData's != between the written value and the
					// parsed one. Any difference sets Fault5000 and starts a new attempt.
					if (rsDataCompare != rsData)
					{
						isBreak = false;
						errorCode = iErrorCode.Fault5000;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				count++;
				if (count > RetryCount)
					break;

				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);

		}


		/// <summary>
		/// Writes a list of LinearCorrectionData entries and verifies them by reading the whole
		/// table back. A null or empty list gets Fault4000 without contacting the device.
		/// </summary>
		public iResponse LC_ResumeLinearCorrectionData(List<LinearCorrectionData> lcDataList)
		{
			var list = new List<iResult>();
			iErrorCode errorCode = new iErrorCode();


			// パラメータチェック
			if (lcDataList == null || lcDataList.Count == 0)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				bool isBreak = true;

				// LC初期化        
				var adSafeStartRes = this.LC_SafeStart();
				list.AddRange(adSafeStartRes.Content);
				if (!adSafeStartRes.IsCorrect)
				{
					if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adSafeStartRes.ErrorCode);

					errorCode = adSafeStartRes.ErrorCode;
					isBreak = false;
				}

				if (isBreak)
				{
					// LC_SetAllData writes the entry count first, then each entry in the order the
					// list holds at that moment, pacing each command with 300 ms pauses.
					adSafeStartRes = this.LC_SetAllData(lcDataList);
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					adSafeStartRes = this.LC_SafeStopAndSave();
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				// 設定確認
				var lcDataCompList = new List<LinearCorrectionData>();
				if (isBreak)
				{
					// LC_GetAllData first confirms that the device reports a positive count with
					// its flag set, then fetches entries 1 through that count.
					var getADRes = this.LC_GetAllData();
					list.AddRange(getADRes.Content);
					if (!getADRes.IsCorrect)
					{
						if (getADRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								getADRes.ErrorCode);

						errorCode = getADRes.ErrorCode;
						isBreak = false;
					}
					else
					{
						lcDataCompList = getADRes.Result;
					}
				}

				if (isBreak)
				{
					// The counts must agree before any entry is compared. Example: writing 3
					// entries but reading back 2 sets Fault5000 straight away.
					if (lcDataCompList.Count == lcDataList.Count)
					{
						// Both lists are sorted so entries match up regardless of the order the
						// device returns them in. List.Sort reorders the caller's lcDataList in
						// place, so a retry after this point writes the entries in sorted order.
						lcDataCompList.Sort(); // ソートする
						lcDataList.Sort(); // ソートする

						for (int i = 0; i < lcDataList.Count; i++)
						{
							if (lcDataCompList[i] != lcDataList[i])
							{
								isBreak = false;
								errorCode = iErrorCode.Fault5000;
								break;
							}
						}
					}
					else
					{
						isBreak = false;
						errorCode = iErrorCode.Fault5000;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				count++;
				if (count > RetryCount)
					break;

				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);

		}


		/// <summary>
		/// TC version of LC_ResumeLinearCorrectionData that also carries a reference number, which
		/// must lie in 1..tcDataList.Count. For a 4-entry list, a reference of 0 or 5 gets
		/// Fault4000 before any command is sent.
		/// </summary>
		public iResponse TC_ResumeTemperatureCompensationData(List<TemperatureCompensationData> tcDataList, 
																   int reference)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();


			// パラメータチェック
			if (tcDataList == null || tcDataList.Count == 0)
				return new iResponse(list, 
					iErrorCode.Fault4000);
			if (reference < 1 || reference > tcDataList.Count)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				bool isBreak = true;

				// TC初期化        
				var adSafeStartRes = this.TC_SafeStart();
				list.AddRange(adSafeStartRes.Content);
				if (!adSafeStartRes.IsCorrect)
				{
					if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adSafeStartRes.ErrorCode);

					errorCode = adSafeStartRes.ErrorCode;
					isBreak = false;
				}

				if (isBreak)
				{
					// TC_SetAllData checks the reference again and then writes count and reference
					// together before the entries.
					adSafeStartRes = this.TC_SetAllData(tcDataList, reference);
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					adSafeStartRes = this.TC_SafeStopAndSave();
					list.AddRange(adSafeStartRes.Content);
					if (!adSafeStartRes.IsCorrect)
					{
						if (adSafeStartRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adSafeStartRes.ErrorCode);

						errorCode = adSafeStartRes.ErrorCode;
						isBreak = false;
					}
				}

				// 設定確認
				var tcDataCompList = new List<TemperatureCompensationData>();
				if (isBreak)
				{
					var getADRes = this.TC_GetAllData();
					list.AddRange(getADRes.Content);
					if (!getADRes.IsCorrect)
					{
						if (getADRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								getADRes.ErrorCode);

						errorCode = getADRes.ErrorCode;
						isBreak = false;
					}
					else
					{
						tcDataCompList = getADRes.Result;
					}
				}

				int referenceCompare = 0;
				if (isBreak)
				{
					// The reference is read with a separate command after the table. It must equal
					// the requested reference for verification to pass.
					var getADRes = this.TC_GetReference();
					list.AddRange(getADRes.Content);
					if (!getADRes.IsCorrect)
					{
						if (getADRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								getADRes.ErrorCode);

						errorCode = getADRes.ErrorCode;
						isBreak = false;
					}
					else
					{
						referenceCompare = getADRes.Result;
					}
				}

				if (isBreak)
				{
					// The entry count and the reference must both match before entries are
					// compared. A count match with a different reference still gives Fault5000.
					if (tcDataCompList.Count == tcDataList.Count && referenceCompare == reference)
					{
						// As in the LC case, sorting changes the order of the caller's tcDataList.
						tcDataCompList.Sort(); // ソートする
						tcDataList.Sort(); // ソートする

						for (int i = 0; i < tcDataList.Count; i++)
						{
							if (tcDataCompList[i] != tcDataList[i])
							{
								isBreak = false;
								errorCode = iErrorCode.Fault5000;
								break;
							}
						}
					}
					else
					{
						isBreak = false;
						errorCode = iErrorCode.Fault5000;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				count++;
				if (count > RetryCount)
					break;

				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);

		}


		/// <summary>
		/// Restores all four groups in AD, RS, LC, TC order, then switches the pressure work mode
		/// to IC through the inherited SetPressureWorkMode. Any failing step restarts the whole
		/// chain from AD. Retries multiply: with RetryCount 1, a TC step that keeps failing runs
		/// the chain twice, each run makes two TC attempts, and each of those retries its own
		/// primitives.
		/// </summary>
		public iResponse ResumeAllPressureCalData_AD_RS_LC_TC(AllPressureCalData_AD_RS_LC_TC allData)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();


			// パラメータチェック
			if (allData == null)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				bool isBreak = true;

				// AD_ResumeAD retries on its own and pauses one second on success before the RS
				// resume starts.
				var res = this.AD_ResumeAD(allData.AD);
				list.AddRange(res.Content);
				if (!res.IsCorrect)
				{
					if (res.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							res.ErrorCode);
					errorCode = res.ErrorCode;
					isBreak = false;
				}

				if (isBreak)
				{
					res = this.RS_ResumeRangeSettingData(allData.RangeSetting);
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					res = this.LC_ResumeLinearCorrectionData(allData.LinearCorrectionDataList);
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					res = this.TC_ResumeTemperatureCompensationData(allData.TemperatureCompensationDataList, allData.Reference);
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					// The work mode is set only after all four groups have been written and
					// verified in the same round. No settling pause follows it before success is
					// returned.
					res = this.SetPressureWorkMode(PressureWorkMode.IC);
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					return new iResponse(list);
				}

				count++;
				if (count > RetryCount)
					break;

				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);

		}
		/// <summary>
		/// Reads the AD data, the range setting, the LC table, the TC table and the TC reference in
		/// that order, and packs them into one AllPressureCalData_AD_RS_LC_TC. A failure other than
		/// Fault0000 restarts the read from AD after RetryTimeSpan, and the new values overwrite
		/// those from the earlier round. After RetryCount + 1 failed rounds, only the error code is
		/// returned.
		/// </summary>
		public iResponse<AllPressureCalData_AD_RS_LC_TC> GetAllPressureCalData_AD_RS_LC_TC()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			// データ格納用            
			var gotAdData = ADData.Empty;
			var gotRSData = RangeSettingData.Empty;
			var gotLCDatas = new List<LinearCorrectionData>();
			var gotTCDatas = new List<TemperatureCompensationData>();
			int gotTCReference = 0;

			int count = 0;
			while (true)
			{
				bool isBreak = true;

				if (isBreak)
				{
					var res = this.AD_GetAD();
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
					else
					{
						gotAdData = res.Result;
					}
				}

				if (isBreak)
				{
					var res = this.RS_GetRangeSettingData();
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
					else
					{
						gotRSData = res.Result;
					}
				}

				if (isBreak)
				{
					var res = this.LC_GetAllData();
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
					else
					{
						gotLCDatas = res.Result;
					}
				}

				if (isBreak)
				{
					var res = this.TC_GetAllData();
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
					else
					{
						gotTCDatas = res.Result;
					}
				}

				if (isBreak)
				{
					var res = this.TC_GetReference();
					list.AddRange(res.Content);
					if (!res.IsCorrect)
					{
						if (res.ErrorCode == iErrorCode.Fault0000)
							return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, res.ErrorCode);
						errorCode = res.ErrorCode;
						isBreak = false;
					}
					else
					{
						gotTCReference = res.Result;
					}
				}

				if (isBreak)
				{
					// The TC reference comes from TC_GetReference rather than from TC_GetAllData,
					// which reads it only to check it.
					return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, 
						new AllPressureCalData_AD_RS_LC_TC(gotAdData, gotRSData, gotLCDatas, gotTCDatas, gotTCReference));
				}

				count++;
				if (count > RetryCount)
					break;

				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<AllPressureCalData_AD_RS_LC_TC>(list, 
				errorCode);

		}


		#endregion

		#region -- IAD_Resumable<ADData> --


		/// <summary>
		/// Sends OAVS as a read-write command. It succeeds only when the parsed reply contains
		/// "OK". A reply that parses but lacks "OK" becomes Fault3002, while a reply that
		/// AnalyseResult rejects keeps the code AnalyseResult produced. Both cases are retried.
		/// </summary>
		public iResponse AD_Start()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OAVS";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip);
				list.Add(res);

				var resultStr = string.Empty;
				// AnalyseResult overwrites errorCode on every call, so the code returned after the
				// loop belongs to the last attempt. The same holds in every single-command method
				// below.
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Stops all four groups without saving, in AD, RS, LC, TC order, then starts AD, so AD is
		/// the only group started afterwards. A stop failure ends the method only when its code is
		/// Fault0000. Other stop errors are logged in the list, and the start is still tried.
		/// </summary>
		public iResponse AD_SafeStart()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();
			int count = 0;
			while (true)
			{
				// 全停止            
				var adStopRes = this.AD_Stop(false);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);
				}

				// RSも停止しておく                
				var rsStopRes = this.RS_Stop(false);
				list.AddRange(rsStopRes.Content);
				if (!rsStopRes.IsCorrect)
				{
					if (rsStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							rsStopRes.ErrorCode);
				}

				// LCも停止しておく                
				var lcStopRes = this.LC_Stop(false);
				list.AddRange(lcStopRes.Content);
				if (!lcStopRes.IsCorrect)
				{
					if (lcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							lcStopRes.ErrorCode);
				}

				// TCも停止しておく                
				var tcStopRes = this.TC_Stop(false);
				list.AddRange(tcStopRes.Content);
				if (!tcStopRes.IsCorrect)
				{
					if (tcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							tcStopRes.ErrorCode);
				}

				// 起動                
				var adStartRes = this.AD_Start();
				// Only the AD_Start result decides whether this round succeeds or is retried, and
				// in a retry all four stops are sent again.
				list.AddRange(adStartRes.Content);
				if (adStartRes.IsCorrect)
					return new iResponse(list);

				// Only the start's error code is kept, so the final error never reflects a stop
				// failure.
				errorCode = adStartRes.ErrorCode;

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Sends the sampling count as the ADTimes member's underlying integer and the supply mode
		/// as "1" for VOLTAGE_5V, or "6" for every other mode. The reply must contain "OK";
		/// otherwise the command is retried like AD_Start.
		/// </summary>
		public iResponse AD_SetAD(ADTimes times, SensorPowerSupplyMode mode)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OAV";

			// パラメータチェック
			if (times == ADTimes.unknown)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			// 出力チェック
			var modeStr = string.Empty;
			if (mode == SensorPowerSupplyMode.VOLTAGE_5V)
				modeStr = "1";
			else
				modeStr = "6";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					((int)times).ToString(), modeStr);
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Makes two reads per attempt. OAV gives the sampling count and Input, then MRMD gives the
		/// Result value, and all three go into one ADData. The second read is sent only if the
		/// first reply parsed fully. A parse failure in either read sets Fault3001, and the next
		/// attempt starts again from OAV.
		/// </summary>
		public iResponse<ADData> AD_GetAD()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OAV";
			var request2Slip = "MRMD";

			int count = 0;
			while (true)
			{
				bool isBreak = false;

				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var adData = ADData.Empty;
				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 5, 3, 2))
				{
					// 前半パース処理                
					int times = -1;
					// The next parse overwrites the flag set here. A failed Int32.TryParse,
					// though, leaves times at 0, which the switch below sends to its default case,
					// so a bad count still fails the attempt.
					if (Int32.TryParse(anaRes[0], out times))
						isBreak = true;
					else
						isBreak = false;

					// 後半パース処理                
					double inputValue = Double.NaN;
					// The reply's second field becomes Input; this is the value that AD_ResumeAD
					// compares against the 6.0 boundary.
					if (iAnalyzer.ICStringToDouble(anaRes[1], out inputValue))
						isBreak = true;
					else
						isBreak = false;

					if (isBreak)
					{
						// データ格納                    
						switch (times)
						{
							// Only powers of two from 1 to 128 are accepted. A reported 3 or 256
							// marks the reply invalid and leads to Fault3001.
							case 1:
								adData.Times = ADTimes.AD1;
								break;
							case 2:
								adData.Times = ADTimes.AD2;
								break;
							case 4:
								adData.Times = ADTimes.AD4;
								break;
							case 8:
								adData.Times = ADTimes.AD8;
								break;
							case 16:
								adData.Times = ADTimes.AD16;
								break;
							case 32:
								adData.Times = ADTimes.AD32;
								break;
							case 64:
								adData.Times = ADTimes.AD64;
								break;
							case 128:
								adData.Times = ADTimes.AD128;
								break;
							default:
								isBreak = false;
								break;
						}
					}

					if (isBreak)
						adData.Input = inputValue;
					else
						errorCode = iErrorCode.Fault3001;
				}

				if (isBreak)
				{
					// Reuses anaRes and errorCode. If this reply fails AnalyseResult, its code
					// replaces Fault3001 as the error carried to the retry check.
					res = this.Execute(RWMark.READ, request2Slip);
					list.Add(res);

					if (this.AnalyseResult(out anaRes, out errorCode, res, request2Slip, 5, 3, 2))
					{
						var result = double.NaN;
						if (iAnalyzer.ICStringToDouble(anaRes[0], out result))
						{
							adData.Result = result;
							return new iResponse<ADData>(list, 
								adData);
						}
						else
							errorCode = iErrorCode.Fault3001;
					}
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<ADData>(list, 
				errorCode);
		}


		/// <summary>
		/// Reads only the sampling count from the OAV reply, using the same 1 to 128 power-of-two
		/// mapping as AD_GetAD. An unparsable or unmapped count sets Fault3001, and the final
		/// failure returns ADTimes.unknown as the result.
		/// </summary>
		public iResponse<ADTimes> AD_GetADTimes()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OAV";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 5, 3, 2))
				{
					int times = -1;
					if (Int32.TryParse(anaRes[0], out times))
					{
						switch (times)
						{
							case 1:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD1);
							case 2:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD2);
							case 4:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD4);
							case 8:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD8);
							case 16:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD16);
							case 32:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD32);
							case 64:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD64);
							case 128:
								return new iResponse<ADTimes>(list, 
									ADTimes.AD128);
						}
					}

					errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<ADTimes>(list, 
				errorCode, 
				ADTimes.unknown);
		}


		/// <summary>
		/// Sends OAVOK with "1" when isSave is true and "0" otherwise, and checks the reply the
		/// same way as AD_Start.
		/// </summary>
		public iResponse AD_Stop(bool isSave)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OAVOK";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					isSave ? "1" : "0");
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Stops AD with save, starts it again and stops it without save, so the group ends
		/// stopped. Any failing step abandons the round, and the next round repeats all three steps
		/// from the saving stop. Unlike the RS, LC and TC versions, this one returns with no
		/// one-second pause on success.
		/// </summary>
		public iResponse AD_SafeStopAndSave()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			int count = 0;
			while (true)
			{
				var isBreak = true;

				// 停止                
				var adStopRes = this.AD_Stop(true);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);

					errorCode = adStopRes.ErrorCode;
					isBreak = false;
				}

				// 起動                
				if (isBreak)
				{
					adStopRes = this.AD_Start();
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				// 停止            
				if (isBreak)
				{
					adStopRes = this.AD_Stop(false);
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}


				if (isBreak)
				{
					return new iResponse(list);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		#endregion

		#region -- IRS_Resumable<RangeSettingData> --


		/// <summary>
		/// RS start command, with the same "OK" check and retry handling as AD_Start.
		/// </summary>
		public iResponse RS_Start()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "ORS";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip);
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Same as AD_SafeStart, except that RS is the group started after all four have been
		/// stopped.
		/// </summary>
		public iResponse RS_SafeStart()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			int count = 0;
			while (true)
			{
				// 全停止            
				var adStopRes = this.AD_Stop(false);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);
				}

				// RSも停止しておく                
				var rsStopRes = this.RS_Stop(false);
				list.AddRange(rsStopRes.Content);
				if (!rsStopRes.IsCorrect)
				{
					if (rsStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							rsStopRes.ErrorCode);
				}

				// LCも停止しておく                
				var lcStopRes = this.LC_Stop(false);
				list.AddRange(lcStopRes.Content);
				if (!lcStopRes.IsCorrect)
				{
					if (lcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							lcStopRes.ErrorCode);
				}

				// TCも停止しておく                
				var tcStopRes = this.TC_Stop(false);
				list.AddRange(tcStopRes.Content);
				if (!tcStopRes.IsCorrect)
				{
					if (tcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							tcStopRes.ErrorCode);
				}

				// 起動                
				var adStartRes = this.RS_Start();
				list.AddRange(adStartRes.Content);
				if (adStartRes.IsCorrect)
					return new iResponse(list);

				errorCode = adStartRes.ErrorCode;

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Sends only the pressure part of a range: lower value, upper value, then the unit string.
		/// Fault4000 is returned before sending if the PressureRange is empty or its Unit has no
		/// entry in UnitIDConverter.UnitStringDictionary.
		/// </summary>
		public iResponse RS_SetPressureRange(PressureRange pressureRange)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "ORAN";

			// パラメータチェック
			if (pressureRange.IsEmpty())
				return new iResponse(list, 
					iErrorCode.Fault4000);


			var unitStr = string.Empty;
			// The unit goes out as its dictionary string, not its enum value, so a unit can be
			// written only if the dictionary maps it.
			if (UnitIDConverter.UnitStringDictionary.ContainsKey(pressureRange.Unit))
				unitStr = UnitIDConverter.UnitStringDictionary[pressureRange.Unit];
			else
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					DataConverter.DoubleToICString(pressureRange.LowerValue),
					DataConverter.DoubleToICString(pressureRange.UpperValue),
					unitStr);
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Sends ORZF with "F". RS_SetPressureRangeLower sends the same command with "Z", so the
		/// two methods differ only in that argument.
		/// </summary>
		public iResponse RS_SetPressureRangeUpper()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "ORZF";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip, "F");
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// RS_SetPressureRangeUpper's other half, sending "Z" with the same reply check and retry
		/// handling.
		/// </summary>
		public iResponse RS_SetPressureRangeLower()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "ORZF";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip, "Z");
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Writes pressure lower, pressure upper, unit string, voltage lower and voltage upper in
		/// one ORANA command. RS_GetRangeSettingData parses the reply fields back in this same
		/// order, so the two methods must be changed together.
		/// </summary>
		public iResponse RS_SetRangeSettingData(RangeSettingData rsData)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "ORANA";

			// パラメータチェック
			if (rsData.IsEmpty())
				return new iResponse(list, 
					iErrorCode.Fault4000);


			var unitStr = string.Empty;
			// Only the pressure unit goes through the dictionary lookup. The voltage values are
			// sent as plain numbers with no unit.
			if (UnitIDConverter.UnitStringDictionary.ContainsKey(rsData.PRange.Unit))
				unitStr = UnitIDConverter.UnitStringDictionary[rsData.PRange.Unit];
			else
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					DataConverter.DoubleToICString(rsData.PRange.LowerValue),
					DataConverter.DoubleToICString(rsData.PRange.UpperValue),
					unitStr,
					DataConverter.DecimalToICString((decimal)rsData.ERange.LowerValue),
					DataConverter.DoubleToICString(rsData.ERange.UpperValue));
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Reads ORANA and expects five fields: pressure lower, pressure upper, pressure unit,
		/// voltage lower and voltage upper. No field is parsed for the voltage unit, so the voltage
		/// range is always built with VoltageUnit.V.
		/// </summary>
		public iResponse<RangeSettingData> RS_GetRangeSettingData()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "ORANA";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				// In this method isBreak works the other way from elsewhere: any field that fails
				// to parse sets it true, and the value is returned only while it stays false.
				var isBreak = false;

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 8, 3, 5))
				{
					// 前半パース処理                
					var pLower = Double.NaN;
					if (!iAnalyzer.ICStringToDouble(anaRes[0], out pLower))
						isBreak = true;

					var pUpper = Double.NaN;
					if (!iAnalyzer.ICStringToDouble(anaRes[1], out pUpper))
						isBreak = true;

					var pUnit = Unit.unknown;
					// PressureUnit.TryParse must recognise the unit text. An unknown unit fails
					// the attempt with Fault3001 just as a bad number does.
					if (!PressureUnit.TryParse(anaRes[2], out pUnit))
						isBreak = true;


					// 後半パース処理                
					var vLower = Double.NaN;
					if (!iAnalyzer.ICStringToDouble(anaRes[3], out vLower))
						isBreak = true;

					var vUpper = Double.NaN;
					if (!iAnalyzer.ICStringToDouble(anaRes[4], out vUpper))
						isBreak = true;

					if (!isBreak)
					{
						return new iResponse<RangeSettingData>(list, 
							new RangeSettingData(new PressureRange(pLower, pUpper, pUnit), new Selbera.Domain.Electricity.VoltageRange(vLower, vUpper, VoltageUnit.V)));
					}
					else
						errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			// After the final failure, RangeSettingData.Empty is returned alongside the error
			// code.
			return new iResponse<RangeSettingData>(list, 
				errorCode, 
				RangeSettingData.Empty);

		}


		/// <summary>
		/// Sends OROK with "1" to save or "0" not to save, using the same "OK" check as the other
		/// single commands.
		/// </summary>
		public iResponse RS_Stop(bool isSave)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OROK";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					isSave ? "1" : "0");
				list.Add(res);

				var resultStr = string.Empty;
				if (this.AnalyseResult(out resultStr, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStr.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Runs a stop with save, a start and a plain stop for RS, retrying all three as a unit. On
		/// success it waits one second before returning, which AD_SafeStopAndSave does not.
		/// </summary>
		public iResponse RS_SafeStopAndSave()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			int count = 0;
			while (true)
			{
				var isBreak = true;

				// 停止                
				var adStopRes = this.RS_Stop(true);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);

					errorCode = adStopRes.ErrorCode;
					isBreak = false;
				}

				// 起動                
				if (isBreak)
				{
					adStopRes = this.RS_Start();
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				// 停止            
				if (isBreak)
				{
					adStopRes = this.RS_Stop(false);
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		#endregion

		#region -- iResumable<List<LinearCorrectionData>> --


		/// <summary>
		/// Reads OLSUM and checks its second field. "1" is success, and any other value returns
		/// Fault3003 at once without retrying. Only replies that AnalyseResult rejects are retried.
		/// </summary>
		public iResponse LC_IsContainsLCData()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLSUM";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 5, 3, 2))
				{
					if (anaRes[1] == "1")
						return new iResponse(list);
					else
						return new iResponse(list, 
							iErrorCode.Fault3003);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// LC start command, with the same "OK" check and retry handling as AD_Start.
		/// </summary>
		public iResponse LC_Start()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLS";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip);
				list.Add(res);

				var resultStirng = String.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Same as AD_SafeStart, except that LC is the group started after all four have been
		/// stopped.
		/// </summary>
		public iResponse LC_SafeStart()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();
			int count = 0;
			while (true)
			{
				// 全停止            
				var adStopRes = this.AD_Stop(false);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);
				}

				// RSも停止しておく                
				var rsStopRes = this.RS_Stop(false);
				list.AddRange(rsStopRes.Content);
				if (!rsStopRes.IsCorrect)
				{
					if (rsStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							rsStopRes.ErrorCode);
				}

				// LCも停止しておく                
				var lcStopRes = this.LC_Stop(false);
				list.AddRange(lcStopRes.Content);
				if (!lcStopRes.IsCorrect)
				{
					if (lcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							lcStopRes.ErrorCode);
				}

				// TCも停止しておく                
				var tcStopRes = this.TC_Stop(false);
				list.AddRange(tcStopRes.Content);
				if (!tcStopRes.IsCorrect)
				{
					if (tcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							tcStopRes.ErrorCode);
				}

				// 起動                
				var adStartRes = this.LC_Start();
				list.AddRange(adStartRes.Content);
				if (adStartRes.IsCorrect)
					return new iResponse(list);

				errorCode = adStartRes.ErrorCode;

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Writes the entry count with OLSUM in read-write mode. Because the parameter is named
		/// count, the retry counter is count2. A count below 1 gets Fault4000.
		/// </summary>
		public iResponse LC_SetCount(int count)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLSUM";

			if (count < 1)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count2 = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip, count.ToString());
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count2++;
				if (count2 > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Reads the first OLSUM field as the entry count, passing -1 to GetIntValue as its
		/// fallback. Any result not above zero sets Fault3001 and retries. Unlike LC_GetAllData, it
		/// ignores the second field.
		/// </summary>
		public iResponse<int> LC_GetCount()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLSUM";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 5, 3, 2))
				{
					var result = iAnalyzer.GetIntValue(anaRes[0], -1);
					if (result > 0) return new iResponse<int>(list, 
						result);

					errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<int>(list, 
				errorCode);
		}


		/// <summary>
		/// Writes one entry with OLRAM: its Index, then StandardValue and MeasureValue, each
		/// formatted by FixedLengthRoundToString with 6. The entry's unit is not sent, while
		/// LC_GetOneData reads a unit back from the reply.
		/// </summary>
		public iResponse LC_SetOneData(LinearCorrectionData lcData)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLRAM";

			if (lcData.IsEmpty()) return new iResponse(list, 
				iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					lcData.Index.ToString(),
					iAnalyzer.FixedLengthRoundToString(lcData.StandardValue, 6),
					iAnalyzer.FixedLengthRoundToString(lcData.MeasureValue, 6));
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Reads one OLRAM entry by its 1-based index and expects the index, standard value,
		/// measure value and pressure unit. The echoed index must equal the one asked for. A
		/// mismatch or any parse failure sets Fault3001 and retries, so a reply for entry 2 when
		/// entry 3 was requested is never returned.
		/// </summary>
		public iResponse<LinearCorrectionData> LC_GetOneData(int index)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLRAM";

			if (index < 1) return new iResponse<LinearCorrectionData>(list, 
				iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip, index.ToString());
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 7, 3, 4))
				{
					var resIndex = iAnalyzer.GetIntValue(anaRes[0], -1);

					if (resIndex == index)
					{
						var standardValue = double.NaN;
						var measureValue = double.NaN;
						var pUnit = Unit.unknown;

						if (iAnalyzer.ICStringToDouble(anaRes[1], out standardValue)
						    && iAnalyzer.ICStringToDouble(anaRes[2], out measureValue)
						    && PressureUnit.TryParse(anaRes[3], out pUnit))
							return new iResponse<LinearCorrectionData>(list, 
							new LinearCorrectionData(index, standardValue, measureValue, pUnit));
					}

					errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<LinearCorrectionData>(list, 
				errorCode);
		}


		/// <summary>
		/// Writes the count first, then each entry in list order, with a 300 ms pause before the
		/// count and before each entry. A failed entry ends the round, and the next attempt starts
		/// again from the count. Example: 5 entries take at least 6 × 300 ms plus the final
		/// one-second pause, on top of the command time.
		/// </summary>
		public iResponse LC_SetAllData(List<LinearCorrectionData> lcDataList)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			if (lcDataList == null || lcDataList.Count == 0)
				return new iResponse(list, 
					iErrorCode.Fault4000);


			int count = 0;
			while (true)
			{
				var isBreak = true;

				// 操作間に時間を置く            
				Thread.Sleep(300);

				// まずカウント数を書き込む            
				var setCountRes = this.LC_SetCount(lcDataList.Count);
				// The count is written before any entry, so the device holds the new count while
				// the entries are being sent.
				list.AddRange(setCountRes.Content);
				if (!setCountRes.IsCorrect)
				{
					if (setCountRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							setCountRes.ErrorCode);

					errorCode = setCountRes.ErrorCode;
					isBreak = false;
				}


				// On a success path every entry is sent. The else-break stops at the first
				// failure, so the rest of a failed round's entries are not sent.
				for (int i = 0; i < lcDataList.Count; i++)
				{
					if (isBreak)
					{
						// 操作間に時間を置く                        
						Thread.Sleep(300);

						setCountRes = this.LC_SetOneData(lcDataList[i]);
						list.AddRange(setCountRes.Content);
						if (!setCountRes.IsCorrect)
						{
							if (setCountRes.ErrorCode == iErrorCode.Fault0000)
								return new iResponse(list, 
									setCountRes.ErrorCode);

							errorCode = setCountRes.ErrorCode;
							isBreak = false;
						}
					}
					else
					{
						break;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// First polls OLSUM until the second field is "1" and the first field is a positive count.
		/// If that fails after RetryCount + 1 reads, it returns Fault3003 with an empty list. It
		/// then fetches entries one by one, and the first LC_GetOneData failure returns that error
		/// without the entries already read.
		/// </summary>
		public iResponse<List<LinearCorrectionData>> LC_GetAllData()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var listRes = new List<LinearCorrectionData>();

			// count holds the entry count reported by the device, not a retry counter; count2
			// counts the polls.
			int count = 0;

			// データ数取得
			var requestSlip = "OLSUM";
			int count2 = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 5, 3, 2))
				{
					if (anaRes[1] == "1")
					{
						count = iAnalyzer.GetIntValue(anaRes[0], -1);
						if (count > 0)
							break;
					}
				}

				count2++;
				if (count2 > RetryCount)
					return new iResponse<List<LinearCorrectionData>>(list, 
						iErrorCode.Fault3003, 
						listRes);

				Thread.Sleep(RetryTimeSpan);
			}


			// データ取得
			for (int i = 1; i <= count; i++)
			{
				// Indices start at 1, matching LC_GetOneData's refusal of any index below 1. Each
				// call retries on its own, and no outer retry wraps this loop.
				var res = this.LC_GetOneData(i);
				list.AddRange(res.Content);
				if (res.IsCorrect) 
				{
					listRes.Add(res.Result);
				}
				else
				{
					return new iResponse<List<LinearCorrectionData>>(list, 
						res.ErrorCode);
				}
			}


			return new iResponse<List<LinearCorrectionData>>(list, 
				listRes);

		}


		/// <summary>
		/// Sends OLOK with "1" to save or "0" not to save, using the same "OK" check as the other
		/// single commands.
		/// </summary>
		public iResponse LC_Stop(bool isSave)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OLOK";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					isSave ? "1" : "0");
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Runs a stop with save, a start and a plain stop for LC, retrying all three together, and
		/// waits one second after success.
		/// </summary>
		public iResponse LC_SafeStopAndSave()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			int count = 0;
			while (true)
			{
				var isBreak = true;

				// 停止                
				var adStopRes = this.LC_Stop(true);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);

					errorCode = adStopRes.ErrorCode;
					isBreak = false;
				}

				// 起動                
				if (isBreak)
				{
					adStopRes = this.LC_Start();
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				// 停止            
				if (isBreak)
				{
					adStopRes = this.LC_Stop(false);
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		#endregion

		#region -- iResumable<List<TemperatureCompensationData>> --


		/// <summary>
		/// Reads OTSR and checks its third field. "1" is success, and any other value returns
		/// Fault3003 at once without retrying.
		/// </summary>
		public iResponse TC_IsContainsLCData()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTSR";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 6, 3, 3))
				{
					if (anaRes[2] == "1")
						return new iResponse(list);
					else
						return new iResponse(list, 
							iErrorCode.Fault3003);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// TC start command, with the same "OK" check and retry handling as AD_Start.
		/// </summary>
		public iResponse TC_Start()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTS";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip);
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Same as AD_SafeStart, except that TC is the group started after all four have been
		/// stopped.
		/// </summary>
		public iResponse TC_SafeStart()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();
			int count = 0;
			while (true)
			{
				// 全停止            
				var adStopRes = this.AD_Stop(false);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);
				}

				// RSも停止しておく                
				var rsStopRes = this.RS_Stop(false);
				list.AddRange(rsStopRes.Content);
				if (!rsStopRes.IsCorrect)
				{
					if (rsStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							rsStopRes.ErrorCode);
				}

				// LCも停止しておく                
				var lcStopRes = this.LC_Stop(false);
				list.AddRange(lcStopRes.Content);
				if (!lcStopRes.IsCorrect)
				{
					if (lcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							lcStopRes.ErrorCode);
				}

				// TCも停止しておく                
				var tcStopRes = this.TC_Stop(false);
				list.AddRange(tcStopRes.Content);
				if (!tcStopRes.IsCorrect)
				{
					if (tcStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							tcStopRes.ErrorCode);
				}

				// 起動                
				var adStartRes = this.TC_Start();
				list.AddRange(adStartRes.Content);
				if (adStartRes.IsCorrect)
					return new iResponse(list);

				errorCode = adStartRes.ErrorCode;

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Writes the count and the reference in one OTSR command. It refuses a count below 1 or a
		/// reference outside 1..count; for example, count 3 with reference 4 gets Fault4000.
		/// </summary>
		public iResponse TC_SetCountAndReference(int count, int reference)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTSR";

			if (count < 1 || reference < 1 || reference > count)
				return new iResponse(list, 
					iErrorCode.Fault4000);

			int count2 = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					count.ToString(),
					reference.ToString());
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count2++;
				if (count2 > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// OTSR replies carry three fields read by these methods: the entry count first (read
		/// here), the reference second (TC_GetReference), and the flag third (TC_IsContainsLCData
		/// and TC_GetAllData). A value not above zero sets Fault3001 and retries.
		/// </summary>
		public iResponse<int> TC_GetCount()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTSR";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 6, 3, 3))
				{
					var result = iAnalyzer.GetIntValue(anaRes[0], -1);
					if (result > 0) return new iResponse<int>(list, 
						result);

					errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<int>(list, 
				errorCode);
		}


		/// <summary>
		/// Reads the second OTSR field. It is only checked for being above zero, never against the
		/// count.
		/// </summary>
		public iResponse<int> TC_GetReference()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTSR";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 6, 3, 3))
				{
					var result = iAnalyzer.GetIntValue(anaRes[1], -1);
					if (result > 0) return new iResponse<int>(list, 
						result);

					errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<int>(list, 
				errorCode);
		}


		/// <summary>
		/// Writes one entry as its index, the temperature through DoubleToICString with 2, then the
		/// upper, lower and middle values through FixedLengthRoundToString with 6. TC_GetOneData
		/// parses them back in this same order. The pressure unit is not sent.
		/// </summary>
		public iResponse TC_SetOneData(TemperatureCompensationData tcData)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTRAM";

			if (tcData.IsEmpty()) return new iResponse(list, 
				iErrorCode.Fault4000);

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					tcData.Index.ToString(),
					DataConverter.DoubleToICString(tcData.Temperature, 2),
					iAnalyzer.FixedLengthRoundToString(tcData.UpperValue, 6),
					iAnalyzer.FixedLengthRoundToString(tcData.LowerValue, 6),
					iAnalyzer.FixedLengthRoundToString(tcData.MiddleValue, 6));
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Reads one OTRAM entry by its 1-based index. The reply has no unit field, so the pressure
		/// unit is taken from the current range setting, read once before the loop. If that read
		/// fails, its error is returned at once, and TC_GetAllData makes one such RS read per
		/// entry.
		/// </summary>
		public iResponse<TemperatureCompensationData> TC_GetOneData(int index)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTRAM";

			if (index < 1) return new iResponse<TemperatureCompensationData>(list, 
				iErrorCode.Fault4000);

			var pUnit = Unit.unknown;
			{
				var rsRes = this.RS_GetRangeSettingData();
				list.AddRange(rsRes.Content);
				if (rsRes.IsCorrect)
				{
					pUnit = rsRes.Result.PRange.Unit;
				}
				else
				{
					return new iResponse<TemperatureCompensationData>(list, 
						rsRes.ErrorCode);
				}
			}

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip, index.ToString());
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 8, 3, 5))
				{
					var resIndex = iAnalyzer.GetIntValue(anaRes[0], -1);

					// As in LC_GetOneData, the echoed index must match the one requested, or
					// Fault3001 is set.
					if (resIndex == index)
					{
						var temp = double.NaN;
						var upperValue = double.NaN;
						var lowerValue = double.NaN;
						var middleValue = double.NaN;
						// The four values are parsed in the order TC_SetOneData sends them:
						// temperature, upper, lower, middle. All four must parse, or the entry is
						// retried.
						if (iAnalyzer.ICStringToDouble(anaRes[1], out temp)
						    && iAnalyzer.ICStringToDouble(anaRes[2], out upperValue)
						    && iAnalyzer.ICStringToDouble(anaRes[3], out lowerValue)
						    && iAnalyzer.ICStringToDouble(anaRes[4], out middleValue))
							return new iResponse<TemperatureCompensationData>(list, 
							new TemperatureCompensationData(index, temp, upperValue, lowerValue, middleValue, pUnit));
					}

					errorCode = iErrorCode.Fault3001;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse<TemperatureCompensationData>(list, 
				errorCode);
		}


		/// <summary>
		/// Uses the same pacing and restart rules as LC_SetAllData, but the first write sets both
		/// the count and the reference through TC_SetCountAndReference. The reference range is
		/// checked here too, so a bad reference never reaches the device.
		/// </summary>
		public iResponse TC_SetAllData(List<TemperatureCompensationData> tcDataList, int reference)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();


			if (tcDataList == null || tcDataList.Count == 0)
				return new iResponse(list, 
					iErrorCode.Fault4000);
			if (reference < 1 || reference > tcDataList.Count)
				return new iResponse(list, 
					iErrorCode.Fault4000);


			int count = 0;
			while (true)
			{
				var isBreak = true;

				// 操作間に時間を置く            
				Thread.Sleep(300);

				// まずカウント数を書き込む            
				var setCountRes = this.TC_SetCountAndReference(tcDataList.Count, reference);
				// On a retry the count and reference are rewritten before any entry is resent.
				list.AddRange(setCountRes.Content);
				if (!setCountRes.IsCorrect)
				{
					if (setCountRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							setCountRes.ErrorCode);

					errorCode = setCountRes.ErrorCode;
					isBreak = false;
				}


				for (int i = 0; i < tcDataList.Count; i++)
				{
					if (isBreak)
					{
						// 操作間に時間を置く                        
						Thread.Sleep(300);

						setCountRes = this.TC_SetOneData(tcDataList[i]);
						list.AddRange(setCountRes.Content);
						if (!setCountRes.IsCorrect)
						{
							if (setCountRes.ErrorCode == iErrorCode.Fault0000)
								return new iResponse(list, 
									setCountRes.ErrorCode);

							errorCode = setCountRes.ErrorCode;
							isBreak = false;
						}
					}
					else
					{
						break;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Polls OTSR until the flag field is "1" and 0 &lt; reference &lt;= count. For example,
		/// count 4 with reference 2 is accepted, while reference 5 keeps polling until Fault3003.
		/// It then reads entries 1 through count. The reference found here only gates the read and
		/// is not returned.
		/// </summary>
		public iResponse<List<TemperatureCompensationData>> TC_GetAllData()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTSR";

			var listRes = new List<TemperatureCompensationData>();

			int reference = 0;
			int countData = 0;

			int count2 = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ, requestSlip);
				list.Add(res);

				var anaRes = new string[] { };
				if (this.AnalyseResult(out anaRes, out errorCode, res, requestSlip, 6, 3, 3))
				{
					if (anaRes[2] == "1")
					{
						countData = iAnalyzer.GetIntValue(anaRes[0], -1);
						reference = iAnalyzer.GetIntValue(anaRes[1], -1);
						if (countData > 0 && reference > 0
						    && reference <= countData)
							break;
					}
				}

				count2++;
				if (count2 > RetryCount)
					return new iResponse<List<TemperatureCompensationData>>(list, 
						iErrorCode.Fault3003, 
						listRes);

				Thread.Sleep(RetryTimeSpan);
			}

			// データ取得
			for (int i = 1; i <= countData; i++)
			{
				// Each TC_GetOneData call also reads the range setting for the unit, so a table of
				// N entries costs N extra RS reads.
				var res = this.TC_GetOneData(i);
				list.AddRange(res.Content);
				if (res.IsCorrect) 
				{
					listRes.Add(res.Result);
				}
				else
				{
					return new iResponse<List<TemperatureCompensationData>>(list, 
						res.ErrorCode);
				}
			}

			return new iResponse<List<TemperatureCompensationData>>(list, 
				listRes);

		}


		/// <summary>
		/// Sends OTOK with "1" to save or "0" not to save, using the same "OK" check as the other
		/// single commands.
		/// </summary>
		public iResponse TC_Stop(bool isSave)
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			var requestSlip = "OTOK";

			int count = 0;
			while (true)
			{
				var res = this.Execute(RWMark.READ_WRITE, requestSlip,
					isSave ? "1" : "0");
				list.Add(res);

				var resultStirng = string.Empty;
				if (this.AnalyseResult(out resultStirng, out errorCode, res, requestSlip, 4, 3))
				{
					if (resultStirng.Contains("OK"))
						return new iResponse(list);
					else
						errorCode = iErrorCode.Fault3002;
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		/// <summary>
		/// Runs a stop with save, a start and a plain stop for TC, retrying all three together, and
		/// waits one second after success.
		/// </summary>
		public iResponse TC_SafeStopAndSave()
		{
			var list = new List<iResult>();
			var errorCode = new iErrorCode();

			int count = 0;
			while (true)
			{
				var isBreak = true;

				// 停止                
				var adStopRes = this.TC_Stop(true);
				list.AddRange(adStopRes.Content);
				if (!adStopRes.IsCorrect)
				{
					if (adStopRes.ErrorCode == iErrorCode.Fault0000)
						return new iResponse(list, 
							adStopRes.ErrorCode);

					errorCode = adStopRes.ErrorCode;
					isBreak = false;
				}

				// 起動                
				if (isBreak)
				{
					adStopRes = this.TC_Start();
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				// 停止            
				if (isBreak)
				{
					adStopRes = this.TC_Stop(false);
					list.AddRange(adStopRes.Content);
					if (!adStopRes.IsCorrect)
					{
						if (adStopRes.ErrorCode == iErrorCode.Fault0000)
							return new iResponse(list, 
								adStopRes.ErrorCode);

						errorCode = adStopRes.ErrorCode;
						isBreak = false;
					}
				}

				if (isBreak)
				{
					// データ出力反映待ち            
					Thread.Sleep(1 * 1000);

					return new iResponse(list);
				}

				// リトライ上限チェック
				count++;
				if (count > RetryCount)
					break;

				// 次のリトライまで待機            
				Thread.Sleep(RetryTimeSpan);
			}

			return new iResponse(list, 
				errorCode);
		}


		#endregion
	}
}
