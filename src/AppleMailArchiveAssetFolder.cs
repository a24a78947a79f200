using System.IO;

namespace CalviNix
{
    //AppleMailArchiveAssetFolder;
    //This class represents a single mbox file
    //08/19/2022
    internal class AppleMailArchiveAssetFolder : MBOXAssetFolder
    {
        //Construct with disk folder
        //08/19/2022
        public AppleMailArchiveAssetFolder(string folderDiskPath, string folderNameOverride, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(folderDiskPath, folderNameOverride, ownerStore, parentFolder)
        {
            bool bCanFinalize = false;

            try
            {
                string mboxPath;
                // Replaces the path set by the base: the mbox is a file named "mbox" inside the
                // folder, e.g. "D:\A.mbox" gives "D:\A.mbox\mbox".
                mboxPath = folderDiskPath + "\\" + "mbox";
                _mboxFilePath = mboxPath;

                //lets see if our mboxFilePath exists on disk
                if (!File.Exists(mboxPath))
                {
                    // When it is missing, the folder keeps the type the base constructor set.
                    bCanFinalize = true;
                    return;
                }

                //If we are here, we are good
                //Set is as "email/message" type
                _folderType = AssetFolderType.kAssetFolderTypeEmail;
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



    }//class AppleMailArchiveAssetFolder
}
