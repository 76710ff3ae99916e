/*
 * A fixed-size grid for editing a list of payment month points. The grid is bound to the caller's
 * list, so edits to Month cells change the same PaymentMonthPoint objects that result refers to.
 * The batch column is read-only, and users cannot add rows, so the row count stays as the list was
 * given.
 */
namespace Cal2.Dongles.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class EditorControl : UserControl
    {
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        /// <summary>
        /// One shared style, centered Calibri 10, used for both data rows and column headers.
        /// </summary>
        private DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
        private DataGridView dgvMonths;
        public List<PaymentMonthPoint> result;

        /// <summary>
        /// isConST chooses Chinese header text when true and English when false.
        /// </summary>
        public EditorControl(List<PaymentMonthPoint> value, bool isConST)
        {
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column1.Width = 120;
            this.Column1.Name = "Column1";
            this.Column1.HeaderText = isConST ? "回款批次" : "Collection batch";
            this.Column1.ReadOnly = true;
            // DataPropertyName binds the columns to the Sequence and Month properties of each list
            // item.
            this.Column1.DataPropertyName = "Sequence";
            this.Column2.Width = 150;
            this.Column2.Name = "Column2";
            this.Column2.HeaderText = isConST ? "距首次使用间隔月数" : "Months from first use";
            this.Column2.DataPropertyName = "Month";
            this.dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewCellStyle.Font = new Font("Calibri", 10f);
            this.dgvMonths = new DataGridView();
            this.dgvMonths.DataSource = value;
            // Despite its name, the handler runs on DataSourceChanged and points result at the new
            // list when the source is replaced.
            this.dgvMonths.DataSourceChanged += new EventHandler(this.dgvMonths_SelectedIndexChanged);
            this.dgvMonths.Dock = DockStyle.Fill;
            this.dgvMonths.Columns.AddRange(new DataGridViewColumn[] { this.Column1, this.Column2 });
            this.dgvMonths.RowTemplate.Height = 30;
            this.dgvMonths.RowHeadersVisible = false;
            this.dgvMonths.RowsDefaultCellStyle = this.dataGridViewCellStyle;
            this.dgvMonths.ColumnHeadersDefaultCellStyle = this.dataGridViewCellStyle;
            // With no new-row line, the list length stays equal to what Editor prepared.
            this.dgvMonths.AllowUserToAddRows = false;
            this.dgvMonths.AllowUserToResizeColumns = false;
            this.dgvMonths.AllowUserToResizeRows = false;


            SuspendLayout();
            Name = "EditorControl";
            Controls.Add(this.dgvMonths);
            Size = new Size(300, 150);
            ResumeLayout(false);
            PerformLayout();

            // result starts as the very list the caller passed in, not a copy.
            this.result = value;
        }

        private void dgvMonths_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<PaymentMonthPoint> list = this.dgvMonths.DataSource as List<PaymentMonthPoint>;
            // A source that is not a PaymentMonthPoint list yields an empty list rather than null.
            this.result = (list == null) ? new List<PaymentMonthPoint>() : list;
        }
    }
}
