using System;

using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 校准点状态
    /// </summary>
    [Serializable]
    public class CalibrationPointStatus : SimpleViewModel
    {
        private bool _IsFinished;

        public bool IsFinished
        {
            get { return _IsFinished; }
            set { SetPropertyValue(ref _IsFinished, value, () => IsFinished); }
        }

        public CalibrationPointStatus(bool isFinished)
        {
            this.IsFinished = isFinished;
        }
    }

    /// <summary>
    /// TestGroupProgress
    /// </summary>
    [Serializable]
    public class TestGroupProgress : SimpleViewModel
    {
        /// <summary>
        /// 分组顺序号
        /// </summary>
        private byte _GroupNo;
        public byte GroupNo
        {
            get { return _GroupNo; }
            set { SetPropertyValue(ref _GroupNo, value, () => GroupNo); }
        }

        private bool _IsVisibleAsc = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible asc.
        /// </summary>
        /// <value><c>true</c> if this instance is visible asc; otherwise, <c>false</c>.</value>
        public bool IsVisibleAsc
        {
            get { return _IsVisibleAsc; }
            set { SetPropertyValue(ref _IsVisibleAsc, value, () => IsVisibleAsc); }
        }

        private bool _IsVisibleDesc = true;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible desc.
        /// </summary>
        /// <value><c>true</c> if this instance is visible desc; otherwise, <c>false</c>.</value>
        public bool IsVisibleDesc
        {
            get { return _IsVisibleDesc; }
            set { SetPropertyValue(ref _IsVisibleDesc, value, () => IsVisibleDesc); }
        }

        private bool _EnabledAsc = true;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TestGroupProgress"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool EnabledAsc
        {
            get { return _EnabledAsc; }
            set { SetPropertyValue(ref _EnabledAsc, value, () => EnabledAsc); }
        }

        /// <summary>
        /// Defaults to false, unlike the other flags. The constructor overwrites it.
        /// </summary>
        private bool _EnabledDesc = false;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled desc.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled desc; otherwise, <c>false</c>.</value>
        public bool EnabledDesc
        {
            get { return _EnabledDesc; }
            set { SetPropertyValue(ref _EnabledDesc, value, () => EnabledDesc); }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get
            {
                // The GroupNo is inserted into the localized format string
                // "LANG_MODULE_TESTCENTER_GROUP_N".
                return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GROUP_N"), this.GroupNo.ToString());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestGroupProgress"/> class.
        /// </summary>
        /// <param name="groupNo">The group no.</param>
        /// <param name="isVisibleDownTrip">if set to <c>true</c> [is visible down trip].</param>
        public TestGroupProgress(byte groupNo, bool isVisibleDownTrip)
        {
            GroupNo = groupNo;

            // The up run is always shown and enabled. The down run is enabled exactly when it is
            // visible, so a hidden down run is never active.
            IsVisibleAsc = EnabledAsc = true;
            IsVisibleDesc = isVisibleDownTrip;
            EnabledDesc = IsVisibleDesc;
        }
    }
}
