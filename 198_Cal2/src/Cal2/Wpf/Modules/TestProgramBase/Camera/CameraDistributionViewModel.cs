/*
 * Backs a dialog that assigns each scanned camera to one UUT panel. The constructor gives every
 * camera its own list of tick-box rows, one per panel, and pre-ticks the row whose sequence equals
 * the camera's SequenceNumber. It also sends each camera meter info built from the first panel.
 * Clicks on a camera image are turned into a MouseEventArgsHelper and passed to that camera's
 * PositionIngCent. OK turns each camera's ticked row into a bound panel, requires the number of
 * bound cameras to equal the panel count, links panel and camera both ways, and closes the dialog
 * with true.
 */
using Cal2.Device.Base.AutoCamera;
using Cal2.MetrologyBase;
using Cal2.Net02.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase.Camera
{
    public class CameraDistributionViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        #region Member

        #region Property
        /// <summary>
        /// 设置的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 取消的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CancelCommand { get; private set; }




        /// <summary>
        /// 图像左键点击事件
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand CameraMouseClickCommand { get; private set; }


        /// <summary>
        /// 把相机增大
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand AddCameraWidthCommand { get; private set; }

        /// <summary>
        /// 把相机缩小
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand DecreaseCameraWidthCommand { get; private set; }

        //扫描到的相机列表   
        private ObservableCollection<ScanedCameraDisplay> _ScanedCameraList = new ObservableCollection<ScanedCameraDisplay>();
        /// <summary>
        /// Replaced by the caller's collection in the constructor, which then overwrites each
        /// item's UUTPanelShowCameraList.
        /// </summary>
        public ObservableCollection<ScanedCameraDisplay> ScanedCameraList
        {
            get
            {
                return _ScanedCameraList;
            }
            set
            {
                SetPropertyValue(ref _ScanedCameraList, value, "ScanedCameraList");
            }
        }

        //UI上UUABel显示的文字
        private String _DUTPressureUnit;
        /// <summary>
        /// Filled once in the constructor from the first panel's InputSignalUnit.
        /// </summary>
        public String DUTPressureUnit
        {
            get
            {
                return _DUTPressureUnit;
            }
            set
            {
                SetPropertyValue(ref _DUTPressureUnit, value, "DUTPressureUnit");
            }
        }



        /// <summary>
        /// Upper limit checked by AddCameraWidth. This is a plain field, so changing it raises no
        /// change notification.
        /// </summary>
        public double WindowMaxHeight = 850;

        /// <summary>
        /// Height used when there are fewer than two cameras.
        /// </summary>
        private double WindowMinHeight = 650;

        /// <summary>
        /// Cap on ImageWidth in AddCameraWidth. DecreaseCameraWidth compares WindowHeight with it.
        /// </summary>
        private double ImageMaxWidth = 600;

        /// <summary>
        /// Floor for ImageWidth, equal to the starting width of 400, so DecreaseCameraWidth does
        /// nothing until AddCameraWidth has run.
        /// </summary>
        private double ImageMinWidth = 400;

        //相机全局设置的Windows的高度
        private double _WindowHeight = 700;

        /// <summary>
        /// Set to 750 or 650 by the constructor, then moved in steps of 20 by the size commands.
        /// </summary>
        public double WindowHeight
        {
            get
            {
                return _WindowHeight;
            }
            set
            {       
                SetPropertyValue(ref _WindowHeight, value, "WindowHeight");
                
            }
        }

        //图片的宽高
        private double _ImageWidth = 400;

        /// <summary>
        /// Always changed together with WindowHeight, by the same 20.
        /// </summary>
        public double ImageWidth
        {
            get
            {
                return _ImageWidth;
            }
            set
            {
                SetPropertyValue(ref _ImageWidth, value, "ImageWidth");
            }
        }


        //合格的UUTPanel列表，用于UUT显示Meter Manager
        private ObservableCollection<UUTTestPanelViewModelBase> _UUTPanelList = new ObservableCollection<UUTTestPanelViewModelBase>();
        /// <summary>
        /// Assigned once by the constructor. Unlike the other properties, its setter raises no
        /// change notification.
        /// </summary>
        public ObservableCollection<UUTTestPanelViewModelBase> UUTPanelList
        {
            get
            {
                return _UUTPanelList;
            }
            set
            {
                _UUTPanelList = value;
            }
        }
        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// uutList must hold at least one panel, because element 0 is read. scanedCameraList must
        /// be non-null, because the per-camera loop runs even when the null check below is false.
        /// </summary>
        public CameraDistributionViewModel(ObservableCollection<ScanedCameraDisplay> scanedCameraList,ObservableCollection<UUTTestPanelViewModelBase> uutList)
        {
            this.OKCommand = new Cal2.Windows.Mvvm.DelegateCommand(OK);

            this.CancelCommand = new Cal2.Windows.Mvvm.DelegateCommand(Cancel);

            this.CameraMouseClickCommand = new Cal2.Windows.Mvvm.DelegateCommand<EventArgs>(CameraMouseClick);

            this.AddCameraWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(AddCameraWidth);

            this.DecreaseCameraWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(DecreaseCameraWidth);

           
            ScanedCameraList = scanedCameraList;

            UUTPanelList = uutList;
            // Throws on an empty panel list before any camera is set up.
            DUTPressureUnit = UUTPanelList[0].UUTInfo.UUT.InputSignalUnit;


            // Example: two or more cameras give 750; one or no camera gives WindowMinHeight (650).
            if (ScanedCameraList!=null&&ScanedCameraList.Count>1)
            {
                WindowHeight = 750;//界面太大会遮挡UUT Panel的Exit按钮
            }
            else
            {
                WindowHeight = WindowMinHeight;
            }

            foreach (ScanedCameraDisplay camera in ScanedCameraList)
            {
                // A new row list is built for each camera, so ticks on one camera do not show on
                // another.
                ObservableCollection<UUTTestPanelForCameraShow> tmpList = new ObservableCollection<UUTTestPanelForCameraShow>();
                foreach (UUTTestPanelViewModelBase item in uutList)
                {
                    UUTTestPanelForCameraShow tmp = new UUTTestPanelForCameraShow();
                    tmp.Sequence = item.SequenceNumber;
                    tmp.PanelName = item.PanelName;
                    tmp.UUTToolTip = item.UUTInfo.GetUUTToolTip();//显示的Tootip为

                    tmpList.Add(tmp);
                }
                // Replaces whatever row list the camera already held.
                camera.UUTPanelShowCameraList = tmpList;

                try
                {
                    // First throws when no row has the camera's sequence, and the catch leaves
                    // every row unticked. Example: a camera with SequenceNumber 3 and panels 1 and
                    // 2 starts with nothing ticked.
                    camera.UUTPanelShowCameraList.Where(t => t.Sequence == camera.SequenceNumber).First().IsChecked = true;//设置该相机，位置序号一致的UUTPanel为选中
                }
                catch
                {
                    ;//不为任务一组
                }

                // This info always comes from the first panel. OK rebuilds it from the panel the
                // camera is actually bound to.
                AutoReaderDutInfo tmpBasicInfo = PressureTestProgramBaseViewModel.BuildAutoReaderDutInfo(UUTPanelList[0].UUTNumber, UUTPanelList[0].UUTInfo);

                camera.SetMeterInfo(tmpBasicInfo);
            }
        }

        #endregion

        #region Method  
        /// <summary>
        /// Both sizes grow only while both are under their caps. Example: from 750/400, five steps
        /// reach 850/500 and the height check stops it. From 650/400, ten steps reach 850/600.
        /// </summary>
        public void AddCameraWidth()
        {
            if ((WindowHeight<WindowMaxHeight)&&(ImageWidth<ImageMaxWidth))
            {
                WindowHeight += 20;

                ImageWidth += 20;
            }
        }

        /// <summary>
        /// Example: after one AddCameraWidth from 650/400 (giving 670/420), one call returns to
        /// 650/400. At width 400 nothing changes.
        /// </summary>
        public void DecreaseCameraWidth()
        {
            if ((WindowHeight > ImageMaxWidth) && (ImageWidth > ImageMinWidth))
            {
                WindowHeight -= 20;

                ImageWidth -= 20;
            }
        }

        /// <summary>
        /// 相机图像中鼠标左键时间
        /// </summary>
        /// <param name="e"></param>
        public void CameraMouseClick(EventArgs e)
        {
            // If e is not a MouseButtonEventArgs, the cast gives null and the resulting exception
            // is only logged.
            try
            {
                var TmpE = e as MouseButtonEventArgs;

                var tmpImage = TmpE.OriginalSource as System.Windows.Controls.Image;

                // Clicks that did not originate on an Image are ignored.
                if (tmpImage == null)
                {
                    return;
                }

                // The point is measured relative to the clicked image, not the window.
                Point point = Mouse.GetPosition((TmpE.OriginalSource as FrameworkElement));

                // Any button other than the right one is reported as not right.
                bool isRightButtonDown = (TmpE.ChangedButton == MouseButton.Right);

                // The image's rendered height and width travel with the point, so the receiver
                // gets both the click position and the size it refers to.
                MouseEventArgsHelper mouseArgs = new MouseEventArgsHelper(isRightButtonDown,tmpImage.ActualHeight, tmpImage.ActualWidth, point.X, point.Y);

                // The camera is found through the image's DataContext, so each image must be bound
                // to its ScanedCameraDisplay.
                ScanedCameraDisplay meter = tmpImage.DataContext as ScanedCameraDisplay;

                meter.PositionIngCent(null, mouseArgs);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        #region UI Functions
        /// <summary>
        /// OK
        /// </summary>
        public void OK()
        {
            // A camera with no ticked panel is left unbound; every other camera is rebound to
            // the panel it has ticked.
            try
            {           
                    foreach (var camera in ScanedCameraList)
                    {
                        // If several rows are ticked, the first in list order wins.
                        var checkedPanel = camera.UUTPanelShowCameraList.Where(item => item.IsChecked).FirstOrDefault();
                        // Rows are matched back to real panels through SequenceNumber.
                        camera.UUTPanelInfo = checkedPanel == null ? null : UUTPanelList.Where(t => t.SequenceNumber == checkedPanel.Sequence).FirstOrDefault();
                    }        
            }
            catch
            {

            }

            // A lazy query; it is evaluated by Count below, after the loop above has set
            // UUTPanelInfo.
            IEnumerable<ScanedCameraDisplay> selectedCameraList = ScanedCameraList.Where(item => item.UUTPanelInfo != null);

            // Example: three panels with only two cameras bound shows the message and keeps the
            // dialog open.
            if (selectedCameraList.Count() != UUTPanelList.Count)
            {
                //相机布局不合理         
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERLISTCONFIGERROR"));
            }
            else
            {
                //首先修改当前检定的设置,添加上数据位置
                foreach (var camera in ScanedCameraList)
                {
                    if (camera.UUTPanelInfo == null)
                    {
                        continue;
                    }

                    // Links the panel back to its camera, making the binding two-way.
                    camera.UUTPanelInfo.ScanedCamera = camera;

                    // Rebuilt for the bound panel, replacing the first-panel info sent by the
                    // constructor.
                    AutoReaderDutInfo tmpBasicInfo = PressureTestProgramBaseViewModel.BuildAutoReaderDutInfo(camera.UUTPanelInfo.UUTNumber, camera.UUTPanelInfo.UUTInfo);

                    camera.UUTPanelInfo.ScanedCamera.SetMeterInfo(tmpBasicInfo);
                }

                // The dialog closes with true only after every bound camera has been updated.
                RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public void Cancel()
        {
            // Closes with false. UUTPanelInfo values already assigned by an earlier OK are not
            // reset.
            RaiseCloseRequest(false);
        }
        #endregion
    }

    /// <summary>
    /// One tick-box row per panel inside each camera's list. OK matches Sequence against the
    /// panels' SequenceNumber.
    /// </summary>
    public class UUTTestPanelForCameraShow : Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Starts as true.
        /// </summary>
        private bool _IsEnableTemp = true;
       
       
        private string _PanelName;
        public string PanelName
        {
            get
            {
                return _PanelName;
            }
            set
            {
                SetPropertyValue(ref _PanelName, value, "PanelName");
            }
        }

        private int _Sequence;
        public int Sequence
        {
            get
            {
                return _Sequence;
            }
            set
            {
                SetPropertyValue(ref _Sequence, value, "Sequence");
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                SetPropertyValue(ref _IsChecked, value, "IsChecked");
              
            }
        }

        public bool IsEnableTemp
        {
            get
            {
                return _IsEnableTemp;
            }
            set
            {
                SetPropertyValue(ref _IsEnableTemp, value, "IsEnableTemp");
            }
        }

        private string _UUTToolTip;
        public string UUTToolTip
        {
            get
            {
                return _UUTToolTip;
            }
            set
            {
                SetPropertyValue(ref _UUTToolTip, value, "UUTToolTip");
            }
        }

        /// <summary>
        /// Shows PanelName wherever the row is turned into text, and returns null if no name was
        /// set.
        /// </summary>
        public override string ToString()
        {
            return this.PanelName;
        }
    }
}
