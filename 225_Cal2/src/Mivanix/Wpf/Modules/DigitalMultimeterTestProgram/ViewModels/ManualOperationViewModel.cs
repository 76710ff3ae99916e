/*
 * Drives the manual-operation dialog shown during a multimeter test. It copies the pending changes
 * (DUT lead, knob gear, AC/DC and reference lead) from the owning test program view model, numbers
 * them, and places the reference-port markers from the source's port layout. It then starts a
 * thread that polls the first auto reader's knob every 200 ms and sets IsGearSuccess while the
 * knob is within half a gear step of the expected angle. It also speaks the step list after a
 * sound and runs a one-second timer that repeats the speech every two minutes. OK and the closing
 * command both stop the timer and the polling loop, but only OK raises a close request.
 */
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.Multimeters;

namespace Cal2.Wpf.Modules.DigitalMultimeterTestProgram.ViewModels
{
    public class ManualOperationViewModel : ViewModel {
        /// <summary>
        /// 操作计时定时器
        /// </summary>
        protected System.Timers.Timer operationTimerThread = null;
        /// <summary>
        /// 档位识别线程
        /// </summary>
        protected System.Threading.Thread judgeGearThread = null;
        /// <summary>
        /// 当前是否正在档位识别
        /// </summary>
        protected bool _IsGearReading = false;
        /// <summary>
        /// 语音报警helper
        /// </summary>
        private ACalAlarmAudioHelper AudioHelper = new ACalAlarmAudioHelper();

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand OnClosingWindowCommand { get; private set; }

        private MultimeterGearProfile _CurrentGear = null;
        public MultimeterGearProfile CurrentGear {
            get { return _CurrentGear; }
            set { SetPropertyValue(ref _CurrentGear, value, () => CurrentGear); }
        }

        private bool _IsManual = false;
        public bool IsManual {
            get { return _IsManual; }
            set { SetPropertyValue(ref _IsManual, value, () => IsManual); }
        }

        private TimeSpan _OperationTimeSpan = TimeSpan.Zero;
        public TimeSpan OperationTimeSpan {
            get { return _OperationTimeSpan; }
            set { SetPropertyValue(ref _OperationTimeSpan, value, () => OperationTimeSpan); }
        }

        private ObservableCollection<MultimeterPortModel> _Ports;
        public ObservableCollection<MultimeterPortModel> Ports {
            get { return _Ports; }
            set { SetPropertyValue(ref _Ports, value, () => Ports); }
        }

        private bool _IsPortChanged = false;
        public bool IsPortChanged {
            get { return _IsPortChanged; }
            set { SetPropertyValue(ref _IsPortChanged, value, () => IsPortChanged); }
        }

        /// <summary>
        /// The step numbers default to 2, and InitialIndex overwrites only the numbers of steps
        /// that are actually pending.
        /// </summary>
        private int _PortChangedIndex = 2;
        public int PortChangedIndex {
            get { return _PortChangedIndex; }
            set { SetPropertyValue(ref _PortChangedIndex, value, () => PortChangedIndex); }
        }

        private bool _IsRefPortChanged = false;
        public bool IsRefPortChanged {
            get { return _IsRefPortChanged; }
            set { SetPropertyValue(ref _IsRefPortChanged, value, () => IsRefPortChanged); }
        }

        private int _RefPortChangedIndex = 2;
        public int RefPortChangedIndex {
            get { return _RefPortChangedIndex; }
            set { SetPropertyValue(ref _RefPortChangedIndex, value, () => RefPortChangedIndex); }
        }

        private bool _IsGearChanged = false;
        public bool IsGearChanged {
            get { return _IsGearChanged; }
            set { SetPropertyValue(ref _IsGearChanged, value, () => IsGearChanged); }
        }

        private bool _IsGearSuccess = false;
        public bool IsGearSuccess {
            get { return _IsGearSuccess; }
            set { SetPropertyValue(ref _IsGearSuccess, value, () => IsGearSuccess); }
        }

        private int _GearChangedIndex = 2;
        public int GearChangedIndex {
            get { return _GearChangedIndex; }
            set { SetPropertyValue(ref _GearChangedIndex, value, () => GearChangedIndex); }
        }

        private bool _CurrentIsAC = false;
        public bool CurrentIsAC {
            get { return _CurrentIsAC; }
            set { SetPropertyValue(ref _CurrentIsAC, value, () => CurrentIsAC); }
        }

        private bool _IsACDCChanged = false;
        public bool IsACDCChanged {
            get { return _IsACDCChanged; }
            set { SetPropertyValue(ref _IsACDCChanged, value, () => IsACDCChanged); }
        }

        private string _GearChangedImagePath = Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.GearChangedImagePath;
        public string GearChangedImagePath {
            get { return _GearChangedImagePath; }
            set { SetPropertyValue(ref _GearChangedImagePath, value, () => GearChangedImagePath); }
        }

        private string _ACDCChangedImagePath = Cal2.Wpf.ModuleBase.Cal2FileSystem.Instance.ACDCChangedImagePath;
        public string ACDCChangedImagePath {
            get { return _ACDCChangedImagePath; }
            set { SetPropertyValue(ref _ACDCChangedImagePath, value, () => ACDCChangedImagePath); }
        }

        /// <summary>
        /// These four default margins are the same as the fallback dictionary entries for RefV_Ω,
        /// RefΩ_4Wire, RefCOM and RefΩ_4Wire_Com, in that order. They stay in place when a port ID
        /// is missing from PortMarginDics.
        /// </summary>
        private Thickness _RedMargin = new Thickness(0, 0, 125, 125);
        public Thickness RedMargin {
            get { return _RedMargin; }
            set { SetPropertyValue(ref _RedMargin, value, () => RedMargin); }
        }

        private Thickness _RedOhmMargin = new Thickness(0, 0, -125, 125);
        public Thickness RedOhmMargin {
            get { return _RedOhmMargin; }
            set { SetPropertyValue(ref _RedOhmMargin, value, () => RedOhmMargin); }
        }

        private Thickness _BlackMargin = new Thickness(0, 20, 125, 0);
        public Thickness BlackMargin {
            get { return _BlackMargin; }
            set { SetPropertyValue(ref _BlackMargin, value, () => BlackMargin); }
        }

        private Thickness _BlackOhmMargin = new Thickness(0, 0, -125, -20);
        public Thickness BlackOhmMargin {
            get { return _BlackOhmMargin; }
            set { SetPropertyValue(ref _BlackOhmMargin, value, () => BlackOhmMargin); }
        }

        private double _RefPortHeight = 74;
        public double RefPortHeight {
            get { return _RefPortHeight; }
            set { SetPropertyValue(ref _RefPortHeight, value, () => RefPortHeight); }
        }

        private double _RefPortWidth = 50;
        public double RefPortWidth {
            get { return _RefPortWidth; }
            set { SetPropertyValue(ref _RefPortWidth, value, () => RefPortWidth); }
        }

        /// <summary>
        /// This key is replaced by the source's image key when its comm instance implements
        /// IMultiSourcePortLine.
        /// </summary>
        private string _RefSvgResourceKey = "Fluke5730A";
        public string RefSvgResourceKey {
            get { return _RefSvgResourceKey; }
            set { SetPropertyValue(ref _RefSvgResourceKey, value, () => RefSvgResourceKey); }
        }

        private MultimeterRefPortModel _CurrentRefPort = null;
        public MultimeterRefPortModel CurrentRefPort {
            get { return _CurrentRefPort; }
            set { SetPropertyValue(ref _CurrentRefPort, value, () => CurrentRefPort); }
        }

        private MultimeterRefPortModel _CurrentRefComPort = null;
        public MultimeterRefPortModel CurrentRefComPort {
            get { return _CurrentRefComPort; }
            set { SetPropertyValue(ref _CurrentRefComPort, value, () => CurrentRefComPort); }
        }

        /// <summary>
        /// Maps a reference port's byte ID to the margin that places its marker on the source
        /// image.
        /// </summary>
        private Dictionary<byte, Thickness> _PortMarginDics;
        public Dictionary<byte, Thickness> PortMarginDics {
            get { return _PortMarginDics; }
            set { SetPropertyValue(ref _PortMarginDics, value, () => PortMarginDics); }
        }

        private ConfigurableDevice _WorkingMultiSource;
        public ConfigurableDevice WorkingMultiSource {
            get { return _WorkingMultiSource; }
            set { SetPropertyValue(ref _WorkingMultiSource, value, () => WorkingMultiSource); }
        }

        private string _CurrentGearString = null;
        public string CurrentGearString {
            get { return _CurrentGearString; }
            set { SetPropertyValue(ref _CurrentGearString, value, () => CurrentGearString); }
        }

        private GeneralTestProgramViewModel _TestProgramVM;
        public GeneralTestProgramViewModel TestProgramVM {
            get { return _TestProgramVM; }
            set { SetPropertyValue(ref _TestProgramVM, value, () => TestProgramVM); }
        }

        private bool _IsOnlyOneIndex = false;
        public bool IsOnlyOneIndex
        {
            get { return _IsOnlyOneIndex; }
            set { SetPropertyValue(ref _IsOnlyOneIndex, value, () => IsOnlyOneIndex); }
        }

        private bool _IsOhmGear = false;
        public bool IsOhmGear
        {
            get { return _IsOhmGear; }
            set { SetPropertyValue(ref _IsOhmGear, value, () => IsOhmGear); }
        }

        public string View
        {
            get { return "ManualOperationView"; }
        }

        public ManualOperationViewModel(GeneralTestProgramViewModel vm)
        {
            // Initial does all the setup and also starts the polling thread, the speech thread and
            // the timer, so building this view model already starts that background work.
            OKCommand = new DelegateCommand(OK);
            Initial(vm);
            OnClosingWindowCommand = new DelegateCommand(Closed);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initial(GeneralTestProgramViewModel vm)
        {
            TestProgramVM = vm;
            CurrentGear = TestProgramVM.CurrentGear;
            CurrentRefComPort = TestProgramVM.CurrentRefComPort;
            CurrentRefPort = TestProgramVM.CurrentRefPort;
            WorkingMultiSource = TestProgramVM.WorkingMultiSource;
            // Ports and IsManual come from the first UUT panel. If that panel is not a
            // DigitalMultimeterTestPanelViewModel, the as-cast yields null and the member access
            // throws.
            Ports = (TestProgramVM.UUTTestPanels[0] as DigitalMultimeterTestPanelViewModel).Ports;

            IsGearChanged = TestProgramVM.IsGearChanged;
            IsRefPortChanged = TestProgramVM.IsRefPortChanged;
            IsPortChanged = TestProgramVM.IsPortChanged;
            CurrentIsAC = TestProgramVM.CurrentIsAC;
            IsACDCChanged = TestProgramVM.IsACDCChanged;
            CurrentGearString = TestProgramVM.CurrentGearString;
            IsManual = (TestProgramVM.UUTTestPanels[0] as DigitalMultimeterTestPanelViewModel).IsManual;
            // True only for a benchtop meter on an ohm gear; later in Initial it switches on the
            // four-wire marker margins.
            IsOhmGear = TestProgramVM.IsBenchtopMultimeter && CurrentGear.IsOhmGear;
            IsGearSuccess = false;

            //如果AC/DC更换 则使用AC/DC的Image 
            if (!IsGearChanged && IsACDCChanged)
            {
                // This happens before InitialIndex, so an AC/DC-only change gets a step number and
                // is spoken with the gear phrase. For example, IsGearChanged false and
                // IsACDCChanged true give a gear step shown with the AC/DC image.
                IsGearChanged = true;
                GearChangedImagePath = ACDCChangedImagePath;
            }

            if (TestProgramVM.IsBenchtopMultimeter)
            {
                // Benchtop meters never show the gear step, even one turned on by the AC/DC branch
                // above. Knob polling does not depend on this flag; it depends only on the range's
                // gear position index.
                IsGearChanged = false;
            }

            // Must run after the flag adjustments above, so that only the steps still pending are
            // numbered.
            InitialIndex();

            // When the source's comm instance implements IMultiSourcePortLine, it supplies the
            // marker layout, image key and port size. Otherwise a fixed five-port margin table is
            // used.
            IMultiSourcePortLine sourceLine = WorkingMultiSource.CommInstance as IMultiSourcePortLine;
            List<MultimeterRefPort> ports = new List<MultimeterRefPort>() { MultimeterRefPort.RefV_Ω, MultimeterRefPort.RefCOM, MultimeterRefPort.RefmA };
            if (sourceLine != null)
            {
                PortMarginDics = sourceLine.GetPortMarginDics();
                RefSvgResourceKey = sourceLine.GetImageKey();
                RefPortWidth = sourceLine.GetPortWidth();
                RefPortHeight = sourceLine.GetPorHeight();
                ports = sourceLine.GetMultimeterPorts();
            }
            else
            {
                PortMarginDics = new Dictionary<byte, Thickness>() {
                    { MultimeterRefPort.RefCOM.ID,new Thickness(0,20,125,0)},
                    { MultimeterRefPort.RefV_Ω.ID,new Thickness(0,0,125,125)},
                    { MultimeterRefPort.RefmA.ID,new Thickness(0,0,125,125) },
                    { MultimeterRefPort.RefΩ_4Wire_Com.ID ,new Thickness(0,0,-125,-20)},
                    { MultimeterRefPort.RefΩ_4Wire.ID,new Thickness(0,0,-125,125)}
                };
            }

            // Each marker moves only when its port's ID is found in the dictionary; otherwise it
            // keeps its default margin.
            if (CurrentRefComPort != null)
            {
                if (PortMarginDics.Keys.Contains(CurrentRefComPort.ID)) BlackMargin = PortMarginDics[CurrentRefComPort.ID];
            }

            if (CurrentRefPort != null)
            {
                if (PortMarginDics.Keys.Contains(CurrentRefPort.ID)) RedMargin = PortMarginDics[CurrentRefPort.ID];
            }

            if (IsOhmGear)
            {
                // These lookups use the indexer directly, so the dictionary must contain both
                // four-wire IDs. The fallback table does, but a source-supplied table without them
                // makes this throw KeyNotFoundException.
                BlackOhmMargin = PortMarginDics[MultimeterRefPort.RefΩ_4Wire_Com.ID];
                RedOhmMargin = PortMarginDics[MultimeterRefPort.RefΩ_4Wire.ID];
            }

            // Runs before the speech and the timer start, so knob polling is already running while
            // the instructions play.
            JudgeCurrentGear();

            SpeakInformation();

            OperationTimeSpan = TimeSpan.Zero;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
            operationTimerThread = new System.Timers.Timer(1000);
            operationTimerThread.Elapsed += new ElapsedEventHandler(OperationTimerThread_Elapsed);
            operationTimerThread.Start();
        }

        /// <summary>
        /// 播报信息
        /// </summary>
        private void SpeakInformation()
        {
            // Builds the spoken text on a new thread: a lead-in, then for each pending step its
            // number (left out when only one step is pending) and its phrase, each followed by a
            // semicolon. For example, with port and gear pending it gives the lead-in, "1;", the
            // DUT line phrase, "2;", then the DUT gear phrase.
            Thread thread = new Thread(() =>
            {
                StringBuilder str = new StringBuilder();
                str.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DMM_COMPLETE_FOLLOWING"));
                if (IsPortChanged)
                {
                    if (!IsOnlyOneIndex) str.Append(string.Format("{0};", PortChangedIndex));
                    str.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DMM_DUT_LINE_SPEAK") + ";");
                }

                if (IsGearChanged)
                {
                    if (!IsOnlyOneIndex) str.Append(string.Format("{0};", GearChangedIndex));
                    str.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DMM_DUT_GEAR_SPEAK") + ";");
                }

                if (IsRefPortChanged)
                {
                    if (!IsOnlyOneIndex) str.Append(string.Format("{0};", RefPortChangedIndex));
                    str.Append(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DMM_REF_LINE_SPEAK") + ";");
                }

                // The sound is played through the dispatcher, and only if the message sound file
                // exists.
                DispatcherBeginInvoke(new Action(() =>
                { 
                    if (System.IO.File.Exists(Cal2FileSystem.Instance.MessageSoundFile))
                    {
                        AudioHelper.PlayMusic(Cal2FileSystem.Instance.MessageSoundFile);
                    }
                }));
                // The two-second pause lets the sound start before the speech.
                Thread.Sleep(2000);
                ACalSpeechHelper.Instance.StartInstantSpeak(str.ToString(), true, 80, 1);
            });
            thread.Start();
        }

        private void JudgeCurrentGear()
        {
            // Knob checking needs a nonzero gear position index on the current range, non-null
            // gear data, a position with that index and an angle that is not NaN. If any of these
            // is missing, no thread starts and IsGearSuccess stays false.
            MultimeterGearPositionInfo info = (TestProgramVM.CalibrationProfile as DigitalMultimeterCalibrationProfile).Model.GearPositionInfo;
            int gearPositionIndex = TestProgramVM.CurrentRange.GearPositionIndex;
            if (gearPositionIndex != 0)
            {
                if (info != null && info.GearPositions != null)
                {
                    GearPosition currentGearPosition = info.GearPositions.FirstOrDefault(t => t.Index == gearPositionIndex);
                    if (currentGearPosition != null)
                    {
                        // The tolerance is half the angle between neighbouring gears. For example,
                        // with start 30, end 330 and 11 gears, the interval is 300 / 10 = 30 and
                        // the tolerance is 15. With an expected angle of 90, a reading of 100
                        // passes and a reading of 110 fails.
                        double interval = CalculateInterval(info.StartAngle, info.EndAngle, info.GearCount);
                        double currentAngle = currentGearPosition.Angle;
                        if (!double.IsNaN(currentAngle))
                        {
                            _IsGearReading = true;
                            judgeGearThread = new System.Threading.Thread(() =>
                            {
                                // Each fourth NaN reading since the last reset clears
                                // IsGearSuccess, so up to three NaN readings keep the last result.
                                // A valid reading does not reset the counter.
                                int continueNaNCount = 0;
                                while (_IsGearReading)
                                {
                                    try
                                    {
                                        // The sleep comes at the top of each pass, so the continue
                                        // paths below are also spaced 200 ms apart.
                                        System.Threading.Thread.Sleep(200);
                                        double targetAngle = 0;
                                        if (!IsACDCChanged)
                                        {
                                            // Without an AC/DC change only the knob angle matters,
                                            // and it is read from the first auto reader.
                                            targetAngle = TestProgramVM.SolutionAutoReaders[0].GetKnobAngle();
                                        }
                                        else
                                        {
                                            // After an AC/DC change the knob must also report the expected AC/DC mode;
                                            // until it does, the check fails regardless of angle.
                                            KnobGearInfo knobGearInfo = TestProgramVM.SolutionAutoReaders[0].GetKnobGearInfo();
                                            if (knobGearInfo.IsAC != CurrentIsAC)
                                            {
                                                IsGearSuccess = false;
                                                continue;
                                            }
                                            targetAngle = knobGearInfo.Angle;
                                        }
                                        if (double.IsNaN(targetAngle))
                                        {
                                            continueNaNCount++;
                                            if (continueNaNCount > 3)
                                            {
                                                IsGearSuccess = false;
                                                continueNaNCount = 0;
                                            }
                                            continue;
                                        }
                                        if (CalculateDeviation(currentAngle, targetAngle) < interval / 2)
                                        {
                                            IsGearSuccess = true;
                                        }
                                        else
                                        {
                                            IsGearSuccess = false;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        
                                    }
                                }
                            });
                            judgeGearThread.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 计算角度偏移
        /// </summary>
        private double CalculateDeviation(double angle1, double angle2)
        {
            // Returns the shorter arc between the two angles, from 0 to 180. For example, 350 and
            // 10 differ by 340 after normalizing, so the result is 360 - 340 = 20.
            double normalizedAngle1 = NormalizeAngle(angle1);
            double normalizedangle2 = NormalizeAngle(angle2);
            double difference = Math.Abs(normalizedAngle1 - normalizedangle2);
            if (difference > 180)
            {
                return 360 - difference;
            }
            else
            {
                return difference;
            }
        }

        /// <summary>
        /// 计算差值
        /// </summary>
        private double CalculateInterval(double startAngle, double endAngle, int gearCount)
        {
            // With fewer than two gears the interval is 0, so the tolerance is 0. Since a
            // deviation is never negative, the knob check can then never succeed.
            if (gearCount < 2)
                return 0;
            // 将起始角度和结束角度规范化到0到360度之间
            double normalizedStart = NormalizeAngle(startAngle);
            double normalizedEnd = NormalizeAngle(endAngle);

            double delta = normalizedEnd - normalizedStart;
            // When the end angle comes before the start angle after normalizing, the range crosses
            // 0. For example, start 300 and end 60 give -240 + 360 = 120.
            if (delta < 0)
                delta += 360;

            // 计算相邻档位的角度差
            return delta / (gearCount - 1);
        }

        private double NormalizeAngle(double angle)
        {
            // In C#, % keeps the sign of the dividend, so -30 % 360 is -30, which the branch below
            // turns into 330. An input of 720 becomes 0.
            double normalized = angle % 360;
            if (normalized < 0)
            {
                normalized += 360;
            }
            return normalized;
        }

        private void InitialIndex()
        {
            // Numbers the pending steps one after another in the order DUT lead, gear, reference
            // lead. For example, with only gear and reference pending, the gear step is 1 and the
            // reference step is 2, while PortChangedIndex keeps its default of 2. IsOnlyOneIndex
            // becomes true when exactly one step is pending, which drops the numbers from the
            // speech.
            int i = 0;
            if (IsPortChanged)
            {
                i++;
                PortChangedIndex = i;
            }

            if (IsGearChanged)
            {
                i++;
                GearChangedIndex = i;
            }

            if (IsRefPortChanged)
            {
                i++;
                RefPortChangedIndex = i;
            }
            IsOnlyOneIndex = i == 1;
        }

        private void StopTimer()
        {
            // This can run more than once, for example through OK and then Closed. The null check
            // means a second call only resets OperationTimeSpan to zero.
            if (operationTimerThread != null)
            {
                operationTimerThread.Stop();
                operationTimerThread = null;
            }
            OperationTimeSpan = TimeSpan.Zero;
        }

        private void OperationTimerThread_Elapsed(object sender, ElapsedEventArgs e)
        {
            OperationTimeSpan = OperationTimeSpan.Add(new TimeSpan(0, 0, 1));
            // The timer adds whole seconds, so TotalSeconds is an exact integer and the speech
            // repeats at 120 s, 240 s and so on, after the first one from Initial.
            if (OperationTimeSpan.TotalSeconds % 120 == 0)
            {
                SpeakInformation();
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void OK()
        {
            // The polling thread sees the cleared flag only after its current sleep, so it may
            // still set IsGearSuccess once more.
            StopTimer();
            _IsGearReading = false;
            RaiseCloseRequest(true);
        }

        private void Closed()
        {
            // Stops the same work as OK but raises no close request.
            _IsGearReading = false;
            StopTimer();
        }
    }
}
