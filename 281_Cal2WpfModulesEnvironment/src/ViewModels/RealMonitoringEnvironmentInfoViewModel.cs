/*
 * Keeps one bound collection of environment gauges in step with the device list from
 * EnvironmentDeviceDAO.GetAllEnabledDevice. It also refreshes each gauge's live readings, alarm
 * flags, display strings and chart sources. The constructor runs one refresh, and each
 * ENVIRONMENTINFO_UPDATE_MESSAGE delivered to UpdateEnvironmentInfo runs another. The list is not
 * rebuilt: each refresh adds newly returned watching devices, removes ones no longer returned, and
 * drops ones whose fresh record watches neither gauge, with each change made through
 * DispatcherInvoke. The per-device live-value update then runs over whatever the collection holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Cal2.Core;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DataAccess;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2Chart;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.Wpf.Modules.Environment.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigRealMonitoringEnvironmentInfoVM")]
    public class RealMonitoringEnvironmentInfoViewModel : ModuleViewModel
    {
        #region Properties

        private ObservableCollection<EnvironmentDeviceInfo> _EnvironmentGaugeList;
        public ObservableCollection<EnvironmentDeviceInfo> EnvironmentGaugeList
        {
            get { return _EnvironmentGaugeList; }
            set { SetPropertyValue(ref _EnvironmentGaugeList, value, "EnvironmentGaugeList"); }
        }

        private bool _IsValidEnvironmentData;
        public bool IsValidEnvironmentData
        {
            get { return _IsValidEnvironmentData; }
            set { SetPropertyValue(ref _IsValidEnvironmentData, value, "IsValidEnvironmentData"); }
        }
        #endregion

        #region Field
        [Import]
        IUIVisualizer _uiVisualizer = null;
        #endregion

        /// <summary>
        /// The first refresh runs during construction; later ones come only from update messages.
        /// </summary>
        public RealMonitoringEnvironmentInfoViewModel()
		{
            UpdateRealEnvironmentInfo();
        }

        #region 實作Interface 功能
        [MessageMediatorTargetAttribute("ENVIRONMENTINFO_UPDATE_MESSAGE")]
        public void UpdateEnvironmentInfo(EnvironmentInfoUpdateMessage msg)
        {
            try
            {
                // Replaced at the end of UpdateRealEnvironmentInfo by the service's flag, since
                // the list is never null there.
                IsValidEnvironmentData = msg.IsValidData;
                UpdateRealEnvironmentInfo();
            }
            catch { }
        }
        #endregion

        void UpdateRealEnvironmentInfo()
        {
            // Created on the first call so the Except comparisons below always have a collection
            // to compare against.
            if (EnvironmentGaugeList == null)
                EnvironmentGaugeList = new ObservableCollection<EnvironmentDeviceInfo>();

            var ediList = EnvironmentDeviceDAO.GetAllEnabledDevice();

            //用環測儀的設定檔去更新ediList
            EnvironmentDeviceInfo.InitialMyEnvironmentDeviceParameter(ediList, GlobalParam.Instance.MyEnvironmentMonitorParameter);

            //更新環測儀清單
            var newAddDeviceList = ediList.Except(this.EnvironmentGaugeList, new EnvironmentDeviceInfoEqualityComparer());
            // Devices returned now but not yet listed, as judged by
            // EnvironmentDeviceInfoEqualityComparer: with {A, B} listed and {B, C} returned, this
            // yields C and deleteDeviceList yields A. The query is lazy and is evaluated again
            // inside the dispatched action.
            if (newAddDeviceList != null && newAddDeviceList.Count() > 0)
            {
                DispatcherInvoke(new System.Action(() =>
                {
                    foreach (var edi in newAddDeviceList)
                    {
                        // Newly returned devices watching neither gauge are never added. Devices
                        // already listed keep the instance first added rather than the fresh
                        // record.
                        if (edi.IsWatchingTemperatureHumidityGauge || edi.IsWatchingBarometricPressureGauge)
                            this.EnvironmentGaugeList.Add(edi);
                    }
                }));
            }

            var deleteDeviceList = this.EnvironmentGaugeList.Except(ediList, new EnvironmentDeviceInfoEqualityComparer());
            if (deleteDeviceList != null && deleteDeviceList.Count() > 0)
            {
                DispatcherInvoke(new System.Action(() =>
                {
                    // ToList takes a snapshot of the lazy query first, because the query
                    // enumerates EnvironmentGaugeList itself and removing items during that
                    // enumeration would modify the collection mid-iteration.
                    foreach (var edi in deleteDeviceList.ToList())
                    {
                        this.EnvironmentGaugeList.Remove(edi);
                    }
                }));
            }

            if (this.EnvironmentGaugeList.Count > 0)
            {
                DispatcherInvoke(new System.Action(() =>
                    {
                        // Catches devices still returned whose fresh record now watches neither
                        // gauge; devices missing from ediList are left to the step above. ToList
                        // again ends the enumeration before any removal.
                        var removeList = this.EnvironmentGaugeList.Where(t =>
                            {
                                var device = ediList.FirstOrDefault(d => d.DeviceID == t.DeviceID);
                                return device != null && !device.IsWatchingTemperatureHumidityGauge && !device.IsWatchingBarometricPressureGauge;
                            }).ToList();
                        foreach (var edi in removeList)
                            this.EnvironmentGaugeList.Remove(edi);
                    }));
            }

            // Same per-device refresh as the history view: live values, alarms, display strings,
            // collect time and chart sources, all read from MyEnvironmentMonitorService.
            foreach (var edi in EnvironmentGaugeList)
            {
                //更新即時數值資訊
                if (edi.IsTemperatureHumidityGauge)
                {
                    Temperature temperature;
                    Humidity humidity;
                    MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveData(edi.DeviceID, out temperature, out humidity);
                    edi.RealTemperature = temperature;
                    edi.RealHumidity = humidity;
                }

                if (edi.IsBarometricPressureGauge)
                {
                    edi.RealBarometricPressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveData(edi.DeviceID);
                }

                //設定告警顯示
                edi.ShowTemperatureDeviceAlarmVisibility = MyEnvironmentMonitorService.Instance.IsOverTemperatureAlarmRange(edi.DeviceID)
                                                         ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                edi.ShowHumidityDeviceAlarmVisibility = MyEnvironmentMonitorService.Instance.IsOverHumidityAlarmRange(edi.DeviceID)
                                                         ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                // These messages take no device ID, so each device receives the same text.
                edi.TemperatureAlarmMessage = MyEnvironmentMonitorService.Instance.TemperatureAlarmMessage;
                edi.HumidityAlarmMessage = MyEnvironmentMonitorService.Instance.HumidityAlarmMessage;

                //設定顯示數據字串
                if (edi.IsTemperatureHumidityGauge)
                {
                    string temperatureString;
                    string humidityString;
                    MyEnvironmentMonitorService.Instance.GetTemperatureHumidityLiveDataString(edi.DeviceID, out temperatureString, out humidityString);
                    edi.BindingTemperature = temperatureString;
                    edi.BindingHumidity = humidityString;
                }

                if (edi.IsBarometricPressureGauge)
                {
                    edi.BindingBarometricPressure = MyEnvironmentMonitorService.Instance.GetBarometricPressureLiveDataString(edi.DeviceID);
                }

                var dt = MyEnvironmentMonitorService.Instance.GetLiveDataCollectTime(edi.DeviceID);
                // Shows --- when the service reports no collect time for the device.
                edi.BindingCollectTime = dt.HasValue? dt.Value.ToShortDateString() + " " + dt.Value.ToLongTimeString(): "---";

                //環測儀的顯示參數
                if (edi.THDataList != null)
                {
                    // Both series use timestamp ticks as X; the two sources over THDataList differ
                    // only in Y.
                    EnumerableDataSource<Environment_TemperatureAndHumidity> ds = new EnumerableDataSource<Environment_TemperatureAndHumidity>(edi.THDataList);
                    ds.SetXMapping(pt => pt.Time.Ticks);
                    ds.SetYMapping(pt => pt.Temperature);
                    edi.TemperatureChartDataSource = ds;

                    EnumerableDataSource<Environment_TemperatureAndHumidity> ds2 = new EnumerableDataSource<Environment_TemperatureAndHumidity>(edi.THDataList);
                    ds2.SetXMapping(pt => pt.Time.Ticks);
                    ds2.SetYMapping(pt => pt.Humidity);
                    edi.HumidityChartDataSource = ds2;
                }

                if (edi.BPDataList != null)
                {
                    EnumerableDataSource<Environment_BarometricPressure> ds = new EnumerableDataSource<Environment_BarometricPressure>(edi.BPDataList);
                    ds.SetXMapping(pt => pt.Time.Ticks);
                    ds.SetYMapping(pt => pt.BP);
                    edi.BarometricPressureChartDataSource = ds;
                }
            }

            // Always reached, since the list exists from the first call, so the service's flag is
            // the final value after every refresh.
            IsValidEnvironmentData = MyEnvironmentMonitorService.Instance.IsValidEnvironmentData;
        }
    }
}
