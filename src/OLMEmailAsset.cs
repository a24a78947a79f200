using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //-------------------------------------
    //-------------------------------------
    //OLMEmailAsset class
    //-------------------------------------
    //-------------------------------------
    /// <summary>
    /// The internal OLM email asset
    /// </summary>
    internal class OLMEmailAsset : EmailAssetBase
    {

        //OLM Email message IMPL instance pointer
        unsafe protected OLMEmailMessage* _emailP;

        //olm file proxy pointer - pointer to the host file instance that this message is in.
        unsafe protected OLMFileProxy* _olmFileProxyP;


        //Dispose "exclusive" resources
        private unsafe void DisposeExclusives()
        {
            //delete my email impl instance
            if (_emailP != null)
            {
                // The message's own cleanup runs before its memory is released, so
                // olm_delete_message never receives a freed pointer.
                NativeModule.olm_delete_message(_emailP);
                NativeModule.delete(_emailP);
            }
            // Nulled so a second Dispose skips the release and the message is never freed twice;
            // _details is dropped with it.
            _emailP = null;
            _details = null;
        }


        //ConvertToMAPIMessage: nothing fills this asset's native data yet
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToMAPIMessage(IMessage* message, IMAPISession* session)
        {
            return false;
        }


        //ConvertToMBOX
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToMBOX(NativeByteStream* mboxStream)
        {
            return false;
        }


        /// <summary>
        /// ConvertToEML
        /// </summary>
        /// <param name="emlStream"></param>                    
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToEML(NativeByteStream* emlStream)
        {           
            return false;
        }


        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Only an explicit Dispose frees the native message; on the finalizer path the pointer
            // is left untouched and only the base cleanup runs.
            if (bDisposing)
            {
                try
                {
                    // If the native release throws, the finally still lets the base class clean
                    // up.
                    DisposeExclusives();
                }
                finally
                {
                    //release base class
                    base.Dispose(true);
                }
            }
            else
            {
                //call base cleanup
                base.Dispose(false);
            }
        }



    }//class OLMEmailAsset
}
