/*
 * Finds every folder named Messages under this folder's disk path and serves each .emlx file in
 * them as a one-unit email asset. PrepareContent must run first: it records the Messages folders
 * and adds one per matching file to _contentCount, the total that QueryTotalAssetUnits reports.
 * QueryAsset then walks the same folders using two enumerators kept in fields, one over folders
 * and one over files, and returns one asset per call and null once everything has been served.
 * ResetQuery drops both enumerators, so the next call starts again from the first folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace CalviNix
{
    //AppleMailAssetFolderV1;
    //Represents an enterd apple mail folder tree based upon EMLX
    //08/19/2022
    internal class AppleMailAssetFolderV1 : AppleAssetFolder
    {
        //Folders of interest
        protected List<string> _messageFolderPaths;

        //External 'messages' enumerators
        protected IEnumerator<string> _messageFolderEnumerator;

        //External EMLX enumerators
        protected IEnumerator<string> _emlxEnumerator;



        //Construct with disk folder
        //12/14/2026
        public AppleMailAssetFolderV1(int contentCount, string folderName, string folderDiskPath, IAssetStore ownerStore, AssetFolderBase parentFolder) : base(contentCount, folderName, folderDiskPath, ownerStore, parentFolder)
        {
            // If the try block throws before the flag is set, the finally disposes the base, which
            // removes this half-built folder from its parent's child list.
            bool bCanFinalize = false;

            try
            {
                //Set is as "email/message" type
                _folderType = AssetFolderType.kAssetFolderTypeEmail;
                bCanFinalize = true;
            }
            finally
            {
                if (!bCanFinalize)
                    base.Dispose(true);
            }
        }



        //Enter tree until we find the 'Messages' folder 
        //08/23/2022
        protected void PenetrateToMessageFolder(string rootFolderDiskPath, List<string> retPaths)
        {
            string folderName = Path.GetFileName(rootFolderDiskPath);
            // The match ignores case and ends the descent: a Messages folder is collected, and its
            // own subfolders are not searched.
            if (folderName.Equals("Messages", System.StringComparison.InvariantCultureIgnoreCase))
            {
                retPaths.Add(rootFolderDiskPath);
            }
            else
            {
                // The listing is read in full before recursing, so at most one directory
                // enumeration is open at a time. An unreadable directory throws out of the whole
                // walk and out of PrepareContent.
                foreach (string dirPath in new List<string>(Directory.EnumerateDirectories(rootFolderDiskPath)))
                {
                    PenetrateToMessageFolder(dirPath, retPaths);
                }
            }               
        }



        //Dispose the things
        //08/23/2022
        private void DisposeAll()
        {
            //release the emlx enumerator and its directory handle
            if (_emlxEnumerator != null)
                _emlxEnumerator.Dispose();
            _messageFolderEnumerator = null;
            _emlxEnumerator = null;
        }



        //Query next asset
        //08/23/2022
        public override IAssetQueryResult QueryAsset()
        {
            // Created lazily on the first call after PrepareContent or a reset. If PrepareContent
            // never ran, _messageFolderPaths is null and this throws.
            if (_messageFolderEnumerator == null)
            {
                _messageFolderEnumerator = _messageFolderPaths.GetEnumerator();
            }

            while (true)
            {
                string filePath;
                string fileName;

                //iterate through folders
                if (_emlxEnumerator == null)
                {
                    //is there another folder?
                    bool bNextFolderFound = _messageFolderEnumerator.MoveNext();
                    // No folders are left, so control leaves the loop and clears the folder
                    // enumerator.
                    if (!bNextFolderFound)
                        break;


                    //get next folder
                    string folderPath = _messageFolderEnumerator.Current;

                    //fetch emlx enumerator
                    _emlxEnumerator = System.IO.Directory.EnumerateFiles(folderPath, "*.emlx", System.IO.SearchOption.TopDirectoryOnly).GetEnumerator();

                }

                //Load Emlx enumerator
                while (true)
                {
                    // Skips entries until one passes the name test. Null means the current folder
                    // is used up.
                    filePath = (_emlxEnumerator.MoveNext()) ? _emlxEnumerator.Current : null; 
                    if (filePath == null)
                        break; //next folder
                    fileName = Path.GetFileName(filePath);

                    // This is the same test PrepareContent counts with, so the files served match
                    // the count: names starting with "._" are dropped, and the extension is
                    // checked again ignoring case.
                    if (!fileName.StartsWith("._") && Path.GetExtension(fileName).Equals(".emlx", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        break; //this one                        
                    }
                }

                if (filePath == null)
                {
                    // Clearing the file enumerator sends the outer loop to the next folder within
                    // this same call, so an empty folder never causes an early null.
                    _emlxEnumerator = null;                    
                    continue; //next folder
                }

                // One unit per message, matching the one that PrepareContent adds per file.
                return new AssetQueryResult(new EMLEmailAsset(filePath), 1L);
            }

            // Dropping the folder enumerator makes the next call start over. Example: with folder
            // A holding a.emlx and ._b.emlx, and folder B holding c.emlx, successive calls return
            // a.emlx, then c.emlx, then null, then a.emlx again.
            _messageFolderEnumerator = null;
            return null;
        }


        //Reset current query 
        //08/23/2022
        public override void ResetQuery()
        {
            // Disposes the open file enumerator and clears both enumerators.
            DisposeAll();
        }


        //Prepare content
        //08/19/2022
        public override void PrepareContent()
        {
            List<string> additionalPaths = new List<string>();
            // A new list on each call means folders are not collected twice. The count, however,
            // adds onto _contentCount as it stands, starting from the constructor's contentCount.
            _messageFolderPaths = additionalPaths;

            //Ok, lets look for messages folders - they appear at ~/Library/Mail/Vx/*/*/*/Messages/<emlxfiles>;            
            this.PenetrateToMessageFolder(this._folderDiskPath, additionalPaths);
            foreach (string path in _messageFolderPaths)
            {
                // GetFiles reads the whole listing at once, unlike the lazy enumeration that
                // QueryAsset uses.
                string[] emlxPaths = Directory.GetFiles(path, "*.emlx", System.IO.SearchOption.TopDirectoryOnly);
                
                //iterate
                int a = 0;
                // The do-while body indexes the array, so empty folders must be skipped here.
                if (0 < emlxPaths.Length)                
                {
                    do
                    {
                        string emlxPath = emlxPaths[a];
                        string fileName = Path.GetFileName(emlxPath);
                        if (fileName.StartsWith("._"))
                        {
                            //ignore
                        }
                        else if (Path.GetExtension(fileName).Equals(".emlx", System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            #region adddsubfile
                            // Example: a folder holding a.emlx, B.EMLX and ._c.emlx adds 2.
                            _contentCount += 1;
                            #endregion
                        }

                        a++;
                    }
                    while (a < emlxPaths.Length);
                }
            }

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
                    // Releases the enumerators first. The base call sits in finally, so it runs
                    // even if this throws.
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



    }//class AppleMailAssetFolderV1
}
