/*
 * Represents one numbered UUT device group with its own device categories and a checked flag for
 * grids. GroupName is derived from GroupNo, so GroupNo 2 gives "Device#2"; TestSolution numbers
 * groups from 1 when building them and writes GroupNo - 1 as the group index when saving.
 */
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Device Group (可以作為Cluster Test 切割的群組)
    /// </summary>
    public class DeviceGroup  : ViewModel,ICheckedObject
    {
        private int _GroupNo;
        public int GroupNo
        {
            get { return _GroupNo; }
            set
            {
                // GroupName has no backing field, so its change notification is raised here, only
                // when SetPropertyValue reports that GroupNo actually changed.
                if (SetPropertyValue(ref _GroupNo, value, "GroupNo"))
                {
                    RaisePropertyChanged("GroupName");
                }
            }
        }

       
        public string GroupName
        {
            get
            {
                return ("Device#" + GroupNo.ToString());
            }
        }

        public bool IsShowGroupNo
        {
            get;
            set;
        }

        private ObservableCollection<DeviceCategory> _DeviceCategoires;
        public ObservableCollection<DeviceCategory> DeviceCategoires
        {
            get
            {
                return _DeviceCategoires;
            }
            set
            {
                SetPropertyValue(ref _DeviceCategoires, value, "DeviceCategoires");
            }
        }
        
        #region ICheckedObject Members
        public bool IsChecked { get; set; }
        #endregion
    }
}
