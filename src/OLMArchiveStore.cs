using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //OLMArchiveStore
    //19/08/2022
    internal class OLMArchiveStore : AssetStoreBase
    {
        unsafe private OLMArchiveEntry* _rootOLMArchiveEntryP;
        unsafe private OLMFileProxy* _olmFileProxyP;
        /// <summary>
        /// The store owns this pointer. It is valid only until the store is disposed, and callers
        /// must not free it.
        /// </summary>
        unsafe internal OLMFileProxy* GetOLMFileProxy()
        {
            return this._olmFileProxyP;
        }
        public OLMArchiveStore(string olmFilePath, string storeName) : base(olmFilePath, storeName)
        {
        }



        //Dispose everything
        //08/19/2022
        unsafe private void DisposeAll()
        {
            //delete the archive
            OLMArchiveEntry* p;
            p = _rootOLMArchiveEntryP;
            if (p != null)
            {
                OLMArchiveEntry* assetHandle = p;
                // Freed through the archive routine before its memory is released. Nulling the
                // field makes a repeated Dispose skip it.
                Module1.olm_archive_free(assetHandle);
                Module1.delete((void*)assetHandle);
                _rootOLMArchiveEntryP = null;
            }

            //delete the file
            OLMFileProxy* q = _olmFileProxyP;
            if (q != null)
            {
                OLMFileProxy* assetHandle = q;
                // The file is closed before its proxy memory is released, and the field is nulled
                // for the same reason.
                Module1.olm_close_assets_file(assetHandle);
                Module1.delete((void*)assetHandle);
                _olmFileProxyP = null;
            }
        }



        //Get the default folder of the specified type.
        //0819/2022
        public override IAssetFolder GetDefaultFolder(AssetFolderType folderType)
        {
            return null;
        }



        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                try
                {
                    // The finally lets the base dispose the folder tree even if native cleanup
                    // throws.
                    DisposeAll();                    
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

    }//class OLMArchiveStore
}
