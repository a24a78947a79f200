using System.IO;
using System.Text;

namespace CalviNix
{
    internal partial class MBOXAssetFolder
    {
        //Does the line start with "From ", the line that begins a message
        //12/14/2026
        internal static bool IsFromLine(byte[] line)
        {
            return line.Length >= 5 && Encoding.ASCII.GetString(line, 0, 5) == "From ";
        }


        //Does the file start with a "From " line
        //12/14/2026
        internal static bool IsMBOXFile(string filePath)
        {
            byte[] head = new byte[5];
            using (FileStream stream = File.OpenRead(filePath))
            {
                stream.Read(head, 0, head.Length);
            }
            return IsFromLine(head);
        }


        //Query next asset
        //12/14/2026
        public override unsafe IAssetQueryResult QueryAsset()
        {
            //open the mbox file on the first query
            if (!_mboxFileOpened)
            {
                if (!File.Exists(_mboxFilePath))
                    return null;
                _mboxFileStreamP = std.fstream.open(_mboxFilePath);
                _mboxFileOpened = true;
            }

            // A message runs from its "From " line to the next one or the end of the file. The
            // "From " line counts in its units but is left out of its bytes, and the next
            // message's "From " line is left for the next call.
            long messageStart = _mboxFileStreamP->tellg();
            MemoryStream messageBytes = new MemoryStream();
            while (true)
            {
                long linePosition = _mboxFileStreamP->tellg();
                byte[] line = _mboxFileStreamP->getline();
                if (line == null)
                    break;

                if (IsFromLine(line))
                {
                    if (linePosition > messageStart)
                    {
                        _mboxFileStreamP->seekg(linePosition);
                        break;
                    }
                    continue;
                }
                messageBytes.Write(line, 0, line.Length);
            }

            // At the end of the file nothing is read, so every call returns null until ResetQuery.
            long unitSize = _mboxFileStreamP->tellg() - messageStart;
            if (unitSize == 0)
                return null;

            return new AssetQueryResult(new MBOXEmailAsset(messageBytes.ToArray()), unitSize);
        }


        //Reset current query
        //12/14/2026
        public override void ResetQuery()
        {
            // Closing the file makes the next QueryAsset open it again at the first message.
            DisposeAll();
        }


        //Dispose the things
        //12/14/2026
        private unsafe void DisposeAll()
        {
            std.fstream* p = _mboxFileStreamP;
            if (p != null)
            {
                std.fstream.close(p);
                NativeModule.delete(p);
            }
            _mboxFileStreamP = null;
            _mboxFileOpened = false;
        }
    }
}
