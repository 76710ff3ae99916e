/*
 * Maps each Kel2002 range enum to the text that the 2002 class appends directly after a "RANGe"
 * command header. Each of the three dictionaries is built lazily, once, with double-checked
 * locking on its own lock object and volatile ready flag. Every caller receives the same shared
 * instance.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.Keithley20XX.Data
{
	/// <summary>
	/// Kel2002 数字万用表 量程信息
	/// </summary>
	public class Kel2002RangeInfo
	{
		#region part_Range_Info
		/// <summary>
		/// 电压档位字典集合：是否自动值，与量程设置界面的不匹配，是否为自动档位是针对于固定量程而言的
		/// </summary>
		private static Dictionary<Kel2002VoltageRange, string> _VoltageRangeDictionary;
		/// <summary>
		/// Being volatile, the flag is seen by readers only after the writes before it, so a true
		/// value means the dictionary is fully populated.
		/// </summary>
		private static volatile bool _VoltageRangeReady;
		private static object _VoltageRangeLock = new object();
		public static Dictionary<Kel2002VoltageRange, string> VoltageRangeDictionary
		{
			get
			{
				if (!_VoltageRangeReady)
				{
					lock (_VoltageRangeLock)
					{
						// The null check inside the lock stops a second thread, which waited on
						// the lock, from rebuilding the dictionary and throwing on duplicate Add
						// calls.
						if (_VoltageRangeDictionary == null)
						{
							_VoltageRangeDictionary = new Dictionary<Kel2002VoltageRange, string>();
							// The auto entry starts with ':' so it forms ":RANGe:AUTO ON". The
							// fixed entries start with a space so they form, for example, ":RANGe
							// 2.0".
							_VoltageRangeDictionary.Add(Kel2002VoltageRange._AutoRange, ":AUTO ON");//自动
							_VoltageRangeDictionary.Add(Kel2002VoltageRange._200mV, " 0.1");
							_VoltageRangeDictionary.Add(Kel2002VoltageRange._2V, " 2.0");
							_VoltageRangeDictionary.Add(Kel2002VoltageRange._20V, " 20");
							_VoltageRangeDictionary.Add(Kel2002VoltageRange._200V, " 200");
							_VoltageRangeDictionary.Add(Kel2002VoltageRange._1100V, " 1100");
							// The ready flag is set only after the last Add, so the lock-free path
							// never returns a partly filled dictionary.
							_VoltageRangeReady = true;
						}
					}
				}

				return _VoltageRangeDictionary;
			}
		}

		/// <summary>
		/// 电阻档位字典集合：是否自动值，与量程设置界面的不匹配，是否为自动档位是针对于固定量程而言的
		/// </summary>
		private static Dictionary<Kel2002ResistanceRange, string> _ResistanceRangeDictionary;
		private static volatile bool _ResistanceRangeReady;
		private static object _ResistanceRangeLock = new object();
		public static Dictionary<Kel2002ResistanceRange, string> ResistanceRangeDictionary
		{
			get
			{
				if (!_ResistanceRangeReady)
				{
					lock (_ResistanceRangeLock)
					{
						if (_ResistanceRangeDictionary == null)
						{
							_ResistanceRangeDictionary = new Dictionary<Kel2002ResistanceRange, string>();
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._AutoRange, ":AUTO ON");//自动
							// The resistance values are whole ohms: "_2Kohm" maps to " 2000" and
							// "_1050Mohm" to " 1050000000".
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._20ohm, " 20");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._200ohm, " 200");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._2Kohm, " 2000");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._20Kohm, " 20000");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._200Kohm, " 200000");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._2Mohm, " 2000000");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._20Mohm, " 20000000");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._200Mohm, " 200000000");
							_ResistanceRangeDictionary.Add(Kel2002ResistanceRange._1050Mohm, " 1050000000");
							_ResistanceRangeReady = true;
						}
					}
				}
				return _ResistanceRangeDictionary;
			}
		}

		/// <summary>
		/// 电流档位字典集合：是否自动值，与量程设置界面的不匹配，是否为自动档位是针对于固定量程而言的
		/// </summary>
		private static Dictionary<Kel2002CurrentRange, string> _CurrentRangeDictionary;
		private static volatile bool _CurrentRangeReady;
		private static object _CurrentRangeLock = new object();
		public static Dictionary<Kel2002CurrentRange, string> CurrentRangeDictionary
		{
			get
			{
				if (!_CurrentRangeReady)
				{
					lock (_CurrentRangeLock)
					{
						if (_CurrentRangeDictionary == null)
						{
							_CurrentRangeDictionary = new Dictionary<Kel2002CurrentRange, string>();
							_CurrentRangeDictionary.Add(Kel2002CurrentRange._AutoRange, ":AUTO ON");  //自动
							// The current values are in amperes: "_200uA" maps to " 0.0002" and
							// "_2A" to " 2.1".
							_CurrentRangeDictionary.Add(Kel2002CurrentRange._200uA, " 0.0002");
							_CurrentRangeDictionary.Add(Kel2002CurrentRange._2mA, " 0.002");
							_CurrentRangeDictionary.Add(Kel2002CurrentRange._20mA, " 0.02");
							_CurrentRangeDictionary.Add(Kel2002CurrentRange._200mA, " 0.2");
							_CurrentRangeDictionary.Add(Kel2002CurrentRange._2A, " 2.1");
							_CurrentRangeReady = true;
						}
					}
				}
				// Each call returns the same instance, so any change a caller makes to it alters
				// the range text for every device command built afterwards.
				return _CurrentRangeDictionary;
			}
		}
		#endregion
	}
}
