namespace Digitizer_Tool
{
	partial class StatusCtrl {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusCtrl));
            this.passLable = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.failLable = new System.Windows.Forms.Label();
            this.status = new System.Windows.Forms.Label();
            this.waitCircle = new Digitizer_Tool.LoadingCircle();
            this.SuspendLayout();
            // 
            // passLable
            // 
            this.passLable.AutoSize = true;
            this.passLable.Dock = System.Windows.Forms.DockStyle.Right;
            this.passLable.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.passLable.ForeColor = System.Drawing.Color.Transparent;
            this.passLable.Image = ((System.Drawing.Image)(resources.GetObject("passLable.Image")));
            this.passLable.Location = new System.Drawing.Point(42, 0);
            this.passLable.Name = "passLable";
            this.passLable.Size = new System.Drawing.Size(34, 29);
            this.passLable.TabIndex = 16;
            this.passLable.Text = "   ";
            this.passLable.Visible = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "pass.bmp");
            this.imageList.Images.SetKeyName(1, "fail.bmp");
            this.imageList.Images.SetKeyName(2, "info.bmp");
            this.imageList.Images.SetKeyName(3, "email.bmp");
            // 
            // failLable
            // 
            this.failLable.AutoSize = true;
            this.failLable.Dock = System.Windows.Forms.DockStyle.Right;
            this.failLable.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.failLable.ForeColor = System.Drawing.Color.Red;
            this.failLable.Image = ((System.Drawing.Image)(resources.GetObject("failLable.Image")));
            this.failLable.Location = new System.Drawing.Point(76, 0);
            this.failLable.Name = "failLable";
            this.failLable.Size = new System.Drawing.Size(34, 29);
            this.failLable.TabIndex = 15;
            this.failLable.Text = "   ";
            this.failLable.Visible = false;
            // 
            // status
            // 
            this.status.Dock = System.Windows.Forms.DockStyle.Right;
            this.status.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.status.ForeColor = System.Drawing.Color.DarkBlue;
            this.status.Location = new System.Drawing.Point(110, 0);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(65, 22);
            this.status.TabIndex = 14;
            this.status.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // waitCircle
            // 
            this.waitCircle.Active = false;
            this.waitCircle.Color = System.Drawing.Color.DarkGray;
            this.waitCircle.Dock = System.Windows.Forms.DockStyle.Right;
            this.waitCircle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.waitCircle.InnerCircleRadius = 8;
            this.waitCircle.Location = new System.Drawing.Point(12, 0);
            this.waitCircle.Name = "waitCircle";
            this.waitCircle.NumberSpoke = 24;
            this.waitCircle.OuterCircleRadius = 9;
            this.waitCircle.RotationSpeed = 100;
            this.waitCircle.Size = new System.Drawing.Size(30, 22);
            this.waitCircle.SpokeThickness = 4;
            this.waitCircle.StylePreset = Digitizer_Tool.LoadingCircle.StylePresets.IE7;
            this.waitCircle.TabIndex = 17;
            this.waitCircle.Visible = false;
            // 
            // StatusCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.waitCircle);
            this.Controls.Add(this.passLable);
            this.Controls.Add(this.failLable);
            this.Controls.Add(this.status);
            this.Name = "StatusCtrl";
            this.Size = new System.Drawing.Size(175, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion

		private System.Windows.Forms.Label passLable;
		private System.Windows.Forms.Label failLable;
		private System.Windows.Forms.Label status;
        private LoadingCircle waitCircle;
        private System.Windows.Forms.ImageList imageList;
	}
}
