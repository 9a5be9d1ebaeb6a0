namespace Digitizer_Tool {
    partial class DigitizerConnectionTroubleShoot {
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
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitizerConnectionTroubleShoot));
            this.step1 = new System.Windows.Forms.CheckBox();
            this.step2 = new System.Windows.Forms.CheckBox();
            this.step3 = new System.Windows.Forms.CheckBox();
            this.step4 = new System.Windows.Forms.CheckBox();
            this.labelStep4 = new System.Windows.Forms.Label();
            this.checkYes = new System.Windows.Forms.CheckBox();
            this.checkrNo = new System.Windows.Forms.CheckBox();
            this.actionYes = new System.Windows.Forms.Label();
            this.actionNo = new System.Windows.Forms.Label();
            this.butHelpConnection = new System.Windows.Forms.Button();
            this.butHelpSti = new System.Windows.Forms.Button();
            this.step0 = new System.Windows.Forms.CheckBox();
            this.repower = new System.Windows.Forms.Label();
            this.waitCircle = new Digitizer_Tool.LoadingCircle();
            this.email1 = new System.Windows.Forms.Label();
            this.label = new System.Windows.Forms.Label();
            this.email2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // step1
            // 
            resources.ApplyResources(this.step1, "step1");
            this.step1.ForeColor = System.Drawing.Color.DarkBlue;
            this.step1.Name = "step1";
            this.step1.UseVisualStyleBackColor = true;
            this.step1.Click += new System.EventHandler(this.step1_Click);
            // 
            // step2
            // 
            resources.ApplyResources(this.step2, "step2");
            this.step2.ForeColor = System.Drawing.Color.DarkBlue;
            this.step2.Name = "step2";
            this.step2.UseVisualStyleBackColor = true;
            this.step2.Click += new System.EventHandler(this.step2_Click);
            // 
            // step3
            // 
            resources.ApplyResources(this.step3, "step3");
            this.step3.ForeColor = System.Drawing.Color.DarkBlue;
            this.step3.Name = "step3";
            this.step3.UseVisualStyleBackColor = true;
            this.step3.Click += new System.EventHandler(this.step3_Click);
            // 
            // step4
            // 
            resources.ApplyResources(this.step4, "step4");
            this.step4.ForeColor = System.Drawing.Color.DarkBlue;
            this.step4.Name = "step4";
            this.step4.UseVisualStyleBackColor = true;
            this.step4.Click += new System.EventHandler(this.step4_Click);
            // 
            // labelStep4
            // 
            resources.ApplyResources(this.labelStep4, "labelStep4");
            this.labelStep4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelStep4.ForeColor = System.Drawing.Color.DarkBlue;
            this.labelStep4.Name = "labelStep4";
            // 
            // checkYes
            // 
            resources.ApplyResources(this.checkYes, "checkYes");
            this.checkYes.ForeColor = System.Drawing.Color.DarkBlue;
            this.checkYes.Name = "checkYes";
            this.checkYes.UseVisualStyleBackColor = true;
            this.checkYes.CheckedChanged += new System.EventHandler(this.checkYes_CheckedChanged);
            // 
            // checkrNo
            // 
            resources.ApplyResources(this.checkrNo, "checkrNo");
            this.checkrNo.ForeColor = System.Drawing.Color.DarkBlue;
            this.checkrNo.Name = "checkrNo";
            this.checkrNo.UseVisualStyleBackColor = true;
            this.checkrNo.CheckedChanged += new System.EventHandler(this.checkrNo_CheckedChanged);
            // 
            // actionYes
            // 
            resources.ApplyResources(this.actionYes, "actionYes");
            this.actionYes.ForeColor = System.Drawing.Color.DarkBlue;
            this.actionYes.Name = "actionYes";
            // 
            // actionNo
            // 
            resources.ApplyResources(this.actionNo, "actionNo");
            this.actionNo.BackColor = System.Drawing.Color.White;
            this.actionNo.ForeColor = System.Drawing.Color.DarkBlue;
            this.actionNo.Name = "actionNo";
            // 
            // butHelpConnection
            // 
            resources.ApplyResources(this.butHelpConnection, "butHelpConnection");
            this.butHelpConnection.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.butHelpConnection.Name = "butHelpConnection";
            this.butHelpConnection.UseVisualStyleBackColor = true;
            this.butHelpConnection.Click += new System.EventHandler(this.butHelpConnection_Click);
            // 
            // butHelpSti
            // 
            resources.ApplyResources(this.butHelpSti, "butHelpSti");
            this.butHelpSti.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.butHelpSti.Name = "butHelpSti";
            this.butHelpSti.UseVisualStyleBackColor = true;
            this.butHelpSti.Click += new System.EventHandler(this.butHelpSti_Click);
            // 
            // step0
            // 
            resources.ApplyResources(this.step0, "step0");
            this.step0.ForeColor = System.Drawing.Color.DarkBlue;
            this.step0.Name = "step0";
            this.step0.UseVisualStyleBackColor = true;
            this.step0.Click += new System.EventHandler(this.step0_Click);
            // 
            // repower
            // 
            resources.ApplyResources(this.repower, "repower");
            this.repower.ForeColor = System.Drawing.Color.DarkBlue;
            this.repower.Name = "repower";
            // 
            // email1
            // 
            resources.ApplyResources(this.email1, "email1");
            this.email1.ForeColor = System.Drawing.Color.DarkBlue;
            this.email1.Name = "email1";
            // 
            // label
            // 
            this.label.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label, "label");
            this.label.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label.Name = "label";
            // 
            // email2
            // 
            resources.ApplyResources(this.email2, "email2");
            this.email2.ForeColor = System.Drawing.Color.DarkBlue;
            this.email2.Name = "email2";
            // 
            // waitCircle
            // 
            this.waitCircle.Active = false;
            this.waitCircle.Color = System.Drawing.Color.Turquoise;
            this.waitCircle.ForeColor = System.Drawing.Color.DarkBlue;
            this.waitCircle.InnerCircleRadius = 8;
            resources.ApplyResources(this.waitCircle, "waitCircle");
            this.waitCircle.Name = "waitCircle";
            this.waitCircle.NumberSpoke = 24;
            this.waitCircle.OuterCircleRadius = 9;
            this.waitCircle.RotationSpeed = 100;
            this.waitCircle.SpokeThickness = 4;
            this.waitCircle.StylePreset = Digitizer_Tool.LoadingCircle.StylePresets.IE7;
            // 
            // DigitizerConnectionTroubleShoot
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.email2);
            this.Controls.Add(this.label);
            this.Controls.Add(this.email1);
            this.Controls.Add(this.waitCircle);
            this.Controls.Add(this.repower);
            this.Controls.Add(this.step0);
            this.Controls.Add(this.butHelpSti);
            this.Controls.Add(this.butHelpConnection);
            this.Controls.Add(this.actionNo);
            this.Controls.Add(this.actionYes);
            this.Controls.Add(this.checkrNo);
            this.Controls.Add(this.checkYes);
            this.Controls.Add(this.labelStep4);
            this.Controls.Add(this.step4);
            this.Controls.Add(this.step3);
            this.Controls.Add(this.step2);
            this.Controls.Add(this.step1);
            this.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.Name = "DigitizerConnectionTroubleShoot";
            this.FontChanged += new System.EventHandler(this.DigitizerConnectionTroubleShoot_FontChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox step1;
        private System.Windows.Forms.CheckBox step2;
        private System.Windows.Forms.CheckBox step3;
        private System.Windows.Forms.CheckBox step4;
        private System.Windows.Forms.Label labelStep4;
        private System.Windows.Forms.CheckBox checkYes;
        private System.Windows.Forms.CheckBox checkrNo;
        private System.Windows.Forms.Label actionYes;
        private System.Windows.Forms.Label actionNo;
        private System.Windows.Forms.Button butHelpConnection;
        private System.Windows.Forms.Button butHelpSti;
        private System.Windows.Forms.CheckBox step0;
        private System.Windows.Forms.Label repower;
        private LoadingCircle waitCircle;
        private System.Windows.Forms.Label email1;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.Label email2;
    }
}
