namespace SamePort
{
    partial class Form5
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form5));
            this.label1 = new System.Windows.Forms.Label();
            this.lblIP = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblModel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnQuery = new System.Windows.Forms.Button();
            this.btnDirect = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnPassword = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.txtSysName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSysPassword = new System.Windows.Forms.TextBox();
            this.btnReadSys = new System.Windows.Forms.Button();
            this.btnWriteSys = new System.Windows.Forms.Button();
            this.btnReadAlarm = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.lblClassName = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.lblStep = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label1, "label1");
            // 
            // lblIP
            // 
            this.lblIP.Location = new System.Drawing.Point(110, 15);
            this.lblIP.Name = "lblIP";
            this.lblIP.Size = new System.Drawing.Size(150, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label2, "label2");
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(110, 40);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(150, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label3, "label3");
            // 
            // lblModel
            // 
            this.lblModel.Location = new System.Drawing.Point(110, 65);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(150, 20);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label4, "label4");
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(110, 90);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(150, 20);
            // 
            // btnQuery
            // 
            this.btnQuery.Location = new System.Drawing.Point(280, 12);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(130, 28);
            resources.ApplyResources(this.btnQuery, "btnQuery");
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // btnDirect
            // 
            this.btnDirect.Location = new System.Drawing.Point(280, 46);
            this.btnDirect.Name = "btnDirect";
            this.btnDirect.Size = new System.Drawing.Size(130, 28);
            resources.ApplyResources(this.btnDirect, "btnDirect");
            this.btnDirect.Click += new System.EventHandler(this.btnDirect_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 130);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label5, "label5");
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(110, 127);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(100, 21);
            // 
            // btnPassword
            // 
            this.btnPassword.Location = new System.Drawing.Point(280, 124);
            this.btnPassword.Name = "btnPassword";
            this.btnPassword.Size = new System.Drawing.Size(130, 28);
            resources.ApplyResources(this.btnPassword, "btnPassword");
            this.btnPassword.Click += new System.EventHandler(this.btnPassword_Click);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(12, 175);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label6, "label6");
            // 
            // txtSysName
            // 
            this.txtSysName.Location = new System.Drawing.Point(110, 172);
            this.txtSysName.Name = "txtSysName";
            this.txtSysName.Size = new System.Drawing.Size(150, 21);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(12, 205);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label7, "label7");
            // 
            // txtSysPassword
            // 
            this.txtSysPassword.Location = new System.Drawing.Point(110, 202);
            this.txtSysPassword.Name = "txtSysPassword";
            this.txtSysPassword.Size = new System.Drawing.Size(100, 21);
            // 
            // btnReadSys
            // 
            this.btnReadSys.Location = new System.Drawing.Point(280, 168);
            this.btnReadSys.Name = "btnReadSys";
            this.btnReadSys.Size = new System.Drawing.Size(130, 28);
            resources.ApplyResources(this.btnReadSys, "btnReadSys");
            this.btnReadSys.Click += new System.EventHandler(this.btnReadSys_Click);
            // 
            // btnWriteSys
            // 
            this.btnWriteSys.Location = new System.Drawing.Point(280, 200);
            this.btnWriteSys.Name = "btnWriteSys";
            this.btnWriteSys.Size = new System.Drawing.Size(130, 28);
            resources.ApplyResources(this.btnWriteSys, "btnWriteSys");
            this.btnWriteSys.Click += new System.EventHandler(this.btnWriteSys_Click);
            // 
            // btnReadAlarm
            // 
            this.btnReadAlarm.Location = new System.Drawing.Point(280, 240);
            this.btnReadAlarm.Name = "btnReadAlarm";
            this.btnReadAlarm.Size = new System.Drawing.Size(130, 28);
            resources.ApplyResources(this.btnReadAlarm, "btnReadAlarm");
            this.btnReadAlarm.Click += new System.EventHandler(this.btnReadAlarm_Click);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(12, 285);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label8, "label8");
            // 
            // lblClassName
            // 
            this.lblClassName.Location = new System.Drawing.Point(110, 285);
            this.lblClassName.Name = "lblClassName";
            this.lblClassName.Size = new System.Drawing.Size(300, 20);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(12, 310);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(90, 20);
            resources.ApplyResources(this.label9, "label9");
            // 
            // lblStep
            // 
            this.lblStep.Location = new System.Drawing.Point(110, 310);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(100, 20);
            // 
            // Form5
            // 
            this.ClientSize = new System.Drawing.Size(430, 345);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblModel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnQuery);
            this.Controls.Add(this.btnDirect);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnPassword);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtSysName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtSysPassword);
            this.Controls.Add(this.btnReadSys);
            this.Controls.Add(this.btnWriteSys);
            this.Controls.Add(this.btnReadAlarm);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.lblClassName);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.lblStep);
            this.Name = "Form5";
            resources.ApplyResources(this, "$this");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form5_FormClosing);
            this.Load += new System.EventHandler(this.Form5_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblModel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.Button btnDirect;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnPassword;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtSysName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtSysPassword;
        private System.Windows.Forms.Button btnReadSys;
        private System.Windows.Forms.Button btnWriteSys;
        private System.Windows.Forms.Button btnReadAlarm;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblClassName;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblStep;
    }
}
