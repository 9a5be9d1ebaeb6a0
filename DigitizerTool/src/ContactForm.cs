using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// Contact details for the report. NEXT on the main form is shown through RequestSendEmail
    /// once the required fields (serial number, contact, phone, e-mail) are valid. It also sends
    /// the finished report by e-mail or opens it, for the main form's SendReport and OpenReport.
    /// </summary>
    public class ContactForm : UserControl
    {
        /// <summary>
        /// Raised after every validation or text change of a required field. Send is true only when
        /// all four required fields are valid.
        /// </summary>
        public delegate void RequestSendEmailHandler(object sender, EmailEventArgs e);
        public event RequestSendEmailHandler RequestSendEmail;

        #region Simple MAPI
        /// <summary>
        /// MAPI_LOGON_UI | MAPI_DIALOG lets MAPI prompt for logon and show the compose window, so
        /// the user sees the message before it goes out.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;

        /// <summary>
        /// The field order and types must match the native MAPI message layout. Ansi marshalling
        /// turns each string into a char pointer, as the ANSI MAPISendMail expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        /// <summary>
        /// Passed by pointer inside MapiMessage, so it is copied to unmanaged memory in SendReport.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        /// <summary>
        /// Also reached only through a pointer in MapiMessage.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string pathName;
            public string fileName;
            public IntPtr fileType;
        }

        [DllImport("MAPI32.DLL", EntryPoint = "MAPISendMail", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);
        #endregion

        private ErrorProvider errorProvider;
        private TextBox txtDigitizerModel;
        private TextBox txtDigitizerSN;
        private TextBox txtContact;
        private TextBox txtCompary;
        private TextBox txtPhone;
        private TextBox txtAddress;
        private TextBox txtEmail;
        private TextBox txtEmailBody;

        /// <summary>
        /// The handlers are attached once per instance. The main form creates a single ContactForm,
        /// so each report event reaches it once.
        /// </summary>
        public ContactForm(DigitizerToolForm mainForm)
        {
            InitializeComponent();

            mainForm.SendReport += new DigitizerToolForm.RequestExecuteHandler(SendReport);
            mainForm.OpenReport += new DigitizerToolForm.RequestExecuteHandler(OpenReport);
        }

        public string DigitizerModel
        {
            set { txtDigitizerModel.Text = value; }
        }

        /// <summary>
        /// The trimmed value is used in the subject and is passed to the report and attachment
        /// steps.
        /// </summary>
        public string DigitizerSN
        {
            get { return txtDigitizerSN.Text.Trim(); }
        }

        private void InitializeComponent()
        {
            errorProvider = new ErrorProvider();
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            SuspendLayout();
            BackColor = Color.Ivory;
            Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Name = "ContactForm";
            Size = new Size(590, 430);

            Label title = new Label();
            title.AutoSize = true;
            title.Font = new Font("Verdana", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            title.ForeColor = Color.DarkBlue;
            title.Location = new Point(12, 10);
            title.Text = "CONTACT FORM";
            Controls.Add(title);

            txtDigitizerModel = AddField("Digitizer Model:", 40, false);
            txtDigitizerModel.ReadOnly = true;
            txtDigitizerModel.TabStop = false;
            txtDigitizerSN = AddField("Digitizer SN: *", 68, true);
            txtContact = AddField("Contact: *", 96, true);
            txtCompary = AddField("Company:", 124, false);
            txtPhone = AddField("Phone: *", 152, true);
            txtAddress = AddField("Address:", 180, false);
            txtAddress.Multiline = true;
            txtAddress.Height = 40;
            txtEmail = AddField("Email: *", 226, true);
            txtEmailBody = AddField("Message:", 254, false);
            txtEmailBody.Multiline = true;
            txtEmailBody.ScrollBars = ScrollBars.Vertical;
            txtEmailBody.Height = 140;

            Label note = new Label();
            note.AutoSize = true;
            note.ForeColor = Color.DarkBlue;
            note.Location = new Point(12, 402);
            note.Text = "* Required fields";
            Controls.Add(note);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The label sits 3 pixels lower to line up with the box text. TabIndex is read after the
        /// label is added, so the tab order follows creation order. Example: the first field is
        /// preceded by the title and its own label, giving TabIndex 2, and the next field gets 4.
        /// </summary>
        private TextBox AddField(string text, int top, bool required)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.ForeColor = Color.DarkBlue;
            label.Location = new Point(12, top + 3);
            label.Text = text;
            Controls.Add(label);

            TextBox box = new TextBox();
            box.Location = new Point(140, top);
            box.Width = 410;
            box.TabIndex = Controls.Count;
            // Only required fields get the handlers, so optional fields never show an error or
            // affect Send.
            if (required)
            {
                box.Validating += new System.ComponentModel.CancelEventHandler(RequiredField_Validating);
                box.TextChanged += new EventHandler(RequiredField_TextChanged);
            }
            Controls.Add(box);
            return box;
        }

        //
        // Required fields must not be empty; the e-mail address must hold an '@'.
        //
        private bool IsValid(TextBox box)
        {
            string text = box.Text.Trim();
            // Any trimmed text that contains an '@' counts as an address.
            if (box == txtEmail)
                return text.IndexOf('@') != -1;
            return text.Length != 0;
        }

        private void RequiredField_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TextBox box = (TextBox)sender;
            // Setting an empty string removes the error icon.
            if (IsValid(box))
                errorProvider.SetError(box, "");
            else if (box == txtEmail)
                errorProvider.SetError(box, "Enter an e-mail address.");
            else
                errorProvider.SetError(box, "This field is required.");

            // This is raised even when the field is invalid, so the main form can hide NEXT again.
            OnRequestSendEmail();
        }

        /// <summary>
        /// A text change only clears an error and never sets one. A new error appears only when
        /// focus leaves the box.
        /// </summary>
        private void RequiredField_TextChanged(object sender, EventArgs e)
        {
            TextBox box = (TextBox)sender;
            if (IsValid(box))
                errorProvider.SetError(box, "");

            OnRequestSendEmail();
        }

        private void OnRequestSendEmail()
        {
            EmailEventArgs args = new EmailEventArgs();
            args.Send = IsValid(txtDigitizerSN) && IsValid(txtContact) && IsValid(txtPhone) && IsValid(txtEmail);

            RequestSendEmailHandler handler = RequestSendEmail;
            if (handler != null) handler(this, args);
        }

        //
        // Store the form's fields for the report and its e-mail
        //
        public void SaveEmailContent()
        {
            // This writes into the shared Report instance. It must run before the report is
            // generated, because SendReport reads SendTo and Subject from there.
            Report report = Report.Instance;
            ContactInfo contactInfo = report.ContactInfo;

            contactInfo.DigitizerSN = DigitizerSN;
            contactInfo.Contact = txtContact.Text.Trim();
            contactInfo.Compary = txtCompary.Text.Trim();
            contactInfo.Phone = txtPhone.Text.Trim();
            contactInfo.Address = txtAddress.Text.Trim();
            contactInfo.Email = txtEmail.Text.Trim();
            // The body is not trimmed, so the user's line breaks and spacing are kept.
            contactInfo.EmailBody = txtEmailBody.Text;

            report.SendTo = "service@support.example";
            report.Subject = "Film Digitizer Report - " + DigitizerSN;
        }

        //
        // E-mail the report through MAPI with the zip file attached
        //
        private void SendReport(object sender, EventArgs e)
        {
            Report report = Report.Instance;

            MapiRecipDesc recip = new MapiRecipDesc();
            recip.recipClass = MAPI_TO;
            recip.name = report.SendTo;
            recip.address = report.SendTo;

            MapiFileDesc file = new MapiFileDesc();
            // A position of -1 tells MAPI not to place the attachment inside the note text.
            file.position = -1;
            // The path is resolved against the current directory in case ZipAttachment is
            // relative.
            file.pathName = Path.GetFullPath(report.ZipAttachment);

            MapiMessage message = new MapiMessage();
            message.subject = report.Subject;
            message.noteText = report.MessageContent;
            message.recipCount = 1;
            // The message holds recipients and files as pointers, so each descriptor is copied
            // into its own HGlobal block. The finally block frees the blocks on every path.
            message.recips = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
            Marshal.StructureToPtr(recip, message.recips, false);
            message.fileCount = 1;
            message.files = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiFileDesc)));
            Marshal.StructureToPtr(file, message.files, false);

            try
            {
                // The call blocks while the MAPI dialog is open. Any non-zero result tells the
                // user where to send the zip by hand.
                int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, MAPI_LOGON_UI | MAPI_DIALOG, 0);
                if (error != 0)
                    MessageBox.Show("The report could not be sent by e-mail (MAPI error " + error + ").\r\nPlease send " + report.ZipAttachment + " to " + report.SendTo + ".", "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Send report - " + ex.Message, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // DestroyStructure frees the ANSI strings that StructureToPtr allocated inside
                // each block. It must run before FreeHGlobal releases the block itself.
                Marshal.DestroyStructure(message.recips, typeof(MapiRecipDesc));
                Marshal.FreeHGlobal(message.recips);
                Marshal.DestroyStructure(message.files, typeof(MapiFileDesc));
                Marshal.FreeHGlobal(message.files);
            }
        }

        //
        // Open the PDF report with the program the system has for it
        //
        private void OpenReport(object sender, EventArgs e)
        {
            try
            {
                // Failures are shown in a message box and are not rethrown to the main form.
                Process pdf = new Process();
                pdf.StartInfo.FileName = Report.Instance.PdfFile;
                Report.ShellOpen(pdf);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to open " + Report.Instance.PdfFile + " - " + ex.Message, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
