/*
 * Hosts a dialog that edits and saves a process-calibration profile for a test-program
 * configuration. The constructor asks a factory for a profile editor that matches the
 * configuration's UUT type and initializes it. Save validates and persists through that editor,
 * then rebuilds Profile.TestProgramPoints from Profile.Points in an order that depends on the
 * division method, the industry standard and whether the range is compound. It then assigns the
 * profile back to the configuration and closes the dialog. A failed check returns early and an
 * exception goes to ExceptionHelper, so the dialog stays open in both cases.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public partial class ProcessProfileWindowViewModel : ViewModel
    {
        private string _Title;
        /// <summary>
        /// Shared with the caller; Save assigns the edited profile into it before closing.
        /// </summary>
        private TestProgramConfiguration testConfig = null;

        public ProcessProfileWindowViewModel(TestProgramConfiguration config)
        {
            testConfig = config;

            // The UUT type must be one that CreateProfileViewModel handles, because for any other
            // type it returns null and the initialization calls that follow would dereference
            // null.
            ProfileData = CreateProfileViewModel();
            ProfileData.InitializeCurrentViewModelData();
            ProfileData.InitPointProfile();

            SearchCommand = new DelegateCommand(SearchProfile);
            OKCommand = new DelegateCommand(Save);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_PROFILE");
        }

        public string Title
        {
            get { return this._Title; }
            set { this.SetPropertyValue<string>(ref this._Title, value, "Title"); }
        }

        public string View
        {
            get { return "Cal2UIProcessProfileView"; }

        }

        public IDelegateCommand SearchCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Does nothing, as the pressure profile window's search.
        /// </summary>
        public void SearchProfile()
        {
        }

        /// <summary>
        /// Steps run in a fixed order: validate, update points, check values, save, notify saving,
        /// write the ini file, rebuild the test sequence, hand the profile to the configuration,
        /// notify saved, close. A false result from either check stops here with nothing written.
        /// </summary>
        private void Save()
        {
            try
            {
                if (!ProfileData.CanSave())
                {
                    return;
                }
                // The points are updated before CheckPointValue runs, so a failed check returns
                // after this update has already happened.
                ProfileData.UpdateProfilePoints();
                if (!ProfileData.CheckPointValue())
                {
                    return;
                }
                ProfileData.SavePointProfile();
                ProfileData.OnSaving();
                // Persisting to the ini file happens before TestProgramPoints is rebuilt below.
                ProfileData.WriteIntoIniFile(Cal2FileSystem.Instance.CalibrationConfigPath);
                
                // The sequence is rebuilt from scratch on every save, either in a new collection
                // or in the cleared existing one, so repeated saves never append to an older
                // sequence.
                if (ProfileData.Profile.TestProgramPoints == null)
                    ProfileData.Profile.TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
                else
                    ProfileData.Profile.TestProgramPoints.Clear();
				
				//根据国标和序列方式设置校验点及顺序
				if(ProfileData.Profile.DivisionMethod==CalibrationPointDivisionMethod.Symmetric)
				{
					// Under JJG with symmetric division, each point is visited upward and then
					// downward, so both end points appear twice in a row.
					if(ProfileData.TestConfiguration.Configuration.StandardType==MetrologyBase.IndustryStandardType.JJG)
					{					
						// A compound range is handled as two separate symmetric runs, first the
						// negative side and then the positive side.
						Pro_RangeType rangeType = ProfileData.GetRangeType();
						if (rangeType == Pro_RangeType.Compound)
						{
							ObservableCollection<CalibrationPointInfo> pointNegative = new ObservableCollection<CalibrationPointInfo>();
							ObservableCollection<CalibrationPointInfo> pointPositive = new ObservableCollection<CalibrationPointInfo>();
							foreach(CalibrationPointInfo p in ProfileData.Profile.Points)
							{
								// Zero has no negative sign, so it goes to the positive side.
								if(p.SetPoint<0)
									pointNegative.Add(p);
								else
									pointPositive.Add(p);
							}						
							// Negatives are sorted nearest-zero first and positives ascending. For
							// example, points -100, -50, 0, 50, 100 give the sequence -50, -100,
							// -100, -50, 0, 50, 100, 100, 50, 0.
							pointNegative = new ObservableCollection<CalibrationPointInfo>(pointNegative.OrderByDescending(t=>t.SetPoint));
							pointPositive = new ObservableCollection<CalibrationPointInfo>(pointPositive.OrderBy(t=>t.SetPoint));
							
							//负压部分
							for(int i=0;i<pointNegative.Count;i++)
							{
								ProfileData.Profile.TestProgramPoints.Add(pointNegative[i]);
							}
							for(int i=pointNegative.Count-1;i>=0;i--)
							{
								ProfileData.Profile.TestProgramPoints.Add(pointNegative[i]);
							}
							//正压部分
							for(int i=0;i<pointPositive.Count;i++)
							{
								ProfileData.Profile.TestProgramPoints.Add(pointPositive[i]);
							}
							for(int i=pointPositive.Count-1;i>=0;i--)
							{
								ProfileData.Profile.TestProgramPoints.Add(pointPositive[i]);
							}
						}
						else
						{
							// Without a compound range the points are not sorted; the stored order
							// is used as is, then repeated in reverse. For example, 0, 50, 100
							// gives 0, 50, 100, 100, 50, 0.
							foreach(CalibrationPointInfo p in ProfileData.Profile.Points)
							{
								ProfileData.Profile.TestProgramPoints.Add(p);
							}
							for(int i=ProfileData.Profile.Points.Count-1;i>=0;i--)
							{
								ProfileData.Profile.TestProgramPoints.Add(ProfileData.Profile.Points[i]);
							}
						}
					}
					else if(ProfileData.TestConfiguration.Configuration.StandardType==MetrologyBase.IndustryStandardType.ISO17025)
					{
                        // The ISO17025 branch produces the same sequences as the JJG branch above.
                        if (ProfileData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                        {
                            Pro_RangeType rangeType = ProfileData.GetRangeType();
                            if (rangeType == Pro_RangeType.Compound)
                            {
                                ObservableCollection<CalibrationPointInfo> pointNegative = new ObservableCollection<CalibrationPointInfo>();
                                ObservableCollection<CalibrationPointInfo> pointPositive = new ObservableCollection<CalibrationPointInfo>();
                                foreach (CalibrationPointInfo p in ProfileData.Profile.Points)
                                {
                                    if (p.SetPoint < 0)
                                        pointNegative.Add(p);
                                    else
                                        pointPositive.Add(p);
                                }
                                pointNegative = new ObservableCollection<CalibrationPointInfo>(pointNegative.OrderByDescending(t => t.SetPoint));
                                pointPositive = new ObservableCollection<CalibrationPointInfo>(pointPositive.OrderBy(t => t.SetPoint));

                                //负压部分
                                for (int i = 0; i < pointNegative.Count; i++)
                                {
                                    ProfileData.Profile.TestProgramPoints.Add(pointNegative[i]);
                                }
                                for (int i = pointNegative.Count - 1; i >= 0; i--)
                                {
                                    ProfileData.Profile.TestProgramPoints.Add(pointNegative[i]);
                                }
                                //正压部分
                                for (int i = 0; i < pointPositive.Count; i++)
                                {
                                    ProfileData.Profile.TestProgramPoints.Add(pointPositive[i]);
                                }
                                for (int i = pointPositive.Count - 1; i >= 0; i--)
                                {
                                    ProfileData.Profile.TestProgramPoints.Add(pointPositive[i]);
                                }
                            }
                            else
                            {
                                foreach (CalibrationPointInfo p in ProfileData.Profile.Points)
                                {
                                    ProfileData.Profile.TestProgramPoints.Add(p);
                                }
                                for (int i = ProfileData.Profile.Points.Count - 1; i >= 0; i--)
                                {
                                    ProfileData.Profile.TestProgramPoints.Add(ProfileData.Profile.Points[i]);
                                }
                            }
                        }
                        else
                        {
                            foreach (CalibrationPointInfo p in ProfileData.Profile.Points)
                            {
                                ProfileData.Profile.TestProgramPoints.Add(p);
                            }
                        }
					}
					else
					{
						// Symmetric division under any other standard visits each point once, in
						// stored order.
						foreach(CalibrationPointInfo p in ProfileData.Profile.Points)
						{
							ProfileData.Profile.TestProgramPoints.Add(p);
						}
					}
				}
				else//单调序列
				{
					// Monotonic division also visits each point once, in stored order.
					foreach(CalibrationPointInfo p in ProfileData.Profile.Points)
					{
						ProfileData.Profile.TestProgramPoints.Add(p);
					}
				}
                
                // The configuration receives the same profile object that the editor holds, not a
                // copy made here.
                testConfig.Profile = ProfileData.Profile;
                
                ProfileData.OnSaved();
                
                RaiseCloseRequest(true);
            }
            catch(Exception ex)
            {
                // Steps that finished before the exception, such as the ini write, are not undone,
                // and the dialog stays open.
                ExceptionHelper.HandleException(ex);
            }
        }
		
		private Pro_ProfileInfoBaseViewModel _ProfileData;
        public Pro_ProfileInfoBaseViewModel ProfileData
        {
            get { return _ProfileData; }
            set { SetPropertyValue(ref _ProfileData, value, "ProfileData"); }
        }
        /// <summary>
        /// Maps each supported process, flow and loop UUT type ID to its own profile editor, each
        /// built from the same configuration. Any other ID yields null.
        /// </summary>
        private Pro_ProfileInfoBaseViewModel CreateProfileViewModel()
        {
            switch (testConfig.UUTType.UUTTypeID)
            {
                //过程变量-变送器
                case UUTTypeConstant.PRO_TRANSMITTER:
                    return new ProcessTransmitterProfileViewModel(testConfig);
                //过程变量-指示器
                case UUTTypeConstant.PRO_DIGITAL_INDICATOR:
                    return new ProcessIndicatorProfileViewModel(testConfig);
                //过程变量-模拟指示器
                case UUTTypeConstant.PRO_ANALOGUE_INDICATOR:
                    return new AnalogueIndicatorProfileViewModel(testConfig);
                //过程变量-显示器
                case UUTTypeConstant.PRO_TEMPERATURE_DISPLAY:
                   return new ProcessDisplayProfileViewModel(testConfig);
                //过程变量-停电监控器
                case UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR:
                    return new CircuitDetectorProfileViewModel(testConfig);
                //过程变量-动圈显示仪表
                case UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR:
                    return new MovingCoilIndicatorProfileViewModel(testConfig);
                //过程变量-测量记录仪
                case UUTTypeConstant.PRO_MEASUREMENTRECORDER:
                    return new MeasurementRecorderProfileViewModel(testConfig);
                //过程变量-温度开关
                case UUTTypeConstant.PRO_TEMPERATURE_SWITCH:
                    return new TemperatureSwitchProfileViewModel(testConfig);
                //过程变量-温度控制器
                case UUTTypeConstant.PRO_TEMPERATURE_CONTROLLER:
                    return new TemperatureControllerProfileViewModel(testConfig);
                //流量-瞬时流量计
                case UUTTypeConstant.PRO_FLOW_INSTANTANEOUS:
                    return new InstantaneousFlowmetersProfileViewModel(testConfig);
                //流量-转矩式、涡轮式、电磁式
                case UUTTypeConstant.PRO_FLOW_TACHO:
                    return new TachometersVortexMetersProfileViewModel(testConfig);
                //流量-流量积算仪
                case UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER:
                    return new VolumeTotalizersProfileViewModel(testConfig);
                //流量-差压式流量计
                case UUTTypeConstant.PRO_FLOW_DELTAPRESS:
                    return new DeltaPressureFlowmetersProfileViewModel(testConfig);
                //回路-回路模拟指示器
                case UUTTypeConstant.PRO_LOOP_INDICATOR:
                   return new LoopIndicatorsProfileViewModel(testConfig);
                //回路-信号隔离器(或转换器)
                case UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR:
                    return new SignalIsolatorORConverterProfileViewModel(testConfig);
                //回路-传感器(或转换器)
                case UUTTypeConstant.PRO_LOOP_TRANSMITTER:
                    return new SensorORTransmitterProfileViewModel(testConfig);
                //回路-限位开关(或报警器)
                case UUTTypeConstant.PRO_LOOP_LIMITSWITCH:
                    return new LimitSwitchORAlarmProfileViewModel(testConfig);
                
                default:
                  return null;
            }
        }
    }
}
