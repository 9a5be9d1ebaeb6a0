// Stand-in for nfop.dll's org.apache.fop.apps.Driver: hands the FO file on to Debian's fop command
// and writes the PDF it makes into the output stream.
using System;
using System.Diagnostics;
using System.IO;
using java.io;
using org.xml.sax;

namespace org.apache.fop.apps
{
    public class Driver
    {
        public const int RENDER_PDF = 1;

        private InputSource source;
        private FileOutputStream stream;
        private int renderer;

        public Driver(InputSource source, FileOutputStream stream)
        {
            this.source = source;
            this.stream = stream;
        }

        public void setRenderer(int renderer)
        {
            this.renderer = renderer;
        }

        public void run()
        {
            // Any renderer other than PDF throws here, unlike FOP's Driver, which also renders to
            // other outputs such as PostScript.
            if (renderer != RENDER_PDF)
                throw new Exception("Only RENDER_PDF is supported.");

            string pdf = Path.GetTempFileName();
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("fop");
                info.Arguments = string.Format("-q -fo \"{0}\" -pdf \"{1}\"", source.ByteStream.FileName, pdf);
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;

                using (Process fop = Process.Start(info))
                {
                    fop.StandardOutput.ReadToEndAsync();
                    string error = fop.StandardError.ReadToEnd();
                    fop.WaitForExit();
                    if (fop.ExitCode != 0)
                        throw new Exception("fop failed: " + error);
                }

                stream.Write(File.ReadAllBytes(pdf));
            }
            finally
            {
                File.Delete(pdf);
            }
        }
    }
}
