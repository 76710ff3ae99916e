/*
 * User control that exposes an observable collection of RecordInfo items as the RecordInfoList
 * dependency property, so a parent view can pass in the list through binding. Its constructor
 * loads the XAML layout.
 */
namespace Cal2.Wpf.Modules.DataCenter.Views.Temperatures.DataMerge
{
    using Cal2.Wpf.Modules.DataCenter.ViewModels.Temperatures.DataMerge;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UcAdjustDataList.xaml
    /// </summary>
    public partial class UcAdjustDataList : UserControl
    {
        #region Fields
        /// <summary>
        /// The record info list property.
        /// </summary>
        public static readonly DependencyProperty RecordInfoListProperty = DependencyProperty.Register("RecordInfoList", typeof(ObservableCollection<RecordInfo>), typeof(UcAdjustDataList), new PropertyMetadata(null));
        #endregion

        #region Constructors
        public UcAdjustDataList()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// CLR wrapper over RecordInfoListProperty. It is null until a collection or binding
        /// supplies one. WPF bindings write through SetValue directly, so logic added to this
        /// setter would not run for bound updates.
        /// </summary>
        public ObservableCollection<RecordInfo> RecordInfoList
        {
            get { return (ObservableCollection<RecordInfo>)GetValue(RecordInfoListProperty); }
            set { this.SetValue(RecordInfoListProperty, value); }
        }
        #endregion
    }
}
