using System;
using Chilkat;
using std;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;

namespace CalviNix
{
    /// <summary>
    /// Base for email items. Details and IsRead expose fields that subclasses fill in.
    /// </summary>
    internal abstract class EmailAssetBase: IEmailAsset
    {
        protected string _details;
        protected bool _isRead;
        /// <summary>
        /// Static, so one path is shared by every email item in the process.
        /// </summary>
        protected static string _dumpFilePath;

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToMAPIMessage(IMessage * @base, IMAPISession * sessionP);
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToMBOX(NativeByteStream * mboxStream);
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract unsafe bool ConvertToEML(NativeByteStream * emlStream);

        private void ReleaseResources()
        {
            this._details = null;
        }

        virtual public string Details
        {
            get
            {
                return this._details;
            }
        }

        virtual public bool IsRead
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._isRead;
            }
        }

        /// <summary>
        /// Replaces the path for all email items, including ones already created.
        /// </summary>
        public static void SetDumpFilePath(string filePath)
        {
            EmailAssetBase._dumpFilePath = filePath;
        }

        public EmailAssetBase()
            : base()
        {
        }
        
        /// <summary>
        /// Dispose() passes true, which clears managed fields. False leaves them alone.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this._details = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so finalization is skipped.
            GC.SuppressFinalize(this);
        }
        
    }
}
