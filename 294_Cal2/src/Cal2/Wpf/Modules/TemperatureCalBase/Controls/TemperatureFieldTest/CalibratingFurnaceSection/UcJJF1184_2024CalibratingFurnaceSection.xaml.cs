/*
 * Shows the probe positions of a calibration furnace uniformity test as two rows of color-coded
 * slots, and lets the user pick the axial point, radial section or radial point to work on. Button
 * clicks raise two routed commands. Their handlers, bound on the canvases, look up the matching
 * data item and set one of the selected-item dependency properties. Each of those properties'
 * change callbacks repaints just the old and the new slot in AxialSectionPoints or
 * RadialSectionPoints. Refresh, run when IsShow turns true or IsRefresh changes, rebuilds every
 * slot from the data, with IsSelectedCalibrateAxialPoint choosing which data set and selections
 * drive the display.
 */
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase.CollectionData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.TemperatureFieldTest.CalibratingFurnaceSection
{
    /// <summary>
    /// UcJJF1184_2024CalibratingFurnaceSection.xaml 的交互逻辑
    /// </summary>
    public partial class UcJJF1184_2024CalibratingFurnaceSection : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Color strings written into the slot collections: IsChecked for a completed point, Normal
        /// for an uncompleted one, NextChacked for the currently selected one, and Banning for a
        /// slot that has not been painted from data.
        /// </summary>
        public string IsChecked = "#FF3DF13D";
        public string Normal = "White";
        public string NextChacked = "#FFF95A41";
        public string Banning = "Gray";
        /// <summary>
        /// One color string per slot: 12 axial slots addressed as AxialPoint + 5 and 9 radial slots
        /// addressed as (int)RadialPoint - 5. AxialPoint must therefore lie in -5..6 and
        /// RadialPoint in 5..13, or the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private ObservableCollection<string> _AxialSectionPoints;
        private ObservableCollection<string> _RadialSectionPoints;
        private List<Button> _AxialButtons;
        private List<Button> _RadialButtons;
        /// <summary>
        /// One routed command per row, shared by every button in that row; what a click selects is
        /// decided by the Executed handlers attached through cbAxial and cbRadial.
        /// </summary>
        RoutedCommand ReadAxialPointInfo = new RoutedCommand();
        RoutedCommand ReadRadialPointInfo = new RoutedCommand();
        CommandBinding cbAxial = new CommandBinding();
        CommandBinding cbRadial = new CommandBinding();
        /// <summary>
        /// Slot colors change by replacing elements in place, which raises the collection's own
        /// Replace notification, so bound views update without this property being set again.
        /// </summary>
        public ObservableCollection<string> AxialSectionPoints
        {
            get
            {
                return _AxialSectionPoints;
            }
            set
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("AxialSectionPoints"));
                }
            }
        }
        /// <summary>
        /// Radial slots are recolored in place by the SelectedRadialTestPoint and
        /// SelectedRadialSection callbacks and by Refresh.
        /// </summary>
        public ObservableCollection<string> RadialSectionPoints
        {
            get
            {
                return _RadialSectionPoints;
            }

            set
            {

                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RadialSectionPoints"));
                }

            }
        }
        public bool IsShow
        {
            get { return (bool)GetValue(IsShowProperty); }
            set { SetValue(IsShowProperty, value); }
        }

        /// <summary>
        /// Repaints only when IsShow becomes true; switching it to false leaves the slots as they
        /// are.
        /// </summary>
        public static readonly DependencyProperty IsShowProperty = DependencyProperty.Register("IsShow", typeof(bool), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(false, (d, e) =>
        {
            var s = (bool)e.NewValue;
            if (!s) return;
            Refresh(d);
        }));
        /// <summary>
        /// 刷新界面状态
        /// </summary>
        public bool IsRefresh
        {
            get { return (bool)GetValue(IsRefreshProperty); }
            set { SetValue(IsRefreshProperty, value); }
        }

        /// <summary>
        /// Any change, true to false or false to true, repaints, so toggling the value forces a
        /// Refresh; assigning the same value again does nothing because WPF calls the callback only
        /// on a change.
        /// </summary>
        public static readonly DependencyProperty IsRefreshProperty = DependencyProperty.Register("IsRefresh", typeof(bool), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(false, (d, e) =>
        {
            Refresh(d);
        }));
        public bool IsSelectedCalibrateAxialPoint
        {
            get { return (bool)GetValue(IsSelectedCalibrateAxialPointProperty); }
            set { SetValue(IsSelectedCalibrateAxialPointProperty, value); }
        }

        /// <summary>
        /// True puts the control in axial-point mode, where clicks select from
        /// AxialUniformityTestData; false is radial mode, where an axial click selects a section
        /// from RadialUniformityTestData and a radial click a point in it. Changing it does not
        /// repaint by itself; Refresh reads it.
        /// </summary>
        public static readonly DependencyProperty IsSelectedCalibrateAxialPointProperty = DependencyProperty.Register("IsSelectedCalibrateAxialPoint", typeof(bool), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(false));

        #region 轴向温场均匀性数据
        public ObservableCollection<CalibrationFurnaceUniformityTestData> AxialUniformityTestData
        {
            get { return (ObservableCollection<CalibrationFurnaceUniformityTestData>)GetValue(AxialUniformityTestData1Property); }
            set { SetValue(AxialUniformityTestData1Property, value); }
        }

        /// <summary>
        /// Has no change callback, so a newly assigned collection shows only after the next Refresh
        /// or selection change.
        /// </summary>
        public static readonly DependencyProperty AxialUniformityTestData1Property = DependencyProperty.Register("AxialUniformityTestData", typeof(ObservableCollection<CalibrationFurnaceUniformityTestData>), typeof(UcJJF1184_2024CalibratingFurnaceSection));

        /// <summary>
        /// 径向测量值
        /// </summary>
        public ObservableCollection<CalibrationFurnaceRadialSectionTestData> RadialUniformityTestData
        {
            get { return (ObservableCollection<CalibrationFurnaceRadialSectionTestData>)GetValue(RadialUniformityTestData1Property); }
            set { SetValue(RadialUniformityTestData1Property, value); }
        }

        public static readonly DependencyProperty RadialUniformityTestData1Property = DependencyProperty.Register("RadialUniformityTestData", typeof(ObservableCollection<CalibrationFurnaceRadialSectionTestData>), typeof(UcJJF1184_2024CalibratingFurnaceSection));

        /// <summary>
        /// 选中的轴向位置点
        /// </summary>
        public CalibrationFurnaceUniformityTestData SelectedAxialTestPoint
        {
            get { return (CalibrationFurnaceUniformityTestData)GetValue(SelectedAxialTestPointProperty); }
            set { SetValue(SelectedAxialTestPointProperty, value); }
        }

        /// <summary>
        /// Repaints only the two affected slots: the previous point's slot goes back to IsChecked
        /// or Normal by its IsCompleted value, the new point's slot becomes NextChacked. Example:
        /// moving from AxialPoint 0 to AxialPoint 2 rewrites index 5 and then index 7. Setting null
        /// only restores the old slot.
        /// </summary>
        public static readonly DependencyProperty SelectedAxialTestPointProperty = DependencyProperty.Register("SelectedAxialTestPoint", typeof(CalibrationFurnaceUniformityTestData), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(null, (d, e) =>
        {
            var s = d as UcJJF1184_2024CalibratingFurnaceSection;
            if (s == null) return;
            if (e.OldValue is CalibrationFurnaceUniformityTestData)
            {
                var d1 = (CalibrationFurnaceUniformityTestData)e.OldValue;
                if (d1 != null)
                    s.AxialSectionPoints[d1.AxialPoint + 5] = d1.IsCompleted == true ? s.IsChecked : s.Normal;
            }
            var d2 = e.NewValue as CalibrationFurnaceUniformityTestData;
            if (d2 != null)
                s.AxialSectionPoints[d2.AxialPoint + 5] = s.NextChacked;
        }));

        /// <summary>
        /// 选中的径向位置点
        /// </summary>
        public CalibrationFurnaceUniformityTestData SelectedRadialTestPoint
        {
            get { return (CalibrationFurnaceUniformityTestData)GetValue(SelectedRadialTestPointProperty); }
            set { SetValue(SelectedRadialTestPointProperty, value); }
        }

        /// <summary>
        /// Same two-slot repaint on the radial row, with RadialPoint cast to int before subtracting
        /// 5, so RadialPoint 7 maps to index 2.
        /// </summary>
        public static readonly DependencyProperty SelectedRadialTestPointProperty = DependencyProperty.Register("SelectedRadialTestPoint", typeof(CalibrationFurnaceUniformityTestData), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(null, (d, e) =>
        {
            var s = d as UcJJF1184_2024CalibratingFurnaceSection;
            if (s == null) return;
            if (e.OldValue is CalibrationFurnaceUniformityTestData)
            {
                var d1 = (CalibrationFurnaceUniformityTestData)e.OldValue;
                if (d1 != null)
                    s.RadialSectionPoints[(int)d1.RadialPoint - 5] = d1.IsCompleted == true ? s.IsChecked : s.Normal;
            }
            var d2 = e.NewValue as CalibrationFurnaceUniformityTestData;
            if (d2 != null)
                s.RadialSectionPoints[(int)d2.RadialPoint - 5] = s.NextChacked;
        }));
        /// <summary>
        /// 选中的径向截面
        /// </summary>
        public CalibrationFurnaceRadialSectionTestData SelectedRadialSection
        {
            get { return (CalibrationFurnaceRadialSectionTestData)GetValue(SelectedRadialSectionProperty); }
            set { SetValue(SelectedRadialSectionProperty, value); }
        }

        /// <summary>
        /// Marks the new section's axial slot NextChacked after restoring the previous section's
        /// slot by its completion state, then recolors the radial slots of the new section's
        /// points. Radial slots not listed in the new section keep whatever color they had, and
        /// SelectedRadialTestPoint is not cleared here.
        /// </summary>
        public static readonly DependencyProperty SelectedRadialSectionProperty = DependencyProperty.Register("SelectedRadialSection", typeof(CalibrationFurnaceRadialSectionTestData), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(null, (d, e) =>
        {
            var s = d as UcJJF1184_2024CalibratingFurnaceSection;
            if (s == null) return;
            if (e.OldValue is CalibrationFurnaceRadialSectionTestData)
            {
                var d1 = (CalibrationFurnaceRadialSectionTestData)e.OldValue;
                if (d1 != null)
                    s.AxialSectionPoints[d1.AxialPoint + 5] = d1.IsCompleted == true ? s.IsChecked : s.Normal;
            }
            var d2 = e.NewValue as CalibrationFurnaceRadialSectionTestData;
            if (d2 != null)
            {
                s.AxialSectionPoints[d2.AxialPoint + 5] = s.NextChacked;
                if (d2.UniformityTestData != null)
                {
                    foreach (var d3 in d2.UniformityTestData)
                    {
                        // Matched by RadialPoint value, not by reference, so a point in the new
                        // section at the same radial position as the current selection is skipped
                        // and keeps its NextChacked mark.
                        if (s.SelectedRadialTestPoint != null && s.SelectedRadialTestPoint.RadialPoint == d3.RadialPoint)
                            continue;
                        if (d3.IsCompleted == true)
                        {
                            s.RadialSectionPoints[(int)d3.RadialPoint - 5] = s.IsChecked;
                        }
                        else
                        {
                            s.RadialSectionPoints[(int)d3.RadialPoint - 5] = s.Normal;
                        }
                    }
                }
            }


        }));
        #endregion

        /// <summary>
        /// Replacing either list does not wire the new buttons to a command until
        /// SetAllAxialCommand or SetAllRaialCommand is called again.
        /// </summary>
        public List<Button> AxialButtons
        {
            get { return _AxialButtons; }
            set { _AxialButtons = value; }
        }
        public List<Button> RadialButtons
        {
            get { return _RadialButtons; }
            set { _RadialButtons = value; }
        }

        public bool IsShowRadialButtons2
        {
            get { return (bool)GetValue(IsShowRadialButtons2Property); }
            set { SetValue(IsShowRadialButtons2Property, value); }
        }

        public static readonly DependencyProperty IsShowRadialButtons2Property = DependencyProperty.Register("IsShowRadialButtons2", typeof(bool), typeof(UcJJF1184_2024CalibratingFurnaceSection), new PropertyMetadata(false, null));



        /// <summary>
        /// InitializeComponent must run first because it fills the button and canvas fields read
        /// below; after it, all slots start as Banning and every button receives its row's command.
        /// </summary>
        public UcJJF1184_2024CalibratingFurnaceSection()
        {
            InitializeComponent();
            _AxialSectionPoints = new ObservableCollection<string>()
            {
              Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning
            };
            _RadialSectionPoints = new ObservableCollection<string>()
            {
                Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning,Banning
            };
            // The order here is list order only; which data point a click selects comes from the
            // parameter carried by the command, not from a button's position in this list.
            this._AxialButtons = new List<Button>() { this.btnAxial0, this.btnAxial1, this.btnAxial2, this.btnAxial3, this.btnAxial4, this.btnAxial5, this.btnAxial6, this.btnAxial7, this.btnAxial8,
            this.btnAxial9,this.btnAxial10,this.btnAxial11}; ;
            this._RadialButtons = new List<Button>() { this.btnA, this.btnB, this.btnC, this.btnD, this.btnE, this.btnF };

            //清除画的时候设置的样式
            foreach (var btn in this._AxialButtons)
            {
                btn.Style = null;
            }
            foreach (var btn in this._RadialButtons)
            {
                btn.Style = null;
            }

            InitializeCommand();
            SetAllAxialCommand();
            SetAllRaialCommand();
        }
        /// <summary>
        /// The Executed handlers run when a button's routed command bubbles up to a canvas carrying
        /// the binding; the same cbRadial instance is added to both canvas1 and canvas2, so radial
        /// buttons under either reach one handler.
        /// </summary>
        private void InitializeCommand()
        {
            cbAxial.Command = ReadAxialPointInfo;
            cbRadial.Command = ReadRadialPointInfo;

            cbAxial.Executed += new ExecutedRoutedEventHandler(cb_AxialExecuted);
            cbRadial.Executed += new ExecutedRoutedEventHandler(cb_RadialExecuted);
            this.canvas.CommandBindings.Add(cbAxial);
            this.canvas1.CommandBindings.Add(cbRadial);
            this.canvas2.CommandBindings.Add(cbRadial);
        }

        /// <summary>
        /// Public so a replaced AxialButtons list can be rewired; it assigns the command only and
        /// leaves CommandParameter untouched.
        /// </summary>
        public void SetAllAxialCommand()
        {
            foreach (Button btn in _AxialButtons)
            {
                btn.Command = ReadAxialPointInfo;
            }
        }
        public void SetAllRaialCommand()
        {
            foreach (Button btn in _RadialButtons)
            {
                btn.Command = ReadRadialPointInfo;
            }
        }

        /// <summary>
        /// Converts the command parameter to an int position (a null parameter becomes 0) and picks
        /// the first item with that AxialPoint: a test point in axial mode, a radial section
        /// otherwise. Assigning the selection fires its change callback, which repaints the slots.
        /// The command is marked handled even when nothing matches.
        /// </summary>
        public void cb_AxialExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var t = Convert.ToInt32(e.Parameter);
            if (IsSelectedCalibrateAxialPoint)
            {
                if (AxialUniformityTestData != null)
                {
                    var d = AxialUniformityTestData.FirstOrDefault(td => td.AxialPoint == t);
                    if (d != null)
                        this.SelectedAxialTestPoint = d;
                }
            }
            else
            {
                if (this.RadialUniformityTestData != null)
                {
                    var item = this.RadialUniformityTestData.FirstOrDefault(a => a.AxialPoint == t);
                    if (item != null)
                        this.SelectedRadialSection = item;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Acts only on points inside the selected radial section. Unlike the axial handler, it
        /// leaves e.Handled false on every early return, so the command keeps routing further up.
        /// </summary>
        public void cb_RadialExecuted(object sender, ExecutedRoutedEventArgs e)
        {

            if (SelectedRadialSection == null || SelectedRadialSection.UniformityTestData == null) return;
            // A section without UniformityTestData is ignored above. RadialPoint is
            // compared after truncating it to int.
            var d = this.SelectedRadialSection.UniformityTestData.FirstOrDefault(td => (int)td.RadialPoint == Convert.ToInt32(e.Parameter));
            if (d == null) return;
            // Assigning fires the SelectedRadialTestPoint callback, which moves the NextChacked
            // mark on the radial row.
            SelectedRadialTestPoint = d;
            e.Handled = true;
        }

        // 使用此方法来设置样式
        public static void Refresh(DependencyObject d)
        {
            // Rebuilds every slot: first all become Banning, then the slots that have data are
            // painted. It is static so the dependency-property callbacks can call it with their
            // DependencyObject; a sender of another type is ignored.
            var s = d as UcJJF1184_2024CalibratingFurnaceSection;
            if (s == null) return;
            for (int i = 0; i < s.AxialSectionPoints.Count; i++)
            {
                s.AxialSectionPoints[i] = s.Banning;
            }
            for (int i = 0; i < s.RadialSectionPoints.Count; i++)
            {
                s.RadialSectionPoints[i] = s.Banning;
            }
            if (s.IsSelectedCalibrateAxialPoint)
            {
                // Axial mode paints nothing unless a point is selected, so with data but no
                // SelectedAxialTestPoint every slot stays Banning. The radial row stays all
                // Banning in this mode.
                if (s.AxialUniformityTestData != null && s.SelectedAxialTestPoint != null)
                {
                    foreach (var t in s.AxialUniformityTestData)
                    {
                        // A null entry ends the whole repaint and leaves later axial slots
                        // Banning, while the radial branch below skips nulls with continue.
                        if (t == null) return;
                        if (s.SelectedAxialTestPoint.AxialPoint == t.AxialPoint)
                            s.AxialSectionPoints[t.AxialPoint + 5] = s.NextChacked;
                        else
                        {
                            if (t.IsCompleted == true)
                            {
                                s.AxialSectionPoints[t.AxialPoint + 5] = s.IsChecked;
                            }
                            else
                            {
                                s.AxialSectionPoints[t.AxialPoint + 5] = s.Normal;
                            }
                        }
                    }
                }
            }
            else
            {
                // Radial mode paints the axial row from each section's completion state even when
                // no section is selected; the radial row is painted only for the selected
                // section's points.
                if (s.RadialUniformityTestData != null)
                {
                    foreach (var t in s.RadialUniformityTestData)
                    {
                        if (t == null) continue;
                        if (s.SelectedRadialSection != null && s.SelectedRadialSection.AxialPoint == t.AxialPoint)
                            s.AxialSectionPoints[t.AxialPoint + 5] = s.NextChacked;
                        else
                        {
                            if (t.IsCompleted == true)
                            {
                                s.AxialSectionPoints[t.AxialPoint + 5] = s.IsChecked;
                            }
                            else
                            {
                                s.AxialSectionPoints[t.AxialPoint + 5] = s.Normal;
                            }
                        }
                    }
                    // Without a selected section, or with one whose UniformityTestData is null,
                    // every radial slot stays Banning.
                    if (s.SelectedRadialSection != null && s.SelectedRadialSection.UniformityTestData != null)
                    {
                        foreach (var t in s.SelectedRadialSection.UniformityTestData)
                        {
                            if (t == null) continue;
                            // The selected point is matched by RadialPoint value, so it is marked
                            // NextChacked only if it lies in the selected section.
                            if (s.SelectedRadialTestPoint != null && s.SelectedRadialTestPoint.RadialPoint == t.RadialPoint)
                                s.RadialSectionPoints[(int)t.RadialPoint - 5] = s.NextChacked;
                            else
                            {
                                if (t.IsCompleted == true)
                                {
                                    s.RadialSectionPoints[(int)t.RadialPoint - 5] = s.IsChecked;
                                }
                                else
                                {
                                    s.RadialSectionPoints[(int)t.RadialPoint - 5] = s.Normal;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised only by the setters of AxialSectionPoints and RadialSectionPoints; changes to the
        /// dependency properties notify through WPF instead.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
