/*
 * Runs a once-per-second check on a one-shot timer. When auto-lock is enabled in GlobalParam and
 * the idle time reported by GetLastInputTime exceeds AutoLockTimer, the workstation is locked.
 */
using System;
using Cal2.Core;
using System.Threading;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.ServiceRef
{
	public class LockWindows
	{
        public static LockWindows Instance = new Lazy<LockWindows>(() => new LockWindows()).Value;
		private Timer _timer;
		protected object _lock = new object();

        private LockWindows() 
        {
            _timer = new Timer(Listen, null, Timeout.Infinite, Timeout.Infinite);
        }
	
		public void Start()
		{
            _timer.Change(0, Timeout.Infinite);
		}

		public void Stop()
		{
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
		}
				
		private void Listen(object status)
		{
			NotInputMonitor();
            // The timer is re-armed only after each check finishes. Checks therefore never
            // overlap, and each starts one second after the previous one ends.
            _timer.Change(1000, Timeout.Infinite);                
		}     

		private void NotInputMonitor()
		{
			if(GlobalParam.Instance.IsEnableLockWindows)
			{
				int notInputTime = User32Extension.GetLastInputTime();
				if(notInputTime > GlobalParam.Instance.AutoLockTimer)
				{
					User32Base.LockWorkStation();
				}
			}
		}
        
    }
}
