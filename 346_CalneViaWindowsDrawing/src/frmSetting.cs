using System;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    /// <summary>
    /// The chart's settings dialog (the tool bar's "config" button): the theme of the drawing
    /// panel (back colour, axis colour and width, grid colour), and whether it is kept as the
    /// theme that the chart loads on start. OK applies the settings to the chart and, when kept,
    /// saves the theme under the Theme folder.
    /// </summary>
    internal class frmSetting : Form
    {
        private readonly Chart _Chart;
        private readonly ColorBox cboBackColor = new ColorBox();
        private readonly ColorBox cboAxisColor = new ColorBox();
        private readonly ColorBox cboGridColor = new ColorBox();
        private readonly NumericBox txtAxisWidth = new NumericBox();
        private readonly CheckBox chkSaveTheme = new CheckBox();

        public frmSetting(Chart chart)
        {
            _Chart = chart;
            int index = (int)chart.Language;

            this.Text = "设置|Settings".Split('|')[index];
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new System.Drawing.Size(300, 200);

            AddRow(0, "背景颜色|Back colour".Split('|')[index], cboBackColor);
            AddRow(1, "坐标轴颜色|Axis colour".Split('|')[index], cboAxisColor);
            AddRow(2, "坐标轴宽度|Axis width".Split('|')[index], txtAxisWidth);
            AddRow(3, "网格颜色|Grid colour".Split('|')[index], cboGridColor);

            chkSaveTheme.Text = "保存为主题|Keep as theme".Split('|')[index];
            chkSaveTheme.SetBounds(110, 130, 180, 20);
            this.Controls.Add(chkSaveTheme);

            Button btnOK = new Button { Text = "确定|OK".Split('|')[index], DialogResult = DialogResult.OK };
            btnOK.SetBounds(130, 165, 75, 25);
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button { Text = "取消|Cancel".Split('|')[index], DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(215, 165, 75, 25);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            cboBackColor.Color = chart.BackColor;
            cboAxisColor.Color = chart.Palette.AxisPen.Color;
            txtAxisWidth.Value = chart.Palette.AxisPen.Width;
            cboGridColor.Color = chart.Palette.GridPen.Color;
            chkSaveTheme.Checked = chart.IsSaveTheme;
        }

        private void AddRow(int row, string caption, Control editor)
        {
            Label label = new Label { Text = caption, AutoSize = false };
            label.SetBounds(10, 12 + row * 30, 95, 20);
            editor.SetBounds(110, 10 + row * 30, 180, 22);
            this.Controls.Add(label);
            this.Controls.Add(editor);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The dialog runs on its own thread; the chart is changed on the chart's thread.
            if (_Chart.InvokeRequired)
            {
                _Chart.Invoke(new MethodInvoker(ApplyToChart));
            }
            else
            {
                ApplyToChart();
            }
        }

        private void ApplyToChart()
        {
            _Chart.BackColor = cboBackColor.Color;
            _Chart.Palette.AxisPen.Color = cboAxisColor.Color;
            _Chart.Palette.AxisPen.Width = (float)txtAxisWidth.Value;
            _Chart.Palette.GridPen.Color = cboGridColor.Color;
            _Chart.IsSaveTheme = chkSaveTheme.Checked;

            if (_Chart.IsSaveTheme)
            {
                // The same file name under which the chart loads its theme on start.
                string filename = _Chart.ParentForm.GetType().FullName + "." + _Chart.Name + ".Theme";
                _Chart.SavePaletteTheme(Application.StartupPath + "\\Theme\\" + filename);
            }
        }
    }
}
