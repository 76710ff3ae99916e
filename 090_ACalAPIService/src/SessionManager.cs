/*
 * Keeps the API's logged-in sessions in one shared in-memory list and checks incoming web requests
 * against it. A session is found by the value of the request's ApiKey header, and every access to
 * the list goes through sessionlocker. AddSession and ValidSession prune the list first, dropping
 * the oldest entries beyond the cap and any entry past its expiry time. ValidSession then checks
 * the permission names of a PermissionType against the user's module authority tree, which is
 * searched recursively.
 */
using ACalAPIService.DataContracts;
using Cal2.DomainModel;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using System.Web;

namespace ACalAPIService
{
    internal class SessionManager
    {
        internal static SessionManager Instance
        {
            get
            {
                return SessionManager._Instance;
            }
        }

        public const int MAX_SESSION_NUMBERS = 100;
        List<DataContracts.Session> sessions = new List<DataContracts.Session>();
        private object sessionlocker = new object();

        private SessionManager()
        {
        }

        internal DataContracts.Session AddSession(Cal2.DomainModel.User user)
        {
            lock (sessionlocker)
            {
                RemoveExpiredSessions();
                DataContracts.Session session = new DataContracts.Session(user);
                sessions.Add(session);
                return session;
            }
        }

        /// <summary>
        /// Returns true with code OK when access is allowed, otherwise false with InvalidSession or
        /// PermissionDenied. It reads the current web request through WebOperationContext, so it
        /// only works inside a web operation.
        /// </summary>
        internal bool ValidSession(DataContracts.PermissionType type, out DataContracts.ResponseStatusCode code)
        {
            code = DataContracts.ResponseStatusCode.UndefinedError;
            string sessionID = WebOperationContext.Current.IncomingRequest.Headers["ApiKey"];
            DataContracts.Session session;
            lock (sessionlocker)
            {
                RemoveExpiredSessions();
                session = sessions.FirstOrDefault(t => t.SessionID == sessionID);
            }
            // The found session is checked after the lock is released, using its own IsExpired
            // test in addition to the pruning above.
            if (session == null || session.IsExpired())
            {
                if (AttributeChecker.HasMyAllowAnonymousAttribute())
                {
                    //如果token过期，对于作为calibration script调用的接口，可以放行
                    code = DataContracts.ResponseStatusCode.OK;
                    return true;
                }
                code = DataContracts.ResponseStatusCode.InvalidSession;
                return false;
            }
            else
            {
                // A zero PermissionType means no permission check. Otherwise its description is a
                // comma-separated list of authority tags, any one of which suffices, e.g. "A,B"
                // passes for a user holding only B.
                if (type != 0)
                {
                    string name = Cal2.Util.EnumHelper<DataContracts.PermissionType>.GetDescription(type);
                    string[] names = name.Split(new char[] { ',' });
                    if (!names.Any(t => HasAuthority(session.ACalUser, t)))
                    {
                        if (AttributeChecker.HasMyAllowAnonymousAttribute())
                        {
                            //需要权限验证的接口，如果没有相应权限，对于作为calibration script调用的接口，可以放行
                            code = DataContracts.ResponseStatusCode.OK;
                            return true;
                        }
                        else
                        {
                            code = DataContracts.ResponseStatusCode.PermissionDenied;
                            return false;
                        }
                    }
                }
                // Reached only when the session exists, is not expired and passes any permission
                // check; the anonymous paths above return without calling Update.
                session.Update();
                code = DataContracts.ResponseStatusCode.OK;
                return true;
            }
        }

        internal void RemoveSession(string sessionID)
        {
            lock (sessionlocker)
            {
                sessions.RemoveAll(t => t.SessionID == sessionID);
            }
        }

        internal DataContracts.Session GetCurrentSession()
        {
            string sessionID = WebOperationContext.Current.IncomingRequest.Headers["ApiKey"];
            lock (sessionlocker)
            {
                // Returns null when no session carries the header's ApiKey. Nothing is pruned
                // here, so an expired session may still be returned.
                return sessions.FirstOrDefault(t => t.SessionID == sessionID);
            }
        }

        private void RemoveExpiredSessions()
        {
            // Trims from the front, where the oldest sessions sit because AddSession appends. With
            // 103 sessions loopTo is 3 and three are removed; at 100 or fewer nothing is. Because
            // AddSession trims before adding, the list can reach 101 entries.
            for (int i = 0, loopTo = sessions.Count - MAX_SESSION_NUMBERS; i < loopTo; i++)
            {
                if (sessions.Count > 0)
                    sessions.RemoveAt(0); // remove the oldest one.
            }

            // Then drops every session whose ExpiredTime has already passed.
            sessions.RemoveAll(t => t.ExpiredTime < DateTime.Now);
        }

        /// <summary>
        /// Checks every group of the user; the user holds the authority if any group's tree
        /// contains the tag.
        /// </summary>
        private bool HasAuthority(User user, string name)
        {
            bool hasAuthority = false;
            foreach (var userGroup in user.UserGroups)
            {
                RecursiveLookupAuthority(userGroup.ModuleAuthorities, name, ref hasAuthority);
            }

            return hasAuthority;
        }

        /// <summary>
        /// Tags compare case-insensitively through ToUpper. Each top-level entry is matched, then
        /// each of its children, and then the search recurses into the grandchildren. A return ends
        /// only the current level, and hasAuthority is never reset to false once set.
        /// </summary>
        private void RecursiveLookupAuthority(ICollection<ModuleAuthority> moduleAuthorities, string name, ref bool hasAuthority)
        {
            foreach (ModuleAuthority ma in moduleAuthorities)
            {
                if (ma.AuthorityTag.ToUpper().Equals(name.ToUpper()))
                {
                    hasAuthority = true;
                    return;
                }
                else
                {
                    foreach (ModuleAuthority childMa in ma.ChildModuleAuthorities)
                    {
                        if (childMa.AuthorityTag.ToUpper().Equals(name.ToUpper()))
                        {
                            hasAuthority = true;
                            return;
                        }
                        else
                        {
                            RecursiveLookupAuthority(childMa.ChildModuleAuthorities, name, ref hasAuthority);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Created eagerly at type initialization, so every caller of Instance shares one list and
        /// one lock.
        /// </summary>
        private static SessionManager _Instance = new SessionManager();
    }
}
