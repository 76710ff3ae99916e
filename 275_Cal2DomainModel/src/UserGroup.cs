/*
 * Describes a user group as a bindable model: name, description, flags, audit fields, and its
 * module authorities and member users. Properties marked NotMapped stay out of the stored schema
 * and serve the view: a sequence number, an enable message, a check mark and whether the group is
 * new.
 */
using System;
using System.Collections.Generic;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using System.ComponentModel.DataAnnotations;
using Cal2.Windows.Mvvm;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel
{
    public class UserGroup : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Both navigation collections start empty rather than null, so authorities and users can
        /// be added to a freshly built group.
        /// </summary>
        public UserGroup()
        {
            ModuleAuthorities = new List<ModuleAuthority>();

            Users = new List<User>();
        }

        // Properties
        private string _GroupName;

		/// <summary>
		/// The setter raises a GroupName change notice on every assignment, even when the value is
		/// unchanged; Required fails on null, empty or white-space text.
		/// </summary>
		[Required(ErrorMessage = @"This field can not be empty!!!!!!!!!!")]
		public string GroupName { get { return _GroupName; } set { _GroupName = value; this.OnPropertyChanged("GroupName"); } }
        public string Description { get; set; }
        public bool? IsDelete { get; set; }
        public bool? IsEnable { get; set; }

        [NotMapped]
        public string IsEnableMsg
        {
            get { return _IsEnableMsg; }
            set { this.SetPropertyValue(ref _IsEnableMsg, value, "IsEnableMsg"); }
        }

        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public string CreateUser { get; set; }

        // Navigation properties
        public virtual ICollection<ModuleAuthority> ModuleAuthorities { get; set; }

        public virtual ICollection<User> Users { get; set; }
        public bool? IsSystemGroup { get; set; }
        public string ResxGroupName { get; set; }

        public string ResxDescription { get; set; }
        public string NewGroupID { get; set; }

        #region ISequencedObject Member

        [NotMapped]
        public int SequenceNumber { get { return this.GetBackingValue(() => this.SequenceNumber); } set { this.SetBackingValue(() => this.SequenceNumber, value); } }

        #endregion ISequencedObject member

        /// <summary>
        /// True whenever NewGroupID is null or empty, and false as soon as any non-empty identifier
        /// is set.
        /// </summary>
        [NotMapped]
        public bool IsNew { get { return string.IsNullOrEmpty(this.NewGroupID); } }
        private string _IsEnableMsg;

        private bool _IsChecked = false;
        [NotMapped]
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Returning early means an unchanged value raises no IsChecked change notice.
                if (_IsChecked == value) return;
                SetPropertyValue(ref _IsChecked, value, "IsChecked");
            }
        }
    }
}
