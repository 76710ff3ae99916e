using System.ComponentModel;

namespace Selbera.CommTool.ADATool
{
    /// <summary>
    /// Base of the tool's view models: raises PropertyChanged for a property name.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
