/*
 * Models one selectable system-log folder entry for the UI: a name, a WhichList tag and an
 * IsSelected flag. When SetPropertyValue accepts a new IsSelected value, CheckChanged handlers
 * receive the sender and the new value.
 */
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.TestConfiguration
{
    #region 系统日志文件夹类

    public class SystemLogBase : SimpleViewModel
    {

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // Nothing is raised when SetPropertyValue returns false or no handler is attached.
                if (SetPropertyValue(ref _IsSelected, value, "IsSelected"))
                {
                    if (CheckChanged != null)
                        CheckChanged(this,value);
                }
            }
        }
        public event CheckChangedDelegate CheckChanged;

        private string _WhichList;
        public string WhichList
        {
            get { return _WhichList; }
            set { SetPropertyValue(ref _WhichList, value, "WhichList"); }
        }



    }
    #endregion
}
