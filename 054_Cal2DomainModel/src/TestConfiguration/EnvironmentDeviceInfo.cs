/*
 * Holds one environment monitoring device (temperature/humidity gauge, barometer or combined
 * gauge) as a bindable view model. Stored settings such as serial number, location, units and
 * collection interval sit beside display-only state marked NotMapped, which the data mapping
 * leaves out. Live readings come in through RealTemperature, RealHumidity and
 * RealBarometricPressure. Their setters compare each new value with the last one to set the
 * matching variation orientation, while the Binding strings, chart sources and alarm properties
 * carry what the view shows. The device kind is stored as the integer DeviceType and resolved on
 * every read through EnvironmentDeviceType.Parse, and the static
 * InitialMyEnvironmentDeviceParameter sets the MyLab and watching flags from ID lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.DomainModel;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Environment;
using Cal2.Windows.Mvvm;
using Selbera.Comm;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Research.DynamicDataDisplay.DataSources;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Changes made through SetPropertyValue or RaisePropertyChanged notify bound views.
    /// Auto-properties such as DeviceID, plain setters such as CommInstance and
    /// CurrentCommunicationConfig, and the direct field writes in the SerialNumber and UsingPoint
    /// setters change silently, so a view bound to them does not refresh on its own.
    /// </summary>
    [Serializable]
    public class EnvironmentDeviceInfo : SimpleViewModel, ISequencedObject
    {
        #region Private Field
        /// <summary>
        /// _SerialNumber and _UsingPoint are written directly by each other's setters, which blank
        /// the other field.
        /// </summary>
        private string _SerialNumber;
        private string _Name;
        private string _Location;
        private int _CollectionInterval;
        private string _TemperatureUnit;
        private string _AtmosphereUnit;
        private bool _IsEnable;
        private string _DeviceOwner;
        private byte[] _TestProfile;
        private int _SequenceNumber;
        /// <summary>
        /// Through the setters below, a MyLab flag turned on brings its watching flag with it, and
        /// a watching flag turned off takes its MyLab flag with it.
        /// </summary>
        private bool _IsMyLabTemperatureHumidityGauge;
        private bool _IsMyLabBarometricPressureGauge;
        private bool _IsWatchingTemperatureHumidityGauge;
        private bool _IsWatchingBarometricPressureGauge;
        /// <summary>
        /// The live connection object; DataUtcDateTime reads through it when it is a network
        /// device.
        /// </summary>
        private IEnvironmentDevice _CommInstance;
        private CommunicationConfiguration _CurrentCommunicationConfig;
        private string _BindingTemperature;
        private string _BindingHumidity;
        private string _BindingBarometricPressure;
        private string _BindingCollectTime;
        private List<Environment_TemperatureAndHumidity> _THDataList;
        private List<Environment_BarometricPressure> _BPDataList;
        /// <summary>
        /// The Real* setters set these only when two non-empty readings differ, so they start at
        /// the enum's default value and keep their last direction when a reading repeats.
        /// </summary>
        private EnvironmentDataVariationOrientation _TemperatureVariationOrientation;
        private EnvironmentDataVariationOrientation _HumidityVariationOrientation;
        private EnvironmentDataVariationOrientation _BarometricPressureOrientation;
        private string _TemperatureAlarmMessage;
        private string _HumidityAlarmMessage;
     
        private string platformToken = string.Empty;
        //設備綁定平台階層第三層
        private string _PlatformUrl = string.Empty;
        //PlatformUrl是從平台WEB Service下來的資料
        //也就是說_PlatformKey等同是設備的唯一識別碼
        private string _PlatformKey = string.Empty;
        /// <summary>
        /// Starts as an empty string, while _SerialNumber starts null until assigned.
        /// </summary>
        private string _UsingPoint = string.Empty;
        #endregion

        /// <summary>
        /// Readings start as the Empty values, so the first real reading takes the setters' empty
        /// branch and sets no orientation.
        /// </summary>
        private Temperature _RealTemperature = Temperature.Empty;
        private Humidity _RealHumidity = Humidity.Empty;
        private Pressure _RealBarometricPressure = Pressure.Empty;
        /// <summary>
        /// Chart sources stay null until a caller assigns one.
        /// </summary>
        private IPointDataSource _TemperatureChartDataSource = null;
        private IPointDataSource _HumidityChartDataSource = null;
        private IPointDataSource _BarometricPressureChartDataSource = null;
        /// <summary>
        /// Both alarm indicators start hidden.
        /// </summary>
        private Visibility _ShowTemperatureDeviceAlarmVisibility = Visibility.Collapsed;
        private Visibility _ShowHumidityDeviceAlarmVisibility = Visibility.Collapsed;
 
        /// <summary>
        /// Corrections start at 0, and each reading type starts with 2 decimal digits.
        /// </summary>
        private double _TemperatureCorrection = 0;
        private short _TemperatureDecimalDigits = 2;
        private double _HumidityCorrection = 0;
        private short _HumidityDecimalDigits = 2;
        private double _BarometricCorrection = 0;
        private short _BarometricDecimalDigits = 2;

        public EnvironmentDeviceInfo()
        {
            // Gives CurrentCommunicationConfig a non-null value right after construction.
            CurrentCommunicationConfig = new CommunicationConfiguration();
        }

        /// <summary>
        /// The identity used by IsNew, by InitialMyEnvironmentDeviceParameter when it looks up the
        /// ID lists, and by EnvironmentDeviceInfoEqualityComparer; a null or empty value means
        /// IsNew is true.
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// The stored form of the device kind; DeviceTypeObject reads and writes it, and only IDs
        /// that EnvironmentDeviceType.Parse finds resolve to an object.
        /// </summary>
        public int DeviceType { get; set; }

        /// <summary>
        /// The stored form of the model, resolved through DeviceModelObject.
        /// </summary>
        public int DeviceModelID { get; set; }

        /// <summary>
        /// 序號
        /// </summary>
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                SetPropertyValue(ref _SerialNumber, value, "SerialNumber");
                // A device thus holds a serial number or a using point, not both. The field is
                // cleared even when SetPropertyValue sees no change, and no notification is raised
                // for UsingPoint, so a view showing it keeps the old text.
                _UsingPoint = string.Empty;
            }
        }

        /// <summary>
        /// 設備名稱
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        /// <summary>
        /// 位置
        /// </summary>
        public string Location
        {
            get { return _Location; }
            set { SetPropertyValue(ref _Location, value, "Location"); }
        }

        /// <summary>
        /// 自定義格式設定
        /// </summary>
        public string CommConfigXML { get; set; }

        /// <summary>
        /// 檔案格式資訊
        /// </summary>
        public string DeviceConfigXML { get; set; }

        /// <summary>
        /// 採集間隔(秒)
        /// </summary>
        public int CollectionInterval
        {
            get { return _CollectionInterval; }
            set { SetPropertyValue(ref _CollectionInterval, value, "CollectionInterval"); }
        }

        /// <summary>
        /// 溫度單位
        /// </summary>
        public string TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set { SetPropertyValue(ref _TemperatureUnit, value, "TemperatureUnit"); }
        }

        /// <summary>
        /// 大氣壓力單位
        /// </summary>
        public string AtmosphereUnit
        {
            get { return _AtmosphereUnit; }
            set { SetPropertyValue(ref _AtmosphereUnit, value, "AtmosphereUnit"); }
        }

        /// <summary>
        /// 是否啟用
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, "IsEnable"); }
        }

        /// <summary>
        /// 備註
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// 更新時間
        /// </summary>
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 操作員
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 設備持有者(使用者)
        /// </summary>
        public string DeviceOwner
        {
            get { return _DeviceOwner; }
            set { SetPropertyValue(ref _DeviceOwner, value, "DeviceOwner"); }
        }

        /// <summary>
        /// 綁定測試內容
        /// </summary>
        public byte[] TestProfile
        {
            get { return _TestProfile; }
            set { SetPropertyValue(ref _TestProfile, value, "TestProfile"); }
        }

        /// <summary>
        /// 設備綁定平台Gateway URL
        /// <para>設備綁定平台階層第三層</para>
        /// </summary>
        public string PlatformUrl
        {
            get { return _PlatformUrl; }
            set { SetPropertyValue(ref _PlatformUrl, value, "PlatformUrl"); }
        }

        /// <summary>
        /// 設備綁定平台credentials KEY
        /// <para>設備綁定平台階層第四層</para>
        /// </summary>
        public string PlatformKey
        {
            get { return _PlatformKey; }
            set { SetPropertyValue(ref _PlatformKey, value, "PlatformKey"); }
        }

        /// <summary>
        /// 此欄位不要使用來顯示時間
        /// 這是UTC時間，所以與本地端時間會有時差，請要顯示時間需要使用LastestCollectDateTime這欄位
        /// </summary>
        public DateTime? DataUtcDateTime
        {
            get
            {
                // The is test is false both for a null CommInstance and for a device that is not
                // an INetworkEnvironmentDevice, so both cases return null.
                if (this.CommInstance is INetworkEnvironmentDevice)
                {
                    INetworkEnvironmentDevice _NetworkDevice = (INetworkEnvironmentDevice)this.CommInstance;

                    return _NetworkDevice.DataUtcDateTime;
                }
                else
                    return null;
            }
        }

        public string UsingPoint
        {
            get { return _UsingPoint; }
            set
            {
                SetPropertyValue(ref _UsingPoint, value, "UsingPoint");
                // Mirror of the SerialNumber setter: the serial number is blanked directly, with
                // no change notification, even when the value is unchanged.
                _SerialNumber = string.Empty;
            }
        }
        #region Not Mapped Property

        /// <summary>
        /// 顯示設備的序號
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        /// <summary>
        /// 顯示設備的型態是否為 溫濕度計
        /// </summary>
        [NotMapped]
        public bool IsTemperatureHumidityGauge
        {
            get
            {
                // Computed on each read with no cached value. A view is not told when DeviceType
                // changes, and the DeviceTypeObject setter announces only DeviceTypeObject.
                return DeviceTypeObject.IsTemperatureAndHumidityGauge();
            }
        }

        /// <summary>
        /// 顯示設備的型態是否為 氣壓計
        /// </summary>
        [NotMapped]
        public bool IsBarometricPressureGauge
        {
            get
            {
                // True for type IDs 1 and 3, the barometer and the combined gauge.
                return DeviceTypeObject.IsBarometricPressureGauge();
            }
        }

        /// <summary>
        /// 是否為Portable 設備用此來顯示 我要顯示的溫度與濕度
        /// </summary>
        [NotMapped]
        public bool IsMyLabTemperatureHumidityGauge
        {
            get { return _IsMyLabTemperatureHumidityGauge; }
            set
            {
                // Cascades only when SetPropertyValue returns true. Turning MyLab on also turns
                // watching on, while turning it off leaves watching as it is.
                if (SetPropertyValue(ref _IsMyLabTemperatureHumidityGauge, value, "IsMyLabTemperatureHumidityGauge"))
                {
                    if (value)
                        IsWatchingTemperatureHumidityGauge = true;
                }
            }
        }
        /// <summary>
        /// 是否為Portable 設備用此來顯示 我要顯示的大氣壓力
        /// </summary>
        [NotMapped]
        public bool IsMyLabBarometricPressureGauge
        {
            get { return _IsMyLabBarometricPressureGauge; }
            set
            {
                // Same rule as the temperature/humidity pair: turning MyLab on turns barometric
                // watching on.
                if (SetPropertyValue(ref _IsMyLabBarometricPressureGauge, value, "IsMyLabBarometricPressureGauge"))
                {
                    if (value)
                        IsWatchingBarometricPressureGauge = true;
                }
            }
        }


        /// <summary>
        /// 是否為 溫濕度設備用此來顯示 我要關注的溫度與濕度
        /// </summary>
        [NotMapped]
        public bool IsWatchingTemperatureHumidityGauge
        {
            get { return _IsWatchingTemperatureHumidityGauge; }
            set
            {
                // Turning watching off clears MyLab, the reverse half of the rule. The two setters
                // cannot loop, because each cascades for only one value (MyLab on sets watching
                // on, watching off sets MyLab off), and the second setter then stops.
                if (SetPropertyValue(ref _IsWatchingTemperatureHumidityGauge, value, "IsWatchingTemperatureHumidityGauge"))
                    if (value == false)
                        IsMyLabTemperatureHumidityGauge = false;
            }
        }
        /// <summary>
        /// 是否為 大氣壓力設備用此來顯示 我要關注的大氣壓力
        /// </summary>
        [NotMapped]
        public bool IsWatchingBarometricPressureGauge
        {
            get { return _IsWatchingBarometricPressureGauge; }
            set
            {
                // Turning barometric watching off clears the barometric MyLab flag.
                if (SetPropertyValue(ref _IsWatchingBarometricPressureGauge, value, "IsWatchingBarometricPressureGauge"))
                {
                    if (value == false)
                        IsMyLabBarometricPressureGauge = false;
                }
            }
        }
        
        /// <summary>
        /// 蒐集失敗的次數
        /// <para>用來表示現在狀態是否為正常</para>
        /// </summary>
        [NotMapped]
        public int CollectFailedCount { get; set; }

        /// <summary>
        /// 溫濕度計設備連線實體
        /// </summary>
        [NotMapped]
        public IEnvironmentDevice CommInstance
        {
            get { return _CommInstance; }
            // A plain assignment with no notification, so swapping the connection does not refresh
            // a bound DataUtcDateTime.
            set { _CommInstance = value; }
        }

        /// <summary>
        /// 最後一次取得資訊的時間
        /// </summary>
        [NotMapped]
        public DateTime? LastestCollectDateTime { get; set; }

        [NotMapped]
        public string CurrentIsEnable
        {
            // Reads the localized yes or no text on every get; no notification for this property
            // is raised when IsEnable changes.
            get { return IsEnable ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"); }
        }

        [NotMapped]
        public EnvironmentDeviceType DeviceTypeObject
        {
            get
            {
                // Parse returns the shared static instance for a listed ID and null otherwise,
                // e.g. for 0, the default DeviceType of a device that has not been set.
                return EnvironmentDeviceType.Parse(this.DeviceType);
            }
            set
            {
                // Stores only the ID, a byte widened to int, and announces DeviceTypeObject only,
                // not DeviceType or the gauge flags derived from it.
                this.DeviceType = value.ID;
                RaisePropertyChanged("DeviceTypeObject");
            }
        }

        [NotMapped]
        public EnvironmentDeviceModel DeviceModelObject
        {
            get
            {
                // Resolved from DeviceModelID on every read; nothing is cached.
                return EnvironmentDeviceModel.Parse(this.DeviceModelID);
            }
            set
            {
                // Stores only the model ID and announces DeviceModelObject only.
                this.DeviceModelID = value.ID;
                RaisePropertyChanged("DeviceModelObject");
            }
        }

        /// <summary>
        /// 採集間隔
        /// </summary>
        [NotMapped]
        public string CollectionIntervalObject
        {
            get
            {
                // Appends a localized suffix to the number, e.g. CollectionInterval 60 gives "60"
                // followed by that suffix text.
                return this.CollectionInterval.ToString() + LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_S");
            }
        }

        /// <summary>
        /// True while DeviceID is null or empty.
        /// </summary>
        [NotMapped]
        public bool IsNew { get { return string.IsNullOrEmpty(this.DeviceID); } }

        [NotMapped]
        public CommunicationConfiguration CurrentCommunicationConfig
        {
            // No change notification; the constructor gives this an initial instance.
            get { return _CurrentCommunicationConfig; }
            set { _CurrentCommunicationConfig = value; }
        }

        [NotMapped]
        public string BindingTemperature
        {
            // Display text kept apart from RealTemperature; nothing in this class keeps the two in
            // step.
            get { return _BindingTemperature; }
            set { SetPropertyValue(ref _BindingTemperature, value, "BindingTemperature"); }
        }

        [NotMapped]
        public Temperature RealTemperature
        {
            get { return _RealTemperature; }
            set
            {
                // An empty side means there is no earlier reading to compare, or the reading is
                // being cleared. The value is then stored and announced without touching
                // TemperatureVariationOrientation, e.g. a first reading of 25.0 after Empty sets
                // no direction.
                if (_RealTemperature.IsEmpty() || value.IsEmpty())
                {
                    _RealTemperature = value;
                    RaisePropertyChanged("RealTemperature");
                }
                else
                {
                    // With two real readings, a rise sets Ascend and a fall sets Descend, while an
                    // equal reading leaves the old direction. Example: 25.0 then 25.3 gives
                    // Ascend, 25.3 again stays Ascend, then 24.9 gives Descend. The orientation is
                    // updated before the new value is stored and announced.
                    if (_RealTemperature < value)
                        this.TemperatureVariationOrientation = EnvironmentDataVariationOrientation.Ascend;
                    else if (_RealTemperature > value)
                        this.TemperatureVariationOrientation = EnvironmentDataVariationOrientation.Descend;

                    SetPropertyValue(ref _RealTemperature, value, "RealTemperature");
                }
            }
        }

        [NotMapped]
        public string BindingHumidity
        {
            get { return _BindingHumidity; }
            set { SetPropertyValue(ref _BindingHumidity, value, "BindingHumidity"); }
        }

        [NotMapped]
        public Humidity RealHumidity
        {
            get { return _RealHumidity; }
            set
            {
                // Same rule as RealTemperature: an empty side stores the value without a
                // direction.
                if (_RealHumidity.IsEmpty() || value.IsEmpty())
                {
                    _RealHumidity = value;
                    RaisePropertyChanged("RealHumidity");
                }
                else
                {
                    // A rise gives Ascend, a fall gives Descend, and an equal humidity keeps the
                    // previous direction.
                    if (_RealHumidity < value)
                        this.HumidityVariationOrientation = EnvironmentDataVariationOrientation.Ascend;
                    else if (_RealHumidity > value)
                        this.HumidityVariationOrientation = EnvironmentDataVariationOrientation.Descend;

                    SetPropertyValue(ref _RealHumidity, value, "RealHumidity");
                }
            }
        }

        [NotMapped]
        public string BindingBarometricPressure
        {
            get { return _BindingBarometricPressure; }
            set { SetPropertyValue(ref _BindingBarometricPressure, value, "BindingBarometricPressure"); }
        }

        [NotMapped]
        public Pressure RealBarometricPressure
        {
            get { return _RealBarometricPressure; }
            set
            {
                // Same empty-value rule as the other readings.
                if (_RealBarometricPressure.IsEmpty() || value.IsEmpty())
                {
                    _RealBarometricPressure = value;
                    RaisePropertyChanged("RealBarometricPressure");
                }
                else
                {
                    // A rise gives Ascend, a fall gives Descend, and an equal pressure leaves
                    // BarometricPressureOrientation unchanged.
                    if (_RealBarometricPressure < value)
                        this.BarometricPressureOrientation = EnvironmentDataVariationOrientation.Ascend;
                    else if (_RealBarometricPressure > value)
                        this.BarometricPressureOrientation = EnvironmentDataVariationOrientation.Descend;

                    SetPropertyValue(ref _RealBarometricPressure, value, "RealBarometricPressure");
                }
            }
        }

        [NotMapped]
        public string BindingCollectTime
        {
            get { return _BindingCollectTime; }
            set { SetPropertyValue(ref _BindingCollectTime, value, "BindingCollectTime"); }
        }

        public IPointDataSource TemperatureChartDataSource
        {
            get { return _TemperatureChartDataSource; }
            set { SetPropertyValue(ref _TemperatureChartDataSource, value, "TemperatureChartDataSource"); }
        }

        public IPointDataSource HumidityChartDataSource
        {
            get { return _HumidityChartDataSource; }
            set { SetPropertyValue(ref _HumidityChartDataSource, value, "HumidityChartDataSource"); }
        }

        public IPointDataSource BarometricPressureChartDataSource
        {
            get { return _BarometricPressureChartDataSource; }
            set { SetPropertyValue(ref _BarometricPressureChartDataSource, value, "BarometricPressureChartDataSource"); }
        }

        /// <summary>
        /// 溫濕度設定不同的檢定條件會有多個檢定數值
        /// </summary>
        [NotMapped]
        public List<Environment_TemperatureAndHumidity> THDataList
        {
            // The setter swaps the whole list; adding to or removing from the existing List raises
            // no notification.
            get { return _THDataList; }
            set { SetPropertyValue(ref _THDataList, value, "THDataList"); }
        }

        /// <summary>
        /// 大氣壓力設定不同的檢定條件會有多個檢定數值
        /// </summary>
        [NotMapped]
        public List<Environment_BarometricPressure> BPDataList
        {
            get { return _BPDataList; }
            set { SetPropertyValue(ref _BPDataList, value, "BPDataList"); }
        }

        /// <summary>
        /// 溫度的變動方向
        /// </summary>
        [NotMapped]
        public EnvironmentDataVariationOrientation TemperatureVariationOrientation
        {
            get { return _TemperatureVariationOrientation; }
            // Written by the RealTemperature setter as readings arrive.
            set { SetPropertyValue(ref _TemperatureVariationOrientation, value, "TemperatureVariationOrientation"); }
        }

        /// <summary>
        /// 濕度的變動方向
        /// </summary>
        [NotMapped]
        public EnvironmentDataVariationOrientation HumidityVariationOrientation
        {
            get { return _HumidityVariationOrientation; }
            set { SetPropertyValue(ref _HumidityVariationOrientation, value, "HumidityVariationOrientation"); }
        }

        /// <summary>
        /// 大氣壓力的變動方向
        /// </summary>
        [NotMapped]
        public EnvironmentDataVariationOrientation BarometricPressureOrientation
        {
            get { return _BarometricPressureOrientation; }
            set { SetPropertyValue(ref _BarometricPressureOrientation, value, "BarometricPressureOrientation"); }
        }

        /// <summary>
        /// 溫度是否顯示異常
        /// </summary>
        [NotMapped]
        public Visibility ShowTemperatureDeviceAlarmVisibility
        {
            get { return _ShowTemperatureDeviceAlarmVisibility; }
            // Defaults to Collapsed, so the temperature alarm shows only after a caller sets
            // Visible.
            set { SetPropertyValue(ref _ShowTemperatureDeviceAlarmVisibility, value, "ShowTemperatureDeviceAlarmVisibility"); }
        }

        /// <summary>
        /// 濕度是否顯示異常
        /// </summary>
        [NotMapped]
        public Visibility ShowHumidityDeviceAlarmVisibility
        {
            get { return _ShowHumidityDeviceAlarmVisibility; }
            set { SetPropertyValue(ref _ShowHumidityDeviceAlarmVisibility, value, "ShowHumidityDeviceAlarmVisibility"); }
        }

        /// <summary>
        /// 溫度警告訊息
        /// </summary>
        [NotMapped]
        public string TemperatureAlarmMessage
        {
            get { return _TemperatureAlarmMessage; }
            set { SetPropertyValue(ref _TemperatureAlarmMessage, value, "TemperatureAlarmMessage"); }
        }

        /// <summary>
        /// 濕度警告訊息
        /// </summary>
        [NotMapped]
        public string HumidityAlarmMessage
        {
            get { return _HumidityAlarmMessage; }
            set { SetPropertyValue(ref _HumidityAlarmMessage, value, "HumidityAlarmMessage"); }
        }

        #region 溫度濕度曲線圖的顯示說明

        [NotMapped]
        public string TemperatureLegendDescription
        {
            get
            {
                //溫度曲線圖 = 溫度 (°C)
                return string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_TEMPERATURE"), this.TemperatureUnit);
            }
        }

        [NotMapped]
        public string HumidityLegendDescription
        {
            get
            {
                //濕度曲線圖 = 濕度 (%RH)
                return string.Format("{0}(%RH)", LanguageHelper.Instance.GetString("LANG_PROFILE_HUMIDITY"));
            }
        }

        [NotMapped]
        public string BarometricPressureLegendDescription
        {
            get
            {
                //氣壓曲線圖 = 大氣壓力 (hPa)
                return string.Format("{0}({1})", LanguageHelper.Instance.GetString("LANG_PROFILE_ATMOSPHERE"), this.AtmosphereUnit);
            }
        }

        #endregion

        #region 不同設備有各自長度，所以增加此方法用於設定顯示給使用者看的長度

        /// <summary>
        /// 溫度校正值，可設定小數點位數
        /// </summary>
        [NotMapped]
        public double TemperatureCorrection
        {
            get { return _TemperatureCorrection; }
            // Uses the expression overload of SetPropertyValue, so the property name comes from
            // the lambda, not from a string literal.
            set { SetPropertyValue(ref _TemperatureCorrection, value, () => TemperatureCorrection); }
        }

        /// <summary>
        /// 紀錄溫度校正值使用的小數點位數
        /// </summary>
        [NotMapped]
        public short TemperatureDecimalDigits
        {
            get { return _TemperatureDecimalDigits; }
            // Holds only the digit count; this class rounds nothing with it.
            set { SetPropertyValue(ref _TemperatureDecimalDigits, value, () => TemperatureDecimalDigits); }
        }

        /// <summary>
        /// 濕度校正值，可設定小數點位數
        /// </summary>
        [NotMapped]
        public double HumidityCorrection
        {
            get { return _HumidityCorrection; }
            set { SetPropertyValue(ref _HumidityCorrection, value, () => HumidityCorrection); }
        }

        /// <summary>
        /// 紀錄濕度校正值使用的小數點位數
        /// </summary>
        [NotMapped]
        public short HumidityDecimalDigits
        {
            get { return _HumidityDecimalDigits; }
            set { SetPropertyValue(ref _HumidityDecimalDigits, value, () => HumidityDecimalDigits); }
        }

        /// <summary>
        /// 大氣壓力校正值，可設定小數點位數
        /// </summary>
        [NotMapped]
        public double BarometricCorrection
        {
            get { return _BarometricCorrection; }
            set { SetPropertyValue(ref _BarometricCorrection, value, () => BarometricCorrection); }
        }

        /// <summary>
        /// 紀錄大氣壓力校正值使用的小數點位數
        /// </summary>
        [NotMapped]
        public short BarometricDecimalDigits
        {
            get { return _BarometricDecimalDigits; }
            set { SetPropertyValue(ref _BarometricDecimalDigits, value, () => BarometricDecimalDigits); }
        }

        #endregion

        #endregion
        public override string ToString()
        {
            // Controls that show the item through ToString display the device name.
            return this.Name;
        }

        /// <summary>
        /// 初始化我的設備的狀態值
        /// </summary>
        /// <param name="deviceList"></param>
        /// <param name="parameter"></param>
        public static void InitialMyEnvironmentDeviceParameter(ObservableCollection<EnvironmentDeviceInfo> deviceList, MyEnvironmentMonitorParameter parameter)
        {
            // A null list does nothing. A null parameter still runs both passes and resets the
            // MyLab and watching flags of every matching device to false.
            if (deviceList == null) return;

            //設定 溫濕度計的部分
            IEnumerable<EnvironmentDeviceInfo> matchDeviceList = deviceList.Where(t => t.DeviceTypeObject.IsTemperatureAndHumidityGauge());
            // A combined gauge (type 3) matches both this pass and the barometric one, so each of
            // its two flag pairs is set from its own ID lists.
            if (matchDeviceList != null && matchDeviceList.Count() > 0)
            {
                // The copy holds the same EnvironmentDeviceInfo objects, so setting flags on it
                // changes the devices in deviceList.
                ObservableCollection<EnvironmentDeviceInfo> matchDeviceCollection = new ObservableCollection<EnvironmentDeviceInfo>(matchDeviceList);
                // All serves only to visit each element; the lambda always returns true, so no
                // element stops the pass early.
                matchDeviceCollection.All(info =>
                {
                    // C# runs the inner assignment first: watching is set false, which can also
                    // clear MyLab through its setter, and then MyLab is set false. The checks
                    // below rebuild the flags. A device only in the MyLab list ends with both
                    // flags true, one only in the watching list ends with MyLab false and watching
                    // true, and one in neither ends with both false.
                    info.IsMyLabTemperatureHumidityGauge = info.IsWatchingTemperatureHumidityGauge = false;
                    if (parameter != null)
                    {
                        //判斷這些溫濕度的設備是否有存在MyLab設備的陣列中
                        if (parameter.MyTemperatureHumidityDeviceIDList != null && parameter.MyTemperatureHumidityDeviceIDList.Contains(info.DeviceID))
                            info.IsMyLabTemperatureHumidityGauge = true;
                        //判斷這些溫濕度的設備是否有存在關注設備的陣列中
                        if (parameter.WatchingTemperatureHumidityDeviceIDList != null && parameter.WatchingTemperatureHumidityDeviceIDList.Contains(info.DeviceID))
                            info.IsWatchingTemperatureHumidityGauge = true;
                    }
                    // Returning true keeps All moving to the next device.
                    return true;
                });
            }

            //設定 大氣壓力計的部分
            matchDeviceList = deviceList.Where(t => t.DeviceTypeObject.IsBarometricPressureGauge());
            // The same reset-and-rebuild pass for barometric devices, reusing matchDeviceList.
            if (matchDeviceList != null && matchDeviceList.Count() > 0)
            {
                ObservableCollection<EnvironmentDeviceInfo> matchDeviceCollection = new ObservableCollection<EnvironmentDeviceInfo>(matchDeviceList);
                matchDeviceCollection.All(info =>
                {
                    // Same order as above: watching is cleared first, which cascades to MyLab, and
                    // then MyLab is cleared before the lists restore either flag.
                    info.IsMyLabBarometricPressureGauge = info.IsWatchingBarometricPressureGauge = false;
                    if (parameter != null)
                    {
                        //判斷這些大氣壓力的設備是否有存在MyLab設備的陣列中
                        if (parameter.MyBarometricPressureDeviceIDList != null && parameter.MyBarometricPressureDeviceIDList.Contains(info.DeviceID))
                            info.IsMyLabBarometricPressureGauge = true;
                        //判斷這些大氣壓力的設備是否有存在關注設備的陣列中
                        if (parameter.WatchingBarometricPressureDeviceIDList != null && parameter.WatchingBarometricPressureDeviceIDList.Contains(info.DeviceID))
                            info.IsWatchingBarometricPressureGauge = true;
                    }
                    return true;
                });
            }
        }
    }

    /// <summary>
    /// Identity is DeviceID alone: two infos with the same ID are equal whatever their other
    /// fields, so Distinct or Except with this comparer keep one entry per DeviceID.
    /// </summary>
    public class EnvironmentDeviceInfoEqualityComparer : IEqualityComparer<EnvironmentDeviceInfo>
    {
        public bool Equals(EnvironmentDeviceInfo x, EnvironmentDeviceInfo y)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (x == null || y == null)
                return x == y;
            // Ordinal string comparison, so devices whose DeviceID is null compare equal to each
            // other.
            return x.DeviceID == y.DeviceID;
        }

        public int GetHashCode(EnvironmentDeviceInfo deviceInfo)
        {
            // Returns 0 for a null device or a null ID, which agrees with Equals treating null IDs
            // as equal.
            if (deviceInfo == null || deviceInfo.DeviceID == null)
                return 0;
            return deviceInfo.DeviceID.GetHashCode();
        }
    }
}
