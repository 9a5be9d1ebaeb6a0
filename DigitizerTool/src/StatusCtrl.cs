/*
 * A small status indicator that shows a text, a pass/fail icon or a spinning wait circle,
 * controlled by write-only properties that the host sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Digitizer_Tool
{
	public partial class StatusCtrl : UserControl {
		public Color Color {
			set {
				BackColor = status.BackColor = value;
			}
		}

		public String Status {            
			set  {
				status.Text = value;
				
				// Only these four exact words change the colour: valid and matched become green,
				// invalid and unmatched crimson; any other text keeps the previous colour.
				if ((value == "valid") || (value == "invalid") ||
					(value == "matched") || (value == "unmatched"))
				{
					status.ForeColor = ((value == "valid") || (value == "matched")) ? Color.DarkGreen : Color.Crimson;
				}
			}
		}

		public Font StatusFont {
			set {
				status.Font = value;
			}
		}

		public Boolean ShowStatus {
			set {
				status.Visible = value;
			}
		}

        public Boolean ActiveWaitCircle
        {
            // True hides the text and starts the circle; false stops the circle but leaves the
            // text hidden until ShowStatus is set.
            set {
                if (value) {
                    status.Hide();                    
                    waitCircle.Show();
                    waitCircle.Color = Color.MediumTurquoise;
                    waitCircle.Active = true;
                }
                else
                {
                    waitCircle.Hide();
                    waitCircle.Active = false;
                }
                
            }            
        }

        public Boolean PfLable
        {
            set
            {
                // Exactly one of the pass and fail icons is visible after each assignment.
                passLable.Visible = value;
                failLable.Visible = !value;
            }            
        }
        
		public StatusCtrl() {
			InitializeComponent();
		}
	}
}
