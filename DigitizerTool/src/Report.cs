using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using DigitizerEngine;
using System.Xml.Serialization;
using java.io;
using org.xml.sax;
using org.apache.fop.apps;
using System.Xml.Xsl;
using System.Data;
using System.Xml;
using System.Xml.XPath;

namespace Digitizer_Tool
{
    //
    //  Generate PDF file from XML and XSLT files
    //
    [Serializable()]
    public sealed class Report
    {
        //
        //  Create a reference to the singleton instance
        //
        static readonly Report instance = new Report(); 

        private string zipAttachment;
        private string pdfFile;
        private string attachmentDir; // Attachment files directory
        private string pdfDir;        // PDF files directory
        /// <summary>
        /// Found again each time PdfFile is set. ZipAttachment reads it, so PdfFile must be set
        /// first or the zip name will not match the PDF name.
        /// </summary>
        private Int16 nextIndex;      // Set PDF file's name by DigitizerSN-#.pdf where # is the next number associated with a specific DigitizerSN

        private string sendTo;
        private string subject;

        private DigitizerEngine.WindowSystemInfo windowSystemInfo;
        private MainFormMessage mainFormMessage = new MainFormMessage();

        private List<Attachment> attachment = new List<Attachment>();
        private ContactInfo contactInfo = new ContactInfo();

        private string messageContent;

        private bool  reportDigitizerInfo;

        private Report()
        {
        }

        public static Report Instance
        {
            get
            {
                return instance;
            }
        }

        public string AttachmentDir
        {
            get
            {
                return attachmentDir;
            }
            set
            {
                attachmentDir = value;
            }
        }
        public string PdfDir
        {
            get
            {
                return pdfDir;
            }
            set
            {
                pdfDir = value;
            }
        }

        public string ZipAttachment
        {
            get
            {
                return zipAttachment;
            }
            set
            {
                // Only the serial number is given here; the stored name becomes "SN - N.zip" using
                // the current nextIndex.
                zipAttachment = string.Format("{0} - {1}.zip", value, nextIndex);
            }
        }

        public string PdfFile
        {
            get
            {
                return pdfFile;
            }
            set
            {
                // Setting this property scans PdfDir, which must already exist and end with a
                // separator, since pdfFile is built by adding the name straight onto it.
                nextIndex = 0; // Default value for number of existing files

                // Check the latest number of files associated with a specific Digitizer Serial Number
                string pdfFileName = value + "*.pdf";

                DirectoryInfo directory = new DirectoryInfo(PdfDir);
                foreach (FileInfo file in directory.GetFiles(pdfFileName))
                {
                    // 013-00128 - 2.pdf
                    string[] split = file.Name.Substring(value.Length).Split(new Char [] {'-', '.'}, StringSplitOptions.RemoveEmptyEntries);

                    // Splits what follows the serial number on '-' and '.'. For "013-00128 - 2.pdf"
                    // or "SN - 2.pdf" this gives {" "," 2 ","pdf"}, and split[1] parses to 2.
                    if (split.Length <= 3)
                    {
                        Int16 count;
                        // TryParse allows the surrounding spaces. Names that do not parse are
                        // ignored and do not move nextIndex.
                        if (Int16.TryParse(split[1], out count))
                            nextIndex = Math.Max(nextIndex, count);
                    }
                }

                // With no matching files the first name is "SN - 1.pdf"; otherwise it uses the
                // highest number found plus one.
                ++nextIndex;

                pdfFile = pdfDir + string.Format("{0} - {1}.pdf", value, nextIndex);  // Generate "Digitizer - N.pdf"
            }
        }

        public string MessageContent { get { return messageContent; } }
        
        [XmlElement(ElementName = "MainFormMessage")]
        public MainFormMessage MainFormMessage { get { return mainFormMessage; } set { mainFormMessage = value; } }

        [XmlAttribute]
        public string SendTo { get { return sendTo; } set { sendTo = value; } }
        [XmlAttribute]
        public string Subject { get { return subject; } set { subject = value; } }

        [XmlElement(ElementName = "ContactInfo")]
        public ContactInfo ContactInfo { get { return contactInfo; } set { contactInfo = value; } }
        [XmlElement(ElementName = "WindowSystemInfo")]
        public DigitizerEngine.WindowSystemInfo WindowSystemInfo { get { return windowSystemInfo; } set { windowSystemInfo = value; } }

        [XmlElement(ElementName = "ReportDigitizerInfo")]
        public bool ReportDigitizerInfo { get { return reportDigitizerInfo; } set { reportDigitizerInfo = value; } }

        [XmlElement(ElementName = "AttachmentList")]
        public List<Attachment> AttachmentList { get { return attachment; } set { attachment = value; } }

        //
        // Generate a object that contains Main's information for a report
        //
        public void GetMainFormMessage(bool status, string mainTask,
                                        string mainMessage, ListBox subMessageList)
        {
            // Add properties that are bound to the form.
            mainFormMessage.Status = status ? "Completed" : "Incompleted";
            mainFormMessage.MainTask = mainTask;
            mainFormMessage.MainMessage = mainMessage;

            foreach (string msg in subMessageList.Items)
                mainFormMessage.SubMessageList.Add(msg);
        }

        //
        // Generate messages for the email body
        //
        public void GenerateMessageContent()
        {
            StringBuilder msgBuilder = new StringBuilder();
            MessageContent msgSummary = new MessageContent();

            foreach (Attachment attachment in attachment)
            {
                foreach (MessageContent msgContent in attachment.MessageContent)
                {
                    Info info = Info.Instance;

                    // Only the last line of each block is looked at or changed. A block with no
                    // lines throws here.
                    if (msgContent.Line[msgContent.Line.Count - 1].IndexOf("User Options") != -1)
                        msgContent.Line[msgContent.Line.Count - 1] = msgContent.Line[msgContent.Line.Count - 1].Replace("User Options", "Digitizer Info");
                    if (msgContent.Line[msgContent.Line.Count - 1].IndexOf("Version Information") != -1 && Convert.ToDouble(info.Fw) == 49.6 && Convert.ToInt16(info.Feeder) != 415)
                        msgContent.Line[msgContent.Line.Count - 1] = msgContent.Line[msgContent.Line.Count - 1].Replace("Passed", "Invalid");

                    // The title is padded to 18 characters so the colons line up in the email
                    // body.
                    string msg = string.Format("{0, -18}:{1}\r\n", msgContent.Title.ToUpper(), msgContent.Line[msgContent.Line.Count - 1]);

                    msgBuilder.Append(msg);
                    msgSummary.Line.Add(msg);
                }
            }

            messageContent = msgBuilder.ToString();

            contactInfo.Summary = msgSummary; // set the message for XML reporting
        }

        //
        // Merge two XML files (Report.xml and SystemInfo.xml) as one
        //
        public void MergeXml()
        {
            DataSet ds = null;

            try
            {
                XmlTextReader reader = new XmlTextReader(attachmentDir + "Report.xml");
                // A null resolver stops the reader from fetching external entities or DTDs.
                reader.XmlResolver = null;
                ds = new DataSet();

                // Report.xml is required; if it is missing, the catch below shows a message and
                // MergeReport.xml is not written.
                ds.ReadXml(reader);
                reader.Close();

                try
                {
                    XmlTextReader readSysInfo = new XmlTextReader(attachmentDir + "SystemInfo.xml");
                    readSysInfo.XmlResolver = null;
                    DataSet dsSysInfo = new DataSet();

                    dsSysInfo.ReadXml(readSysInfo);
                    readSysInfo.Close();

                    ds.Merge(dsSysInfo);
                }
                catch (Exception)  // Merging SystemInfo.xml is optional
                {
                }

                try
                {
                    XmlTextReader readUsbTree = new XmlTextReader(Settings.Default.AppDirectory + "usbTree.xml");
                    readUsbTree.XmlResolver = null;
                    DataSet dsUsbTree = new DataSet();

                    dsUsbTree.ReadXml(readUsbTree);
                    readUsbTree.Close();

                    ds.Merge(dsUsbTree);
                }
                catch (Exception)  // Merging usbTree.xml is optional
                {
                }

                try
                {
                    XmlTextReader readDigInfo = new XmlTextReader(attachmentDir + "DigitizerInformation.xml");
                    readDigInfo.XmlResolver = null;
                    DataSet dsDigInfo = new DataSet();

                    dsDigInfo.ReadXml(readDigInfo);
                    readDigInfo.Close();

                    ds.Merge(dsDigInfo);
                }
                catch (Exception)  // Merging instrument information of a digitzier is optional
                {
                }

                // GeneratePDF reads this file, so MergeXml must run before it.
                ds.WriteXml(attachmentDir + "MergeReport.xml");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        //
        // Apply XSLT with XML file to generate a PDF file as the report's format
        // PDF - Portable Document Format
        // FOP - stands for Format Objects Processor. It is a print formatter driven
        //       by XSL Formatting Objects (XSL-FO) and an output independent formatter.
        //       It is a Java application that reads a formatting object (FO) tree and
        //       renders the resulting pages to a specified output. Output formats
        //       currently supported include PDF, PS, PCL, AWT, PNG, and TIFF.
        public void GeneratePDF()
        {
            XslCompiledTransform myXslTrans = new XslCompiledTransform();

            try
            {
                myXslTrans.Load(Settings.Default.AppDirectory + "ReportFo.xsl");
            }
            catch (Exception E)
            {
                if (E.InnerException != null)
                    MessageBox.Show(E.InnerException.Message);
                else
                    MessageBox.Show(E.Message);

                return;
            }

            try
            {
                // If this step fails, Report.fo is not made, and the PDF step never runs because
                // of the return.
                myXslTrans.Transform(attachmentDir + "MergeReport.xml", attachmentDir + "Report.fo");
            }
            catch (Exception E2)
            {
                if (E2.InnerException != null)
                    MessageBox.Show(E2.InnerException.Message);
                else
                    MessageBox.Show(E2.Message);

                return;
            }

            FileInputStream foFile = null;
            FileOutputStream outFile = null;
            try
            {
                foFile = new FileInputStream(attachmentDir + "Report.fo");
                InputSource foFileSrc = new InputSource(foFile);

                outFile = new FileOutputStream(pdfFile);

                Driver driver = new Driver(foFileSrc, outFile);
                driver.setRenderer(Driver.RENDER_PDF);
                driver.run();

                outFile.flush();
            }
            catch (Exception eTrans)
            {
                if (eTrans.InnerException != null)
                    MessageBox.Show(eTrans.InnerException.Message);
                else
                    MessageBox.Show(eTrans.Message);
            }
            finally
            {
                if (outFile != null) outFile.close();
                if (foFile != null) foFile.close();
            }
        }

        //
        // Zip email attachment files
        //
        public void GenerateAttachment(string digitizerSN)
        {
            try         // Delete Report.xml and MergeReport.xml files
            {
                // File.Delete does not throw when the file is missing. These files are removed so
                // they do not go into the zip with the other XML files.
                File.Delete(AttachmentDir + "Report.xml");
                File.Delete(AttachmentDir + "MergeReport.xml");
            }
            catch (IOException ioe)
            {
                System.Console.WriteLine(ioe.Message);
            }

            ArrayList regexps = new ArrayList();
            regexps.Add("*.xml"); // Only add XML format files for E-Mail attachment at the momnet

            SortedList fileList = new SortedList();
            FindFiles(AttachmentDir, regexps, ref fileList, false);

            // The extra last slot holds the PDF, so the zip contains every XML file found plus the
            // report.
            string[] list = new string[fileList.Count + 1]; // XML Files + PDF File as an attachment

            // Record PDF file's path and name is located at the end of an array
            list[list.Length - 1] = pdfFile;

            int i = 0;
            foreach (DictionaryEntry file in fileList)
                list[i++] = (string)file.Key;
            {

                ZIP ziper = new ZIP();

                // Setting the property adds " - N.zip", then the field is given the attachment
                // folder in front of the name.
                ZipAttachment = digitizerSN;
                zipAttachment = AttachmentDir + zipAttachment;
                
                ziper.ZipFiles(zipAttachment, list);

                return;

            }
        }

        ///
        /// Create an XML file that will be used an an attachment for Email message
        ///
        public void GenerateReportXmlFile(string digitizerSN)
        {
            // Works out the next PDF name before serializing. This must happen before
            // GenerateAttachment, which uses nextIndex for the zip name.
            PdfFile = digitizerSN;
            Report report = Instance;
            XmlSerializer serializer = null;

            try
            {
                serializer = new XmlSerializer(typeof(Report));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            XmlWriter writer = null;

            try
            {
                // Any failure here is not caught; the finally block still closes the writer.
                writer = XmlWriter.Create(report.AttachmentDir + "Report.xml", settings);

                serializer.Serialize(writer, Instance);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        ///
        /// Recursively find files with specific extent names under directory and all subdirectories
        ///
        public static bool FindFiles(string dirName, ArrayList regexps,
                                     ref SortedList list, bool addDirItself)
        {
            DirectoryInfo di = new DirectoryInfo(dirName);
            if (!di.Exists) return false; // 'dirname' not found

            // SortedList.Add throws on a duplicate key, so a path found by two filters throws an
            // ArgumentException.
            if (addDirItself)
                list.Add(dirName, null);

            DirectoryInfo[] subdirs;

            try
            {
                subdirs = di.GetDirectories(); // returns always non-null
            }
            catch (UnauthorizedAccessException e)
            {
                MessageBox.Show("Error: UnauthorizedAccessException '" + e.Message + "'");
                return false; // hopefully user can handle this
            }

            foreach (DirectoryInfo d in subdirs)
            {
                // Subfolders are searched before the files of this folder; a folder that cannot be
                // opened only gives a warning, and the search goes on.
                string path = dirName + Path.DirectorySeparatorChar + d.Name;

                // will also include the subdir itself if applicable and only files
                // if no regexps specified
                if (!FindFiles(path, regexps, ref list, false))
                    MessageBox.Show("Warn: Unable to find files under dir " + d.Name);
            }

            // until now only were subdirs searched - now add top-level dir itself
            // too (if no pattern asked, all is found anyway because all subdirs are
            // returned then)
            foreach (string filter in regexps)
            {
                foreach (FileInfo fi in di.GetFiles(filter))
                {
                    string fullPath = dirName + Path.DirectorySeparatorChar + fi.Name;

                    list.Add(fullPath, null);
                }

                // add directories matching filter too
                foreach (string dirMatch in Directory.GetDirectories(dirName, filter))
                    list.Add(dirMatch, null);
            }

            return true;
        }

        //
        // Open a folder or a document with the desktop's program for it; under Mono a folder
        // can't be opened through the shell, so there xdg-open is asked
        //
        public static void ShellOpen(System.Diagnostics.Process process)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                process.StartInfo.Arguments = "\"" + process.StartInfo.FileName.Replace('\\', '/') + "\"";
                process.StartInfo.FileName = "xdg-open";
                process.StartInfo.UseShellExecute = false;
            }
            process.Start();
        }

        //
        // Clean up all files associated a xxx.pdf file
        //
        public void CleanUp()
        {
            try
            {
                // These files are removed one at a time, so a failure on one still lets the rest
                // be deleted.
                File.Delete(AttachmentDir + "SystemInfo.xml");
            }
            catch (IOException)
            {
            }
            try
            {
                File.Delete(AttachmentDir + "Report.fo");
            }
            catch (IOException)
            {
            }
            try
            {
                File.Delete(AttachmentDir + "DigitizerInformation.xml");
            }
            catch (IOException)
            {
            }
            try
            {
                File.Delete(AttachmentDir + "ScreenCaptured.jpg");
            }
            catch (IOException)
            {
            }
        }
    }

    //
    // Contact details included in a report
    //
    [Serializable()]
    public class ContactInfo
    {
        // Fields
        string digitizerSN;

        [XmlElement(ElementName = "DigitizerSN")]
        public string DigitizerSN { get { return digitizerSN; } set { digitizerSN = value; } }

        string contact;
        [XmlElement(ElementName = "Contact")]
        public string Contact { get { return contact; } set { contact = value; } }

        string compary;
        [XmlElement(ElementName = "Compary")]
        public string Compary { get { return compary; } set { compary = value; } }

        string phone;
        [XmlElement(ElementName = "Phone")]
        public string Phone { get { return phone; } set { phone = value; } }

        string address;
        [XmlElement(ElementName = "Address")]
        public string Address { get { return address; } set { address = value; } }

        string email;
        [XmlElement(ElementName = "Email")]
        public string Email { get { return email; } set { email = value; } }

        string emailBody;
        [XmlElement(ElementName = "EmailBody")]
        public string EmailBody { get { return emailBody; } set { emailBody = value; } }

        MessageContent summary = new MessageContent();
        [XmlElement(ElementName = "Summary")]
        public MessageContent Summary { get { return summary; } set { summary = value; } }
    }

    [Serializable()]
    public class Attachment
    {
        string filename;

        [XmlAttribute]
        public string Filename { get { return filename; } set { filename = value; } }

        List<MessageContent> content = new List<MessageContent>();
        [XmlElement(ElementName = "MessageContent")]
        public List<MessageContent> MessageContent { get { return content; } set { content = value; } }
    }

    [Serializable()]
    public class MessageContent
    {
        string title;

        [XmlAttribute]
        public string Title { get { return title; } set { title = value; } }

        List<string> line = new List<string>();

        [XmlElement(ElementName = "line")]
        public List<string> Line { get { return line; } set { line = value; } }
    }
}
