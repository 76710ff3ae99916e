/*
 * Prints and exports barcode labels for the channels of a multi-channel temperature collector's
 * acquisition boards. Loaded starts a background thread that opens the device, reads its channel
 * profile and builds one BoardPrintInfo per board, each holding ChannelPrintInfo rows the user can
 * select. Print turns the selected rows into barcode and text pairs and sends them to the shared
 * label maker. ExportInfo writes the same barcode strings, grouped by board, to a text file.
 * Closing closes the device connection, and Cancel closes the dialog with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Cal2.DataAccess;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.BarcodeMaker;
using Cal2.MetrologyBase.Scanner;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    /// <summary>
    /// 打印通道标签
    /// </summary>
    public class PrintChannelLabelViewModel:ViewModel
    {
        #region Commands

        /// <summary>
        /// 界面加载
        /// </summary>
        public IDelegateCommand LoadedCommand { get; private set; }

        /// <summary>
        /// 界面退出
        /// </summary>
        public IDelegateCommand ClosingCommand { get; private set; }

        /// <summary>
        /// 打印
        /// </summary>
        public IDelegateCommand PrintCommand { get; private set; }

        /// <summary>
        /// 取消
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// 导出信息
        /// </summary>
        public IDelegateCommand ExportInfoCommand { get; private set; }

        #endregion

        #region Properities

        private ConfigurableDevice _MultiChannelTemperatureCollector;
        /// <summary>
        /// 具有可选通道数量的热敏设备
        /// </summary>
        public ConfigurableDevice MultiChannelTemperatureCollector
        {
            get { return _MultiChannelTemperatureCollector; }
            set { SetPropertyValue(ref _MultiChannelTemperatureCollector, value, "MultiChannelTemperatureCollector"); }
        }

        private ObservableCollection<BoardPrintInfo> _BoardPrintInfos = new ObservableCollection<BoardPrintInfo>();
        /// <summary>
        /// 采集开关板
        /// </summary>
        public ObservableCollection<BoardPrintInfo> BoardPrintInfos
        {
            get { return _BoardPrintInfos; }
            set { SetPropertyValue(ref _BoardPrintInfos, value, "BoardPrintInfos"); }
        }

        private bool _IsWaittingStatus;
        /// <summary>
        /// 是否在等待状态
        /// </summary>
        public bool IsWaittingStatus
        {
            get { return _IsWaittingStatus; }
            set { SetPropertyValue(ref _IsWaittingStatus, value, "IsWaittingStatus"); }
        }

        private string _Status;
        /// <summary>
        /// 状态,用于显示打印机的状态和操作
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { SetPropertyValue(ref _Status, value, "Status"); }
        }

        private bool _IsPrinterOnline;
        /// <summary>
        /// 打印机是否在线
        /// </summary>
        public bool IsPrinterOnline
        {
            get { return _IsPrinterOnline; }
            set { SetPropertyValue(ref _IsPrinterOnline, value, "IsPrinterOnline"); }
        }

        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public PrintChannelLabelViewModel(ConfigurableDevice device)
        {
            LoadedCommand = new DelegateCommand(Loaded);
            ClosingCommand = new DelegateCommand(Closing);
            PrintCommand = new DelegateCommand(Print);
            CancelCommand = new DelegateCommand(Cancel);
            ExportInfoCommand = new DelegateCommand(ExportInfo);
            MultiChannelTemperatureCollector = device;

            // Stays true until InitializeBoards clears it in its finally block, so the view shows
            // the waiting state from the moment it opens.
            IsWaittingStatus = true;
            // Online is queried only when a maker exists, and only once, at construction; Print
            // checks the printer again on its own.
            IsPrinterOnline = (MakerProvider.MakerInstance.Maker == null) ? false : MakerProvider.MakerInstance.Online();
        }

        #region Methods

        /// <summary>
        /// 加载
        /// </summary>
        private void Loaded()
        {
            // Opening the device and reading the profile happen off the UI thread, so the window
            // stays responsive while the boards load.
            Thread th = new Thread(InitializeBoards);
            // As a background thread it does not keep the process alive if the window closes while
            // the device is still being queried.
            th.IsBackground = true;
            th.Name = "thInitializeBoards";
            // The culture is set before Start, so the status strings fetched on this thread come
            // out in the configured language.
            LanguageHelper.Instance.SetNonUIThreadCulture(th);
            th.Start();
        }

        /// <summary>
        /// 初始化通道
        /// </summary>
        private void InitializeBoards()
        {
            try
            {
                IsWaittingStatus = true;
                Status = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_BARCODE_INITIALIZEBOARDS");
                // If the connection does not open, the method returns, and the finally block still
                // clears the waiting flag. The status keeps the initializing text and
                // BoardPrintInfos stays empty.
                if (MultiChannelTemperatureCollector.CommInstance.Open() == false) return;

                //通道信息
                IGetDataAcquisitionChannelProfile channelInstance = MultiChannelTemperatureCollector.CommInstance as IGetDataAcquisitionChannelProfile;
                // A device that cannot report a channel profile leaves the board list empty.
                if (channelInstance == null)
                {
                    return;
                }
                // Each element is one board's info, ordered by board number so labels and exports
                // follow the physical board order.
                var channelInfos = (channelInstance.GetChannelProfile()).OrderBy(t => t.BoardNumber);

                // The collection is built locally and assigned once. The view therefore gets a
                // single property change instead of item-by-item additions made from this
                // background thread.
                var boardInfos = new ObservableCollection<BoardPrintInfo>();

                foreach (var item in channelInfos)
                {
                    boardInfos.Add(new BoardPrintInfo(item));
                }
                BoardPrintInfos = boardInfos;
            }
            catch (Exception)
            {
                // Any failure while opening or reading the profile replaces the status with the
                // initialization-failed text.
                Status = LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_DEVICEINITIALIZEFAILED");
            }
            finally
            {
                IsWaittingStatus = false;
            }
        }

        /// <summary>
        /// 窗体退出
        /// </summary>
        private void Closing()
        {
            try
            {
                // Errors on close are swallowed so that closing the window is never interrupted by
                // the device.
                MultiChannelTemperatureCollector.CommInstance.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void Print()
        {
            // Returns without any message when there is no maker or the printer is offline.
            if (MakerProvider.MakerInstance.Maker == null || !MakerProvider.MakerInstance.Online()) return;
            var inputList = new List<Dictionary<string, string>>();

            //保存BarCode打印的数据
            foreach (var item in BoardPrintInfos)
            {
                foreach (var channelInfo in item.Channels)
                {
                    if (channelInfo.IsSelected)
                    {
                        //通道并且包含A,B铜线
                        if (item.IsContainSubChannel && item.IsPrintSubChannel)
                        {
                            //BarCodeData
                            string inputVal = (item.SN == "---" ? "" : item.SN) + "," + channelInfo.Index.ToString("D2");

                            // The joined value becomes "TypeID/SubTypeID/SN01,03", using the
                            // channel type and channel-number subtype IDs, so a scanner can
                            // recognise it as a channel code.
                            inputVal = string.Format("{0}/{1}/{2}",
                                     ScannerDataType.Channel.TypeID,
                                     ScannerDataSubType.ChannelNo.SubTypeID,
                                     inputVal);
                            // A board with A/B sub-channels that is set to print them yields two
                            // labels per channel, with A or B appended to both the barcode and the
                            // text.
                            inputList.Add(new Dictionary<string, string>() {{ "BarCodeData", inputVal + "A" }, { "TextData", channelInfo.Description + "A" }});
                            inputList.Add(new Dictionary<string, string>() {{ "BarCodeData", inputVal + "B" }, { "TextData", channelInfo.Description + "B" }});
                        }
                        else
                        {
                            string inputVal = (item.SN == "---" ? "" : item.SN) + "," + channelInfo.Index.ToString("D2");
                            inputVal = string.Format("{0}/{1}/{2}",
                                                     ScannerDataType.Channel.TypeID,
                                                     ScannerDataSubType.ChannelNo.SubTypeID,
                                                     inputVal);
                            inputList.Add(
                            new Dictionary<string, string>() { {"BarCodeData", inputVal}, { "TextData", channelInfo.Description }});
                        }
                    }
                }
            }

            // No selected channel on any board means nothing is printed and an error is shown
            // instead.
            if (inputList.Count == 0)
            {
                ACalMessageBox.ShowResxError("LANG_MODULES_TESTSOLUTION_BARCODE_SELECTATLEASTONECHANNEL");
                return;
            }

            //添加MetaData
            MakerProvider.MakerInstance.DataType = ScannerDataType.Channel;

            //条码打印
            BarCodePrintData data = new BarCodePrintData();
            data.DataType = ScannerDataType.Channel;
            data.MakerType = MakerProvider.MakerInstance.MakerType;
            data.BarcodeData = new List<Dictionary<string, string>>();
            data.BarcodeData.AddRange(inputList);
            // All selected channels go to the maker in a single print job, in board order and then
            // channel order.
            MakerProvider.MakerInstance.Maker.Print(data);
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 导出信息
        /// </summary>
        private void ExportInfo()
        {
            StringBuilder sbString = new StringBuilder();
            foreach (var item in BoardPrintInfos)
            {
                // Boards with no selected channel are skipped entirely, so they get no heading in
                // the export.
                var channelInfo = item.Channels.Where(t => t.IsSelected);
                if (channelInfo.Count() > 0)
                {
                    sbString.AppendLine(item.BoardName);
                    foreach (var chn in channelInfo)
                    {
                        string inputVal = (item.SN == "---" ? "" : item.SN) + "," + chn.Index.ToString("D2");
                        inputVal = string.Format("{0}/{1}/{2}",
                                                   ScannerDataType.Channel.TypeID,
                                                   ScannerDataSubType.ChannelNo.SubTypeID,
                                                   inputVal);
                        // Uses the same A/B rule as Print, so the exported strings match the
                        // printed barcodes.
                        if (item.IsContainSubChannel && item.IsPrintSubChannel)
                        {
                            sbString.AppendLine(string.Format("{0}:\t{1}", chn.Description, inputVal + "A"));
                            sbString.AppendLine(string.Format("{0}:\t{1}", chn.Description, inputVal + "B"));
                        }
                        else
                        {
                            sbString.AppendLine(string.Format("{0}:\t{1}", chn.Description, inputVal));
                        }
                    }
                    // A blank line separates one board's block from the next.
                    sbString.AppendLine("");
                }
            }

            string strInfo = sbString.ToString();
            // The text is empty only when no board has a selected channel, since each selected
            // board adds at least its heading line.
            if (string.IsNullOrEmpty(strInfo))
            {
                ACalMessageBox.ShowResxError("LANG_MODULES_TESTSOLUTION_BARCODE_SELECTATLEASTONECHANNEL");
                return;
            }

            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "(*.txt)|*.txt|(*.*)|*.*";
            // The suggested file name carries the current date in yyyy-MM-dd form.
            saveDialog.FileName = string.Format("ChannelBarCodeInfo_{0}", DateTime.Now.ToString("yyyy-MM-dd"));
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                // Any existing file at the chosen path is deleted and then created again, so the
                // export replaces it rather than adding to it.
                if (System.IO.File.Exists(saveDialog.FileName))
                    System.IO.File.Delete(saveDialog.FileName);
                using (System.IO.FileStream fs = System.IO.File.Create(saveDialog.FileName))
                {
                    // The text is written in the platform's default encoding.
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, Encoding.Default);
                    sw.Flush();
                    sw.Write(strInfo);
                    sw.Flush();
                    sw.Close();
                }
            }
        }

        #endregion
    }


    /// <summary>
    /// 通道打印信息
    /// </summary>
    public class BoardPrintInfo : ViewModel
    {
        #region Properties

        private string _BoardName;
        /// <summary>
        /// 开关板的名称
        /// </summary>
        public string BoardName
        {
            get { return _BoardName; }
            set { SetPropertyValue(ref _BoardName, value, "BoardName"); }
        }

        private string _SN;
        /// <summary>
        /// 开关板的序列号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set { SetPropertyValue(ref _SN, value, "SN"); }
        }


        private string _FirmwareVersion;
        /// <summary>
        /// Firmware Version
        /// </summary>
        public string FirmwareVersion
        {
            get { return _FirmwareVersion; }
            set { SetPropertyValue(ref _FirmwareVersion, value, "FirmwareVersion"); }
        }

        private bool _IsContainSubChannel;
        /// <summary>
        /// 通道是否包含子通道(A,B铜线).
        /// </summary>
        public bool IsContainSubChannel
        {
            get { return _IsContainSubChannel; }
            set { SetPropertyValue(ref _IsContainSubChannel, value, "IsContainSubChannel"); }
        }

        private bool _IsPrintSubChannel;
        /// <summary>
        /// 是否打印A,B铜线
        /// </summary>
        public bool IsPrintSubChannel
        {
            get { return _IsPrintSubChannel; }
            set { SetPropertyValue(ref _IsPrintSubChannel, value, "IsPrintSubChannel"); }
        }

        private ObservableCollection<ChannelPrintInfo> _Channels = new ObservableCollection<ChannelPrintInfo>();
        /// <summary>
        /// 通道
        /// </summary>
        public ObservableCollection<ChannelPrintInfo> Channels
        {
            get { return _Channels; }
            set { SetPropertyValue(ref _Channels, value, "Channels"); }
        }

        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public BoardPrintInfo(DataAcquisitionBoardInfo boardInfo)
        {
            // A null board gets only the localized unrecognized-board name. Its SN stays null and
            // it has no channels, so it contributes nothing to printing or export.
            if (boardInfo != null)
            {
                BoardName = boardInfo.Describtion;
                // "---" marks a missing serial for display; Print and ExportInfo turn it back into
                // an empty serial inside the barcode.
                SN = string.IsNullOrEmpty(boardInfo.SerialNumber) ? "---" : boardInfo.SerialNumber;
                FirmwareVersion = string.IsNullOrEmpty(boardInfo.FirewareVersion) ? "---" : boardInfo.FirewareVersion;

                //添加通道
                if (boardInfo.Channels != null && boardInfo.Channels.Count > 0)
                {
                    foreach (DataAcquisitionChannelInfo item in boardInfo.Channels)
                    {
                        // One channel with sub-channels is enough to mark the whole board as
                        // containing them.
                        if (item.SubChannelInfoList.Count > 0) IsContainSubChannel = true;
                        Channels.Add(new ChannelPrintInfo()
                                     {
                                         Description = item.Description.Replace("A", ""), //替换 1A 为 1
                                         Index = item.ChannelNumber
                                     });
                    }
                }
            }
            else
            {
                BoardName = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_BARCODE_UNRECOGNIZEDBOARD");
            }
        }
    }

    /// <summary>
    /// 通道打印属性
    /// </summary>
    public class ChannelPrintInfo : ViewModel
    {
        private string _Description;
        /// <summary>
        /// 通道的描述信息
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, "Description"); }
        }
        /// <summary>
        /// Printed as two digits in barcodes, so 3 becomes "03"; values from 100 up keep all their
        /// digits.
        /// </summary>
        private int _Index;
        /// <summary>
        /// 通道的索引
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { SetPropertyValue(ref _Index, value, "Index"); }
        }
        /// <summary>
        /// Drives which channels Print and ExportInfo include.
        /// </summary>
        private bool _IsSelected;
        /// <summary>
        /// 是否已经选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }
    }
}
