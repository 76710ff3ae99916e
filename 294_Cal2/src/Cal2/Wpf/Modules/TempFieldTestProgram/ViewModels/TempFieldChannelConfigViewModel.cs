/*
 * Backs a dialog that assigns temperature and humidity probes to the spatial points of one
 * temperature-field model, then checks those assignments against live device readings. The
 * constructor loads the task's probe solutions and matches them to the acquisition device's boards
 * through InitializeDevice, which also builds each probe's channel profile. It then creates one
 * point view per model point the calibration profile collects, marks channels held by other tasks
 * on the same device, and restores a saved assignment. Users select a point and then a probe, or
 * let AutoChannelConfig fill points in order, and ClearChannelConfig resets them. VerifyChannel
 * pushes the profiles to the device and polls readings on a worker thread.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Media;
using Cal2.Core.Extensions;
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpaceModel;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Device.Interfaces.Temperatures;
using Selbera.Comm.Data.Common;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.ModuleBase;
using System.Threading;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.Device.Base.TempFieldTestDevice;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.ViewModels
{
    using SpaceModel = Cal2.SpaceModel.SpaceModel;
    /// <summary>
    /// The probes' IsOccupied flags are the shared state here: the restore path, AutoChannelConfig
    /// and SetProbe all set the flag on the probe they assign, so the same probe is not given to
    /// two points.
    /// </summary>
    public class TempFieldChannelConfigViewModel : ViewModel
    {
        #region 构造函数

        /// <summary>
        /// Leaves every property at its default, so the collections and commands stay null.
        /// </summary>
        public TempFieldChannelConfigViewModel()
        {
        }

        /// <summary>
        /// Order matters: solutions must be loaded before InitializeDevice checks them against the
        /// boards, the probe lists must exist before AnalysisOtherTaskChannelConfig marks channels
        /// used elsewhere, and that marking must come before the saved assignment is restored so
        /// restored points skip those channels.
        /// </summary>
        public TempFieldChannelConfigViewModel(TempFieldTestProgramViewModeBase vm, FieldModel model, TempFieldCalibrationProfile profile)
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_CHANNELCONFIGMAIN");
            TaskViewModel = vm;
            TempFieldModel = model;
            TempFieldProbeSolutions = new ObservableCollection<TempFieldProbeSolution>();
            EnabledProbeSolutions = new ObservableCollection<TempFieldProbeSolution>();
            IsVerifyChannels = false;
            // Each ID from the task view model is looked up again through the DAO; IDs whose
            // lookup returns null are skipped, so this list can be shorter than the task's own.
            var solutionIds = vm.TempFieldProbeSolutions.Select(t => t.ID);
            foreach (var id in solutionIds) // find the one in the database ,and in fact ,it is the same object
            {
                var solution = TempFieldProbeSolutionDAO.GetSolutionByID(id);
                if (solution != null)
                    TempFieldProbeSolutions.Add(solution);
            }
            // On failure the constructor stops here, leaving the commands, SpacePointsView and
            // both probe lists null; InitializeDeviceError and its message carry the reason to the
            // view.
            if (!InitializeDevice())
                return;
            SpacePointsView = new ObservableCollection<SpacePointView>();
            SelectingProbeCommand = new DelegateCommand<object>(SelectingProbe);
            OKCommand = new DelegateCommand(OK);
            VerifyChannelCommand = new DelegateCommand(VerifyChannel);
            AutoChannelConfigCommand = new DelegateCommand(AutoChannelConfig);
            ClearChannelConfigCommand = new DelegateCommand(ClearChannelConfig);
            CloseCommand = new DelegateCommand(Close);
            SetProbeCommand = new DelegateCommand<TempFieldProbeView>(SetProbe);
            TemperatureProbes = new List<TempFieldProbeView>();
            HumidityProbes = new List<TempFieldProbeView>();
            // Probes are split by the box type their solution supports: temperature-box solutions
            // feed TemperatureProbes and process-box solutions feed HumidityProbes, while any
            // other box type contributes nothing. The lists hold the same probe objects whose
            // ChannelProfile InitializeDevice has just set.
            foreach (var item in TempFieldProbeSolutions)
            {
                if (item.SupportBox.ID == DataCollectionBox.TemperatureBox.ID)
                    TemperatureProbes.AddRange(item.ProbesList);
                else if (item.SupportBox.ID == DataCollectionBox.ProcessBox.ID)
                    HumidityProbes.AddRange(item.ProbesList);
            }
            if (TempFieldModel != null)
            {
                // The field model's config is cast to ConceptualFieldModelConfig and turned into
                // the SpaceModel the dialog draws.
                var tempFieldmodel = TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig;
                SpaceModel = ConceptualFieldModelDiagramHelper.GetSpaceModel(tempFieldmodel);
                // Temperature points are added only when at least one calibration point collects
                // temperature data and the model has temperature points; humidity points follow
                // the same rule below. Temperature views therefore come first in the list, then
                // humidity views.
                if (profile.Points.Any(t => (t as TempFieldCalibrationPointInfo).IsCollectTemperatureData) && tempFieldmodel.HasAnyTemperaturePoint())
                {
                    foreach (var item in tempFieldmodel.TemperaturePoints)
                    {
                        SpacePointsView.Add(new SpacePointView(item.Sign, item.Position, TempFieldModel.ID) { IsTemperaturePoint = true });
                    }
                }
                if (profile.Points.Any(t => (t as TempFieldCalibrationPointInfo).IsCollectHumidityData) && tempFieldmodel.HasAnyHumidityPoint())
                {
                    foreach (var item in tempFieldmodel.HumidityPoints)
                    {
                        SpacePointsView.Add(new SpacePointView(item.Sign, item.Position, TempFieldModel.ID) { IsTemperaturePoint = false });
                    }
                }
            }
            SequencingService.SetCollectionSequence(SpacePointsView);
            AnalysisOtherTaskChannelConfig();
            // ChannelConfigData holds a binary-serialized collection of point views. It is used
            // only when its count equals the current point count; otherwise every point starts
            // unassigned.
            if (profile.ChannelConfigData != null && profile.ChannelConfigData.Length > 0)
            {
                var clipPoints = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<SpacePointView>), profile.ChannelConfigData) as ObservableCollection<SpacePointView>;
                if (clipPoints != null && clipPoints.Count == SpacePointsView.Count)
                {
                    foreach (var point in SpacePointsView)
                    {
                        // Saved and current points are matched by Tag and Position. The saved
                        // probe is only a key: the live probe of the same kind with the same box
                        // ID and channel text is taken, and only if it is free, so a channel used
                        // by another task, or already restored to an earlier point, leaves this
                        // point empty.
                        var clonePoint = clipPoints.FirstOrDefault(t => t.Tag == point.Tag && t.Position == point.Position);
                        if (clonePoint != null && clonePoint.Probe != null)
                        {
                            if (point.IsTemperaturePoint)
                                point.Probe = TemperatureProbes.FirstOrDefault(t => t.SupportBoxID == clonePoint.Probe.SupportBoxID && t.ChannelInfo == clonePoint.Probe.ChannelInfo && !t.IsOccupied);
                            else
                                point.Probe = HumidityProbes.FirstOrDefault(t => t.SupportBoxID == clonePoint.Probe.SupportBoxID && t.ChannelInfo == clonePoint.Probe.ChannelInfo && !t.IsOccupied);
                            if (point.Probe != null)
                                point.Probe.IsOccupied = true;
                            // A saved point with no brush gets a random colour from the task view
                            // model; the colour is written to the deserialized copy and then to
                            // the live point. Points without a saved probe get no brush.
                            if (string.IsNullOrEmpty(clonePoint.Brush))
                                clonePoint.Brush = new SolidColorBrush(vm.GetRandomColor()).ToString();
                            point.Brush = clonePoint.Brush;
                        }
                    }
                }
            }
        }

        #endregion 构造函数

        #region 命令
        /// <summary>
        /// Receives the clicked SpacePointView as its parameter.
        /// </summary>
        public IDelegateCommand SelectingProbeCommand { get; private set; }

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand VerifyChannelCommand { get; private set; }

        public IDelegateCommand AutoChannelConfigCommand { get; private set; }

        public IDelegateCommand ClearChannelConfigCommand { get; private set; }

        public IDelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Bound to the overload that takes a TempFieldProbeView, not the parameterless SetProbe.
        /// </summary>
        public IDelegateCommand SetProbeCommand { get; private set; }
        #endregion

        #region 属性

        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }

        /// <summary>
        /// Set to true by InitializeDevice when any check fails; nothing in this class sets it back
        /// to false.
        /// </summary>
        private bool _InitializeDeviceError = false;
        private SpaceModel _SpaceModel;

        public SpaceModel SpaceModel
        {
            get { return _SpaceModel; }
            set { SetPropertyValue(ref _SpaceModel, value, () => this.SpaceModel); }
        }

        private FieldModel _TempFieldModel;
        /// <summary>
        /// 场模型
        /// </summary>
        public FieldModel TempFieldModel
        {
            get { return _TempFieldModel; }
            set { this.SetPropertyValue(ref _TempFieldModel, value, () => this.TempFieldModel); }
        }

        private ObservableCollection<TempFieldProbeSolution> _TempFieldProbeSolutions;
        /// <summary>
        /// 测温套件
        /// </summary>
        public ObservableCollection<TempFieldProbeSolution> TempFieldProbeSolutions
        {
            get { return _TempFieldProbeSolutions; }
            set { this.SetPropertyValue(ref _TempFieldProbeSolutions, value, "TempFieldProbeSolutions"); }
        }

        private ObservableCollection<TempFieldProbeSolution> _EnabledProbeSolutions;
        /// <summary>
        /// 可用的测温套件
        /// </summary>
        public ObservableCollection<TempFieldProbeSolution> EnabledProbeSolutions
        {
            get { return _EnabledProbeSolutions; }
            set { this.SetPropertyValue(ref _EnabledProbeSolutions, value, "EnabledProbeSolutions"); }
        }


        private ObservableCollection<SpacePointView> _SpacePointsView;
        /// <summary>
        /// 通道分配
        /// </summary>
        public ObservableCollection<SpacePointView> SpacePointsView
        {
            get { return _SpacePointsView; }
            set { this.SetPropertyValue(ref _SpacePointsView, value, "SpacePointsView"); }
        }


        private List<TempFieldProbeView> _TemperatureProbes;
        /// <summary>
        /// 可用温度探头
        /// </summary>
        public List<TempFieldProbeView> TemperatureProbes
        {
            get { return _TemperatureProbes; }
            set { this.SetPropertyValue(ref _TemperatureProbes, value, "TemperatureProbes"); }
        }


        private List<TempFieldProbeView> _HumidityProbes;
        /// <summary>
        /// 可用湿度探头
        /// </summary>
        public List<TempFieldProbeView> HumidityProbes
        {
            get { return _HumidityProbes; }
            set { this.SetPropertyValue(ref _HumidityProbes, value, "HumidityProbes"); }
        }



        public bool InitializeDeviceError
        {
            get { return _InitializeDeviceError; }
            set { SetPropertyValue(ref _InitializeDeviceError, value, "InitializeDeviceError"); }
        }


        /// <summary>
        /// Each failed check appends to this text; because InitializeDevice returns at the first
        /// failure, one constructor run adds one message (after whatever
        /// ValidateAndInitializeTestSolution wrote into its builder).
        /// </summary>
        private string _InitializeDeviceErrorMessage = "";
        /// <summary>
        /// 初始化通道分配错误信息
        /// </summary>
        public string InitializeDeviceErrorMessage
        {
            get { return _InitializeDeviceErrorMessage; }
            set { SetPropertyValue(ref _InitializeDeviceErrorMessage, value, "InitializeDeviceErrorMessage"); }
        }



        private TempFieldTestProgramViewModeBase _TaskViewModel;

        public TempFieldTestProgramViewModeBase TaskViewModel
        {
            get { return _TaskViewModel; }
            set { this.SetPropertyValue(ref _TaskViewModel, value, "TaskViewModel"); }
        }

        /// <summary>
        /// False at construction and after ClearChannelConfig; VerifyChannel sets it true once the
        /// device has accepted the channel profiles and DAQ mode, before any reading is taken.
        /// </summary>
        private bool _IsVerifyChannels;
        /// <summary>
        /// 是否可以编辑通道分配
        /// </summary>
        public bool IsVerifyChannels
        {
            get { return _IsVerifyChannels; }
            set { this.SetPropertyValue(ref _IsVerifyChannels, value, "IsVerifyChannels"); }
        }

        /// <summary>
        /// True while a verification thread runs; VerifyChannel, AutoChannelConfig and
        /// ClearChannelConfig return at once while it is set, and the thread's finally block clears
        /// it.
        /// </summary>
        private bool _IsVerifyingChannels;
        /// <summary>
        /// 是否可以按下校对按钮
        /// </summary>
        public bool IsVerifyingChannels
        {
            get { return _IsVerifyingChannels; }
            set { this.SetPropertyValue(ref _IsVerifyingChannels, value, "IsVerifyingChannels"); }
        }

        /// <summary>
        /// Holds the ChannelInfoWithBoxNo strings of probes assigned in other tasks on the same
        /// device; rebuilt from scratch by each AnalysisOtherTaskChannelConfig call.
        /// </summary>
        private List<string> _OccupiedChannels;

        /// <summary>
        /// 在当前任务之前发送已经被占用的通道
        /// </summary>
        public List<string> OccupiedChannels
        {
            get { return _OccupiedChannels; }
            set { this.SetPropertyValue(ref _OccupiedChannels, value, "OccupiedChannels"); }
        }

        #endregion

        #region 方法
        /// <summary>
        /// Closes with a true result; nothing is persisted here, the assignments remain in
        /// SpacePointsView.
        /// </summary>
        public void OK()
        {
            this.RaiseCloseRequest(true);
        }
        public void Close()
        {
            this.RaiseCloseRequest(false);
        }


        public void SetProbe()
        {
        }

        public void VerifyChannel()
        {
            // Verification needs every point to have a probe with a channel profile; one
            // unassigned point makes it return with no message.
            if (SpacePointsView == null || SpacePointsView.Any(t => t.Probe == null || t.Probe.ChannelProfile == null))
                return;
            if (IsVerifyingChannels)
                return;
            IsVerifyingChannels = true;
            // All with a lambda that always returns true serves as a for-each; the lambda must
            // keep returning true or the walk stops early. Old readings are cleared so the success
            // check below sees only fresh ones.
            SpacePointsView.All(t => { t.VerifyValue = string.Empty; return true; });
            var channels = SpacePointsView.Select(t => t.Probe.ChannelProfile).Where(t => t != null).ToList();
            // The device objects and the digit settings are read on the calling thread and
            // captured before the worker starts.
            var blender = TempFieldCalTaskManager.Instance.BlendTaskDictionary[this.TaskViewModel.WorkingTempFieldTestDevice];
            var tempFieldDevice = blender.WorkingTempFieldTestDevice.CommInstance as ITempFieldTestDevice;
            var tempDigits = TaskViewModel.DUTPanel.UUTInfo.TemperatureDataDigits;
            var humDigitas = TaskViewModel.DUTPanel.UUTInfo.HumidityDataDigits;
            // Device I/O and the polling sleeps run on a new thread, so VerifyChannel returns
            // right after starting it; message boxes are shown from that thread.
            var thread = new Thread(() =>
            {
                try
                {
                    if (tempFieldDevice != null)
                    {
                        StringBuilder message = new StringBuilder();
                        // Setup order is channel profiles, then DAQ mode, then device clock, scan
                        // config and scan start; a failed profile or DAQ-mode step shows a message
                        // and returns, and the finally block still clears the busy flag and stops
                        // the scan.
                        if (!blender.SetChannelProfile(channels, true, TaskViewModel, out message))
                        {
                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_SETCHANNELCONFIGFAILED"), 0);
                            return;
                        }
                        if (!tempFieldDevice.SetDAQModel())
                        {
                            ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_SETDAQMODELFAILED"), 0);
                            return;
                        }
                        IsVerifyChannels = true;
                        var success = false;
                        var tryCount = 0;
                        // The device clock is set to this start time and the reading query is
                        // passed a time 10 seconds earlier.
                        var startTimeTick = DateTime.Now;
                        tempFieldDevice.SetSystemDateTiem(startTimeTick);
                        // If the scan config or the scan start is refused, no polling happens and
                        // no message is shown, so every VerifyValue stays empty.
                        if (tempFieldDevice.SetDAQScanConfig(new DAQScanConfig(0, 100)))
                          if (tempFieldDevice.StartDAQScan())
                        {
                            // Polls at most 5 rounds, each waiting 100 ms per point plus 1 s; with
                            // 12 points a round waits 2.2 s, so up to 11 s in all. The loop ends
                            // early once every point has a VerifyValue.
                            do
                            {
                                try
                                {
                                    Thread.Sleep(SpacePointsView.Count * 100 + 1000);
                                    tryCount++;
                                    var allDatas = tempFieldDevice.GetAllMeasureValue(startTimeTick.AddSeconds(-10));
                                    if (allDatas != null)
                                    {
                                        var data= allDatas.FirstOrDefault();
                                        foreach (var probe in SpacePointsView)
                                        {
                                            // Records are searched by the probe's
                                            // ChannelInfoWithBoxNo; a point whose channel is in no
                                            // record keeps an empty VerifyValue, which keeps the
                                            // loop going.
                                            if (probe.Probe != null && allDatas.Any(t => t.AllChannelData.ContainsKey(probe.Probe.ChannelInfoWithBoxNo)))
                                            {
                                                // The value comes from the first record that holds
                                                // the channel, matching the check above.
                                                var detectValue = allDatas.First(t => t.AllChannelData.ContainsKey(probe.Probe.ChannelInfoWithBoxNo)).AllChannelData[probe.Probe.ChannelInfoWithBoxNo];
                                                // Temperatures are rounded to the task's temperature
                                                // digits and shown with their unit; current or
                                                // voltage readings are converted to %RH only when
                                                // the probe is a VirtualHumidityProbeView. Any other
                                                // value type leaves VerifyValue empty, while an
                                                // empty reading shows "---", which counts as a
                                                // result.
                                                if (!detectValue.IsEmpty())
                                                {
                                                    if (detectValue is Temperature)
                                                        probe.VerifyValue = string.Format("{0} {1}", Util.DecimalDigitsRound.Round(detectValue.Value, tempDigits), detectValue.Unit);
                                                    else if (detectValue is Cal2.MetrologyBase.Electricity.Current || detectValue is Cal2.MetrologyBase.Electricity.Voltage)
                                                    {
                                                        var humidityProbe = probe.Probe as VirtualHumidityProbeView;
                                                        if (humidityProbe != null)
                                                        {
                                                                probe.VerifyValue = string.Format("{0} {1}", Util.DecimalDigitsRound.Round(humidityProbe.ConverterToHumidity(detectValue).Value, humDigitas), "%RH");
                                                        }
                                                    }
                                                }
                                                else
                                                { probe.VerifyValue = "---"; }
                                            }
                                        }
                                    }
                                }
                                catch { }
                                finally
                                {
                                    // Computed in finally, so a round that throws still counts as
                                    // a try and still updates the success check; its exception is
                                    // dropped by the empty catch.
                                    success = SpacePointsView.All(t => !string.IsNullOrEmpty(t.VerifyValue));
                                }
                            } while (!success && tryCount < 5);
                        }
                    }
                    else
                    {
                        ACalMessageBox.ShowInfoWithCountDown(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NOTFOUNDTEMPFIELDDEVICE"), 0);
                        return;
                    }
                }
                finally
                {
                    // Runs on every exit path, including the early returns after failed setup and
                    // when no device was found.
                    IsVerifyingChannels = false;
                    // StopDAQScan is called even when the scan was never started.
                    if (tempFieldDevice != null)
                        tempFieldDevice.StopDAQScan();
                }
            });
            thread.Start();
        }

        /// <summary>
        /// 自动通道配置
        /// </summary>
        public void AutoChannelConfig()
        {
            // Clears first, which also re-marks other tasks' channels, then gives each point, in
            // list order, the first free probe of its kind. With three temperature points and two
            // free temperature probes, the first two points get them and the third stays empty.
            if (IsVerifyingChannels)
                return;
            ClearChannelConfig();
            foreach (var item in SpacePointsView)
            {
                if (item.IsTemperaturePoint)
                    item.Probe = TemperatureProbes.FirstOrDefault(t => !t.IsOccupied);
                else
                    item.Probe = HumidityProbes.FirstOrDefault(t => !t.IsOccupied);
                if (item.Probe != null)
                    item.Probe.IsOccupied = true;
            }
        }

        /// <summary>
        /// 清空所有通道配置
        /// </summary>
        public void ClearChannelConfig()
        {
            if (IsVerifyingChannels)
                return;
            // Drops each point's probe, selection and verification reading.
            SpacePointsView.All(t => { t.Probe = null; t.IsCollecting = false; t.VerifyValue = ""; return true; });
            // Frees every probe of every solution, including ones other tasks use, which is why
            // the next call marks those again.
            TempFieldProbeSolutions.All(t => { t.ProbesList.All(x => { x.IsOccupied = false; return true; }); return true; });
            AnalysisOtherTaskChannelConfig();
            IsVerifyChannels = false;
        }

        /// <summary>
        /// 初始化设备，匹配可用的通道组合方案
        /// </summary>
        /// <returns></returns>
        public bool InitializeDevice()
        {
            // Checks run in this order: task-level validation, board count, a primary box for
            // temperature-box solutions, a secondary box for process-box solutions; the first
            // failure sets the error flag, appends its message and returns false.
            StringBuilder message = new StringBuilder();
            if (!TaskViewModel.ValidateAndInitializeTestSolution(out message))
            {
                InitializeDeviceError = true;
                InitializeDeviceErrorMessage += message.ToString();
                return false;
            }
            var channelProfile = (TempFieldCalTaskManager.Instance.BlendTaskDictionary[this.TaskViewModel.WorkingTempFieldTestDevice].WorkingTempFieldTestDevice.CommInstance as IGetDataAcquisitionChannelProfile);
            // Front-panel boards are left out before counting; two solutions with only one other
            // board fail the count check.
            var boards = channelProfile.GetChannelProfile().Where(t => t.BoardType != DataAcquisitionBoardType.FrontPanel).ToList();
            if (boards.Count < this.TempFieldProbeSolutions.Count)
            {
                InitializeDeviceError = true;
                InitializeDeviceErrorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_LACKBOXS");
                return false;
            }

            if (this.TempFieldProbeSolutions.Any(t => t.SupportBox.ID == DataCollectionBox.TemperatureBox.ID) && !boards.Any(t => t.BoardType == DataAcquisitionBoardType.PrimaryBox))
            {
                InitializeDeviceError = true;
                InitializeDeviceErrorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_LACKONCEBOXS");
                return false;
            }

            if (this.TempFieldProbeSolutions.Any(t => t.SupportBox.ID == DataCollectionBox.ProcessBox.ID) && !boards.Any(t => t.BoardType == DataAcquisitionBoardType.SecondaryBox))
            {
                InitializeDeviceError = true;
                InitializeDeviceErrorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_LACKSECONDBOXS");
                return false;
            }
            // Each solution is matched to a board whose serial number equals its BoxNo; unmatched
            // solutions are skipped and not enabled. Probes of a matched solution get the prefix
            // "CH" plus the board number, e.g. "CH2-" for board 2.
            foreach (var probesolution in TempFieldProbeSolutions)
            {
                var board = boards.FirstOrDefault(t => t.SerialNumber == probesolution.BoxNo);
                if (board == null)
                    continue;
                var boxpre = string.Format("CH{0}-", board.BoardNumber);
                foreach (var probe in probesolution.ProbesList)
                {
                    probe.BoxIndex = boxpre;
                    // Wire types above 2 map to a whole channel with the probe's description; wire
                    // type 2 maps to a sub-channel inside a parent channel; other wire types, and
                    // probes with no matching channel, get no profile here.
                    if (probe.WireType > 2)   //3线制、4线制式4通道
                    {
                        var channel = board.Channels.FirstOrDefault(t => t.Description == probe.ChannelInfoWithBoxNo);
                        if (channel != null)
                        {
                            // A clone of the board's channel is passed, and SetChannelProfiel
                            // writes its settings onto that clone.
                            SetChannelProfiel(channel.Clone(), probe);
                        }
                    }
                    else if (probe.WireType == 2) //双线制是双通道
                    {
                        var parentchannel = board.Channels.FirstOrDefault(t => t.SubChannelInfoList.Any(x => x.Description == probe.ChannelInfoWithBoxNo));
                        if (parentchannel != null)
                        {
                            SetChannelProfiel(parentchannel.SubChannelInfoList.FirstOrDefault(t => t.Description == probe.ChannelInfoWithBoxNo).Clone(), probe);
                        }
                    }
                }
                EnabledProbeSolutions.Add(probesolution);
            }
            // Succeeds only if at least one solution matched a board.
            if (EnabledProbeSolutions.Count == 0)
            {
                InitializeDeviceError = true;
                InitializeDeviceErrorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_DEVICEDOESNOTMATCHSCHEME");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks every program view model sharing this device except the one with this task's ID
        /// and gathers the channels of their assigned probes. Each channel marks the first matching
        /// temperature probe, or else the first matching humidity probe, as occupied; flags are
        /// only set, never cleared, so callers clear them first as ClearChannelConfig does.
        /// </summary>
        public void AnalysisOtherTaskChannelConfig()
        {
            var blend = TempFieldCalTaskManager.Instance.BlendTaskDictionary[this.TaskViewModel.WorkingTempFieldTestDevice];
            if (blend == null)
                return;
            OccupiedChannels = new List<string>();
            foreach (TempFieldTestProgramViewModeBase item in blend.BlendTestProgramViewModelList)
            {
                if (item.CalibrationTask.TaskID == this.TaskViewModel.CalibrationTask.TaskID)
                    continue;
                // Expects every channel view of the other tasks to have a probe.
                OccupiedChannels.AddRange(item.ChannelViews.Select(t => t.Probe.ChannelInfoWithBoxNo));
            }
            foreach (var channel in OccupiedChannels)
            {
                if (TemperatureProbes.Any(t => t.ChannelInfoWithBoxNo == channel))
                    TemperatureProbes.FirstOrDefault(t => t.ChannelInfoWithBoxNo == channel).IsOccupied = true;
                else if (HumidityProbes.Any(t => t.ChannelInfoWithBoxNo == channel))
                    HumidityProbes.FirstOrDefault(t => t.ChannelInfoWithBoxNo == channel).IsOccupied = true;
            }
        }


        /// <summary>
        /// Binds the channel to the probe and sets the common acquisition settings: medium rate
        /// without filter, 5 times, no filtering method and calibration item type 1.
        /// </summary>
        public void SetChannelProfiel(DataAcquisitionChannelInfoBase channel, TempFieldProbeView probe)
        {
            if (channel == null || probe == null)
                return;
            probe.ChannelProfile = channel;
            probe.ChannelProfile.Rate = DataAcquisitionRate.MediumUnableFilter;
            probe.ChannelProfile.Times = 5;
            probe.ChannelProfile.DataFilterMethod = DataCollectorFilteringMethod.None;
            channel.CurrentCalItemType = 1;
            // Virtual probes are configured from their own data: wire type, serial built as
            // description plus sub-type name, sensor name and internal CJC. One of the two device
            // type IDs below gets a 100 mV voltage gear with thermocouple auto range, the other a
            // 1 kΩ resistance gear with RTD auto range; any other ID leaves gear and range
            // untouched.
            if (probe.IsVirtualProbe)
            {
                probe.ChannelProfile.RTDWireType = (byte)probe.WireType;
                probe.ChannelProfile.SensorSN = string.Format("{0}-{1}", probe.ChannelProfile.Description, probe.SubTypeName);
                probe.ChannelProfile.SensorName = probe.SubTypeName;
                probe.ChannelProfile.CJCType = CJCType.InnerCJC;
                if (probe.SystemDeviceTypeID == "743E8BE3262545B780B17E054A417358") //CJC
                {
                    probe.ChannelProfile.Gear = VoltageMeasuringGear.U100mV;
                    probe.ChannelProfile.MeasuringItem = TCMeasuringGear.AutoRange;
                }
                else if (probe.SystemDeviceTypeID == "E3F65B387F9C4BB18B5846A3870D5193") //RTD
                {
                    probe.ChannelProfile.Gear = ResistanceMeasuringGear.R1Kohm;
                    probe.ChannelProfile.MeasuringItem = RTDMeasuringGear.AutoRange;
                }

            }
            else
            {
                // Real probes are looked up as lab devices by probe ID, and the probe indicator
                // type picks the gear: thermocouple indicators get 100 mV with internal CJC, RTD
                // indicators get 1 kΩ. Both take the device number as serial; any other indicator
                // skips this but still gets the instrument fields below.
                var device = LabDeviceDAO.GetLabDeviceByDeviceID(probe.ID);
                //设置通道配置文件
                ProbeTechnicalIndicatorBase indicatorbase = device.TechnicalIndicatorManager.GetTempFieldProbeIndicator();
                if (indicatorbase is WiredTCProbeTechnicalIndicator)
                {
                    //电压档
                    probe.ChannelProfile.Gear = VoltageMeasuringGear.U100mV;
                    //线制
                    probe.ChannelProfile.RTDWireType = (byte)probe.WireType;
                    //自动量程
                    probe.ChannelProfile.MeasuringItem = TCMeasuringGear.AutoRange;
                    //设置传感器序列号
                    probe.ChannelProfile.SensorSN = device.DeviceNo;
                    probe.ChannelProfile.SensorName = probe.SubTypeName;
                    //线路补偿方式
                    probe.ChannelProfile.CJCType = CJCType.InnerCJC;
                }
                else if (indicatorbase is WiredRTDProbeTechnicalIndicator)
                {
                    probe.ChannelProfile.Gear = ResistanceMeasuringGear.R1Kohm;
                    //线制
                    probe.ChannelProfile.RTDWireType = (byte)probe.WireType;
                    probe.ChannelProfile.MeasuringItem = RTDMeasuringGear.AutoRange;
                    //设置传感器序列号
                    probe.ChannelProfile.SensorSN = device.DeviceNo;
                    probe.ChannelProfile.SensorName = probe.SubTypeName;
                }
                probe.ChannelProfile.Instrument = device.GetTemperatureSensorInfo();
                probe.ChannelProfile.InstrumentInfo1 = TaskViewModel.CalibrationTask.TaskName;
                probe.ChannelProfile.InstrumentInfo2 = "STD:" + device.DeviceNo;
                probe.ChannelProfile.InstrumentInfo3 = probe.ChannelProfile.SensorName;
            }
        }

        /// <summary>
        /// Identifies points by Position and Tag, deselects every other point and toggles the
        /// clicked one, so at most one point is selected and clicking the selected point deselects
        /// it.
        /// </summary>
        public void SelectingProbe(object obj)
        {
            var pointView = obj as SpacePointView;
            if (pointView == null)
                return;
            this.SpacePointsView.All(t =>
            {
                if (t.Position != pointView.Position
                   || t.Tag != pointView.Tag)
                    t.IsCollecting = false;
                return true;
            });
            pointView.IsCollecting = !pointView.IsCollecting;
        }

        /// <summary>
        /// Does nothing unless a point is selected. A probe whose SubTypeName is "Hum" is rejected
        /// for temperature points, and any other for humidity points.
        /// </summary>
        public void SetProbe(TempFieldProbeView probe)
        {
            if (this.SpacePointsView.Any(t => t.IsCollecting))
            {
                var view = SpacePointsView.FirstOrDefault(t => t.IsCollecting);
                var index = SpacePointsView.IndexOf(view);
                if (view.IsTemperaturePoint && probe.SubTypeName == "Hum")  //温度点不允许装配湿度探头
                    return;
                if (!view.IsTemperaturePoint && probe.SubTypeName != "Hum")  //湿度点不允许装配温度探头
                    return;
                // The point's previous probe is freed; if the same probe is chosen again it is
                // re-occupied below.
                if (view.Probe != null)
                {
                    view.Probe.IsOccupied = false;
                }
                // An occupied probe is taken from whichever point holds it, so picking it moves it
                // to the selected point.
                if (probe.IsOccupied)
                {
                    this.SpacePointsView.All(t =>
                    {
                        if (t.Probe == probe)
                            t.Probe = null;
                        return true;
                    });
                }
                view.Probe = probe;
                view.IsCollecting = false;
                probe.IsOccupied = true;
                // Selects the next point in the list so successive picks fill points in order;
                // after the last point none stays selected.
                if (index + 1 < SpacePointsView.Count)
                {
                    SelectingProbe(this.SpacePointsView[index + 1]);
                }
            }
        }
        #endregion
    }
}
