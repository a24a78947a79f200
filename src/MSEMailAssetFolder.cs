using System.IO;

namespace CalviNix
{
    //MSEMailAssetFolder;
    //This class represents a single mbox file
    //08/19/2022
    internal class MSEMailAssetFolder : MBOXAssetFolder
    {
        //Construct with disk folder
        //08/19/2022
        public MSEMailAssetFolder(string folderDiskPath, string folderNameOverride, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(folderDiskPath, folderNameOverride, ownerStore, parentFolder)
        {
            bool bCanFinalize = false;

            try
            {
                string mboxPath;
                // The mbox file is named after the folder, e.g. "D:\Inbox" gives
                // "D:\Inbox\Inbox.mbox". This replaces the path set by the base.
                mboxPath = folderDiskPath + "\\" + Path.GetFileName(folderDiskPath) + ".mbox";
                _mboxFilePath = mboxPath;

                //lets see if our mboxFilePath exists on disk
                if (!File.Exists(mboxPath))
                {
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
                // Only an escaping exception reaches this; the base then detaches the half-built
                // folder.
                if (!bCanFinalize)
                {
                    base.Dispose(true);
                }
            }
        }


    }//class MSEMailAssetFolder
}
