/*
 * Tests the Report singleton's file naming, its summary text, file search, XML merge and PDF
 * output, and the ContactForm's field checks. Each test works in a fresh random temp folder. The
 * constructor empties the shared attachment list. Dispose puts back the folders the singleton had,
 * drops the window subscriptions left on the singletons and deletes the folder. Released opens a
 * file exclusively to show that the report code closed it.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Digitizer_Tool;
using DigitizerEngine;
using Xunit;

namespace DigitizerTests
{
    /// <summary>
    /// The report: its names, its content, the merged XML, the zip, and the contact form that
    /// sends it.
    /// </summary>
    [Collection("Digitizer")]
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// The trailing separator lets paths be built by plain concatenation, such as dir + name.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        private readonly Report report = Report.Instance;
        /// <summary>
        /// These are captured at construction so Dispose can restore them after a test points the
        /// report at dir.
        /// </summary>
        private readonly string attachmentDir = Report.Instance.AttachmentDir;
        private readonly string pdfDir = Report.Instance.PdfDir;

        public ReportTests()
        {
            Directory.CreateDirectory(dir);
            report.AttachmentList.Clear();
        }

        public void Dispose()
        {
            report.AttachmentDir = attachmentDir;
            report.PdfDir = pdfDir;
            // Forms opened by the contact test stay subscribed to engine singletons until this
            // clears them.
            ToolTests.ForgetClosedWindows();
            Directory.Delete(dir, true);
        }

        private static MessageContent Block(string title, params string[] lines)
        {
            MessageContent content = new MessageContent();
            content.Title = title;
            content.Line.AddRange(lines);
            return content;
        }

        [Fact]
        public void TheNextPdfAndZipTakeTheHighestIndexPlusOne()
        {
            report.PdfDir = dir;
            // For prefix SN, indexes 1 and 3 count, "x" is not a number and the other prefix is
            // ignored, so the next index is 3 + 1 = 4. For 013-00128 it is 7 + 1 = 8.
            foreach (string name in new string[] { "SN - 1.pdf", "SN - 3.pdf", "SN - x.pdf", "013-00128 - 7.pdf" })
                File.WriteAllText(dir + name, "");

            report.PdfFile = "SN";
            report.ZipAttachment = "SN";

            // PdfFile includes the folder but ZipAttachment is only a name. The zip also gets 4,
            // although no zip file exists in the folder.
            Assert.Equal(dir + "SN - 4.pdf", report.PdfFile);
            Assert.Equal("SN - 4.zip", report.ZipAttachment);

            report.PdfFile = "013-00128";
            Assert.Equal(dir + "013-00128 - 8.pdf", report.PdfFile);
        }

        [Fact]
        public void TheMessageContentTakesEachBlocksLastLine()
        {
            Info info = Info.Instance;
            string fw = info.Fw, feeder = info.Feeder;
            info.Fw = "49.6";
            info.Feeder = "0416";
            try
            {
                Attachment attachment = new Attachment();
                attachment.MessageContent.Add(Block("User Options", "ModelName = X", "User Options: Passed"));
                attachment.MessageContent.Add(Block("Version Information", "Kernel = 12", "Version Information: Passed"));
                report.AttachmentList.Add(attachment);

                report.GenerateMessageContent();

                // The lines are not copied as they stand. The User Options result is relabelled,
                // and the version result is judged against the Fw and Feeder set above, so its
                // block's "Passed" comes out as "Invalid". Each block also adds one summary line.
                Assert.Equal("USER OPTIONS      :Digitizer Info: Passed\r\n" +
                             "VERSION INFORMATION:Version Information: Invalid\r\n", report.MessageContent);
                Assert.Equal(2, report.ContactInfo.Summary.Line.Count);
            }
            finally
            {
                info.Fw = fw;
                info.Feeder = feeder;
            }
        }

        [Fact]
        public void FindFilesSearchesSubfoldersForThePatterns()
        {
            Directory.CreateDirectory(dir + "sub");
            File.WriteAllText(dir + "a.xml", "");
            File.WriteAllText(dir + "b.txt", "");
            File.WriteAllText(dir + "sub/c.xml", "");
            SortedList found = new SortedList();

            // The search goes into sub, skips b.txt and returns false when the folder does not
            // exist.
            Assert.True(Report.FindFiles(dir.TrimEnd('/'), new ArrayList { "*.xml" }, ref found, false));
            Assert.Equal(new string[] { "a.xml", "c.xml" }, found.Keys.Cast<string>().Select(Path.GetFileName).ToArray());
            Assert.False(Report.FindFiles(dir + "none", new ArrayList { "*.xml" }, ref found, false));
        }

        [Fact]
        public void MergeXmlAddsTheOptionalFilesThatExist()
        {
            report.AttachmentDir = dir;
            report.PdfDir = dir;
            // Only Report.xml and SystemInfo.xml exist, so the merge takes the system info and
            // leaves out DigitizerInformation.
            report.GenerateReportXmlFile("SN");
            File.WriteAllText(dir + "SystemInfo.xml", "<WindowSystemInfo><WinVer>Unix 6</WinVer></WindowSystemInfo>");

            report.MergeXml();

            string merged = File.ReadAllText(dir + "MergeReport.xml");
            Assert.Contains("<WinVer>Unix 6</WinVer>", merged);
            Assert.DoesNotContain("DigitizerInformation", merged);
            Released(dir + "Report.xml");
            Released(dir + "SystemInfo.xml");
        }

        [Fact]
        public void GeneratePdfReleasesItsFilesWhetherFopWorksOrNot()
        {
            report.AttachmentDir = dir;
            report.PdfDir = dir;
            // A trailing slash is needed because the report builds its resource paths from this
            // directory.
            Settings.Default.AppDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            report.GenerateReportXmlFile("SN");
            report.MergeXml();
            report.PdfFile = "SN";
            report.GeneratePDF();
            Assert.StartsWith("%PDF", File.ReadAllText(report.PdfFile));
            Released(dir + "Report.fo");
            Released(report.PdfFile);

            string path = Environment.GetEnvironmentVariable("PATH");
            // With PATH holding only the temp folder, the external tool cannot be found.
            // GeneratePDF must then show exactly one dialog and still release the PDF file.
            Environment.SetEnvironmentVariable("PATH", dir); // no fop
            try
            {
                report.PdfFile = "SN";
                Assert.Equal(1, ToolTests.Answering(DialogResult.OK, report.GeneratePDF));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Released(report.PdfFile);
        }

        /// <summary>
        /// Fails unless nothing holds file open.
        /// </summary>
        private static void Released(string file)
        {
            // The open fails while any other handle on the file is still open.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void ContactFormAsksForNextOnlyWithEveryRequiredField()
        {
            using (DigitizerToolForm form = new DigitizerToolForm())
            using (ContactForm contact = new ContactForm(form))
            {
                bool send = false;
                contact.RequestSendEmail += delegate(object sender, EmailEventArgs e) { send = e.Send; };
                string[] fields = { "txtDigitizerSN", "txtContact", "txtPhone", "txtEmail" };
                string[] values = { "335000", "Pat Lee", "555-0100", "pat@clinic.example" };
                // Send must stay false until the fourth field is filled. It turns false again as
                // soon as the email text has no '@'.
                for (int i = 0; i < fields.Length; i++)
                {
                    Assert.False(send);
                    ((TextBox)ToolTests.Field(contact, fields[i])).Text = values[i];
                }
                Assert.True(send);

                ((TextBox)ToolTests.Field(contact, "txtEmail")).Text = "pat.clinic.example";
                Assert.False(send);
            }
        }
    }
}
