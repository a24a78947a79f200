using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //AppleAssetFolder;
    //Base of a root folder container. Should be overridden for EMLX as minimum
    //08/19/2022
    internal class AppleAssetFolder : AssetFolderBase
    {
        //Construct with disk folder
        //0819/2022
        public AppleAssetFolder(int contentCount, string folderName, string folderDiskPath, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(contentCount, folderName, folderDiskPath, ownerStore, parentFolder)
        {
            
        }


        //Dispose All the things
        //08/18/2022
        private void DisposeAll()
        {
        }


        //Query all asset units for this asset
        //08/19/2022
        public override long QueryTotalAssetUnits()
        {
            // Returns the count given to the constructor; PrepareContent here adds nothing, so it
            // never changes in this class.
            return this._contentCount;
        }


        //Query next asset 
        //08/24/2022
        public override IAssetQueryResult QueryAsset()
        {
            // Null is the end-of-query result; here the first call already returns it.
            return null;
        }


        //Reset current query 
        //08/24/2022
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
                // Nothing of its own to release; the finally passes on to the base so subfolders
                // are still disposed.
                try
                {
                    //nothing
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

    }//class
}
