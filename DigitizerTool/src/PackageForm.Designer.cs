namespace Digitizer_Tool
{
    partial class PackageForm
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelOption = new System.Windows.Forms.Label();
            this.cmbOption = new System.Windows.Forms.ComboBox();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.panelTask = new System.Windows.Forms.Panel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelOption
            // 
            this.labelOption.AutoSize = true;
            this.labelOption.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOption.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelOption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelOption.Location = new System.Drawing.Point(56, 9);
            this.labelOption.Name = "labelOption";
            this.labelOption.Size = new System.Drawing.Size(196, 16);
            this.labelOption.TabIndex = 21;
            this.labelOption.Text = "Choose a firmware package:";
            this.labelOption.Visible = false;
            // 
            // cmbOption
            // 
            this.cmbOption.BackColor = System.Drawing.Color.Lavender;
            this.cmbOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOption.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbOption.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbOption.FormattingEnabled = true;
            this.cmbOption.Location = new System.Drawing.Point(258, 6);
            this.cmbOption.Name = "cmbOption";
            this.cmbOption.Size = new System.Drawing.Size(116, 24);
            this.cmbOption.TabIndex = 22;
            this.cmbOption.Visible = false;
            this.cmbOption.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            // 
            // panelTask
            // 
            this.panelTask.BackColor = System.Drawing.Color.White;
            this.panelTask.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelTask.Location = new System.Drawing.Point(0, 36);
            this.panelTask.Name = "panelTask";
            this.panelTask.Size = new System.Drawing.Size(587, 169);
            this.panelTask.TabIndex = 28;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // PackageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelTask);
            this.Controls.Add(this.cmbOption);
            this.Controls.Add(this.labelOption);
            this.Name = "PackageForm";
            this.Size = new System.Drawing.Size(587, 205);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label labelOption;
        private System.Windows.Forms.ComboBox cmbOption;
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        private System.Windows.Forms.Panel panelTask;
        private System.Windows.Forms.Timer timer;
    }
}
