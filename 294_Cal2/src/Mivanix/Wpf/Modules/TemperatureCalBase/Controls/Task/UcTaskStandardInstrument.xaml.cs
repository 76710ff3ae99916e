/*
 * Exposes the settings of a standard instrument selector as dependency properties for the XAML
 * layout to bind to: a display name, a reference index, a list of lab devices, the selected device
 * and a flag for a reference sensor context menu. The code-behind only loads the layout and
 * forwards property access to GetValue and SetValue; no code here keeps the selected device in
 * step with the list.
 */
#region using

using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;

#endregion

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.Task
{
    /// <summary>
    ///     Interaction logic for UcTaskStandardInstrument.xaml
    /// </summary>
    public partial class UcTaskStandardInstrument : UserControl
    {
        #region Static Fields

        /// <summary>
        /// Defaults to an empty string rather than null; the getter's as-cast still yields null if
        /// null is assigned explicitly.
        /// </summary>
        public static readonly DependencyProperty InstrumentNameProperty = DependencyProperty.Register(
            "InstrumentName", typeof (string), typeof (UcTaskStandardInstrument), new PropertyMetadata(""));

        /// <summary>
        /// Defaults to 1 when no binding supplies an index.
        /// </summary>
        public static readonly DependencyProperty ReferenceIndexProperty = DependencyProperty.Register(
            "ReferenceIndex", typeof (int), typeof (UcTaskStandardInstrument), new PropertyMetadata(1));

        public static readonly DependencyProperty StandardInstrumentListProperty = DependencyProperty.Register(
            "StandardInstrumentList", typeof (ObservableCollection<LabDevice>), typeof (UcTaskStandardInstrument), new PropertyMetadata(null));

        /// <summary>
        /// The metadata gives no default, so the property takes the reference-type default of null;
        /// nothing here checks that the selected device belongs to StandardInstrumentList.
        /// </summary>
        public static readonly DependencyProperty SelectedStandardInstrumentProperty = DependencyProperty.Register(
            "SelectedStandardInstrument", typeof (LabDevice), typeof (UcTaskStandardInstrument), new PropertyMetadata());

        /// <summary>
        /// Defaults to false; the getter casts directly, which relies on the registered bool type.
        /// </summary>
        public static readonly DependencyProperty IsOpenReferenceSensorContextMenuProperty = DependencyProperty.Register(
            "IsOpenReferenceSensorContextMenu", typeof (bool), typeof (UcTaskStandardInstrument), new PropertyMetadata(false));
        #endregion

        #region Constructors and Destructors

        public UcTaskStandardInstrument()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public string InstrumentName
        {
            get
            {
                return GetValue(InstrumentNameProperty) as string;
            }
            set
            {
                SetValue(InstrumentNameProperty, value);
            }
        }

        public int ReferenceIndex
        {
            get
            {
                return (int) GetValue(ReferenceIndexProperty);
            }
            set
            {
                SetValue(ReferenceIndexProperty, value);
            }
        }

        public ObservableCollection<LabDevice> StandardInstrumentList
        {
            get
            {
                return GetValue(StandardInstrumentListProperty) as ObservableCollection<LabDevice>;
            }
            set
            {
                SetValue(StandardInstrumentListProperty, value);
            }
        }

        public LabDevice SelectedStandardInstrument
        {
            get
            {
                // Returns null while no device is selected.
                return GetValue(SelectedStandardInstrumentProperty) as LabDevice;
            }
            set
            {
                SetValue(SelectedStandardInstrumentProperty, value);
            }
        }

        /// <summary>
        /// 是否启用参考源右键菜单
        /// </summary>
        public bool IsOpenReferenceSensorContextMenu
        {
            get
            {
                return (bool)GetValue(IsOpenReferenceSensorContextMenuProperty);
            }
            set
            {
                SetValue(IsOpenReferenceSensorContextMenuProperty, value);
            }
        }

        #endregion
    }
}
