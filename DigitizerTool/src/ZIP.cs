using System.IO;
using System.IO.Compression;

namespace Digitizer_Tool
{
    //
    //  Zip files for an e-mail attachment
    //
    public class ZIP
    {
        //
        // Create (or replace) zipFile holding the given files under their file names only
        //
        public void ZipFiles(string zipFile, string[] files)
        {
            using (FileStream stream = new FileStream(zipFile, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    // GetFullPath first, so a path written with '\' still gives its file name.
                    archive.CreateEntryFromFile(file, Path.GetFileName(Path.GetFullPath(file)));
                }
            }
        }
    }
}
