/*
 * Defines a fixed set of shared-device states as static instances, each with an ID and display
 * text, and the private constructor stops any others from being created.
 * SharingDeviceManager.GetSharingDeviceState returns one of these instances, so callers can
 * compare states by reference or by ID through Equals.
 */
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    /// <summary>
    /// 共享设备状态
    /// </summary>
    public class SharingDeviceState:SimpleViewModel
    {
        private int _ID;
        private string _Description;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, "ID"); }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, "Description"); }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="id"></param>
        /// <param name="description"></param>
        private SharingDeviceState(int id, string description)
        {
            ID = id;
            Description = description;
        }

        /// <summary>
        /// IDs are 0, 10, 20 and 30; Unknow has empty text, so ToString shows nothing for it.
        /// </summary>
        private static SharingDeviceState _Unknow = new SharingDeviceState(0,"");
        private static SharingDeviceState _IdleState = new SharingDeviceState(10, "空闲");
        private static SharingDeviceState _OccupiedState = new SharingDeviceState(20, "被占用");
        private static SharingDeviceState _EmployState = new SharingDeviceState(30, "使用中");

        public static SharingDeviceState Unknow
        {
            get { return _Unknow; }
        }
        public static SharingDeviceState IdleState
        {
            get { return _IdleState; }
        }
        public static SharingDeviceState OccupiedState
        {
            get { return _OccupiedState; }
        }
        public static SharingDeviceState EmployState
        {
            get { return _EmployState; }
        }
        /// <summary>
        /// 显示状态
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
        /// <param name="state"></param>
        public bool Equals(SharingDeviceState state)
        {
            // Matches on ID only, and null gives false. Calls whose argument is typed as object go
            // to the inherited Equals instead of this overload.
            if (state != null && state.ID == ID) return true;
            return false;
        }

       /// <summary>
       /// Builds a new collection on each call with three states in the order Idle, Occupied,
       /// Employ, leaving out Unknow.
       /// </summary>
       public static ObservableCollection< SharingDeviceState> GetAllSharingDeviceState()
        {
            return new ObservableCollection<SharingDeviceState>()
            {
                SharingDeviceState.IdleState,
                SharingDeviceState.OccupiedState,
                SharingDeviceState.EmployState
            };
        }
    }
}
