/*
 * Six data-program windows share the same code-behind: each is a MetroWindow exported through
 * ExportUIVisualizer under its own key, and each builds its layout in its constructor. Each window
 * re-raises mouse-wheel input from the sender as a fresh wheel event and marks the original
 * handled. Each also hands changes of an element's enabled state to
 * UIHelper.SetUIElementChildrenEnable. All but the CGQ window open the drop-down of the element
 * named com while the pointer is over it and close it again when the pointer leaves.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cal2.DomainModel;
using Cal2.Util;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;

namespace Cal2.Wpf.Modules.PressureDataProgram.Views
{
    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_CGQDataProgramView")]
    public partial class ISO17025_CGQDataProgramView : Metro.Controls.MetroWindow
    {

        public ISO17025_CGQDataProgramView()
        {
            // Builds the window's elements from its markup, so any handler that touches a named
            // element relies on this call having run first.
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The sender must be a UIElement, since the cast below is not checked. The copy keeps
            // the incoming device, timestamp and delta, so a notch with a delta of 120 still
            // reports 120 to whoever receives the re-raised event.
            MouseWheelEventArgs w = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            // MouseWheelEvent is the bubbling routed event inherited from UIElement, so raising it
            // on the sender passes it up through the sender's ancestors.
            w.RoutedEvent = MouseWheelEvent;
            w.Source = sender;
            // Marking the original handled ends its own route, so listeners that ignore handled
            // events react only once, to the copy raised next.
            e.Handled = true;
            (sender as UIElement).RaiseEvent(w);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is typed as object, and this type test guards the unboxing cast, so null or
            // non-bool values are ignored instead of throwing.
            if (e.NewValue is bool)
            {
                bool state = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, state);
            }
        }
    }

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_IPZDataProgramView")]
    public partial class ISO17025_IPZDataProgramView : Metro.Controls.MetroWindow
    {
        public ISO17025_IPZDataProgramView()
        {
            // Loads the markup, which also assigns the com field used by the hover handlers below.
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same wheel re-raising as in the CGQ window: an equal copy is raised from the sender
            // after the original is marked handled.
            MouseWheelEventArgs w = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            w.RoutedEvent = MouseWheelEvent;
            w.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(w);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Same guard as in the CGQ window: only a boxed bool reaches the helper.
            if (e.NewValue is bool)
            {
                bool state = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, state);
            }
        }

        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering opens com's drop-down without a click.
            this.com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            // Pairs with com_MouseEnter, so the list is open only between the pointer entering and
            // leaving com.
            this.com.IsDropDownOpen = false;
        }

        
    }

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_PTBDataProgramView")]
    public partial class ISO17025_PTBDataProgramView : Metro.Controls.MetroWindow
    {

        public ISO17025_PTBDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Delta, device and timestamp are carried over unchanged, so scrolling distance is the
            // same as for the original notch.
            MouseWheelEventArgs w = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            w.RoutedEvent = MouseWheelEvent;
            w.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(w);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool state = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, state);
            }
        }

        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            // Opens the drop-down as soon as the pointer reaches com.
            this.com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            this.com.IsDropDownOpen = false;
        }
    }


    [ExportUIVisualizer("Cal2DataProgram_ISO17025_DigitalBarometerView")]
    public partial class ISO17025_QYJDataProgramView : Metro.Controls.MetroWindow
    {



        public ISO17025_QYJDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same wheel re-raising as the other windows, except that the cast below names
            // UIElement with its full namespace.
            MouseWheelEventArgs w = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            w.RoutedEvent = MouseWheelEvent;
            w.Source = sender;
            e.Handled = true;
            (sender as System.Windows.UIElement).RaiseEvent(w);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool state = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, state);
            }
        }

        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            // Opens com's list on hover and closes it in com_MouseLeave.
            this.com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            this.com.IsDropDownOpen = false;
        }
    }


    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramView")]
    public partial class ISO17025_YLBDataProgramView : Metro.Controls.MetroWindow
    {

        public ISO17025_YLBDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel input is copied and re-raised from the sender, and the original is marked
            // handled.
            MouseWheelEventArgs w = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            w.RoutedEvent = MouseWheelEvent;
            w.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(w);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool state = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, state);
            }
        }

        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            this.com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closing on leave undoes the open done in com_MouseEnter.
            this.com.IsDropDownOpen = false;

        }
    }

    [ExportUIVisualizer("Cal2UI_PressureDataProgram_ISO17025_YLJDataProgramView")]
    public partial class ISO17025_YLJDataProgramView : Metro.Controls.MetroWindow
    {

        public ISO17025_YLJDataProgramView()
        {
            InitializeComponent();
        }

        private void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same wheel re-raising as in the other windows, with the delta carried over
            // unchanged.
            MouseWheelEventArgs w = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            w.RoutedEvent = MouseWheelEvent;
            w.Source = sender;
            e.Handled = true;
            (sender as UIElement).RaiseEvent(w);
        }

        private void IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool state = (bool)e.NewValue;
                UIHelper.SetUIElementChildrenEnable(sender, state);
            }
        }

        private void com_MouseEnter(object sender, MouseEventArgs e)
        {
            this.com.IsDropDownOpen = true;
        }

        private void com_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closes the list that com_MouseEnter opened when the pointer leaves com.
            this.com.IsDropDownOpen = false;
        }

        
    }
}
