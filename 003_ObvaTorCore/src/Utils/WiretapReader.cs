/*
 * Passes reads through to an inner TextReader and raises ChunkRead with the characters each read
 * returned, letting a listener see text as it is consumed.
 */
using System.IO;

namespace ObvaTor.Core.Utils
{
    public class WiretapReader : TextReader
    {
        public delegate void Handler(char[] buf, int index, int count);

        private readonly TextReader theReader;

        public WiretapReader(TextReader reader)
        {
            theReader = reader;
        }

        public event Handler ChunkRead;

        /// <summary>
        /// Notifies only for a real character, not for the -1 returned at the end.
        /// </summary>
        public override int Read()
        {
            int c = theReader.Read();
            if (c >= 0)
                Notify(new[] { (char)c }, 0, 1);
            return c;
        }

        /// <summary>
        /// Peek consumes nothing, so it raises no event.
        /// </summary>
        public override int Peek()
        {
            return theReader.Peek();
        }

        public override int Read(char[] buffer, int index, int count)
        {
            int result = theReader.Read(buffer, index, count);
            // Fires even when 0 chars came back; the handler gets the caller's own buffer, with
            // index and count marking the filled range.
            Notify(buffer, index, result);
            return result;
        }

        public override int ReadBlock(char[] buffer, int index, int count)
        {
            int result = theReader.ReadBlock(buffer, index, count);
            Notify(buffer, index, result);
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing this reader also disposes the inner one.
            if (disposing)
                theReader.Dispose();
            base.Dispose(disposing);
        }

        private void Notify(char[] buf, int index, int count)
        {
            if (ChunkRead != null)
                ChunkRead(buf, index, count);
        }
    }
}
