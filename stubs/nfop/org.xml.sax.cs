// Stand-in for nfop.dll's org.xml.sax.InputSource: the FO input handed to the FOP driver.
using java.io;

namespace org.xml.sax
{
    public class InputSource
    {
        private FileInputStream byteStream;

        public InputSource(FileInputStream byteStream)
        {
            this.byteStream = byteStream;
        }

        internal FileInputStream ByteStream { get { return byteStream; } }
    }
}
