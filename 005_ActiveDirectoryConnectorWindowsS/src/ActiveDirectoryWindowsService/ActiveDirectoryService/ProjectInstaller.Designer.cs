namespace CalmeMex.ActiveDirectoryService
{
    using System.ComponentModel;

    using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;

    [RunInstaller(runInstaller: true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Used to provide a mechanism for holding the various components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Used to initialise the service.
        /// </summary>
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;

        /// <summary>
        /// Used to instantiate the service.
        /// </summary>
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        /// <summary>
        /// Initialises a new instance of the <see cref="ProjectInstaller"/> class.
        /// </summary>
        public ProjectInstaller()
        {
            this.InitializeComponent();

            this.serviceInstaller1.ServiceName = Settings.Default.WindowsServiceName;
            this.serviceInstaller1.DisplayName = Settings.Default.WindowsServiceName;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">A value indicating whether or not we're disposing.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();

            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;

            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = "Assists with CalmeMex SSO";
            this.serviceInstaller1.DisplayName = "CalmeMex Active Directory Service";
            this.serviceInstaller1.ServiceName = "Set in constructor";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(
                new System.Configuration.Install.Installer[]
                {
                    this.serviceProcessInstaller1,
                    this.serviceInstaller1
                });
        }
        #endregion
    }
}
