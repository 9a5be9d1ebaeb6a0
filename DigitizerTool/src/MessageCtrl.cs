/*
 * A WinForms user control that shows one line of text beside a status icon: pass, fail or info,
 * all stacked at almost the same spot on the left edge. Pass picks the pass or fail icon and
 * raises it; Info shows the info icon on top. The two-argument constructor only stores the flag,
 * and the Load handler applies it to the icons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    public class MessageCtrl : UserControl
    {
        /// <summary>
        /// Which of the pass and fail icons is chosen; true means pass.
        /// </summary>
        private bool pfLable = true;
        private bool useTimer = false;

        private IContainer components;
        private Label message;
        private Label passLable;
        private Label failLable;
        private Label infoLabel;
        private ImageList imageList;

        [Category("Misc"), Description("Default message")]
        public string Message
        {
            get { return message.Text; }
            set { message.Text = value; }
        }

        [Category("Misc"), Description("Change message font")]
        public Font MessageFont
        {
            get { return message.Font; }
            set { message.Font = value; }
        }

        [Category("Misc"), Description("Default message pass/fail")]
        public bool Pass
        {
            get { return pfLable; }
            set
            {
                pfLable = value;
                passLable.Visible = pfLable;
                failLable.Visible = !pfLable;
                // The icons overlap, so the chosen one is raised above the other two.
                if (pfLable)
                {
                    passLable.BringToFront();
                }
                else
                {
                    failLable.BringToFront();
                }
            }
        }

        [Category("Misc"), Description("Use Timer")]
        public bool UseTimer
        {
            get { return useTimer; }
            set
            {
                useTimer = value;
            }    
        }

        public bool Info
        {
            get { return infoLabel.Visible; }
            set
            {
               infoLabel.Visible = value;
               // Hiding the info icon does not raise another icon; whatever lies beneath shows.
               if (value)
               {
                   infoLabel.BringToFront();
               }
            }
        }

        public MessageCtrl()
        {
            InitializeComponent();
        }

        public MessageCtrl(string msg, bool pf)
        {
            InitializeComponent();
            // Only the field is set here; the icons stay hidden until the Load handler applies it.
            pfLable = pf;
            message.Text = msg;
        }

        /// <summary>
        /// Shows one of the pass and fail icons without changing their stacking order.
        /// </summary>
        private void MessageCtrl_Load(object sender, EventArgs e)
        {
            passLable.Visible = pfLable;
            failLable.Visible = !pfLable;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the ImageList, so disposing it frees the images too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageCtrl));
            this.message = new Label();
            this.passLable = new Label();
            this.imageList = new ImageList(this.components);
            this.failLable = new Label();
            this.infoLabel = new Label();
            this.SuspendLayout();
            // 
            // message
            // 
            this.message.AutoSize = true;
            this.message.BackColor = Color.White;
            this.message.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.message.Location = new Point(33, 7);
            this.message.Name = "message";
            this.message.Size = new Size(65, 17);
            this.message.TabIndex = 8;
            this.message.Text = "message";
            // 
            // passLable
            // 
            this.passLable.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.passLable.ForeColor = Color.SeaGreen;
            this.passLable.Image = ((Image)(resources.GetObject("passLable.Image")));
            this.passLable.Location = new Point(3, 0);
            this.passLable.Name = "passLable";
            this.passLable.Size = new Size(29, 35);
            this.passLable.TabIndex = 7;
            this.passLable.TextAlign = ContentAlignment.MiddleCenter;
            this.passLable.Visible = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Check3.png");
            this.imageList.Images.SetKeyName(1, "X.png");
            this.imageList.Images.SetKeyName(2, "Button Info.png");
            this.imageList.Images.SetKeyName(3, "email.bmp");
            // 
            // failLable
            // 
            this.failLable.Font = new Font("Marlett", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(2)));
            this.failLable.ForeColor = Color.Red;
            this.failLable.Image = ((Image)(resources.GetObject("failLable.Image")));
            this.failLable.Location = new Point(2, 0);
            this.failLable.Name = "failLable";
            this.failLable.Size = new Size(29, 35);
            this.failLable.TabIndex = 9;
            this.failLable.TextAlign = ContentAlignment.MiddleCenter;
            this.failLable.Visible = false;
            // 
            // infoLabel
            // 
            this.infoLabel.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.infoLabel.ForeColor = SystemColors.ActiveCaptionText;
            this.infoLabel.Image = ((Image)(resources.GetObject("infoLabel.Image")));
            this.infoLabel.Location = new Point(2, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new Size(30, 32);
            this.infoLabel.TabIndex = 11;
            this.infoLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.infoLabel.Visible = false;
            // 
            // MessageCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.message);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.failLable);
            this.Controls.Add(this.passLable);
            this.Name = "MessageCtrl";
            this.Size = new Size(558, 29);
            this.Load += new EventHandler(this.MessageCtrl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
