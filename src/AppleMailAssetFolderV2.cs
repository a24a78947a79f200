using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //AppleMailAssetFolderV2;
    //Represents an apple mail folder tree, V2 variant of the EMLX folder
    //08/24/2022
    internal class AppleMailAssetFolderV2 : AppleMailAssetFolderV1
    {
        //Construct with disk folder
        //12/14/2026
        public AppleMailAssetFolderV2(int contentCount, string folderName, string folderDiskPath, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(contentCount, folderName, folderDiskPath, ownerStore, parentFolder)
        {
        }


        //Dispose everything
        //08/24/2022
        private void DisposeAll()
        {
        }


        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="bDisposing">True if being disposed, else finalizing</param>
        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Adds no state of its own. Disposal only forwards down the V1 chain, which ends in
            // AssetFolderBase releasing subfolders and detaching from the parent.
            if (bDisposing)
            {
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

    }//class AppleMailAssetFolderV2
}
