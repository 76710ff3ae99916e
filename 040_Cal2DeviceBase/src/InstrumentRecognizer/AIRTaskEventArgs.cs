/*
 * Event payload reporting an AIRTestStatus, which the constructor sets and the public setter can
 * still change afterwards.
 */
using System;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class AIRTaskEventArgs : EventArgs
    {
        private AIRTestStatus _TaskStatus;

        public AIRTestStatus TaskStatus
        {
            get { return _TaskStatus; }
            set { _TaskStatus = value; }
        }

        public AIRTaskEventArgs(AIRTestStatus status)
        {
            TaskStatus = status;
        }
    }
}
