/*
 * Holds a title and a selection flag for a generic node. Each setter raises PropertyChanged with
 * its own property name every time it runs, even if the value is the same, so bound views refresh.
 * The constructor assigns through the Title setter, so it also takes that notification path.
 */
using System.ComponentModel;

namespace Cal2.Wpf.ModuleBase.Controls
{
    /// <summary>
    /// 通用节点
    /// </summary>
    public class Node : INotifyPropertyChanged
    {
        private string _title;
        private bool _isSelected;

        /// <summary>
        /// 通用节点构造函数
        /// </summary>
        /// <param name="title">节点标题</param>
        public Node(string title)
        {
            this.Title = title;
        }

        public string Title {
            get {
                return _title;
            }
            set {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        public bool IsSelected {
            get { return _isSelected; }
            set {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
