namespace CalmeMex.ActiveDirectory.Connector.Management.App
{
    partial class ServiceManagerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.configFileLabel = new System.Windows.Forms.Label();
            this.settingsListView = new System.Windows.Forms.ListView();
            this.settingColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.valueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // configFileLabel
            // 
            this.configFileLabel.AutoEllipsis = true;
            this.configFileLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.configFileLabel.Name = "configFileLabel";
            this.configFileLabel.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.configFileLabel.Size = new System.Drawing.Size(640, 28);
            this.configFileLabel.TabIndex = 0;
            this.configFileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // settingsListView
            // 
            this.settingsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.settingColumnHeader,
            this.valueColumnHeader});
            this.settingsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsListView.FullRowSelect = true;
            this.settingsListView.GridLines = true;
            this.settingsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.settingsListView.MultiSelect = false;
            this.settingsListView.Name = "settingsListView";
            this.settingsListView.Size = new System.Drawing.Size(640, 392);
            this.settingsListView.TabIndex = 1;
            this.settingsListView.UseCompatibleStateImageBehavior = false;
            this.settingsListView.View = System.Windows.Forms.View.Details;
            // 
            // settingColumnHeader
            // 
            this.settingColumnHeader.Text = "Setting";
            this.settingColumnHeader.Width = 200;
            // 
            // valueColumnHeader
            // 
            this.valueColumnHeader.Text = "Value";
            this.valueColumnHeader.Width = 420;
            // 
            // ServiceManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.Controls.Add(this.settingsListView);
            this.Controls.Add(this.configFileLabel);
            this.Name = "ServiceManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CalmeMex Active Directory Connector";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label configFileLabel;
        private System.Windows.Forms.ListView settingsListView;
        private System.Windows.Forms.ColumnHeader settingColumnHeader;
        private System.Windows.Forms.ColumnHeader valueColumnHeader;
    }
}
