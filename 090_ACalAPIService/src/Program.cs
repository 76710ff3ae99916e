/*
 * Hosts ACalAPIService as a Windows service: Main passes the command-line arguments to the service
 * object and hands it to the service control manager. Through RunInstaller, the installer tooling
 * picks up ProjectInstaller, which registers the service to start automatically under the
 * LocalSystem account.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace ACalAPIService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main(string[] args)
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] { new ACalAPIService(args) };
            ServiceBase.Run(ServicesToRun);
        }
    }

    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;
        private System.ComponentModel.IContainer components = null;

        public ProjectInstaller()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates serviceInstaller1 and sets the default
            // name, so a non-empty AppServiceHelper.ServiceName replaces that default.
            if (!String.IsNullOrEmpty(AppServiceHelper.ServiceName))
                serviceInstaller1.ServiceName = AppServiceHelper.ServiceName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = "Provide service for ACal calibration software,Remove or disable the service will" +
    " cause function cannot be used.";
            this.serviceInstaller1.ServiceName = "ACalAPIService";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});
        }
    }
}
