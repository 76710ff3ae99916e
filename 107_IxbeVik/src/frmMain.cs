/*
 * Provides a fixed-size Windows Forms panel that installs, removes, starts and stops the
 * DalreRexAPIService Windows service by launching the sc and net command-line tools. It also shows
 * the version, install path, database location and service state. Each action starts its tool
 * without waiting for it to finish, then sleeps and calls RefreshStatus. RefreshStatus re-reads
 * the installed services and enables only the buttons that fit the current state. The map
 * configuration button is visible only when the form is constructed with iSMap true.
 */
namespace IxbeVik
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceProcess;
    using System.Text;
    using System.Windows.Forms;
    using IxbeVik.Resources;
    using Cal2.DataAccess;
    using Cal2.Dongles.Client.Interfaces;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Installer;

    public class frmMain : Form
    {
        private GroupBox groupBox1;
        private Button btnStop;
        private Button btnStart;
        private Button btnUninstaller;
        private Button btnInstaller;
        private Label label1;
        private Label label3;
        private Label label2;
        private Label lblInstallerVersion;
        private Label label8;
        private Label lblDatabasePath;
        private Label lblDbName;
        private GroupBox groupBox2;
        private Label lblServiceRunningStatus;
        private Label lblServiceInstallStatus;
        private Label lblVersionNo;
        private PictureBox pictureBox3;
        private Button btnServiceTest;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel2;
        private PictureBox picRefresh;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label4;
        private Label label12;
        private Panel panel1;
        private Panel panel3;
        private Label lblInstallPath;
        private ImageList imageList1;
        private Panel panel4;
        private Button btnConfig;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private Button MAPConfig_button;

        /// <summary>
        /// Prefixes the ClientVersion entry of the client INI with "V", e.g. "2.1" gives "V2.1",
        /// and an empty result gives just "V".
        /// </summary>
        public string Version
        {
            get
            {
                return "V" + INIFile.ReadINIValue(Cal2FileSystem.Instance.ClientFile, "Version", "ClientVersion");
            }
        }

        public string DalreRexClientPath
        {
            get
            {
                // The service executable is looked for beside the entry assembly, so this tool has
                // to sit in the same folder as DalreRexAPIService.exe.
                return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }
        }

        public string APIServiceFile
        {
            get
            {
                return Path.Combine(DalreRexClientPath, "DalreRexAPIService.exe");
            }
        }

        /// <summary>
        /// This one name serves both as the sc/net argument and as the ServiceController match key,
        /// so it has to equal the registered service name.
        /// </summary>
        public string APIServiceName
        {
            get
            {
                return "DalreRexAPIService";
            }
        }

        /// <summary>
        /// Set once in the constructor and used only to decide whether MAPConfig_button is visible.
        /// </summary>
        bool ISMap { get; set; }

        private IContainer components = null;

        public frmMain(bool iSMap)
        {
            this.InitializeComponent();
            this.ISMap = iSMap;
            MAPConfig_button.Visible = ISMap;
        }

        /// <summary>
        /// sc runs as a separate process, so the one-second sleep gives it time to finish before
        /// RefreshStatus checks whether the service exists. If sc takes longer, the buttons keep
        /// the old state until the next refresh.
        /// </summary>
        private void btnInstaller_Click(object sender, EventArgs e)
        {
            this.InstallService();
            System.Threading.Thread.Sleep(1000); RefreshStatus();
        }

        /// <summary>
        /// A running service is asked to stop before deletion is requested.
        /// </summary>
        private void btnUninstaller_Click(object sender, EventArgs e)
        {
            if (this.ServiceIsRunning(this.APIServiceName))
            {
                this.StopService();
            }
            this.UninstallService();
            System.Threading.Thread.Sleep(1000); RefreshStatus();            
        }

        /// <summary>
        /// Polls once a second for at most 20 tries on the UI thread. RefreshStatus disables
        /// btnStart once the service reports Running, which ends the loop early.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            this.StartService();
            int s = 0;
            while (btnStart.Enabled && s < 20)
            {
                System.Threading.Thread.Sleep(1000);
                s++;
                RefreshStatus();
            }
        }

        /// <summary>
        /// Same polling as btnStart_Click, which ends when RefreshStatus disables btnStop because
        /// the service no longer runs, or after 20 tries.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {

            this.StopService();
            int s = 0;
            while (btnStop.Enabled && s < 20)
            {
                System.Threading.Thread.Sleep(1000);
                s++;
                RefreshStatus();
            }
        }

        private void btnRefreshStatus_Click(object sender, EventArgs e)
        {
            this.RefreshStatus();
        }

        /// <summary>
        /// Fills every label and sets button states before the form first shows, then focuses the
        /// service test button.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            this.btnRefreshStatus_Click(null, null);
            this.btnServiceTest.Select();
            this.btnServiceTest.Focus();
        }


        #region Method

        /// <summary>
        /// 刷新安装状态
        /// </summary>
        private void RefreshStatus()
        {
            // Every refresh, including the one on load, rewrites ClientDataBasePath in the service
            // settings INI from Cal2FileSystem.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "DalreRexClient", "ClientDataBasePath", Cal2FileSystem.Instance.ClientDataBasePath);

            lblInstallerVersion.Text = ACalInstallerProfile.Current.InstallerParameter.SoftVersion.ToString();

            lblVersionNo.Text = this.Version;
            lblInstallPath.Text = DalreRexClientPath;
            // The Dongle edition shows server and database from the DB config file. Every other
            // edition shows the local user database folder and "---" as the name.
            if (ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.Dongle)
            {
                ServerConfiguration config = ServerConfigurationManager.GetServerConfigurationFromDBConfigFile();
                lblDatabasePath.Text = config.DbServer;
                lblDbName.Text = config.Database;
            }
            else
            {
                lblDatabasePath.Text = Cal2FileSystem.Instance.USER_DATABASE_DIR;
                lblDbName.Text = "---";
            }
               
            bool isExist = this.ServiceIsExisted(this.APIServiceName);
            bool isRun = this.ServiceIsRunning(this.APIServiceName);

            // Not installed enables only Install. Installed and stopped enables Uninstall, Start
            // and Config. Installed and running enables Uninstall, Stop and Config.
            this.btnInstaller.Enabled = !isExist;
            this.btnUninstaller.Enabled = isExist;
            this.btnStart.Enabled = isExist && !isRun;
            this.btnStop.Enabled = isExist & isRun;
            this.btnConfig.Enabled = isExist;

            lblServiceInstallStatus.Text = isExist ? Resource.Installed : Resource.Uninstalled;
            if (isExist)
                lblServiceRunningStatus.Text = isRun ? Resource.Running : Resource.Stopped;
            else
                lblServiceRunningStatus.Text = "---";

        }

        private void InstallService()
        {
            // sc requires the space after "binPath=" and "start=". The quotes keep an install path
            // with spaces as one value, and "start= auto" registers the service to start with
            // Windows.
            Process.Start("sc", "create " + this.APIServiceName + " binPath= \"" + this.APIServiceFile + "\" start= auto");
        }

        private void UninstallService()
        {            
            Process.Start("sc", "delete " + this.APIServiceName + " binPath= \"" + this.APIServiceFile + "\" ");
        }

        private void StartService()
        {
            // net start and net stop run as separate processes, and their outcome is seen only
            // through later ServiceController checks.
            Process.Start("net", "start " + this.APIServiceName);
        }

        private void StopService()
        {
            Process.Start("net", "stop " + this.APIServiceName);
        }

        /// <summary>
        /// The comparison with == is exact and case-sensitive against every installed service name.
        /// </summary>
        private bool ServiceIsExisted(string serviceName)
        {
            //开始遍历系统现有的服务
            return ServiceController.GetServices().Any(s => s.ServiceName == serviceName);
        }

        /// <summary>
        /// Existence is checked first because reading Status for a service name that is not
        /// installed throws.
        /// </summary>
        private bool ServiceIsRunning(string serviceName)
        {
            if (this.ServiceIsExisted(serviceName))
            {
                ServiceController sc = new ServiceController(serviceName);
                if (sc == null)
                {
                    return false;
                }
                else
                {
                    return sc.Status == ServiceControllerStatus.Running;
                }
            }
            else
            {
                return false;
            }

        }
        #endregion

        private void picRefresh_Click(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        private void btnServiceTest_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the service's documentation page through the shell. If that fails, a
                // message box shows the innermost exception's message.
                Process.Start("http://localhost:8600/DalreRex/docs");
            }
            catch (Exception ex)
            {
                StringBuilder errInfo = new StringBuilder();
                GetInnerException(ex, errInfo);
                MessageBox.Show(errInfo.ToString(), Resource.Prompt, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Recurses down to the innermost exception and appends only its message, so outer messages
        /// are dropped.
        /// </summary>
        private void GetInnerException(Exception ex, StringBuilder errInfo)
        {
            if (ex.InnerException != null)
                GetInnerException(ex.InnerException, errInfo);
            else
                errInfo.AppendLine(ex.Message);
        }

        private void btnConfig_Click(object sender, EventArgs e)
        {
            frmApiServiceSettings frmApiServiceSettings = new frmApiServiceSettings();
            // The service is restarted only after the settings dialog returns OK and the service
            // is running. Neither net process is awaited, so the restart may still be in progress
            // when RefreshStatus runs.
            if (frmApiServiceSettings.ShowDialog() == DialogResult.OK)
            {
                if (this.ServiceIsRunning(this.APIServiceName))
                {
                    this.StopService();
                    System.Threading.Thread.Sleep(1000);
                    this.StartService();
                    System.Threading.Thread.Sleep(1000);
                    this.RefreshStatus();
                }
            }
        }

        private void MAPConfig_button_Click(object sender, EventArgs e)
        {
            frmMap frmMap = new frmMap();
            frmMap.ShowDialog();
        }

        /// <summary>
        /// components owns imageList1, and base.Dispose disposes the controls themselves.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the form's resources through ApplyResources. The UI
        /// culture in effect when the form is constructed therefore decides which localized values
        /// apply.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.groupBox1 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label1 = new Label();
            this.label8 = new Label();
            this.label3 = new Label();
            this.panel2 = new Panel();
            this.lblInstallerVersion = new Label();
            this.lblVersionNo = new Label();
            this.label2 = new Label();
            this.lblDbName = new Label();
            this.lblDatabasePath = new Label();
            this.lblInstallPath = new Label();
            this.picRefresh = new PictureBox();
            this.groupBox2 = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.label4 = new Label();
            this.label12 = new Label();
            this.lblServiceInstallStatus = new Label();
            this.lblServiceRunningStatus = new Label();
            this.panel1 = new Panel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.btnUninstaller = new Button();
            this.imageList1 = new ImageList(this.components);
            this.btnInstaller = new Button();
            this.panel3 = new Panel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.btnStart = new Button();
            this.btnConfig = new Button();
            this.btnStop = new Button();
            this.panel4 = new Panel();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.btnServiceTest = new Button();
            this.pictureBox3 = new PictureBox();
            this.MAPConfig_button = new Button();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.picRefresh)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Controls.Add(this.picRefresh);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AllowDrop = true;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label8, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblDbName, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblDatabasePath, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblInstallPath, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblInstallerVersion);
            this.panel2.Controls.Add(this.lblVersionNo);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // lblInstallerVersion
            // 
            resources.ApplyResources(this.lblInstallerVersion, "lblInstallerVersion");
            this.lblInstallerVersion.Name = "lblInstallerVersion";
            // 
            // lblVersionNo
            // 
            resources.ApplyResources(this.lblVersionNo, "lblVersionNo");
            this.lblVersionNo.Name = "lblVersionNo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblDbName
            // 
            resources.ApplyResources(this.lblDbName, "lblDbName");
            this.lblDbName.Name = "lblDbName";
            // 
            // lblDatabasePath
            // 
            resources.ApplyResources(this.lblDatabasePath, "lblDatabasePath");
            this.lblDatabasePath.Name = "lblDatabasePath";
            // 
            // lblInstallPath
            // 
            resources.ApplyResources(this.lblInstallPath, "lblInstallPath");
            this.lblInstallPath.Name = "lblInstallPath";
            // 
            // picRefresh
            // 
            this.picRefresh.Image = Properties.Resources.png_1656;
            resources.ApplyResources(this.picRefresh, "picRefresh");
            this.picRefresh.Name = "picRefresh";
            this.picRefresh.TabStop = false;
            this.picRefresh.Click += new EventHandler(this.picRefresh_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel2);
            this.groupBox2.Controls.Add(this.pictureBox3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AllowDrop = true;
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label12, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lblServiceInstallStatus, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblServiceRunningStatus, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel3, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.panel4, 2, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // lblServiceInstallStatus
            // 
            resources.ApplyResources(this.lblServiceInstallStatus, "lblServiceInstallStatus");
            this.lblServiceInstallStatus.Name = "lblServiceInstallStatus";
            // 
            // lblServiceRunningStatus
            // 
            resources.ApplyResources(this.lblServiceRunningStatus, "lblServiceRunningStatus");
            this.lblServiceRunningStatus.Name = "lblServiceRunningStatus";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.btnUninstaller, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.btnInstaller, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // btnUninstaller
            // 
            resources.ApplyResources(this.btnUninstaller, "btnUninstaller");
            this.btnUninstaller.ImageList = this.imageList1;
            this.btnUninstaller.Name = "btnUninstaller";
            this.btnUninstaller.UseVisualStyleBackColor = true;
            this.btnUninstaller.Click += new EventHandler(this.btnUninstaller_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "applications.png");
            this.imageList1.Images.SetKeyName(1, "play.png");
            this.imageList1.Images.SetKeyName(2, "stop.png");
            this.imageList1.Images.SetKeyName(3, "trash.png");
            this.imageList1.Images.SetKeyName(4, "wizard.png");
            // 
            // btnInstaller
            // 
            resources.ApplyResources(this.btnInstaller, "btnInstaller");
            this.btnInstaller.ImageList = this.imageList1;
            this.btnInstaller.Name = "btnInstaller";
            this.btnInstaller.UseVisualStyleBackColor = true;
            this.btnInstaller.Click += new EventHandler(this.btnInstaller_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.btnStart, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnConfig, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.btnStop, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // btnStart
            // 
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.ImageList = this.imageList1;
            this.btnStart.Name = "btnStart";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // btnConfig
            // 
            resources.ApplyResources(this.btnConfig, "btnConfig");
            this.btnConfig.ImageList = this.imageList1;
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new EventHandler(this.btnConfig_Click);
            // 
            // btnStop
            // 
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.ImageList = this.imageList1;
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new EventHandler(this.btnStop_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.btnServiceTest, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // btnServiceTest
            // 
            resources.ApplyResources(this.btnServiceTest, "btnServiceTest");
            this.btnServiceTest.ImageList = this.imageList1;
            this.btnServiceTest.Name = "btnServiceTest";
            this.btnServiceTest.UseVisualStyleBackColor = true;
            this.btnServiceTest.Click += new EventHandler(this.btnServiceTest_Click);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = Properties.Resources._024;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // MAPConfig_button
            // 
            resources.ApplyResources(this.MAPConfig_button, "MAPConfig_button");
            this.MAPConfig_button.ImageList = this.imageList1;
            this.MAPConfig_button.Name = "MAPConfig_button";
            this.MAPConfig_button.UseVisualStyleBackColor = true;
            this.MAPConfig_button.Click += new EventHandler(this.MAPConfig_button_Click);
            // 
            // frmMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.MAPConfig_button);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.Load += new EventHandler(this.frmMain_Load);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.picRefresh)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
