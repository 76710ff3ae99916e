/*
 * Adds a flag and a list of selected reference device types to the reminder query condition. The
 * list stays null until assigned, and [Serializable] is repeated because the attribute is not
 * inherited.
 */
using System;
using System.Collections.Generic;
using Cal2.Util;

namespace Cal2.DomainModel
{
    [Serializable]
    public class ReminderRefDevAdvQueryCondition:ReminderAdvancedQueryCondition
    {
        private bool _IsRefDevTypeOpen = false;
        public bool IsRefDevTypeOpen
        {
            get { return _IsRefDevTypeOpen; }
            set { _IsRefDevTypeOpen = value; }
        }
        private List<string> _SelectedRefDevTypes;

        public List<string> SelectedRefDevTypes
        {
            get { return _SelectedRefDevTypes; }
            set { _SelectedRefDevTypes = value; }
        }

    }
}
