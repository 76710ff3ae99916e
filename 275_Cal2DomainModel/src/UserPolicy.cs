/*
 * Holds one user's password and account rules: forced password changes, bans on changing password,
 * full name or e-signature, account and password expiry, and a recent-password history. Each
 * setting starts from a default (30-day expiry, 7-day reminder, history size 5, both times taken
 * at construction). DisabledAll puts the rules back to these same defaults.
 */
using System;
using System.Collections.Generic;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Serializable lets serializers that honor it write every field, the recent password list
    /// included.
    /// </summary>
    [Serializable]
    public class UserPolicy : ISequencedObject
    {
        public int SequenceNumber { get; set; }

        public UserPolicy()
        {
        }

        private bool _ChangePasswordFirtLogin = false;

        public bool ChangePasswordFirtLogin
        {
            get { return _ChangePasswordFirtLogin; }
            set { _ChangePasswordFirtLogin = value; }
        }

        private bool _ChangePasswordNextLogin = false;

        public bool ChangePasswordNextLogin
        {
            get { return _ChangePasswordNextLogin; }
            set { _ChangePasswordNextLogin = value; }
        }

        private bool _ForbidChangePassword = false;

        public bool ForbidChangePassword
        {
            get { return _ForbidChangePassword; }
            set { _ForbidChangePassword = value; }
        }

        private bool _UserAutoInvalid = false;

        public bool UserAutoInvalid
        {
            get { return _UserAutoInvalid; }
            set { _UserAutoInvalid = value; }
        }

        /// <summary>
        /// Defaults to the local clock at construction rather than a far date, so a new policy's
        /// invalid time is its own creation moment.
        /// </summary>
        private DateTime _UserInvalidTime = DateTime.Now;

        public DateTime UserInvalidTime
        {
            get { return _UserInvalidTime; }
            set { _UserInvalidTime = value; }
        }

        private bool _PasswordAutoInvalid = false;

        public bool PasswordAutoInvalid
        {
            get { return _PasswordAutoInvalid; }
            set { _PasswordAutoInvalid = value; }
        }

        /// <summary>
        /// Defaults to 30 days, while the reminder span below defaults to a shorter 7 days.
        /// </summary>
        private TimeSpan _PasswordInvalidTimeSpan = TimeSpan.FromDays(30);

        public TimeSpan PasswordInvalidTimeSpan
        {
            get { return _PasswordInvalidTimeSpan; }
            set { _PasswordInvalidTimeSpan = value; }
        }

        private TimeSpan _PasswordInvalidRemindTimeSpan = TimeSpan.FromDays(7);

        public TimeSpan PasswordInvalidRemindTimeSpan
        {
            get { return _PasswordInvalidRemindTimeSpan; }
            set { _PasswordInvalidRemindTimeSpan = value; }
        }

        /// <summary>
        /// Also taken from the local clock at construction, so a fresh policy looks as if the
        /// password had just been changed.
        /// </summary>
        private DateTime _LastModifyPasswordTime = DateTime.Now;

        public DateTime LastModifyPasswordTime
        {
            get { return _LastModifyPasswordTime; }
            set { _LastModifyPasswordTime = value; }
        }

        private bool _ForbidUseRecentPassword = false;

        public bool ForbidUseRecentPassword
        {
            get { return _ForbidUseRecentPassword; }
            set { _ForbidUseRecentPassword = value; }
        }

        /// <summary>
        /// The default of 5 is not linked to RecentlyPasswords; nothing here trims the list to this
        /// count.
        /// </summary>
        private int _RecentlyPasswordCount = 5;

        public int RecentlyPasswordCount
        {
            get { return _RecentlyPasswordCount; }
            set { _RecentlyPasswordCount = value; }
        }

        private List<string> _RecentlyPasswords = new List<string>();

        /// <summary>
        /// The setter accepts null, and DisabledAll then leaves the list null instead of failing.
        /// </summary>
        public List<string> RecentlyPasswords
        {
            get { return _RecentlyPasswords; }
            set { _RecentlyPasswords = value; }
        }

        private bool _ForbidChangeFullName = false;

        public bool ForbidChangeFullName
        {
            get { return _ForbidChangeFullName; }
            set { _ForbidChangeFullName = value; }
        }

        private bool _ForbidChangeESignature = false;

        public bool ForbidChangeESignature
        {
            get { return _ForbidChangeESignature; }
            set { _ForbidChangeESignature = value; }
        }

        public string ThirdPartyPlatformAccountInfoJson { get; set;}

        /// <summary>
        /// Writes the same values as the field initializers, so a changed default has to change in
        /// both places; the two times become the moment of the call, not of construction, and
        /// SequenceNumber is left alone.
        /// </summary>
        public void DisabledAll()
        {
            ChangePasswordFirtLogin = false;
            ChangePasswordNextLogin = false;
            ForbidChangePassword = false;
            UserAutoInvalid = false;
            UserInvalidTime = DateTime.Now;
            PasswordAutoInvalid = false;
            PasswordInvalidTimeSpan = TimeSpan.FromDays(30);
            PasswordInvalidRemindTimeSpan = TimeSpan.FromDays(7);
            LastModifyPasswordTime = DateTime.Now;
            ForbidUseRecentPassword = false;
            RecentlyPasswordCount = 5;
            // Empties the existing list instead of replacing it, so any holder of the same list
            // reference sees it cleared.
            RecentlyPasswords?.Clear();
            ForbidChangeFullName = false;
            // ThirdPartyPlatformAccountInfoJson keeps its current value
            // here.
            ForbidChangeESignature = false;
        }
    }
}
