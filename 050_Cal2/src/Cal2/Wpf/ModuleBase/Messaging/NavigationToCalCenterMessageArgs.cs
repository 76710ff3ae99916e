/*
 * Payload for navigating to the calibration center: a classification ID plus an optional task
 * panel flag.
 */
using System;

namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    ///  导向到校准中心的消息参数
    /// </summary>
    public class NavigationToCalCenterMessageArgs
    {
        public NavigationToCalCenterMessageArgs(
            int classID,
            Nullable<bool> isShowTaskPanel = null
            )
        {
            ClassID = classID;
            // The flag stays null when the argument is omitted, so an omitted argument remains
            // distinguishable from an explicit true or false.
            IsShowTaskPanel = isShowTaskPanel;
        }

        #region NavigationToCalCenterMessageArgs properties
        public int ClassID
        {
            get;
            set;
        }

        public Nullable<bool> IsShowTaskPanel
        {
            get;
            set;
        }
        #endregion
    }
}
