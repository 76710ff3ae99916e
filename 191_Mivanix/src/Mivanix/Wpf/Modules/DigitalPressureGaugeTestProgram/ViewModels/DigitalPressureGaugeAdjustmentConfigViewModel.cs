/*
 * Holds the choices a user makes before adjusting a digital pressure gauge: the calibration type,
 * the way calibration data is entered, and the list of adjustment points. The constructor fills
 * the type list and selects its first entry. It then loads that type's default points from the
 * user-calibration command object and builds the two calibration ways, marking direct entry as
 * available only when the caller allows it. Choosing another type reloads the points, each
 * converted to DutRange's unit and rounded using DutResolution. OK checks every point against
 * DutRange, copies set points to reference values, sorts the points and asks the view to close
 * with a true result.
 */
namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Cal2.Device.Interfaces.Pressure;
    using Cal2.MetrologyBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.ModuleBase;

    /// <summary>
    /// 裝置調校設定view model
    /// </summary>
    public class DigitalPressureGaugeAdjustmentConfigViewModel : ViewModel
    {
        #region Attribute

        /// <summary>User校正指令實體</summary>
        private IPressureModuleUserCalibration UserCalibrationCommInstance;

        #endregion Attribute

        #region Properties

        /// <summary>
        /// OK命令實體
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 是否顯示校正種類選擇
        /// </summary>
        private bool _IsShowCalibrationType;
        public bool IsShowCalibrationType
        {
            get { return _IsShowCalibrationType; }
            set { SetPropertyValue(ref _IsShowCalibrationType, value, () => IsShowCalibrationType); }
        }

        /// <summary>
        /// 建立校正種類清單
        /// </summary>
        private ObservableCollection<PressureModuleCalibrationType> _CalibraionTypes;
        public ObservableCollection<PressureModuleCalibrationType> CalibraionTypes
        {
            get { return _CalibraionTypes; }
            set { SetPropertyValue(ref _CalibraionTypes, value, () => CalibraionTypes); }
        }

        /// <summary>
        /// Starts as Unknow and stays so when the constructor gets an empty type list, so the
        /// points are then requested for Unknow.
        /// </summary>
        private PressureModuleCalibrationType _SelectedCalibrationType = PressureModuleCalibrationType.Unknow;
        public PressureModuleCalibrationType SelectedCalibrationType
        {
            get { return _SelectedCalibrationType; }
            set { SetPropertyValue(ref _SelectedCalibrationType, value, () => SelectedCalibrationType); }
        }

        /// <summary>
        /// 調整點
        /// </summary>
        private ObservableCollection<PressureCalibrationPointData> _DefaultCalibrationPoints;
        public ObservableCollection<PressureCalibrationPointData> DefaultCalibrationPoints
        {
            get { return _DefaultCalibrationPoints; }
            set { SetPropertyValue(ref _DefaultCalibrationPoints, value, () => DefaultCalibrationPoints); }
        }

        /// <summary>
        /// 設定調整模式
        /// </summary>
        private ObservableCollection<KeyValuePair<CalibrationWay, bool>> _CalibrationWays;
        public ObservableCollection<KeyValuePair<CalibrationWay, bool>> CalibrationWays
        {
            get { return _CalibrationWays; }
            set { SetPropertyValue(ref _CalibrationWays, value, () => CalibrationWays); }
        }

        /// <summary>OnCalibrationWayChecked命令實體</summary>
        public IDelegateCommand OnCalibrationWayCheckedCommand { get; private set; }

        /// <summary>
        /// 所選調整方式
        /// </summary>
        private CalibrationWay _SelectedCalibrationWay;
        public CalibrationWay SelectedCalibrationWay
        {
            get { return _SelectedCalibrationWay; }
            set { SetPropertyValue(ref _SelectedCalibrationWay, value, () => SelectedCalibrationWay); }
        }

        /// <summary>
        /// 待測物測量範圍
        /// </summary>
        private PressureRange _DutRange;
        public PressureRange DutRange
        {
            get { return _DutRange; }
            set { SetPropertyValue(ref _DutRange, value, () => DutRange); }
        }

        /// <summary>
        /// 待測物解析度
        /// </summary>
        private double _DutResolution;
        public double DutResolution
        {
            get { return _DutResolution; }
            set { SetPropertyValue(ref _DutResolution, value, () => DutResolution); }
        }

        /// <summary>
        /// 選擇切換校正模式命令實體
        /// </summary>
        public IDelegateCommand OnCalibrationTypeCheckedCommand { get; private set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// 建構裝置調校設定view model
        /// </summary>
        /// <param name="calibrationTypes">裝置校正種類清單</param>
        /// <param name="userCalibrationCommInstance">User校正指令實體</param>
        /// <param name="dutRange">待測物測量範圍</param>
        /// <param name="resolution">待測物解析度</param>
        /// <param name="isSupportDirectWrite">是否支援直接寫入模式</param>
        public DigitalPressureGaugeAdjustmentConfigViewModel(List<PressureModuleCalibrationType> calibrationTypes, IPressureModuleUserCalibration userCalibrationCommInstance, PressureRange dutRange, double resolution, bool isSupportDirectWrite)
        {
            OKCommand = new DelegateCommand(OK);
            OnCalibrationTypeCheckedCommand = new DelegateCommand(OnCalibrationTypeChecked);
            OnCalibrationWayCheckedCommand = new DelegateCommand(OnCalibrationWayChecked);

            // These three must be set before GetDefaultCalibrationPoint runs, since it reads the
            // command instance, DutRange's unit and DutResolution.
            UserCalibrationCommInstance = userCalibrationCommInstance;
            DutRange = dutRange;
            DutResolution = resolution;

            // 設定校正類型
            CalibraionTypes = new ObservableCollection<PressureModuleCalibrationType>(calibrationTypes);
            if (calibrationTypes.Count > 0)
            {
                SelectedCalibrationType = calibrationTypes.FirstOrDefault();
            }

            // 生成與校正類型對應的校正點清單
            IsShowCalibrationType = CalibraionTypes.Count > 1;
            // The type selector is shown only with two or more types, since one type leaves
            // nothing to choose; points are loaded here for the type just selected.
            GetDefaultCalibrationPoint();

            // 設定校正設定方式
            CalibrationWays = new ObservableCollection<KeyValuePair<CalibrationWay, bool>>() 
            { 
                new KeyValuePair<CalibrationWay,bool>(CalibrationWay.PressureCalibration, true), //壓力計校正可使用
                new KeyValuePair<CalibrationWay,bool>(CalibrationWay.EnterCalibrationData,isSupportDirectWrite) //標準輸入校正檢查是否可用
            };

            // Picks the first way whose availability flag is true; PressureCalibration is listed
            // first with a fixed true flag, so it is the starting choice whatever
            // isSupportDirectWrite is.
            if (CalibrationWays.Count > 0)
            {
                SelectedCalibrationWay = CalibrationWays.FirstOrDefault(m => m.Value).Key;
            } 
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 取得與校正類型對應的校正點
        /// </summary>
        private void GetDefaultCalibrationPoint()
        {
            // Replacing the collection rather than clearing it notifies the view through the
            // setter and drops points from a previously selected type.
            DefaultCalibrationPoints = new ObservableCollection<PressureCalibrationPointData>();
            // Rounds one digit finer than the resolution: if GetDataDigits returns 2 for a
            // resolution of 0.01, points are rounded to 3 decimals.
            int roundDigits = DecimalDigitsRound.GetDataDigits(DutResolution) + 1;

            // A null or empty result leaves DefaultCalibrationPoints empty, which OK later rejects
            // with a message.
            var defaultCalibrationPoints = UserCalibrationCommInstance.GetDefaultCalibrationPoints(SelectedCalibrationType);
            if (defaultCalibrationPoints != null && defaultCalibrationPoints.Count > 0)
            {
                foreach (var item in defaultCalibrationPoints)
                {
                    if (item.SetPointValue.HasValue && item.SetPointValue.HasValue)
                    {
                        // Converts from the point's own unit to the DUT unit, then rounds; with
                        // roundDigits 3, a converted 12.34567 becomes 12.346.
                        item.SetPointValue = Math.Round(UnitConverter.TransferUnit(item.SetPointValue.Value, Unit.GetUnit(item.StrUnit), Unit.GetUnit(DutRange.Unit.Name)), roundDigits);//轉換單位四捨五入至DUT解析度小數點下一位
                    }

                    // The unit name is overwritten on every point, including those without a set
                    // point, so all listed points read in the DUT unit.
                    item.StrUnit = DutRange.Unit.Name;
                    DefaultCalibrationPoints.Add(item);
                }
            }
        }

        /// <summary>
        /// OK事件
        /// </summary>
        private void OK()
        {
            // An empty or missing list only shows a message and leaves the dialog open.
            if (DefaultCalibrationPoints == null || DefaultCalibrationPoints.Count == 0)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEFAULTADJUSTMENTPOINTISEMPTY"));
            }
            else
            {
                foreach (var item in DefaultCalibrationPoints)
                {
                    // The first point with no value or NaN stops the loop and keeps the dialog
                    // open; points before it have already had ReferenceValue assigned.
                    if (!item.SetPointValue.HasValue || !item.SetPointValue.HasValue || double.IsNaN(item.SetPointValue.Value))
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEFAULTADJUSTMENTPOINTISINVALID"));
                        return;
                    }

                    // Bounds are inclusive: with a range of 0 to 10, a point of 10 passes and
                    // 10.01 is rejected. Points were converted to the DUT unit when loaded.
                    if (DutRange.Down.P > item.SetPointValue.Value || DutRange.Up.P < item.SetPointValue.Value)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_DEFAULTADJUSTMENTPOINTISOUTRANGE"));
                        return;
                    }

                    item.ReferenceValue = item.SetPointValue;
                }

                // Sorts ascending by set point into a new collection, so DefaultCalibrationPoints
                // is in rising order when the close request is raised.
                DefaultCalibrationPoints = new ObservableCollection<PressureCalibrationPointData>(DefaultCalibrationPoints.OrderBy(point => point.SetPointValue));

                // Reached only after every point has passed both checks.
                RaiseCloseRequest(true);
            }

        }

        /// <summary>
        /// Ignores any parameter that is not a PressureModuleCalibrationType; a valid one replaces
        /// the selection and rebuilds the points, discarding edits to the earlier list.
        /// </summary>
        private void OnCalibrationTypeChecked(object param)
        {
            if (param is PressureModuleCalibrationType)
            {
                PressureModuleCalibrationType type = (PressureModuleCalibrationType)param;

                SelectedCalibrationType = type;

                GetDefaultCalibrationPoint();
            }
        }

        /// <summary>
        /// Ignores parameters that are not a CalibrationWay and only records the choice, without
        /// looking at the way's availability flag.
        /// </summary>
        private void OnCalibrationWayChecked(object param)
        {
            if (param is CalibrationWay)
            {
                CalibrationWay wayType = (CalibrationWay)param;
                SelectedCalibrationWay = wayType;
            }
        }
        #endregion Methods
    }
}
