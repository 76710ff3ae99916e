/*
 * Displays a data acquisition channel binding: board description, sub-channel labels and a wiring
 * head diagram, plus cold-junction compensation settings held in dependency properties. Setting
 * ChannelInfo drives everything through ChannelInfoPropertyChanged. That callback picks the head
 * layout from the channel's wire capabilities, fills the labels through GetSubChannelNumber, gives
 * each sub-channel to its border as DataContext and blanks the three measured-value texts. The CJC
 * properties have no change callbacks, so nothing in this code reacts when they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    /// <summary>
    /// UcMultiFunctionChannelContainer.xaml 的交互逻辑
    /// </summary>
    public partial class UcMultiFunctionChannelContainer : UserControl
    {
        /// <summary>
        /// Registered as private, but the public ChannelInfo wrapper gives read and write access to
        /// it. Changing it is the only thing in this control that rebuilds the display.
        /// </summary>
        private static readonly DependencyProperty ChannelInfoProperty =
           DependencyProperty.Register("ChannelInfo"
           , typeof(DataAcquisitionChannelInfoBinding)
           , typeof(UcMultiFunctionChannelContainer)
           , new PropertyMetadata(null, new PropertyChangedCallback(ChannelInfoPropertyChanged)));

        public static readonly DependencyProperty IsShowCJCToggleSwitchProperty =
          DependencyProperty.Register("IsShowCJCToggleSwitch", typeof(bool), typeof(UcMultiFunctionChannelContainer), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to Inner until a value is set.
        /// </summary>
        public static readonly DependencyProperty SelectedCJCTypeProperty
          = DependencyProperty.Register("SelectedCJCType", typeof(CJCModeType), typeof(UcMultiFunctionChannelContainer), new PropertyMetadata(CJCModeType.Inner));

        /// <summary>
        /// The default list is one object held in the property metadata, shared by every control
        /// that has not been given its own list.
        /// </summary>
        public static readonly DependencyProperty CJCTypeListProperty =
          DependencyProperty.Register("CJCTypeList", typeof(List<CJCModeType>),
          typeof(UcMultiFunctionChannelContainer), new PropertyMetadata(new List<CJCModeType>()));

        public UcMultiFunctionChannelContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A non-null binding refreshes labels and head diagrams; null or another type clears the
        /// text and hides the note and measured values. A non-null binding makes gridMeasureValue
        /// and txtNote visible again.
        /// </summary>
        private static void ChannelInfoPropertyChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (UcMultiFunctionChannelContainer)sender;
            if ((e.NewValue != null) && (e.NewValue is DataAcquisitionChannelInfoBinding))
            {
                var item = e.NewValue as DataAcquisitionChannelInfoBinding;
                // Wire4 capability shows four separate single-wire heads at the corners; any other
                // capability set shows one centered two-wire head.
                if (item.ChannelInfo.WireCapabilitys.Contains(RTDWireType.Wire4))
                {
                    control.gridTwoWireHeadCenter.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadLeftTop.Visibility = Visibility.Visible;
                    control.gridOneWireHeadLeftBottom.Visibility = Visibility.Visible;
                    control.gridOneWireHeadRightTop.Visibility = Visibility.Visible;
                    control.gridOneWireHeadRightBottom.Visibility = Visibility.Visible;
                }
                else
                {

                    control.gridTwoWireHeadCenter.Visibility = Visibility.Visible;
                    control.gridOneWireHeadLeftTop.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadLeftBottom.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadRightTop.Visibility = Visibility.Collapsed;
                    control.gridOneWireHeadRightBottom.Visibility = Visibility.Collapsed;
                }

                control.txtBoardNumber.Text = item.ChannelInfo.BindingDescription;
                control.txtNote.Visibility = Visibility.Visible;
                control.gridMeasureValue.Visibility = Visibility.Visible;
                // A missing sub-channel yields an empty label and a null DataContext on its
                // border, rather than keeping the previous channel's values.
                control.txtSubChannelA.Text = item.SubChannelInfoA == null ? String.Empty : GetSubChannelNumber(item.SubChannelInfoA.ChannelInfo);
                control.txtSubChannelB.Text = item.SubChannelInfoB == null ? String.Empty : GetSubChannelNumber(item.SubChannelInfoB.ChannelInfo);
                control.borderA.DataContext = item.SubChannelInfoA == null ? null : item.SubChannelInfoA;
                control.borderB.DataContext = item.SubChannelInfoB == null ? null : item.SubChannelInfoB;
                // Measured values start blank for each new channel, so readings from the previous
                // channel are not left in these three texts.
                control.txtSubChannelAValue.Text = control.txtSubChannelBValue.Text = control.txtChannelValue.Text = "";
            }
            else
            {
                // This path leaves the head diagrams, sub-channel labels and border DataContexts
                // as they were; only these texts and the two visibilities change.
                control.txtChannelNumber.Text = String.Empty;
                control.txtBoardNumber.Text = String.Empty;
                control.txtNote.Visibility = Visibility.Collapsed;
                control.gridMeasureValue.Visibility = Visibility.Collapsed;
                control.txtSubChannelAValue.Text = control.txtSubChannelBValue.Text = control.txtChannelValue.Text = "";
            }
        }

        public DataAcquisitionChannelInfoBinding ChannelInfo
        {
            get { return (DataAcquisitionChannelInfoBinding)this.GetValue(ChannelInfoProperty); }
            set { this.SetValue(ChannelInfoProperty, value); }
        }

        /// <summary>
        /// Returns the sub-channel label. DAQ970 boards show the plain number, and other boards
        /// show the character at 64 plus the number, so 1 gives 'A' and 2 gives 'B'.
        /// ParentChannelInfo and its BoardInfo are dereferenced without checks, so both must be
        /// set.
        /// </summary>
        private static String GetSubChannelNumber(DataAcquisitionSubChannelInfo channel)
        {
            if (channel == null)
                return string.Empty;
            if (channel.ParentChannelInfo.BoardInfo.BoardType.IsDAQ970())
                return channel.ChannelNumber.ToString();
            else
                return ((Char)(64 + channel.ChannelNumber)).ToString();
        }

        public bool IsShowCJCToggleSwitch
        {
            get { return (bool)this.GetValue(IsShowCJCToggleSwitchProperty); }
            set { this.SetValue(IsShowCJCToggleSwitchProperty, value); }
        }

        public CJCModeType SelectedCJCType
        {
            get { return (CJCModeType)this.GetValue(SelectedCJCTypeProperty); }
            set { this.SetValue(SelectedCJCTypeProperty, value); }
        }

        public List<CJCModeType> CJCTypeList
        {
            get { return (List<CJCModeType>)this.GetValue(CJCTypeListProperty); }
            set { this.SetValue(CJCTypeListProperty, value); }
        }


    }
}
