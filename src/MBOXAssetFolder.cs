using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

#pragma warning disable 3016 
#pragma warning disable 1591

namespace CalviNix
{
    //MBOXAssetFolder;
    //This class represents a single mbox file
    //08/19/2022
    internal partial class MBOXAssetFolder : AssetFolderBase
    {
        //MBOX file full path
        protected string _mboxFilePath;        

        //MBOX file read/write stream
        unsafe protected std.fstream* _mboxFileStreamP;

        //MBOX file stream "open" status
        protected bool _mboxFileOpened;        



        //Construct with disk folder
        //08/19/2022
        public MBOXAssetFolder(string folderDiskPath, string folderNameOverride, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(-1, folderNameOverride, folderDiskPath, ownerStore, parentFolder)
        {
            // Only an exception escaping the try leaves this false. The base cleanup then detaches
            // the half-built folder from the parent the base constructor already attached it to.
            bool bCanFinalize = false;

            try
            {
                _mboxFileOpened = false;
                _mboxFilePath = folderDiskPath;

                //lets see if our mboxFilePath exists on disk
                if (!File.Exists(folderDiskPath))
                {
                    // A missing file is not an error; the folder keeps the base type
                    // kAssetFolderTypeAssets.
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


        //Query all asset units for this asset
        //08/19/2022
        public override long QueryTotalAssetUnits()
        {
            // Units are bytes of the mbox file, e.g. a 2,500,000-byte file gives 2500000; a
            // missing file gives 0. Subclasses change _mboxFilePath, so this measures their file.
            long fileLen = 0;
            if (File.Exists(_mboxFilePath))
            {
                FileInfo fileInfo = new FileInfo(_mboxFilePath);
                fileLen = fileInfo.Length;
            }

            return fileLen;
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
                try
                {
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

    }//class MBOXAssetFolder
}
