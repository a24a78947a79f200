using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //-------------------------------------
    //-------------------------------------
    //OLMContactAsset class
    // 08/31/2022
    //-------------------------------------
    //-------------------------------------
    /// <summary>
    /// The internal OLM contact asset
    /// </summary>
    internal class OLMContactAsset : ContactAssetBase
    {

        //OLM Contact instance pointer
        unsafe protected OLMContact* _contactImpP;

        //OLM file proxy pointer - pointer to the host file instance that this message is in.
        unsafe protected OLMFileProxy* _olmFileProxyP;


        //Dispose "exclusive" resources
        private unsafe void DisposeExclusives()
        {
            //delete my contact impl instance
            if (_contactImpP != null)
            {
                // The contact's own cleanup runs before its memory is released, so
                // olm_delete_contact never receives a freed pointer.
                NativeModule.olm_delete_contact(_contactImpP);
                NativeModule.delete(_contactImpP);
            }
            // Nulled so a second Dispose finds nothing to release and the contact is never freed
            // twice.
            _contactImpP = null;
            _details = null;
        }


        //ConvertToMAPIMessage: nothing fills this asset's native data yet
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToMAPIMessage(IMessage* message, IMAPISession* session)
        {
            return false;
        }


        //ConvertToVCF
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool ConvertToVCF(NativeByteStream* vcfStream)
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
            // Only an explicit Dispose frees the native contact; the finalizer path goes straight
            // to the base and leaves the pointer as it is.
            if (bDisposing)
            {
                try
                {
                    // The finally still runs base cleanup if releasing the native contact throws.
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



    }//class OLMContactAsset
}
