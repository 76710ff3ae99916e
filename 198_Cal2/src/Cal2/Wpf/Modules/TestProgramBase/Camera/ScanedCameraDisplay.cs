using Cal2.Core.Interfaces;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Net02.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
#if !NET35
using System.Windows.Media.Imaging;
#endif

namespace Cal2.Wpf.Modules.TestProgramBase.Camera
{
    public class ScanedCameraDisplay : Cal2.Windows.Mvvm.ViewModel, ISequencedObject
    {
        #region Member

        #region Command


        /// <summary>
        /// 曝光提升一档
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SetUpExposureCommand { get; private set; }

        /// <summary>
        /// 曝光降低一档
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SetDownExposureCommand { get; private set; }

        /// <summary>
        /// 保存图片
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SaveImageCommand { get; private set; }

        /// <summary>
        /// 人工确认圆心
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ManualPositionCenterCommand { get; private set; }

        #endregion

        #region Property


        //绑定的设备名称，用来
        private String _BindingDeviceName;
        public String BindingDeviceName
        {
            get
            {
                return _BindingDeviceName;
            }
            set
            {
                SetPropertyValue(ref _BindingDeviceName, value, "BindingDeviceName");
            }
        }

        //该相机显示的序号
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber");
            }
        }

        //相机实例
        private IInstrumentRecognizer _CameraInstance;
        public IInstrumentRecognizer CameraInstance
        {
            get
            {
                return _CameraInstance;
            }
            set
            {
                SetPropertyValue(ref _CameraInstance, value, "CameraInstance");
            }
        }

        private ITapper _TapperInstance;
        public ITapper TapperInstance
        {
            get
            {
                return _TapperInstance;
            }
            set
            {
                SetPropertyValue(ref _TapperInstance, value, "TapperInstance");
            }
        }

        //轻敲状态：True表示正在进行轻敲
        private bool _IsTapping;
        public bool IsTapping
        {
            get
            {
                return _IsTapping;
            }
            set
            {
                SetPropertyValue(ref _IsTapping, value, "IsTapping");
            }
        }

        private double _ReadingValue;
        public double ReadingValue
        {

            get
            {
                return _ReadingValue;
            }
            set
            {
                SetPropertyValue(ref _ReadingValue, value, "ReadingValue");
                if (!Double.IsNaN(value))
                    ReadingValueString = ReadingValue.ToString(string.Format("f{0}", _DecimalDigits));            
            }
        }

        //相机读数值字符串（给两位小数）
        private string _ReadingValueString = "0.00";
        public string ReadingValueString/// 相机读数值
        {
            get
            {
                return _ReadingValueString;
            }
            set
            {
                SetPropertyValue(ref _ReadingValueString, value, "ReadingValueString");
                
            }
        }


        //相机输出的图片
        private byte[] _ShowingMapData;
        public byte[] ShowingMapData
        {
            get
            {
                return _ShowingMapData;
            }
        }

        private System.Windows.Media.Imaging.BitmapImage  _ShowingMap;
        public System.Windows.Media.Imaging.BitmapImage  ShowingMap
        {
            get
            {
                return _ShowingMap;
            }
            set
            {
                SetPropertyValue(ref _ShowingMap, value, "ShowingMap");
            }
        }

        //设备是否启动读取数据,
        private bool _IsStartRreading = false;
        public bool IsStartRreading
        {
            get
            {
                return CameraInstance.IsStartReading;
            }
        }//设备是否启动读取数据,

        //相机参数
        private AutoCameraParameter _CameraParameter = new AutoCameraParameter();
        public AutoCameraParameter CameraParameter
        {
            get
            {
                return _CameraParameter;
            }
            set
            {
                SetPropertyValue(ref _CameraParameter, value, "CameraParameter");
            }
        }//相机参数

        //报表中的UUTPanel实例列表
        private ObservableCollection<UUTTestPanelViewModelBase> _UUTPanelInfoList = new ObservableCollection<UUTTestPanelViewModelBase>();
        public ObservableCollection<UUTTestPanelViewModelBase> UUTPanelInfoList
        {
            get
            {
                return _UUTPanelInfoList;
            }
            set
            {
                SetPropertyValue(ref _UUTPanelInfoList, value, "UUTPanelInfoList");
            }
        }

        //相机能绑定的UUTPanel
        private UUTTestPanelViewModelBase _UUTPanelInfo;
        public UUTTestPanelViewModelBase UUTPanelInfo
        {
            get
            {
                return _UUTPanelInfo;
            }
            set
            {
                SetPropertyValue(ref _UUTPanelInfo, value, "UUTPanelInfo");

            }
        }

     

        //UUTPanel显示顺序列表
        private ObservableCollection<UUTTestPanelForCameraShow> _UUTPanelShowCameraList = new ObservableCollection<UUTTestPanelForCameraShow>();
        public ObservableCollection<UUTTestPanelForCameraShow> UUTPanelShowCameraList
        {
            get
            {
                return _UUTPanelShowCameraList;
            }
            set
            {
                SetPropertyValue(ref _UUTPanelShowCameraList, value, "UUTPanelShowCameraList");
            }
        }

        //能否手动定位圆心
        private bool _CanManualPositionCenterOfCircle;
        public bool CanManualPositionCenterOfCircle
        {
            get
            {
                return _CanManualPositionCenterOfCircle;
            }
            set
            {
                SetPropertyValue(ref _CanManualPositionCenterOfCircle, value, "CanManualPositionCenterOfCircle");
            }
        }

        #endregion Property
        #region Import

        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #endregion Import

        #region Member     

        //小数点后面显示值的位数
        private int _DecimalDigits = 5;
        #endregion

        #endregion 

        #region 构造函数

        public ScanedCameraDisplay(IInstrumentRecognizer camera,ITapper tapper)
        {
            SetUpExposureCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetUpExposure);

            SetDownExposureCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetDownExposure);

            SaveImageCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveImage);

            ManualPositionCenterCommand = new Cal2.Windows.Mvvm.DelegateCommand(ManualPositionCenter);

            CameraInstance = camera;

            CanManualPositionCenterOfCircle = CameraInstance is IManualPositionCircleCenter;

            this.TapperInstance = tapper;

            if (File.Exists(Cal2FileSystem.Instance.MySettingsFile))
            {
                string tmpTappingCountString = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "TappingCoount");
                int tmpTappingCount;
                if (int.TryParse(tmpTappingCountString, out tmpTappingCount))
                {
                    CameraParameter.TappingCount = tmpTappingCount;
                }//轻敲次数


                string tmpTappingTimeString = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "TappingTime");
                int tmpTappingTime;
                if (int.TryParse(tmpTappingTimeString, out tmpTappingTime))
                {
                    CameraParameter.TappingTime = tmpTappingTime;
                }


                CameraParameter.ImageSavingFolder = Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "ImageSavingFolder");
            }
        }

        #endregion

        #region Camera Interface

        //监视图片数据变化的任务
        private Task _MonitorTask;
        //该任务是否运行的标志
        private CancellationTokenSource _MonitorTaskCancel;

        /// <summary>
        /// 启动监视数据改变的任务
        /// </summary>
        public void StartMonitor()
        {
            _MonitorTaskCancel = new CancellationTokenSource();

               _MonitorTask = Task.Factory.StartNew(() =>
                {
                   
                    while (true)
                    {
                        try
                        {
                            if (_MonitorTaskCancel.Token.IsCancellationRequested)
                            {
                                return;
                            }

                            if (CameraInstance.ShowingMapData == null)
                            {
                                Thread.Sleep(100);
                                continue;
                            }

                            _ShowingMapData = CameraInstance.ShowingMapData;
#if !NET35
                            DispatcherInvoke(new Action(() =>
                            {
                                if (_MonitorTaskCancel.Token.IsCancellationRequested)
                                {
                                    return;
                                }

                                ShowingMap = GetImage(ShowingMapData);

                            }));

                            //相机读取数值，默认右征获取读数

                            ReadingValue = System.Math.Round(CameraInstance.ReadValue(), 7);

                            Thread.Sleep(25);

#endif
                           
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            Thread.Sleep(100);
                        }

                    }
                }, _MonitorTaskCancel.Token);
        }

        public void StopMonitor()
        {
            try
            {
                CameraInstance.StopDataRecieve();
                _MonitorTaskCancel.Cancel();//
                TimeSpan waitSpan = TimeSpan.FromMilliseconds(300);
                System.Threading.Tasks.Task.WaitAll(new Task[] { this._MonitorTask }, waitSpan);
            }
            catch
            {

            }
        }

        public void Close()
        {
            CameraInstance.Close();
            Dispose();
        }

        /// <summary>
        /// 人工定位
        /// </summary>
        public void ManualPositionCenter()
        {
            if (_CameraInstance is IManualPositionCircleCenter)
            {
                var ManualCamera = _CameraInstance as IManualPositionCircleCenter;
                ManualCamera.IsManual = !ManualCamera.IsManual;
            }
        }

        /// <summary>
        /// 定位圆心
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PositionIngCent(object sender, MouseEventArgsHelper e)
        {
            if (_CameraInstance is IManualPositionCircleCenter)
            {
                (_CameraInstance as IManualPositionCircleCenter).PositionIngCent(sender, e);
            }
        }

        /// <summary>
        /// 曝光提升一档
        /// </summary>
        public void SetUpExposure()
        {          
            try
            {
                if(IsStartRreading)
                {
                    CameraParameter.IsUpExposure = true;
                    CameraInstance.SetCameraParameter(CameraParameter);                 
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 曝光降低一档
        /// </summary>
        public void SetDownExposure()
        {
            try
            {
                if (IsStartRreading)
                {
                    CameraParameter.IsUpExposure = false;
                    CameraInstance.SetCameraParameter(CameraParameter);                   
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// 字节数组转换为图片
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage GetImage(byte[] data)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream(data);
                image.EndInit();
                return image;               
            }
            catch (Exception)
            {
                return null;
            }        
        }    

        public void SaveImage()
        {
            try
            {
                if (!String.IsNullOrEmpty(CameraParameter.ImageSavingFolder))
                {
                    if (!Directory.Exists(CameraParameter.ImageSavingFolder))
                    {
                        Directory.CreateDirectory(CameraParameter.ImageSavingFolder);
                    }

                    CameraInstance.SaveCaptureImage(CameraParameter.ImageSavingFolder);
                }
                else
                {
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SELECTEDFOLDERFIRST"));//请先选择文件夹
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

        }
        #endregion

        #region Camera Setting Interface

        /// <summary>
        /// 设置相机绑定的仪表参数
        /// </summary>
        /// <param name="meterInfo"></param>
        public void SetMeterInfo(AutoReaderDutInfo meterInfo)
        {
            //修改小数点后面显示所保留的数字位数
            _DecimalDigits = GetDecimalDigits(meterInfo.Resolution.ToString()) + 1;           
            
            CameraInstance.SetTargetObjectInfo(meterInfo);
        }

        /// <summary>
        /// 获取该数值小数点后的小数位数
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private int GetDecimalDigits(string Value)
        {
            try
            {
                string TmpValue = Value.ToString();

                if (TmpValue.Contains("."))
                {
                    int tmpLen = TmpValue.Length;
                    int tmpPointIndex = TmpValue.IndexOf(".");
                    return tmpLen - 1 - tmpPointIndex;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 5;
            }
        }

        /// <summary>
        /// 用于根据上循序中的位置设定相机List的序号
        /// </summary>
        /// <param name="cameraList"></param>
        public static void SetSequenceNumber(ObservableCollection<ScanedCameraDisplay> cameraList)
        {
            if (cameraList != null && cameraList.Count > 0)
            {
                int index = 1;
                foreach (var camera in cameraList)
                {
                    camera.SequenceNumber = index++;               
                }
            }
        }

        #endregion
    }
}
