/*
 * Tracks one user's session with a random GUID identifier and a sliding expiry, first set 20
 * minutes after creation and pushed forward 20 minutes from now on each Update call.
 */
using System;
using Cal2.DomainModel;

namespace ACalAPIService.DataContracts
{
    public class Session
    {
        public const int sessionTimeout = 20;//sessionTimeout物理隔离模式
        
        public User ACalUser { get; private set; }
        private string _SessionID;
        public string SessionID
        {
            get => _SessionID;
            private set => _SessionID = value;
        }

        private DateTime _ExpiredTime;
        public DateTime ExpiredTime
        {
            get => _ExpiredTime;
            private set => _ExpiredTime = value;
        }

        public Session(User user)
        {
            ACalUser = user;
            SessionID = Guid.NewGuid().ToString();
            ExpiredTime = DateTime.Now.AddMinutes(sessionTimeout);
        }

        internal void Update()
        {
            ExpiredTime = DateTime.Now.AddMinutes(sessionTimeout);
        }

        internal bool IsExpired()
        {
            // Strictly later: a session created at 10:00 expires at 10:20 and still counts as live
            // at exactly 10:20.
            return DateTime.Now > ExpiredTime;
        }

    }
}
