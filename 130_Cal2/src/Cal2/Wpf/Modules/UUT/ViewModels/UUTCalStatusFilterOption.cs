/*
 * Represents one choice in the quick filter by status. It holds a fixed ID and name and a
 * selectable flag, and it raises PropertyChanged when the selection changes so bound views update.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    using System.ComponentModel;
    using Cal2.DomainModel;

    /// <summary>
    /// The option for the quick filter by Status.
    /// </summary>
    public class UUTCalStatusFilterOption : INotifyPropertyChanged
    {
        /// <summary>
        /// These are pseudo-IDs for the "all" and "finished" options, which IsAllStatus and
        /// IsFinishedStatus test. The pending and in-calibration checks compare against the IDs
        /// from UUTCalStatus instead.
        /// </summary>
        public const int AllStatusID = -1;
        public const int FinishedStatusID = -2;

        public UUTCalStatusFilterOption(int id, string name)
        {
            ID = id;
            Name = name;
        }

        public int ID { get; private set; }
        public string Name { get; private set; }

        public bool IsAllStatus
        {
            get
            {
                return ID == AllStatusID;
            }
        }

        public bool IsPendingStatus
        {
            get
            {
                return ID == UUTCalStatus.Pending.ID;
            }
        }

        public bool IsInCalibrationStatus
        {
            get
            {
                return ID == UUTCalStatus.InCalibration.ID;
            }
        }

        public bool IsFinishedStatus
        {
            get
            {
                return ID == FinishedStatusID;
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // The event fires only on a real change, so assigning the current value again is
                // silent.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied into a local before the null check, so a subscriber leaving
            // between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
