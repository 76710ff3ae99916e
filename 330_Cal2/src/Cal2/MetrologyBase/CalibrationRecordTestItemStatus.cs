/*
 * Represents the status of a calibration test item as a byte ID plus a description that
 * LanguageHelper supplies when the static instances are built, so each description follows the
 * language active at that moment. The equality operators and Equals look only at StatusID, so a
 * copy with a changed Description still equals the shared instance. Parse turns a stored byte back
 * into one of the shared instances. The Get...Status methods return fixed subsets for selection
 * lists, and the Is.../HasResult properties classify a status by its ID.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
	[Serializable]
	public struct CalibrationRecordTestItemStatus
	{
		/// <summary>
		/// Both fields can be changed through the public setters. A default-constructed struct has
		/// StatusID 0, so it compares equal to Unknown.
		/// </summary>
		byte _StatusID;
		string _Description;

        	private static readonly CalibrationRecordTestItemStatus _Unknown = new CalibrationRecordTestItemStatus(0, "");
		/// <summary>
		/// 255 is the ID that IsCalibrationStatus and GetExportString treat, together with 0, as
		/// having no calibration.
		/// </summary>
		private static readonly CalibrationRecordTestItemStatus _NotCalibration = 
			new CalibrationRecordTestItemStatus(255, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_NOTCALIBRATION"));
		private static readonly CalibrationRecordTestItemStatus _InCalibration = 
			new CalibrationRecordTestItemStatus(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_INCALIBRATION"));
		private static readonly CalibrationRecordTestItemStatus _Pass = 
			new CalibrationRecordTestItemStatus(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS"));
		private static readonly CalibrationRecordTestItemStatus _UnPass = 
			new CalibrationRecordTestItemStatus(30, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS"));
		private static readonly CalibrationRecordTestItemStatus _Completed =
			new CalibrationRecordTestItemStatus(40, LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_COMPLETED"));

        	  public static List<CalibrationRecordTestItemStatus> GetCalibrationRecordStatus()
		{
		   // Completed appears in none of the three selection lists, and NotCalibration appears
		   // only in this one.
		   return new List<CalibrationRecordTestItemStatus>(){Unknown, _NotCalibration, InCalibration, Pass, UnPass};
		}

		public static List<CalibrationRecordTestItemStatus> GetCalibrationDataStatus()
		{
		   return new List<CalibrationRecordTestItemStatus>() { Unknown, InCalibration, Pass, UnPass };
		}

		public static List<CalibrationRecordTestItemStatus> GetHasResultStatus()
		{
			return new List<CalibrationRecordTestItemStatus>() { Unknown, Pass, UnPass };
		}

		public byte StatusID
		{
			get{return _StatusID;}
			set{_StatusID = value;}
		}
		public string Description
		{
			get 
			{
				// A default struct has a null description, so it falls back to Unknown's.
				// Unknown's description is set in the constructor and is not null, so this getter
				// does not recurse.
				if(_Description == null)
					_Description = Unknown.Description;
				return _Description;
			}
			set 
			{				
				_Description = value;
			}
		}

		private CalibrationRecordTestItemStatus(byte statusID, string desc)
		{
			_StatusID = statusID;
			_Description = desc;
		}


		public static CalibrationRecordTestItemStatus Unknown	{ get { return _Unknown; } }
		public static CalibrationRecordTestItemStatus NotCalibration	{ get { return _NotCalibration; } }
		public static CalibrationRecordTestItemStatus InCalibration	{ get { return _InCalibration; } }
		public static CalibrationRecordTestItemStatus Pass			{ get { return _Pass; } }
		public static CalibrationRecordTestItemStatus UnPass		{ get { return _UnPass; } }
		public static CalibrationRecordTestItemStatus Completed		{ get { return _Completed; } }
		
		public override string ToString()
		{
			return Description;
		}

		/// <summary>
		/// 用在外匯功能 : 其他狀態存在Excel為Blank , 狀態非校驗中和遺失情况下才返回狀況
		/// </summary>
		/// <returns></returns>
		public string GetExportString()
		{
			// For example, a default struct (ID 0) or a status with ID 255 yields null, while Pass
			// yields its localized text.
			return (this == NotCalibration || this == Unknown) ? null : Description;
		}

		public static bool operator ==(CalibrationRecordTestItemStatus s1, CalibrationRecordTestItemStatus s2)
		{
			return s1.StatusID == s2.StatusID;
		}

		public static bool operator !=(CalibrationRecordTestItemStatus s1, CalibrationRecordTestItemStatus s2)
		{
			return s1.StatusID != s2.StatusID;
		}

		public override bool Equals(object obj)
		{
			if (obj is CalibrationRecordTestItemStatus)
			{
				CalibrationRecordTestItemStatus t = (CalibrationRecordTestItemStatus)obj;
				return t==this;
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// 内部資料狀況判斷
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool IsEquals(byte value)
		{
			return value == this.StatusID;
		}

		public static CalibrationRecordTestItemStatus Parse(byte value)
		{
			// The IDs are distinct, so the order of the checks does not change the result. Any
			// byte other than 255, 10, 20, 30 or 40, such as 0 or 50, returns Unknown.
			if (_NotCalibration.IsEquals(value))
				return _NotCalibration;
			else if (_InCalibration.IsEquals(value))
				return _InCalibration;
			else if(_Pass.IsEquals(value))
				return _Pass;
			else if (_Completed.IsEquals(value))
			    return _Completed;
			else if (_UnPass.IsEquals(value))
				return _UnPass;

			return _Unknown;
		}

		public bool IsCalibrationStatus
		{
			get
			{
				// Any ID other than 0 and 255 counts. This includes IDs that Parse would map to
				// Unknown, since StatusID can be set directly.
				if (this.StatusID == CalibrationRecordTestItemStatus.NotCalibration.StatusID ||
					this.StatusID == CalibrationRecordTestItemStatus.Unknown.StatusID)
					return false;
				return true;
			}
		}

		public bool HasResult
		{
			get
			{
				// Pass (20), UnPass (30) and Completed (40) count. Unlike the GetHasResultStatus
				// list, Unknown does not count here and Completed does.
				if (this.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID ||
					this.StatusID == CalibrationRecordTestItemStatus.UnPass.StatusID ||
                    this.StatusID == CalibrationRecordTestItemStatus.Completed.StatusID)
					return true;
				return false;
			}
		}

		public bool IsPass
		{
			get 
			{
				return this.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID;
			}
		}
	}
}
