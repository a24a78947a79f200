using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //OLMAssetFolder
    //19/08/2022
    internal class OLMAssetFolder : AssetFolderBase
    {
        unsafe protected OLMArchiveEntry* _olmArchiveEntryP;
        /// <summary>
        /// The base gets no disk path. Without overrideName, the name is therefore null and a
        /// child's path ends in a backslash.
        /// </summary>
        unsafe public OLMAssetFolder(OLMArchiveEntry* archiveEntry, OLMArchiveStore ownerStore, OLMAssetFolder parentFolder, string overrideName, long contentCount, AssetFolderType folderType) : base(0, overrideName, null, ownerStore, parentFolder)
        {
            bool bCanFinalize = false;

            try
            {
                _folderType = folderType;
                _contentCount = contentCount;
                // The entry pointer is only borrowed; nothing in this class frees it.
                _olmArchiveEntryP = archiveEntry;
                bCanFinalize = true;
            }
            finally
            {
                if (!bCanFinalize)
                {
                    base.Dispose(true);
                }
            }
        }


        //Dispose the things
        //08/19/2022
        private void DisposeAll()
        {
        }


        //Query next asset 
        //08/24/2022
        public override IAssetQueryResult QueryAsset()
        {
            // Null ends the query on the first call.
            return null;
        }


        //Query all asset units for this asset
        //08/19/2022
        public override long QueryTotalAssetUnits()
        {
            return _contentCount;
        }


        //Reset current query 
        //08/23/2022
        public override void ResetQuery()
        {           
        }


        //Prepare content
        //08/25/2022
        public override void PrepareContent()
        {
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
                // Nothing native is freed here; the base still disposes subfolders and detaches
                // this folder.
                try
                {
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


    }//class OLMAssetFolder
}
