/*
 * Code-behind for the calibration data input panel of the blood pressure simulator test program.
 * It offers mmHg and kPa as unit names and keeps the selected list item scrolled into view while
 * the input panel is open. It also handles key-up from the test program window: Up and Down step
 * each panel's static pressure input by its input interval, and Return confirms the entry. Both
 * event handlers swallow any exception.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.Controls
{
    /// <summary>
    /// UcBloodPressureSimulatorCalDataInput.xaml 的交互逻辑
    /// </summary>
    public partial class UcBloodPressureSimulatorCalDataInput : UserControl
    {
        public UcBloodPressureSimulatorCalDataInput()
        {
            this.InitializeComponent();
            PressureUnitList = new List<string> { PressureUnit.mmHg.Name, PressureUnit.kPa.Name };
        }
        /// <summary>
        /// Exposes the text box named txtDataInputPanelFocus in the XAML to code outside this
        /// control.
        /// </summary>
        public TextBox TxtDataInputPanelFocus
        {
            get { return txtDataInputPanelFocus; }
        }

        private List<string> _PressureUnitList;
        public List<string> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { _PressureUnitList = value; }
        }

        /// <summary>
        /// Scrolls only when the DataContext is a PressureTestProgramBaseViewModel whose data input
        /// panel is open. A null selection is ignored.
        /// </summary>
        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.DataContext is PressureTestProgramBaseViewModel)
                {
                    PressureTestProgramBaseViewModel ptbvm = this.DataContext as PressureTestProgramBaseViewModel;
                    if (!ptbvm.IsOpenDataInputPanel)
                        return;
                    ListBox list = (ListBox)sender;

                    if (list.SelectedItem != null)
                        list.ScrollIntoView(list.SelectedItem);
                }
            }
            catch { }
        }

        /// <summary>
        /// This handler is public so the owning window can route its PreviewKeyUp here. It acts
        /// only while the view model of ucCalDataInput is collecting data, with the input panel
        /// open and UUTTestPanels not null. Other keys in that state, and every key outside it, are
        /// still marked handled unless an exception is thrown first.
        /// </summary>
        public void wndTestProgram_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (ucCalDataInput.DataContext is BloodPressureSimulatorTestProgramViewModel)
                {
                    BloodPressureSimulatorTestProgramViewModel tpvm = ucCalDataInput.DataContext as BloodPressureSimulatorTestProgramViewModel;
                    if (tpvm != null && tpvm.ProgramStatus == TestProgramStatus.CollectingData &&
                        tpvm.IsOpenDataInputPanel && tpvm.UUTTestPanels != null)
                    {
                        if (e.Key == Key.Up)
                        {
                            ChangeDutStaticPressure(tpvm, true);
                        }
                        else if (e.Key == Key.Down)
                        {
                            ChangeDutStaticPressure(tpvm, false);
                        }
                        else if (e.Key == Key.Return)
                        {
                            tpvm.ConfirmDataInput(false);
                        }
                        e.Handled = true;
                        return;
                    }
                }
                e.Handled = true;
            }
            catch { }
        }


        /// <summary>
        /// 上/下键修改血压静压数据
        /// </summary>
        /// <param name="tpvm"></param>
        /// <param name="isAdd"></param>
        private void ChangeDutStaticPressure(BloodPressureSimulatorTestProgramViewModel tpvm, bool isAdd)
        {
            // Steps every BloodPressureSimulatorTestPanelViewModel by its own
            // UUTDataInputInterval. For example, 120 with interval "5" becomes 125 on Up and 115
            // on Down. Panels that are null, of another type, hold NaN, or have an empty or
            // non-numeric interval are skipped. Parsing uses the current culture.
            for (int i = 0; i < tpvm.UUTTestPanels.Count; i++)
            {
                var item = tpvm.UUTTestPanels[i];
                BloodPressureSimulatorTestPanelViewModel dtp;
                if (item != null && (dtp = item as BloodPressureSimulatorTestPanelViewModel) != null && 
                    !double.IsNaN(dtp.DutStaticPressureInputValue) && !string.IsNullOrEmpty(dtp.UUTDataInputInterval) 
                    && double.TryParse(dtp.UUTDataInputInterval,out double result))
                {
                    if (isAdd)
                    {
                        dtp.DutStaticPressureInputValue = dtp.DutStaticPressureInputValue + result;
                    }
                    else
                    {
                        dtp.DutStaticPressureInputValue = dtp.DutStaticPressureInputValue - result;
                    }

                }
            }
        }
    }
}
