using System;
using System.Text;
using Cal2.Windows.Mvvm;
using System.Threading;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Utils
{
    /// <summary>
    /// 大氣壓測試程式狀態共用類別。
    /// </summary>
    public class ProgramStatusBase : SimpleViewModel
    {
        /// <summary>
        /// [String] 時間格式。
        /// </summary>
        public string TimeSpanFormat = @"hh\:mm\:ss";

        /// <summary>
        /// [Timer] 時間間隔計時器。
        /// </summary>
        private Timer _DurationTimer;

        /// <summary>
        /// [Int32] 狀態 ID。
        /// </summary>
        private int _ID;
        /// <summary>
        /// [Int32] 狀態 ID。
        /// </summary>
        public int ID
        {
            get { return _ID; }
            protected set
            {
                SetPropertyValue(ref _ID, value, () => this.ID);
            }
        }

        /// <summary>
        /// [String] 語系鍵值。
        /// </summary>
        private string _XKey = "";
        /// <summary>
        /// [String] 語系鍵值。
        /// </summary>
        public string XKey
        {
            get { return _XKey; }
            protected set
            {
                SetPropertyValue(ref _XKey, value, () => this.XKey);
            }
        }

        /// <summary>
        /// [String] 預設名稱。
        /// </summary>
        private string _DefaultName = "";
        /// <summary>
        /// [String] 預設名稱。
        /// </summary>
        public string DefaultName
        {
            get { return _DefaultName; }
            protected set
            {
                SetPropertyValue(ref _DefaultName, value, () => this.DefaultName);
            }
        }

        /// <summary>
        /// [String] 狀態名稱。
        /// 根據語系取得名稱。
        /// </summary>
        public string Name
        {
            get
            {
                // The localized text comes first. When the key has no translation or gives an
                // empty string, DefaultName is used instead.
                string name = LanguageHelper.Instance.GetString(this.XKey);
                if (string.IsNullOrEmpty(name)) return this.DefaultName;
                return name;
            }
        }

        /// <summary>
        /// [DateTime] 開始時間。
        /// </summary>
        private DateTime _StartAt;
        /// <summary>
        /// [DateTime] 開始時間。
        /// </summary>
        public DateTime StartAt
        {
            get { return _StartAt; }
            set
            {
                SetPropertyValue(ref _StartAt, value, () => this.StartAt);
            }
        }

        /// <summary>
        /// [DateTime] 停止時間。
        /// </summary>
        private DateTime _StopAt;
        /// <summary>
        /// [DateTime] 停止時間。
        /// </summary>
        public DateTime StopAt
        {
            get { return _StopAt; }
            set
            {
                SetPropertyValue(ref _StopAt, value, () => this.StopAt);
            }
        }

        /// <summary>
        /// [TimeSpan] 持續時間。
        /// </summary>
        private TimeSpan _Duration;
        /// <summary>
        /// [TimeSpan] 持續時間。
        /// </summary>
        public TimeSpan Duration
        {
            get { return _Duration; }
            set
            {
                // The display string changes only when the duration changes, so an equal value
                // raises no extra notification. With the format hh\:mm\:ss, 1 h 2 min 5.7 s shows
                // as 01:02:05, and the days part is dropped.
                if (SetPropertyValue(ref _Duration, value, () => this.Duration))
                this.DurationString = _Duration.ToString(TimeSpanFormat);
            }
        }

        /// <summary>
        /// [String] 持續時間。
        /// </summary>
        private string _DurationString;
        /// <summary>
        /// [String] 持續時間。
        /// </summary>
        public string DurationString
        {
            get { return _DurationString; }
            set
            {
                SetPropertyValue(ref _DurationString, value, () => this.DurationString);
            }
        }

        /// <summary>
        /// [Boolean] 是否計時和顯示秒數。
        /// </summary>
        private bool _IsShowDuration;
        /// <summary>
        /// [Boolean] 是否計時和顯示秒數。
        /// </summary>
        public bool IsShowDuration
        {
            get { return _IsShowDuration; }
            set
            {
                SetPropertyValue(ref _IsShowDuration, value, () => this.IsShowDuration);
            }
        }


        /// <summary>
        /// 變更狀態。
        /// </summary>
        /// <typeparam name="TStatus"></typeparam>
        /// <param name="targetStatus"></param>
        /// <param name="startTiming"></param>
        /// <returns></returns>
        public static TStatus ChangeToStatus<TStatus>(TStatus targetStatus, bool startTiming) where TStatus : ProgramStatusBase
        {
            // A fresh instance is built so that each status change gets its own timer and times.
            // The shared static status objects are never started, and the new instance has the
            // same runtime type as targetStatus.
            TStatus newInstance = (TStatus)targetStatus.CreateInstance();

            // Copy properties  
            newInstance.ID = targetStatus.ID;
            newInstance.XKey = targetStatus.XKey;
            newInstance.DefaultName = targetStatus.DefaultName;

            // Start Timing
            newInstance.IsShowDuration = startTiming;
            // With startTiming false, StartAt stays at its default and no timer is created.
            if (startTiming) newInstance.StartTiming();

            return newInstance;
        }



        /// <summary>
        /// Create derived object.
        /// </summary>
        /// <returns></returns>
        public virtual ProgramStatusBase CreateInstance()
        {
            // Derived types override this, because the cast in ChangeToStatus would fail if a base
            // instance were returned.
            return new ProgramStatusBase() { ID = this.ID, XKey = this.XKey, DefaultName = this.DefaultName };
        }

        /// <summary>
        /// Start timing.
        /// </summary>
        public virtual void StartTiming()
        {
            StartAt = DateTime.Now;
            if (_DurationTimer == null)
            {
                // The timer is created disabled (due time and period both -1) and is reused by
                // later StartTiming calls, so only one timer exists per instance.
                _DurationTimer = new Timer(new TimerCallback(UpdateDuration), null, -1, -1);
            }
            // Start timing and change per 100 ms.
            _DurationTimer.Change(0, 100);
        }

        /// <summary>
        /// Stop timing.
        /// </summary>
        public virtual void StopTiming()
        {
            if (_DurationTimer != null)
            {
                // The timer is paused, not disposed, so StartTiming can restart it. Duration keeps
                // its last value.
                _DurationTimer.Change(-1, -1);
            }
            // StopAt is set even when timing was never started.
            StopAt = DateTime.Now;
        }


        /// <summary>
        /// 更新計時器。
        /// </summary>
        /// <param name="state"></param>
        private void UpdateDuration(object state)
        {
            // This runs on a thread-pool thread every 100 ms and measures from StartAt, so a later
            // StartTiming call resets the elapsed time.
            Duration = DateTime.Now - StartAt;
        }


    }
}
