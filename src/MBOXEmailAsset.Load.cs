using Chilkat;
using System.Runtime.InteropServices;

namespace CalviNix
{
    internal partial class MBOXEmailAsset
    {
        /// <summary>
        /// Loads one message of an mbox file, its "From " line left out. Bytes that hold no message
        /// leave no email loaded.
        /// </summary>
        public unsafe MBOXEmailAsset(byte[] messageBytes)
        {
            this._emailP = CkEmail.LoadMime(messageBytes);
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
