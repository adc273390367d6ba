namespace SamePort
{
    partial class Form1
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtLocalIP = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbxlocalPort = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtBroadcastIP = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbxDevicePort = new System.Windows.Forms.TextBox();
            this.btnReconnect = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtRecvMssg = new System.Windows.Forms.RichTextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSendMssg = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "本机IP";
            // 
            // txtLocalIP
            // 
            this.txtLocalIP.Location = new System.Drawing.Point(80, 12);
            this.txtLocalIP.Name = "txtLocalIP";
            this.txtLocalIP.Size = new System.Drawing.Size(120, 21);
            this.txtLocalIP.Text = "0.0.0.0";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(220, 15);
            this.label2.Name = "label2";
            this.label2.Text = "本机端口";
            // 
            // tbxlocalPort
            // 
            this.tbxlocalPort.Location = new System.Drawing.Point(290, 12);
            this.tbxlocalPort.Name = "tbxlocalPort";
            this.tbxlocalPort.Size = new System.Drawing.Size(60, 21);
            this.tbxlocalPort.Text = "6001";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 45);
            this.label3.Name = "label3";
            this.label3.Text = "广播地址";
            // 
            // txtBroadcastIP
            // 
            this.txtBroadcastIP.Location = new System.Drawing.Point(80, 42);
            this.txtBroadcastIP.Name = "txtBroadcastIP";
            this.txtBroadcastIP.Size = new System.Drawing.Size(120, 21);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(220, 45);
            this.label4.Name = "label4";
            this.label4.Text = "设备端口";
            // 
            // tbxDevicePort
            // 
            this.tbxDevicePort.Location = new System.Drawing.Point(290, 42);
            this.tbxDevicePort.Name = "tbxDevicePort";
            this.tbxDevicePort.Size = new System.Drawing.Size(60, 21);
            this.tbxDevicePort.Text = "6000";
            // 
            // btnReconnect
            // 
            this.btnReconnect.Location = new System.Drawing.Point(370, 10);
            this.btnReconnect.Name = "btnReconnect";
            this.btnReconnect.Size = new System.Drawing.Size(90, 25);
            this.btnReconnect.Text = "重新连接";
            this.btnReconnect.UseVisualStyleBackColor = true;
            this.btnReconnect.Click += new System.EventHandler(this.btnReconnect_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 75);
            this.label5.Name = "label5";
            this.label5.Text = "状态";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(80, 75);
            this.lblStatus.Name = "lblStatus";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 100);
            this.label6.Name = "label6";
            this.label6.Text = "接收";
            // 
            // txtRecvMssg
            // 
            this.txtRecvMssg.Location = new System.Drawing.Point(12, 118);
            this.txtRecvMssg.Name = "txtRecvMssg";
            this.txtRecvMssg.Size = new System.Drawing.Size(450, 120);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 245);
            this.label7.Name = "label7";
            this.label7.Text = "发送";
            // 
            // txtSendMssg
            // 
            this.txtSendMssg.Location = new System.Drawing.Point(12, 263);
            this.txtSendMssg.Name = "txtSendMssg";
            this.txtSendMssg.Size = new System.Drawing.Size(450, 120);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(475, 395);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtLocalIP);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbxlocalPort);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtBroadcastIP);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbxDevicePort);
            this.Controls.Add(this.btnReconnect);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtRecvMssg);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtSendMssg);
            this.Name = "Form1";
            this.Text = "通讯";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.TextBox txtLocalIP;
        public System.Windows.Forms.TextBox tbxlocalPort;
        public System.Windows.Forms.RichTextBox txtRecvMssg;
        private System.Windows.Forms.TextBox txtBroadcastIP;
        private System.Windows.Forms.TextBox tbxDevicePort;
        private System.Windows.Forms.Button btnReconnect;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.RichTextBox txtSendMssg;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
    }
}
