/*
 * Email asset built on EmailAssetBase that holds a native CkEmail pointer, and whose MBOX and EML
 * conversions both return false. Disposal with disposing set runs ReleaseResources and then the
 * base cleanup, which clears _details.
 */
using Chilkat;
using std;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;

namespace CalviNix
{
    internal partial class EMLEmailAsset: EmailAssetBase
    {
        protected unsafe CkEmail * _emailP;

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToMBOX(NativeByteStream * mboxStream)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToEML(NativeByteStream * emlStream)
        {
            return false;
        }

        /// <summary>
        /// Lets this method handle corrupted-state exceptions, such as access violations raised
        /// from native calls.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally block makes the base cleanup clear _details even when
                // ReleaseResources throws.
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // Passes the false flag on to the base, which clears nothing.
                base.Dispose(false);
            }
        }

    }
}
