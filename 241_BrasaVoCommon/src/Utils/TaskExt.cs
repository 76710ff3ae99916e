using System;
using System.Threading.Tasks;
using System.Timers;

namespace BrasaVo.Common.Utils
{
    /// <summary>
    /// Task扩展(Task不支持.net v4.0)
    /// </summary>
    public class TaskExt
    { 
        //
        // 摘要:
        //     Creates a task that completes after a specified time interval.
        //
        // 参数:
        //   delay:
        //     The time span to wait before completing the returned task.
        //
        // 返回结果:
        //     A task that represents the time delay.
        //
        // 异常:
        //   T:System.ArgumentException:
        //     delay is negative or exceeds System.Int32.MaxValue milliseconds.
        public static Task Delay(TimeSpan delay)
        {
            return Delay(delay.TotalMilliseconds);
        }
        //
        // 摘要:
        //     Creates a task that completes after a specified number of milliseconds.
        //
        // 参数:
        //   milliseconds:
        //     The number of milliseconds to wait before completing the returned task.
        //
        // 返回结果:
        //     A task that represents the time delay.
        //
        // 异常:
        //   T:System.ArgumentException:
        //     milliseconds is negative or exceeds System.Int32.MaxValue.
        public static Task Delay(double milliseconds)
        {
            // The task never faults or cancels; it only completes with a null result.
            var tcs = new TaskCompletionSource<object>();
            // A zero delay completes at once, since a zero interval is rejected by
            // System.Timers.Timer.
            if (milliseconds == 0)
            {
                tcs.SetResult(null);
                return tcs.Task;
            }
            // AutoReset false fires the timer once; it disposes itself in the handler, and the
            // closure keeps it reachable until then.
            var timer = new System.Timers.Timer(milliseconds) { AutoReset = false };
            timer.Elapsed += (sender, e) =>
            {
                timer.Dispose();
                tcs.SetResult(null);
            };
            timer.Start();

            return tcs.Task;
        }
        //
        // 摘要:
        //     Schedules a cancel operation on this System.Threading.CancellationTokenSource
        //     after the specified time span.
        //
        // 参数:
        //   cts:
        //    Cancellation
        //
        //   timeout:
        //     The A time delay
        public static void CancelAfter(System.Threading.CancellationTokenSource cts, TimeSpan timeout)
        {
            // A negative timeout does nothing, so the source is never cancelled by this call.
            if (timeout < TimeSpan.Zero)
            {
                return;
            }
            if (timeout == TimeSpan.Zero)
            {
                // Cancel is skipped when already requested, so registered callbacks are not run a
                // second time by this call.
                if (!cts.IsCancellationRequested)
                {
                    cts.Cancel();
                }
                return;
            }
            // One-shot timer; for example a 2.5 s timeout fires once after 2500 ms, then disposes
            // itself.
            var timer = new System.Timers.Timer(timeout.TotalMilliseconds) { AutoReset = false };
            timer.Elapsed += (sender, e) =>
            {
                timer.Dispose();
                if (!cts.IsCancellationRequested)                
                {
                    cts.Cancel();
                }
            };
            timer.Start();
        }
    }
}
