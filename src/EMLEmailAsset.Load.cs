using System;
using System.IO;
using System.Text;
using Chilkat;
using System.Runtime.InteropServices;

namespace CalviNix
{
    internal partial class EMLEmailAsset
    {
        /// <summary>
        /// Loads the message of an .eml file, or of an .emlx file: a line holding the message's
        /// length in bytes, the message, then a property list. A file that can't be read leaves
        /// no email loaded.
        /// </summary>
        public unsafe EMLEmailAsset(string filePath)
        {
            try
            {
                byte[] mimeBytes = File.ReadAllBytes(filePath);
                if (Path.GetExtension(filePath).Equals(".emlx", StringComparison.InvariantCultureIgnoreCase))
                {
                    int lineEnd = Array.IndexOf(mimeBytes, (byte)'\n');
                    int messageLength = int.Parse(Encoding.ASCII.GetString(mimeBytes, 0, lineEnd).Trim());
                    byte[] messageBytes = new byte[messageLength];
                    Array.Copy(mimeBytes, lineEnd + 1, messageBytes, 0, messageLength);
                    mimeBytes = messageBytes;
                }
                this._emailP = CkEmail.LoadMime(mimeBytes);
            }
            catch (Exception)
            {
                this._emailP = null;
            }
            this.ReadEmailDetails(this._emailP);
        }

        /// <summary>
        /// Deletes the email and clears the details; a second call finds nothing to delete.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            CkEmail * emailP = this._emailP;
            if (emailP != null)
            {
                CkEmail.Destroy(emailP);
                NativeModule.delete(emailP);
            }
            this._emailP = null;
            this._details = null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToMAPIMessage(IMessage * message, IMAPISession * sessionP)
        {
            return this.ConvertEmailToMAPIMessage(this._emailP, message);
        }
    }
}
