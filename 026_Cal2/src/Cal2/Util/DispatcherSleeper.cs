/*
 * Measures a fixed wait from the moment an instance is created, and offers a static wait that
 * keeps calling DoEvents on the current thread's dispatcher until the requested number of seconds
 * has passed.
 */
using Cal2.Core.Extensions;
using System;
using System.Windows.Threading;

namespace Cal2.Util
{
    public class DispatcherSleeper
    {
        /// <summary>
        /// Construction time; IsAwake and CountDown both measure elapsed wall-clock time from here.
        /// </summary>
        private DateTime _now;
        private double _second;

        public DispatcherSleeper(double second)
        {
            _second = second;
            _now = DateTime.Now;
        }

        public bool IsAwake
        {
            get
            {
                return (DateTime.Now - _now).TotalSeconds > _second;
            }
        }

        public double CountDown
        {
            get
            {
                // Example: built with 5 and read after 2 seconds gives 3; after 6 seconds the raw
                // value is -1, which is clamped to 0 below.
                var f = _second - (DateTime.Now - _now).TotalSeconds;
                if (f < 0) return 0;
                return f;
            }
        }

        /// <summary>
        /// Loops in steps of roughly 30 ms, so the wait can overshoot by up to one step. A value of
        /// zero or less yields once and calls DoEvents once. Any exception is swallowed.
        /// </summary>
        public static void Sleep(double second)
        {
            try
            {
                if (second <= 0)
                {
                    System.Threading.Thread.Sleep(0);
                    Dispatcher.CurrentDispatcher.DoEvents();
                    return;
                }
                var now = DateTime.Now;
                TimeSpan t;
                do
                {
                    System.Threading.Thread.Sleep(0);
                    System.Threading.Thread.Sleep(30);
                    Dispatcher.CurrentDispatcher.DoEvents();
                    t = DateTime.Now - now;
                }
                while (t.TotalSeconds < second);
            }
            catch (Exception)
            {

            }
        }
    }
}
