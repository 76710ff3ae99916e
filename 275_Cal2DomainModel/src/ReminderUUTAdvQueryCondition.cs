/*
 * Extends the reminder query condition with three more filter pairs, for UUT types, customers and
 * location, each a flag next to its selection.
 */
using System;
using System.Collections.Generic;

namespace Cal2.DomainModel
{
    /// <summary>
    /// [Serializable] is repeated here because the attribute is not inherited from the base class,
    /// and binary serialization of this subclass needs it.
    /// </summary>
    [Serializable]
    public class ReminderUUTAdvQueryCondition:ReminderAdvancedQueryCondition
    {
        private bool _IsUUTTypeOpen = false;
        public bool IsUUTTypeOpen
        {
            get { return _IsUUTTypeOpen; }
            set { _IsUUTTypeOpen = value; }
        }
        private List<string> _SelectedUUTTypes;

        public List<string> SelectedUUTTypes
        {
            get { return _SelectedUUTTypes; }
            set { _SelectedUUTTypes = value; }
        }

        private bool _IsUUTCustomerOpen = false;


        public bool IsUUTCustomerOpen
        {
            get { return _IsUUTCustomerOpen; }
            set { _IsUUTCustomerOpen = value; }
        }

        private List<string> _SelectedCustomers;

        public List<string> SelectedCustomers
        {
            get { return _SelectedCustomers; }
            set { _SelectedCustomers = value; }
        }

        private bool _IsUUTLocationOpen = false;

        public bool IsUUTLocationOpen
        {
            get { return _IsUUTLocationOpen; }
            set { _IsUUTLocationOpen = value; }
        }

        /// <summary>
        /// Location is a single string rather than a list, like SelectedManufacture in the base
        /// class, and starts null.
        /// </summary>
        private string _SelectedLocation;

        public string SelectedLocation
        {
            get { return _SelectedLocation; }
            set { _SelectedLocation = value; }
        }

    }

}
