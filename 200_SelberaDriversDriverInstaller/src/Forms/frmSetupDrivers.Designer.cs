namespace Selbera.Drivers.DriverInstaller.Forms
{
    partial class frmSetupDrivers
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetupDrivers));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvDeviceList = new System.Windows.Forms.DataGridView();
            this.ColName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColHardware_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColDriverState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColManualInstalls = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ColAutoInstalls = new System.Windows.Forms.DataGridViewButtonColumn();
            this.btnRedetect = new System.Windows.Forms.Button();
            this.gboxMain = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnOpenDeviceManagement = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeviceList)).BeginInit();
            this.gboxMain.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvDeviceList
            // 
            resources.ApplyResources(this.dgvDeviceList, "dgvDeviceList");
            this.dgvDeviceList.AllowUserToAddRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.Azure;
            this.dgvDeviceList.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvDeviceList.BackgroundColor = System.Drawing.SystemColors.ButtonHighlight;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Calibri", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvDeviceList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvDeviceList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColName,
            this.ColHardware_ID,
            this.ColDriverState,
            this.ColManualInstalls,
            this.ColAutoInstalls});
            this.dgvDeviceList.Name = "dgvDeviceList";
            this.dgvDeviceList.RowHeadersVisible = false;
            this.dgvDeviceList.RowTemplate.Height = 35;
            this.dgvDeviceList.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvDeviceList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDeviceList_CellContentClick);
            // 
            // ColName
            // 
            this.ColName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColName.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColName.FillWeight = 50.52636F;
            resources.ApplyResources(this.ColName, "ColName");
            this.ColName.Name = "ColName";
            this.ColName.ReadOnly = true;
            // 
            // ColHardware_ID
            // 
            this.ColHardware_ID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColHardware_ID.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColHardware_ID.FillWeight = 445.8367F;
            resources.ApplyResources(this.ColHardware_ID, "ColHardware_ID");
            this.ColHardware_ID.Name = "ColHardware_ID";
            this.ColHardware_ID.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColDriverState
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColDriverState.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColDriverState.FillWeight = 56.00794F;
            resources.ApplyResources(this.ColDriverState, "ColDriverState");
            this.ColDriverState.Name = "ColDriverState";
            this.ColDriverState.ReadOnly = true;
            // 
            // ColManualInstalls
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.GhostWhite;
            dataGridViewCellStyle6.NullValue = "Manual";
            dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(2);
            this.ColManualInstalls.DefaultCellStyle = dataGridViewCellStyle6;
            this.ColManualInstalls.FillWeight = 2.286916F;
            this.ColManualInstalls.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.ColManualInstalls, "ColManualInstalls");
            this.ColManualInstalls.Name = "ColManualInstalls";
            this.ColManualInstalls.ReadOnly = true;
            // 
            // ColAutoInstalls
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.GhostWhite;
            dataGridViewCellStyle7.Padding = new System.Windows.Forms.Padding(2);
            this.ColAutoInstalls.DefaultCellStyle = dataGridViewCellStyle7;
            this.ColAutoInstalls.FillWeight = 1.514419F;
            this.ColAutoInstalls.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.ColAutoInstalls, "ColAutoInstalls");
            this.ColAutoInstalls.Name = "ColAutoInstalls";
            this.ColAutoInstalls.ReadOnly = true;
            // 
            // btnRedetect
            // 
            resources.ApplyResources(this.btnRedetect, "btnRedetect");
            this.btnRedetect.BackColor = System.Drawing.SystemColors.Control;
            this.btnRedetect.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnRedetect.Name = "btnRedetect";
            this.btnRedetect.UseVisualStyleBackColor = false;
            this.btnRedetect.Click += new System.EventHandler(this.btnRedetect_Click);
            // 
            // gboxMain
            // 
            resources.ApplyResources(this.gboxMain, "gboxMain");
            this.gboxMain.Controls.Add(this.dgvDeviceList);
            this.gboxMain.Name = "gboxMain";
            this.gboxMain.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = global::Selbera.Drivers.DriverInstaller.Properties.Resources.banner;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Selbera.Drivers.DriverInstaller.Properties.Resources._015;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // btnOpenDeviceManagement
            // 
            resources.ApplyResources(this.btnOpenDeviceManagement, "btnOpenDeviceManagement");
            this.btnOpenDeviceManagement.BackColor = System.Drawing.SystemColors.Control;
            this.btnOpenDeviceManagement.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnOpenDeviceManagement.Name = "btnOpenDeviceManagement";
            this.btnOpenDeviceManagement.UseVisualStyleBackColor = false;
            this.btnOpenDeviceManagement.Click += new System.EventHandler(this.btnOpenDeviceManagement_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Name = "label2";
            // 
            // frmSetupDrivers
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(233)))), ((int)(((byte)(245)))));
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.gboxMain);
            this.Controls.Add(this.btnOpenDeviceManagement);
            this.Controls.Add(this.btnRedetect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetupDrivers";
            this.Load += new System.EventHandler(this.frmSetupDrivers_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDeviceList)).EndInit();
            this.gboxMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgvDeviceList;
        private System.Windows.Forms.Button btnRedetect;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColHardware_ID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColDriverState;
        private System.Windows.Forms.DataGridViewButtonColumn ColManualInstalls;
        private System.Windows.Forms.DataGridViewButtonColumn ColAutoInstalls;
        private System.Windows.Forms.GroupBox gboxMain;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOpenDeviceManagement;
        private System.Windows.Forms.Label label2;
    }
}
