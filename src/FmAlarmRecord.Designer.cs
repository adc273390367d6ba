namespace SamePort
{
    partial class FmAlarmRecord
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FmAlarmRecord));
            this.label1 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(400, 20);
            resources.ApplyResources(this.label1, "label1");
            // 
            // listBox1
            // 
            this.listBox1.Location = new System.Drawing.Point(12, 32);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(400, 300);
            // 
            // FmAlarmRecord
            // 
            this.ClientSize = new System.Drawing.Size(425, 345);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.Name = "FmAlarmRecord";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.FmAlarmRecord_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox listBox1;
    }
}
