/*
 * Drives the UUT page of a pressure test configuration. It keeps a list of UUT cards whose last
 * entry is an add placeholder, and fills that list from a database search dialog, single adds,
 * batch adds or a clear. The card list lives in a type-specific UUTInfoBaseViewModel, which the
 * constructor picks from TestConfig.UUTType, and most buttons forward to that model. On save,
 * SaveCurrentPageData copies every card except the placeholder into TestConfig.UUTObjects. IsValid
 * then requires every card to share the first card's sensor type and range, and it shows a message
 * on the first mismatch.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.BaseData.ViewModels;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Builds on TestConfigurationInfoPageBaseViewModel, which receives the configuration. Every
    /// check and card model here reads the UUT type from TestConfig.
    /// </summary>
    [ExportViewModel("Cal2_TestConfig_UUTInfoPage")]
    public class UUTInfoPageViewModel : TestConfigurationInfoPageBaseViewModel
    {
        #region Properties

        /// <summary>
        /// The constructor binds these six commands to SearchUUT, AddUUT, AddBatchUUT, EditUUT,
        /// ClearAllUUT and ScanUUT, in that order.
        /// </summary>
        public IDelegateCommand SearchCommand { get; private set; }

        public IDelegateCommand AddUUTCommand { get; private set; }

        public IDelegateCommand AddBatchUUTCommand { get; private set; }

        public IDelegateCommand EditUUTCommand { get; private set; }

        public IDelegateCommand ClearAllUUTCommand { get; private set; }

        public IDelegateCommand ScanUUTCommand { get; private set; }

        /// <summary>
        /// The caption is looked up in the localized string table on each read, so it follows the
        /// current language.
        /// </summary>
        public override string DisplayName
        {
            get { return LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_UUT"); }
        }

        /// <summary>
        /// This card model is created once in the constructor by GetUUTInfoViewModel. It is null
        /// when the UUT type is not one of the six types handled there.
        /// </summary>
        private UUTInfoBaseViewModel _UUTInfoData;
        public UUTInfoBaseViewModel UUTInfoData
        {
            get { return _UUTInfoData; }
            set { SetPropertyValue(ref _UUTInfoData, value, () => UUTInfoData); }
        }

        /// <summary>
        /// MEF fills this field import after the constructor has run, so the constructor must not
        /// use it. Every dialog on this page is shown through it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        /// <summary>
        /// The constructor replaces config.UUTObjects with an empty collection before it builds the
        /// card model, so any UUTs the configuration held are dropped. Only SaveCurrentPageData
        /// fills the collection again.
        /// </summary>
        public UUTInfoPageViewModel(TestProgramConfiguration config)
            : base(config)
        {
            config.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo>();

            //初始化界面
            UUTInfoData = GetUUTInfoViewModel();

            #region 按钮事件注册与初始化

            SearchCommand = new DelegateCommand(SearchUUT);
            AddUUTCommand = new DelegateCommand(AddUUT);
            AddBatchUUTCommand = new DelegateCommand(AddBatchUUT);
            EditUUTCommand = new DelegateCommand(EditUUT);
            ClearAllUUTCommand = new DelegateCommand(ClearAllUUT);
            ScanUUTCommand = new DelegateCommand(ScanUUT);

            #endregion
        }

        #region 按钮事件

        /// <summary>
        /// 搜索仪器
        /// </summary>
        public void SearchUUT()
        {
            // Opens the search dialog limited to the configuration's UUT type. Only an explicit
            // true result adds UUTs; a false or null result leaves the cards unchanged. Exceptions
            // from the dialog or from adding go to ExceptionHelper instead of propagating.
            try
            {
                //初始化对话框
                UUTSearchViewModel UUTSearchVM = new UUTSearchViewModel(this.TestConfig.UUTType)
                                                    {
                                                       Title = LanguageHelper.Instance.GetString("LANG_BUTTON_SEARCH")
                                                    };

                //弹出对话框
                bool? result = _uiVisualizer.ShowDialog("Cal2UITestConfigurationUUTSearchView", UUTSearchVM);
                if (result != null && (bool)result)
                {
                    // SelectedUUTInstrumentList holds the rows that were checked when the dialog's
                    // Select ran. Each one is handed to AddSearchUUT in the order of that list.
                    foreach (Cal2.DomainModel.UUT UUTInstrument in UUTSearchVM.SelectedUUTInstrumentList)
                    {
                        UUTInfoData.AddSearchUUT(UUTInstrument);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 增加仪器
        /// </summary>
        public void AddUUT()
        {
            // Forwards to the card model's add command, passing true as the parameter.
            UUTInfoData.AddCommand.Execute(true);
        }

        /// <summary>
        /// 批量添加仪器
        /// </summary>
        public void AddBatchUUT()
        {
            // A batch add uses two dialogs. The first supplies UUTNumbers and the second edits one
            // template UUT; cancelling either one adds nothing.
            NewBatchUUTViewModel newBatchUUTViewModel = new NewBatchUUTViewModel();
            bool? newBatchUUTResult = this._uiVisualizer.ShowDialog("Cal2UI_UUT_NewBatchUUT", newBatchUUTViewModel);
            if (newBatchUUTResult != null && (Boolean)newBatchUUTResult)
            {
                // InitUUT supplies the template UUT. Its factory number is blanked so that the
                // number entered in the card editor becomes the base for the batch.
                UUTBaseInfo UUTObj = this.UUTInfoData.InitUUT();

                if (UUTObj != null)
                    UUTObj.FactoryNo = string.Empty;//厂家编号初始化为空

                UUTCardEditViewModel uutCardEditViewModel = UUTInfoData.GetCardEditViewModel(UUTObj);
                bool? uutCardResult = this._uiVisualizer.ShowDialog(uutCardEditViewModel.View, uutCardEditViewModel);

                // 单台修改结果ok
                if (uutCardResult != null && (Boolean)uutCardResult)
                {
                    // The edited template becomes the first new card. Its Title is the list count
                    // before insertion, which equals the card's 1-based position because the
                    // placeholder sits at the end. For example, two real cards plus the
                    // placeholder give Count 3, and the new card lands at index 2 with title "3".
                    var uutCard = UUTInfoData.GetCardView(UUTObj);
                    uutCard.IsAdd = false;
                    uutCard.Title = UUTInfoData.UUTCardList.Count.ToString();
                    // Routes the card's close request to the card model's handler, the same way
                    // for the template and every copy.
                    uutCard.CloseRequest += new EventHandler<CloseRequestEventArgs>(UUTInfoData.uutCard_CloseRequest);
                    // Inserting at Count - 1 keeps the add placeholder as the last entry.
                    UUTInfoData.UUTCardList.Insert(UUTInfoData.UUTCardList.Count - 1, uutCard);

                    UUTInfoData.SaveToXML(uutCardEditViewModel.UUT);
                    // The factory number entered for the template is the base for every copy's
                    // number.
                    string factoryNoBase = UUTObj.FactoryNo;

                    // Adds UUTNumbers - 1 copies, so the template plus its copies total
                    // UUTNumbers. For example, UUTNumbers 3 with base "A01" gives A01,
                    // A01_BatchUUT2 and A01_BatchUUT3. A value of 1 or less adds only the
                    // template.
                    for (int i = 0; i < newBatchUUTViewModel.UUTNumbers - 1; i++)
                    {
                        // Each copy is cloned from the previous UUT through its card view and then
                        // given its own factory number.
                        UUTObj = UUTInfoData.GetCardView(UUTObj).CloneUUT();
                        UUTObj.FactoryNo = factoryNoBase + "_BatchUUT" + (i + 2);

                        uutCard = UUTInfoData.GetCardView(UUTObj);
                        uutCard.IsAdd = false;
                        uutCard.Title = UUTInfoData.UUTCardList.Count.ToString();
                        uutCard.CloseRequest += new EventHandler<CloseRequestEventArgs>(UUTInfoData.uutCard_CloseRequest);
                        UUTInfoData.UUTCardList.Insert(UUTInfoData.UUTCardList.Count - 1, uutCard);

                    }

                    //设置当前选中项
                    UUTInfoData.SelectedItem = UUTInfoData.UUTCardList[UUTInfoData.UUTCardList.Count - 2];
                }
            }
        }

        /// <summary>
        /// 编辑仪器
        /// </summary>
        public void EditUUT()
        {
            // Forwards to the card model's DoubleEditCommand with a null parameter.
            UUTInfoData.DoubleEditCommand.Execute(null);
        }

        /// <summary>
        /// 删除所有仪器
        /// </summary>
        public void ClearAllUUT()
        {
            // Clear also removes the placeholder, so a new add card is appended to keep the list
            // ending with it. TestConfig.UUTObjects stays untouched until the next save.
            UUTInfoData.UUTCardList.Clear();

            UUTCardViewModel uutCard = new UUTCardViewModel(new UUTBaseInfo())
                                            {
                                                IsAdd = true
                                            };
            UUTInfoData.UUTCardList.Add(uutCard);
        }

        public void ScanUUT()
        {

        }

        #endregion

        /// <summary>
        /// 检查数据有效性
        /// </summary>
        internal override bool IsValid()
        {
            // The sensor type is checked before the range, and && stops at the first failure, so
            // each call shows at most one message. Any exception, such as a card whose UUT is not
            // of the cast type, returns false instead of propagating.
            try
            {
                //检查传感器类型和量程是否一致
                if (IsUUTsSensorTypeIdentical() && IsUUTsRangeIdentical())
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 收集当页表单数据
        /// </summary>
        internal override bool SaveCurrentPageData()
        {
            // A count of 1 means only the add placeholder is present, so no UUT was entered and
            // the save is refused with a message.
            if (UUTInfoData.UUTCardList.Count == 1)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_NO_UUT"));
                return false;
            }

            // UUTObjects is rebuilt before validation, so it reflects the cards even when IsValid
            // then returns false.
            TestConfig.UUTObjects.Clear();

            // The bound Count - 1 skips the trailing placeholder.
            for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
            {
                TestConfig.UUTObjects.Add(UUTInfoData.UUTCardList[i].UUT);
            }

            if (IsValid())
                return true;

            return false;
        }


        #region 私有方法

        /// <summary>
        /// 得到当前界面的模型
        /// </summary>
        public UUTInfoBaseViewModel GetUUTInfoViewModel()
        {
            // Maps each of the six pressure UUT type IDs to its own card model, each built on the
            // same TestConfig. Any other ID shows an unknown-type message and returns null, which
            // the constructor stores in UUTInfoData.
            switch (TestConfig.UUTType.UUTTypeID)
            {
                //压力
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://压力指示表
                    return new DialPressureGaugeUUTViewModel(TestConfig);

                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://精密压力表
                    return new PrecisionPressureGaugeUUTViewModel(TestConfig);

                case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE://电接点压力表
                    return new ElectricContactPressureGaugeUUTViewModel(TestConfig);

                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE://数字压力表
                    return new DigitalPressureGaugeUUTViewModel(TestConfig);

                case UUTTypeConstant.P_TRANSMITTER://压力变送器
                    return new PressureTransmitterUUTViewModel(TestConfig);

                case UUTTypeConstant.P_SWITCHES://压力开关
                    return new PressureSwitchUUTViewModel(TestConfig);

                default:
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_UNKNOWN_UUT_TYPE"));
                    return null;
            }

        }

        /// <summary>
        /// 是否仪器传感器类型相同
        /// </summary>
        public bool IsUUTsSensorTypeIdentical()
        {
            // Compares each real card's sensor TypeID with the first card's. The loop starts at 0,
            // so the first card is compared with itself, and a list holding only the placeholder
            // passes. The four gauge types share the PressureGaugeInfo cast, while transmitters
            // and switches use their own info classes. A UUT of another class makes the cast
            // throw, which IsValid turns into false.
            switch (TestConfig.UUTType.UUTTypeID)
            {
                //压力
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://压力指示表
                case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE://电接点压力表
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://精密压力表
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE://数字压力表
                    #region 压力类仪器
                    for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
                    {
                        if (((PressureGaugeInfo)UUTInfoData.UUTCardList[i].UUT).SensorType.TypeID != ((PressureGaugeInfo)UUTInfoData.UUTCardList[0].UUT).SensorType.TypeID)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_PRESSURE_TYPE_SAME"));
                            return false;
                        }
                    }
                    return true;
                #endregion
                case UUTTypeConstant.P_TRANSMITTER://压力变送器
                    #region 压力变送器
                    for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
                    {
                        if (((PressureTransmitterInfo)UUTInfoData.UUTCardList[i].UUT).SensorType.TypeID != ((PressureTransmitterInfo)UUTInfoData.UUTCardList[0].UUT).SensorType.TypeID)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_PRESSURE_TYPE_SAME"));
                            return false;
                        }
                    }
                    return true;
                #endregion
                case UUTTypeConstant.P_SWITCHES://压力开关
                    #region 压力开关
                    for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
                    {
                        if (((PressureSwitchInfo)UUTInfoData.UUTCardList[i].UUT).SensorType.TypeID != ((PressureSwitchInfo)UUTInfoData.UUTCardList[0].UUT).SensorType.TypeID)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_PRESSURE_TYPE_SAME"));
                            return false;
                        }
                    }
                    return true;
                #endregion
                default:
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_UNKNOWN_UUT_TYPE"));
                    return false;
            }
        }

        /// <summary>
        /// 是否仪器量程相同
        /// </summary>
        public bool IsUUTsRangeIdentical()
        {
            // Walks the cards the same way as the sensor-type check but compares Range against the
            // first card's with !=. The first mismatch shows a message and returns false.
            switch (TestConfig.UUTType.UUTTypeID)
            {
                //压力
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE://压力指示表
                case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE://电接点压力表
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE://精密压力表
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE://数字压力表
                    #region 压力类仪器
                    for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
                    {
                        if (((PressureGaugeInfo)UUTInfoData.UUTCardList[i].UUT).Range != ((PressureGaugeInfo)UUTInfoData.UUTCardList[0].UUT).Range)
                        {
                            // This branch shows its message with the WPF MessageBox directly,
                            // while the other branches use ACalMessageBox.
                            MessageBox.Show(LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_RANGE_SAME"));
                            return false;
                        }
                    }
                    return true;
                #endregion
                case UUTTypeConstant.P_TRANSMITTER://压力变送器
                    #region 压力变送器
                    for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
                    {
                        if (((PressureTransmitterInfo)UUTInfoData.UUTCardList[i].UUT).Range != ((PressureTransmitterInfo)UUTInfoData.UUTCardList[0].UUT).Range)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_RANGE_SAME"));
                            return false;
                        }
                    }
                    return true;
                #endregion
                case UUTTypeConstant.P_SWITCHES://压力开关
                    #region 压力开关
                    for (int i = 0; i < UUTInfoData.UUTCardList.Count - 1; i++)
                    {
                        if (((PressureSwitchInfo)UUTInfoData.UUTCardList[i].UUT).Range != ((PressureSwitchInfo)UUTInfoData.UUTCardList[0].UUT).Range)
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_KEEP_RANGE_SAME"));
                            return false;
                        }
                    }
                    return true;
                #endregion
                default:
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_UNKNOWN_UUT_TYPE"));
                    return false;
            }
        }

        #endregion

    }
}
