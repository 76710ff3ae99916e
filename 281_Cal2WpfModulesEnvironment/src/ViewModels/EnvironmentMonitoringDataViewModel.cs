/*
 * Shows stored environment readings for a chosen date range together with each gauge's live
 * values, alarms and charts. The range can be today, this week, this month, or one day before or
 * after the current start. QueryCommand passes an integer query type to Query(object), which sets
 * StartTime and EndTime and then calls Query(). Query() loads data for that range, replaces
 * EnvironmentGaugeList on the dispatcher with the devices watching a temperature/humidity or
 * pressure gauge, and fills in live values through UpdateRealEnvironmentInfo. A background thread
 * started in the constructor reruns Query() every five minutes while the query type is Today, and
 * each ENVIRONMENTINFO_UPDATE_MESSAGE reruns it too. _QueryType is shared between the command path
 * and that thread, and Dispose aborts the thread.
 */
using System;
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
using System.Threading;
using System.ComponentModel.Composition;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.Wpf.Modules.Environment.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigEnvironmentMonitoringDataViewVM")]
    public class EnvironmentMonitoringDataViewModel : ModuleViewModel
    {
        #region Command
        /// <summary>
        /// Bound to the range buttons; the command parameter's ToString must give an integer that
        /// maps to an EnvironmentQueryType member.
        /// </summary>
        public IDelegateCommand QueryCommand
        {
            get;
            private set;
        } 

        #endregion

        #region Properties

        private ObservableCollection<EnvironmentDeviceInfo> _EnvironmentGaugeList;
        public ObservableCollection<EnvironmentDeviceInfo> EnvironmentGaugeList
        {
            get { return _EnvironmentGaugeList; }
            set { SetPropertyValue(ref _EnvironmentGaugeList, value, "EnvironmentGaugeList"); }
        }

        /// <summary>
        /// Both ends start at today's midnight; the range covers EndTime's whole day because
        /// Query() fetches up to EndTime plus one day.
        /// </summary>
        private DateTime _dtStart = DateTime.Now.Date;
        public DateTime StartTime
        {
            get { return _dtStart; }
            set { SetPropertyValue(ref _dtStart, value, "StartTime"); }
        }

        private DateTime _dtEnd = DateTime.Now.Date;
        public DateTime EndTime
        {
            get { return _dtEnd; }
            set { SetPropertyValue(ref _dtEnd, value, "EndTime"); }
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

        /// <summary>
        /// Starts as Today so the refresh thread loads data on its first tick; written by
        /// Query(object) on the command path and read by the refresh thread.
        /// </summary>
        EnvironmentQueryType _QueryType = EnvironmentQueryType.Today;

        Thread realRefreshThread = null;
        #endregion

        public EnvironmentMonitoringDataViewModel()
		{
            //初始化command
            this.QueryCommand = new DelegateCommand<object>(Query);

            // A background thread does not keep the process alive on exit; Dispose aborts it
            // explicitly.
            realRefreshThread = new Thread(RealRefreshTodayChart);
            realRefreshThread.Name = "EnvironmentInfoMonitorThread";
            realRefreshThread.IsBackground = true;
            realRefreshThread.Start();
        }

        #region public

        public void RealRefreshTodayChart()
        {
            try
            {
                // MinValue makes the first elapsed-time check exceed five minutes, so the first
                // Today refresh happens about 100 ms after construction.
                DateTime preTime = DateTime.MinValue;
                while (true)
                {
                    Thread.Sleep(100);

                    // While another range is shown the timed refresh is suspended, and preTime
                    // keeps moving. After switching back to Today the thread waits another five
                    // minutes, though the command has already queried by then.
                    if (_QueryType != EnvironmentQueryType.Today)
                    {
                        preTime = DateTime.Now;
                        continue;
                    }

                    if ((DateTime.Now - preTime).TotalMinutes < 5)
                        continue;

                    try
                    {
                        Query();
                    }
                    catch (System.Exception) { }
                    // Set even when Query threw, so a failing query is retried only after another
                    // five minutes.
                    preTime = DateTime.Now;
                }
            }
            catch (System.Exception) { }
        }
        #endregion

        #region private

        /// <summary>
        /// Query
        /// </summary>
        private void Query(object parameter)
        {
            // A null parameter, or a string that is not an integer, throws here before _QueryType
            // or the dates change.
            int type = int.Parse(parameter.ToString());
            DateTime dtToday = DateTime.Now;

            _QueryType = (EnvironmentQueryType)type;
            if (_QueryType == EnvironmentQueryType.Today)
            {
                EndTime = StartTime = DateTime.Now.Date;
            }
            else if (_QueryType == EnvironmentQueryType.Week)
            {
                // DayOfWeek "d" gives Sunday=0 ... Saturday=6, so this goes back to Monday. E.g.
                // Wednesday the 10th: (3 + 6) % 7 = 2, start Monday the 8th, end Sunday the 14th. On a
                // Sunday, (0 + 6) % 7 = 6 gives the preceding Monday.
                StartTime = dtToday.AddDays(-((Convert.ToInt32(dtToday.DayOfWeek.ToString("d")) + 6) % 7)).Date;
                EndTime = StartTime.AddDays(6);
            }
            else if (_QueryType == EnvironmentQueryType.Month)
            {
                // AddDays(1 - Day) moves back to the 1st: on the 17th it adds -16. EndTime is one
                // month later minus a day, e.g. Feb 1 gives Mar 1 and then Feb 28 in a non-leap
                // year.
                StartTime = dtToday.AddDays(1 - dtToday.Day).Date;
                EndTime = StartTime.AddMonths(1).AddDays(-1);
            }
            else if (_QueryType == EnvironmentQueryType.PreviousDay)
            {
                // Steps from the current StartTime, not from today, so after a Week query it lands
                // on the Sunday before that week's Monday.
                EndTime = StartTime = StartTime.AddDays(-1).Date;
            }
            else if (_QueryType == EnvironmentQueryType.NextDay)
            {
                EndTime = StartTime = StartTime.AddDays(1).Date;
            }
            Query();
        }

        void Query()
        {
            DateTime? dtStart = this.StartTime;
            DateTime? dtEnd = this.EndTime.Date;
            // The upper bound is EndTime plus one day so the whole last day is covered: for Today
            // that is today 00:00 up to tomorrow 00:00.
            var ediList = EnvironmentDeviceDAO.GetEnvironmentData(dtStart, dtEnd.Value.AddDays(1), "");

            //用環測儀的設定檔去更新ediList
            EnvironmentDeviceInfo.InitialMyEnvironmentDeviceParameter(ediList, GlobalParam.Instance.MyEnvironmentMonitorParameter);

            //更新環測儀清單(把只有在數據中的環測儀顯示出來)
            DispatcherInvoke(new System.Action(() =>
            {
                // A fresh collection replaces the property as a whole, so devices from the
                // previous range are dropped; only devices watching a temperature/humidity or
                // pressure gauge are kept.
                var newList = new ObservableCollection<EnvironmentDeviceInfo>();

                foreach (var edi in ediList)
                {
                    if (edi.IsWatchingTemperatureHumidityGauge || edi.IsWatchingBarometricPressureGauge)
                        newList.Add(edi);
                }
                this.EnvironmentGaugeList = newList;
            }));

            //更緩實時數據
            UpdateRealEnvironmentInfo();
        }

        /// <summary>
        /// Writes live readings, alarm visibility and messages, display strings, collect time and
        /// chart sources onto each listed device, reading them all from the
        /// MyEnvironmentMonitorService singleton. With a null list it does nothing, so
        /// IsValidEnvironmentData is left unchanged.
        /// </summary>
        void UpdateRealEnvironmentInfo()
        {
            if (EnvironmentGaugeList != null)
            {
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
                    // These messages take no device ID, so every device in this pass receives the
                    // same text.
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
                    // Short date plus long time in the current culture, or --- when the service
                    // has no collect time for the device.
                    edi.BindingCollectTime = dt.HasValue ? dt.Value.ToShortDateString() + " " + dt.Value.ToLongTimeString() : "---";

                    //環測儀的顯示參數
                    if (edi.THDataList != null)
                    {
                        // Two separate sources over the same THDataList share the X axis
                        // (timestamp ticks) and differ only in Y: temperature here, humidity in
                        // ds2.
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

                IsValidEnvironmentData = MyEnvironmentMonitorService.Instance.IsValidEnvironmentData;
            }
        }

        #endregion

        #region 實作Interface 功能

        [MessageMediatorTargetAttribute("ENVIRONMENTINFO_UPDATE_MESSAGE")]
        public void UpdateEnvironmentInfo(EnvironmentInfoUpdateMessage msg)
        {
            try
            {
                // This value stands only if EnvironmentGaugeList is null; otherwise the Query call
                // ends in UpdateRealEnvironmentInfo, which overwrites it with the service's flag.
                // Any exception from the query is swallowed.
                IsValidEnvironmentData = msg.IsValidData;
                Query();
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Base disposal runs first; any exception from aborting the refresh thread is ignored.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            try
            {
                realRefreshThread.Abort();
            }
            catch { } 
        } 
    }
}
