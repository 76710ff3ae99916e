/*
 * Draws a calibration furnace as 11 axial slots and 5 radial slots whose colors come from two
 * observable string collections, and turns clicks on their buttons into selections of test points.
 * Clicks reach cb_AxialExecuted or cb_RadialExecuted through routed commands bound on canvas.
 * Those handlers set the selection dependency properties, whose change callbacks recolor only the
 * old and new slots. IsSelectedCalibrateAxialPoint switches between axial mode, which picks from
 * AxialUniformityTestData, and radial-section mode, which picks a section from
 * RadialUniformityTestData and then a radial point inside it. Refresh repaints every slot from the
 * data when IsShow turns true or IsRefresh changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnaceSection
{
    /// <summary>
    /// UcCalibratingFurnaceSection.xaml 的交互逻辑
    /// </summary>
    public partial class UcCalibratingFurnaceSection : UserControl, INotifyPropertyChanged
    {
        #region #  custom member

        /// <summary>
        /// Color string for a slot whose test point is completed and not currently selected.
        /// </summary>
        public string IsChecked = "#FF3DF13D";
        /// <summary>
        /// Color string for a slot that has data but is neither completed nor selected.
        /// </summary>
        public string Normal = "White";
        /// <summary>
        /// Color string for the slot of the currently selected point or section.
        /// </summary>
        public string NextChacked = "#FFF95A41";

        /// <summary>
        /// Color string every slot is reset to; slots with no matching data keep this color after a
        /// refresh.
        /// </summary>
        public string Banning = "Gray";

        #endregion

        #region # custom property

        /// <summary>
        /// Holds one color per axial slot; the constructor fills it with 11 entries indexed by
        /// AxialPoint + 5.
        /// </summary>
        private ObservableCollection<string> _AxialSectionPoints = null;

        /// <summary>
        /// Holds one color per radial slot; the constructor fills it with 5 entries indexed by the
        /// integer value of RadialPoint.
        /// </summary>
        private ObservableCollection<string> _RadialSectionPoints = null;

        /// <summary>
        /// 轴向相切点
        /// </summary>
        public ObservableCollection<string> AxialSectionPoints
        {
            get { return _AxialSectionPoints; }
            set
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("AxialSectionPoints"));
            }
        }

        /// <summary>
        /// 径向切换点
        /// </summary>
        public ObservableCollection<string> RadialSectionPoints
        {
            get { return _RadialSectionPoints; }
            set
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RadialSectionPoints"));
            }
        }

        public Boolean IsShow
        {
            get { return (Boolean)GetValue(IsShowProperty); }
            set { SetValue(IsShowProperty, value); }
        }

        /// <summary>
        /// Refresh runs only on a change to true; setting it to false leaves the colors as they
        /// are.
        /// </summary>
        public static readonly DependencyProperty IsShowProperty = DependencyProperty.Register("IsShow", typeof(Boolean), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(false, IsShowChanged));

        private static void IsShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(Boolean)e.NewValue) return;

            Refresh(d);
        }

        public Boolean IsRefresh
        {
            get { return (Boolean)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }
        /// <summary>
        /// Every change, true to false as well as false to true, triggers a full repaint, so
        /// toggling the value forces a refresh; assigning the same value raises no callback.
        /// </summary>
        public static readonly DependencyProperty IsRefreshProperty =
            DependencyProperty.Register("IsRefresh", typeof(Boolean), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(false, IsRefreshChanged));

        private static void IsRefreshChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Refresh(d);
        }

        public Boolean IsSelectedCalibrateAxialPoint
        {
            get { return (Boolean)GetValue(IsSelectedCalibrateAxialPointProperty); }
            set { SetValue(IsSelectedCalibrateAxialPointProperty, value); }
        }
        /// <summary>
        /// This property has no change callback, so switching modes does not repaint by itself;
        /// Refresh has to be triggered through IsShow or IsRefresh.
        /// </summary>
        public static readonly DependencyProperty IsSelectedCalibrateAxialPointProperty =
            DependencyProperty.Register("IsSelectedCalibrateAxialPoint", typeof(Boolean), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(false));



        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData
        {
            get { return (ObservableCollection<CalibrationFurnaceUniformityTestData>)GetValue(AxialUniformityTestData1Property); }
            set { SetValue(AxialUniformityTestData1Property, value); }
        }
        /// <summary>
        /// Bindings must use the registered name "AxialUniformityTestData", not the field name.
        /// </summary>
        public static readonly DependencyProperty AxialUniformityTestData1Property =
            DependencyProperty.Register("AxialUniformityTestData", typeof(ObservableCollection<CalibrationFurnaceUniformityTestData>), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(null));

        public ObservableCollection<CalibrationFurnaceRadialSectionTestData> RadialUniformityTestData
        {
            get { return (ObservableCollection<CalibrationFurnaceRadialSectionTestData>)GetValue(RadialUniformityTestData1Property); }
            set { SetValue(RadialUniformityTestData1Property, value); }
        }
        /// <summary>
        /// Bindings must use the registered name "RadialUniformityTestData"; each item is one axial
        /// section that carries its own radial points.
        /// </summary>
        public static readonly DependencyProperty RadialUniformityTestData1Property =
            DependencyProperty.Register("RadialUniformityTestData", typeof(ObservableCollection<CalibrationFurnaceRadialSectionTestData>), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(null));

        public CalibrationFurnaceUniformityTestData SelectedAxialTestPoint
        {
            get { return (CalibrationFurnaceUniformityTestData)GetValue(SelectedAxialTestPointProperty); }
            set { SetValue(SelectedAxialTestPointProperty, value); }
        }

        public static readonly DependencyProperty SelectedAxialTestPointProperty =
            DependencyProperty.Register("SelectedAxialTestPoint", typeof(CalibrationFurnaceUniformityTestData), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(null, SelectedAxialTestPointChanged));


        /// <summary>
        /// Repaints only two axial slots, old then new, so the rest of the display is left
        /// untouched.
        /// </summary>
        private static void SelectedAxialTestPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCalibratingFurnaceSection UcSection = d as UcCalibratingFurnaceSection;
            if (UcSection == null) return;

            CalibrationFurnaceUniformityTestData tempSelectedTestPoint;

            // The previous point goes back to its completed or plain color. With AxialPoint -5 it
            // writes index 0, and with 5 it writes index 10; values outside -5..5 fall outside the
            // 11 entries and the indexer throws.
            tempSelectedTestPoint = e.OldValue as CalibrationFurnaceUniformityTestData;
            if (tempSelectedTestPoint != null)
                UcSection.AxialSectionPoints[tempSelectedTestPoint.AxialPoint + 5] = tempSelectedTestPoint.IsCompleted ? UcSection.IsChecked : UcSection.Normal;

            // The new point is painted after the old one, so if both share a slot the selected
            // color wins.
            tempSelectedTestPoint = e.NewValue as CalibrationFurnaceUniformityTestData;
            if (tempSelectedTestPoint != null)
                UcSection.AxialSectionPoints[tempSelectedTestPoint.AxialPoint + 5] = UcSection.NextChacked;
        }

        public CalibrationFurnaceUniformityTestData SelectedRadialTestPoint
        {
            get { return (CalibrationFurnaceUniformityTestData)GetValue(SelectedRadialTestPointProperty); }
            set { SetValue(SelectedRadialTestPointProperty, value); }
        }

        public static readonly DependencyProperty SelectedRadialTestPointProperty =
            DependencyProperty.Register("SelectedRadialTestPoint", typeof(CalibrationFurnaceUniformityTestData), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(null, SelectedRadialTestPointChanged));

        /// <summary>
        /// Same old-then-new repaint as the axial case, but on the 5-entry radial collection, so
        /// RadialPoint must convert to 0..4.
        /// </summary>
        private static void SelectedRadialTestPointChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCalibratingFurnaceSection UcSection = d as UcCalibratingFurnaceSection;
            if (UcSection == null) return;
            CalibrationFurnaceUniformityTestData tempSelectedRadialTestPoint;

            tempSelectedRadialTestPoint = e.OldValue as CalibrationFurnaceUniformityTestData;
            if (tempSelectedRadialTestPoint != null)
                UcSection.RadialSectionPoints[(int)tempSelectedRadialTestPoint.RadialPoint] = tempSelectedRadialTestPoint.IsCompleted ? UcSection.IsChecked : UcSection.Normal;

            tempSelectedRadialTestPoint = e.NewValue as CalibrationFurnaceUniformityTestData;
            if (tempSelectedRadialTestPoint != null)
                UcSection.RadialSectionPoints[(int)tempSelectedRadialTestPoint.RadialPoint] = UcSection.NextChacked;
        }


        public CalibrationFurnaceRadialSectionTestData SelectedRadialSection
        {
            get { return (CalibrationFurnaceRadialSectionTestData)GetValue(SelectedRadialSectionProperty); }
            set { SetValue(SelectedRadialSectionProperty, value); }
        }
        public static readonly DependencyProperty SelectedRadialSectionProperty =
            DependencyProperty.Register("SelectedRadialSection", typeof(CalibrationFurnaceRadialSectionTestData), typeof(UcCalibratingFurnaceSection), new PropertyMetadata(null, SelectedRadialSectionChanged));


        /// <summary>
        /// Selecting a section highlights its axial slot and recolors the radial slots to match the
        /// radial points of that section.
        /// </summary>
        private static void SelectedRadialSectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcCalibratingFurnaceSection UcSection = d as UcCalibratingFurnaceSection;
            if (UcSection == null) return;


            // The previously selected section returns to its completed or plain color.
            CalibrationFurnaceRadialSectionTestData value = e.OldValue as CalibrationFurnaceRadialSectionTestData;
            if (value != null)
                UcSection.AxialSectionPoints[value.AxialPoint + 5] = value.IsCompleted ? UcSection.IsChecked : UcSection.Normal;


            value = e.NewValue as CalibrationFurnaceRadialSectionTestData;
            if (value != null)
            {
                UcSection.AxialSectionPoints[value.AxialPoint + 5] = UcSection.NextChacked;

                if (value.UniformityTestData != null)
                {
                    // Radial slots that the new section has no point for keep whatever color they
                    // already had.
                    foreach (CalibrationFurnaceUniformityTestData item in value.UniformityTestData)
                    {
                        // Skips the slot of the currently selected radial point so its selected
                        // color is not overwritten by a completed or plain color.
                        if (UcSection.SelectedRadialTestPoint != null && UcSection.SelectedRadialTestPoint.RadialPoint == item.RadialPoint)
                            continue;
                        if (item.IsCompleted)
                        {
                            UcSection.RadialSectionPoints[(int)item.RadialPoint] = UcSection.IsChecked;
                        }
                        else
                        {
                            UcSection.RadialSectionPoints[(int)item.RadialPoint] = UcSection.Normal;
                        }
                    }
                }

            }
        }




        /// <summary>
        /// Filled by the constructor in slot order 0..10; SetAllAxialCommand iterates it, so it
        /// must not be null.
        /// </summary>
        public List<Button> AxialButtons { get; set; }

        /// <summary>
        /// Filled by the constructor as top, right, bottom, left, center; SetAllRaialCommand
        /// iterates it.
        /// </summary>
        public List<Button> RadialButtons { get; set; }
        #endregion

        #region # event member
        /// <summary>
        /// Raised by the setters of AxialSectionPoints and RadialSectionPoints.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region # Command

        /// <summary> 绑定轴向按钮 </summary>
        RoutedCommand ReadAxialPointInfo = new RoutedCommand();

        /// <summary> 绑定径向按钮 </summary>
        RoutedCommand ReadRadialPointInfo = new RoutedCommand();

        /// <summary> 轴向 点击事件</summary>
        CommandBinding cbAxial = new CommandBinding();

        /// <summary> 径向 点击事件</summary>
        CommandBinding cbRadial = new CommandBinding();



        /// <summary>
        /// Registers the two command handlers on canvas; a button's command only reaches them if
        /// its routing passes through canvas.
        /// </summary>
        private void InitializeCommand()
        {
            cbAxial.Command = ReadAxialPointInfo;
            cbRadial.Command = ReadRadialPointInfo;

            cbAxial.Executed += new ExecutedRoutedEventHandler(cb_AxialExecuted);
            cbRadial.Executed += new ExecutedRoutedEventHandler(cb_RadialExecuted);

            canvas.CommandBindings.Add(cbAxial);
            canvas.CommandBindings.Add(cbRadial);
        }

        /// <summary>
        /// Assigns the axial command to every axial button; which slot was clicked arrives through
        /// each button's CommandParameter.
        /// </summary>
        public void SetAllAxialCommand()
        {
            foreach (Button item in AxialButtons)
            {
                item.Command = ReadAxialPointInfo;
            }
        }
        /// <summary>
        /// Assigns the radial command to every radial button; the clicked position arrives as the
        /// CommandParameter.
        /// </summary>
        public void SetAllRaialCommand()
        {
            foreach (Button item in RadialButtons)
            {
                item.Command = ReadRadialPointInfo;
            }
        }
        #endregion

        #region # constructor
        public UcCalibratingFurnaceSection()
        {
            // Must run first, because the btnAxial and btn* fields and canvas used below are
            // created here.
            InitializeComponent();
            // Eleven entries, one per axial slot, all starting in the reset color until a refresh
            // paints them.
            _AxialSectionPoints = new ObservableCollection<string>() { Banning, Banning, Banning, Banning, Banning, Banning, Banning, Banning, Banning, Banning, Banning };
            _RadialSectionPoints = new ObservableCollection<string>() { Banning, Banning, Banning, Banning, Banning };

            // Button order matches collection index, so btnAxial0 is slot 0, which is AxialPoint
            // -5.
            AxialButtons = new List<Button>() { btnAxial0, btnAxial1, btnAxial2, btnAxial3, btnAxial4, btnAxial5, btnAxial6, btnAxial7, btnAxial8, btnAxial9, btnAxial10 };
            RadialButtons = new List<Button> { btnTop, btnRight, btnBottom, btnLeft, btnCenter };

            foreach (Button item in AxialButtons)
            {
                item.Style = null;
            }

            foreach (Button item in RadialButtons)
            {
                item.Style = null;
            }

            // The button lists are already filled here, which the two SetAll calls rely on.
            InitializeCommand();
            SetAllAxialCommand();
            SetAllRaialCommand();
        }
        #endregion

        #region # event

        /// <summary> 
        /// 鼠标左击轴向Button,RoutedEvent事件
        /// </summary>
        public void cb_AxialExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is converted to an integer and compared directly with AxialPoint, so a
            // button's parameter is the axial point value itself, not the slot index.
            Int32 axialPoint = Convert.ToInt32(e.Parameter);

            // In axial mode a click selects a single test point; otherwise it selects a whole
            // radial section at that axial position.
            if (IsSelectedCalibrateAxialPoint)
            {
                if (AxialUniformityTestData != null)
                {
                    // If no entry matches the clicked axial point, the current selection stays
                    // unchanged.
                    CalibrationFurnaceUniformityTestData tsetPoint = AxialUniformityTestData.FirstOrDefault(t => t.AxialPoint == axialPoint);
                    if (tsetPoint != null)
                        SelectedAxialTestPoint = tsetPoint;
                }
            }
            else
            {
                if (RadialUniformityTestData != null)
                {
                    CalibrationFurnaceRadialSectionTestData tsetPoint = RadialUniformityTestData.FirstOrDefault(t => t.AxialPoint == axialPoint);
                    if (tsetPoint != null)
                        SelectedRadialSection = tsetPoint;
                }
            }
            // Marked handled even when nothing was selected, so the command does not route any
            // further.
            e.Handled = true;
        }

        /// <summary> 
        /// 鼠标左击径向Button,RoutedEvent事件
        /// </summary>
        public void cb_RadialExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Radial clicks do nothing until a section with radial points has been chosen.
            if (SelectedRadialSection == null || SelectedRadialSection.UniformityTestData == null) return;

            // Looks up the clicked position only inside the selected section, so the same radial
            // position in another section cannot be picked.
            CalibrationFurnaceUniformityTestData uniformityTestData = SelectedRadialSection.UniformityTestData.FirstOrDefault(t => (int)t.RadialPoint == Convert.ToInt32(e.Parameter));
            if (uniformityTestData == null) return;

            SelectedRadialTestPoint = uniformityTestData;

            // Handled is set only after a match; the early returns above leave the command
            // unhandled.
            e.Handled = true;
        }
        #endregion

        #region # method

        /// <summary>
        /// 改变界面轴向与径向按钮颜色
        /// </summary>
        public static void Refresh(DependencyObject d)
        {
            // Static so the dependency property callbacks can call it with the control instance
            // they receive.
            UcCalibratingFurnaceSection c = d as UcCalibratingFurnaceSection;
            if (c == null) return;

            // Resets every slot first, so anything without matching data ends up in the reset
            // color.
            for (int i = 0; i < c.AxialSectionPoints.Count; i++)
            {
                c.AxialSectionPoints[i] = c.Banning;
            }

            for (int i = 0; i < c.RadialSectionPoints.Count; i++)
            {
                c.RadialSectionPoints[i] = c.Banning;
            }

            // Axial mode paints only axial slots; the radial slots stay in the reset color.
            if (c.IsSelectedCalibrateAxialPoint)
            {
                // Without both the data and a selected point, every axial slot stays in the reset
                // color.
                if (c.AxialUniformityTestData != null && c.SelectedAxialTestPoint != null)
                {
                    foreach (var item in c.AxialUniformityTestData)
                    {
                        if (item == null) return;

                        // Slots are matched by AxialPoint, not by reference, so an item at the
                        // same axial point as the selection is painted as selected.
                        if (c.SelectedAxialTestPoint.AxialPoint == item.AxialPoint)
                            c.AxialSectionPoints[item.AxialPoint + 5] = c.NextChacked;
                        else
                        {
                            if (item.IsCompleted)
                                c.AxialSectionPoints[item.AxialPoint + 5] = c.IsChecked;
                            else
                                c.AxialSectionPoints[item.AxialPoint + 5] = c.Normal;
                        }
                    }
                }
            }
            else
            {
                // Radial-section mode paints one axial slot per section and then the radial slots
                // of the selected section only.
                if (c.RadialUniformityTestData != null)
                {
                    foreach (var item in c.RadialUniformityTestData)
                    {
                        if (item == null) continue;

                        if (c.SelectedRadialSection != null && c.SelectedRadialSection.AxialPoint == item.AxialPoint)
                            c.AxialSectionPoints[item.AxialPoint + 5] = c.NextChacked;
                        else
                        {
                            if (item.IsCompleted)
                                c.AxialSectionPoints[item.AxialPoint + 5] = c.IsChecked;
                            else
                                c.AxialSectionPoints[item.AxialPoint + 5] = c.Normal;
                        }
                    }

                    // Radial slots are painted only when a section is selected; otherwise all five
                    // stay in the reset color.
                    if (c.SelectedRadialSection != null && c.SelectedRadialSection.UniformityTestData != null)
                    {
                        foreach (var item in c.SelectedRadialSection.UniformityTestData)
                        {
                            if (item == null) continue;

                            // Matches by RadialPoint. For example, a selected point at position 2
                            // paints index 2 with the selected color, and the section's other
                            // points get their completed or plain color.
                            if (c.SelectedRadialTestPoint != null && c.SelectedRadialTestPoint.RadialPoint == item.RadialPoint)
                                c.RadialSectionPoints[(int)item.RadialPoint] = c.NextChacked;
                            else
                            {
                                if (item.IsCompleted)
                                    c.RadialSectionPoints[(int)item.RadialPoint] = c.IsChecked;
                                else
                                    c.RadialSectionPoints[(int)item.RadialPoint] = c.Normal;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
