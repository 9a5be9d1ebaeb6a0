// Stand-in for nfop.dll's java.io file streams, as Report.GeneratePDF hands them to the FOP driver.
using System.IO;

namespace java.io
{
    public class FileInputStream
    {
        private string fileName;
        private FileStream stream;

        public FileInputStream(string name)
        {
            // Throws System.IO.FileNotFoundException where Java throws
            // java.io.FileNotFoundException, though the message has Java's Unix form.
            if (!File.Exists(name))
                throw new FileNotFoundException(name + " (No such file or directory)", name);
            fileName = Path.GetFullPath(name);
            stream = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        internal string FileName { get { return fileName; } }

        public void close()
        {
            stream.Close();
        }
    }

    public class FileOutputStream
    {
        private FileStream stream;

        public FileOutputStream(string name)
        {
            stream = new FileStream(name, FileMode.Create, FileAccess.Write);
        }

        internal void Write(byte[] b)
        {
            stream.Write(b, 0, b.Length);
        }

        public void flush()
        {
            stream.Flush();
        }

        public void close()
        {
            stream.Close();
        }
    }
}
