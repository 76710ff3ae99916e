/*
 * Backs a dialog for confirming a pressure switch switching event for one unit under test. The
 * constructor builds localized, 1-based label lists for set points, cycles, the two switch-value
 * kinds and the differential-gap minimum/maximum, and preselects each list from its arguments.
 * SwitchingValue and IsSwitchOn mirror each other: assigning a SwitchingValue derives the flag
 * from its CurrentStatus, and toggling the flag writes On or Off back into that same
 * SwitchingValue object. OKCommand only closes the dialog with a true result.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Text;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
	public class PressureSwitchSwitchingInfoViewModel : ViewModel
	{
		/// <summary>
		/// The index and flag arguments are stored as selections without range checks: pointIndex
		/// and cycleIndex should fall inside PointList and CycleList, isHigh selects entry 0 of the
		/// switch-value list and isMax selects entry 1 of the gap list.
		/// </summary>
		public PressureSwitchSwitchingInfoViewModel(string dutIndex, PressureSwitchInfo uut, PressureCalibrationProfile profile,
			int pointIndex,int cycleIndex, bool isHigh, bool isMax, bool isJJG, bool isCalDiferentialGap):base()
		{
			OKCommand = new DelegateCommand(OK);
			View = "Cal2UIPressureSwitchSwichingInfoView";

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SWITCHINGCONFIRM");
			
			DUTIndex = dutIndex;
			UUT = uut;
			Profile = profile;

			// All three conditions must hold for the gap section to show: the JJG standard, a UUT
			// whose RegulateDifferentGap is Regulate, and isCalDiferentialGap.
			IsShowDifferentialGap = isJJG && (UUT.RegulateDifferentGap == RegulateType.Regulate)  && isCalDiferentialGap;//仅规程有微分间隙
			
			string strPoint=LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINT");
			PointList=new List<string>();
			// Labels are the localized prefix with a 1-based number appended and no separator;
			// with 3 test-program points the list holds prefix+"1", prefix+"2", prefix+"3".
			for(int i = 0; i < Profile.TestProgramPoints.Count; i++)
			{
				PointList.Add(strPoint+(i+1).ToString());
			}
			
			string strCycleNo=LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CYCLENO");
			CycleList=new List<string>();
			// One entry per profile cycle, numbered the same way; zero cycles leaves the list
			// empty.
			for(int i = 0; i < Profile.Cycles; i++)
			{
				CycleList.Add(strCycleNo+(i+1).ToString());
			}
			
			PointIndex=pointIndex;	
			CycleIndex=cycleIndex;
			PressureSwitchValueList=new List<string>();
			// Both branches add exactly two entries in the same high/set, low/reset order, so the
			// index chosen from isHigh means the same in either case.
			if (isJJG)
            {
                PressureSwitchValueList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_HIGHSWITCHVALUE"));
                PressureSwitchValueList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_LOWSWITCHVALUE"));
            }
            else
            {
                PressureSwitchValueList.Add(LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_SETPRESSURE"));
                PressureSwitchValueList.Add(LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_RESETPRESSURE"));
            }
			PressureSwitchValueIndex = isHigh ? 0 : 1; 			
			DifferentialGapList=new List<string>(){LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEADBANDMINIMUM"),LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEADBANDMAXIMUM")};
			// Entry 0 is the minimum and entry 1 the maximum, matching the list built on the line
			// above.
			DifferentialGapIndex=isMax?1:0;
		}		
			
		#region Variables
		private string _View;
		private string _Title;
		private string _DUTIndex;
		private PressureSwitchInfo _UUT;
		private SwitchValue _SwitchingValue;
		private bool _IsSwitchOn;
		private PressureCalibrationProfile _Profile;
		private List<string> _PointList;
		private int _PointIndex;
		private List<string> _CycleList;
		private int _CycleIndex;
		private List<string> _DifferentialGapList;
		private int _DifferentialGapIndex;
		private bool _IsShowDifferentialGap;
		private List<string> _PressureSwitchValueList;
		private int _PressureSwitchValueIndex;
		#endregion
		
		#region Properties		
		public string View
		{            
			get { return _View; }
            // Unlike the other setters, this one raises no change notification.
            set { _View=value; }
		}
		public string Title
		{
            get { return _Title; }
            set { this.SetPropertyValue<string>(ref this._Title, value, "Title"); }
		}
		public string DUTIndex
		{
            get { return _DUTIndex; }
            set { this.SetPropertyValue<string>(ref this._DUTIndex, value, "DUTIndex"); }
		}
		public PressureSwitchInfo UUT
		{
            get { return _UUT; }
			set { this.SetPropertyValue<PressureSwitchInfo>(ref this._UUT, value, "UUT"); }
		}
		public SwitchValue SwitchingValue
		{
            get { return _SwitchingValue; }
			set 
			{ 
				// The flag is only resynced when the setter reports a change; a null value turns
				// IsSwitchOn off.
				if(this.SetPropertyValue(ref this._SwitchingValue, value, ()=>this.SwitchingValue))
				{
					IsSwitchOn = value?.CurrentStatus == SwitchStatus.On;
				}
			}
		}
		public bool IsSwitchOn
		{
            get { return _IsSwitchOn; }
			set 
			{ 
				// Writes through to the shared SwitchingValue object, so whoever holds that object
				// sees the new status; when SwitchingValue is null only the flag changes.
				if(this.SetPropertyValue(ref this._IsSwitchOn, value, ()=>this.IsSwitchOn))
				{
					if (SwitchingValue != null)
						SwitchingValue.CurrentStatus = value ? SwitchStatus.On : SwitchStatus.Off;
				}
			}
		}
		public PressureCalibrationProfile Profile
		{
            get { return _Profile; }
            set { this.SetPropertyValue<PressureCalibrationProfile>(ref this._Profile, value, "Profile"); }
		}
		public List<string> PointList
		{
            get { return _PointList; }
            set { this.SetPropertyValue<List<string>>(ref this._PointList, value, "PointList"); }
		}
		public int PointIndex
		{
            get { return _PointIndex; }
            set { this.SetPropertyValue<int>(ref this._PointIndex, value, "PointIndex"); }
		}
		public List<string> CycleList
		{
            get { return _CycleList; }
            set { this.SetPropertyValue<List<string>>(ref this._CycleList, value, "CycleList"); }
		}
		public int CycleIndex
		{
            get { return _CycleIndex; }
            set { this.SetPropertyValue<int>(ref this._CycleIndex, value, "CycleIndex"); }
		}
		public List<string> DifferentialGapList
		{
            get { return _DifferentialGapList; }
            set { this.SetPropertyValue<List<string>>(ref this._DifferentialGapList, value, "DifferentialGapList"); }
		}
		public int DifferentialGapIndex
		{
            get { return _DifferentialGapIndex; }
            set { this.SetPropertyValue<int>(ref this._DifferentialGapIndex, value, "DifferentialGapIndex"); }
		}
		public bool IsShowDifferentialGap
		{
            get { return _IsShowDifferentialGap; }
			set { this.SetPropertyValue<bool>(ref this._IsShowDifferentialGap, value, "IsShowDifferentialGap"); }
		}
		public List<string> PressureSwitchValueList
		{
            get { return _PressureSwitchValueList; }
            set { this.SetPropertyValue<List<string>>(ref this._PressureSwitchValueList, value, "PressureSwitchValueList"); }
		}
		public int PressureSwitchValueIndex
		{
            get { return _PressureSwitchValueIndex; }
            set { this.SetPropertyValue<int>(ref this._PressureSwitchValueIndex, value, "PressureSwitchValueIndex"); }
		}
		
		#endregion

		#region Commands
		public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }		
		#endregion

		#region Methods
		private void OK()
		{
			// Closing with true is the dialog's only action; no values are validated or saved
			// here.
			RaiseCloseRequest(true);
		}
		#endregion
	}
}
